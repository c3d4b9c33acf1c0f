using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

using WinRTXamlToolkit.Interactivity;

namespace Jaltario.Components.Behaviors
{
    /// <summary>
    /// Поведение по установке фокуса на вводе в поскапывающих страницах 
    /// </summary>
    public partial class PopupFocusBehavior : Behavior<Page>
    {
        /// <summary>
        /// Подключение поведения
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            // OnLoaded is declared in another part of this partial class.
            AssociatedObject.Loaded += OnLoaded;
        }
    }
}
