/*
 * Records user actions on groups and items as counters in a statistics data source, and scores
 * groups and items from the collected actions. Recording and session uploads are skipped in demo
 * mode or when data collection is off. A priority is the sum of each matching action's Value times
 * a per-action multiplier from app configuration. Groups and products have separate multiplier
 * tables, each built once on first use. Clean at the maximal level empties the collected actions
 * and keeps the multiplier tables.
 */
using System.Collections.Generic;
using Jaltario.RequestManagers.Erib;
using System.Xml.Serialization;
using Jaltario.Common.Configuration;
using Jaltario.Common.Extensions;
using Jaltario.Common.Interfaces;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Core;
using Jaltario.Core.Extensions;

namespace Jaltario.GeneralGroups
{
    public partial class GeneralGroupsStatisticsManager : IGeneralGroupsStatisticsManager, Core.Interfaces.ICleanable
	{
	    private readonly IDemoService _demoService;
	    private readonly IAppConfigurations _appConfigurations;
	    private readonly IStatisticsDataSource _statisticsDataSource;
	    private Dictionary<GeneralGroupsStatisticActionType, double> _actionMultipliersGroups;
	    private Dictionary<GeneralGroupsStatisticActionType, double> _actionMultipliersProducts;
	    private List<StatisticAction> _collectedActions;

	    protected Dictionary<GeneralGroupsStatisticActionType, double> ActionMultipliersGroups
	    {
	        get
	        {
	            if (_actionMultipliersGroups == null)
	            {
	                // The table is built on first read and never rebuilt, so later changes to
	                // GroupsSortMultipliers are not seen, and Clean keeps it.
	                _actionMultipliersGroups = CreateMultipliers(_appConfigurations.GroupsSortMultipliers);
	            }

	            return _actionMultipliersGroups;
	        }
	    }

        protected Dictionary<GeneralGroupsStatisticActionType, double> ActionMultipliersProducts
        {
            get
            {
                if (_actionMultipliersProducts == null)
                {
                    _actionMultipliersProducts = CreateMultipliers(_appConfigurations.ProductsSortMultipliers);
                }

                return _actionMultipliersProducts;
            }
        }

	    public GeneralGroupsStatisticsManager(IDemoService demoService, IAppConfigurations appConfigurations, IStatisticsDataSource statisticsDataSource)
		{
	        _demoService = demoService;
	        _appConfigurations = appConfigurations;
	        _statisticsDataSource = statisticsDataSource;
		    _collectedActions = new List<StatisticAction>();
		}

		public async Task NewSession()
		{
			if (_demoService.IsDemo || !_appConfigurations.CollectDataEnabled)
				return;
             // Compress is awaited before Send starts.
             await _statisticsDataSource.Compress();
             await _statisticsDataSource.Send();
		}

        public void SaveAction(GeneralGroupsStatisticActionType type)
        {
            // The type-only overload counts under an empty id, which the private overload passes
            // on without a check.
            SaveAction(type, string.Empty);
        }

        public void SaveAction(GeneralGroupsStatisticActionType type, IStatisticItem item)
        {
            // A null item or an empty id records nothing.
            if (string.IsNullOrEmpty(item?.StatisticId))
                return;

            SaveAction(type, item.StatisticId);
        }

        public void SaveAction(GeneralGroupsStatisticActionType type, IPersonalizedGroup item)
        {
            if (string.IsNullOrEmpty(item?.GroupId))
                return;

            SaveAction(type, item.GroupId);
        }

        private void SaveAction(GeneralGroupsStatisticActionType type, string statisticId)
        {
            if (_demoService.IsDemo || !_appConfigurations.CollectDataEnabled)
                return;

            // The action type is stored by its enum name, which ParseActionType later turns back
            // into the enum.
            _statisticsDataSource.Increment(statisticId, type.ToString());
        }

        public double CalculateGroupPriority(IPersonalizedGroup group)
        {
            if (group == null)
                return 0;

            // The group's own id and the ids of its statistic items all count as matches.
            var searchIds = new List<string> { group.GroupId };
            var searchItems = group.GetStatisticItems();
            if (!searchItems.IsEmpty())
            {
                searchIds.AddRange(searchItems.Select(x => x.StatisticId));
            }
            // A null list of specialized types gives an empty list, so matching then goes by id
            // only.
            var searchActions = group.SpecializedStatisticActionTypes?.Select(x => x.ToString()).ToList() ?? new List<string>();

            // An action is counted once even if it matches both by id and by type. Example:
            // actions {group id, Value 3} and {item id, Value 2}, both of a type whose group
            // multiplier is 0.5, give 3 × 0.5 + 2 × 0.5 = 2.5.
            return _collectedActions
                .Where(x => searchIds.Contains(x.ItemId) || searchActions.Contains(x.Type))
                .Select(x => new { x.Value, ActionType = ParseActionType(x.Type) })
                .Sum(x => x.Value * ActionMultipliersGroups[x.ActionType]);
        }

        public double CalculateItemPriority(IStatisticItem item)
        {
            if (string.IsNullOrEmpty(item?.StatisticId))
                return 0;

            // Only exact id matches count, weighted by the product multipliers rather than the
            // group ones; a null item or an empty id gives 0.
            return _collectedActions
                .Where(x => x.ItemId == item.StatisticId)
                .Select(x => new { x.Value, ActionType = ParseActionType(x.Type) })
                .Sum(x => x.Value * ActionMultipliersProducts[x.ActionType]);
        }

        private Dictionary<GeneralGroupsStatisticActionType, double> CreateMultipliers(List<AppConfigSetting.SortingMultiplier> multipliers)
        {
            Dictionary<GeneralGroupsStatisticActionType, double> result = new Dictionary<GeneralGroupsStatisticActionType, double>();

            foreach (var actionType in System.Enum.GetValues(typeof(GeneralGroupsStatisticActionType)))
            {
                string actionName = actionType.ToString();
                // The first setting whose Action equals the enum name wins, and an action with no
                // setting gets 0, so it adds nothing to any priority.
                double multipier = multipliers.FirstOrDefault(x => x.Action.Equals(actionName))?.Value ?? 0;
                // The table gets one key per enum value, so lookups for defined action types find
                // an entry.
                result.Add((GeneralGroupsStatisticActionType)actionType, multipier);
            }

            return result;
        }

        private GeneralGroupsStatisticActionType ParseActionType(string value)
        {
            GeneralGroupsStatisticActionType action;
            // A failed parse leaves action at the enum's default value, so an unknown type name is
            // weighted with that value's multiplier.
            System.Enum.TryParse(value, out action);

            return action;
        }

        public void Clean(Core.Interfaces.CleaningState state)
        {
            if (Core.Interfaces.CleaningState.Maximal > state)
                return;

            // A new list replaces the old one instead of clearing it in place.
            _collectedActions = new List<StatisticAction>();
        }
    }
}
