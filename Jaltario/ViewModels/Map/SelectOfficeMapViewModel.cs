/*
 * Shows offices on a map for a loan card offer step and, when one is tapped, matches it to the
 * server's office list and moves the payment flow on. LoadPins fetches offices around MapCenter
 * and records the radius and the first pin. OnOfficeSelected asks the loan card manager for server
 * offices, picks one with SelectOffice, stores both offices in the custom parameters of the
 * PayStep held in Parameter, then asks the pay service for the next step and navigates to
 * PaymentViewModel. Parameter must be set before a selection, because its Params are read then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.LoanOffers;
using Jaltario.Map;
using Jaltario.Payments;
using Jaltario.Payments.Steps;
using Jaltario.Utils;
using Jaltario.Common.Configuration;
using Jaltario.ViewModels.Payments;
using System.Threading.Tasks;
using Windows.UI.Xaml;

namespace Jaltario.ViewModels.Map
{
	[DemoMarker(false)]
	public class SelectOfficeMapViewModel : MapViewModel
	{
		private readonly IPayService _payService;
		private readonly IMapManager _mapManager;
		private readonly ILoanCardOfferManager _loanCardOfferManager;
		private readonly IStatusMessageService _statusMessageService;
		private PayStep _payStep;

		public bool IsChooseOfficeMode
		{
			get
			{
				return true;
			}
		}

		public Visibility AppBarButtonFilterVisibility
		{
			get
			{
				return Visibility.Collapsed;
			}
		}

		public PayStep Parameter
		{
			get { return _payStep; }
			set
			{
				// An equal value returns early, so no change notification is raised.
				if (Equals(_payStep, value))
				{
					return;
				}

				_payStep = value;
				NotifyOfPropertyChange();
			}
		}

		public SelectOfficeMapViewModel(IGeoInfoService geoInfoService, IMapManager mapManager, IAppSettings appSettings, IEventAggregator eventAggregator, ILoanCardOfferManager loanCardOfferManager, IStatusMessageService statusMessageService, IMessageDialogService messageDialogService, IPayService payService) : base(geoInfoService, mapManager, appSettings, eventAggregator, messageDialogService)
		{
			_mapManager = mapManager;
			_loanCardOfferManager = loanCardOfferManager;
			_statusMessageService = statusMessageService;
			_payService = payService;
		}
		protected override async Task<List<MapPushPin>> LoadPins()
		{
            var resp = await _mapManager.Cashmachines(MapCenter, ObjType.OfficeWithoutTerminal, 50);
		    // The radius is 1.5 times the returned value, capped at 2000. For example, 1000 gives
		    // 1500, and 2000 gives 2000 rather than 3000.
		    LastRadius = Math.Min(resp.Item2*1.5, 2000);
		    // With no pins, NearPushPin becomes null and no distance is calculated.
		    var pushPin = resp.Item1.FirstOrDefault();
		    pushPin?.CalculateDistance(UserPosition);
		    NearPushPin = pushPin;

            return resp.Item1;
		}

		public async void OnOfficeSelected(CashpointSelectedEventArgs args)
		{
			var office = args.SelectedPin.ObjectsList.First();
            // The awaited result is the wrapped task itself, so cancellation is checked before
            // Result is read. A canceled request ends the handler without any message.
            var serverOfficesTask = await AddTask(_loanCardOfferManager.SelectOfficeAsync(office));
			if (serverOfficesTask.IsCanceled)
			{
				return;
			}

		    var serverOffices = serverOfficesTask.Result;
		    if (serverOffices == null)
		    {
		        return;
		    }

		    // A null result means no server office fits, so the user is asked to pick another
		    // office.
		    var serverOffice = SelectOffice(office, serverOffices);
            if (serverOffice == null) {
                _statusMessageService.SetDataToShow(LocalizeStrings.Get("Пожалуйста, выберите другое отделение\nВ данный момент мы не можем отправлять кредитные карты в это отделение"));
                return;
            }

		    // The chosen offices are written into the step's parameters before Next, so the next
		    // step receives them.
		    var offerParams = Parameter.Params.GetCustomParameters<LoanCardOfferParams>();
            offerParams.InternalOffice = office;
		    offerParams.ServerOffice = serverOffice;

			var nextStepTask = await AddTask(_payService.Next(Parameter));
			if (nextStepTask.IsCanceled)
			{
				return;
			}
			var newStep = nextStepTask.Result;
			if (!newStep.IsSuccess)
			{
				return;
			}

            // The action is set to Offer before the parameters are passed to PaymentViewModel.
            newStep.Params.Action = PayAction.Offer;
			NavigationService.NavigateToViewModel<PaymentViewModel>(newStep.Params);
		}

        /// <summary>
        /// With no offices, null is returned. A single office is returned without checking its
        /// address. With several, the first office is returned whose lowercased Address contains
        /// both the longest street word and the house.
        /// </summary>
        private LoanCardOfferOffice SelectOffice(Cashmachine office, List<LoanCardOfferOffice> offices) {
            if (offices.Count == 0) {
                return null;
            }
            
            if (offices.Count == 1) {
                return offices[0];
            }

            // When the street or house is missing, fallback strings are used so that the match
            // depends on text not expected in an address. An empty house is not null, so it
            // matches every address.
            var originalStreet = !string.IsNullOrEmpty(office.Street) ? office.Street.ToLower() : "строка_которая_точно_не_встретится_в_названии_улицы_мухахахах";
            var originalHouse = office.House != null ? office.House.ToLower() : "строка_которая_точно_не_встретится_в_номере_дома_мухахахах";
            var originalStreetNameMas = originalStreet.Split(' ');
            // The first longest word is kept. For example, "north main road" gives "north" (5
            // letters against 4 and 4).
            originalStreet = originalStreetNameMas.FirstOrDefault(x => x.Length == originalStreetNameMas.Max(y => y.Length));

            return offices.FirstOrDefault(x =>
            {
                var toCompare = x.Address?.ToLower();
                return toCompare != null && toCompare.Contains(originalStreet) && toCompare.Contains(originalHouse);
            });

        }
	}

	public class RegionsParameters
	{
		public RegionsParameters()
		{
		}

		public int RegionId;
	}
}
