/*
 * Holds an agreement checkbox whose label is split around one hyperlink phrase, so the view can
 * show the plain text, the link and the trailing text as separate pieces. Changing IsChecked
 * raises a property notification and then calls the optional CheckedChangedListener with the new
 * state. Terms is a separate bindable text.
 */
using System;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    public class FieldAcceptAggreement : FieldViewModel
    {
        private string _textHyperlink;
        private bool _isChecked;
        private Action<bool> _checkedChangedListener;
        private string _terms;

        public FieldAcceptAggreement(string text, string textHyperlink)
        {
            Visible = true;
            TextHyperlink = textHyperlink;
            //Храним текст до ссылки и после в виду того что компонент отрисовки текста не поддерживает частичные ссылки
            int index = text.IndexOf(textHyperlink, StringComparison.Ordinal);
            TextBefor = text.Substring(0, index);
            TextAfter = text.Substring(index + textHyperlink.Length);
        }

        public string TextBefor { get; }

        public string TextHyperlink
        {
            get { return _textHyperlink; }
            set
            {
                if (string.Equals(_textHyperlink, value)) return;
                _textHyperlink = value;
                NotifyOfPropertyChange("TextHyperlink");
            }
        }

        public string TextAfter { get; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (value == _isChecked) return;

                _isChecked = value;
                NotifyOfPropertyChange("IsChecked");
                // Runs only on a real change and after the notification, so the listener gets the
                // value that is already stored.
                CheckedChangedListener?.Invoke(_isChecked);
            }
        }

        public Action<bool> CheckedChangedListener
        {
            get { return _checkedChangedListener; }
            set
            {
                if (Equals(_checkedChangedListener, value)) return;

                _checkedChangedListener = value;
                NotifyOfPropertyChange("CheckedChangedListener");
            }
        }

        public string Terms
        {
            get { return _terms; }
            set
            {
                if (string.Equals(_terms, value)) return;
                _terms = value;
                NotifyOfPropertyChange("Terms");
            }
        }
    }
}
