/*
 * Caches the user's products (cards, accounts, ImAccount lists, targets, loans) in memory and
 * returns them, giving a new empty list for anything not yet loaded. Targets are loaded under a
 * one-at-a-time semaphore and are refetched only when forced or not yet cached. A load fetches
 * them through the request manager, optionally passes them through the cluster manager, and keeps
 * only targets whose account is enabled or unavailable. Private helpers order and filter cards,
 * accounts and ImAccount lists, set delivery and arrest flags from app configuration, and compute
 * ruble balances. Clean drops every cache so the next load fetches again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common.Configuration;
using Jaltario.Common.Extensions;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.Core.Diagnostics;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Personalization;
using Jaltario.RequestManagers.Erib;
using Jaltario.RequestManagers.FromSocium.Models;
using Jaltario.RequestManagers.FromSocium.MohawkRequests;
using Jaltario.RequestManagers.M.Api.MapplicationRequests;
using ExecuteResponse = Jaltario.RequestManagers.Dossuki.ExecuteResponse;

namespace Jaltario.Common.Managers {
  public partial class ProductsManager : IProductsManager, ICleanable {
    private readonly IRateManager _rateManager;
    private readonly IEribRequestManager _eribRequestManager;
    private readonly IUserSettings _userSettings;
    private readonly IStatusMessageService _statusMessageServise;
    private readonly IAppConfigurations _appConfigurations;
    private readonly IClusterManager _clusterManager;

    /// <summary>
    /// Each semaphore admits one holder at a time, and LoadTargets waits on the targets one so
    /// concurrent callers do not fetch in parallel.
    /// </summary>
    private readonly SemaphoreSlim _getProductsSyncLock = new SemaphoreSlim(1, 1);
    private readonly SemaphoreSlim _getTargetsSyncLock = new SemaphoreSlim(1, 1);
    private readonly SemaphoreSlim _getLoansSyncLock = new SemaphoreSlim(1, 1);

    /// <summary>
    /// A null field means not loaded. The Get methods turn null into a new empty list that is not
    /// stored, so adding to it does not fill the cache.
    /// </summary>
    private List<IProduct> _products;
    private List<Card> _cards;
    private List<Card> _cardsWithBlocked;
    private List<Account> _accounts;
    private List<ImAccount> _imAccounts;
    private List<Target> _targets;
    private List<Loan> _loans;

    public ProductsManager(
      IRateManager rateManager, IEribRequestManager eribRequestManager, IUserSettings userSettings, 
      IStatusMessageService statusMessageService, IAppConfigurations appConfigurations, 
      IClusterManager clusterManager) {
      _rateManager = rateManager;
      _eribRequestManager = eribRequestManager;
      _userSettings = userSettings;
      _statusMessageServise = statusMessageService;
      _appConfigurations = appConfigurations;
      _clusterManager = clusterManager;
    }

    public List<IProduct> GetProduct() {
      return _products ?? new List<IProduct>();
    }

    public List<Card> GetCards() {
      return _cards ?? new List<Card>();
    }

    public List<Card> GetCardsWithBlocked() {
      return _cardsWithBlocked ?? new List<Card>();
    }

    public List<Account> GetAccounts() {
      return _accounts ?? new List<Account>();
    }

    public List<ImAccount> GetImAccounts() {
      return _imAccounts ?? new List<ImAccount>();
    }

    public List<Loan> GetLoans() {
      return _loans ?? new List<Loan>();
    }

    public List<Target> GetTargets() {
      return _targets ?? new List<Target>();
    }

    /// <summary>
    /// Unless withBlock is set, blocked cards are dropped first. Additional cards whose main card
    /// is still present are flagged and pulled out, and the rest is sorted by state value
    /// descending, then main cards first. Each additional card is then reinserted right after its
    /// main card: with main M, its additional A and card C, sorting gives [M, C] and the result is
    /// [M, A, C]. Several additional cards of one main card end up in reverse of their found order.
    /// An additional card whose main card is missing is sorted as an ordinary card.
    /// </summary>
    private List<Card> OrderAndFilterProduct(IEnumerable<Card> cards, bool withBlock = false) {
      if (cards == null) {
        return new List<Card>();
      }

      var cardsTemp = new List<Card>();
      if (withBlock) {
        cardsTemp = cards.ToList();
      } else {
        cardsTemp = cards.Where(c => c.State.Value != CardState.blocked).ToList();
      }

      var additional = cardsTemp.Where(c => c.AdditionalCardType.Value != AdditionalCardType.none && !String.IsNullOrEmpty(c.MainCardId) && cardsTemp.Any(y => y.Id == c.MainCardId)).ToList();

      foreach (var c in additional) {
        c.IsAdditionalCard = true;

        cardsTemp.Remove(c);
      }

      cardsTemp = cardsTemp.OrderByDescending(x => x.State.Value).ThenByDescending(x => x.IsMain).ToList();
      foreach (var c in additional) {
        for (int i = 0; i < cardsTemp.Count; i++) {
          if (cardsTemp[i].Id == c.MainCardId) {
            cardsTemp.Insert(i + 1, c);
            break;
          }
        }
      }
      return cardsTemp;
    }

    /// <summary>
    /// Accounts are only sorted by Id descending; none are filtered out.
    /// </summary>
    private List<Account> OrderAndFilterProduct(IEnumerable<Account> accounts) {
      if (accounts == null) {
        return new List<Account>();
      }

      return accounts.OrderByDescending(x => x.Id).ToList();
    }

    /// <summary>
    /// Entries without a balance are dropped, and the rest are sorted by Id descending.
    /// </summary>
    private List<ImAccount> OrderAndFilterProduct(ImAccount[] value) {
      if (value == null) {
        return new List<ImAccount>();
      }

      return value.Where(x => x.Balance != null).OrderByDescending(x => x.Id).ToList();
    }

    /// <summary>
    /// With card delivery enabled, a card counts as in delivery if its state is delivery and
    /// StatusWay4 starts with H, or if it is active and StatusWay4 starts with X. A null StatusWay4
    /// gives false.
    /// </summary>
    private void PrepareProducts(IEnumerable<Card> cards) {
      if (_appConfigurations.CardDelivery) {
        foreach (var c in cards) {
          c.IsDelivery = c.State.Value == CardState.delivery && (c.StatusWay4?.StartsWith("H") ?? false) ||
                         (c.State.Value == CardState.active && (c.StatusWay4?.StartsWith("X") ?? false));
        }
      }

      PrepareArrestedProducts(cards);
    }

    private void PrepareProducts(IEnumerable<Account> accounts) {
      PrepareArrestedProducts(accounts);
    }

    private void PrepareProducts(IEnumerable<ImAccount> imAccounts) {
      PrepareArrestedProducts(imAccounts);
    }

    /// <summary>
    /// When the Arrests configuration is on, arrest flags from the server are kept. When it is off,
    /// every product is forced to not arrested.
    /// </summary>
    private void PrepareArrestedProducts(IEnumerable<IArrestedProduct> products) {
      if (_appConfigurations.Arrests) {
        return;
      }

      foreach (var product in products) {
        product.Arrested = new BoolHolder() {Value = false};
      }
    }

    /// <summary>
    /// Only rates from RUB are used. For each entry, the first rate whose To code matches the
    /// balance currency gives BalanceInRub as balance amount times the parsed From amount, so a
    /// balance of 2 with From amount 5000 yields 10000 RUB. Entries with no match or no balance
    /// currency keep their previous BalanceInRub.
    /// </summary>
    private void SetImaBalanceInRub(IEnumerable<ImAccount> imAccounts, IEnumerable<Rate> rates) {
      var rub = CurrenciesDictionary.RUB;
      var ratesList = rates.Where(x => x.From.Code == rub.Code).ToList();
      foreach (var ima in imAccounts) {
        var rate =
          ratesList.FirstOrDefault(y => y.To != null && ima.Balance?.Currency != null && y.To.Code == ima.Balance.Currency.Code);

        if (rate != null) {
          var balanceInRub = ima.Balance.Amount * rate.From.Amount.ParseServer();
          ima.BalanceInRub = new Money() {Amount = balanceInRub, Currency = CurrenciesDictionary.RUB};
        }
      }
    }

    /// <summary>
    /// Fetches only when isMustUpdate is true or nothing is cached; otherwise the cached targets
    /// are returned. The lock is released in finally so a failed fetch does not block later
    /// callers.
    /// </summary>
    public async Task<List<Target>> LoadTargets(bool isMustUpdate = false) {
      await _getTargetsSyncLock.WaitAsync();
      try {
        if (isMustUpdate || _targets == null) {
          _userSettings.TargetsSynchronized = true;
          if (_clusterManager != null) {
            _targets = await _clusterManager.PrepareTargets(await _eribRequestManager.GetTargets());
          } else {
            _targets = await _eribRequestManager.GetTargets();
          }
          // Targets with any status other than accountEnabled or accountUnavailable are left out
          // of the cache.
          _targets = _targets.Where(x => x.Status.Value == TargetStatus.accountEnabled ||
                                                  x.Status.Value == TargetStatus.accountUnavailable).ToList();
        }
      }
      finally {
        _getTargetsSyncLock.Release();
      }

      return GetTargets();
    }

    /// <summary>
    /// Compares by reference: any list other than the cached instance, even an equal copy, counts
    /// as updated. With no cache it is always true.
    /// </summary>
    public bool IsTargetsUpdated(List<Target> targets) {
      return _targets?.Equals(targets) != true;
    }

    public IProduct FindCardByNativeNumber(string numberNative) {
      if (string.IsNullOrEmpty(numberNative)) {
        return null;
      }

      // Matches when the given number contains a card's native number, so a longer string that
      // holds the card number still finds it. Before the cards are loaded nothing is found.
      return GetCards().FirstOrDefault(card => numberNative.Contains(card.NumberNative));
    }

    /// <summary>
    /// Each list is cleared before being dropped, so a caller still holding a list from LoadTargets
    /// sees it emptied. The cleaning state is ignored, and every cache is dropped.
    /// </summary>
    public void Clean(CleaningState state) {
      _products?.Clear();
      _products = null;

      _cards?.Clear();
      _cards = null;

      _cardsWithBlocked?.Clear();
      _cardsWithBlocked = null;

      _accounts?.Clear();
      _accounts = null;

      _imAccounts?.Clear();
      _imAccounts = null;

      _targets?.Clear();
      _targets = null;

      _loans?.Clear();
      _loans = null;
    }
  }
}
