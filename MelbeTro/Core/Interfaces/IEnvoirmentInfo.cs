namespace melbeTro.Core.Interfaces
{
    /// <summary>
    /// What the platform tells about the device.
    /// </summary>
    public interface IEnvoirmentInfo
    {
        string DeviceUniqueId { get; }
    }
}
