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

namespace Jaltario.Api.Common.Managers
{
    /// <summary>
    /// Manages savings goals: the fixed list of goal types, creating, editing and confirming goals,
    /// and their images.
    /// </summary>
    public class TargetsManager : ITargetsManager, ICleanable
    {
        private readonly Jaltario.Common.Managers.IProductsManager _productsManager;

        private readonly Jaltario.Common.IImageManager _imageManager;

        private readonly IEribRequestManager _requestManager;
        private readonly IStatusMessageService _statusMessageServise;

        public TargetsManager(Jaltario.Common.Managers.IProductsManager productsManager, Jaltario.Common.IImageManager imageManager, IEribRequestManager requestManager, IStatusMessageService statusMessageService)
        {
            this._productsManager = productsManager;
            this._imageManager = imageManager;
            this._requestManager = requestManager;
            this._statusMessageServise = statusMessageService;
        }

        public List<TargetClass> GetTargetsDictionary()
        {
            return LoadTargetsDictionary();           
        }

        /// <summary>
        /// Only type, amount and withoutClaim reach the products manager; name, comment, date,
        /// currency and file data are not used here.
        /// </summary>
        public async Task<Target> TargetCreateAsync(TargetType type, string name, string comment, System.DateTimeOffset date, string amount, bool withoutClaim, string currencyCode = "", byte[] fileData = null)
        {
            // Blocks on .Result inside an async method, so the caller's thread waits until the
            // goal is created.
            var creatTargetResponse = _productsManager.CreateFrenchTarget(type, amount, withoutClaim).Result;

            return creatTargetResponse;
        }

        /// <summary>
        /// Shows the progress indicator, edits the goal, hides the indicator before any error
        /// dialog, and returns false when the response has errors.
        /// </summary>
        public async Task<bool> TargetEditAsync(string id, string name, string comment, DateTimeOffset date, string amount, byte[] fileData = null)
        {
            await _statusMessageServise.ShowWithProgress();

            var targetEditResponse = await _requestManager
                .TargetEditAsync(id, name, comment, date, amount, fileData).ConfigureAwait(false);

            // Hidden before error processing so the progress overlay does not sit over the error
            // message.
            await _statusMessageServise.HideWithProgress();

            if (targetEditResponse.HasErrors)
            {
                await ErrorProcessor.ProcessAsync(targetEditResponse);

                return false;
            }

            return true;
        }

        public async Task<bool> TargetCreateConfirmAsync(string id)
        {
            var targetResponse = await _requestManager.TargetCreateConfirmAsync(id).ConfigureAwait(false);

            if (targetResponse.HasErrors)
            {
                await ErrorProcessor.ProcessAsync(targetResponse);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null when the request manager yields no response.
        /// </summary>
        public async Task<string> TargetCreateDepositTermsAsync()
        {
            var response = await _requestManager.TargetCreateDepositTermsAsync();
            return response?.Url;
        }

        /// <summary>
        /// Builds a new list on each call, with descriptions localized at that moment; the order
        /// here is the order shown to the user, with "other goal" first.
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
        /// Returns null without saving when the goal is not in the products manager's loaded list;
        /// otherwise saves the bytes under a new image id, passing the old one along.
        /// </summary>
        public async Task<string> UpdateTargetImage(Target updatedTarget, byte[] imageBytes, string oldImageGuid = null)
        {
            var target = _productsManager.Targets.FirstOrDefault(t => t.Id == updatedTarget.Id);

            if (target == null)
            {
                return null;
            }

            return await _imageManager.SaveImageAsync(imageBytes, false, oldImageGuid).ConfigureAwait(false);
        }

        /// <summary>
        /// A goal without an image id passes null to the image manager.
        /// </summary>
        public async Task<string> GetTargetImage(Target target)
        {
            return await _imageManager.LoadImageAsync(target.ImageGuid?.Value);
        }

        /// <summary>
        /// Server edit comes first; on error the local image and cached ids are left untouched and
        /// false is returned.
        /// </summary>
        public async Task<bool> RemoveTargetImage(Target target, string oldGuid = null)
        {
            var result = await _requestManager.TargetEditAsync(target.Id);

            if (result.HasErrors)
            {
                return false;
            }

            await _imageManager.RemoveImageAsync(oldGuid);

            // Clears the id on every loaded goal that shared the removed image, not only on the
            // given one; throws if a goal's ImageGuid holder is null.
            foreach (var item in _productsManager.Targets.Where(t => t.ImageGuid.Value == oldGuid))
            {
                item.ImageGuid.Value = null;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Passes true to force a fresh load of goals from the products manager.
        /// </summary>
        public Task<List<Target>> UpdateTargetsList()
        {
            return _productsManager.LoadTargets(true);
        }

        /// <summary>
        /// Holds no cached state of its own, so cleaning does nothing.
        /// </summary>
        public void Clean(CleaningState state)
        {
        }
    }
}
