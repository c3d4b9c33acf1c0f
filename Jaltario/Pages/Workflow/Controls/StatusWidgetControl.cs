/*
 * Shows a templated content control whose look follows its State value by moving to the visual
 * state named after that value. The static property-changed callback forwards each State change to
 * an instance method, which switches the state without transitions. OnApplyTemplate re-applies the
 * current State once the template exists, because state changes made before that have no template
 * states to land on. A State value only takes effect when its name matches one of the declared
 * visual state names.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace Jaltario.Pages.Workflow.Controls
{
    /// <summary>
    /// These four states form the MainGroup group that State values are mapped to by name.
    /// </summary>
    [TemplateVisualState(Name = EmptyStateName, GroupName = MainGroupName)]
    [TemplateVisualState(Name = DoneStateName, GroupName = MainGroupName)]
    [TemplateVisualState(Name = WaitingStateName, GroupName = MainGroupName)]
    [TemplateVisualState(Name = ErrorStateName, GroupName = MainGroupName)]
    public class StatusWidgetControl : ContentControl
    {
        /// <summary>
        /// Defaults to Empty, and each change runs OnStateChanged to update the visual state.
        /// </summary>
        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register("State", typeof(StatusWidgetState), typeof(StatusWidgetControl),
                new PropertyMetadata(StatusWidgetState.Empty, OnStateChanged));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(StatusWidgetControl),
                new PropertyMetadata(String.Empty));

        private const string MainGroupName = "MainGroup";
        private const string EmptyStateName = "Empty";
        private const string DoneStateName = "Done";
        private const string WaitingStateName = "Waiting";
        private const string ErrorStateName = "Error";

        public StatusWidgetState State
        {
            get { return (StatusWidgetState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        /// <summary>
        /// Dependency property callbacks are static, so this casts the owner and hands the new
        /// value to its instance method.
        /// </summary>
        private static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((StatusWidgetControl)d).OnStateChanged((StatusWidgetState)e.NewValue);
        }

        private void OnStateChanged(StatusWidgetState newValue)
        {
            // Passing false jumps straight to the new state without playing transitions.
            VisualStateManager.GoToState(this, newValue.ToString(), false);
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }


        public StatusWidgetControl()
        {
            // Points style lookup at the implicit style keyed by this type, which is where the
            // control's template comes from.
            DefaultStyleKey = typeof(StatusWidgetControl);
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Re-applies the current State, including the Empty default, so the freshly loaded
            // template shows the right state.
            VisualStateManager.GoToState(this, State.ToString(), true);
        }
    }
}
