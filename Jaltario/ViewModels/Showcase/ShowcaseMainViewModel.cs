/*
 * Showcase screen holding one group of bank services. OnInitialize creates the group and adds it
 * to Items, so it must run before OnActivate or Clean. Each activation fills the group from the
 * configured service types, but only while the group is empty. Clean empties it so the next
 * activation rebuilds it. A service is shown only if it is enabled; a loan service also needs a
 * loan card offer.
 */
namespace Jaltario.ViewModels.Showcase
{
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using Common.Configuration;
    using Common.Managers;
    using Common.Models;
    using Core.Interfaces;
    using LoanOffers;
    using Jaltario.Showcase;

    public class ShowcaseMainViewModel : PopupLoadingViewModel, ICleanable
    {
        private readonly IAppConfigurations _appConfigurations;
        private readonly IBankServicesManager _bankServicesManager;
        private readonly ILoanCardOfferManager _loanCardOfferManager;
        private ShowcaseGroup _bankServicesGroup;
        private ObservableCollection<ShowcaseGroup> _items;

        public ObservableCollection<ShowcaseGroup> Items
        {
            get { return _items; }
            set
            {
                // Setting the same collection again raises no change notification.
                if (Equals(_items, value))
                {
                    return;
                }
                _items = value;
                NotifyOfPropertyChange(() => Items);
            }
        }

        public ShowcaseMainViewModel(IAppConfigurations appConfigurations, IBankServicesManager bankServicesManager, ILoanCardOfferManager loanCardOfferManager)
        {
            _appConfigurations = appConfigurations;
            _bankServicesManager = bankServicesManager;
            _loanCardOfferManager = loanCardOfferManager;

            Items = new ObservableCollection<ShowcaseGroup>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _bankServicesGroup = new ShowcaseGroup { Key = ShowcaseType.Services };
            Items.Add(_bankServicesGroup);
        }

        protected override async void OnActivate()
        {
            base.OnActivate();

            await SetupBankServicesGroup();
        }

        private async Task SetupBankServicesGroup()
        {
            // This guard keeps reactivations from adding duplicates, while the group stays in
            // Items.
            if (_bankServicesGroup.Count == 0)
            {
                var services = _appConfigurations.AllBankServices;
                foreach (var service in services)
                {
                    // Items are awaited one at a time, so the group keeps the order of
                    // AllBankServices.
                    var item = await CreateShocaseItem(service);
                    if (item != null)
                    {
                        _bankServicesGroup.Add(item);
                    }
                }
            }
        }

        private async Task<IShowcaseItem> CreateShocaseItem(BankServiceType type)
        {
            var service = _bankServicesManager.GetServiceByType(type);
            if (!service.IsEnabled)
            {
                return null;
            }

            if (service.Type == BankServiceType.Loan)
            {
                var loanCardOffer = await CheckLoanCardOffer();
                if (!loanCardOffer)
                {
                    return null;
                }
            }

            return ShowcaseItem<IBankService>.Create(service);
        }

        private async Task<bool> CheckLoanCardOffer()
        {
            // The awaited value is checked for cancellation before its Result is read. A cancelled
            // or empty offer hides the loan service.
            var offer = await AddTask(_loanCardOfferManager.GetLoanCardOfferAsync(false));

            return !offer.IsCanceled && offer.Result != null;
        }

		public void SelectItem(object item)
		{
			// Items that are not bank service items are ignored.
			var service = item as ShowcaseItem<IBankService>;
			if (service == null)
			{
				return;
			}

			service.Content.WithAnalitycsParam("showcase").Invoke();
		}

		public void Clean(CleaningState state)
		{
			_bankServicesGroup.Clear();
		}
	}
}
