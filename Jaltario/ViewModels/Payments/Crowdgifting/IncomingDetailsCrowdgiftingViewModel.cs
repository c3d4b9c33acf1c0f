/*
 * Shows one incoming crowdgifting request and lets the user pay or reject it, using Caliburn.Micro
 * notifications and navigation. OnActivate takes the request from the navigation parameter or
 * loads it by id, then SetupIncoming marks it read, picks the visual state and, for known senders,
 * builds the card selector in SetupCardChooser. SendMoney checks the message text, then
 * StartSendMoney runs the first two pay-service steps with the chosen card and the request's first
 * phone before opening the payment screen. Reject declines the request through the crowdgifting
 * manager and goes back on success. StartSendMoney reads Field, which only SetupCardChooser
 * assigns, so setup must have built it first.
 */
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Utils;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Core.Extensions;
using Jaltario.Crowdgifting;
using Jaltario.Payments;
using Jaltario.Payments.Steps;
using Jaltario.Payments.ViewModels;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common.Interfaces;

namespace Jaltario.ViewModels.Payments.Crowdgifting
{
    public class IncomingDetailsCrowdgiftingViewModel : BaseCrowdgiftingViewModel
    {
        private readonly ICrowdgiftingManager _crowdgiftingManager;
        private readonly IPayService _payService;
        private readonly IProductsManager _productsManager;
        private readonly IProfileManager _profileManager;
        private readonly IStatusMessageService _statusMessageService;

        private DetailCrowdgiftingVisualState _visualState;
        public DetailCrowdgiftingVisualState VisualState
        {
            get { return _visualState; }
            set
            {
                if (_visualState != value)
                {
                    _visualState = value;
                    NotifyOfPropertyChange(() => VisualState);
                }
            }
        }

        private IncomingCrowdgiftingRequest _item;
        public IncomingCrowdgiftingRequest Item
        {
            get { return _item; }
            set
            {
                // Assigning the same request again raises no notifications.
                if (Equals(_item, value))
                {
                    return;
                }

                _item = value;
                // RecommendedSum is computed from Item, so the view is told it changed too.
                NotifyOfPropertyChange(() => RecommendedSum);
                NotifyOfPropertyChange(() => Item);
            }
        }

        /// <summary>
        /// Null while no request is loaded, so the bound text stays empty.
        /// </summary>
        public string RecommendedSum => Item?.RecommendedSum.ToDisplayString();

        private string _messageText;
        public string MessageText
        {
            get { return _messageText; }
            set
            {
                if (string.Equals(_messageText, value))
                {
                    return;
                }

                _messageText = value;
                NotifyOfPropertyChange(() => MessageText);
            }
        }

        private FieldResource _field;
        public FieldResource Field
        {
            get { return _field; }
            // Only SetupCardChooser assigns this, replacing the whole field each time.
            private set
            {
                if (Equals(_field, value))
                {
                    return;
                }

                _field = value;
                NotifyOfPropertyChange(() => Field);
            }
        }

        /// <summary>
        /// Starts at the default avatar and changes only when the profile manager returns a
        /// non-empty path.
        /// </summary>
        private string _avaterImageUrl = ImageUrlHelper.DefaultContactAvatarPath;
        public string AvaterImageUrl
        {
            get { return _avaterImageUrl; }
            set
            {
                if (string.Equals(_avaterImageUrl, value))
                {
                    return;
                }

                _avaterImageUrl = value;
                NotifyOfPropertyChange(() => AvaterImageUrl);
            }
        }

        public IncomingDetailsCrowdgiftingViewModel(ICrowdgiftingManager crowdgiftingManager, IPayService payService,
            IProductsManager productManager, IProfileManager profileManager, IEventAggregator eventAggregator, IStatusMessageService statusMessageService) 
            : base(eventAggregator)
        {
            _crowdgiftingManager = crowdgiftingManager;
            _payService = payService;
            _productsManager = productManager;
            _profileManager = profileManager;
            _statusMessageService = statusMessageService;
        }

        public async void SendMoney()
        {
            var message = MessageText;
            // The text is passed by ref, so on error whatever the helper left in it is written
            // back to MessageText before the error is shown and sending stops.
            var error = Helpers.CheckUnavailableSymbols(ref message, LocalizeStrings.Get("Сообщение"));
            if (!string.IsNullOrEmpty(error))
            {
                MessageText = message;
                _statusMessageService.SetDataToShow(error);
                return;
            }
            await AddTask(StartSendMoney);
        }

        private async Task StartSendMoney(CancellationToken token = default(CancellationToken))
        {
            // The sum is the request's recommended amount in server format, and the debit card is
            // whatever is selected in the chooser built by SetupCardChooser.
            var summ = Item.RecommendedSum.ToServerString();
            var resourceId = Field.SelectedItem.Product.ProductId;
            // Only the first phone is used; with no phones nothing is sent and no navigation
            // happens.
            var phone = Item.Phones.FirstOrDefault();

            if (!string.IsNullOrEmpty(phone))
            {
                // Drops a single leading '7', so "71234" becomes "1234"; numbers starting with any
                // other digit pass unchanged.
                var fixPhone = (phone[0] == '7') ? phone.Remove(0, 1) : phone;

            // Opens the pay flow at parameter entry with the chosen card preselected as the
            // source.
            PayParameters parameters = new PayParameters
            {
                Action = PayAction.EnterParams,
                PaymentType = PaymentFormType.IncomingCrowdgiftingRurPayment,
                Header = Common.Utils.LocalizeStrings.Get("ПЕРЕВОД ПО ЗАПРОСУ"),                 
                FieldPrepareParameters = new FieldsPrepareParameters
                {
                    PreSelectedFromResource = resourceId
                }
            };

                // Carries the receiver phone, the request itself, the message and the required sum
                // into the payment form.
                parameters.AddCustomParameter(new RurPaymentParams
                {
                    Type = RurPaymentReceiverSubType.Phone,
                    Number = fixPhone,
                    IncomingCrowdgifting = Item,
                    Message = MessageText,
                    RequiredSum = summ,
                    ResourceId = resourceId
                });

                // Start and then Next must both succeed without cancellation; only then is the
                // payment screen opened with the same parameters object.
                PayStep step = await _payService.Start(parameters, token);
                if (!token.IsCancellationRequested && step.IsSuccess)
                {
                    step = await _payService.Next(step, token);
                    if (!token.IsCancellationRequested && step.IsSuccess)
                    {
                        NavigationService.NavigateToViewModel<PaymentViewModel>(parameters);
                    }
                }
            }

        }

        public async void Reject()
        {
            // AddTask returns the finished task, so a cancelled run is checked before its Result
            // is read.
            var result = await AddTask(_crowdgiftingManager.RejectIncomingItem(Item.Id, MessageText));
            if (result.IsCanceled)
            {
                return;
            }
            if (result.Result)
            {
                // GoBackHandler returns true when it has navigated itself; otherwise the screen
                // steps back normally.
                if (!GoBackHandler())
                    NavigationService.SafeGoBack(this);
            }
        }

        protected override bool GoBackHandler()
        {
            // When opened from the pre-login flow, going back opens the crowdgifting list in place
            // of this screen, and the navigation result is returned.
            if(Parameter != null && Parameter.IsNavigatedFromPreLogin)
            {
                return NavigationService.NavigateToViewModelAndDeletePrevious<CrowdgiftingViewModel>(this.Parameter);
            }
            return false;
        }

        protected override async void OnActivate()
        {
            base.OnActivate();
            // The parameter may carry the whole request; if not, it is loaded by CrowdgiftingId
            // below.
            var requestCancellable = Parameter?.CrowdgiftingItem as IncomingCrowdgiftingRequest;
            if (requestCancellable != null)
            {
                Item = requestCancellable;
                // Setup is started through AddTask without awaiting it, so activation finishes
                // first.
                AddTask(SetupIncoming());
            }
            else
            {
                if (!string.IsNullOrEmpty(Parameter?.CrowdgiftingId))
                {
                    var itemGettingResult = await AddTask(_crowdgiftingManager.GetIncomingCrowdginfingItemById(Parameter.CrowdgiftingId));
                    if (itemGettingResult.IsCanceled)
                    {
                        return;
                    }
                    // If loading returns no request, the screen stays open with no Item and no
                    // setup.
                    if (itemGettingResult?.Result != null)
                    {
                        Item = itemGettingResult.Result;
                        AddTask(SetupIncoming());
                    }
                    return;
                }
                // With neither a request nor an id there is nothing to show, so the screen closes.
                NavigationService.SafeGoBack(this);
            }
        }

        private async Task SetupIncoming()
        {
            if (Item != null)
            {
                if (!Item.IsReaded)
                {
                    // The read mark is sent only once, for requests not yet read.
                    await _crowdgiftingManager.ReadIncomingItem(Item.Id);
                }

                // If this request is the one the manager recorded as last accepted, its state text
                // is overwritten with the localized satisfied label.
                var lastCrowdfundingIncoming = _crowdgiftingManager.LastAcceptedIncomingRequestId;
                if (!string.IsNullOrEmpty(lastCrowdfundingIncoming) 
                    && Item.Id.Equals(lastCrowdfundingIncoming))
                {
                    Item.State = Common.Utils.LocalizeStrings.Get("Удовлетворен");
                }
                // Requests from unknown senders get no card chooser, so Field stays unset in both
                // unknown states.
                if (Item.IsUnknown)
                {
                    VisualState = Item.IsActive ? DetailCrowdgiftingVisualState.UnknownActive : DetailCrowdgiftingVisualState.UnknownArchive;
                }
                else if (!Item.IsActive)
                {
                    await SetupCardChooser();
                    // Archived requests still show the card field but read-only.
                    Field.Editable = false;
                    VisualState = DetailCrowdgiftingVisualState.IncomingArchive;
                }
                else
                {
                    await SetupCardChooser();
                    VisualState = DetailCrowdgiftingVisualState.IncomingActive;
                }

                // The avatar comes from the user's own profile, not from the request.
                var avatarPath = await _profileManager.GetAvatarPathAsync();
                if (!string.IsNullOrEmpty(avatarPath))
                {
                    AvaterImageUrl = avatarPath;
                }
            }
        }

        private async Task SetupCardChooser()
        {
            Field field = new Field
            {
                Type = new FieldTypeHolder(Jaltario.Payments.FieldType.Cards),
                Title =  LocalizeStrings.Get("Счет списания"),
            };

            // Cards come from the manager's current list; if it is empty the products are fetched
            // once and the list is read again, and it may still be empty.
            var cards = _productsManager.GetCards();
            if (!cards.Any())
            {
                await _productsManager.GetProductsAsync(false);
                cards = _productsManager.GetCards();
            }


            // One ValueItem per card, keyed by ProductId; none is selected, so nothing is chosen
            // until the user picks a card.
            field.MultiTypeValue = new MultiType { AvailableValues = new ValueItem[cards.Count] };
            for (int i = 0; i < cards.Count; i++)
            {
                field.MultiTypeValue.AvailableValues[i] = new ValueItem
                {
                    Value = cards[i].ProductId,
                    Selected = false
                };
            }

            field.Changed = false;
            field.Editable = true;
            // The configured Field is wrapped by FieldViewModel.Create and published through the
            // Field property, which notifies the view.
            Field = FieldViewModel.Create(field) as FieldResource;
        }
    }
}
