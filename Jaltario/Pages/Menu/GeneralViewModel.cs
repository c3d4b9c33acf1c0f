/*
 * Supplies a concrete view model that adds nothing beyond GeneralViewModelBase.
 */
using Jaltario.Core.Interfaces;
using Jaltario.GeneralGroups;

namespace Jaltario.Pages.Menu
{
    public class GeneralViewModel : GeneralViewModelBase
    {
        /// <summary>
        /// Both dependencies go unchanged to the base constructor.
        /// </summary>
        public GeneralViewModel(
            IGeneralGroupsManager groupManager,
            ICapabilitiesService capabilitiesService)
            : base(groupManager, capabilitiesService)
        {
        }
    }
}
