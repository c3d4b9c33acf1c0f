/*
 * Base for collapsible groups in the main menu list. Initialize must run first: it builds the
 * header content and then sets the priority and the start state. The State setter writes into that
 * header, and SetIsLoading also writes into it. Group state, the empty flag and the priority value
 * are read from and written to the group settings store. Each state change saves the new state,
 * calls the OnStateChanged hook and starts a Load. The sealed Load skips hidden groups and
 * otherwise calls the subclass's LoadIgnoreState. Header and item clicks go to SelectItem, which
 * records statistics and then handles the header toggle or the subclass's item selection.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common.Configuration;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.GeneralGroups;
using Jaltario.ViewModels;

namespace Jaltario.Pages.Menu
{
    public abstract class GeneralGroupBase : LoadingViewModelBase, IPersonalizedGroup
    {
        protected readonly IUserSettings _userSettings;
        protected readonly IAppConfigurations _appConfigurations;
        protected readonly IGeneralGroupsSettings _generalGroupSettings;
        protected readonly IGeneralGroupsStatisticsManager _generalGroupsStatisticsManager;

        private bool _isEmpty;
        private GroupState _state;
        private IGeneralListItem _header;
        private GroupHeaderContent _headerContent;
        private double _priorityValue;
        private bool _priorityUpdated;

        public abstract bool IsEnabled { get; }

        public event EventHandler IsEmptyChanged;

        public string GroupId { get; }
        public GeneralGroupCollection Items { get; }

        protected virtual bool SaveGroupState { get; } = true;
        protected virtual GroupState DefaultGroupState { get; } = GroupState.FullExpanded;

        /// <summary>
        /// Emptiness is stored in the group settings with false as the default, not held only in
        /// memory.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // The getter always rereads the stored value and overwrites the cache, so the
                // setter compares against the stored value.
                _isEmpty = _generalGroupSettings.GetGroupIsEmpty(this, false);
                return _isEmpty;
            }
            set
            {
                if (IsEmpty == value) return;

                // The new value is saved first. IsEmptyChanged is then raised before the cache is
                // updated and the property change is announced.
                _generalGroupSettings.SetGroupIsEmpty(this, value);
                if (_isEmpty != value)
                {
                    IsEmptyChanged?.Invoke(this, null);
                    _isEmpty = value;
                    NotifyOfPropertyChange();
                }
            }
        }

        #region Life cycle

        protected GeneralGroupBase()
        {
            // GroupId is the runtime class name, so each subclass gets its own id, but two
            // instances of the same class share one.
            Items = new GeneralGroupCollection(this);
            GroupId = GetType().Name;
            _userSettings = IoC.Get<IUserSettings>();
            _appConfigurations = IoC.Get<IAppConfigurations>();
            _generalGroupSettings = IoC.Get<IGeneralGroupsSettings>();
            _generalGroupsStatisticsManager = IoC.Get<IGeneralGroupsStatisticsManager>();
        }

        /// <summary>
        /// CreateHeader has to come first: the State setter and SetIsLoading both write into
        /// _headerContent, and they would fail on a null header before it exists.
        /// </summary>
        public virtual void Initialize()
        {
            CreateHeader();

            PriorityValue = GetPriorityValue();
            State = GetStartState();
        }
        #endregion

        protected override void SetIsLoading(bool value)
        {
            // The header's loading indicator is kept in step with the group's loading flag.
            _headerContent.IsGroupLoading = value;
            base.SetIsLoading(value);
        }

        #region Selecting

        public void SelectItem(IGeneralListItem item)
        {
            // Header clicks toggle the group. Content clicks record an ItemSelect statistic and
            // then pass the wrapped content, not the list item, to the subclass. Other item types,
            // such as footers, are ignored.
            switch (item.Type)
            {
                case GeneralListItemType.Header:
                    HeaderClick();
                    break;
                case GeneralListItemType.Content:
                    _generalGroupsStatisticsManager.SaveAction(GeneralGroupsStatisticActionType.ItemSelect, this);
                    SelectItemInternal(item.Content);
                    break;
            }
        }

        protected abstract void SelectItemInternal(object item);

        /// <summary>
        /// Hide switches to FullExpanded; both ShortExpanded and FullExpanded switch to Hide. The
        /// analytics event name carries the new state, because State is read after the assignment.
        /// </summary>
        public virtual void HeaderClick()
        {
            if (State == GroupState.Hide)
            {
                _generalGroupsStatisticsManager.SaveAction(GeneralGroupsStatisticActionType.HeaderExpand, this);
                State = GroupState.FullExpanded;
            }
            else
            {
                _generalGroupsStatisticsManager.SaveAction(GeneralGroupsStatisticActionType.HeaderCollapse, this);
                State = GroupState.Hide;
            }
            AnalyticsManager
                .WithParam("Group", GroupId)
                .SendEvent("GeneralGroup StateChangedTo " + State);
        }
        #endregion

        #region Groups state

        public GroupState State
        {
            get
            {
                return _state;
            }
            set
            {
                // Assigning the current state does nothing, so nothing is saved, no hook runs and
                // no load starts.
                if (_state == value) return;

                var oldValue = _state;
                _state = value;
                NotifyOfPropertyChange(() => State);
                _headerContent.State = _state;
                SaveState(_state);
                OnStateChanged(oldValue, _state);

                // The reload runs after the hook. When the new state is Hide, Load returns without
                // loading, so collapsing never starts a fetch.
                var unusedTask = Load();
            }
        }
        protected abstract void OnStateChanged(GroupState oldValue, GroupState newValue);

        /// <summary>
        /// When saving is off, the default state is used. A saved Hide is kept. Any other saved
        /// state is replaced: ShortExpanded when both this class and the app configuration allow
        /// it, otherwise FullExpanded. Example: saved FullExpanded with short state enabled in both
        /// places gives ShortExpanded.
        /// </summary>
        private GroupState GetStartState()
        {
            if (!SaveGroupState) return DefaultGroupState;
            GroupState state = _generalGroupSettings.GetGroupState(this, DefaultGroupState);
            if (state == GroupState.Hide) return state;
            state = (IsShortStateEnabled && _appConfigurations.IsShortStateEnabled) ? GroupState.ShortExpanded : GroupState.FullExpanded;
            return state;
        }

        private void SaveState(GroupState state)
        {
            if (SaveGroupState)
            {
                _generalGroupSettings.SetGroupState(this, state);
            }
        }

        #endregion

        #region Group header

        public IGeneralListItem Header
        {
            get { return _header; }
            private set
            {
                if (Equals(_header, value)) return;
                _header = value;
                NotifyOfPropertyChange();
            }
        }

        private void CreateHeader()
        {
            _headerContent = GetHeaderContent();
            // At this point State still holds the field's default value; the State assignment in
            // Initialize updates the header afterwards.
            _headerContent.State = State;
            // A subclass may set its own header group id; only a null or empty one is replaced
            // with GroupId.
            if (String.IsNullOrEmpty(_headerContent.GroupId))
            {
                _headerContent.GroupId = GroupId;
            }
            Header = new GeneralGroupHeader
            {
                Group = this, Content = _headerContent, TemplateKey = GetHeaderTemplateKey()
            };
        }

        protected abstract GroupHeaderContent GetHeaderContent();
        protected virtual string GetHeaderTemplateKey()
        {
            return "GroupHeaderTemplate";
        }

        #endregion

        #region States

        protected virtual bool IsShortStateEnabled => true;
        protected virtual int ShortStateListSize => 1;
        #endregion

        #region Priority

        public double PriorityValue
        {
            get { return _priorityValue; }
            private set
            {
                if (_priorityValue == value) return;
                _priorityValue = value;
                NotifyOfPropertyChange();
            }
        }

        protected virtual bool UseDefaultPriorityValue { get; }
        protected virtual double DefaultPriorityValue { get; }

        #endregion

        public virtual List<IStatisticItem> GetStatisticItems()
        {
            return null;
        }
        public virtual List<GeneralGroupsStatisticActionType> SpecializedStatisticActionTypes { get; }

        /// <summary>
        /// The stored priority is used only when the group does not force its default and group
        /// sorting is enabled in the configuration. The default is also the fallback when nothing
        /// is stored.
        /// </summary>
        private double GetPriorityValue()
        {
            if (UseDefaultPriorityValue || !_appConfigurations.GroupsSortEnabled) return DefaultPriorityValue;
            return _generalGroupSettings.GetPriorityValue(this, DefaultPriorityValue);
        }

        /// <summary>
        /// The flag is set before the calculation, so the priority is saved at most once per
        /// instance. PriorityValue itself is not changed here; in this class only Initialize reads
        /// the saved value.
        /// </summary>
        protected void UpdateSavedPriorityValue()
        {
            if (_priorityUpdated) return;
            _priorityUpdated = true;

            double priorityValue = _generalGroupsStatisticsManager.CalculateGroupPriority(this);
            _generalGroupSettings.SetPriorityValue(this, priorityValue);
        }

        public abstract Task<bool> LoadIgnoreState(bool isMustUpdate = false, CancellationToken token = default(CancellationToken));

        #region Prohibit child class methods

        /// <summary>
        /// Subclasses load through LoadIgnoreState. This sealed wrapper returns a null task for a
        /// hidden group instead of loading.
        /// </summary>
        public sealed override Task Load(bool isMustUpdate = false, CancellationToken token = default(CancellationToken))
        {
            if (State == GroupState.Hide) return null;
            return LoadIgnoreState(isMustUpdate, token);
        }

        /// <summary>
        /// The sealed pass-through overrides stop subclasses from overriding these lifecycle and
        /// view methods.
        /// </summary>
        protected sealed override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
        }

        public sealed override object GetView(object context = null)
        {
            return base.GetView(context);
        }

        protected sealed override void OnInitialize()
        {
            base.OnInitialize();
        }

        #endregion

        public abstract void Clean(CleaningState state);
    }
}
