using Jaltario.Common.Models;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Элемент шапки карты, находящейся в доставке
    /// </summary>
    public class DeliveryData
    {
        public DetailInfoDeliveryCardResponse DeliveryDetails { get; set; }
    }
}
