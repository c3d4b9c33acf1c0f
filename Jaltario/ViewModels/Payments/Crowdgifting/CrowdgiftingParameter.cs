/*
 * Carries a crowdgifting request and its id between views; assigning a request also copies its Id
 * into CrowdgiftingId.
 */
using Jaltario.Crowdgifting;

namespace Jaltario.ViewModels.Payments.Crowdgifting
{
    public class CrowdgiftingParameter
    {
        private CrowdgiftingRequest _crowdgiftingItem;

        public CrowdgiftingRequest CrowdgiftingItem
        {
            get { return _crowdgiftingItem; }
            set
            {
                _crowdgiftingItem = value;

                // Assigning null leaves CrowdgiftingId unchanged, so an earlier id survives.
                if (_crowdgiftingItem != null)
                {
                    CrowdgiftingId = _crowdgiftingItem.Id;
                }
            }
        }

        public string CrowdgiftingId { get; set; }

        public bool IsNavigatedFromPreLogin { get; set; }
    }
}
