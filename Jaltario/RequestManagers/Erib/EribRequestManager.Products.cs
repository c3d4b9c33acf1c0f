/*
 * Declares and implements the client calls for a user's products, their details and statements,
 * rates, operation history and autopayments. Each implementation forwards to Send with a request
 * path and a field set built by Fields from alternating name and value arguments, and returns that
 * task without awaiting it; GetTargets is the one exception. Product-specific paths come from
 * ProductPath, which puts the WireName of the product type between /private/ and the action, so
 * one method can serve cards, accounts and other product types. Convenience methods such as
 * DetailInfoLoan and AbstractInfoAccount fix the product type and reuse the same path scheme.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.AutoPayments;
using Jaltario.Common.Models;
using Jaltario.Payments;

namespace Jaltario.RequestManagers.Erib
{
    public partial interface IEribRequestManager
    {
        Task<ProductsListResponse> ProductsList(ProductType productType = ProductType.none);

        Task<TargetsListResponse> TargetsList();

        /// <summary>
        /// Unlike TargetsList, resolves to the target list itself rather than the whole response.
        /// </summary>
        Task<List<Target>> GetTargets();

        Task<MiniProductListResponse> MiniProductList();

        /// <summary>
        /// T is chosen by the caller and only shapes how the response is read; the path and fields
        /// sent are the same for every T.
        /// </summary>
        Task<DetailInfoResponse<T>> DetailInfo<T>(ProductType productType, string id);

        Task<LoanDetailInfoResponse> DetailInfoLoan(string id);

        Task<DetailInfoDeliveryCardResponse> DetailInfoDeliveryCard(string id);

        Task<CardsAccsAbstractResponse> AbstractInfo(ProductType productType, string id, string from = null, string to = null, int? count = null);

        Task<CardsAccsAbstractResponse> AbstractInfoAccount(string id, string from, string to);

        Task<BankDetailsResponce> ProductBankDetails(ProductType productType, string id);

        Task<EmptyResponse> EditProductName(ProductType productType, string id, string newName);

        Task<RatesListResponse> RatesList();

        Task<PaymentsListResponse> PaymentsList(string from, string to, int paginationSize, int paginationOffset, bool? showUfsOperations, bool isFromNextBestAction);

        Task<AutoPaymentListResponse> AutoPaymentsList();

        Task<AutoPaymentsAutopaymentDetailsResponse> AutoPaymentsDetails(string id);

        Task<AutoSubscriptionAutoPaymentsDetailsResponse> AutoSubscriptionDetails(string id);

        Task<AutoPaymentsAutoPaymentsGraphResponse> AbstractInfoAutoPayment(string id, int count, int offset);

        Task<SubscriptionAutoPaymentsGraphResponse> AbstractInfoAutoScriptions(string id, int count, int offset);
    }

    /// <summary>
    /// Продукты, их детали и выписки, курсы, история операций и автоплатежи.
    /// </summary>
    public partial class EribRequestManager
    {
        /// <summary>
        /// Часть пути ЕРИБ для типа продукта: /private/cards/..., /private/accounts/...
        /// </summary>
        private static string ProductPath(ProductType productType, string action)
        {
            // Builds /private/{wire name}/{action}.do: a product type whose wire name is cards,
            // with the action info, gives /private/cards/info.do. Every product call below goes
            // through here, so a type's wire name must match the server's path segment.
            return $"/private/{WireName(productType)}/{action}.do";
        }

        public Task<ProductsListResponse> ProductsList(ProductType productType = ProductType.none)
        {
            // ProductType.none is not sent as a type: it expands to the three kinds cards,
            // accounts and imaccounts in one comma-separated value, while any other type is sent
            // alone under its wire name.
            var showProductType = productType == ProductType.none ? "cards,accounts,imaccounts" : WireName(productType);
            return Send<ProductsListResponse>("/private/products/list.do", Fields("showProductType", showProductType));
        }

        public Task<TargetsListResponse> TargetsList()
        {
            return Send<TargetsListResponse>("/private/finances/targets/list.do");
        }

        public async Task<List<Target>> GetTargets()
        {
            var response = await TargetsList();
            // A response without Targets yields an empty list, so callers can iterate without a
            // null check; ToList also gives the caller its own list, separate from the response's
            // collection.
            return response.Targets?.ToList() ?? new List<Target>();
        }

        public Task<MiniProductListResponse> MiniProductList()
        {
            return Send<MiniProductListResponse>("/private/graphics/finance.do");
        }

        public Task<DetailInfoResponse<T>> DetailInfo<T>(ProductType productType, string id)
        {
            return Send<DetailInfoResponse<T>>(ProductPath(productType, "info"), Fields("id", id));
        }

        public Task<LoanDetailInfoResponse> DetailInfoLoan(string id)
        {
            // Loans use the same info action as DetailInfo but are read into
            // LoanDetailInfoResponse, hence the fixed type.
            return Send<LoanDetailInfoResponse>(ProductPath(ProductType.loans, "info"), Fields("id", id));
        }

        public Task<DetailInfoDeliveryCardResponse> DetailInfoDeliveryCard(string id)
        {
            // Delivery details are a separate deliveryCard action under the cards path, keyed by
            // the same id field.
            return Send<DetailInfoDeliveryCardResponse>(ProductPath(ProductType.cards, "deliveryCard"), Fields("id", id));
        }

        public Task<CardsAccsAbstractResponse> AbstractInfo(ProductType productType, string id, string from = null, string to = null, int? count = null)
        {
            // from, to and count all default to null and are handed to Fields unchanged, whether
            // or not they are set.
            return Send<CardsAccsAbstractResponse>(ProductPath(productType, "abstract"), Fields("id", id, "from", from, "to", to, "count", count));
        }

        public Task<CardsAccsAbstractResponse> AbstractInfoAccount(string id, string from, string to)
        {
            // Passes no count, so an account statement is always requested with count left null
            // and only the period set.
            return AbstractInfo(ProductType.accounts, id, from, to);
        }

        public Task<BankDetailsResponce> ProductBankDetails(ProductType productType, string id)
        {
            return Send<BankDetailsResponce>(ProductPath(productType, "bankdetails"), Fields("id", id));
        }

        public Task<EmptyResponse> EditProductName(ProductType productType, string id, string newName)
        {
            // The new name goes in the name field of the edit action for the given product type.
            return Send<EmptyResponse>(ProductPath(productType, "edit"), Fields("id", id, "name", newName));
        }

        public Task<RatesListResponse> RatesList()
        {
            return Send<RatesListResponse>("/private/rates/list.do");
        }

        public Task<PaymentsListResponse> PaymentsList(string from, string to, int paginationSize, int paginationOffset, bool? showUfsOperations, bool isFromNextBestAction)
        {
            // isFromNextBestAction travels under the shorter name isNextBestAction;
            // showUfsOperations is nullable and is passed through as given.
            return Send<PaymentsListResponse>("/private/payments/list.do",
                Fields("from", from, "to", to, "paginationSize", paginationSize, "paginationOffset", paginationOffset,
                    "showUfsOperations", showUfsOperations, "isNextBestAction", isFromNextBestAction));
        }

        public Task<AutoPaymentListResponse> AutoPaymentsList()
        {
            // The list comes from regularpayments, while the details and graphs of a single
            // autopayment live under autopayments.
            return Send<AutoPaymentListResponse>("/private/regularpayments/list.do");
        }

        public Task<AutoPaymentsAutopaymentDetailsResponse> AutoPaymentsDetails(string id)
        {
            return Send<AutoPaymentsAutopaymentDetailsResponse>("/private/autopayments/info.do", Fields("id", id));
        }

        public Task<AutoSubscriptionAutoPaymentsDetailsResponse> AutoSubscriptionDetails(string id)
        {
            return Send<AutoSubscriptionAutoPaymentsDetailsResponse>("/private/autosubscriptions/info.do", Fields("id", id));
        }

        public Task<AutoPaymentsAutoPaymentsGraphResponse> AbstractInfoAutoPayment(string id, int count, int offset)
        {
            // count and offset become paginationSize and paginationOffset, the same paging names
            // that PaymentsList uses.
            return Send<AutoPaymentsAutoPaymentsGraphResponse>("/private/autopayments/abstract.do",
                Fields("id", id, "paginationSize", count, "paginationOffset", offset));
        }

        public Task<SubscriptionAutoPaymentsGraphResponse> AbstractInfoAutoScriptions(string id, int count, int offset)
        {
            // Same paging as AbstractInfoAutoPayment but under autosubscriptions, pairing with
            // AutoSubscriptionDetails.
            return Send<SubscriptionAutoPaymentsGraphResponse>("/private/autosubscriptions/abstract.do",
                Fields("id", id, "paginationSize", count, "paginationOffset", offset));
        }
    }
}
