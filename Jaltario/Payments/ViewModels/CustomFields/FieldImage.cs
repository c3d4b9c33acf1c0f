/*
 * An image field that carries an image type, starts visible and raises a change notification only
 * when Type actually changes.
 */
namespace Jaltario.Payments.ViewModels.CustomFields
{
    public class FieldImage : FieldViewModel
    {
        private FieldImageType _type;

        public FieldImageType Type
        {
            get { return _type; }
            set
            {
                if (_type == value) return;
                _type = value;
                NotifyOfPropertyChange(() => Type);
            }
        }

        public FieldImage()
        {
            Visible = true;
        }
    }
}
