using System.Collections.Generic;

namespace Jaltario.Core.Validation.Manager
{
    public delegate void DataValidationHandler(string propertyName, IInfoDataValidation infoValidation);

    /// <summary>
    /// Error messages of the failing rules, of all properties or of one; isFocusing picks the rules
    /// reported when the field loses focus instead of those reported on a change.
    /// </summary>
    public interface IInfoDataValidation
    {
        bool HasErrors { get; }

        event DataValidationHandler DataValidationChanged;

        IEnumerable<string> GetAllErrors(bool isFocusing = false);

        IEnumerable<string> GetAllErrors(string propertyName, bool isFocusing = false);

        string GetFirstError(string propertyName, bool isFocusing = false);
    }
}
