/*
 * Abstract contract for Kladr field pairs: binding to a field and an optional checkbox field, a
 * fullness check, activation, validation state and a settable Index.
 */
using Jaltario.Core.Validation.Manager;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Kladr
{
    public abstract class KladrFieldBase : IDataValidation
    {
        public abstract bool Init(Jaltario.Workflow.Field field, Jaltario.Workflow.Field checkboxField);

        public abstract bool IsFull { get; }

        public abstract void SetActive(bool value);

        public abstract IInfoDataValidation InfoValidation { get; }

        public int Index { get; set; }
    }
}
