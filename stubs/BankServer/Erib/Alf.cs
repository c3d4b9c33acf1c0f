// Stands in for the node's personal finance service (/private/finances/...: status, categories,
// the customer's card operations by category, re-categorising them) and the thanks bonus
// programme (/private/thanks/...). Operations are the ledger's: spending is what left the
// customer's cards, income what came to them from outside. The bank's categories are the data
// file's "alfCategories"; an operation's category is the one its ledger entry names, else the
// usual one for its kind, until the customer moves it. A part split off an operation is listed and
// counted in its own category, and the operation keeps the rest; a part is moved, renamed and split
// as an operation is.
using System.Globalization;
using Jaltario.Alf;
using Jaltario.Common.Models;
using Jaltario.Core;

namespace BankServer.Erib
{
    /// <summary>A category of the data file's "alfCategories" or one the customer added.</summary>
    public sealed class AlfGroup
    {
        public string Id;
        public string Name;
        /// <summary>income or outcome.</summary>
        public string IncomeType = "outcome";
        public bool CanEdit;
    }

    /// <summary>A part the customer split off an operation into another category (Sum in roubles).</summary>
    public sealed class AlfPart
    {
        public string Id;
        public string OperationId;
        public string CategoryId;
        public string Title;
        public decimal Sum;
    }

    public sealed class AlfState
    {
        public bool Connected;
        public DateTime Modified = DateTime.Now;
        public List<AlfGroup> Categories;
        /// <summary>The category and comment the customer gave an operation, by operation id.</summary>
        public readonly Dictionary<string, (string CategoryId, string Comment)> Edits = new Dictionary<string, (string, string)>();
        public readonly List<AlfPart> Parts = new List<AlfPart>();
    }

    public static class Alf
    {
        private const string Path = "/private/finances/";
        private const string OtherSpending = "Прочие расходы";
        private const string OtherIncome = "Прочие поступления";
        private const string LoanPayments = "Погашение кредитов";

        private static AlfState State(Bank bank)
        {
            var state = bank.State<AlfState>();
            if (state.Categories == null)
            {
                state.Categories = bank.Section<List<AlfGroup>>("alfCategories") ?? new List<AlfGroup>();
            }
            return state;
        }

        /// <summary>
        /// The card operations the service counts: money that left a card (paid out, or to a loan),
        /// or came to one from outside; moves between the customer's own cards and accounts are neither.
        /// </summary>
        private static IEnumerable<Operation> Operations(Bank bank)
        {
            return bank.Operations.Where(o => (o.From?.Kind == ProductKinds.Cards && (o.To == null || o.To.Kind == ProductKinds.Loans))
                                              || (o.From == null && o.To?.Kind == ProductKinds.Cards));
        }

        private static bool IsIncome(Operation operation) => operation.From == null;

        private static AlfGroup Category(Bank bank, Operation operation)
        {
            var state = State(bank);
            if (state.Edits.TryGetValue(operation.Id, out var edit) && state.Categories.Any(c => c.Id == edit.CategoryId))
            {
                return state.Categories.First(c => c.Id == edit.CategoryId);
            }
            var name = operation.Category ?? (IsIncome(operation) ? OtherIncome : operation.To != null ? LoanPayments : OtherSpending);
            var type = IsIncome(operation) ? "income" : "outcome";
            return state.Categories.FirstOrDefault(c => c.Name == name && c.IncomeType == type)
                   ?? state.Categories.First(c => c.Name == (IsIncome(operation) ? OtherIncome : OtherSpending));
        }

        private static AlfServiceStatus Status(Bank bank)
        {
            var state = State(bank);
            return new AlfServiceStatus
            {
                Status = state.Connected ? "connected" : "notConnected",
                // The app reads it as a date of its own culture.
                LastModified = state.Modified.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture),
            };
        }

        private static decimal Rubles(Bank bank, Operation operation, Product card)
        {
            return bank.Convert(Math.Abs(operation.AmountFor(card)), card.Currency, "RUB");
        }

        private static IEnumerable<AlfPart> Parts(Bank bank, Operation operation)
        {
            return State(bank).Parts.Where(p => p.OperationId == operation.Id);
        }

        /// <summary>What the operation keeps, in roubles, once its parts are split off.</summary>
        private static decimal Rest(Bank bank, Operation operation)
        {
            return Rubles(bank, operation, operation.From ?? operation.To) - Parts(bank, operation).Sum(p => p.Sum);
        }

        private static IEnumerable<Operation> Period(Bank bank, Call call)
        {
            var from = Products.ParseDate(call["from"]) ?? DateTime.MinValue;
            var to = Products.ParseDate(call["to"])?.AddDays(1) ?? DateTime.MaxValue;
            return Operations(bank).Where(o => o.Date >= from && o.Date < to);
        }

        public static void Map(WebApplication app, Bank bank)
        {
            Erib.Map(app, bank, Path + "status.do", call =>
            {
                if (call.Operation == "connect")
                {
                    State(bank).Connected = true;
                }
                return new AlfFinancesStatusResponse { AlfServiceStatus = Status(bank) };
            });

            Erib.Map(app, bank, Path + "categoryList.do", call =>
            {
                var type = call["incomeType"];
                return new AlfFinancesCategoryListResponse
                {
                    AlfServiceStatus = Status(bank),
                    Categories = State(bank).Categories
                        .Where(c => type == "income" || type == "outcome" ? c.IncomeType == type : true)
                        .Select(c => new AlfCategory { Id = c.Id, Name = c.Name, IncomeTypeString = c.IncomeType, CanEdit = c.CanEdit }).ToList(),
                };
            });

            Erib.Map(app, bank, Path + "category.do", call =>
            {
                var state = State(bank);
                var name = call["name"]?.Trim();
                var category = state.Categories.FirstOrDefault(c => c.Id == call["id"]);
                if (call.Operation != "add" && category?.CanEdit != true)
                {
                    return Erib.Failed<EmptyResponse>("Эту категорию изменить нельзя.");
                }
                if (call.Operation != "remove" && string.IsNullOrEmpty(name))
                {
                    return Erib.Failed<EmptyResponse>("Введите название категории.", elementId: "name");
                }
                if (call.Operation != "remove" && state.Categories.Any(c => c != category && c.Name == name))
                {
                    return Erib.Failed<EmptyResponse>("Категория с таким названием уже есть.", elementId: "name");
                }
                switch (call.Operation)
                {
                    case "add":
                        state.Categories.Add(new AlfGroup { Id = bank.NextId(), Name = name, CanEdit = true });
                        break;
                    case "edit":
                        category.Name = name;
                        break;
                    default:
                        // The operations of a category removed go back to their usual ones, its parts to their operations.
                        state.Categories.Remove(category);
                        state.Parts.RemoveAll(p => p.CategoryId == category.Id);
                        foreach (var id in state.Edits.Where(e => e.Value.CategoryId == category.Id).Select(e => e.Key).ToList())
                        {
                            state.Edits[id] = (null, state.Edits[id].Comment);
                        }
                        break;
                }
                state.Modified = DateTime.Now;
                return Erib.Ok();
            });

            // Every spending category with the period's spending in it (none: zero).
            Erib.Map(app, bank, Path + "operationCategories.do", call =>
            {
                var spending = Period(bank, call).Where(o => !IsIncome(o)).ToList();
                return new AlfFinancesOperationCategoriesResponse
                {
                    AlfServiceStatus = Status(bank),
                    Categories = State(bank).Categories.Where(c => c.IncomeType == "outcome").Select(c => new AlfCategory
                    {
                        Id = c.Id,
                        Name = c.Name,
                        IncomeTypeString = c.IncomeType,
                        CanEdit = c.CanEdit,
                        NationalSum = Erib.Money(spending.Where(o => Category(bank, o) == c).Sum(o => Rest(bank, o))
                            + spending.SelectMany(o => Parts(bank, o)).Where(p => p.CategoryId == c.Id).Sum(p => p.Sum), "RUB"),
                    }).ToList(),
                };
            });

            Erib.Map(app, bank, Path + "operations/list.do", call =>
            {
                var income = string.Equals(call["income"], "true", StringComparison.OrdinalIgnoreCase);
                int.TryParse(call["paginationOffset"], out var offset);
                var size = int.TryParse(call["paginationSize"], out var value) ? value : int.MaxValue;
                var categories = State(bank).Categories;
                // Each operation with what it keeps (unless it kept nothing), then its parts.
                var operations = Period(bank, call)
                    .Where(o => IsIncome(o) == income)
                    .SelectMany(o => Parts(bank, o).Select(p => (Operation: o, Part: p, Category: categories.First(c => c.Id == p.CategoryId)))
                        .Prepend((o, null, Category(bank, o))).Where(e => e.Part != null || Rest(bank, o) != 0))
                    .Where(e => call["categoryId"] == null || e.Category.Id == call["categoryId"])
                    .Where(e => call["selectedCardId"] == null || (e.Operation.From ?? e.Operation.To).Id == call["selectedCardId"])
                    .Where(e => call["excludeCategories"] == null || e.Operation.To == null || e.Operation.From == null);
                return new AlfFinancesOperationListResponse
                {
                    AlfServiceStatus = Status(bank),
                    Operations = operations.Skip(offset).Take(size).Select(e =>
                    {
                        var (o, part, category) = e;
                        var card = o.From ?? o.To;
                        var rubles = part?.Sum ?? Rest(bank, o);
                        return new AlfOperation
                        {
                            Id = long.Parse(part?.Id ?? o.Id),
                            Date = new DateTimeHolder(o.Date),
                            Comment = part != null ? part.Title : State(bank).Edits.TryGetValue(o.Id, out var edit) && edit.Comment != null ? edit.Comment : o.Counterpart ?? o.Description,
                            CategoryId = category.Id,
                            CategoryName = category.Name,
                            CardNumber = card.Number.Substring(card.Number.Length - 4),
                            CardAmount = Erib.Money(o.AmountFor(card) * rubles / Rubles(bank, o, card), card.Currency),
                            NationalAmount = Erib.Money(Math.Sign(o.AmountFor(card)) * rubles, "RUB"),
                            AvailableCategories = categories.Where(c => c.IncomeType == category.IncomeType)
                                .Select(c => new AlfCategory { Id = c.Id, Name = c.Name, IncomeTypeString = c.IncomeType, CanEdit = c.CanEdit }).ToList(),
                        };
                    }).ToList(),
                };
            });

            Erib.Map(app, bank, Path + "operations/edit.do", call =>
            {
                var state = State(bank);
                var split = state.Parts.FirstOrDefault(p => p.Id == call["id"]);
                var operation = Operations(bank).FirstOrDefault(o => o.Id == (split?.OperationId ?? call["id"]));
                if (operation == null)
                {
                    return Erib.Failed<EmptyResponse>("Операция не найдена.");
                }
                var category = state.Categories.FirstOrDefault(c => c.Id == call["categoryId"]);
                if (category == null || category.IncomeType != (IsIncome(operation) ? "income" : "outcome"))
                {
                    return Erib.Failed<EmptyResponse>("Выберите категорию.", elementId: "categoryId");
                }
                // The parts split off (operations[i]: title, categoryId, a signed sum in roubles) go to their categories.
                var parts = new List<AlfPart>();
                for (var i = 0; call[$"operations[{i}].categoryId"] != null; i++)
                {
                    var partCategory = state.Categories.FirstOrDefault(c => c.Id == call[$"operations[{i}].categoryId"]);
                    if (partCategory == null || partCategory.IncomeType != category.IncomeType)
                    {
                        return Erib.Failed<EmptyResponse>("Выберите категорию.", elementId: $"operations[{i}].categoryId");
                    }
                    decimal.TryParse(call[$"operations[{i}].sum"], NumberStyles.Number, CultureInfo.InvariantCulture, out var sum);
                    parts.Add(new AlfPart { Id = bank.NextId(), OperationId = operation.Id, CategoryId = partCategory.Id, Title = call[$"operations[{i}].title"], Sum = Math.Abs(sum) });
                }
                if (parts.Any(p => p.Sum == 0) || parts.Sum(p => p.Sum) > (split?.Sum ?? Rest(bank, operation)))
                {
                    return Erib.Failed<EmptyResponse>("Сумма части должна быть больше нуля и не больше суммы операции.", elementId: "operations[0].sum");
                }
                state.Parts.AddRange(parts);
                var comment = string.IsNullOrWhiteSpace(call["comment"]) ? null : call["comment"].Trim();
                if (split == null)
                {
                    state.Edits[operation.Id] = (category.Id, comment);
                }
                else
                {
                    (split.CategoryId, split.Title, split.Sum) = (category.Id, comment ?? split.Title, split.Sum - parts.Sum(p => p.Sum));
                    state.Parts.RemoveAll(p => p.Sum == 0);
                }
                state.Modified = DateTime.Now;
                return Erib.Ok();
            });

            // The thanks programme: the bonus balance grows by one point per hundred roubles spent by card.
            Erib.Map(app, bank, "/private/thanks/bonus.do", call => new ThanksBonusResponse
            {
                Url = $"https://thanks.online.example/sbrf-mobile/bonus?clientId={bank.Customer.Login}",
            });
            Erib.Map(app, bank, "/private/thanks/info.do", call => new ThanksResponse
            {
                Thanks = $"<div class=\"balance\">На вашем бонусном счете <span class=\"balance__thanks-count\" id=\"balance-banner\">{Points(bank)}</span> бонусов</div>",
            });
        }

        public static int Points(Bank bank)
        {
            return (int)(Operations(bank).Where(o => !IsIncome(o) && o.To == null).Sum(o => Rubles(bank, o, o.From)) / 100);
        }
    }
}
