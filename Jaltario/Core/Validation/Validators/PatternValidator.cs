using System.Text.RegularExpressions;

namespace Jaltario.Core.Validation.Validators
{
    /// <summary>
    /// Refuses text that Pattern does not match or NegativePattern matches. A null value passes
    /// only with IgnoreNull; an empty text is checked like any other.
    /// </summary>
    public class PatternValidator
    {
        public string Pattern { get; set; }

        public string NegativePattern { get; set; }

        public bool IgnoreNull { get; set; }

        public bool IsValid(object value)
        {
            if (value == null)
            {
                return IgnoreNull;
            }

            var text = value.ToString();
            if (!string.IsNullOrEmpty(Pattern) && !Regex.IsMatch(text, Pattern))
            {
                return false;
            }

            return string.IsNullOrEmpty(NegativePattern) || !Regex.IsMatch(text, NegativePattern);
        }
    }
}
