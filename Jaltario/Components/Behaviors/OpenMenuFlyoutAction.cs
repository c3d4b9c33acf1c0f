/*
 * Opens the flyout attached to the triggering element when the action runs, provided IsEnabled is
 * true and the sender is a FrameworkElement carrying an attached flyout. Every path returns null.
 */
using Microsoft.Xaml.Interactivity;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;

namespace Jaltario.Components.Behaviors
{
    /// <summary>
    /// Команда открытия контекстного меню
    /// </summary>
    public class OpenMenuFlyoutAction : DependencyObject, IAction
    {
        /// <summary>
        /// Регистрация зависимости, разрешающей выполнение
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled",
            typeof(bool),
            typeof(OpenMenuFlyoutAction),
            PropertyMetadata.Create(true));

        /// <summary>
        /// Разрешает выполнение
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // Backed by a dependency property defaulting to true, so the action runs unless
                // IsEnabled is set or bound to false.
                return (bool)GetValue(IsEnabledProperty);
            }
            set
            {
                SetValue(IsEnabledProperty, value);
            }
        }

        /// <summary>
        /// Обработка выполнения команды
        /// </summary>
        /// <param name="sender">Объект, вызвавший команду</param>
        /// <param name="parameter">Параметр команды</param>
        /// <returns></returns>
        public object Execute(object sender, object parameter)
        {
            // When disabled the action does nothing at all.
            if (!IsEnabled)
            {
                return null;
            }

            // A sender that is not a FrameworkElement cannot host an attached flyout, so the
            // action quietly stops.
            var fe = sender as FrameworkElement;
            if (fe == null)
            {
                return null;
            }

            // The flyout comes from FlyoutBase's attached property on the sender; an element
            // without one is skipped.
            var flyoutBase = FlyoutBase.GetAttachedFlyout(fe);
            if (flyoutBase == null)
            {
                return null;
            }

            // Shows the flyout positioned relative to the same element it was read from.
            flyoutBase.ShowAt(fe);

            return null;
        }
    }
}
