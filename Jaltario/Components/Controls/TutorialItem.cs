/*
 * Data holder for one tutorial page: its identifier, its view, its view model and a pre-login
 * flag. TutorialDialog displays the View.
 */
using Windows.UI.Xaml;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Utils;

namespace Jaltario.Components.Controls
{
    public class TutorialItem
    {
        public string Id { get; set; }
        public UIElement View { get; set; }
        public ITutorialViewModel ViewModel { get; set; }
        public bool IsPreLogin { get; set; }
    }
}
