/*
 * Common base for the models, giving them Caliburn.Micro property-change notification.
 */
using Caliburn.Micro;

namespace Jaltario.Common.Models
{
    public class ModelBase : PropertyChangedBase
    {
        protected ModelBase() : base() { }
    }
}
