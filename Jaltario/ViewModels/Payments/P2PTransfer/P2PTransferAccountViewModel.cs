using Jaltario.Common;
using Jaltario.Payments;

namespace Jaltario.ViewModels.Payments.P2PTransfer
{
    /// <summary>
    /// Перевод на счет или кредит клиента банка: форма перевода, начатого на первом шаге
    /// (действие Continue), на отдельной странице с реквизитами счета.
    /// </summary>
    public class P2PTransferAccountViewModel : PaymentViewModel
    {
        public P2PTransferAccountViewModel(IPayService payService, IWindowManager windowManager)
            : base(payService, windowManager)
        {
        }
    }
}
