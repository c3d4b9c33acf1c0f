using System.Linq;

namespace Jaltario.Core.Validation.Validators
{
    /// <summary>
    /// Refuses text whose length is none of Lengths. With IgnoreNull an empty value passes.
    /// </summary>
    public class StringMultiLengthValidator
    {
        public int[] Lengths { get; set; }

        public bool IgnoreNull { get; set; }

        public bool IsValid(object value)
        {
            var text = value?.ToString();
            if (string.IsNullOrEmpty(text) && IgnoreNull)
            {
                return true;
            }

            return Lengths == null || Lengths.Length == 0 || Lengths.Contains(text?.Length ?? 0);
        }
    }
}
