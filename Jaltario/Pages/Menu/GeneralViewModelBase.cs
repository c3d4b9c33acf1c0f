/*
 * Maintains one flat observable list, Items, for the menu page, in which every group contributes
 * its header followed by its own items. OnInitialize chooses the start groups, reports their
 * positions and states to analytics, builds the list and subscribes to each group's item
 * collection. GroupCollectionChanged then mirrors every group-level change into Items, offset past
 * that group's header. InsertGroup, AddGroup and RemoveGroup keep Groups and Items in step. Load
 * starts every group's load and completes when all of them finish.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.GeneralGroups;
using Jaltario.ViewModels;
using Jaltario.ViewModels.Alf;
using Jaltario.ViewModels.Map;
using Jaltario.ViewModels.Profile;
using Windows.UI.Xaml;

namespace Jaltario.Pages.Menu
{
	public abstract class GeneralViewModelBase : LoadingViewModelBase, ICleanable, IAppBarMapable, IAppBarAlfable, IAppBarProfileable, IAppBarRefreshable
	{
		#region Private fields

		private readonly IGeneralGroupsManager _groupManager;
		private readonly ICapabilitiesService _capabilitiesService;

		/// <summary>
		/// Shown groups, in the same order as their headers appear in Items.
		/// </summary>
		protected List<IGeneralGroup> Groups;

		#endregion

		#region Properties

		private ObservableCollection<IGeneralListItem> _items;

		public ObservableCollection<IGeneralListItem> Items
		{
			get { return _items; }
			set
			{
				if (Equals(_items, value))
				{
					return;
				}
				_items = value;
				NotifyOfPropertyChange(() => Items);
			}
		}

		public Visibility AppBarButtonMapVisibility
		{
			// The map button is hidden in demo mode.
			get { return DemoService.IsDemo ? Visibility.Collapsed : Visibility.Visible; }
		}

		public Visibility AppBarButtonAlfVisibility
		{
			get { return Visibility.Visible; }
		}

		public Visibility AppBarButtonProfileVisibility
		{
			get { return Visibility.Visible; }
		}

		public Visibility AppBarButtonRefreshVisibility
		{
			get { return Visibility.Visible; }
		}

		#endregion

		#region Constructors

		protected GeneralViewModelBase(IGeneralGroupsManager groupManager, ICapabilitiesService capabilitiesService)
		{
			_groupManager = groupManager;
			_capabilitiesService = capabilitiesService;
			Groups = new List<IGeneralGroup>();
		}

		#endregion

		#region Overrided methods

		protected override void OnInitialize()
		{
			base.OnInitialize();

			var groups = _groupManager.GetEnabledGroups();

			Groups = GetStartGroups(groups).ToList();

			// The first event maps each group id to its index. For example, groups A then B send
			// A=0 and B=1 plus Count=2. The second event maps each id to its state.
			var startPositionEvent = AnalyticsManager.WithParam("Count", Groups.Count.ToString());
			var startStateEvent = AnalyticsManager.GetEvent();
			for (int i = 0; i < Groups.Count; i++)
			{
				var group = Groups[i];
				startPositionEvent.WithParam(group.GroupId, i.ToString());
				startStateEvent.WithParam(group.GroupId, group.State.ToString());
			}
			startPositionEvent.SendEvent("GeneralGroups StartPositions");
			startStateEvent.SendEvent("GeneralGroups StartState");

			foreach (var item in Groups)
			{
				item.ConductWith(this);
			}

			CreateStartList(Groups);

			// Subscribing only after the list is built means later changes are mirrored, while the
			// initial contents are not added twice.
			foreach (var item in Groups)
			{
				item.Items.CollectionChanged += GroupCollectionChanged;
			}

			// Passes the enabled groups that were left out of the start set, so a subclass can
			// prepare them.
			InitializeNotShowedGroups(groups.Except(Groups));
		}

		protected virtual IEnumerable<IGeneralGroup> GetStartGroups(IEnumerable<IGeneralGroup> groups)
		{
			// By default every enabled group is shown, in manager order.
			return groups;
		}

		protected virtual void InitializeNotShowedGroups(IEnumerable<IGeneralGroup> otherGroups)
		{

		}

		private void CreateStartList(List<IGeneralGroup> groups)
		{
			Items = new ObservableCollection<IGeneralListItem>();
			foreach (IGeneralGroup group in groups)
			{
				Items.Add(group.Header);
				foreach (var item in group.Items)
				{
					Items.Add(item);
				}
			}
		}

		public void InsertGroup(int position, IGeneralGroup group)
		{
			// Position may equal Count, which appends; anything larger throws.
			if (Groups.Count < position)
			{
				throw new IndexOutOfRangeException();
			}
			if (Groups.Count == position)
			{
				AddGroup(group);
				return;
			}

			// The new group goes just before the header of the group currently at this position.
			// For example, inserting C at 1 into A, B gives A's header and items, then C's header
			// and items, then B's.
			var startGroupItemIndex = Items.IndexOf(Groups[position].Header);

			Groups.Insert(position, group);
			group.ConductWith(this);
			Items.Insert(startGroupItemIndex, group.Header);
			startGroupItemIndex++;
			foreach (var item in group.Items)
			{
				Items.Insert(startGroupItemIndex, item);
				startGroupItemIndex++;
			}
			group.Items.CollectionChanged += GroupCollectionChanged;
		}

		public void AddGroup(IGeneralGroup group)
		{
			if (group == null)
			{
				throw new ArgumentNullException("group");
			}
			Groups.Add(group);
			group.ConductWith(this);
			Items.Add(group.Header);
			foreach (var item in group.Items)
			{
				Items.Add(item);
			}
			group.Items.CollectionChanged += GroupCollectionChanged;
		}

		public void RemoveGroup(IGeneralGroup group)
		{
			if (group == null)
			{
				throw new ArgumentNullException("group");
			}
			// Unsubscribing first keeps removals from being mirrored during teardown; the items
			// are then removed from Items by value.
			group.Items.CollectionChanged -= GroupCollectionChanged;

			Groups.Remove(group);
			Items.Remove(group.Header);
			foreach (var item in group.Items)
			{
				Items.Remove(item);
			}
		}

		private void GroupCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only group collections are handled, because the header lookup needs the owning
			// group.
			var collection = sender as GeneralGroupCollection;
			if (collection == null)
			{
				return;
			}
			// The absolute index just after the group's header; event indices are relative to the
			// group. For example, with the header at 4 and NewStartingIndex 2, the item goes to 7.
			var groupStartIndex = Items.IndexOf(collection.Group.Header) + 1;
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					AddItems(groupStartIndex, e);
					break;
				case NotifyCollectionChangedAction.Remove:
					RemoveItems(groupStartIndex, e);
					break;
				case NotifyCollectionChangedAction.Replace:
					ReplaceItems(groupStartIndex, e);
					break;
				case NotifyCollectionChangedAction.Move:
					MoveItems(groupStartIndex, e);
					break;
				case NotifyCollectionChangedAction.Reset:
					ResetItems(groupStartIndex, collection.Group);
					break;
			}
		}

		private void AddItems(int groupStartIndex, NotifyCollectionChangedEventArgs e)
		{
			int index = groupStartIndex + e.NewStartingIndex;
			foreach (IGeneralListItem item in e.NewItems)
			{
				Items.Insert(index, item);
				index++;
			}
		}

		private void RemoveItems(int groupStartIndex, NotifyCollectionChangedEventArgs e)
		{
			var index = groupStartIndex + e.OldStartingIndex;
			foreach (var item in e.OldItems)
			{
				// Removing at the same index works because each removal shifts the following
				// entries down.
				Items.RemoveAt(index);
			}
		}

		private void ReplaceItems(int groupStartIndex, NotifyCollectionChangedEventArgs e)
		{
			int index = groupStartIndex + e.NewStartingIndex;
			foreach (IGeneralListItem item in e.NewItems)
			{
				// Overwrites entries in place, so the list length stays the same.
				Items[index] = item;
				index++;
			}
		}

		private void MoveItems(int groupStartIndex, NotifyCollectionChangedEventArgs e)
		{
			// Converts both the old and new group-relative positions to absolute positions in
			// Items.
			int newStartIndex = groupStartIndex + e.NewStartingIndex;
			int oldStartIndex = groupStartIndex + e.OldStartingIndex;
			foreach (IGeneralListItem item in e.NewItems)
			{
				Items.Move(oldStartIndex, newStartIndex);
			}
		}

		private void ResetItems(int groupStartIndex, IGeneralGroup group)
		{
			// Drops the run of entries owned by this group after its header, stopping at the first
			// entry of another group or at the end of the list. It then reinserts the group's
			// current items.
			while (Items.Count > groupStartIndex && Items[groupStartIndex].Group == group)
			{
				Items.RemoveAt(groupStartIndex);
			}

			var index = groupStartIndex;
			foreach (var item in group.Items)
			{
				Items.Insert(index, item);
				index++;
			}
		}

		public void SelectItem(IGeneralListItem item)
		{
			if (item != null)
			{
				// The owning group handles selection; a null item is ignored.
				item.Group.SelectItem(item);
			}
		}

		public override Task Load(bool isMustUpdate = false, CancellationToken token = new CancellationToken())
		{
			var tasks = new List<Task>();
			foreach (IGeneralGroup group in this.Groups)
			{
				var task = group.Load(isMustUpdate, token);
				// Groups that return no task are skipped, so WhenAll waits only on real loads.
				if (task != null)
					tasks.Add(task);
			}
			return Task.WhenAll(tasks);
		}
		#endregion

		#region Public methods

		public async void AppBarButtonMapClick()
		{
			// The GPS access check finishes before navigating to the map.
			await _capabilitiesService.CheckGpsAccess();
			NavigationService.NavigateToViewModel<MapViewModel>(null, MapViewModelNavigationType.Base.ToString());
		}

		public async void AppBarButtonAlfClick()
		{
			NavigationService.NavigateToViewModel<DashboardViewModel>();
		}

		public async void AppBarButtonProfileClick()
		{
			AnalyticsManager.SendEvent("Profile Click");
			NavigationService.NavigateToViewModel<ProfileViewModel>();
		}

		public async void AppBarButtonRefreshClick()
		{
			AnalyticsManager.SendEvent("Main Refresh Click");
			// Forces every group to update instead of using already loaded data.
			await Load(true);
		}

		public virtual void Clean(CleaningState state)
		{
			// Forwards the cleaning state to each group.
			Groups.Apply(x => x.Clean(state));
		}
		#endregion
	}
}
