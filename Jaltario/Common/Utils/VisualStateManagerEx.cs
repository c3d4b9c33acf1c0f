/*
 * Returns the current state of an element's named visual state group, or null if no group has that
 * name.
 */
using System.Linq;
using Windows.UI.Xaml;

namespace Jaltario.Common.Utils
{
    public static class VisualStateManagerEx
    {
        public static VisualState GetCurrentState(FrameworkElement element, string stateGroupName)
        {
            var group = VisualStateManager.GetVisualStateGroups(element)?.FirstOrDefault(v => v.Name == stateGroupName);

            return group?.CurrentState;
        }
    }
}
