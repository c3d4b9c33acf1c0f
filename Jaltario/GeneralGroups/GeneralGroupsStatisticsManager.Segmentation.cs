/*
 * Prepares segmentation statistics when the app is not in demo mode and data collection is
 * enabled: it decays the stored counters, then caches all actions.
 */
namespace Jaltario.GeneralGroups
{
    using Caliburn.Micro;
    using Jaltario.Common.Info;
    using Jaltario.Common.Models;
    using Jaltario.Core.Interfaces;
    using System;
    using System.Threading.Tasks;

	public partial class GeneralGroupsStatisticsManager : IGeneralGroupsStatisticsManager, ICleanable
	{
        public async Task InitializeSegmentationDataAsync()
        {
            if (_demoService.IsDemo || !_appConfigurations.CollectDataEnabled)
            {
                return;
            }

            // Decrementing before reading means _collectedActions already holds the reduced
            // values.
            await _statisticsDataSource.DecrementAll(_appConfigurations.DecrementStatisticValue);

            _collectedActions = await _statisticsDataSource.GetAllActions();
        }
	}
}
