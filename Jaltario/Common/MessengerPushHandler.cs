using Caliburn.Micro;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Configuration;
using Jaltario.Utils;
using Jaltario.ViewModels.Messenger;
using Jaltario.ViewModels.MessengerNew;

namespace Jaltario.Common
{
    public class MessengerPushHandler : IPushHandler
    {
        private readonly IAdvancedNavigationService _navigationService;

        public MessengerPushHandler(IAdvancedNavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        /// <summary>
        /// Opens the chat the login connects: the new one when the messenger and its input line are on, else the old one.
        /// </summary>
        public void Handle()
        {
            if (IoC.Get<IAppConfigurations>().MessengerEnable && (bool)IoC.Get<IUserConfigurations>().DisplayInputLine900)
                _navigationService.NavigateToViewModel<MessengerNewViewModel>();
            else
                _navigationService.NavigateToViewModel<MessengerViewModel>();
        }
    }
}
