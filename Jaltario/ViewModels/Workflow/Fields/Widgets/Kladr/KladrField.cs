/*
 * Pairs a Kladr input box with an optional checkbox and keeps the two mutually exclusive: checking
 * the box clears the text and shows a placeholder, and typing text unchecks the box. Init binds
 * both to workflow fields and attaches change handlers. SetActive shows, hides and resets the
 * pair. SelectedValue reports whether the text box is now the chosen input, and validation state
 * comes from whichever of the checkbox, the text box or the validation manager currently holds the
 * answer.
 */
using System;
using Caliburn.Micro;
using Jaltario.Core.Validation;
using Jaltario.Core.Validation.Manager;
using Jaltario.ViewModels.Workflow.Fields.Primitives;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Kladr
{
    public class KladrField<T>
        : KladrFieldBase
        where T : PrimitiveFieldBase, IKladrBoxField
    {
        /// <summary>
        /// Null until the first SetActive call, so that call always runs, even for false.
        /// </summary>
        private bool? _isActive;

        public event EventHandler<bool> SelectedValue;

        public T Field { get; }

        public KladrCheckboxField CheckboxField { get; }

        public Func<string> GetPlaceholderValue { get; set; }

        public override bool IsFull => !string.IsNullOrEmpty(Field.Value) || (!CheckboxField.IsEmpty && CheckboxField.IsChecked);

        public override IInfoDataValidation InfoValidation => GetInfoValidation();

        protected IValidationManager ValidationManager { get; }

        public KladrField(T field, KladrCheckboxField checkboxField)
        {
            Field = field;
            CheckboxField = checkboxField;
            // The text field is subscribed to the manager resolved from the IoC container, and
            // rules added through AddValidationRule are tracked against its Value property.
            ValidationManager = IoC.Get<IValidationManager>();
            ValidationManager.Subscribe(field);
        }

        public override bool Init(Field field, Field checkboxField)
        {
            if (!Field.TrySetField(field))
            {
                return false;
            }

            Field.PropertyChanged += FieldOnPropertyChanged;

            // The checkbox is optional: when it is null or rejected it stays IsEmpty, gets no
            // handler and stays hidden.
            if (checkboxField != null && CheckboxField.TrySetField(checkboxField))
            {
                if (CheckboxField.IsChecked && GetPlaceholderValue != null)
                {
                    Field.Placeholder = GetPlaceholderValue();
                }

                CheckboxField.PropertyChanged += CheckboxFieldOnPropertyChanged;
            }

            return true;
        }

        public override void SetActive(bool value)
        {
            if (_isActive == value)
            {
                return;
            }

            _isActive = value;

            // Handlers are detached while the fields are reset, so clearing the value and
            // unchecking the box raise no SelectedValue events or placeholder changes; the
            // checkbox handler is touched only when Init attached it.
            Field.PropertyChanged -= FieldOnPropertyChanged;
            if (!CheckboxField.IsEmpty)
            {
                CheckboxField.PropertyChanged -= CheckboxFieldOnPropertyChanged;
            }

            if (!value)
            {
                Field.Deactivate();
                CheckboxField.IsChecked = false;
            }

            Field.SetIsVisibility(value);
            CheckboxField.SetIsVisibility(value);

            Field.PropertyChanged += FieldOnPropertyChanged;
            if (!CheckboxField.IsEmpty)
            {
                CheckboxField.PropertyChanged += CheckboxFieldOnPropertyChanged;
            }
        }

        private void CheckboxFieldOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(CheckboxField.IsChecked))
            {
                return;
            }

            if (CheckboxField.IsChecked)
            {
                Field.Value = "";
                if (GetPlaceholderValue != null)
                {
                    Field.Placeholder = GetPlaceholderValue();
                }
            }
            else
            {
                Field.Placeholder = "";
            }

            // A checked box means the text box is no longer the input, so false is sent;
            // unchecking sends true.
            OnSelectedValue(!CheckboxField.IsChecked);
        }

        private void FieldOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Field.Value))
            {
                return;
            }

            // Typing into the box while the checkbox is checked unchecks it and returns here; the
            // event is then raised by the checkbox handler instead.
            if (!CheckboxField.IsEmpty && !string.IsNullOrEmpty(Field.Value) && CheckboxField.IsChecked)
            {
                CheckboxField.IsChecked = false;
                return;
            }

            OnSelectedValue(true);
        }

        private void OnSelectedValue(bool e)
        {
            SelectedValue?.Invoke(this, e);
        }

        public bool AddValidationRule(IValidationRule validationRule)
        {
            return ValidationManager.AddValidationRule(validationRule, nameof(Field.Value));
        }

        private IInfoDataValidation GetInfoValidation()
        {
            // Example: a checked checkbox returns its own validation even when text is present;
            // with text "x" and no checked box, the text field's validation is used; with blank
            // text, the manager's.
            if (!CheckboxField.IsEmpty && CheckboxField.IsChecked)
            {
                return CheckboxField.InfoValidation;
            }

            if (!string.IsNullOrWhiteSpace(Field.Value))
            {
                return Field.InfoValidation;
            }

            return ValidationManager.InfoValidation;
        }
    }
}
