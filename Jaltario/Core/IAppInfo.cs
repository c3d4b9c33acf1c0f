/*
 * Read-only facts about the app and device: API and app versions, the device id as bytes and as a
 * string, device names, hardware and firmware versions, an emulator flag, screen size, test group
 * and an async camera id lookup.
 */
namespace Jaltario.Core
{
	using System;
	using System.Threading.Tasks;
    
    public interface IAppInfo
    {
        string ApiVersion { get; }

        Version AppVersion { get; }

        byte[] DeviceId { get; }

        string DeviceIdString { get; }

        string DeviceNameShort { get; }

        string DeviceNameFull { get; }

        string SystemHardwareVersion { get; }
        
        string SystemFirmwareVersion { get; }
        
        bool IsEmulator { get; }

        ScreenSize ScreenSize { get; }
        
        string TestGroupType { get; }
        
        Task<string> GetCameraId();

    }

    /// <summary>
    /// Mutable value type with public fields, so each copy changes independently of the others.
    /// </summary>
    public struct ScreenSize
    {
        public double Width;

        public double Height;

        public ScreenSize(double width, double height)
        {
            this.Width = width;
            this.Height = height;
        }
    }
    
}
