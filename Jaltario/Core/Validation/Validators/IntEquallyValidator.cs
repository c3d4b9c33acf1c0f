namespace Jaltario.Core.Validation.Validators
{
    /// <summary>
    /// Refuses a whole number other than Value. A value that is no whole number passes only with
    /// IgnoreIncorrectData.
    /// </summary>
    public class IntEquallyValidator
    {
        public int? Value { get; set; }

        public bool IgnoreIncorrectData { get; set; }

        public bool IsValid(object value)
        {
            int number;
            if (!IntValidator.TryGetInt(value, out number))
            {
                return IgnoreIncorrectData;
            }

            return !Value.HasValue || number == Value.Value;
        }
    }
}
