// Stand-in for the XAML control Jaltario.Components.Controls.LooplessPivot that TutorialDialog.xaml declares and the
// first commit does not hold: a pivot whose pages do not wrap round (the last page has no next one). It shows its
// items one at a time by SelectedIndex; nothing is drawn.
using System.Linq;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Components.Controls
{
    public class LooplessPivot : Selector
    {
        /// <summary>
        /// The page shown: the item at SelectedIndex, the first one when none is chosen.
        /// </summary>
        public object ShownPage => SelectedItem ?? ShownItems.FirstOrDefault();
    }
}
