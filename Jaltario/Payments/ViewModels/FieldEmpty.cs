/*
 * A spacer field whose only state is a bindable height; setting the height notifies bindings only
 * when the value actually changes.
 */
namespace Jaltario.Payments.ViewModels
{
    /// <summary>
    /// Поле отступа для клиентов
    /// </summary>
    public class FieldEmpty:FieldViewModel
    {
        private int _fieldHeight;

        /// <summary>
        /// Высота поля
        /// </summary>
        public int FieldHeight
        {
            get {return _fieldHeight; }
            set
            {
                // Returning early on an equal value keeps bindings from getting a redundant change
                // notice.
                if(_fieldHeight==value)
                    return;
                _fieldHeight = value;
                NotifyOfPropertyChange(()=>FieldHeight);
            }
        }

        /// <summary>
        /// Gives a bare newline instead of any field content.
        /// </summary>
        public override string ToString()
        {
            return "\n";
        }
    }
}
