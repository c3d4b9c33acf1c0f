/*
 * Extends TextBox with an extra content area, a postfix string and its brush, which are all
 * consumed by the control's template. The placement of the extra area is applied by switching to a
 * visual state named after the AdditionalTemplatePlace value. This happens both when the property
 * changes and again once the template is applied. When the extra area takes focus, the control
 * tries to hide the on-screen keyboard and skips its own focus handling for that event.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using System.Runtime.CompilerServices;
using Windows.UI.ViewManagement;

namespace Jaltario.Components.Controls
{
    /// <summary>
    /// Расширенный TextBox. Добавлены возможности: дополнительный темплейт, постфих
    /// </summary>
    public class TextBoxAdvanced : TextBox
    {
        #region dependency properties

        /// <summary>
        /// The template shown in the extra area. It has no change callback, so the template itself
        /// must bind to it.
        /// </summary>
        public static readonly DependencyProperty AdditionalTemplateProperty =
            DependencyProperty.Register("AdditionalTemplate", typeof(DataTemplate), typeof(TextBoxAdvanced),
            new PropertyMetadata(null));

        /// <summary>
        /// Дополнительный темплейт
        /// </summary>
        public DataTemplate AdditionalTemplate
        {
            get { return (DataTemplate)GetValue(AdditionalTemplateProperty); }
            set { SetValue(AdditionalTemplateProperty, value); }
        }

        /// <summary>
        /// Defaults to RightIn. Each change switches visual state, so the template needs one state
        /// per enum member.
        /// </summary>
        public static readonly DependencyProperty AdditionalTemplatePlaceProperty =
            DependencyProperty.Register("AdditionalTemplatePlace", typeof(AdditionalTemplatePlace), typeof(TextBoxAdvanced),
            new PropertyMetadata(AdditionalTemplatePlace.RightIn, OnAdditionalTemplatePlaceChanged));

        /// <summary>
        /// Место расположения дополнительного темплейта
        /// </summary>
        public AdditionalTemplatePlace AdditionalTemplatePlace
        {
            get { return (AdditionalTemplatePlace)GetValue(AdditionalTemplatePlaceProperty); }
            set { SetValue(AdditionalTemplatePlaceProperty, value); }
        }

        private static void OnAdditionalTemplatePlaceChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
            ((TextBoxAdvanced)d).OnAdditionalTemplatePlaceChanged((AdditionalTemplatePlace)eventArgs.NewValue);
        }

        private void OnAdditionalTemplatePlaceChanged(AdditionalTemplatePlace newValue)
        {
            // The state name is the enum member's name, e.g. RightIn.
            VisualStateManager.GoToState(this, newValue.ToString(), true);
        }
        
        public static readonly DependencyProperty PostfixProperty =
            DependencyProperty.Register("Postfix", typeof(string), typeof(TextBoxAdvanced),
            new PropertyMetadata(null, OnPostfixChanged));

        /// <summary>
        /// Постфих
        /// </summary>
        public string Postfix
        {
            get { return (string)GetValue(PostfixProperty); }
            set { SetValue(PostfixProperty, value); }
        }

        private static void OnPostfixChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TextBoxAdvanced)d).OnPostfixChanged((string)e.NewValue);
        }

        private void OnPostfixChanged(string newValue)
        {
            // A non-empty postfix forces NoWrap. Clearing the postfix later does not restore
            // wrapping.
            if (!string.IsNullOrEmpty(newValue))
            {
                TextWrapping = TextWrapping.NoWrap;
            }
        }

        /// <summary>
        /// Registered without metadata, so it defaults to null and has no callback.
        /// </summary>
        public static readonly DependencyProperty PostfixForegroundProperty =
            DependencyProperty.Register("PostfixForeground", typeof(Brush), typeof(TextBoxAdvanced),
            null);

        public Brush PostfixForeground
        {
            get { return (Brush)GetValue(PostfixForegroundProperty); }
            set { SetValue(PostfixForegroundProperty, value); }
        }

        #endregion DepedndencyProperties

        #region Constructor

        public TextBoxAdvanced()
        {
            // Makes the control take the default style keyed by this type rather than the TextBox
            // style.
            this.DefaultStyleKey = typeof(TextBoxAdvanced);
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Reapplied here because a state switch requested before the template exists has no
            // states to go to.
            VisualStateManager.GoToState(this, this.AdditionalTemplatePlace.ToString(), true);
            // The presenter is looked up by name, and a template without it is tolerated.
            _additionalTemplatePresenter = this.GetTemplateChild("AdditionalTemplatePresenter") as ContentPresenter;
            if (_additionalTemplatePresenter != null)
            {
                _additionalTemplatePresenter.GotFocus += _additionalTemplatePresenter_GotFocus;
            }
        }
        #endregion Constructor

        #region hide OSK
        //необходима для сокрытия клавиатуры 
        //при тапе на дополнительный темплейт, иннаяч ссылка на нее не нужна
        private ContentPresenter _additionalTemplatePresenter; 

        private bool _focusHandled;
        private void _additionalTemplatePresenter_GotFocus(object sender, RoutedEventArgs e)
        {
            // Stores whether the input pane was actually hidden; TryHide returns false if it was
            // not.
            _focusHandled = InputPane.GetForCurrentView().TryHide();
        }
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            // GotFocus is a routed event that bubbles from the presenter up to this control, so
            // the flag set by that same event makes the base handling skip once and the flag is
            // reset.
            if (_focusHandled)
            {
                _focusHandled = false;
                return;
            }
            base.OnGotFocus(e);
        }
        #endregion hide OSK
    }
    
}
