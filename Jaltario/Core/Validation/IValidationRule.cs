namespace Jaltario.Core.Validation
{
    /// <summary>
    /// One check on a property value, with the message shown when it fails. Rules of a property
    /// are reported in ascending Priority.
    /// </summary>
    public interface IValidationRule
    {
        bool Enabled { get; set; }

        string MessageError { get; set; }

        int Priority { get; }

        ValidateMode ValidateMode { get; }

        bool IsValid(object value);
    }

    /// <summary>
    /// A rule that hands its check to a validator object.
    /// </summary>
    public interface IValidationRule<out TValidator> : IValidationRule
    {
        TValidator Validator { get; }
    }
}
