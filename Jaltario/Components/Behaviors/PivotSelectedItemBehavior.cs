using Windows.UI.Xaml.Controls;

using WinRTXamlToolkit.Interactivity;

namespace Jaltario.Components.Behaviors
{
    /// <summary>
    /// Устанавливает содержание селектора при отображении
    /// </summary>
    public class PivotSelectedItemBehavior : Behavior<Pivot>
    {
        /// <summary>
        /// Подключение
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Loaded += Loaded;
        }

        /// <summary>
        /// При зарузке
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Параметры события</param>
        private void Loaded(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            // Once loaded, if an index is selected, the item at the current SelectedIndex is assigned
            // to SelectedItem, so the two agree.
            if (AssociatedObject.SelectedIndex >= 0)
                AssociatedObject.SelectedItem = AssociatedObject.Items[AssociatedObject.SelectedIndex];
        }
    }
}
