namespace Jaltario.Fraud
{
    /// <summary>
    /// Настройки антифрода
    /// </summary>
    internal static class FraudConfig
    {
        /// <summary>
        /// Номер приложения
        /// </summary>
        public const int VERSION_CODE = 8;
        /// <summary>
        /// Версия приложения
        /// </summary>
        public const string VERSION = "2.0.0";
    }
}
