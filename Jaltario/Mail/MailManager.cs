/*
 * Wraps the request manager's mail calls and turns each response into a plain result for the
 * caller. Every method awaits one request and counts it as a success only when the response and
 * its Status exist and the status code is 0; methods that return data also require a non-null
 * payload. On failure, list methods return a new empty array, single-item getters return null and
 * command methods return false, so callers never see the raw response. Some methods also pass the
 * response status to the status message service so it can be shown, and which ones do so, and
 * when, differs from method to method.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Interfaces;
using Jaltario.Interfaces.ERIB;

namespace Jaltario.Mail
{
    public partial class MailManager : IMailManager
    {
        /// <summary>
        /// The status is shown on success as well as on failure, so a code 0 status also reaches
        /// the status service. A null response or null Status shows nothing and yields an empty
        /// array.
        /// </summary>
        public async Task<MailListItem[]> GetInboxAsync()
        {
            MailListResponse response = await this._eribRequestManager.MailInbox();

            if (response != null && response.Status != null && response.Status.Code == 0 && response.MailList != null)
            {
                this._statusMessageService.SetDataToShow(response.Status);
                return response.MailList;
            }
            if (response != null && response.Status != null)
            {
                this._statusMessageService.SetDataToShow(response.Status);
            }

            return new MailListItem[] { };
        }

        /// <summary>
        /// Unlike GetInboxAsync, the status is shown only when the request fails.
        /// </summary>
        public async Task<MailListItem[]> GetSentAsync()
        {
            MailListResponse response = await this._eribRequestManager.MailSent();

            if (response != null && response.Status != null && response.Status.Code == 0 && response.MailList != null)
            {
                return response.MailList;
            }
            if (response != null && response.Status != null)
            {
                this._statusMessageService.SetDataToShow(response.Status);
            }

            return new MailListItem[] { };
        }

        /// <summary>
        /// Same handling as GetSentAsync: a status is shown only when a failed response carries
        /// one.
        /// </summary>
        public async Task<MailListItem[]> GetArchiveAsync()
        {
            MailListResponse response = await this._eribRequestManager.MailArchive();

            if (response != null && response.Status != null && response.Status.Code == 0 && response.MailList != null)
            {
                return response.MailList;
            }
            if (response != null && response.Status != null)
            {
                this._statusMessageService.SetDataToShow(response.Status);
            }

            return new MailListItem[] { };
        }

        /// <summary>
        /// No status is shown for any outcome, so a failed or incomplete response just yields an
        /// empty array.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "theme")]
        public async Task<Theme[]> GetThemesAsync()
        {
            MailThemesResponse response = await this._eribRequestManager.MailThemes();

            if (response != null && response.Status != null && response.Status.Code == 0 && response.ThemeList != null)
            {
                return response.ThemeList;
            }

            return new Theme[] { };
        }

        /// <summary>
        /// Returns the response's Data string, or null on any failure; no status is shown, so null
        /// is the caller's only failure signal.
        /// </summary>
        public async Task<String> GetAttachAsync(string id)
        {
            MailGetAttachResponse response = await this._eribRequestManager.MailGetAttach(id);

            if (response != null && response.Status != null && response.Status.Code == 0 && response.Data != null)
            {
                return response.Data;
            }

            return null;
        }

        /// <summary>
        /// Returns null on failure without showing a status.
        /// </summary>
        public async Task<Mail> ShowAsync(string id)
        {
            MailShowResponse response = await this._eribRequestManager.MailShow(id);

            if (response != null && response.Status != null && response.Status.Code == 0 && response.Mail != null)
            {
                return response.Mail;
            }

            return null;
        }

        /// <summary>
        /// The result is read from the response's ThemeList, which here holds CorrespondenceMail
        /// items.
        /// </summary>
        public async Task<CorrespondenceMail[]> CorrespondenceAsync(string parentId)
        {
            MailCorrespondenceResponse response = await this._eribRequestManager.MailCorrespondence(parentId);

            if (response != null && response.Status != null && response.Status.Code == 0 && response.ThemeList != null)
            {
                return response.ThemeList;
            }

            // This runs whenever the success checks fail: response?.Status hands null to the
            // status service when there is no response, and otherwise the status itself, even when
            // the code is 0 but ThemeList is null.
            this._statusMessageService.SetDataToShow(response?.Status);

            return new CorrespondenceMail[] { };
        }

        /// <summary>
        /// Returns true only for status code 0; a null response gives false without showing
        /// anything, while any other code shows the status first.
        /// </summary>
        public async Task<bool> SendOrSaveAsync(Dictionary<string, string> fields)
        {
            var response = await this._eribRequestManager.MailSendOrSave(fields);

            if (response == null)
            {
                return false;
            }

            if (response.Status.Code == 0)
            {
                return true;
            }

            this._statusMessageService.SetDataToShow(response.Status);

            return false;
        }

        /// <summary>
        /// Same outcome rules as the fields-only overload, with fileData sent in the request
        /// together with the fields.
        /// </summary>
        public async Task<bool> SendOrSaveAsync(Dictionary<string, string> fields, byte[] fileData)
        {
            var response = await this._eribRequestManager.MailSendOrSave(fields, fileData);

            if (response == null)
            {
                return false;
            }

            if (response.Status.Code == 0)
            {
                return true;
            }

            this._statusMessageService.SetDataToShow(response.Status);

            return false;
        }

        public async Task<bool> RemoveAsync(string id)
        {
            MailShowResponse response = await this._eribRequestManager.MailRemove(id);

            // Unlike RollBackAsync, a failed removal shows no status.
            return response != null && response.Status != null && response.Status.Code == 0;
        }

        public async Task<bool> RollBackAsync(string id)
        {
            MailShowResponse response = await this._eribRequestManager.MailRollback(id);

            if (response == null)
            {
                return false;
            }

            if (response.Status.Code == 0)
            {
                return true;
            }
            this._statusMessageService.SetDataToShow(response.Status);

            return false;
        }
    }
}
