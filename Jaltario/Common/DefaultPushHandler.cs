/*
 * Turns a local push of the default type into state on the push service, so the app can navigate
 * to the pushed message.
 */
using Jaltario.Common.Interfaces;

namespace Jaltario.Common
{
    public class DefaultPushHandler : IPushHandler
    {
        private readonly IPushService _pushService;
        private readonly LocalPush _localPush;

        public DefaultPushHandler(IPushService pushService, LocalPush push)
        {
            _pushService = pushService;
            _localPush = push;
        }

        public void Handle()
        {
            // Nothing is recorded when there is no push service or the push has no id.
            if (_pushService == null || string.IsNullOrEmpty(_localPush.Id))
            {
                return;
            }

            _pushService.AppStartByPush = _localPush.AppStartByPush;

            // Both branches record the pending message id, but only an activated service processes
            // the navigation now.
            if (_pushService.Activated)
            {
                _pushService.IsNavigatingToPush = true;
                _pushService.NavigatingMessageId = _localPush.Id;
                _pushService.ProcessNavigationsFromDbPush(_localPush.Id);
            }
            else
            {
                _pushService.IsNavigatingToPush = true;
                _pushService.NavigatingMessageId = _localPush.Id;
            }
        }
    }
}
