/*
 * Collects per-property validation rules for an INotifyPropertyChanged object and reports their
 * failures. ValidationManager reads ValidateAttribute markers from the object's runtime properties
 * in Subscribe. It wraps each rule, property and instance in a ValidationItem kept in a dictionary
 * keyed by property name, and re-runs a property's rules whenever the object raises
 * PropertyChanged. InfoDataValidation holds that same dictionary instance, so it sees every rule
 * the manager adds or clears, and it raises DataValidationChanged when the manager reports changed
 * results. AggregateInfoDataValidation merges several such sources into one view, and Subscribe
 * must precede AddValidationRule.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Jaltario.Core.Extensions;


namespace Jaltario.Core.Validation.Manager
{
    /// <summary>
    /// Presents several IDataValidation sources as one: every query and every event add or remove
    /// fans out to each source's InfoValidation.
    /// </summary>
    public class AggregateInfoDataValidation<T> : IInfoDataValidation
        where T : IDataValidation
    {
        /// <summary>
        /// Kept as given and enumerated again by every call, so a lazy query here is re-run each
        /// time.
        /// </summary>
        private readonly IEnumerable<T> _dataValidations;

        public AggregateInfoDataValidation(IEnumerable<T> dataValidations)
        {
            _dataValidations = dataValidations;
        }


        /// <summary>
        /// Concatenates errors source by source in enumeration order; unlike
        /// InfoDataValidation.GetAllErrors, messages are not re-sorted by priority across sources.
        /// </summary>
        public IEnumerable<string> GetAllErrors(bool isFocusing = false)
        {
            return _dataValidations.SelectMany(field => field.InfoValidation.GetAllErrors(isFocusing));
        }


        public IEnumerable<string> GetAllErrors(string propertyName, bool isFocusing = false)
        {
            return _dataValidations.SelectMany(field => field.InfoValidation.GetAllErrors(propertyName, isFocusing));
        }

        public string GetFirstError(string propertyName, bool isFocusing = false)
        {
            return GetAllErrors(propertyName, isFocusing).FirstOrDefault();
        }

        /// <summary>
        /// Passes isFocusing as false, so for InfoDataValidation sources only Always and
        /// ChangingProperty rules are counted, whereas InfoDataValidation.GetErrorCount ignores the
        /// mode.
        /// </summary>
        public int GetErrorCount(string propertyName)
        {
            return GetAllErrors(propertyName).Count();
        }

        /// <summary>
        /// Re-enumerates all sources on every read, and HasErrors does the same through this
        /// property.
        /// </summary>
        public int ErrorsCount => GetAllErrors().Count();

        public bool HasErrors => ErrorsCount > 0;


        /// <summary>
        /// Attaches the handler to each source separately, so a change in any one source calls it
        /// once; only sources present at add time receive it, and remove must walk the same sources
        /// to detach it everywhere.
        /// </summary>
        public event DataValidationHandler DataValidationChanged
        {
            add
            {
                foreach (var field in _dataValidations)
                {
                    field.InfoValidation.DataValidationChanged += value;
                }
            }

            remove
            {
                foreach (var field in _dataValidations)
                {
                    field.InfoValidation.DataValidationChanged -= value;
                }
            }
        }
    }



    /// <summary>
    /// Read-side view that reports failures from each ValidationItem's cached IsValid; it never
    /// re-evaluates a rule itself, relying on ValidationManager to refresh IsValid.
    /// </summary>
    public class InfoDataValidation : IInfoDataValidation
    {
        /// <summary>
        /// Counts failed items in every mode, unlike GetAllErrors, which filters by ValidateMode.
        /// </summary>
        public int ErrorsCount => ValidationItems.Sum(items => items.Value.Count(CheckInvalidItem));

        public bool HasErrors => ErrorsCount > 0;

        public event DataValidationHandler DataValidationChanged;
        
        /// <summary>
        /// Same dictionary object the owning ValidationManager mutates, so its additions and clears
        /// appear here without copying.
        /// </summary>
        protected Dictionary<string, List<ValidationItem>> ValidationItems { get; }

        public InfoDataValidation(Dictionary<string, List<ValidationItem>> validationItems)
        {
            ValidationItems = validationItems;
        }



        /// <summary>
        /// Returns a lazy query: failed items are filtered per property, then ordered by Priority
        /// across all properties, so a priority-1 failure on one property comes before a priority-2
        /// failure on another.
        /// </summary>
        public IEnumerable<string> GetAllErrors(bool isFocusing = false)
        {
            return ValidationItems.Values
                .SelectMany(items=> GetAllErrors(items, isFocusing))
                .OrderBy(s=>s.ValidationRule.Priority)
                .Select(s=>s.ValidationRule.MessageError);
        }

        /// <summary>
        /// An unknown property name yields an empty list rather than an exception.
        /// </summary>
        public IEnumerable<string> GetAllErrors(string propertyName, bool isFocusing = false)
        {
            List<ValidationItem> attributes;
            if (!ValidationItems.TryGetValue(propertyName, out attributes))
            {
                return new List<string>();
            }
            return GetAllErrors(attributes, isFocusing).Select(s=>s.ValidationRule.MessageError);
        }

        public string GetFirstError(string propertyName, bool isFocusing = false)
        {
            return GetAllErrors(propertyName, isFocusing).FirstOrDefault();
        }

        /// <summary>
        /// Ignores ValidateMode, so the result can exceed the count of GetAllErrors for the same
        /// property.
        /// </summary>
        public int GetErrorCount(string propertyName)
        {
            List<ValidationItem> attributes;
            if (!ValidationItems.TryGetValue(propertyName, out attributes))
            {
                return 0;
            }
            return attributes?.Count(CheckInvalidItem)??0;
        }

        /// <summary>
        /// Passes this view as the second handler argument, so handlers can query the current
        /// errors from it.
        /// </summary>
        public void OnDataValidationChanged(string propertyName)
        {
            DataValidationChanged?.Invoke(propertyName, this);
        }

        /// <summary>
        /// isFocusing true selects OnlyLosedFocus rules and false selects ChangingProperty rules,
        /// while Always rules pass in both; a failed OnlyLosedFocus rule, for example, is reported
        /// only when isFocusing is true.
        /// </summary>
        protected IEnumerable<ValidationItem> GetAllErrors(List<ValidationItem> attributes, bool isFocusing)
        {
            ValidateMode validateMode = isFocusing ? ValidateMode.OnlyLosedFocus : ValidateMode.ChangingProperty;
            if (attributes.IsEmpty())
            {
                 return new List<ValidationItem>();
            }
            return  attributes
                .Where(item =>CheckInvalidItem(item, validateMode))
                .OrderBy(s=>s.ValidationRule.Priority);
        }

        #region [Helpers]
        private bool CheckInvalidItem(ValidationItem item, ValidateMode validateMode)
        {
            return CheckInvalidItem(item) && (item.ValidationRule.ValidateMode == ValidateMode.Always || item.ValidationRule.ValidateMode == validateMode);
        }

        /// <summary>
        /// A disabled rule, or one whose IsValid is still null, counts as passing.
        /// </summary>
        private bool CheckInvalidItem(ValidationItem item)
        {
            return item.ValidationRule.Enabled && item.IsValid != null && (!item.IsValid.Value);
        }
        #endregion
    }

    /// <summary>
    /// Holds the rules for one subscribed object at a time and publishes their results through
    /// CurrentInfoValidation, which shares its dictionary.
    /// </summary>
    public class ValidationManager : IValidationManager, IDataValidation
    {

        #region [Initialize]
        protected InfoDataValidation CurrentInfoValidation { get; }

        protected Dictionary<string, List<ValidationItem>> ValidationItems { get; }
        

        protected INotifyPropertyChanged Parent { get; private set; }

        public IInfoDataValidation InfoValidation => CurrentInfoValidation;

        public ValidationManager()
        {
            
            // Created before CurrentInfoValidation so both refer to the same dictionary instance.
            ValidationItems =  new Dictionary<string, List<ValidationItem>>();
            CurrentInfoValidation = new InfoDataValidation(ValidationItems);
        }

        #endregion

        #region [Public Methods]
        /// <summary>
        /// Registers one rule per ValidateAttribute, evaluating each at once against the current
        /// value, then listens for changes; calling it again appends the attribute rules a second
        /// time and adds a second handler.
        /// </summary>
        public void Subscribe<T>(T parent)
            where T : class, INotifyPropertyChanged
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }


            foreach (var item in SearchValidateAttribute(parent))
            {
                var propertyName = item.Property.Name;

                AddValidationItem(propertyName, item);
            }
            parent.PropertyChanged += OnParentPropertyChanged;

            // Set last; AddValidationRule looks up property names on this object, and a later
            // Subscribe replaces it.
            Parent = parent;
        }

        /// <summary>
        /// Evaluates the item immediately so IsValid is set before the item is listed; no
        /// DataValidationChanged is raised here.
        /// </summary>
        protected void AddValidationItem(string propertyName, ValidationItem validationItem)
        {
            var validationAttr = GetValidationItems(propertyName);
            if (validationAttr == null)
            {
                validationAttr = new List<ValidationItem>();
                ValidationItems.Add(propertyName, validationAttr);
            }
            validationItem.CheckValid();
            validationAttr.Add(validationItem);
        }

        protected List<ValidationItem> GetValidationItems(string propertyName)
        {
            List<ValidationItem> validates;
            if (ValidationItems.TryGetValue(propertyName, out validates))
            {
                return validates;
            }
            return null;
        }


        /// <summary>
        /// Re-runs only the rules registered under the changed property's name.
        /// </summary>
        private void OnParentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ValidateProperty(e.PropertyName);
        }
        #endregion

        #region [Helpers]

        /// <summary>
        /// Pairs each runtime property carrying ValidateAttribute markers with each marker, ordered
        /// by Priority within that property, producing one ValidationItem per marker bound to this
        /// instance.
        /// </summary>
        protected IEnumerable<ValidationItem> SearchValidateAttribute(object instance)
        {
            return instance.GetType().GetRuntimeProperties()
                .Select(propertyInfo => new {
                    propertyInfo,
                    result= propertyInfo
                        .GetCustomAttributes<ValidateAttribute>()
                        .OrderBy(s=>s.Priority)
                })
                .Where(a=>a.result.Any())
                .Select(a=>new{a, info = a.propertyInfo})
                .SelectMany(a=>a.a.result, (d,validateAttribute)=>new ValidationItem(validateAttribute, d.info, instance));
        }
        #endregion

        #region [Validation Rules]

        /// <summary>
        /// Detaches the handler and clears Parent but keeps the registered rules, so InfoValidation
        /// keeps reporting their last results.
        /// </summary>
        public void Unsubscribe<T>(T parent) where T : class, INotifyPropertyChanged
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }


            parent.PropertyChanged -= OnParentPropertyChanged;
            Parent = null;
        }

        /// <summary>
        /// Returns false when the subscribed object's type has no property with exactly that name;
        /// otherwise the rule is evaluated at once and appended after existing rules.
        /// </summary>
        public bool AddValidationRule(IValidationRule validationRule, string propertyName)
        {
            if (Parent == null)
            {
                throw new NullReferenceException("Method Subscribe didn't call! You must to using first the method Subscribe!");
            }

            if (validationRule == null)
            {
                throw new ArgumentNullException(nameof(validationRule));
            }

            if (propertyName == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }
            var propertyInfo = Parent.GetType().GetRuntimeProperties().FirstOrDefault(s => s.Name == propertyName);
            if (propertyInfo == null)
            {
                return false;
            }

            var validationAttr = new ValidationItem(validationRule, propertyInfo, Parent);

            AddValidationItem(propertyName, validationAttr);
            return true;
        }

        /// <summary>
        /// Removes every entry, including rules taken from attributes, while the subscription
        /// stays; later changes find no rules and raise nothing.
        /// </summary>
        public void CleanAllValidationRules()
        {
            ValidationItems.Clear();
        }

        /// <summary>
        /// Empties the list but keeps its key, so the property stays registered with no rules.
        /// </summary>
        public void CleanValidationRules(string propertyName)
        {
            GetValidationItems(propertyName)?.Clear();
        }

        /// <summary>
        /// Returns the first rule of type T in registration order, or default(T) when the property
        /// or such a rule is absent.
        /// </summary>
        public T GetValidationRule<T>(string propertyName) where T : IValidationRule
        {
            var rule = GetValidationItems(propertyName)?.FirstOrDefault(s => s.ValidationRule is T)?.ValidationRule;
            return rule != null ? (T)rule : default(T);
        }

        /// <summary>
        /// An unknown property yields an empty list rather than null.
        /// </summary>
        public IEnumerable<IValidationRule> GetValidationRules(string propertyName)
        {
            return GetValidationItems(propertyName)?.Select(s=>s.ValidationRule)??new List<IValidationRule>();
        }

        /// <summary>
        /// Re-runs the enabled rules for one property and raises DataValidationChanged once if any
        /// result differs from before, such as true to false or null to true; disabled rules are
        /// skipped and keep their previous IsValid.
        /// </summary>
        public void ValidateProperty(string propertyName)
        {
            var validationItems = GetValidationItems(propertyName);

            if (validationItems == null)
            {
                return;
            }

            bool isChanged = false;
            foreach (var validationItem in validationItems.Where(s=>s.ValidationRule.Enabled))
            {
                var oldValid = validationItem.IsValid;
                var newValid = validationItem.CheckValid();
                if (oldValid != newValid)
                {
                    isChanged = true;
                }
            }

            if (isChanged)
            {
                CurrentInfoValidation.OnDataValidationChanged(propertyName);
            }
        }


        #endregion
    }
}
