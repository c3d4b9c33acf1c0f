/*
 * Filters an operation list by a combination of FilterType flags. The constructor registers one
 * filter object per flag. ApplyFilter picks the filters whose flag is set, forcing in the Elvizo
 * filter unless omni-channel history is on for both the app and the user, and keeps only
 * operations that every picked filter accepts.
 */
using System.Collections.Generic;
using System.Linq;
using Jaltario.Common.Configuration;
using Jaltario.Core.Extensions;
using Jaltario.Payments;

namespace Jaltario.Common.Utils
{
    public partial class HistoryFilterService : IHistoryFilterService
    {
        private readonly IUserConfigurations _userConfigurations;
        private readonly IAppConfigurations _appConfigurations;
        private readonly Dictionary<FilterType, HistoryFilter> _filters;

        /// <summary>
        /// Both settings must be on; when the app setting is off, &amp;&amp; skips reading the user
        /// setting.
        /// </summary>
        private bool IsOmniChannelHistoryEnabled => _appConfigurations.OmniChannelHistory && (bool)_userConfigurations.OmniChannelHistoryService;

        public HistoryFilterService(
            IUserConfigurations userConfigurations, IAppConfigurations appConfigurations)
        {
            _userConfigurations = userConfigurations;
            _appConfigurations = appConfigurations;

            _filters = new Dictionary<FilterType, HistoryFilter>
            {
                { FilterType.None, new NoneHistoryFilter() },
                { FilterType.Cash, new CashHistoryFilter() },
                { FilterType.Service, new ServiceHistoryFilter() },
                { FilterType.Elvizo, new ElvizoHistoryFilter() },
                { FilterType.Repeated, new RepeatedHistoryFilter() }
            };
        }

        public List<HistoryOperation> ApplyFilter(List<HistoryOperation> operations, FilterType filterTypes)
        {
            // An empty input comes back as the same list instance, while the other path always
            // builds a new list.
            if (operations.IsEmpty())
            {
                return operations;
            }

            // When omni-channel history is off, the Elvizo filter is always added, so operations
            // of the listed forms are hidden whatever the caller asked for.
            var tempFilterTypes = IsOmniChannelHistoryEnabled ? filterTypes : filterTypes | FilterType.Elvizo;
         
            // HasFlag selects each registered filter whose key is set, so Cash | Service picks
            // both filters.
            var filters = _filters.Where(filter => tempFilterTypes.HasFlag(filter.Key)).Select(filter => filter.Value).ToList();

            // Logical AND across filters. With omni-channel history off, Cash plus the forced
            // Elvizo filter keeps nothing, since every Cash form is in Elvizo's list. With no
            // filter selected, All is true and every operation stays.
            return operations.Where(operation => filters.All(filter => filter.MatchFilter(operation))).ToList();
        }
    }
}
