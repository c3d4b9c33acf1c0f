using System.Collections.Generic;
using System.Linq;
using Jaltario.Common.Models;

namespace Jaltario.Alf
{
    public partial class AlfManager
    {
        /// <summary>
        /// The filters LoadMiniProducts applies to the accounts of the mini product list: an
        /// account that backs a target, and an opened account the products manager knows.
        /// </summary>
        private sealed class iq
        {
            public List<Target> targets;

            public List<Account> list;

            public bool bsw(ProductMini x)
            {
                return targets.Any(y => y.ProductId == x.ProductId);
            }

            public bool bsx(ProductMini x)
            {
                return list.Any(y => y.State.Value == AccountState.OPENED && y.ProductId == x.ProductId);
            }
        }
    }
}
