// Plain stand-in for the XAML control Components/Controls/PhoneChooserControl.xaml(.cs), which stays out of
// the build with the visual layer.
using System.Collections.Generic;
using Jaltario.Common.Configuration;
using Windows.UI.Xaml;

namespace Jaltario.Components.Controls
{
    /// <summary>
    /// Offers the bank's phone numbers to call; with no UI, it keeps the numbers it was last asked to offer
    /// so that a host can show them.
    /// </summary>
    public sealed class PhoneChooserControl
    {
        public List<AppConfigSetting.PhoneNumber> OfferedNumbers { get; private set; }

        public bool IsNeedPin { get; private set; }

        public void Open(List<AppConfigSetting.PhoneNumber> numbers, FrameworkElement element, bool isNeedPin = false)
        {
            OfferedNumbers = numbers;
            IsNeedPin = isNeedPin;
        }
    }
}
