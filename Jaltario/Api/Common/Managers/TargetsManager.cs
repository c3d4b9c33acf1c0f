/*
 * Serves savings-goal operations. Create, edit, confirm, deposit-terms and goal-image calls are
 * forwarded to private helpers; before each call, DateTimeOffset values are reduced to their
 * DateTime and amount strings are parsed through ParseDisplay. The list of goal types is built
 * locally with localized descriptions, while the goal list itself is reloaded through the products
 * manager. The four injected services sit in readonly fields set once by the constructor. Nothing
 * here keeps per-user data, so Clean has nothing to reset.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LocalizeStrings = Jaltario.Common.Utils.LocalizeStrings;
using ErrorProcessor = Jaltario.RequestManagers.Utils.ErrorProcessor;
using System.Collections.Generic;
using Jaltario.RequestManagers.Erib;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Extensions;

namespace Jaltario.Api.Common.Managers
{
    public partial class TargetsManager : ITargetsManager, ICleanable
    {
        /// <summary>
        /// Used by UpdateTargetsList to reload the goal list.
        /// </summary>
        private readonly Jaltario.Common.Managers.IProductsManager _productsManager;

        private readonly Jaltario.Common.IImageManager _imageManager;

        private readonly IEribRequestManager _requestManager;
        private readonly IStatusMessageService _statusMessageServise;

        /// <summary>
        /// Only stores the services; no call is made during construction.
        /// </summary>
        public TargetsManager(Jaltario.Common.Managers.IProductsManager productsManager, Jaltario.Common.IImageManager imageManager, IEribRequestManager requestManager, IStatusMessageService statusMessageService)
        {
            this._productsManager = productsManager;
            this._imageManager = imageManager;
            this._requestManager = requestManager;
            this._statusMessageServise = statusMessageService;
        }

        /// <summary>
        /// LoadTargetsDictionary builds a fresh list on each call, so a caller that changes the
        /// returned list does not affect later calls.
        /// </summary>
        public List<TargetClass> GetTargetsDictionary()
        {
            return LoadTargetsDictionary();           
        }

        /// <summary>
        /// Creates the goal through CreateTarget; the amount is display text and is parsed here.
        /// </summary>
        public async Task<Target> TargetCreateAsync(TargetType type, string name, string comment, System.DateTimeOffset date, string amount, bool withoutClaim, string currencyCode = "", byte[] fileData = null)
        {
            // date.DateTime keeps the clock reading and drops the offset, so 10:00 at +03:00 is
            // passed as plain 10:00. CreateTarget takes fileData before currencyCode, the reverse
            // of this method's parameter order, so keep the two aligned when either signature
            // changes.
            return await CreateTarget(type, name, comment, date.DateTime, amount.ParseDisplay(), withoutClaim, fileData, currencyCode);
        }

        /// <summary>
        /// Edits the goal through EditTarget; false when the server rejects the edit.
        /// </summary>
        public async Task<bool> TargetEditAsync(string id, string name, string comment, DateTimeOffset date, string amount, byte[] fileData = null)
        {
            // As in TargetCreateAsync, the offset of date is dropped and the amount text goes
            // through ParseDisplay before EditTarget sees it.
            return await EditTarget(id, name, comment, date.DateTime, amount.ParseDisplay(), fileData);
        }

        public async Task<bool> TargetCreateConfirmAsync(string id)
        {
            return await ConfirmTarget(id);
        }

        /// <summary>
        /// Returns null when the terms request fails.
        /// </summary>
        public async Task<string> TargetCreateDepositTermsAsync()
        {
            return await GetDepositTerms();
        }

        /// <summary>
        /// Yields eleven entries in a fixed order, with OTHER first and HOLIDAYS last. The Russian
        /// strings are the keys handed to LocalizeStrings.Get, so editing their text changes which
        /// localized value is found. Descriptions are looked up again on every call. A TargetType
        /// left out here never appears in the returned list.
        /// </summary>
        private List<TargetClass> LoadTargetsDictionary()
        {
            var targetsList = new List<TargetClass>();

            targetsList.Add(new TargetClass
            {
                Type = new EnumHolder<TargetType>
                {
                    Value = TargetType.OTHER
                },
                Description = LocalizeStrings.Get("Другая цель")
            });
            targetsList.Add(new TargetClass
            {
                Type = new EnumHolder<TargetType>
                {
                    Value = TargetType.AUTO
                },
                Description = LocalizeStrings.Get("Автомобиль")
            });
            targetsList.Add(new TargetClass
            {
                Type = new EnumHolder<TargetType>
                {
                    Value = TargetType.EDUCATION
                },
                Description = LocalizeStrings.Get("Образование")
            });
            targetsList.Add(new TargetClass
            {
                Type = new EnumHolder<TargetType>
                {
                    Value = TargetType.RESERVE
                },
                Description = LocalizeStrings.Get("Финансовый резерв")
            });
            targetsList.Add(new TargetClass
            {
                Type = new EnumHolder<TargetType>
                {
                    Value = TargetType.RENOVATION
                },
                Description = LocalizeStrings.Get("Ремонт")
            });
            targetsList.Add(new TargetClass
            {
                Type = new EnumHolder<TargetType>
                {
                    Value = TargetType.VACATION
                },
                Description = LocalizeStrings.Get("Отдых")
            });
            targetsList.Add(new TargetClass
            {
                Type = new EnumHolder<TargetType>
                {
                    Value = TargetType.APPLIANCE
                },
                Description = LocalizeStrings.Get("Бытовая техника")
            });
            targetsList.Add(new TargetClass
            {
                Type = new EnumHolder<TargetType>
                {
                    Value = TargetType.FURNITURE
                },
                Description = LocalizeStrings.Get("Мебель")
            });
            targetsList.Add(new TargetClass
            {
                Type = new EnumHolder<TargetType>
                {
                    Value = TargetType.BUSINESS
                },
                Description = LocalizeStrings.Get("Свое дело")
            });
            targetsList.Add(new TargetClass
            {
                Type = new EnumHolder<TargetType>
                {
                    Value = TargetType.ESTATE
                },
                Description = LocalizeStrings.Get("Недвижимость")
            });
            targetsList.Add(new TargetClass
            {
                Type = new EnumHolder<TargetType>
                {
                    Value = TargetType.HOLIDAYS
                },
                Description = LocalizeStrings.Get("Праздник")
            });           

            return targetsList;
        }

        #region Target image management
        /// <summary>
        /// Stores the new image of an edited goal (see HandleThreeDSResult).
        /// </summary>
        public async Task<string> UpdateTargetImage(Target updatedTarget, byte[] imageBytes, string oldImageGuid = null)
        {
            // The arguments are passed in a different order: HandleThreeDSResult takes the old
            // image guid first, then the goal, then the image bytes.
            return await HandleThreeDSResult(oldImageGuid, updatedTarget, imageBytes);
        }

        /// <summary>
        /// Removes the goal's photo (see DeleteTargetPhoto).
        /// </summary>
        public async Task<bool> RemoveTargetImage(Target target, string oldGuid = null)
        {
            // oldGuid defaults to null and reaches DeleteTargetPhoto unchanged.
            return await DeleteTargetPhoto(target, oldGuid);
        }
        #endregion

        /// <summary>
        /// Always passes true to LoadTargets and returns its task without awaiting it, so failures
        /// surface where the caller awaits.
        /// </summary>
        public Task<List<Target>> UpdateTargetsList()
        {
            return _productsManager.LoadTargets(true);
        }

        /// <summary>
        /// Empty for every CleaningState: the fields hold only injected services, which stay in
        /// place.
        /// </summary>
        public void Clean(CleaningState state)
        {
        }
    }
}
