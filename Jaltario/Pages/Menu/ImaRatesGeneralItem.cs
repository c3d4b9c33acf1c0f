/*
 * Wraps the shared rates view model as a footer item of a group. The constructor sets IsGroup to
 * true on the view model, which changes the shared instance itself.
 */
using Jaltario.GeneralGroups;
using Jaltario.ViewModels;

namespace Jaltario.Pages.Menu
{
    public class ImaRatesGeneralItem : IGeneralListItem
    {
        private readonly RatesViewModel _ratesViewModel;

        private readonly IGeneralGroup _group;

        public ImaRatesGeneralItem(RatesViewModel ratesViewModel, IGeneralGroup group)
        {
            _ratesViewModel = ratesViewModel;
            _ratesViewModel.IsGroup = true;
            _group = group;
        }

        public object Content => _ratesViewModel;
        public IGeneralGroup Group => _group;
        public GeneralListItemType Type => GeneralListItemType.Footer;

        public string TemplateKey => "RatesMetallsTemplate";
    }
}
