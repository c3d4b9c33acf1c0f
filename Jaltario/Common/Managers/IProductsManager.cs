/*
 * Synchronous getters return product lists by kind, while GetProductsAsync, GetLoansAsync and
 * LoadTargets are asynchronous loaders whose isMustUpdate flag defaults to false.
 * FindCardByNativeNumber returns a single IProduct rather than a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Common.Models;

namespace Jaltario.Common.Managers
{
    /// <summary>
    /// Loads and caches the client's products and looks cards up by number.
    /// </summary>
    public interface IProductsManager
    {
        #region Изменения IoC
        IProduct FindCardByNativeNumber(string cardName);
        #endregion Изменения IoC

        List<IProduct> GetProduct();

        List<Card> GetCards();

        List<Card> GetCardsWithBlocked();

        List<Account> GetAccounts();

        List<ImAccount> GetImAccounts();

        List<Loan> GetLoans();

        List<Target> GetTargets();

        Task<List<IProduct>> GetProductsAsync(bool isMustUpdate = false);

        Task<List<Loan>> GetLoansAsync(bool isMustUpdate = false);

        Task<List<Target>> LoadTargets(bool isMustUpdate = false);

        /// <summary>
        /// Takes a target list and answers with a bool, so callers can test a list they already
        /// hold without reloading targets.
        /// </summary>
        bool IsTargetsUpdated(List<Target> targets);
    }
}
