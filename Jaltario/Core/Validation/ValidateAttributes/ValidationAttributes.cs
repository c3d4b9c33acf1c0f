/*
 * Validation attributes that each own one validator from the Validators namespace, expose its
 * settings as attribute properties, and forward IsValid to it. The attribute stores no settings of
 * its own, so every property getter and setter reads or writes the validator instance. Each
 * attribute also implements IValidationRule for its validator type by exposing it through
 * Validator. ValidationManager finds these attributes as ValidateAttribute markers on properties,
 * and ValidationItem calls their IsValid with the property's current value.
 */
using Jaltario.Core.Validation.Validators;

namespace Jaltario.Core.Validation.ValidateAttributes
{
    //Параметры задаются в создаваемом аттрибуте



    public class IntValidateAttribute : ValidateAttribute,
        IValidationRule<IntValidator>
    {
        /// <summary>
        /// Reads and writes the validator directly, so setting Max on this attribute instance
        /// changes only this instance's rule.
        /// </summary>
        public int? Max
        {
            get { return Validator.Max; }
            set { Validator.Max = value; }
        }

        public int? Min
        {
            get { return Validator.Min; }
            set { Validator.Min = value; }
        }

        public bool IgnoreIncorrectData
        {
            get
            {
                return Validator.IgnoreIncorrectData;
            }
            set
            {
                Validator.IgnoreIncorrectData = value;
            }
        }

        /// <summary>
        /// The whole decision, including how IgnoreIncorrectData is applied, is made by
        /// IntValidator.
        /// </summary>
        public override bool IsValid(object value)
        {
            return Validator.IsValid(value);
        }

        /// <summary>
        /// Created with the attribute instance; every property above reads and writes this object.
        /// </summary>
        public IntValidator Validator { get; } = new IntValidator();
    }


    /// <summary>
    /// Same wrapper shape as IntValidateAttribute, configured by one target Value instead of a
    /// range.
    /// </summary>
    public class IntEquallyValidateAttribute : ValidateAttribute,
        IValidationRule<IntEquallyValidator>
    {
        public int? Value
        {
            get { return Validator.Value; }
            set { Validator.Value = value; }
        }

        public bool IgnoreIncorrectData
        {
            get
            {
                return Validator.IgnoreIncorrectData;
            }
            set
            {
                Validator.IgnoreIncorrectData = value;
            }
        }

        public override bool IsValid(object value)
        {
            return Validator.IsValid(value);
        }

        public IntEquallyValidator Validator { get; } = new IntEquallyValidator();
    }

    /// <summary>
    /// Decimal counterpart of IntEquallyValidateAttribute, with the same write-through Value and
    /// IgnoreIncorrectData.
    /// </summary>
    public class DecimalEquallyValidateAttribute : ValidateAttribute,
        IValidationRule<DecimalEquallyValidator>
    {
        public decimal? Value
        {
            get { return Validator.Value; }
            set { Validator.Value = value; }
        }

        public bool IgnoreIncorrectData
        {
            get
            {
                return Validator.IgnoreIncorrectData;
            }
            set
            {
                Validator.IgnoreIncorrectData = value;
            }
        }

        public override bool IsValid(object value)
        {
            return Validator.IsValid(value);
        }

        public DecimalEquallyValidator Validator { get; } = new DecimalEquallyValidator();
    }

    /// <summary>
    /// Wraps PatternValidator; how Pattern and NegativePattern combine and how IgnoreNull applies
    /// are decided inside the validator.
    /// </summary>
    public class PatternValidateAttribute : ValidateAttribute,
        IValidationRule<PatternValidator>
    {
        public string Pattern
        {
            get
            {
                return Validator.Pattern;
            }
            set
            {
                Validator.Pattern = value;
            }
        }

        public string NegativePattern
        {
            get {

                return Validator.NegativePattern;
            }
            set {

                Validator.NegativePattern = value;
            }
        }

        public bool IgnoreNull
        {
            get {

                return Validator.IgnoreNull;
            }
            set {

                Validator.IgnoreNull = value;
            }
        }



        public override bool IsValid(object value)
        {
            return Validator.IsValid(value);
        }

        public PatternValidator Validator { get; } = new PatternValidator();
    }


    /// <summary>
    /// Has no settings; RequiredValidator alone decides what counts as a present value.
    /// </summary>
    public class RequiredValidateAttribute : ValidateAttribute,
        IValidationRule<RequiredValidator>
    {

        public override bool IsValid(object value)
        {
            return Validator.IsValid(value);
        }

        public RequiredValidator Validator { get; } = new RequiredValidator();
    }

    /// <summary>
    /// Offers the same IgnoreNull switch as SnilsValidateAttribute but wraps SnilsNullValidator, so
    /// the two can judge a value differently.
    /// </summary>
    public class SnilsNullValidateAttribute : ValidateAttribute,
        IValidationRule<SnilsNullValidator>
    {
        public bool IgnoreNull
        {
            get { return Validator.IgnoreNull; }
            set
            {
                Validator.IgnoreNull = value;
            }
        }



        public override bool IsValid(object value)
        {
            return Validator.IsValid(value);
        }

        public SnilsNullValidator Validator { get; } = new SnilsNullValidator();
    }

    /// <summary>
    /// Wraps SnilsValidator, whose IgnoreNull setting controls how a null value is judged.
    /// </summary>
    public class SnilsValidateAttribute : ValidateAttribute,
        IValidationRule<SnilsValidator>
    {
        public bool IgnoreNull
        {
            get { return Validator.IgnoreNull; }
            set
            {
                Validator.IgnoreNull = value;
            }
        }


        public override bool IsValid(object value)
        {
            return Validator.IsValid(value);
        }

        public SnilsValidator Validator { get; } = new SnilsValidator();
    }

    /// <summary>
    /// Exposes only IgnoreNull; the string checks themselves live in StringNotNullValidator.
    /// </summary>
    public class StringNotNullValidateAttribute : ValidateAttribute,
        IValidationRule<StringNotNullValidator>
    {
        public bool IgnoreNull
        {
            get { return Validator.IgnoreNull; }
            set
            {
                Validator.IgnoreNull = value;
            }
        }


        public override bool IsValid(object value)
        {
            return Validator.IsValid(value);
        }

        public StringNotNullValidator Validator { get; } = new StringNotNullValidator();
    }

    /// <summary>
    /// Min and Max are passed straight to StringValidator, which applies them to the value.
    /// </summary>
    public class StringValidateAttribute : ValidateAttribute,
        IValidationRule<StringValidator>
    {
        public int? Max
        {
            get { return Validator.Max; }
            set { Validator.Max = value; }
        }


        public int? Min
        {
            get { return Validator.Min; }
            set { Validator.Min = value; }
        }

        public bool IgnoreNull
        {
            get
            {
                return Validator.IgnoreNull;
            }
            set
            {
                Validator.IgnoreNull = value;
            }
        }



        public override bool IsValid(object value)
        {
            return Validator.IsValid(value);
        }

        public StringValidator Validator { get; } = new StringValidator();
    }

    /// <summary>
    /// Configured by a single Length, whereas StringMultiLengthValidateAttribute takes a set of
    /// lengths.
    /// </summary>
    public class StringLengthValidateAttribute : ValidateAttribute,
                    IValidationRule<StringLengthValidator>
    {

        public int? Length
        {
            get { return Validator.Length; }
            set { Validator.Length = value; }
        }

        public bool IgnoreNull
        {
            get
            {
                return Validator.IgnoreNull;
            }
            set
            {
                Validator.IgnoreNull = value;
            }
        }



        public override bool IsValid(object value)
        {
            return Validator.IsValid(value);
        }

        public StringLengthValidator Validator { get; } = new StringLengthValidator();
    }

    public class StringMultiLengthValidateAttribute : ValidateAttribute,
        IValidationRule<StringMultiLengthValidator>
    {
        /// <summary>
        /// Passes the array to and from the validator as-is; the validator decides how the listed
        /// lengths are matched.
        /// </summary>
        public int[] Lengths
        {
            get { return Validator.Lengths; }
            set { Validator.Lengths = value; }
        }

        public bool IgnoreNull
        {
            get
            {
                return Validator.IgnoreNull;
            }
            set
            {
                Validator.IgnoreNull = value;
            }
        }



        public override bool IsValid(object value)
        {
            return Validator.IsValid(value);
        }

        /// <summary>
        /// One validator per attribute instance, holding Lengths and IgnoreNull for this rule only.
        /// </summary>
        public StringMultiLengthValidator Validator { get; } = new StringMultiLengthValidator();
    }


}
