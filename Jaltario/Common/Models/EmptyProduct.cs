/*
 * A placeholder product for IProduct consumers. Its Id and ProductId both read as the fixed string
 * "0". Name, product type, balance, description and image URL are ordinary settable properties.
 * Each setter returns early on an equal value and otherwise stores it and raises change
 * notification through ModelBase. ProductAction runs whatever callback was assigned to
 * EmptyProductAction.
 */
using System;

namespace Jaltario.Common.Models
{
    public class EmptyProduct : ModelBase, IProduct
    {
        public string Id
        {
            // Reads always return "0", whatever was assigned.
            get { return "0"; }
            set
            {
                if (string.Equals(Id, value)) return;
                NotifyOfPropertyChange(() => Id);
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (string.Equals(name, value)) return;

                name = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        public string ProductId
        {
            get { return "0"; }
        }

        public ProductType ProductType
        {
            get { return productType; }
            set
            {
                if (productType == value)
                    return;

                productType = value;
                NotifyOfPropertyChange(() => ProductType);
            }
        }

        public Money Balance
        {
            get { return balance; }
            set
            {
                if (Equals(balance, value))
                    return;

                balance = value;
                NotifyOfPropertyChange(() => Balance);
            }
        }

        public Action EmptyProductAction
        {
            get { return emptyProductAction; }
            set
            {
                // Delegates compare by target and invocation list, so assigning an equal delegate
                // raises no notification.
                if (Equals(emptyProductAction, value))
                    return;

                emptyProductAction = value;
                NotifyOfPropertyChange(() => EmptyProductAction);
            }
        }

        public void ProductAction()
        {
            // Does nothing when no callback is assigned.
            EmptyProductAction?.Invoke();
        }

        public string Description
        {
            get { return description; }
            set
            {
                if (string.Equals(description, value)) return;

                description = value;
                NotifyOfPropertyChange(() => Description);
            }
        }

        public string ImageUrl
        {
            get { return imageUrl; }
            set
            {
                if (string.Equals(imageUrl, value)) return;

                imageUrl = value;
                NotifyOfPropertyChange(() => ImageUrl);
            }
        }


        #region Private

        private string name;       
        private ProductType productType;
        private Money balance;
        private Action emptyProductAction;
        private string description;
        private string imageUrl;
        #endregion
    }
}
