/*
 * Wraps the target requests (create, edit, confirm, deposit terms, photo deletion) and keeps the
 * image manager's cached images in line with the server. Request methods pass the response status
 * to the status message service for display, then treat status code 0 as success and return null
 * or false otherwise. HandleThreeDSResult and DeleteTargetPhoto use the image manager together
 * with the products manager's reloaded target list to drop or replace image entries keyed by guids
 * or image urls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common;
using Jaltario.Common.Models;
using Jaltario.Common.Models.Response;
using Jaltario.Common.Properties;
using Jaltario.Core.Extensions;
using Jaltario.Interfaces.Api.Common;
using Jaltario.Interfaces.Api.DepositOpening;
using Jaltario.Interfaces.MVVM;
using Jaltario.Core.Interfaces;
using Jaltario.DepositOpening;
using Jaltario.Common.Managers;

namespace Jaltario.Api.Common.Managers {
    public partial class TargetsManager : ITargetsManager, ICleanable {

        #region Create

        public async Task<Target> CreateTarget(TargetType type, String name, String comment, DateTime date, Double amount, Boolean withoutClaim, byte[] fileData, string currencyCode = null) {
            // A null or empty currency code falls back to the RUB code, so a call with
            // currencyCode "" sends RUB.
            if (string.IsNullOrEmpty(currencyCode)) {
                currencyCode = CurrenciesDictionary.RUB.Code;
            }

            var response = await this._requestManager.TargetCreate(type, name, comment,
                date, amount, withoutClaim, currencyCode, fileData);

            if (response?.Status != null) {
                this._statusMessageServise.SetDataToShow(response.Status);
                // Success needs both code 0 and a non-empty target id; a code-0 response without
                // an id still shows its status but returns null.
                if (response.Status.Code == 0 && !string.IsNullOrEmpty(response.Target?.Id)) {
                    return response.Target;
                }
            }

            return null;
        }

        #endregion

        #region Edit

        public async Task<Boolean> EditTarget(String id, String name, String comment, DateTime date, Double amount, byte[] fileData) {
            var response = await this._requestManager.TargetEdit(id, name, comment, date, amount, fileData);

            if (response?.Status != null) {
                this._statusMessageServise.SetDataToShow(response.Status);
                // The status is shown whatever its code; false comes back for a nonzero code or
                // when no status arrived.
                return response.Status.Code == 0;
            }

            return false;
        }

        #endregion

        #region Confirm

        public async Task<Boolean> ConfirmTarget(String id) {
            var response = await this._requestManager.TargetCreateConfirm(id);

            // Unlike the other requests, the response and its status are used without a null
            // check.
            this._statusMessageServise.SetDataToShow(response.Status);

            return response.Status.Code == 0;
        }

        #endregion

        #region Get Deposit Terms

        public async Task<String> GetDepositTerms() {
            var response = await this._requestManager.TargetCreateDepositTerms();

            if (response?.Status != null) {
                this._statusMessageServise.SetDataToShow(response.Status);
                if (response.Status.Code == 0) {
                    return response.Text;
                }
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Returns the result of storing imageBytes under the cached target's url, or null when no
        /// cached target matches or it has no image url.
        /// </summary>
        public async Task<String> HandleThreeDSResult(string oldImageGuid, Target updatedTarget, byte[] imageBytes) {
            if (!string.IsNullOrEmpty(oldImageGuid)) {
                await this._imageManager.Delete(oldImageGuid);
            }

            var cachedTargets = await this._productsManager.LoadTargets(true);
            // A null target list is treated as empty, so FirstOrDefault yields null and the method
            // returns null.
            var cachedTarget = (cachedTargets ?? new List<Target>()).FirstOrDefault(a => a.Id == updatedTarget.Id);

            if (cachedTarget != null && (!string.IsNullOrEmpty(cachedTarget.DynamicImageUrl) || !string.IsNullOrEmpty(cachedTarget.StaticImageUrl))) {
                updatedTarget.Image = cachedTarget.Image;

                // The static url is preferred; the dynamic one is used only when the static url is
                // null or empty.
                return await this._imageManager.Set(!string.IsNullOrEmpty(cachedTarget.StaticImageUrl) ? cachedTarget.StaticImageUrl : cachedTarget.DynamicImageUrl, imageBytes);
            }

            return null;
        }

        public async Task<string> GetTargetImage(Target target) {
            return await this._imageManager.Get(target, null);
        }

        public async Task<Boolean> DeleteTargetPhoto(Target target, String oldGuid) {
            // Only a target with an id is sent to the server; one without an id skips straight to
            // the old guid cleanup.
            if (!String.IsNullOrEmpty(target.Id)) {
                var response = await this._requestManager.TargetPhotoDelete(
                    target.Id, target.Name, target.Comment,
                    target.Date.Value, target.Amount.Amount.ToServerString()
                );

                this._statusMessageServise.SetDataToShow(response.Status);
                // On a nonzero status the method returns before deleting any cached image, so the
                // cache still matches the server's copy.
                if (response.Status.Code != 0) {
                    return false;
                }

                if (!String.IsNullOrEmpty(target.DynamicImageUrl)) {
                    await this._imageManager.Delete(target.DynamicImageUrl);
                }
                if (!String.IsNullOrEmpty(target.StaticImageUrl)) {
                    await this._imageManager.Delete(target.StaticImageUrl);
                }
            }

            // The old guid is deleted for targets with or without an id, once the server step (if
            // any) has succeeded.
            if (!String.IsNullOrEmpty(oldGuid)) {
                await this._imageManager.Delete(oldGuid);
            }
            // Image is cleared only after the server call and the cache deletions, and only on the
            // success path.
            target.Image = null;
            return true;
        }
    }
}
