/*
 * Base view model for one workflow field. Its text value lives in a FieldValueContainer that is
 * shared with other fields and keyed by the field's Id. TrySetField fills it from a server Field:
 * it sets Id first, registers for mask changes, and then copies the title, value, description,
 * read-only state and validators. Every Value write goes to the container, raises change
 * notification and revalidates through the IValidationManager taken from IoC. Masking switches the
 * Value rules off, and subclasses hook in through DataTemplateKey, SetValue, GetValue and
 * TrySetFieldInternal.
 */
using Jaltario.Common.Models;
using Jaltario.Core.Validation;
using Jaltario.Core.Validation.Manager;
using Jaltario.Core.Validation.ValidateAttributes;
using Jaltario.RequestManagers.Ufs;
using Caliburn.Micro;
using Jaltario.Workflow;
using Windows.UI.Xaml;
namespace Jaltario.ViewModels.Workflow.Fields.Primitives
{
    public abstract class PrimitiveFieldBase : ModelBase, IFieldViewModel, IDataValidation
    {
        #region Fields
        #region Constants
        public const string EmptyPrimitiveFieldTemplateName = "EmptyPrimitiveFieldTemplate";
        #endregion
        #region Data
        private bool isVisibility;
        private bool isEnabled;
        private string title;
        private string description;
        private bool isSetField;
        private string id;
        private FieldValueContainer fieldValueContainer;
        #endregion
        #endregion
        #region Properties
        public abstract string DataTemplateKey
        {
            get;
        }
        /// <summary>
        /// Reads and writes go through the virtual GetValue and SetValue, so subclasses can keep
        /// derived state, such as a parsed flag, in step with every write.
        /// </summary>
        public string Value
        {
            get
            {
                return GetValue();
            }
            set
            {
                SetValue(value);

            }
        }
        /// <summary>
        /// This is asked of the container on every read, so it follows changes to Id and the
        /// container; both setters raise its notification.
        /// </summary>
        public bool IsMasked
        {
            get
            {
                return FieldValues.IsMasked(Id);
            }
        }
        public bool IsVisibility
        {
            get
            {
                return isVisibility;
            }
            set
            {
                if (isVisibility == value)
                    return;
                isVisibility = value;
                NotifyOfPropertyChange(() => IsVisibility);
            }
        }
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                NotifyOfPropertyChange(() => IsEnabled);
            }
        }
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                if (string.Equals(title, value))
                    return;
                title = value;
                NotifyOfPropertyChange("Title");
            }
        }
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                if (string.Equals(description, value))
                    return;
                description = value;
                NotifyOfPropertyChange("DescriptionVisibility");
                NotifyOfPropertyChange("Description");
            }
        }
        public Visibility DescriptionVisibility
        {
            get
            {
                // Null or empty text collapses the description: "" gives Collapsed and "Paid"
                // gives Visible.
                return string.IsNullOrEmpty(Description) ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        /// <summary>
        /// True only when a container exists and the last completed TrySetField got true from
        /// TrySetFieldInternal. An early false return for a missing Id leaves the previous flag in
        /// place.
        /// </summary>
        public bool IsCreate
        {
            get
            {
                return FieldValues != null && isSetField;
            }
        }
        /// <summary>
        /// This is the key under which the field's value sits in the shared container, so it must
        /// be set before Value is read or written.
        /// </summary>
        protected string Id
        {
            get
            {
                return id;
            }
            private set
            {
                if (string.Equals(id, value))
                    return;
                id = value;
                NotifyOfPropertyChange("IsMasked");
                NotifyOfPropertyChange("Id");
            }
        }
        protected FieldValueContainer FieldValues
        {
            get
            {
                return fieldValueContainer;
            }
            private set
            {
                if (Equals(fieldValueContainer, value))
                    return;
                fieldValueContainer = value;
                NotifyOfPropertyChange("IsMasked");
                NotifyOfPropertyChange("IsCreate");
                NotifyOfPropertyChange("FieldValues");
            }
        }
        protected IValidationManager ValidationManager
        {
            get;
        }
        public IInfoDataValidation InfoValidation
        {
            get
            {
                return ValidationManager.InfoValidation;
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Subscribes this field to the validation manager and starts it visible. Id stays unset
        /// until TrySetField runs.
        /// </summary>
        protected PrimitiveFieldBase(FieldValueContainer fieldValues)
        {
            FieldValues = fieldValues;
            ValidationManager = IoC.Get<IValidationManager>();
            ValidationManager.Subscribe(this);
            IsVisibility = true;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Callback handed to the container at registration. Masking disables every Value rule and
        /// unmasking enables them, and then Value is revalidated at once so the existing errors
        /// match the new state.
        /// </summary>
        private void OnMaskedChanged(bool newValue)
        {
            foreach (IValidationRule validationRule in ValidationManager.GetValidationRules("Value"))
            {
                validationRule.Enabled = !newValue;
            }
            ValidationManager.ValidateProperty("Value");
        }
        protected virtual void SetValue(string value)
        {
            FieldValues[Id] = value;

            NotifyOfPropertyChange("Value");
            ValidationManager.ValidateProperty("Value");
        }
        protected virtual string GetValue()
        {
            return FieldValues[Id];
        }
        public virtual bool SetValidationException(UfsError error)
        {
            return false;
        }
        /// <summary>
        /// Returns false without touching any state when the field or its Id is null or empty.
        /// </summary>
        public bool TrySetField(Field field)
        {
            if (string.IsNullOrEmpty(field?.Id))
                return false;
            // Id goes first because the registration and the Value write below both use it as the
            // container key.
            this.Id = field.Id;
            FieldValues.Registration(field, new MaskedChanged(OnMaskedChanged));

            this.Title = field.Title;
            this.Value = field.Value;
            this.Description = field.Description;
            // The field stays editable unless Readonly is explicitly true; a null or false value
            // keeps it enabled.
            this.IsEnabled = (!field.Readonly.HasValue || !field.Readonly.Value);
            if (field.Validators != null && field.Validators.Count > 0)
            {
                foreach (ValidatorItem validationItem in field.Validators)
                {
                    IValidationRule validationRule = ConverToValidationRule(validationItem);
                    // Validators with an unknown type or a non-integer length are skipped instead
                    // of failing the setup.
                    if (validationRule != null)
                        this.AddValidationRule(validationRule);
                }
            }
            // The subclass hook runs last, once the common state is in place. Its result becomes
            // the IsCreate flag and the return value.
            this.isSetField = TrySetFieldInternal(field);
            return this.isSetField;
        }
        protected virtual bool TrySetFieldInternal(Field field)
        {
            return true;
        }
        public bool AddValidationRule(IValidationRule validationRule)
        {
            // The enabled state is fixed from IsMasked at the time the rule is added; later mask
            // changes reach the rule through OnMaskedChanged.
            validationRule.Enabled = !this.IsMasked;
            return ValidationManager.AddValidationRule(validationRule, "Value");
        }
        /// <summary>
        /// Maps a server validator to a rule on Value, or returns null when the type is unknown or
        /// a length is not an integer. For example, MaxLength "10" gives a string rule with Max 10,
        /// while "ten" gives null.
        /// </summary>
        protected IValidationRule ConverToValidationRule(ValidatorItem validator)
        {
            IValidationRule rule;
            switch (validator.Type)
            {
                case ValidatorType.MaxLength:
                    int max;
                    if (!int.TryParse(validator.Value, out max))
                        return null;
                    // Only the maximum-length rule sets IgnoreNull; the minimum-length rule below
                    // leaves it unset.
                    rule = new StringValidateAttribute()
                    {
                        Max = max,
                        IgnoreNull = true
                    };
                    break;
                case ValidatorType.MinLength:
                    int min;
                    if (!int.TryParse(validator.Value, out min))
                        return null;
                    rule = new StringValidateAttribute()
                    {
                        Min = min
                    };
                    break;
                case ValidatorType.Regexp:
                    rule = new PatternValidateAttribute()
                    {
                        Pattern = validator.Value
                    };
                    break;
                case ValidatorType.Required:
                    rule = new StringNotNullValidateAttribute();
                    break;
                default:
                    return null;
            }
            rule.MessageError = validator.Message;
            return rule;
        }
        #endregion
    }
}
