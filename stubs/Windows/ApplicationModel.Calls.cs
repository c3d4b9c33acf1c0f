// Plain stand-in for the WinRT Windows.ApplicationModel.Calls phone-call UI: there is no phone to call from, so
// ShowPhoneCallUI keeps the last number and name it was asked to call, for the host to show.
namespace Windows.ApplicationModel.Calls
{
    public static class PhoneCallManager
    {
        public static string LastNumber { get; private set; }

        public static string LastDisplayName { get; private set; }

        public static void ShowPhoneCallUI(string phoneNumber, string displayName)
        {
            LastNumber = phoneNumber;
            LastDisplayName = displayName;
        }
    }
}
