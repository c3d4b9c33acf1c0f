using Jaltario.Common;

namespace Jaltario.ViewModels.Products
{
    /// <summary>
    /// Элемент шапки продукта, на который наложен арест
    /// </summary>
    public class ArrestedProductInfo
    {
        private readonly IWindowManager _windowManager;

        public ArrestedProductInfo(IWindowManager windowManager)
        {
            _windowManager = windowManager;
        }
    }
}
