/*
 * Chooses the IPushHandler for a local push by its type, using services resolved once from the IoC
 * container.
 */
using System;
using Caliburn.Micro;
using Jaltario.Common.Interfaces;
using Jaltario.Utils;

namespace Jaltario.Common
{
    public class PushHandlerFactory
    {
        /// <summary>
        /// During type initialization _instance is still null, so one factory is built and stored
        /// in both fields. Its constructor resolves services from IoC, so they must be registered
        /// before the type is initialized.
        /// </summary>
        public static readonly PushHandlerFactory Instance = _instance ?? (_instance = new PushHandlerFactory());
        private static PushHandlerFactory _instance;
        private readonly IAdvancedNavigationService _navigationService;
        private readonly IPushService _pushService;

        private PushHandlerFactory()
        {
            _navigationService = IoC.Get<IAdvancedNavigationService>();
            _pushService = IoC.Get<IPushService>();
        }

        public IPushHandler Get(LocalPush push)
        {
            switch (push.Type)
            {
                case LocalPushType.Default:
                    // Only the default handler receives the push itself; the others just navigate.
                    return new DefaultPushHandler(_pushService, push);
                case LocalPushType.Messenger:
                    return new MessengerPushHandler(_navigationService);
                case LocalPushType.MfmPush:
                    return new MfmPushHandler(_navigationService);
                default:
                    // Any other push type throws instead of returning a handler.
                    throw new ArgumentOutOfRangeException(nameof(push.Type), push.Type, null);
            }
        }
    }
}
