/*
 * Sends the savings-target requests to the ERIB server under one shared path: creating a target
 * with an image, editing it, confirming creation, reading the deposit terms and removing the
 * image. Create and edit upload a file through SendFile, while confirm, terms and image removal go
 * through Send with plain fields only. Dates are written as day.month.year, and amounts from a
 * double go through TargetAmount, so every call formats them the same way.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Jaltario.DepositOpening;

namespace Jaltario.RequestManagers.Erib
{
    public partial interface IEribRequestManager
    {
        Task<TargetCreateResponse> TargetCreate(TargetType type, string name, string comment, DateTime date, double amount, bool withoutClaim, string currencyCode, byte[] fileData);

        Task<EmptyResponse> TargetEdit(string id, string name, string comment, DateTime date, double amount, byte[] fileData);

        Task<EmptyResponse> TargetCreateConfirm(string id);

        Task<TermsResponse> TargetCreateDepositTerms();

        Task<EmptyResponse> TargetPhotoDelete(string id, string name, string comment, DateTime date, string amount);
    }

    /// <summary>
    /// Цели: создание (с картинкой), изменение, подтверждение, условия вклада цели.
    /// </summary>
    public partial class EribRequestManager
    {
        private const string TargetPath = "/private/finances/targets/";

        /// <summary>
        /// Formats with the invariant culture and exactly two decimals, so 1500.5 becomes "1500.50"
        /// even when the device culture uses a comma as its decimal separator.
        /// </summary>
        private static string TargetAmount(double amount)
        {
            return amount.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public Task<TargetCreateResponse> TargetCreate(TargetType type, string name, string comment, DateTime date, double amount, bool withoutClaim, string currencyCode, byte[] fileData)
        {
            // Fields pairs each name with the value that follows it, and fileData travels as the
            // "file" part of the upload.
            return SendFile<TargetCreateResponse>(TargetPath + "create.do",
                Fields("type", type, "name", name, "comment", comment, "date", date.ToString("dd.MM.yyyy"),
                    "amount", TargetAmount(amount), "withoutClaim", withoutClaim, "currency", currencyCode),
                "file", fileData);
        }

        public Task<EmptyResponse> TargetEdit(string id, string name, string comment, DateTime date, double amount, byte[] fileData)
        {
            return SendFile<EmptyResponse>(TargetPath + "edit.do",
                Fields("id", id, "name", name, "comment", comment, "date", date.ToString("dd.MM.yyyy"), "amount", TargetAmount(amount)),
                "file", fileData);
        }

        public Task<EmptyResponse> TargetCreateConfirm(string id)
        {
            return Send<EmptyResponse>(TargetPath + "confirm.do", Fields("id", id));
        }

        public Task<TermsResponse> TargetCreateDepositTerms()
        {
            return Send<TermsResponse>(TargetPath + "terms.do");
        }

        /// <summary>
        /// Uses the same edit.do endpoint as TargetEdit, with deleteImage set and no file. The
        /// amount is sent exactly as the caller passes it, without TargetAmount, so it must already
        /// be formatted.
        /// </summary>
        public Task<EmptyResponse> TargetPhotoDelete(string id, string name, string comment, DateTime date, string amount)
        {
            return Send<EmptyResponse>(TargetPath + "edit.do",
                Fields("id", id, "name", name, "comment", comment, "date", date.ToString("dd.MM.yyyy"), "amount", amount, "deleteImage", true));
        }
    }
}
