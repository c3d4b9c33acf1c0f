using Jaltario.Common.Models;
using Jaltario.Core.Logic;
using Jaltario.Core.Security.Messages;

namespace Jaltario.Payments.ViewModels
{
    public sealed class FieldNumber : FieldDigital
    {
        // Максимальная длина для произвольных полей - 64 символа.
        protected override int DefaultMaxLength => 64;
    }
}
