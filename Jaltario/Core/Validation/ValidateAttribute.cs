using System;

namespace Jaltario.Core.Validation
{
    /// <summary>
    /// Base of the validation rules; put on a property, the ValidationManager finds it and checks
    /// the property value with IsValid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public abstract class ValidateAttribute : Attribute, IValidationRule
    {
        public bool Enabled { get; set; } = true;

        public string MessageError { get; set; }

        public int Priority { get; set; }

        public ValidateMode ValidateMode { get; set; } = ValidateMode.Always;

        public abstract bool IsValid(object value);
    }
}
