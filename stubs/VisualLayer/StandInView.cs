// Plain stand-in for the XAML dialog view 008_Jaltario/src/Components/Controls/Dialogs/StandInView.xaml(.cs), which stays out
// of the build with the visual layer. MenuViewModel shows it by type (IWindowManager.ShowViewAsync<StandInView>).

namespace Jaltario.Components.Controls.Dialogs
{
    /// <summary>
    /// Dialog that tells the user which test stand the app talks to.
    /// </summary>
    public sealed class StandInView
    {
    }
}
