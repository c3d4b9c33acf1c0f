/*
 * Opens a phone chooser that lists the configured call-center numbers next to a given element. The
 * single control is created in the constructor and reused for every OpenMenu call.
 */
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Components.Controls;
using Windows.UI.Xaml;

namespace Jaltario.Common
{
    public class CallToJaltarioService : ICallToJaltarioService
    {
        private readonly IAppConfigurations _configurationManager;
        private readonly PhoneChooserControl _phoneChooserControl;

        public CallToJaltarioService(IAppConfigurations configurationManager)
        {
            _configurationManager = configurationManager;
            _phoneChooserControl = new PhoneChooserControl(); 
        }

        public void OpenMenu(FrameworkElement element, bool isNeedPin = false)
        {
            // isNeedPin is passed through to the control unchanged.
            _phoneChooserControl.Open(_configurationManager.CallCenterPhoneNumbers, 
                element, 
                isNeedPin);
        }
    }
}
