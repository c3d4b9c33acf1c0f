using WinRTXamlToolkit.Interactivity;
using Windows.Foundation;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace Jaltario.Components.Behaviors
{
    /// <summary>
    /// Поведение, поднимающие страницу при открытии виртуальной клавиатуры
    /// </summary>
    public class OpenKeyboardBehavior : Behavior<Page>
    {
        /// <summary>
        /// Смещение области
        /// </summary>
        private int _offSet;

        /// <summary>
        /// Обработка подключения поведения
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            var inputPane = InputPane.GetForCurrentView();
            // Subscribes to the keyboard of the current view until the behavior is detached.
            inputPane.Showing += ShowingHandler;
            inputPane.Hiding += HidingHandler;
        }

        /// <summary>
        /// Обработка отключения поведения
        /// </summary>
        protected override void OnDetaching()
        {
            var inputPane = InputPane.GetForCurrentView();
            inputPane.Showing -= ShowingHandler;
            inputPane.Hiding -= HidingHandler;

            base.OnDetaching();
        }

        /// <summary>
        /// Обработка скрытия клавиатуры
        /// </summary>
        /// <param name="sender">Входная панель</param>
        /// <param name="args">Аргументы</param>
        void HidingHandler(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            // Resets the vertical shift when the keyboard hides.
            var transform1 = new TranslateTransform { Y = 0 };
            AssociatedObject.RenderTransform = transform1;
            args.EnsuredFocusedElementInView = false;
        }

        /// <summary>
        /// Обработка отображения клавиатуры
        /// </summary>
        /// <param name="sender">Входная панель</param>
        /// <param name="args">Аргументы</param>
        void ShowingHandler(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            // The page is lifted by the full height the keyboard covers, e.g. a 300-pixel keyboard
            // gives Y = −300.
            _offSet = (int)args.OccludedRect.Height;
            // The system is asked to keep the focused element visible as well.
            args.EnsuredFocusedElementInView = true;
            var transform1 = new TranslateTransform { Y = -_offSet };
            AssociatedObject.RenderTransform = transform1;
        }
    }
}
