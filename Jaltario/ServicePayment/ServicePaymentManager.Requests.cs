/*
 * Fetches service payment categories, providers and provider payments through the request manager
 * and wraps the returned elements in view models. Each response status is handed to the status
 * message service before its code is checked. A non-zero code returns null, while a successful
 * response with no elements returns an empty list. The partial view model classes add a
 * fire-and-forget image load and the building of payment parameters from a category.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Controls.Base;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Payments;

namespace Jaltario.ServicePayment
{
    public partial class ServicePaymentManager : IServicePaymentManager, ICleanable
    {
        #region IServicePaymentManager

        /// <summary>
        /// Запрос списка категорий платежей услуг
        /// </summary>
        public async Task<List<BasePaymentElementViewModel>> GetCategoriesAndProviders(string id = null, bool isAutoPayment = false, int paginationSize = 0, int count = 0)
        {
            ServicesPaymentsResponse response = await _eribRequestManager.ServicesPayments(id, isAutoPayment, paginationSize, count);
            // The status goes to the message service before the code is checked, so it is passed
            // on for failures as well as successes.
            _statusMessageService.SetDataToShow(response.Status);

            // Any non-zero code returns null, which callers can tell apart from the empty list
            // returned for a successful but empty response.
            if (response.Status.Code != 0)
                return null;

            // Elements of type provider become ProviderPaymentElementViewModel and all others
            // become CategoryPaymentElementViewModel. When Elements is null, result is null.
            List<CategoryPaymentElementViewModel> result =
                response.Elements?.Select(e => e.Type == ServicesPaymentType.provider
                    ? new ProviderPaymentElementViewModel(e)
                    : new CategoryPaymentElementViewModel(e)).ToList();

            if (result.IsEmpty())
                return new List<BasePaymentElementViewModel>();

            // The first element flagged IsAnyMobile is moved to the front and the rest keep their
            // order, so [A, B, M, C] becomes [M, A, B, C].
            var mobileElement = result?.FirstOrDefault(element => element.IsAnyMobile);

            if (mobileElement != null)
            {
                result.Remove(mobileElement);
                result.Insert(0, mobileElement);
            }

            // ToList with the base type argument builds a new list typed as the base view model.
            return result.ToList<BasePaymentElementViewModel>();
        }

        /// <summary>
        /// Запрос списка платежей провайдера США
        /// </summary>
        public async Task<List<BasePaymentElementViewModel>> GetPayments(string id)
        {
            ProviderServicesResponse response = await _eribRequestManager.ProviderServices(id);
            _statusMessageService.SetDataToShow(response.Status);
            // Any non-zero code returns null, as in GetCategoriesAndProviders.
            if (response.Status.Code != 0)
                return null;

            var result = response.Payments?.Select(p => new ServicePaymentElementViewModel(p));
            // A null Payments array gives an empty list rather than null.
            return result?.ToList<BasePaymentElementViewModel>() ?? new List<BasePaymentElementViewModel>();
        }
        #endregion
    }

    #region BasePaymentElementViewModel
    /// <summary>
    /// ViewModel для элементов категорий и подкатегорий
    /// </summary>
    public abstract partial class BasePaymentElementViewModel : IPaymentElement, IScannableModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Fire-and-forget image load. After GetImage completes, Image is set through
        /// Caliburn.Micro's Execute.OnUIThread, so the assignment runs on the UI thread.
        /// </summary>
        async void LoadImage()
        {
            var img = await GetImage();
            Caliburn.Micro.Execute.OnUIThread(() => { this.Image = img; });
        }
    }
    #endregion

    #region CategoryPaymentElementViewModel
    /// <summary>
    /// ViewModel для категорий
    /// </summary>
    public partial class CategoryPaymentElementViewModel : BasePaymentElementViewModel
    {
        /// <summary>
        /// Id and Title always come from this category. CategoryId, FromProductId and IsAutoPayment
        /// are copied from the given parameter, and default to null, null and false when it is
        /// null.
        /// </summary>
        protected async Task<ServicesPaymentParameters> GetServicesPaymentParameters(ServicesPaymentParameters parameter = null)
        {
            return new ServicesPaymentParameters
            {
                Id = Category.Id,
                Title = Name,
                CategoryId = parameter?.CategoryId,
                FromProductId = parameter?.FromProductId,
                IsAutoPayment = parameter?.IsAutoPayment ?? false
            };
        }
    }
    #endregion
}
