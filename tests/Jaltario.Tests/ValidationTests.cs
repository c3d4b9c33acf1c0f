/*
 * These tests subscribe a `ValidationManager` to a form that implements `INotifyPropertyChanged`
 * and read the results through its `InfoValidation`. The manager takes its rules from the
 * validation attributes on the form's properties. Errors come back ordered by each rule's
 * `Priority`. Rules marked `OnlyLosedFocus` appear only when the boolean flag asks for them. Rules
 * can be disabled or added to a property after subscribing. The theory checks each attribute's
 * `IsValid` alone on edge values: empty strings, null with `IgnoreNull`, wrong lengths and
 * patterns.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Jaltario.Core.Validation;
using Jaltario.Core.Validation.Manager;
using Jaltario.Core.Validation.ValidateAttributes;
using Xunit;

namespace Jaltario.Tests
{
    public class ValidationTests
    {
        /// <summary>
        /// Only `Name` raises `PropertyChanged`, and the first test relies on that to see its error
        /// cleared when the name is filled.
        /// </summary>
        private class PensionForm : INotifyPropertyChanged
        {
            private string _name;

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// The `NegativePattern` rule refuses any value that contains a digit.
            /// </summary>
            [StringNotNullValidate(MessageError = "Name required")]
            [PatternValidate(NegativePattern = @"\d", MessageError = "No digits in name")]
            public string Name
            {
                get { return _name; }
                set
                {
                    _name = value;
                    OnPropertyChanged();
                }
            }

            /// <summary>
            /// These priorities are lower than `Name`'s rules, so the SNILS errors are listed
            /// first.
            /// </summary>
            [SnilsNullValidate(MessageError = "Enter SNILS", Priority = -2)]
            [SnilsValidate(MessageError = "Wrong SNILS", Priority = -1)]
            public string Snils { get; set; }

            /// <summary>
            /// This rule's error shows only when errors are asked for with the `true` flag.
            /// </summary>
            [PatternValidate(Pattern = @"^\d+$", MessageError = "Age in digits", ValidateMode = ValidateMode.OnlyLosedFocus)]
            public string Age { get; set; }

            private void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private static IInfoDataValidation Validate(PensionForm form)
        {
            var manager = new ValidationManager();
            manager.Subscribe(form);
            return manager.InfoValidation;
        }

        [Fact]
        public void EmptyRequiredFieldIsReportedAndClearedWhenFilled()
        {
            // Only `Name` fails at first: the SNILS with separators and the age "30" must pass
            // their rules for `HasErrors` to turn false once the name is set.
            var form = new PensionForm { Name = "", Snils = "112-233-445 95", Age = "30" };
            var info = Validate(form);
            var changed = new List<string>();
            // The handler collects the property name of each validation change.
            info.DataValidationChanged += (propertyName, _) => changed.Add(propertyName);

            Assert.True(info.HasErrors);
            Assert.Equal("Name required", info.GetFirstError("Name"));

            form.Name = "Anna";

            Assert.False(info.HasErrors);
            Assert.Empty(info.GetAllErrors(true));
            // Exactly one change is reported, for `Name`, when it became valid.
            Assert.Equal(new[] { "Name" }, changed);
        }

        [Fact]
        public void ErrorsFollowPriorityModeAndEnabled()
        {
            // "Anna 2" fails the no-digits rule, the empty SNILS fails both SNILS rules, and "x"
            // fails only the focus-only age rule.
            var form = new PensionForm { Name = "Anna 2", Snils = "", Age = "x" };
            var manager = new ValidationManager();
            manager.Subscribe(form);
            var info = manager.InfoValidation;

            // Lower priority first; the focus-only rule shows only when the field loses focus.
            Assert.Equal(new[] { "Enter SNILS", "Wrong SNILS", "No digits in name" }, info.GetAllErrors());
            Assert.Equal(new[] { "Enter SNILS", "Wrong SNILS", "No digits in name", "Age in digits" }, info.GetAllErrors(true).ToArray());
            // The per-property query follows the same rule: empty without the flag, and the age
            // error with it.
            Assert.Empty(info.GetAllErrors("Age"));
            Assert.Equal("Age in digits", info.GetFirstError("Age", true));

            // A disabled rule is not an error.
            foreach (var rule in manager.GetValidationRules("Snils"))
            {
                // Every SNILS rule is disabled, so `Snils` has no error left.
                rule.Enabled = false;
            }

            Assert.Null(info.GetFirstError("Snils"));

            // Rules can be added to a property later.
            Assert.True(manager.AddValidationRule(new StringValidateAttribute { Max = 4, MessageError = "At most four letters" }, "Name"));
            Assert.Equal(new[] { "No digits in name", "At most four letters" }, info.GetAllErrors("Name"));
            // A property the form does not have is refused with false.
            Assert.False(manager.AddValidationRule(new StringNotNullValidateAttribute(), "Missing"));
        }

        /// <summary>
        /// Each row holds a rule, a value and whether the rule accepts it. "112-233-445 96" has the
        /// valid digits with the last one changed and is refused; one digit too few or a letter is
        /// refused too. An empty string passes with `IgnoreNull`, and the unfilled mask
        /// "___-___-___ __" counts as empty for the null rule. "000" matches the digits pattern but
        /// is refused by the negative pattern.
        /// </summary>
        public static TheoryData<ValidateAttribute, object, bool> Rules => new TheoryData<ValidateAttribute, object, bool>
        {
            { new SnilsValidateAttribute(), "11223344595", true },
            { new SnilsValidateAttribute(), "112-233-445 96", false },
            { new SnilsValidateAttribute(), "112-233-445 9", false },
            { new SnilsValidateAttribute(), "112-233-44a 95", false },
            { new SnilsValidateAttribute(), "001-001-998 00", true },
            { new SnilsValidateAttribute { IgnoreNull = true }, "", true },
            { new SnilsNullValidateAttribute(), "___-___-___ __", false },
            { new SnilsNullValidateAttribute { IgnoreNull = true }, null, true },
            { new StringValidateAttribute { Min = 2 }, "", false },
            { new StringValidateAttribute { Max = 3, IgnoreNull = true }, null, true },
            { new StringValidateAttribute { Min = 2, Max = 3 }, "abcd", false },
            { new StringNotNullValidateAttribute(), "   ", false },
            { new StringNotNullValidateAttribute { IgnoreNull = true }, null, true },
            { new PatternValidateAttribute { Pattern = @"^\d+$" }, "12a", false },
            { new PatternValidateAttribute { Pattern = @"^\d+$", NegativePattern = "^0+$" }, "000", false },
        };

        [Theory]
        [MemberData(nameof(Rules))]
        public void RuleRefusesWhatItsNameSays(ValidateAttribute rule, object value, bool expected)
        {
            Assert.Equal(expected, rule.IsValid(value));
        }
    }
}
