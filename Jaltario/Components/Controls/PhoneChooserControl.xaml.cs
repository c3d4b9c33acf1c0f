/*
 * Starts a phone call to one of a set of configured numbers. A single number is dialled at once,
 * while several are offered in a flyout menu shown above a given element, and picking an item
 * dials that number. Dialling goes through the system call UI, and any failure is reported in a
 * message dialog. Analytics events record when the menu is shown and which number is clicked.
 */
using System.Collections.Generic;
using System.Linq;
using Windows.ApplicationModel.Calls;
using Windows.UI.Xaml;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Core.Interfaces;
using Caliburn.Micro;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media;

namespace Jaltario.Components.Controls
{
    public sealed partial class PhoneChooserControl
    {
        private readonly IAnalyticsManager _analyticsManager;
        private readonly IMessageDialogService _messageDialogService;
        private readonly MenuFlyout _menu;
        public PhoneChooserControl()
        {
            InitializeComponent();
            _analyticsManager = IoC.Get<IAnalyticsManager>();
            _messageDialogService = IoC.Get<IMessageDialogService>();
            // The flyout is created once and reused; each `Open` call clears and refills its
            // items.
            _menu = new MenuFlyout { Placement = FlyoutPlacementMode.Top, MenuFlyoutPresenterStyle = MenuFlyoutPresenterStyle };
        }

        public void Open(List<AppConfigSetting.PhoneNumber> numbers, FrameworkElement element, bool isNeedPin = false)
        {
            // A single number skips the menu, and no analytics event is sent because no event name
            // is passed.
            if (numbers.Count == 1)
            {
                var number = numbers.First();
                CallAction(isNeedPin, number);
                return;
            }

            if (numbers.Count < 1)
            {
                return;
            }
            _menu.Items?.Clear();
            foreach (var number in numbers)
            {
                var item = new MenuFlyoutItem() { DataContext = number, Style = MenuItemStyle };
                // Each foreach iteration has its own `number` variable, so every item dials the
                // number it displays.
                item.Click += (sender, args) => CallAction(isNeedPin, number, "Call To Bank Number Click");
                _menu.Items?.Add(item);
            }


            _menu.ShowAt(element);

            _analyticsManager.SendEvent("Call To Bank Number Show");
        }

        private void CallAction(bool isNeedPin, AppConfigSetting.PhoneNumber number, string analyticsEvent = "")
        {
            if (!string.IsNullOrEmpty(analyticsEvent))
            {
                _analyticsManager.WithParam("Phone", number.Number).SendEvent(analyticsEvent);
            }

            // Any exception from building the number or opening the call UI is caught and shown to
            // the user as a fixed message rather than rethrown.
            try
            {
                var phoneNumber = number.GetNumber(isNeedPin);
                PhoneCallManager.ShowPhoneCallUI(phoneNumber, "ПримерБанк");
            }
            catch
            {
                _messageDialogService.ShowMessage("Не удалось выполнить звонок.");
            }
        }
    }
}
