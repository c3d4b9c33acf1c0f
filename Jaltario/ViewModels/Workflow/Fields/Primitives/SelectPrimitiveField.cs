/*
 * Dropdown field filled from a shared reference dictionary. TrySetFieldInternal records the
 * field's ReferenceId, and SetReferences later looks that id up and turns each ReferenceItem into
 * an item through CreateItem. SetReferences therefore needs ReferenceId to be set first.
 * SelectPrimitiveField is the concrete variant that wraps each ReferenceItem directly.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Primitives
{
    public class SelectPrimitiveField : SelectPrimitiveFieldBase<SelectPrimitiveItem>
    {
        public SelectPrimitiveField(FieldValueContainer fieldValues)
            : base(fieldValues)
        {
        }

        protected override SelectPrimitiveItem CreateItem(ReferenceItem referenceItem)
        {
            return new SelectPrimitiveItem(referenceItem);
        }
    }

    public abstract class SelectPrimitiveFieldBase<T> : PrimitiveFieldBase, IFieldReferences where T : SelectPrimitiveItem
    {
        private T _selectedItem;

        private string refId;

        public ObservableCollection<T> Items { get; private set; }

        public T SelectedItem
        {
            // Cached lookup by Value; SetValue clears the cache.
            get { return _selectedItem ?? (_selectedItem = Items.FirstOrDefault(s => s.Value == Value)); }
            set { Value = value == null ? string.Empty : value.Value; }
        }

        public string ReferenceId
        {
            get { return refId; }
            private set
            {
                if (string.Equals(refId, value))
                {
                    return;
                }

                refId = value;
                NotifyOfPropertyChange("ReferenceId");
            }
        }

        public override string DataTemplateKey
        {
            get { return "SelectPrimitiveFieldTemplate"; }
        }

        public SelectPrimitiveFieldBase(FieldValueContainer fieldValues) : base(fieldValues)
        {
            Items = new ObservableCollection<T>();
        }

        protected abstract T CreateItem(ReferenceItem referenceItem);

        protected override void SetValue(string value)
        {
            base.SetValue(value);

            _selectedItem = null;
            NotifyOfPropertyChange("SelectedItem");
        }

        protected override bool TrySetFieldInternal(Field field)
        {
            ReferenceId = field.ReferenceId;
            // A field is accepted only when it names a reference list.
            return !string.IsNullOrEmpty(ReferenceId);
        }

        /// <summary>
        /// A null ReferenceId makes Dictionary.TryGetValue throw. An id missing from the dictionary
        /// leaves Items as it was.
        /// </summary>
        public void SetReferences(Dictionary<string, Reference> references)
        {
            Reference reference;
            if (!references.TryGetValue(ReferenceId, out reference))
            {
                return;
            }

            foreach (ReferenceItem referenceItem in reference.Items)
            {
                T item = CreateItem(referenceItem);
                // Subclasses may return null from CreateItem to leave a reference item out.
                if (item != null)
                {
                    Items.Add(item);
                }
            }

            // An enabled field selects the item matching Value, or else the first item, which
            // writes Value. A disabled field keeps Value and only refreshes the binding.
            if (IsEnabled)
            {
                T selectedItem = Items.FirstOrDefault(s => s.Value == Value) ?? Items.FirstOrDefault();
                SelectedItem = selectedItem;
            }
            else
            {
                NotifyOfPropertyChange("SelectedItem");
            }

            // With a single option, the field is locked because there is nothing to choose.
            if (IsEnabled && Items.Count == 1)
            {
                IsEnabled = false;
            }
        }
    }

    public class SelectPrimitiveItem
    {
        public string Title { get; private set; }

        public string Value { get; private set; }

        public SelectPrimitiveItem(string title, string value)
        {
            Title = title;
            Value = value;
        }

        public SelectPrimitiveItem(ReferenceItem referenceItem)
        {
            Title = referenceItem.Title;
            Value = referenceItem.Value;
        }

        /// <summary>
        /// Anything that renders the item as plain text shows its Title.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// Two items are equal when their Value strings match; Title is ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as SelectPrimitiveItem;
            if (other == null)
            {
                return false;
            }

            return other.Value == Value;
        }
    }
}
