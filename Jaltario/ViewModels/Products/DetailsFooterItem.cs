/*
 * A bindable model of a footer button. Text, image, visibility and color are properties that raise
 * a change notice only when the value really changes, and Click runs the action given to the
 * constructor. Buttons start collapsed, so whoever creates one must set Visibility to show it.
 */
using System;
using Caliburn.Micro;
using Windows.UI.Xaml;

namespace Jaltario.ViewModels.Products
{
    /// <summary>
    /// Кнопка в подвале экрана продукта; нажатие выполняет переданное действие
    /// </summary>
    public class DetailsFooterItem : PropertyChangedBase
    {
        /// <summary>
        /// May be null; Click then does nothing.
        /// </summary>
        private readonly Action _action;

        public DetailsFooterItem(Action action)
        {
            _action = action;
        }

        private string _text;
        public string Text
        {
            get { return _text; }
            set
            {
                if (string.Equals(_text, value))
                    return;
                _text = value;
                NotifyOfPropertyChange(() => Text);
            }
        }

        private string _image;
        public string Image
        {
            get { return _image; }
            set
            {
                if (string.Equals(_image, value))
                    return;
                _image = value;
                NotifyOfPropertyChange(() => Image);
            }
        }

        /// <summary>
        /// Collapsed by default, so a new button stays hidden until it is set visible.
        /// </summary>
        private Visibility _visibility = Visibility.Collapsed;
        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                if (_visibility == value)
                    return;
                _visibility = value;
                NotifyOfPropertyChange(() => Visibility);
            }
        }

        /// <summary>
        /// Kept as a string; this class does not turn it into a brush.
        /// </summary>
        private string _brushColor;
        public string BrushColor
        {
            get { return _brushColor; }
            set
            {
                if (string.Equals(_brushColor, value))
                    return;
                _brushColor = value;
                NotifyOfPropertyChange(() => BrushColor);
            }
        }

        /// <summary>
        /// Нажатие на кнопку
        /// </summary>
        public void Click()
        {
            // The null check makes a button built without an action harmless to tap.
            if (_action != null)
                _action();
        }
    }
}
