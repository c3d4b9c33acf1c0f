/*
 * Builds a resource selector by matching server value items against products, loans and targets
 * from the product manager, then filtering and ordering them. SetFieldData builds the list, and
 * SetProducts keeps only items with a balance-bearing product or gives every item an EmptyProduct.
 * RemoveIma and AddOffices can narrow the list further. Each selection change is pushed to a
 * paired field and to a listener. Setting one field moves its ConnectedResource off the same code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Logic;
using Jaltario.Ima;
using Jaltario.Ima.Models;

// ReSharper disable PossibleNullReferenceException
// ReSharper disable ExceptionNotDocumentedOptional

namespace Jaltario.Payments.ViewModels
{
    public class ResourceValueItemViewModel : ValueItemViewModel
    {
        private string displayedValue;
        private Currency _currency;
        private IProduct product;
        private Office office;

        public string DisplayedValue
        {
            get { return displayedValue; }
            set
            {
                if (string.Equals(displayedValue, value, StringComparison.Ordinal)) return;
                displayedValue = value;
                NotifyOfPropertyChange(() => DisplayedValue);
            }
        }

        /// <summary>
        /// The currency comes from the value item when it has one, otherwise from the product's
        /// balance on first read; once non-null it is cached and kept even if Product changes.
        /// </summary>
        public Currency Currency => _currency ?? (_currency = Product?.Balance?.Currency);

        public IProduct Product
        {
            get { return product; }
            set
            {
                if (Equals(product, value)) return;
                product = value;
                NotifyOfPropertyChange(() => Currency);
                NotifyOfPropertyChange(() => Product);
            }
        }

        public Office Office
        {
            get { return office; }
            set
            {
                if (Equals(office, value)) return;
                office = value;
                NotifyOfPropertyChange(() => Office);
            }
        }

        public ResourceValueItemViewModel()
        {
        }

        public ResourceValueItemViewModel(ValueItem item)
            : base(item)
        {
            DisplayedValue = item.DisplayedValue;
            _currency = item.Currency;
        }
    }

    public sealed class FieldResource : FieldMultiValue<ResourceValueItemViewModel>
    {
        private FieldResource connectedResource;
        private ResourceChangedListener _resourceChangedListener;
        private readonly IProductsManager _productManager;

        /// <summary>
        /// One shared, preselected instance is put into the list of any field left with no options,
        /// and that field is also made non-editable.
        /// </summary>
        public static readonly ResourceValueItemViewModel NotAvailableItem = new ResourceValueItemViewModel
        {
            Selected = true,
            Product = new EmptyProduct { Name = LocalizeStrings.Get("Нет доступных ресурсов") }
        };

        public FieldResource ConnectedResource
        {
            get { return connectedResource; }
            set
            {
                if (Equals(connectedResource, value)) return;
                connectedResource = value;
                NotifyOfPropertyChange(() => ConnectedResource);
            }
        }

        public ResourceChangedListener ResourceChangedListener
        {
            get { return _resourceChangedListener; }
            set
            {
                if (Equals(_resourceChangedListener, value)) return;
                _resourceChangedListener = value;
                NotifyOfPropertyChange(() => ResourceChangedListener);

                // A listener attached after a selection exists is called at once with the current
                // item instead of waiting for the next change.
                if (SelectedItem != null)
                {
                    _resourceChangedListener?.Invoke(SelectedItem);
                }
            }
        }

        public FieldResource()
        {
            _productManager = IoC.Get<IProductsManager>();
        }

        protected override void SetFieldData(Field field)
        {
            base.SetFieldData(field);

            var allProducts = new List<IProduct>();

            // Products, loans and targets are pooled so that any of them can match a value item by
            // ProductId.
            allProducts.AddRange(_productManager.GetProduct());
            allProducts.AddRange(_productManager.GetLoans());
            allProducts.AddRange(_productManager.GetTargets());

            SetProducts(allProducts);
        }

        protected override void SetConvertedAvailableValues(ValueItem[] values)
        {
            AvailableValues.Clear();
            foreach (var obj in values)
            {
                var item = new ResourceValueItemViewModel(obj);

                AvailableValues.Add(item);
                
            }
        }

        protected override void SetValue(string value)
        {
            // The base update runs first so that Value already holds the new code when the
            // connected field and the listener are told.
            base.SetValue(value);

            // Снимаем выбор с подключенного ресурса.
            ConnectedResource?.DeSelectResource(Value);

            // Вызываем обработчик выбора ресурса.
            ResourceChangedListener?.Invoke(SelectedItem);
        }

        /// <summary>
        /// Снимаем выделение, если оно совпадает с переданным значением.
        /// И меняет на доступное.
        /// </summary>
        /// <param name="value">Код ресурса</param>
        public void DeSelectResource(string value)
        {
            // Acts only when this field holds exactly the code just chosen in the other field: if
            // both hold "A", this one moves to the first item whose Selected flag is false, and if
            // there is none it stays on "A".
            if (Value != value) return;

            var newValue = AvailableValues.FirstOrDefault(item => !item.Selected)?.Value;
            if (newValue != null)
                Value = newValue;
        }

        private void SetProducts(List<IProduct> products)
        {
            int countWithBalance = 0;
            // An item counts when the product with its id has a balance or is a pension card
            // product, and that product is attached to the item.
            foreach (var item in AvailableValues)
            {
                var prod = products.FirstOrDefault(x => x.ProductId == item.Value);
                if (prod?.Balance != null || prod is PensionCardProduct)
                {
                    item.Product = prod;
                    countWithBalance++;
                }
            }


            if (countWithBalance > 0)
            {
                // With at least one match, unmatched items are dropped and the rest are sorted by
                // ProductPaymentComparer; for example, three values with one matching product
                // leave one item.
                AvailableValues = AvailableValues.Where(x => x.Product != null).OrderBy(y => y, new ProductPaymentComparer()).ToList();
            }
            else
            {
                // With no match at all, every item is kept and given an EmptyProduct named after
                // its trimmed display text, with a balance in the item's own currency.
                foreach (var item in AvailableValues)
                {
                    item.Product = new EmptyProduct { Name = item.DisplayedValue?.Trim(), Balance = new Money { Currency = item.Currency } };
                }
            }

            // The list can be empty here only if it was empty on entry, because both branches
            // above keep at least the matched items or all of them.
            if (AvailableValues.Count == 0)
            {
                AvailableValues.Add(NotAvailableItem);
                Editable = false;
            }
        }

        /// <summary>
        /// Убирает счета ИМАС из списка.
        /// </summary>
        public void RemoveIma()
        {
            // Items whose Product is still null are not ImAccount and so are kept.
            AvailableValues.RemoveAll(availableValue => availableValue.Product is ImAccount);
        }

        /// <summary>
        /// Добавляет в ресурсы отделения ИМАС
        /// </summary>
        /// <param name="offices">отделения ИМАС</param>
        public void AddOffices(Office[] offices)
        {
            // An empty office array clears the list in place. A null one goes through the loop,
            // matches nothing and also ends empty, but as a new list.
            if (offices != null && offices.Length == 0)
            {
                AvailableValues.Clear();
                return;
            }
            var foundItems = new List<ResourceValueItemViewModel>();
            foreach (var resourseItem in AvailableValues)
            {
                var foundOffces = offices?.Where(x => x.Code.Equals(resourseItem.Value));
                
                if (foundOffces == null || foundOffces.Count() == 0)
                    continue;

                // Among offices with the item's code, one flagged IsIma is preferred, then one
                // with a parent sync key; items with neither are dropped, and the result keeps the
                // original order.
                var acc = foundOffces.FirstOrDefault(x => x.IsIma);
                if (acc != null)
                {
                    // в подразделении есть имакс
                    resourseItem.Office = acc;
                    foundItems.Add(resourseItem);
                }
                else
                {
                    // в подразделении нет имакс, ищем подразделение с родителем
                    var prnt = foundOffces.FirstOrDefault(x => !string.IsNullOrEmpty(x.ParentSynchKey));
                    if (prnt != null)
                    {
                        resourseItem.Office = prnt;
                        foundItems.Add(resourseItem);
                    }
                }
            }
            AvailableValues = foundItems;
        }

    }
}
