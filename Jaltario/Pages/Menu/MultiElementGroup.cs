/*
 * Keeps a group's items in a backing list sorted by priority and shows part of it in the visible
 * Items collection, depending on State. When collapsed on the page, nothing is shown. When
 * collapsed on the panel, the first ShortStateListSize entries are shown, plus a show-more button
 * counting the rest. When expanded, every entry is shown, followed by the footer. Initialize must
 * run after construction so the placeholder and button exist. Loads are serialized: the subclass's
 * LoadInternal fills the list through Add or ReplaceAllItems, then the base updates emptiness and
 * priority and adds the placeholder and button if they are needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro.Portable;
using Jaltario.Api.DataContracts;
using Jaltario.Api.DataContracts.Payments;
using Jaltario.Api.Requests;
using Jaltario.Common.Models;
using Jaltario.Core.Api;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.GeneralGroups;
using Jaltario.GeneralGroups.Api;
using Jaltario.GeneralGroups.Statistic.Api;

namespace Jaltario.Pages.Menu
{
    public abstract class MultiElementGroup : GeneralGroupBase
    {
        /// <summary>
        /// A single slot, so only one LoadIgnoreState body runs at a time; it is released in
        /// finally even when LoadInternal throws.
        /// </summary>
        private readonly SemaphoreSlim _syncLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Sorted by PriorityValue, highest first; Items mirrors a prefix of it or all of it,
        /// depending on State.
        /// </summary>
        protected readonly List<MultiGroupItem> _innerList;
        /// <summary>
        /// Stays null when GetEmptyItemContent returns null, which disables the placeholder.
        /// </summary>
        private MultiGroupItem _emptyItem;
        private IGeneralListItem _footer;
        private IGeneralListItem _showMoreButton;
        /// <summary>
        /// Its Count is the number of entries hidden beyond the short list while collapsed on the
        /// panel.
        /// </summary>
        private ShowMoreButtonContent _showMoreButtonContent;

        protected MultiElementGroup()
        {
            _innerList = new List<MultiGroupItem>();
        }

        /// <summary>
        /// Implementations fill the group through Add or ReplaceAllItems and return true on
        /// success.
        /// </summary>
        protected abstract Task<bool> LoadInternal(bool isMustUpdate, CancellationToken token);

        public abstract string GetTemplateKey(object item);

        /// <summary>
        ///     Стандартная инициализация.
        ///     После создания экземпляра нужно вызвать этот метод
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            CreateEmptyItem();
            CreateShowMoreButton();
        }

        /// <summary>
        ///     Загружает данные в группу независимо от состояния.
        ///     Реализация должна вернуть true, если загрузка данных прошла успешно.
        /// </summary>
        public sealed async override Task<bool> LoadIgnoreState(bool isMustUpdate = false,
            CancellationToken token = new CancellationToken())
        {
            if (IsLoading)
            {
                // Returns at once, without queuing on the semaphore, when the base reports a load
                // already running.
                return false;
            }

            // после отмены задачи, ожидающие выполнения в ожидании в executionLock, продолжат работу и длядят дальше,
            // поэтому проверим cancellationToken
            await _syncLock.WaitAsync();
            try
            {
                var result = await LoadInternal(isMustUpdate, token);
                // After a cancelled load, the result is discarded and emptiness, priority,
                // placeholder and button are all left untouched.
                if (token.IsCancellationRequested)
                {
                    return false;
                }
                // Emptiness and saved priority change only on success, but the placeholder and
                // button are still tried after a failed load.
                if (result)
                {
                    SetupGroupIsEmpty();
                    UpdateSavedPriorityValue();
                }
                TryAddEmptyItem();
                TryAddShowMore();
                return result;
            }
            finally
            {
                _syncLock.Release();
            }
        }

        /// <summary>
        /// The two checks are independent; any other content is ignored here.
        /// </summary>
        protected override void SelectItemInternal(object item)
        {
            if (item is EmptyItemContent)
            {
                AnalyticsManager.WithParam("Group", GroupId).SendEvent("GeneralGroup EmptyItemClick");
                EmptyItemAction();
            }
            if (item is ShowMoreButtonContent)
            {
                AnalyticsManager.WithParam("Group", GroupId).SendEvent("GeneralGroup ShowMore Click");
                ShowMoreAction();
            }
        }

        /// <summary>
        /// The placeholder goes into the backing list itself, so later Add calls sort real items
        /// ahead of it, and SetupGroupIsEmpty has to skip it.
        /// </summary>
        private void TryAddEmptyItem()
        {
            if (_emptyItem == null) return;
            if (_innerList.Count > 0) return;

            Add(_emptyItem);
        }

        /// <summary>
        /// A null list leaves the group unchanged. Otherwise, the old entries, the button and its
        /// count leave Items, and each new item is re-added through Add, so order and the visible
        /// subset are rebuilt. The button itself is restored by TryAddShowMore after the load.
        /// </summary>
        protected void ReplaceAllItems(IEnumerable<object> list)
        {
            if (list == null)
            {
                return;
            }

            foreach (var item in _innerList)
            {
                Items.Remove(item);
            }
            if (State == GroupState.CollapsedOnPanel)
            {
                _showMoreButtonContent.Count = 0;
                Items.Remove(_showMoreButton);
            }
            _innerList.Clear();
            foreach (var item in list)
            {
                Add(item);
            }
        }

        /// <summary>
        /// When ProductsSortEnabled is off, PriorityValue keeps its default, so items of equal
        /// priority simply append in arrival order.
        /// </summary>
        protected void Add(object item)
        {
            var listItem = new MultiGroupItem
            {
                Content = item,
                Group = this,
                TemplateKey = GetTemplateKey(item)
            };
            if (_appConfigurations.ProductsSortEnabled)
            {
                listItem.PriorityValue = _generalGroupsStatisticsManager.CalculateItemPriority(item as IStatisticItem);
            }
            Add(listItem);
        }

        private void Add(MultiGroupItem listItem)
        {
            // Finds the first entry of strictly lower priority, so an equal priority goes after
            // its peers. For example, with priorities [5,3,1], a new 3 lands at index 2, before
            // the 1; a new 0 finds nothing and is appended.
            var index = _innerList.FindIndex(x => x.PriorityValue < listItem.PriorityValue);
            if (index == -1)
            {
                index = _innerList.Count;
            }
            _innerList.Insert(index, listItem);

            // Only the backing list changes here; OnStateChanged fills Items when the state later
            // changes.
            if (State == GroupState.CollapsedOnPage)
            {
                return;
            }

            // Once the short list is full, an item ranked inside it is inserted at its index and
            // pushes the last shown entry out; the rest are only counted on the show more button.
            if (State == GroupState.CollapsedOnPanel && Items.Count == ShortStateListSize)
            {
                // For example, with ShortStateListSize 3 and Items [a,b,c], a new item at index 1
                // gives [a,new,b,c], and RemoveAt(3) drops c. At index 5, only the count grows.
                if (index < ShortStateListSize)
                {
                    Items.Insert(index, listItem);
                    Items.RemoveAt(ShortStateListSize);
                }
                ++_showMoreButtonContent.Count;
                return;
            }
            // Expanded, or a short list that is not yet full: Items mirrors the prefix of the
            // backing list, so the same index fits, and the footer stays last.
            Items.Insert(index, listItem);
        }

        /// <summary>
        /// PriorityValue is Double.MinValue so that every real item sorts ahead of the placeholder.
        /// </summary>
        private void CreateEmptyItem()
        {
            var content = GetEmptyItemContent();
            if (content == null)
            {
                return;
            }

            _emptyItem = new MultiGroupItem
            {
                Content = content,
                Group = this,
                TemplateKey = GetEmptyItemTemplateKey(),
                PriorityValue = Double.MinValue
            };
        }

        /// <summary>
        /// Subclasses return content to enable the placeholder; null means none.
        /// </summary>
        protected virtual EmptyItemContent GetEmptyItemContent()
        {
            return null;
        }

        protected virtual string GetEmptyItemTemplateKey()
        {
            return "EmptyGroupItem";
        }

        protected virtual void EmptyItemAction()
        {
        }

        /// <summary>
        /// Raises change notification only when the reference actually changes; it can only be set
        /// from inside the group.
        /// </summary>
        public IGeneralListItem Footer
        {
            get { return _footer; }
            private set
            {
                if (Equals(_footer, value))
                {
                    return;
                }
                _footer = value;
                NotifyOfPropertyChange(() => Footer);
            }
        }

        /// <summary>
        /// The old footer always leaves Items, but the new one is shown only when Expanded;
        /// otherwise OnStateChanged appends it on expansion.
        /// </summary>
        protected void SetFooter(IGeneralListItem footer)
        {
            if (Footer == footer)
            {
                return;
            }
            if (Footer != null)
            {
                Items.Remove(Footer);
            }

            Footer = footer;
            if (Footer != null && State == GroupState.Expanded)
            {
                Items.Add(footer);
            }
        }

        /// <summary>
        /// Created once and reused; Add and ReplaceAllItems adjust its Count in place.
        /// </summary>
        private void CreateShowMoreButton()
        {
            _showMoreButtonContent = new ShowMoreButtonContent();
            _showMoreButton = new MultiGroupItem
            {
                Content = _showMoreButtonContent,
                Group = this,
                TemplateKey = "ShowMoreButtonTemplate"
            };
        }

        private void TryAddShowMore()
        {
            if (State != GroupState.CollapsedOnPanel)
            {
                return;
            }

            // Needs the panel-collapsed state, no button already shown, and more entries than
            // ShortStateListSize.
            if (Items.Contains(_showMoreButton) || _innerList.Count <= ShortStateListSize)
            {
                return;
            }

            Items.Add(_showMoreButton);
        }

        /// <summary>
        /// Records a view for each entry that was hidden, meaning those past the short list, when
        /// the user expands the group.
        /// </summary>
        private void ShowMoreAction()
        {
            State = GroupState.Expanded;
            foreach (var item in _innerList.Skip(ShortStateListSize))
            {
                _generalGroupsStatisticsManager.SaveAction(GeneralGroupsStatisticActionType.ItemViewOnPage, item.Content as IStatisticItem);
            }
        }

        #region IGenericCommonListStatistic
        public override List<IStatisticItem> GetStatisticItems()
        {
            // Only contents implementing IStatisticItem are returned, in priority order.
            return _innerList.Select(x => x.Content).OfType<IStatisticItem>().ToList();
        }
        #endregion

        protected override void OnStateChanged(GroupState oldValue, GroupState newValue)
        {
            switch (newValue)
            {
                case GroupState.Expanded:
                    // Coming from the panel, the short prefix is already in Items, so only the
                    // button is swapped for the remaining entries.
                    if (oldValue == GroupState.CollapsedOnPanel)
                    {
                        Items.Remove(_showMoreButton);
                        Items.AddRange(_innerList.Skip(ShortStateListSize));
                    }
                    else
                    {
                        Items.AddRange(_innerList);
                    }
                    if (Footer != null)
                    {
                        Items.Add(Footer);
                    }
                    break;
                case GroupState.CollapsedOnPanel:
                    Items.AddRange(_innerList.Take(ShortStateListSize));
                    TryAddShowMore();
                    break;
                case GroupState.CollapsedOnPage:
                    // The backing list is kept, so a later state change can rebuild Items from it.
                    Items.Clear();
                    break;
            }
        }
        
        #region Private methods

        private void SetupGroupIsEmpty()
        {
            // The placeholder is excluded because TryAddEmptyItem stores it in the backing list.
            IsEmpty = _innerList.Where(x => !x.Equals(_emptyItem)).IsEmpty();
        }
        #endregion

        /// <summary>
        /// The state argument is not used; the backing list, the footer and the visible items are
        /// all emptied.
        /// </summary>
        public override void Clean(CleaningState state)
        {
            _innerList.Clear();
            Footer = null;
            Items.Clear();
        }

        /// <summary>
        /// Bindable text for the placeholder; each setter notifies only when the value changes.
        /// </summary>
        protected class EmptyItemContent : ModelBase
        {
            private string _imageUrl;
            public string ImageUrl
            {
                get { return _imageUrl; }
                set
                {
                    if (string.Equals(_imageUrl, value))
                    {
                        return;
                    }
                    _imageUrl = value;
                    NotifyOfPropertyChange(() => ImageUrl);
                }
            }

            private string _name;
            public string Name
            {
                get { return _name; }
                set
                {
                    if (String.Equals(_name, value))
                    {
                        return;
                    }
                    _name = value;
                    NotifyOfPropertyChange(() => Name);
                }
            }

            private string _description;
            public string Description
            {
                get { return _description; }
                set
                {
                    if (String.Equals(_description, value))
                    {
                        return;
                    }
                    _description = value;
                    NotifyOfPropertyChange(() => Description);
                }
            }
        }

        /// <summary>
        /// Bound by the show-more button template to display the hidden count.
        /// </summary>
        private class ShowMoreButtonContent : ModelBase
        {
            private int _count;

            public int Count
            {
                get { return _count; }
                set
                {
                    if (_count == value)
                    {
                        return;
                    }
                    _count = value;
                    NotifyOfPropertyChange(() => Count);
                }
            }
        }
    }
}
