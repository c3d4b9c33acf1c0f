/*
 * A single-element group that shows a rates view model as its content with the rates template; it
 * is shown by default and always enabled. Loading is delegated to the wrapped rates view model,
 * and cleaning resets only that view model.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.GeneralGroups;
using Jaltario.ViewModels;

namespace Jaltario.Pages.Menu
{
    public class RatesGroupViewModel : SingleElementGroup
    {
        private readonly RatesViewModel _ratesViewModel;

        protected override GroupState DefaultGroupState
        {
            get { return GroupState.Show; }
        }

        /// <summary>
        /// Adds the open-rates action to the extra analytics events this group reports.
        /// </summary>
        public override List<GeneralGroupsStatisticActionType> SpecializedStatisticActionTypes { get; } = new List<GeneralGroupsStatisticActionType>()//заполняются дополнительные события аналитики
                {
                    GeneralGroupsStatisticActionType.OpenRates
                };

        public override string TemplateKey
        {
            get { return "RatesCurrenciesTemplate"; }
        }

        public override object Content
        {
            get { return _ratesViewModel; }
        }

        public override bool IsEnabled
        {
            get { return true; }
        }

        public RatesGroupViewModel(RatesViewModel ratesViewModel)
        {
            _ratesViewModel = ratesViewModel;
            // Marks the wrapped view model as displayed inside a group.
            _ratesViewModel.IsGroup = true;
        }

        protected override GroupHeaderContent GetHeaderContent()
        {
            return new GroupHeaderContent
            {
                Label = LocalizeStrings.Get("Курсы валют")
            };
        }

        protected override async Task<bool> LoadInternal(bool isMustUpdate, CancellationToken token)
        {
            await _ratesViewModel.Load(isMustUpdate, token);

            // A load that completes after cancellation is reported as unsuccessful; exceptions
            // from the rates load propagate to the caller.
            return !token.IsCancellationRequested;
        }

        public override void Clean(CleaningState state)
        {
            _ratesViewModel.Clean();
        }
    }
}
