/*
 * Shows one of two grids depending on the bound MapPushPin. It shows neither when the pin is null,
 * a placeholder grid when the pin's DistanceInt is int.MaxValue, and otherwise the pin grid with
 * the pin as its DataContext. Every PushPin change goes through the static callback into
 * OnStateChanged, which sets both visibilities each time.
 */
using Jaltario.Core;
using Jaltario.Map;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Pages.Map.Controls
{
    public sealed partial class NearPushpin
    {
        public MapPushPin PushPin
        {
            get { return (MapPushPin) GetValue(PushPinProperty); }
            set { SetValue(PushPinProperty, value); }
        }

        public static readonly DependencyProperty PushPinProperty =
            DependencyProperty.Register("PushPin", typeof (MapPushPin), typeof (NearPushpin),
                new PropertyMetadata(null, PushPinChangedCallback));

        private static void PushPinChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = obj as NearPushpin;
            // The callback runs only when PushPin changes, so until the first assignment both
            // grids keep the visibility set in the markup.
            ctrl?.OnStateChanged();
        }


        public NearPushpin()
        {
            this.InitializeComponent();
        }

        private void OnStateChanged()
        {
            if (PushPin == null)
            {
                TopDummyGrid.Visibility = Visibility.Collapsed;
                NearPushPinGrid.Visibility = Visibility.Collapsed;
                return;
            }

            // An int.MaxValue DistanceInt selects the placeholder grid instead of the pin grid.
            if (PushPin.DistanceInt == int.MaxValue)
            {
                TopDummyGrid.Visibility = Visibility.Visible;
                NearPushPinGrid.Visibility = Visibility.Collapsed;
            }
            else
            {
                TopDummyGrid.Visibility = Visibility.Collapsed;
                NearPushPinGrid.Visibility = Visibility.Visible;
                // DataContext is assigned only in this branch, so a collapsed grid keeps the
                // previous pin as its context.
                NearPushPinGrid.DataContext = PushPin;
            }
        }
    }
}
