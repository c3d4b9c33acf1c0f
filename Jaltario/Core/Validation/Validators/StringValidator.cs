namespace Jaltario.Core.Validation.Validators
{
    /// <summary>
    /// Refuses text shorter than Min or longer than Max. With IgnoreNull an empty value passes;
    /// otherwise it counts as length 0.
    /// </summary>
    public class StringValidator
    {
        public int? Min { get; set; }

        public int? Max { get; set; }

        public bool IgnoreNull { get; set; }

        public bool IsValid(object value)
        {
            var text = value?.ToString();
            if (string.IsNullOrEmpty(text) && IgnoreNull)
            {
                return true;
            }

            var length = text?.Length ?? 0;
            return (!Min.HasValue || length >= Min.Value) && (!Max.HasValue || length <= Max.Value);
        }
    }
}
