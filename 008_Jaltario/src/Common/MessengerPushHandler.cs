using Caliburn.Micro;
using Jaltario.Common.Interfaces;
using Jaltario.Utils;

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
        /// Opening a messenger push deliberately performs no navigation here.
        /// </summary>
        public void Handle()
        {
        }
    }
}
