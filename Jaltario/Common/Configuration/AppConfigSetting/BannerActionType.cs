using System.Xml.Serialization;

namespace Jaltario.Common.Configuration.AppConfigSetting
{
    /// <summary>
    /// Действия над баннером, которые может предусмотреть персонал банка
    /// </summary>
    public enum BannerActionType
    {
        /// <summary>
        /// Никаких действий
        /// </summary>
        None = 0,

        /// <summary>
        /// Переход по ссылке в браузере
        /// </summary>
        Link = 1,

        /// <summary>
        /// Переход на экран оплаты услуг
        /// </summary>
        ServicePayment = 2
    }
}
