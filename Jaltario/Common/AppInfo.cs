/*
 * Collects device and app facts once, in the constructor, and exposes them as read-only
 * properties. These are the package version, a hardware-derived device id as bytes and as text,
 * the device name in full and cut to 64 characters, the firmware and hardware versions, an
 * emulator flag, a test group taken from the resolved phone model, and the screen size in physical
 * pixels. The constructor reads the current window and display view, so it depends on a current
 * view existing. GetCameraId is the only asynchronous query and runs only when called.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Core;
using Jaltario.Core.Encodings;
using Jaltario.Core.Services;
using Windows.ApplicationModel;
using Windows.Devices.Enumeration;
using Windows.Graphics.Display;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.Storage.Streams;
using Windows.System.Profile;
using Windows.UI.Xaml;

namespace Jaltario.Common
{
    // ReSharper disable once UnusedMember.Global
    public class AppInfo : IAppInfo
    {
        public AppInfo()
        {
            ApiVersion = "9.20";
            var version = Package.Current.Id.Version;
            AppVersion = new Version(version.Major, version.Minor, version.Build, version.Revision);

            // The package-specific hardware token is copied byte by byte out of the WinRT buffer
            // into DeviceId.
            var deviceId = HardwareIdentification.GetPackageSpecificToken(null).Id;
            var dataReader = DataReader.FromBuffer(deviceId);
            DeviceId = new byte[deviceId.Length];
            dataReader.ReadBytes(DeviceId);

            // BitConverter writes each byte as two hex digits separated by dashes, for example
            // "0A-1B-...", so 38 characters cover the first 13 bytes. Substring needs the token to
            // have at least 13 bytes.
            var sourceId = BitConverter.ToString(DeviceId);
            DeviceIdString = sourceId.Substring(0, 38);
            var deviceInformation = new EasClientDeviceInformation();

            // A missing friendly name becomes empty, and the name then passes through
            // CP1251Encoding.ReplaceUnavailableSymbols. DeviceNameShort keeps at most the first 64
            // characters, so a 70-character name loses its last 6.
            var sourceDeviceName = deviceInformation.FriendlyName ?? string.Empty;
            DeviceNameFull = CP1251Encoding.ReplaceUnavailableSymbols(sourceDeviceName);
            if (DeviceNameFull.Length > 64)
                DeviceNameShort = DeviceNameFull.Substring(0, 64);
            else
                DeviceNameShort = DeviceNameFull;

            SystemHardwareVersion = deviceInformation.SystemHardwareVersion;
            SystemFirmwareVersion = deviceInformation.SystemFirmwareVersion;
            // Both manufacturer and product name use exact, case-sensitive comparisons.
            IsEmulator = deviceInformation.SystemManufacturer.Equals("Microsoft")
                         && deviceInformation.SystemProductName.Equals("Virtual");

            var manufacturer = deviceInformation.SystemManufacturer;
            var systemProductName = deviceInformation.SystemProductName;
            // TestGroupType is the string form of whatever TestGroupResolver returns for the
            // canonical model.
            var phoneNameInformation = PhoneNameResolver.Resolve(manufacturer, systemProductName);
            TestGroupType = TestGroupResolver.GetTestGroupType(phoneNameInformation.CanonicalModel).ToString();

            // Bounds are in view pixels, and multiplying by RawPixelsPerViewPixel gives physical
            // pixels: 360 x 640 at scale 2.0 gives 720 x 1280.
            var rect = Window.Current.Bounds;
            var scale = DisplayInformation.GetForCurrentView().RawPixelsPerViewPixel;

            ScreenSize = new ScreenSize(rect.Width * scale, rect.Height * scale);
        }

        /// <summary>
        /// Returns the id of the first video capture device on the back panel. Devices with no
        /// enclosure location are skipped, and a plain Exception is thrown when none matches.
        /// </summary>
        public async Task<string> GetCameraId()
        {
            var cameraDevices = await DeviceInformation.FindAllAsync(DeviceClass.VideoCapture);

            var desiredDevice = cameraDevices.FirstOrDefault(x => x.EnclosureLocation != null && x.EnclosureLocation.Panel == Panel.Back);

            if (desiredDevice == null)
                throw new Exception($"Camera of type {Panel.Back} doesn't exist.");

            return desiredDevice.Id;
        }

        public string ApiVersion { get; }

        public Version AppVersion { get; }

        public byte[] DeviceId { get; }

        public string DeviceIdString { get; }

        public string DeviceNameShort { get; }

        public string DeviceNameFull { get; }

        public bool IsEmulator { get; }

        public string SystemHardwareVersion { get; }

        public string SystemFirmwareVersion { get; }

        public ScreenSize ScreenSize { get; }

        public string TestGroupType { get; }
    }
}
