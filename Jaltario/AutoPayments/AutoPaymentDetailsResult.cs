/*
 * Plain holder with no change notification or XML mapping: a header holding two title and product
 * pairs, and a list of detail strings.
 */
using System.Collections.Generic;
using Jaltario.Common.Models;

namespace Jaltario.AutoPayments
{
    public class AutoPaymentDetailsResult
    {
        public AutoPaymentDetailsHeaderViewModel Header { get; set; }
        public List<string> Details { get; set; }
    }

    public class AutoPaymentDetailsHeaderViewModel
    {
        public string Title1 { get; set; }
        public IProduct Product1 { get; set; }
        public string Title2 { get; set; }
        public IProduct Product2 { get; set; }
    }

}
