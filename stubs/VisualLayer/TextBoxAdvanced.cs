// Plain stand-in for the XAML control 008_Jaltario/src/Components/Controls/TextBoxAdvanced.cs, which stays out of the build
// with the visual layer. SearchViewModel receives the search box as this type and only toggles the focus members of its
// TextBox base.
using Windows.UI.Xaml.Controls;

namespace Jaltario.Components.Controls
{
    /// <summary>
    /// Text box of the search screens.
    /// </summary>
    public class TextBoxAdvanced : TextBox
    {
    }
}
