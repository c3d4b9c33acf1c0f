/*
 * A Kladr select box that edits a text value while offering matching entries from Items, with a
 * placeholder, a loading flag and a lookup callback supplied by the owner. It stays hidden and
 * ignores value and visibility changes until TrySetFieldInternal binds it to a workflow field.
 * Searches go through OnFindNewItems, which hands the query and this field to FindNewItemsAction
 * so the callback can work on this instance.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Jaltario.Workflow;
using Jaltario.ViewModels.Workflow.Fields.Primitives;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Kladr
{
    public class KladrSelectBoxField
        : TextPrimitiveField, IKladrBoxField
    {
        private SelectPrimitiveItem _selectedItem;

        public ObservableCollection<SelectPrimitiveItem> Items { get; }

        public SelectPrimitiveItem SelectedItem
        {
            get
            {
                // A cached lookup of the item whose Value equals the current Value; SetValue drops
                // the cache but changes to Items do not, and a null result is searched for again
                // on the next read.
                return _selectedItem = _selectedItem ?? Items.FirstOrDefault(s => s.Value == Value);
            }
        }

        private string _placeholder;

        public string Placeholder
        {
            get
            {
                return _placeholder;
            }
            set
            {
                if (string.Equals(_placeholder, value, StringComparison.Ordinal))
                {
                    return;
                }

                _placeholder = value;
                NotifyOfPropertyChange(nameof(Placeholder));
            }
        }

        private bool _isOnlyFromList;

        public bool IsOnlyFromList
        {
            get
            {
                return _isOnlyFromList;
            }
            set
            {
                if (_isOnlyFromList == value)
                {
                    return;
                }

                _isOnlyFromList = value;
                NotifyOfPropertyChange(nameof(IsOnlyFromList));
            }
        }

        private bool _loading;

        public bool Loading
        {
            get
            {
                return _loading;
            }
            set
            {
                if (_loading == value)
                {
                    return;
                }

                _loading = value;
                NotifyOfPropertyChange(nameof(Loading));
            }
        }

        private bool _isEmpty = true;

        public bool IsEmpty
        {
            get
            {
                return _isEmpty;
            }
            private set
            {
                if (_isEmpty == value)
                {
                    return;
                }

                _isEmpty = value;
                NotifyOfPropertyChange(nameof(IsEmpty));
            }
        }

        /// <summary>
        /// Only stored and announced here; nothing in this class compares the query length against
        /// it.
        /// </summary>
        private int _minFindCharCount;

        public int MinFindCharCount
        {
            get
            {
                return _minFindCharCount;
            }
            set
            {
                if (_minFindCharCount == value)
                {
                    return;
                }

                _minFindCharCount = value;
                NotifyOfPropertyChange(nameof(MinFindCharCount));
            }
        }

        private Action<string, KladrSelectBoxField> _findNewItemsAction;

        public Action<string, KladrSelectBoxField> FindNewItemsAction
        {
            get
            {
                return _findNewItemsAction;
            }
            set
            {
                // Delegate equality, so assigning the same delegate again raises no change
                // notification.
                if (Equals(_findNewItemsAction, value))
                {
                    return;
                }

                _findNewItemsAction = value;
                NotifyOfPropertyChange(nameof(FindNewItemsAction));
            }
        }

        public KladrSelectBoxField(FieldValueContainer fieldValues)
            : base(fieldValues)
        {
            IsVisibility = false;
            Items = new ObservableCollection<SelectPrimitiveItem>();
        }

        /// <summary>
        /// Ignored until the field is bound, so an unconfigured box stays hidden, as the
        /// constructor left it.
        /// </summary>
        public void SetIsVisibility(bool value)
        {
            if (IsEmpty)
            {
                return;
            }

            IsVisibility = value;
        }

        /// <summary>
        /// Clears the offered items, the placeholder and the text; on an unbound field SetValue
        /// drops the text clearing.
        /// </summary>
        public void Deactivate()
        {
            Items.Clear();
            Placeholder = "";
            Value = "";
        }

        protected override bool TrySetFieldInternal(Field field)
        {
            // Cleared first so the incoming value passes the IsEmpty guard in SetValue.
            IsEmpty = false;

            Value = field.Value;
            return true;
        }

        public void OnFindNewItems(string query)
        {
            FindNewItemsAction?.Invoke(query, this);
        }

        protected override void SetValue(string value)
        {
            if (IsEmpty)
            {
                return;
            }

            // Drops the cached SelectedItem so the next read matches against the new value.
            _selectedItem = null;
            base.SetValue(value);
        }
    }
}
