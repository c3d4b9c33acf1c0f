/*
 * Orders payment source products for display. They are sorted first by product type; cards then go
 * by a type weight and balance, accounts and metal accounts by balance, and all other products by
 * id.
 */
namespace Jaltario.Payments
{
    using System.Collections.Generic;

    using Jaltario.Common.Models;
    using Jaltario.Payments.ViewModels;

    public class ProductPaymentComparer : IComparer<ResourceValueItemViewModel>
    {
        public int Compare(ResourceValueItemViewModel x, ResourceValueItemViewModel y)
        {
            // Product types sort in ascending enum order before any other criterion.
            if (x.Product.ProductType != y.Product.ProductType)
            {
                return x.Product.ProductType.CompareTo(y.Product.ProductType);
            }

            if (x.Product.ProductType == ProductType.Card)
            {
                return this.CompareCard((Card) x.Product, (Card) y.Product);
            }

            if (x.Product.ProductType == ProductType.Account || x.Product.ProductType == ProductType.MetalAccount)
            {
                return this.CompareBalanse(x.Product.Balance, y.Product.Balance);
            }

            return x.Product.Id.CompareTo(y.Product.Id);
        }

        private int CompareCard(Card x, Card y)
        {
            var xType = this.GetCardTypeWeight(x);
            // Subtracting x's weight from y's puts higher weights first: a credit card (40)
            // against a debit card with no positive balance (30) gives 30 - 40 = -10, so the
            // credit card sorts earlier.
            var weight = this.GetCardTypeWeight(y) - xType;
            if (weight != 0)
            {
                return weight;
            }

            return this.CompareBalanse(x.Balance, y.Balance);
        }

        private int GetCardTypeWeight(Card card)
        {
            if (card.IsAdditionalCard)
            {
                // Additional cards get 20 plus the numeric value of their additional card type,
                // which must have a value here.
                return 20 + (int) card.AdditionalCardType.Value;
            }

            if (card.Type.Value == CardType.Credit)
            {
                return 40;
            }

            // A debit card with a positive balance ranks with credit cards; a null balance or a
            // zero amount drops it to 30.
            if (card.Type.Value == CardType.Debit && card.Balance?.Amount > 0)
            {
                return 40;
            }

            if (card.Type.Value == CardType.Debit)
            {
                return 30;
            }

            return 10;
        }

        private int CompareBalanse(Money x, Money y)
        {
            // Missing balances sort last: x null and y set gives 1 - 0 = 1, and both null gives 0.
            if (x == null || y == null)
            {
                return (x == null ? 1 : 0) - (y == null ? 1 : 0);
            }

            // Different currencies sort in descending currency order; within one currency larger
            // amounts come first, so 100 sorts before 50 because -(100.CompareTo(50)) is -1.
            if (x?.Currency != y?.Currency)
            {
                return -x.Currency.CompareTo(y.Currency);
            }

            return -x.Amount.CompareTo(y.Amount);
        }
    }
}
