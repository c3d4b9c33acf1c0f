// Stand-in for Caliburn.Micro's WinRT sharing: ISharingService, ISupportSharing and SharingService. ShowShareUI opens
// the (stand-in) share UI of DataTransferManager; when it asks for data, the active screen that supports sharing
// (the one activated last) fills the request, as the page's view model does in the real library.
using System;
using Windows.ApplicationModel.DataTransfer;

namespace Caliburn.Micro
{
    public interface ISharingService
    {
        void ShowShareUI();
    }

    public interface ISupportSharing
    {
        void OnShareRequested(DataRequest dataRequest);
    }

    public class SharingService : ISharingService
    {
        private WeakReference _source;

        public SharingService()
        {
            Screen.ScreenActivated += OnScreenActivated;
            DataTransferManager.GetForCurrentView().DataRequested += OnDataRequested;
        }

        public void ShowShareUI()
        {
            DataTransferManager.ShowShareUI();
        }

        private void OnDataRequested(DataTransferManager sender, DataRequestedEventArgs args)
        {
            var source = _source?.Target as ISupportSharing;
            if (source == null || !((IActivate)source).IsActive)
            {
                return;
            }

            source.OnShareRequested(args.Request);
        }

        private void OnScreenActivated(Screen screen)
        {
            if (screen is ISupportSharing)
            {
                _source = new WeakReference(screen);
            }
        }
    }
}
