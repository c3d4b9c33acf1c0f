// The state of the replacement bank: one customer, seeded from bank.json, held in memory.
// Every reply is built from this state at the time of the request.
using System.Reflection;
using BankServer.Erib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BankServer
{
    /// <summary>
    /// The bank's state. Handlers run one at a time (Erib.Map and the other Map helpers take the
    /// bank's lock), so the state needs no locking of its own.
    /// </summary>
    public sealed class Bank
    {
        private int _lastId;

        public Bank(JObject data)
        {
            Data = data;
            Customer = Section<Customer>("customer");
            Rates = Section<List<Rate>>("rates") ?? new List<Rate>();
            foreach (var kind in ProductKinds.All)
            {
                foreach (var product in Section<List<Product>>(kind) ?? new List<Product>())
                {
                    product.Kind = kind;
                    Products.Add(product);
                }
            }
            _lastId = Products.Select(p => int.TryParse(p.Id, out var id) ? id : 0).DefaultIfEmpty().Max();

            var today = DateTime.Today;
            foreach (var seed in Section<List<SeedOperation>>("operations") ?? new List<SeedOperation>())
            {
                var time = seed.Time ?? TimeSpan.FromHours(12);
                var operation = new Operation
                {
                    Id = NextId(),
                    Date = today.AddDays(-seed.DaysAgo).Add(time),
                    From = seed.From == null ? null : Product(seed.From),
                    To = seed.To == null ? null : Product(seed.To),
                    Counterpart = seed.Counterpart,
                    Description = seed.Description,
                    Category = seed.Category,
                    Paid = seed.Paid,
                    Form = seed.Form ?? (seed.To == null ? "RurPayJurSB" : seed.From == null ? "ExternalPayment" : "InternalPayment"),
                };
                operation.Amount = seed.Amount;
                operation.Currency = (operation.From ?? operation.To).Currency;
                operation.ToAmount = operation.From != null && operation.To != null
                    ? Convert(seed.Amount, operation.From.Currency, operation.To.Currency)
                    : seed.Amount;
                Operations.Add(operation);
            }
            Operations.Sort((a, b) => b.Date.CompareTo(a.Date));
        }

        /// <summary>
        /// Reads the data file (bank.json, embedded in this program, or the file JALTARIO_BANK_DATA names).
        /// </summary>
        public static Bank Load(string path = null)
        {
            path = path ?? Environment.GetEnvironmentVariable("JALTARIO_BANK_DATA");
            string json;
            if (!string.IsNullOrEmpty(path))
            {
                json = File.ReadAllText(path);
            }
            else
            {
                using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("BankServer.bank.json");
                using var reader = new StreamReader(stream);
                json = reader.ReadToEnd();
            }
            return new Bank(JObject.Parse(json));
        }

        /// <summary>The data file as read, for the sections each area reads itself.</summary>
        public JObject Data { get; }

        public Customer Customer { get; }

        public List<Rate> Rates { get; }

        /// <summary>Cards, accounts, metal accounts, loans and goals, ids unique across kinds.</summary>
        public List<Product> Products { get; } = new List<Product>();

        /// <summary>The ledger, newest first.</summary>
        public List<Operation> Operations { get; } = new List<Operation>();

        /// <summary>Payment documents by id (see Payments).</summary>
        public Dictionary<string, Document> Documents { get; } = new Dictionary<string, Document>();

        /// <summary>The signed-in node sessions by cookie value (see Erib.Session).</summary>
        public Dictionary<string, Session> Sessions { get; } = new Dictionary<string, Session>();

        /// <summary>
        /// The state an area keeps of its own (its class, made on first use): registrations,
        /// templates, letters... live there, so areas add no fields to Bank.
        /// </summary>
        public T State<T>() where T : new()
        {
            if (!_states.TryGetValue(typeof(T), out var state))
            {
                _states[typeof(T)] = state = new T();
            }
            return (T)state;
        }

        private readonly Dictionary<Type, object> _states = new Dictionary<Type, object>();

        /// <summary>A section of the data file as T, or default when the file has none.</summary>
        public T Section<T>(string name)
        {
            var token = Data[name];
            return token == null ? default(T) : token.ToObject<T>();
        }

        public string NextId()
        {
            return (++_lastId).ToString();
        }

        public IEnumerable<Product> OfKind(string kind)
        {
            return Products.Where(p => p.Kind == kind);
        }

        /// <summary>The product with this id, or null.</summary>
        public Product Product(string id)
        {
            return Products.FirstOrDefault(p => p.Id == id);
        }

        /// <summary>The product of this kind with this id, or null.</summary>
        public Product Product(string kind, string id)
        {
            return Products.FirstOrDefault(p => p.Kind == kind && p.Id == id);
        }

        /// <summary>
        /// The amount in another currency at the bank's rates: the bank buys the source currency
        /// and sells the target one (rubles are the base; metals, AUR or ARG, are per gram).
        /// </summary>
        public decimal Convert(decimal amount, string from, string to)
        {
            if (from == to)
            {
                return amount;
            }
            var rubles = from == "RUB" ? amount : amount * Rate(from).Buy;
            return Math.Round(to == "RUB" ? rubles : rubles / Rate(to).Sell, 2);
        }

        /// <summary>
        /// What an amount in one currency costs in the currency paid with: the bank sells the amount's
        /// currency and buys the one paid with.
        /// </summary>
        public decimal Cost(decimal amount, string currency, string paidIn)
        {
            return Math.Round((currency == "RUB" ? amount : amount * Rate(currency).Sell) / (paidIn == "RUB" ? 1 : Rate(paidIn).Buy), 2);
        }

        /// <summary>
        /// The rate an exchange shows: roubles a unit of the currency costs or brings, and between two
        /// currencies the units of the cheaper one a unit of the dearer one goes for, as the app labels it.
        /// </summary>
        public decimal Course(string from, string to)
        {
            return from == "RUB" ? Rate(to).Sell : to == "RUB" ? Rate(from).Buy
                : Math.Max(Rate(to).Sell / Rate(from).Buy, Rate(from).Buy / Rate(to).Sell);
        }

        public Rate Rate(string currency)
        {
            return Rates.FirstOrDefault(r => r.Currency == currency)
                   ?? throw new InvalidOperationException($"no rate for {currency}");
        }

        /// <summary>
        /// Moves money: takes amount (in the source's currency) from one product and credits
        /// the other in its own currency (credited, when the customer fixed it). Either side may
        /// be null for money leaving to or coming from outside the bank (counterpart names it).
        /// The operation goes into the ledger.
        /// Returns null, moving nothing, when the source has less than the amount.
        /// </summary>
        public Operation Move(Product from, Product to, decimal amount, string description, string form,
            string counterpart = null, string category = null, decimal? credited = null)
        {
            if (from != null && from.Balance < amount)
            {
                return null;
            }
            var toAmount = credited ?? (from != null && to != null ? Convert(amount, from.Currency, to.Currency) : amount);
            if (from != null) from.Balance -= amount;
            if (to != null) to.Balance += to.Kind == ProductKinds.Loans ? -toAmount : toAmount;
            var operation = new Operation
            {
                Id = NextId(),
                Date = DateTime.Now,
                From = from,
                To = to,
                Amount = amount,
                Currency = (from ?? to).Currency,
                ToAmount = toAmount,
                Counterpart = counterpart,
                Description = description,
                Category = category,
                Form = form,
            };
            Operations.Insert(0, operation);
            OperationRecorded?.Invoke(operation);
            return operation;
        }

        /// <summary>
        /// Raised when Move records an operation (a confirmed payment or transfer, money received):
        /// the areas that tell the customer of it (push) listen here.
        /// </summary>
        public event Action<Operation> OperationRecorded;

        /// <summary>The ledger's operations of one product, newest first.</summary>
        public IEnumerable<Operation> OperationsOf(Product product)
        {
            return Operations.Where(o => o.From == product || o.To == product);
        }
    }

    public static class ProductKinds
    {
        public const string Cards = "cards";
        public const string Accounts = "accounts";
        public const string Imas = "ima";
        public const string Loans = "loans";
        public const string Targets = "targets";

        public static readonly string[] All = { Cards, Accounts, Imas, Loans, Targets };
    }

    public sealed class Customer
    {
        public string Login;
        public string SurName;
        public string FirstName;
        public string PatrName;
        public string Phone;
        public string Email;
        public string RegionId;
        public string RegionName;
    }

    public sealed class Rate
    {
        public string Currency;
        /// <summary>Rubles the bank pays for one unit.</summary>
        public decimal Buy;
        /// <summary>Rubles the bank takes for one unit.</summary>
        public decimal Sell;
    }

    /// <summary>
    /// A card, account, metal account, loan or goal. Kind is the data file's section
    /// (ProductKinds); the fields a kind does not use stay empty.
    /// </summary>
    public sealed class Product
    {
        [JsonIgnore] public string Kind;
        public string Id;
        public string Name;
        /// <summary>Full card, account or contract number.</summary>
        public string Number;
        public string Currency = "RUB";
        /// <summary>Money on it; for a loan, the debt left; for a goal, the money saved.</summary>
        public decimal Balance;
        /// <summary>The app's state name for the kind (active, OPENED, opened, open...); empty for the usual one.</summary>
        public string State;
        public DateTime? OpenDate;
        public DateTime? CloseDate;
        /// <summary>Cards: debit or credit, the account behind it (a loan's too), main card, expiry (MM/yyyy); a renamed deposit and a loan: its kind.</summary>
        public string Type;
        public string CardAccount;
        /// <summary>A card being made: its delivery stage (ERIB_IR_DELIVERING, ERIB_IR_CONTACTBANK...); in production when empty.</summary>
        public string Delivery;
        public bool IsMain;
        public string ExpireDate;
        /// <summary>Accounts and loans: the interest rate, percent.</summary>
        public decimal? Rate;
        /// <summary>Loans: the amount lent, the next payment; goals: the amount aimed at; credit cards: the limit; deposits: the balance kept.</summary>
        public decimal? Amount;
        public decimal? NextPayAmount;
        public string RepaymentMethod;
        public DateTime? NextPayDate;
        /// <summary>Goals: the goal's type and comment.</summary>
        public string Comment;
        /// <summary>Cards: the kind issued (its first name), which a new name the customer gives it leaves as it was.</summary>
        public string Description;
    }

    /// <summary>One entry of the ledger; From or To is null for the outside of the bank.</summary>
    public sealed class Operation
    {
        public string Id;
        public DateTime Date;
        public Product From;
        public Product To;
        /// <summary>The amount in Currency (the source's, or the target's when there is no source).</summary>
        public decimal Amount;
        public string Currency;
        /// <summary>The amount credited to To, in its currency.</summary>
        public decimal ToAmount;
        public string Counterpart;
        public string Description;
        public string Category;
        /// <summary>A payment of the data file: what it paid, by the provider's field (RecIdentifier: the phone...).</summary>
        public Dictionary<string, string> Paid;
        /// <summary>The payment form that made it (RurPayJurSB, InternalPayment...).</summary>
        public string Form;
        public string State = "EXECUTED";
        /// <summary>The document that made it, if any.</summary>
        public Document Document;

        /// <summary>The signed amount this operation makes on the product, in its currency.</summary>
        public decimal AmountFor(Product product)
        {
            return product == From ? -Amount : product == To ? ToAmount : 0;
        }
    }

    /// <summary>A line of the data file's "operations": daysAgo before today.</summary>
    public sealed class SeedOperation
    {
        public int DaysAgo;
        public TimeSpan? Time;
        public string From;
        public string To;
        public decimal Amount;
        public string Counterpart;
        public string Description;
        public string Category;
        public string Form;
        public Dictionary<string, string> Paid;
    }
}
