using System.Linq;

namespace Jaltario.Core.Validation.Validators
{
    /// <summary>
    /// Refuses a SNILS field holding no digit (empty, or only its mask). A null value passes only
    /// with IgnoreNull.
    /// </summary>
    public class SnilsNullValidator
    {
        public bool IgnoreNull { get; set; }

        public bool IsValid(object value)
        {
            if (value == null)
            {
                return IgnoreNull;
            }

            return value.ToString().Any(char.IsDigit);
        }
    }
}
