namespace Jaltario.Core.Validation.Validators
{
    /// <summary>
    /// Refuses empty or blank text. A null value (nothing entered yet) passes only with IgnoreNull.
    /// </summary>
    public class StringNotNullValidator
    {
        public bool IgnoreNull { get; set; }

        public bool IsValid(object value)
        {
            if (value == null)
            {
                return IgnoreNull;
            }

            return !string.IsNullOrWhiteSpace(value.ToString());
        }
    }
}
