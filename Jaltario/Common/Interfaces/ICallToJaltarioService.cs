/*
 * Contract to open a menu for a XAML element, with a pin flag defaulting to false.
 */
using Windows.UI.Xaml;

namespace Jaltario.Common.Interfaces
{
    public interface ICallToJaltarioService
    {
        void OpenMenu(FrameworkElement element, bool isNeedPin = false);
    }
}
