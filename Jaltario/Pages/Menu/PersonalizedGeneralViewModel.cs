/*
 * Extends the general groups view model so that, when the app configuration enables hiding empty
 * groups, empty groups are left out of the start list. Hidden personalized groups are kept in
 * HideGroups and watched through IsEmptyChanged. On activation, CheckHideGroups asks each hidden
 * group to load. A group that then reports it is no longer empty is unsubscribed, removed from
 * HideGroups and inserted into Groups by priority. Start groups are sorted by PriorityValue,
 * highest first, whether or not hiding is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.GeneralGroups;
using Jaltario.ViewModels;

namespace Jaltario.Pages.Menu
{
    public class PersonalizedGeneralViewModel : GeneralViewModelBase
    {
        private readonly IAppConfigurations _appConfigurations;

        /// <summary>
        /// This list stays empty unless hiding empty groups is enabled.
        /// </summary>
        protected List<IPersonalizedGroup> HideGroups;

        public PersonalizedGeneralViewModel(IGeneralGroupsManager groupManager, ICapabilitiesService capabilitiesService, IAppConfigurations appConfigurations)
            : base(groupManager, capabilitiesService)
        {
            _appConfigurations = appConfigurations;
            HideGroups = new List<IPersonalizedGroup>();
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            CheckHideGroups();
        }

        protected override IEnumerable<IGeneralGroup> GetStartGroups(IEnumerable<IGeneralGroup> groups)
        {
            var enumerable = groups;

            if (_appConfigurations.HideEmptyGroupEnabled)
            {
                enumerable = enumerable.Where(x => !x.IsEmpty);
            }

            enumerable = enumerable.OrderByDescending(x => x.PriorityValue);

            return enumerable;
        }

        protected override void InitializeNotShowedGroups(IEnumerable<IGeneralGroup> otherGroups)
        {
            if (!_appConfigurations.HideEmptyGroupEnabled)
            {
                return;
            }

            // Only personalized groups are kept, so other groups passed in here are never watched
            // or shown later.
            HideGroups = otherGroups.OfType<IPersonalizedGroup>().ToList();
            foreach (var group in HideGroups)
            {
                group.IsEmptyChanged += GroupChangeIsEmpty;
            }
        }

        protected void CheckHideGroups()
        {
            if (!_appConfigurations.HideEmptyGroupEnabled)
            {
                return;
            }
            // The handler removes groups from HideGroups when they become non-empty, so the loop
            // runs over a copy in case loading raises that event during iteration.
            var copy = new List<IPersonalizedGroup>(HideGroups);
            // A default CancellationToken can never be cancelled, so these loads run to
            // completion.
            copy.Apply(x => x.LoadIgnoreState(false, new CancellationToken()));
        }

        private void GroupChangeIsEmpty(object sender, EventArgs e)
        {
            var group = sender as IPersonalizedGroup;
            if (group != null && !group.IsEmpty)
            {
                ShowHidedGroup(group);
            }
        }

        private void ShowHidedGroup(IPersonalizedGroup group)
        {
            HideGroups.Remove(group);
            group.IsEmptyChanged -= GroupChangeIsEmpty;

            // The group is inserted before the first group with a strictly lower priority. With
            // priorities 10, 5 and 1 and a new group of 6, the index is 1, so it lands before 5.
            // Groups of equal priority stay ahead of it.
            var index = Groups.FindIndex(g => g.PriorityValue < group.PriorityValue);//позиция куда лучше вставить группу
            if (index == -1)
            {
                // No group has a lower priority, so the new group goes at the end.
                AddGroup(@group);
            }
            else
            {
                InsertGroup(index, group);
            }

            AnalyticsManager.WithParam("Group", group.GroupId).SendEvent("GeneralGroups ShowHided");
        }

        public override void Clean(CleaningState state)
        {
            base.Clean(state);

            // Hidden groups are cleaned at every cleaning level, since the base class does not
            // hold them.
            HideGroups?.Apply(x => x.Clean(state));

            // Below CleaningState.All the subscriptions are kept, so a hidden group can still
            // reappear after a partial clean.
            if (state < CleaningState.All)
            {
                return;
            }

            foreach (var group in HideGroups)
            {
                group.IsEmptyChanged -= GroupChangeIsEmpty;
            }
        }
    }
}
