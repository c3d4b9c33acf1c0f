using System.Collections.Generic;
using System.ComponentModel;

namespace Jaltario.Core.Validation.Manager
{
    /// <summary>
    /// Checks the properties of one subscribed object against their rules whenever they change.
    /// </summary>
    public interface IValidationManager
    {
        IInfoDataValidation InfoValidation { get; }

        void Subscribe<T>(T parent) where T : class, INotifyPropertyChanged;

        bool AddValidationRule(IValidationRule validationRule, string propertyName);

        IEnumerable<IValidationRule> GetValidationRules(string propertyName);

        void ValidateProperty(string propertyName);
    }
}
