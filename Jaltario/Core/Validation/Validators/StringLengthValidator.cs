namespace Jaltario.Core.Validation.Validators
{
    /// <summary>
    /// Refuses text whose length is not Length. With IgnoreNull an empty value passes.
    /// </summary>
    public class StringLengthValidator
    {
        public int? Length { get; set; }

        public bool IgnoreNull { get; set; }

        public bool IsValid(object value)
        {
            var text = value?.ToString();
            if (string.IsNullOrEmpty(text) && IgnoreNull)
            {
                return true;
            }

            return !Length.HasValue || (text?.Length ?? 0) == Length.Value;
        }
    }
}
