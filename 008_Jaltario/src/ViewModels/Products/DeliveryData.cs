using Jaltario.Common.Models;

namespace Jaltario.ViewModels.Products
{
    /// <summary>
    /// Элемент шапки карты, находящейся в доставке
    /// </summary>
    public class DeliveryData
    {
        public DetailInfoDeliveryCardResponse DeliveryDetails { get; set; }
    }
}
