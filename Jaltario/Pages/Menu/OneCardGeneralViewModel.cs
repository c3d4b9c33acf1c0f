/*
 * Picks the general groups the one-card menu starts with by filtering a supplied group sequence
 * down to a few exact group types.
 */
using System.Collections.Generic;
using System.Linq;
using Jaltario.Core.Interfaces;
using Jaltario.GeneralGroups;

namespace Jaltario.Pages.Menu
{
    public class OneCardGeneralViewModel : GeneralViewModelBase
    {
        public OneCardGeneralViewModel(IGeneralGroupsManager groupManager, ICapabilitiesService capabilitiesService)
            : base(groupManager, capabilitiesService)
        { }

        protected override IEnumerable<IGeneralGroup> GetStartGroups(IEnumerable<IGeneralGroup> groups)
        {
            // Comparison is by exact runtime type, so subclasses of these groups are dropped;
            // LINQ's Where runs lazily and keeps the input order.
            return groups.Where(x => x.GetType() == typeof(BankServicesGroup)
                                      || x.GetType() == typeof(OneCardGroup)
                                      || x.GetType() == typeof(RatesGroupViewModel)
                                      || x.GetType() == typeof(BankServicesGroup));
        }
    }
}
