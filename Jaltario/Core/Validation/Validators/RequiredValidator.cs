namespace Jaltario.Core.Validation.Validators
{
    /// <summary>
    /// Refuses a missing value: null, or text that is empty or blank.
    /// </summary>
    public class RequiredValidator
    {
        public bool IsValid(object value)
        {
            var text = value as string;
            return value != null && (text == null || !string.IsNullOrWhiteSpace(text));
        }
    }
}
