/*
 * Extends a ListView with live text filtering. The items source is either a plain collection of
 * IScannableModel items or a CollectionViewSource whose source holds groups of them; it is copied
 * into a list of lowercase search keys, and a plain collection that raises change notifications is
 * observed. Each change of SearchText or of the data starts a delayed pass. Empty text binds the
 * original source; otherwise matching items are merged into a separate flat observable list, which
 * is bound instead. Each pass that is not overtaken by newer text ends by updating
 * VisibleItemsCount and raising ItemsSourceUpdated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;

namespace Jaltario.Components.Controls
{
    public class LiveSearchListView : ListView
    {
	    public event EventHandler<ListViewItemsSourceUpdatedEventArgs> ItemsSourceUpdated;

		#region override

		#region ItemsSource

		/// <summary>
		/// Hides the base ItemsSource; the base property is assigned only by SetNormalState and
		/// SetSearchState, with either the original data or the filtered list.
		/// </summary>
		public static readonly DependencyProperty LiveItemsSourceProperty =
			DependencyProperty.Register("ItemsSource", typeof(object), typeof(LiveSearchListView), new PropertyMetadata(null, OnItemsSourceChanged));

	    public new object ItemsSource
	    {
			get { return GetValue(LiveItemsSourceProperty); }
			set { SetValue(LiveItemsSourceProperty, value); }
	    }

	    private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
	    {
		    // A CollectionViewSource is treated as grouped data; anything else is read as
		    // IScannableModel items, and a value of any other type becomes null and leaves both
		    // lists empty.
		    var cvs = eventArgs.NewValue as CollectionViewSource;
		    if (cvs != null)
		    {
			    ((LiveSearchListView)d).OnItemsSourceChanged(cvs);
		    }
		    else
		    {
			    ((LiveSearchListView)d).OnItemsSourceChanged(eventArgs.NewValue as IEnumerable<IScannableModel>);
		    }
	    }

		private void OnItemsSourceChanged(IEnumerable<IScannableModel> newValue)
		{
			// Detaches from the previously observed collection before attaching to this one; a
			// source without change notifications only detaches.
			ObserveCollection(newValue as INotifyCollectionChanged);
			// None makes the next SetNormalState or SetSearchState rebind the base ItemsSource
			// even if it would pick the same state as before.
			_state = ListViewState.None;
			_originalList = new List<LiveSearchContainer>();
			_displayedSearchList = new ObservableCollection<IScannableModel>();
			if (newValue != null)
			{
				foreach (var item in newValue)
				{
					_originalList.Add(new LiveSearchContainer(item));
					_displayedSearchList.Add(item);
				}
			}
			SetDataToShow();
		}

		private void OnItemsSourceChanged(CollectionViewSource newValue)
		{
			// Grouped sources are not observed, so later changes inside the groups are not picked
			// up.
			ObserveCollection(null);
			_state = ListViewState.None;
			_originalList = new List<LiveSearchContainer>();
			_displayedSearchList = new ObservableCollection<IScannableModel>();

			var enumerable = newValue.Source as IEnumerable;
			if (enumerable != null)
			{
				foreach (var item in enumerable)
				{
					// Each top-level element is taken as a group and its items are flattened in
					// order; elements that are not IScannableModel sequences are skipped.
					var collection = item as IEnumerable<IScannableModel>;
					if (collection != null)
					{
						foreach (var scannableItem in collection)
						{
							_originalList.Add(new LiveSearchContainer(scannableItem));
							_displayedSearchList.Add(scannableItem);
						}
					}
				}
			}
			SetDataToShow();
		}

		#region observe collection

		private INotifyCollectionChanged _lastObservableCollection;

		private void ObserveCollection(INotifyCollectionChanged collection)
		{
			if (_lastObservableCollection != null)
			{
				_lastObservableCollection.CollectionChanged -= CollectionChanged;
				_lastObservableCollection = null;
			}
			if (collection != null)
			{
	            collection.CollectionChanged += CollectionChanged;
				_lastObservableCollection = collection;
			}
		}

		/// <summary>
		/// Add is applied to the search keys directly; every other action rebuilds everything from
		/// the current ItemsSource, which schedules a pass of its own before the one below.
		/// </summary>
		private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					AddItems(e.NewStartingIndex, e.NewItems);
					break;
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Replace:
				case NotifyCollectionChangedAction.Reset:
				case NotifyCollectionChangedAction.Move:
					OnItemsSourceChanged(ItemsSource as IEnumerable<IScannableModel>);
					break;
			}
			SetDataToShow();
		}

		/// <summary>
		/// Only the key list changes here; the displayed list catches up on the next merge. The
		/// insert position advances only for IScannableModel items, so skipped entries leave no
		/// gaps.
		/// </summary>
		private void AddItems(int startAddIndex, IList list)
		{
			if (list == null) return;

			foreach (var item in list)
			{
				var scannableModel = item as IScannableModel;
				if (scannableModel != null)
				{
					_originalList.Insert(startAddIndex, new LiveSearchContainer(scannableModel));
					startAddIndex++;
				}
			}
		}

		#endregion

		#endregion

		#endregion

		#region public properties

		public static readonly DependencyProperty SearchTextProperty =
		DependencyProperty.Register("SearchText", typeof(string), typeof(LiveSearchListView), new PropertyMetadata(null, OnSearchTextChanged));

		public string SearchText
		{
			get { return (string)GetValue(SearchTextProperty); }
			set { SetValue(SearchTextProperty, value); }
		}

		private static void OnSearchTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
		{
			((LiveSearchListView)d).SetDataToShow();
		}

		public static readonly DependencyProperty VisibleItemsCountProperty =
			DependencyProperty.Register("VisibleItemsCount", typeof(int), typeof(LiveSearchListView), new PropertyMetadata(0));

	    public int VisibleItemsCount
	    {
			get { return (int)GetValue(VisibleItemsCountProperty); }
			private set { SetValue(VisibleItemsCountProperty, value); }
	    }

		#endregion

		#region work with lists

		/// <summary>
		/// Pairs an item with its lowercase search text, computed once here, so a later change to
		/// the item's value is not seen until the list is rebuilt.
		/// </summary>
		private class LiveSearchContainer
		{
			public IScannableModel Source { get; }
			public string ScannableValue { get; }

			public LiveSearchContainer(IScannableModel source)
			{
				Source = source;
				ScannableValue = source.GetScannableValue().ToLower();
			}
		}

		/// <summary>
		/// Milliseconds to wait after a change before filtering.
		/// </summary>
		private const int SearchDelay = 250;

	    private IList<LiveSearchContainer> _originalList = new List<LiveSearchContainer>();
	    private IList<IScannableModel> _displayedSearchList = new List<IScannableModel>();
	    private ListViewState _state;

		/// <summary>
		/// Debounces: the lowercased text is captured, and after the delay the pass goes on only if
		/// SearchText is unchanged, so typing "a" then "b" quickly lets only the pass started after
		/// "b" filter. Null or empty text shows the original data.
		/// </summary>
		private async void SetDataToShow()
		{
			var searchString = SearchText?.ToLower();

			await Task.Delay(SearchDelay);

			var checkedString = SearchText?.ToLower();
			if (searchString != checkedString)
				return;

			if (string.IsNullOrEmpty(checkedString))
			{
				SetNormalState();
			}
			else
			{
				var visibleList = GetVisibleList(checkedString);
				// With no matches the displayed list is emptied but stays bound, so the view shows
				// no rows.
				if (visibleList.Count == 0)
				{
					_displayedSearchList.Clear();
					SetSearchState();
				}
				else
				{
					MergeToDisplayedList(visibleList);
					SetSearchState();
				}
			}
		}

		/// <summary>
		/// Case-insensitive substring match, since both sides are lowercased; the result keeps
		/// source order.
		/// </summary>
		private List<IScannableModel> GetVisibleList(string searchText)
		{
			var visibleList = new List<IScannableModel>();
			foreach (var scannableContainer in _originalList)
			{
				if (scannableContainer.ScannableValue.Contains(searchText))
				{
					visibleList.Add(scannableContainer.Source);
				}
			}
			return visibleList;
		}

		/// <summary>
		/// Edits _displayedSearchList in place until it equals visibleList, so the bound collection
		/// reports single removals and inserts rather than a replacement. Both lists are in source
		/// order, so one forward pass works: shown [A,B,C] filtered to [A,C] matches A (index 1),
		/// removes B at index 1, matches C (index 2), and nothing is left to trim.
		/// </summary>
		private void MergeToDisplayedList(List<IScannableModel> visibleList)
		{
			var index = 0;
			foreach (var visibleItem in visibleList)
			{
				var wasItemFound = false;
				for (; index < _displayedSearchList.Count; index++)
				{
					// A shown item that differs is dropped, and index-- cancels the loop increment
					// so the item that moved into this position is checked next. If visibleItem is
					// not shown at all, this removes every remaining item and visibleItem is
					// inserted at the end.
					if (!visibleItem.Equals(_displayedSearchList[index]))
					{
						_displayedSearchList.RemoveAt(index);
						index--;
					}
					else
					{
						// The break skips the loop increment, so this steps past the matched item.
						index++;
						wasItemFound = true;
						break;
					}
				}
				if (!wasItemFound)
				{
					_displayedSearchList.Insert(index, visibleItem);
					index++;
				}
			}

			// Removes shown items left after the last match.
			while (index < _displayedSearchList.Count)
			{
				_displayedSearchList.RemoveAt(index);
			}
		}

		#endregion

		private void SetNormalState()
		{
			// Rebinds only on a state change, so repeated passes with empty text keep the current
			// binding; a CollectionViewSource is bound through its View so grouping is kept.
			if (_state != ListViewState.Normal)
			{
				var cvs = ItemsSource as CollectionViewSource;
				base.ItemsSource = cvs != null ? cvs.View : ItemsSource;
				_state = ListViewState.Normal;
			}
			OnItemsSourceUpdated();
		}

		private void SetSearchState()
		{
			if (_state != ListViewState.Search)
			{
				// Search results are always the flat list, so groups are not shown while
				// filtering.
				base.ItemsSource = _displayedSearchList;
				_state = ListViewState.Search;
			}
			OnItemsSourceUpdated();
		}

		private void OnItemsSourceUpdated()
		{
			var handler = ItemsSourceUpdated;
			// Counts the base control's items, so it reflects whichever list is bound; null Items
			// gives 0.
			VisibleItemsCount = Items?.Count ?? 0;
			handler?.Invoke(this, new ListViewItemsSourceUpdatedEventArgs(base.ItemsSource, VisibleItemsCount));
		}

		private enum ListViewState
		{
			None,
			Normal,
			Search
		}
    }
}
