/*
 * Mutable parameter bag handed through the elements' Execute calls. Each element may overwrite Id
 * and Title before passing it on.
 */
using System.Collections.Generic;

namespace Jaltario.ServicePayment
{
    public class ServicesPaymentParameters
    {
        public string Id { get; set; }

        public string CategoryId { get; set; }

        public string Title { get; set; }

        public bool IsAutoPayment { get; set; }

        public string FromProductId { get; set; }

        public IEnumerable<IPaymentElement> Payments { get; set; }
    }
}
