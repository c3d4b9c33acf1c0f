/*
 * Pairs a MailType value with a display text, but ToString returns the type's enum name rather
 * than Text.
 */
using Jaltario.Common.Models;

namespace Jaltario.ViewModels.Mail
{
    public class MailTypeItem
    {
        public MailType Type { get; set; }
        
        public string Text { get; set; }

        public MailTypeItem(MailType type, string text)
        {
            Type = type;
            Text = text;
        }

        public override string ToString()
        {
            return Type.ToString();
        }
    }
}
