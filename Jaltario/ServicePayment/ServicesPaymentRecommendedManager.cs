/*
 * Answers recommended category and provider queries from one recommendations response, loaded on
 * first use and kept in _data. Every public query goes through GetRecommendedData, which holds a
 * semaphore while checking and loading.
 */
using Jaltario.Core.Interfaces;
using Jaltario.Payments;
using Jaltario.Requests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Jaltario.ServicePayment
{
    public partial class ServicesPaymentRecommendedManager : IServicesPaymentRecommendedManager, ICleanable, IDisposable
    {
        public async Task<List<ProviderRecommended>> GetProvidersRecommended(string categoryId)
        {
            // Null or empty ids return null without loading data.
            if (string.IsNullOrEmpty(categoryId))
                return null;

            var servicesRecomended = await GetRecommendedData();

            // Entries with empty ids are dropped; a null response or null Providers gives null,
            // not an empty list.
            return servicesRecomended?.Providers?
                .Where(p => !string.IsNullOrEmpty(p.Id) && p.ParentId == categoryId)
                .ToList();
        }

        public async Task<List<CategoryRecommended>> GetCategoriesRecommended()
        {
            var result = await GetRecommendedData();
            return result?.Categories?.ToList();
        }

        public async Task<CategoryRecommended> GetCategoryRecommended(string categoryId)
        {
            if (string.IsNullOrEmpty(categoryId))
                return null;

            var result = await GetRecommendedData();

            return result?.Categories?.FirstOrDefault(c => c.Id == categoryId);
        }

        async Task<ServicesRecommendedResponce> GetRecommendedData()
        {
            try
            {
                // Holding the lock across the request makes concurrent first callers wait and then
                // reuse the stored response.
                await _getRecommendedSyncLock.WaitAsync();
                if (_data != null)
                    return _data;
                // A null result leaves _data null, so the next call requests again.
                _data = await _requestManager.GetServicesRecommended();
                return _data;
            }
            finally
            {
                // Releasing in finally keeps a failed request from blocking later callers.
                _getRecommendedSyncLock.Release();
            }
        }
    }
}
