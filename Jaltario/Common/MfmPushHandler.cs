/*
 * Handles a push of the MFM type by opening the push list view; the push content itself is not
 * used.
 */
using Caliburn.Micro;
using Jaltario.Common.Interfaces;
using Jaltario.Utils;
using Jaltario.ViewModels.Profile;

namespace Jaltario.Common
{
    public class MfmPushHandler : IPushHandler
    {
        private readonly IAdvancedNavigationService _navigationService;

        public MfmPushHandler(IAdvancedNavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public void Handle()
        {
            _navigationService.NavigateToViewModel<PushListViewModel>();
        }
    }
}
