namespace Jaltario.Common
{
    /// <summary>
    /// Данный интерфейс описывает взаимодействие с сетью и предоставляет интуитивно 
    /// понятное описание текущего режима сетевого соединения.
    /// </summary>
    public interface INetworkService
    {
        /// <summary>
        /// Проверить наличие интернет соединения.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Проверить наличие мобильного соединения.
        /// </summary>
        bool IsMobileConnection { get; }

        /// <summary>
        /// Проверить наличие соединения по Wi-Fi.
        /// </summary>
        bool IsWiFiConnection { get; }
        
        /// <summary>
        /// Ip адрес текущего соединения.
        /// </summary>
        string IpAddress { get; }
    }
}
