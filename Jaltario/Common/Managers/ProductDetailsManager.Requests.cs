/*
 * Fetches details, delivery-card details, bank details and operation history for products from the
 * ERIB request manager, and keeps results in dictionaries for reuse. Detail lists and operation
 * lists are keyed by ProductId, and delivery-card responses are keyed by card id. Each of these
 * three caches is read and filled under its own semaphore. GetDetails hands uncached products to
 * LoadDetails, which picks a loader by product type. Each loader gives up with an empty list when
 * IsBadData flags the response; otherwise it builds display strings and stores the raw detail in
 * _rawDetails. Several methods pass response status to _statusMessageService for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Jaltario.Common.Services.StatusManager;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Interfaces;
using Jaltario.Payments;
using Jaltario.RequestManagers.Erib;

namespace Jaltario.Common.Managers
{
    public partial class ProductDetailsManager : IProductDetailsManager, IDisposable, ICleanable
    {
        /// <summary>
        /// Cache hits skip any request unless isMustUpdate is true. Ima products are rebuilt from
        /// the product object on every call and are never cached. Other types go through
        /// LoadDetails, and only a non-empty list is stored, so an empty or failed load is tried
        /// again on the next call.
        /// </summary>
        public async Task<List<string>> GetDetails(IProduct product, bool isMustUpdate = false)
        {
            List<string> list;
            // The lock is held across the awaited load, so calls run one at a time for every
            // product. A second caller for the same product then finds the first caller's cached
            // list instead of sending a duplicate request.
            await _getDetailsSyncLock.WaitAsync();
            try
            {
                if (_details.ContainsKey(product.ProductId) && !isMustUpdate)
                {
                    list = _details[product.ProductId];
                }
                else if (product.ProductType == ProductType.ima)
                {
                    list = GetFullInfoIma(product as ImAccount);
                }
                else
                {
                    var returnValue = await LoadDetails(product);
                    // A null from LoadDetails becomes an empty list, so callers of GetDetails
                    // never receive null.
                    list = returnValue ?? new List<string>();
                    if (list.Any())
                    {
                        _details[product.ProductId] = list;
                    }
                }
            }
            finally
            {
                _getDetailsSyncLock.Release();
            }
            return list;
        }

        /// <summary>
        /// A null product, or any type other than accounts, targets, loans and cards, returns an
        /// empty list without a request.
        /// </summary>
        private async Task<List<string>> LoadDetails(IProduct product)
        {
            var details = new List<string>();
            if (product != null)
            {
                switch (product.ProductType)
                {
                    case ProductType.accounts:
                        details = await GetAccountsDetails(product as Account);
                        break;
                    case ProductType.targets:
                        details = await GetTargetsDetails(product as Target);
                        break;
                    case ProductType.loans:
                        details = await GetLoansDetails(product as Loan);
                        break;
                    case ProductType.cards:
                        details = await GetCardsDetails(product as Card);
                        break;
                }
            }
            return details;
        }

        public async Task<List<string>> GetCardsDetails(Card product)
        {
            var list = new List<string>();

            var responce = await _eribRequestManager.DetailInfo<CardDetail>(product.ProductType, product.Id);
            // On a bad response the empty list is returned and _rawDetails is left unchanged, so
            // any earlier raw detail stays.
            if (IsBadData(responce)) return list;

            // CorrectCardData runs before GetFullInfoCard, so the display list is built from the
            // detail as it leaves that call. The same object is then stored in _rawDetails.
            CorrectCardData(responce.Detail, product);

            list = GetFullInfoCard(responce.Detail, product);

            _rawDetails[product.ProductId] = responce.Detail;

            return list;
        }

        public async Task<List<string>> GetAccountsDetails(Account product)
        {
            var list = new List<string>();

            var response = await _eribRequestManager.DetailInfo<AccountDetail>(product.ProductType, product.Id);
            if (IsBadData(response))
            {
                return list;
            }
            var acc = response.Detail;
            //для бублика запрашиваем дополнительно информацию
            if (acc?.Open != null)
            {
                // The extra statement covers the opening date through today, both formatted
                // dd.MM.yyyy; an account opened on 5 March 2021 starts at "05.03.2021".
                // ChargeForPeriod is copied only when the status code is 0, and the main detail is
                // shown either way.
                var cardsAccsDetailAbstractResponce =
                    await _eribRequestManager.AbstractInfoAccount(product.Id, acc.Open.Value.ToString("dd.MM.yyyy"),
                        DateTime.Now.ToString("dd.MM.yyyy"));
                if (cardsAccsDetailAbstractResponce.Status.Code == 0)
                {
                    acc.ChargeForPeriod = cardsAccsDetailAbstractResponce.ChargeForPeriod;
                }
            }

            // This runs whether or not Open was set, so the list is built with or without the
            // charge for the period.
            list = GetFullInfoAccount(acc, product);

            _rawDetails[product.ProductId] = acc;

            return list;
        }

        public async Task<List<string>> GetLoansDetails(Loan product)
        {
            var responce = await _eribRequestManager.DetailInfoLoan(product.Id);
            if (IsBadData(responce)) return new List<string>();

            // The extra loan data arrives beside the detail. Attaching it to the detail lets both
            // GetFullInfoLoan and the stored raw detail see it.
            responce.Detail.DetailExtra = responce.DetailExtra;

            var list = GetFullInfoLoan(responce.Detail, product);

            _rawDetails[product.ProductId] = responce.Detail;

            return list;
        }

        public async Task<List<string>> GetTargetsDetails(Target product)
        {
            List<string> list = new List<string>();
            // A target with no linked account still gets a list built from null, with no request
            // and no raw detail stored.
            if (product.Account == null)
                return GetFullInfoTarget(null);
            // A target's details are those of its linked account, so the request uses the accounts
            // type and the account's Id. The raw detail is stored under the target's own
            // ProductId.
            var response = await _eribRequestManager.DetailInfo<AccountDetail>(ProductType.accounts, product.Account.Id);
            if (IsBadData(response)) return list;

            var acc = response.Detail;

            list = GetFullInfoTarget(acc);

            _rawDetails[product.ProductId] = acc;

            return list;
        }

        /// <summary>
        /// Only a response with status code 0 is cached. On any other code, a new response is
        /// returned whose only set field is ERIB_IR_NOTAVAILABLE, so callers see an unavailable
        /// status, and the next call requests again.
        /// </summary>
        public async Task<DetailInfoDeliveryCardResponse> GetDeliveryCardDetails(string id, bool isMustUpdate = false)
        {
            await _getDeliveryCardDetailsSyncLock.WaitAsync();
            try
            {
                if (_deliveryCardDetails.ContainsKey(id) && !isMustUpdate)
                {
                    return _deliveryCardDetails[id];
                }
                DetailInfoDeliveryCardResponse response = await _eribRequestManager.DetailInfoDeliveryCard(id);
                if (response.Status.Code == 0)
                {
                    _deliveryCardDetails[id] = response;
                    return response;
                }
                return new DetailInfoDeliveryCardResponse()
                {
                    CardStatus = new DeliveryCardStatus()
                    {
                        Code = new EnumHolder<DeliveryStatusCode>() // Ошибка в ответе - проставляем статус, что не можем отдать
                        {
                            Value = DeliveryStatusCode.ERIB_IR_NOTAVAILABLE
                        }
                    }
                };
            }
            finally
            {
                _getDeliveryCardDetailsSyncLock.Release();
            }
        }

        /// <summary>
        /// Takes no lock and caches nothing. The status goes to the message service before the
        /// check so errors can be shown. The title is set only on success, but the details object
        /// is returned whatever the code.
        /// </summary>
        public async Task<ProductBankDetails> GetBankDetails(IProduct product)
        {
            BankDetailsResponce response = await _eribRequestManager.ProductBankDetails(product.ProductType, product.Id);
            _statusMessageService.SetDataToShow(response.Status);
            if (response.Status.Code == 0)
            {
                // Cards label the number as the card's account number; every other type uses the
                // personal-account label.
                if (product.ProductType == ProductType.cards)
                {
                    response.Details.AccountTitle = LocalizeStrings.Get("Номер счета карты: ");
                }
                else
                {
                    response.Details.AccountTitle = LocalizeStrings.Get("Номер лицевого счета: ");
                }
            }
            return response.Details;
        }

        /// <summary>
        /// Follows the same pattern as GetDetails with its own lock and dictionary: hits are reused
        /// unless isMustUpdate is true, and only non-empty lists are stored.
        /// </summary>
        public async Task<List<ProductOperationViewModel>> GetOperations(IProduct product, bool isMustUpdate = false)
        {
            List<ProductOperationViewModel> list;
            await _getOperationsSyncLock.WaitAsync();
            try
            {
                if (_operations.ContainsKey(product.ProductId) && !isMustUpdate)
                {
                    list = _operations[product.ProductId];
                }
                else
                {
                    var returnValue = await LoadOperations(product);
                    list = returnValue ?? new List<ProductOperationViewModel>();
                    if (list.Any())
                    {
                        _operations[product.ProductId] = list;
                    }
                }
            }
            finally
            {
                _getOperationsSyncLock.Release();
            }
            return list;
        }

        /// <summary>
        /// Types other than accounts, targets, cards and ima return an empty list with no request.
        /// </summary>
        async Task<List<ProductOperationViewModel>> LoadOperations(IProduct product)
        {
            List<ProductOperationViewModel> list = new List<ProductOperationViewModel>();

            CardsAccsAbstractResponse response;
            if (product.ProductType == ProductType.accounts || product.ProductType == ProductType.targets)
            {
                // When ProductId contains a colon, its second segment is used as the account id;
                // otherwise the product's Id is used. For example, "x:123" requests account "123".
                var temp = product.ProductId.Split(':');
                if (temp.Length > 1)
                {
                    // Accounts and targets both request the last six months of history, up to
                    // today, and keep at most 30 operations, dated without the time.
                    response = await _eribRequestManager.AbstractInfo(ProductType.accounts,
                        temp[1],
                        DateTime.Now.AddMonths(-6).ToString("dd.MM.yyyy"),
                        DateTime.Now.ToString("dd.MM.yyyy"));
                }
                else
                {
                    response= await _eribRequestManager.AbstractInfo(ProductType.accounts,
                    product.Id,
                        DateTime.Now.AddMonths(-6).ToString("dd.MM.yyyy"),
                        DateTime.Now.ToString("dd.MM.yyyy"));
                }
                _statusMessageService.SetDataToShow(response.Status);
                list = GetOperationsList(response, count:30, withTime:false);
            }
            else if (product.ProductType == ProductType.cards)
            {
                // Cards and ima fetch only the latest 10 operations, dated with the time.
                response = await _eribRequestManager.AbstractInfo(ProductType.cards, product.Id, count: 10);
                _statusMessageService.SetDataToShow(response.Status);
                list = GetOperationsList(response, count: 10, withTime: true);
            }
            else if (product.ProductType == ProductType.ima)
            {
                response = await _eribRequestManager.AbstractInfo(ProductType.ima, product.Id, count: 10);
                _statusMessageService.SetDataToShow(response.Status);
                list = GetOperationsList(response, count: 10, withTime: true);
            }

            return list;
        }

        /// <summary>
        /// Returns true only for status code 0, and the status goes to the message service either
        /// way. No cached details or operations are updated here.
        /// </summary>
        public async Task<bool> EditProductName(ProductType type, string id, string newName)
        {
            EmptyResponse response = await _eribRequestManager.EditProductName(type, id, newName);
            _statusMessageService.SetDataToShow(response.Status);
            return response.Status.Code == 0;
        }
    }
}
