// Stands in for the node's claim forms (deposit, metal account and credit card claims, metal
// purchases): how their fields are written in the app's own Field contract and how the products
// the customer chooses among are offered and read back.
using System.Globalization;
using Jaltario.Common.Models;
using Jaltario.Payments;

namespace BankServer.Erib
{
    public static class Claims
    {
        private static Field Single(string name, string title, FieldType type, SingleFieldProperty kind, string value, bool visible, bool editable)
        {
            return new Field
            {
                Name = name,
                Title = title,
                Type = new FieldTypeHolder(type),
                Required = true,
                Editable = editable,
                Visible = visible,
                SingleTypeValue = new SingleType { Value = value },
                SingleTypeValueKind = kind,
            };
        }

        public static Field Text(string name, string title, string value, bool visible = true, bool editable = false)
        {
            return Single(name, title, FieldType.text, SingleFieldProperty.stringType, value, visible, editable);
        }

        public static Field Number(string name, string title, decimal? value, bool visible = true)
        {
            return Single(name, title, FieldType.number, SingleFieldProperty.numberType, value?.ToString("0.00", CultureInfo.InvariantCulture), visible, false);
        }

        public static Field Integer(string name, string title, object value, bool visible = true, bool editable = false)
        {
            return Single(name, title, FieldType.integer, SingleFieldProperty.integerType, value?.ToString(), visible, editable);
        }

        public static Field Date(string name, string title, DateTime? value, bool visible = true)
        {
            return Single(name, title, FieldType.date, SingleFieldProperty.dateType, value?.ToString("dd.MM.yyyy"), visible, false);
        }

        public static Field Money(string name, string title, decimal? amount, string currency, bool editable = false)
        {
            var field = Single(name, title, FieldType.money, SingleFieldProperty.moneyType,
                amount?.ToString("0.00", CultureInfo.InvariantCulture), true, editable);
            field.SingleTypeValue.Currency = currency == null ? null : new Currency { Code = currency };
            return field;
        }

        /// <summary>A choice among values: (value, title) pairs, the one equal to selected chosen.</summary>
        public static Field List(string name, string title, IEnumerable<(string Value, string Title)> items, string selected, bool editable = true)
        {
            return new Field
            {
                Name = name,
                Title = title,
                Type = new FieldTypeHolder(FieldType.list),
                Required = true,
                Editable = editable,
                Visible = true,
                MultiTypeValue = new MultiType
                {
                    AvailableValues = items.Select(i => new ValueItem { Value = i.Value, Title = i.Title, DisplayedValue = i.Title, Selected = i.Value == selected }).ToArray(),
                },
                MultiTypeValueKind = MultiFieldProperty.listType,
            };
        }

        /// <summary>The customer's products to pay from or to, as the app names them (card:1, account:4...).</summary>
        public static Field Resource(string name, string title, IEnumerable<Product> products, string selectedId = null, bool editable = true)
        {
            var list = products.ToList();
            selectedId = selectedId ?? list.FirstOrDefault()?.Id;
            return new Field
            {
                Name = name,
                Title = title,
                Type = new FieldTypeHolder(FieldType.resource),
                Required = true,
                Editable = editable,
                Visible = true,
                MultiTypeValue = new MultiType
                {
                    AvailableValues = list.Select(p => new ValueItem
                    {
                        Value = ResourceId(p),
                        DisplayedValue = $"{Products.Title(p)} [{p.Balance.ToString("0.00", CultureInfo.InvariantCulture)} {p.Currency}]",
                        Selected = p.Id == selectedId,
                        Currency = new Currency { Code = p.Currency },
                    }).ToArray(),
                },
                MultiTypeValueKind = MultiFieldProperty.resourceType,
            };
        }

        /// <summary>How the app names a product in a resource field.</summary>
        public static string ResourceId(Product product)
        {
            return (product.Kind == ProductKinds.Cards ? "card:" : product.Kind == ProductKinds.Imas ? "im-account:" : "account:") + product.Id;
        }

        /// <summary>The product a resource field's value names (card:1, account:4, im-account:6), or null.</summary>
        public static Product Chosen(Bank bank, string value)
        {
            return value == null ? null : bank.Product(value.Substring(value.IndexOf(':') + 1));
        }

        /// <summary>The products money can be taken from: cards (issued ones, not in delivery nor blocked), then accounts.</summary>
        public static IEnumerable<Product> Sources(Bank bank, string currency = null)
        {
            return bank.OfKind(ProductKinds.Cards).Concat(bank.OfKind(ProductKinds.Accounts))
                .Where(p => p.State != "delivery" && p.State != "blocked" && (currency == null || p.Currency == currency));
        }

        /// <summary>An amount field of the app's forms (a dot or a comma before the kopecks).</summary>
        public static decimal? Amount(string text)
        {
            return decimal.TryParse(text?.Replace(',', '.').Replace(" ", ""), NumberStyles.Number, CultureInfo.InvariantCulture, out var amount) ? amount : null;
        }

        /// <summary>A reply carrying a document of the form in a state; saved documents wait for confirm.do.</summary>
        public static PaymentResponse Reply(Document document, Jaltario.Payments.Document body)
        {
            body.Id = document.Id;
            body.Form = new PaymentFormHolder((PaymentFormType)Enum.Parse(typeof(PaymentFormType), document.Form));
            var state = document.State == "executed" ? PaymentState.EXECUTED : document.State == "refused" ? PaymentState.REFUSED : PaymentState.SAVED;
            body.Status = new Jaltario.Core.EnumHolder<PaymentState>(state);
            return new PaymentResponse
            {
                Document = body,
                TransactionToken = document.Id,
                ConfirmStage = state == PaymentState.SAVED
                    ? new ConfirmStage { ConfirmType = new[] { new Strategy { Type = new Jaltario.Core.EnumHolder<ConfType>(ConfType.none) } } }
                    : null,
            };
        }

        /// <summary>
        /// Editing a claim (confirm.do, op=edit): its form again, filled as it was saved; a saved
        /// claim waits for a new save, and nothing is executed.
        /// </summary>
        public static PaymentResponse Edit(Document document, InitialData data)
        {
            document.State = document.State == "saved" ? "draft" : document.State;
            return Init(document, PaymentForms.Prefill(data, document.Fields));
        }

        /// <summary>An init reply: the form's fields, with the document's id as the transaction token.</summary>
        public static PaymentResponse Init(Document document, InitialData data)
        {
            data.Form = new PaymentFormHolder((PaymentFormType)Enum.Parse(typeof(PaymentFormType), document.Form));
            return new PaymentResponse { InitialData = data, TransactionToken = document.Id };
        }
    }
}
