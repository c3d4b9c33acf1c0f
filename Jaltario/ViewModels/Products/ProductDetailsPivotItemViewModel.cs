/*
 * Holds one tab of the product screen as three properties that raise change notifications, so a
 * bound view refreshes when the header, type or content is replaced. Each setter does nothing when
 * the new value equals the current one.
 */
using Caliburn.Micro;

namespace Jaltario.ViewModels.Products
{
    /// <summary>
    /// Вкладка экрана продукта: заголовок, тип (выбирает шаблон) и содержимое
    /// </summary>
    public class ProductDetailsPivotItemViewModel : PropertyChangedBase
    {
        private string _header;
        public string Header
        {
            get { return _header; }
            set
            {
                if (string.Equals(_header, value))
                    return;
                _header = value;
                NotifyOfPropertyChange(() => Header);
            }
        }

        private ProductDetailsPivotItemType _type;
        public ProductDetailsPivotItemType Type
        {
            get { return _type; }
            set
            {
                if (_type == value)
                    return;
                _type = value;
                NotifyOfPropertyChange(() => Type);
            }
        }

        /// <summary>
        /// Content is compared with object.Equals, so a different instance that reports itself
        /// equal is neither stored nor announced.
        /// </summary>
        private object _content;
        public object Content
        {
            get { return _content; }
            set
            {
                if (Equals(_content, value))
                    return;
                _content = value;
                NotifyOfPropertyChange(() => Content);
            }
        }
    }
}
