/*
 * Holds the filter for an Alf operations query and flattens it into string key-value pairs for a
 * request. GetData sends every set filter, leaving out empty ids, zero pagination values and the
 * none exclusion. GetShortData sends only the dates, the four flags and the category, with a page
 * size fixed at one. Both build a fresh dictionary on each call, so the fields can change between
 * calls without affecting earlier results.
 */
using System;
using System.Collections.Generic;
using Jaltario.Common.Models;

namespace Jaltario.Alf
{
    public class AlfFinancesOperationsListRequest
    {
        public DateTime from;
        public DateTime to;
        public string categoryId;
        public string selectedCardId;
        public bool income;
        public bool showCash;
        public bool showCashPayments;
        public bool showOtherAccounts;
        public int paginationSize;
        public int paginationOffset;
        public AlfExcludeCategories excludeCategories;

        public Dictionary<string, string> GetData()
        {
            var RequestData = new Dictionary<string, string>() { };
            // Dates are sent as dd.MM.yyyy, so the time of day is dropped and both bounds carry
            // only the day.
            RequestData.Add("from", from.ToString("dd.MM.yyyy"));
            RequestData.Add("to", to.ToString("dd.MM.yyyy"));
            // bool.ToString yields the capitalised words True or False, and those exact strings
            // are what the server receives.
            RequestData.Add("income", income.ToString());
            RequestData.Add("showCash", showCash.ToString());
            RequestData.Add("showCashPayments", showCashPayments.ToString());
            RequestData.Add("showOtherAccounts", showOtherAccounts.ToString());
            // Optional ids are added only when set; a null or empty id leaves the key out entirely
            // rather than sending an empty value.
            if (!string.IsNullOrEmpty(categoryId))
                RequestData.Add("categoryId", categoryId);
            if (!string.IsNullOrEmpty(selectedCardId))
                RequestData.Add("selectedCardId", selectedCardId);
            // Zero counts as unset for both pagination values, so an explicit offset of 0 is
            // omitted just like an unset one.
            if (paginationSize != 0)
                RequestData.Add("paginationSize", paginationSize.ToString());
            if (paginationOffset != 0)
                RequestData.Add("paginationOffset", paginationOffset.ToString());
            // The enum name goes out as text, for example TransferToDeposit is sent as the string
            // TransferToDeposit; none adds no key.
            if (excludeCategories != AlfExcludeCategories.none)
                RequestData.Add("excludeCategories", excludeCategories.ToString());

            return RequestData;
        }

        public Dictionary<string, string> GetShortData()
        {
            var RequestData = new Dictionary<string, string>() { };
            RequestData.Add("from", from.ToString("dd.MM.yyyy"));
            RequestData.Add("to", to.ToString("dd.MM.yyyy"));
            RequestData.Add("income", income.ToString());
            RequestData.Add("showCash", showCash.ToString());
            RequestData.Add("showCashPayments", showCashPayments.ToString());
            RequestData.Add("showOtherAccounts", showOtherAccounts.ToString());
            // Fixes the page size at one and ignores selectedCardId, paginationOffset and
            // excludeCategories, whatever they hold.
            RequestData.Add("paginationSize", "1");
            if (!string.IsNullOrEmpty(categoryId))
                RequestData.Add("categoryId", categoryId);

            return RequestData;
        }
    }
}
