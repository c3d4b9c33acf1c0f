/*
 * A text view model whose style type and text are fixed through a constructor and which starts
 * visible.
 */
namespace Jaltario.Payments.ViewModels.CustomFields
{
    /// <summary>
    /// Универсальная строка
    /// </summary>
    public class FieldCustomString : FieldViewModel
    {
        private CustomStringType _type;
        private string _text;

        public CustomStringType Type
        {
            get { return _type; }
            private set
            {
                if (_type == value) return;
                _type = value;
                NotifyOfPropertyChange(() => Type);
            }
        }
        public string Text
        {
            get { return _text; }
            private set
            {
                // Uses an ordinal comparison, so assigning null over null raises no notification.
                if (string.Equals( _text, value)) return;
                _text = value;
                NotifyOfPropertyChange(()=> Text);
            }
        }

        /// <summary>
        /// Every public constructor chains here so the field always starts visible.
        /// </summary>
        private FieldCustomString()
        {
            Visible = true;
        }
        public FieldCustomString(string text):this()
        {
            // The single-argument form defaults to the Normal style.
            Type = CustomStringType.Normal;
            Text = text;
        }
        public FieldCustomString(CustomStringType type, string text)
            :this()
        {
            Type = type;
            Text = text;
        }
    }
}
