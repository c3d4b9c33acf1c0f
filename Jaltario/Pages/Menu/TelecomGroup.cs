/*
 * A multi-element group that lists the user's telecom phones together with their balances. It is
 * shown by default and does not save its show/hide state. LoadInternal fetches the phone list
 * once, and again only when an update is forced. It pairs each phone with its balance and replaces
 * the group's items. With no phones the items are cleared, and the empty-item template applies: a
 * promo until the empty item has been tapped once. Selecting a phone or the empty item sends
 * analytics and opens the telecom info page in client or non-client mode.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.GeneralGroups;
using Jaltario.Telecom;
using Jaltario.ViewModels.Telecom;

namespace Jaltario.Pages.Menu
{
    public class TelecomGroup : MultiElementGroup
    {
        private readonly ITelecomManager _telecomManager;
        private readonly IProfileManager _profileManager;
        private readonly IAppConfigurations _appConfiguration;
        private readonly IUserConfigurations _userConfiguration;

        private bool _isLoaded;

        protected override bool SaveGroupState
        {
            get { return false; }
        }

        protected override GroupState DefaultGroupState
        {
            get { return GroupState.Show; }
        }

        /// <summary>
        /// Enabled only when both app and user configuration allow it; an unknown person (null) or
        /// an unset DaldaRex still counts as enabled, and only an explicit false hides the
        /// section.
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                if (_appConfiguration.DaldaRex && _userConfiguration.SbtWidgetPermission)
                {
                    var personType = _profileManager.Person;
                    return personType == null || personType.DaldaRex != false;
                }

                return false;
            }
        }

        public TelecomGroup(ITelecomManager telecomManager, 
            IProfileManager profileManager,
            IAppConfigurations appConfiguration,
            IUserConfigurations userConfigurations)
        {
            _telecomManager = telecomManager;
            _profileManager = profileManager;
            _appConfiguration = appConfiguration;
            _userConfiguration = userConfigurations;
        }

        protected override GroupHeaderContent GetHeaderContent()
        {
            return new GroupHeaderContent
            {
                Label = LocalizeStrings.Get("Мобильная связь")
            };
        }

        protected override async Task<bool> LoadInternal(bool isMustUpdate, CancellationToken token)
        {
            // A previous successful load is reused unless the caller forces an update.
            if (_isLoaded && !isMustUpdate)
            {
                return true;
            }

            var taskResult = await AddTask(_telecomManager.GetPhoneList());

            // Cancellation or a null list returns false without setting the loaded flag, so the
            // next load tries again.
            if (token.IsCancellationRequested || taskResult.IsCanceled || taskResult.Result == null)
            {
                return false;
            }

            // The flag is set before the balance request, so a later unforced load returns true
            // even if that request does not complete.
            _isLoaded = true;

            var phoneList = taskResult.Result;
            AnalyticsManager.WithParam("Jaltario Telecom", phoneList.IsEmpty() ? "No" : "Yes").SendEvent("Main Show");

            var list = new List<TelecomPhoneProduct>();
            // With no phones the balance request is skipped, and the empty list clears all items.
            if (phoneList.Any())
            {
                var balanceList = await _telecomManager.GetBalanceInfo(phoneList);
                list = CreateListForClient(phoneList, balanceList);
            }

            ReplaceAllItems(list);

            // Reaching this point always returns true.
            return _isLoaded;
        }

        /// <summary>
        /// Every phone becomes a client product. When any balances came back, each product gets the
        /// balance whose Phone equals its encrypted number. For phones A and B with a balance only
        /// for A, B gets a null balance, yet both are marked ready. With an empty balance list, all
        /// products stay not ready.
        /// </summary>
        private List<TelecomPhoneProduct> CreateListForClient(List<TelecomPhone> phoneList, List<TelecomBalance> balanceList)
        {
            var list = new List<TelecomPhoneProduct>();

            foreach (var phone in phoneList)
            {
                list.Add(new TelecomPhoneProduct
                {
                    TelecomPhone = phone,
                    IsBalanceReady = false,
                    IsClient = true
                });
            }

            if (!balanceList.IsEmpty())
            {
                foreach (var phoneSource in list)
                {
                    phoneSource.TelecomBalance = balanceList.FirstOrDefault(p => p.Phone == phoneSource.TelecomPhone.EncryptPhoneNumber);
                    phoneSource.IsBalanceReady = true;
                }
            }

            return list;
        }

        /// <summary>
        /// Only telecom phone products have a template; any other item gets null.
        /// </summary>
        public override string GetTemplateKey(object item)
        {
            var telecomItem = item as TelecomPhoneProduct;

            if (telecomItem != null)
            {
                return "TelecomClientPhoneTemplate";
            }
            return null;
        }

        protected override string GetEmptyItemTemplateKey()
        {
            // Once the promo has been tapped through EmptyItemAction, the plain empty template is
            // used instead.
            if (_userSettings.IsTelecomPromoShown)
            {
                return "TelecomEmptyItemTemplate";
            }
            return "TelecomPromoEmptyItemTemplate";
        }

        protected override EmptyItemContent GetEmptyItemContent()
        {
            return new EmptyItemContent();
        }

        protected override void EmptyItemAction()
        {
            // A non-client product with an empty balance and money object is built, so the info
            // page has balance data to show.
            var phone = new TelecomPhoneProduct
            {
                IsClient = false,
                TelecomBalance = new TelecomBalance { Money = new TelecomMoney() }
            };

            AnalyticsManager.WithParam("Jaltario Telecom", "No").SendEvent("Main Telecom Click");
            NavigationService.NavigateToViewModel<TelecomInfoViewModel>(phone, TelecomState.NonClient.ToString());

            // The flag is set after navigating, which switches the empty item to the non-promo
            // template from now on.
            _userSettings.IsTelecomPromoShown = true;
        }

        protected override void SelectItemInternal(object item)
        {
            var phone = item as TelecomPhoneProduct;

            if (phone != null)
            {
                AnalyticsManager.WithParam("Jaltario Telecom", phone.IsClient ? "Yes" : "No").SendEvent("Main Telecom Click");
                // The client flag chooses both the analytics value and the page state passed to
                // navigation.
                NavigationService.NavigateToViewModel<TelecomInfoViewModel>(phone, phone.IsClient ? TelecomState.Client.ToString() : TelecomState.NonClient.ToString());
            }
            else
            {
                base.SelectItemInternal(item);
            }
        }

        public override void Clean(CleaningState state)
        {
            base.Clean(state);

            // Clearing the flag makes the next load fetch the phone list again even without a
            // forced update.
            _isLoaded = false;
        }
    }
}
