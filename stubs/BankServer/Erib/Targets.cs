// Stands in for the node's savings goals (/private/finances/targets/...): a goal created (with
// its picture) is a product of the kind targets, with an account claim that confirm.do executes;
// edit.do changes it, terms.do gives the terms of the goal's account. The goal's pictures are
// served back under /images/goals/.
using System.Globalization;
using Jaltario.Common.Models;
using Jaltario.DepositOpening;

namespace BankServer.Erib
{
    /// <summary>The pictures the customer gave the goals, by goal id.</summary>
    public sealed class GoalPictures : Dictionary<string, byte[]>
    {
    }

    public static class Targets
    {
        private const string Path = "/private/finances/targets/";

        /// <summary>The rate of a goal's account, percent.</summary>
        private const decimal Rate = 1.5m;

        /// <summary>The goal types the app lists, by the names it shows (its own list); a goal of one of them needs no name of its own.</summary>
        private static readonly Dictionary<string, string> TypeNames = new Jaltario.Api.Common.Managers.TargetsManager(null, null, null, null)
            .GetTargetsDictionary().Where(t => t.Type.Value != TargetType.OTHER).ToDictionary(t => t.Type.Value.ToString(), t => t.Description);

        public static void Map(WebApplication app, Bank bank)
        {
            Erib.Map(app, bank, Path + "create.do", call =>
            {
                var refusal = Check(call, call["type"]);
                if (refusal != null)
                {
                    return Erib.Failed<TargetCreateResponse>(refusal);
                }
                var goal = new Product
                {
                    Kind = ProductKinds.Targets,
                    Id = bank.NextId(),
                    Currency = string.IsNullOrEmpty(call["currency"]) ? "RUB" : call["currency"],
                    OpenDate = DateTime.Today,
                    Rate = Rate,
                    // Without a claim the goal's account is there at once; else confirm.do opens it.
                    State = call["withoutClaim"] == "true" ? null : nameof(TargetStatus.claimNotConfirmed),
                };
                goal.Number = $"42305810438{goal.Id.PadLeft(9, '0')}";
                Fill(call, goal);
                bank.Products.Add(goal);
                return new TargetCreateResponse { Target = Reply(bank, goal) };
            });

            Erib.Map(app, bank, Path + "edit.do", call => Products.Find(call, ProductKinds.Targets, goal =>
            {
                var refusal = Check(call, goal.Type);
                if (refusal != null)
                {
                    return Erib.Failed<EmptyResponse>(refusal);
                }
                Fill(call, goal);
                if (call["deleteImage"] == "true")
                {
                    bank.State<GoalPictures>().Remove(goal.Id);
                }
                return Erib.Ok();
            }));

            Erib.Map(app, bank, Path + "confirm.do", call => Products.Find(call, ProductKinds.Targets, goal =>
            {
                goal.State = null;
                goal.OpenDate = DateTime.Today;
                return Erib.Ok();
            }));

            Erib.Map(app, bank, Path + "terms.do", call =>
            {
                var details = bank.Section<BankDetails>("bankDetails");
                return new TermsResponse
                {
                    Text = $"Счет цели открывается в {details?.BankName} на имя {Products.FullName(bank)} бессрочно. " +
                           $"Пополнение и списание без ограничений, неснижаемого остатка нет. " +
                           $"На остаток начисляется {Rate.ToString("0.0", CultureInfo.InvariantCulture)}% годовых, проценты причисляются к счету ежемесячно.",
                };
            });

            app.MapGet("/images/goals/{id}.png", (string id) =>
            {
                lock (bank)
                {
                    return bank.State<GoalPictures>().TryGetValue(id, out var picture) ? Results.Bytes(picture, "image/jpeg") : Results.NotFound();
                }
            });
        }

        /// <summary>What the form of a goal of the type lacks, or null.</summary>
        private static string Check(Call call, string type)
        {
            if (string.IsNullOrWhiteSpace(call["name"]) && !TypeNames.ContainsKey(type ?? ""))
            {
                return "Введите название цели.";
            }
            if (!(Claims.Amount(call["amount"]) > 0))
            {
                return "Введите сумму, которую хотите накопить.";
            }
            return Products.ParseDate(call["date"]) > DateTime.Today ? null : "Дата достижения цели должна быть позже сегодняшней.";
        }

        private static void Fill(Call call, Product goal)
        {
            goal.Type = call["type"] ?? goal.Type;
            goal.Name = TypeNames.TryGetValue(goal.Type ?? "", out var typeName) ? typeName : call["name"].Trim();
            goal.Comment = call["comment"];
            goal.Amount = Claims.Amount(call["amount"]);
            goal.CloseDate = Products.ParseDate(call["date"]);
            if (call.File != null)
            {
                call.Bank.State<GoalPictures>()[goal.Id] = call.File;
            }
        }

        /// <summary>The goal as the app reads it, with the picture the customer gave it, if any.</summary>
        public static Target Reply(Bank bank, Product goal)
        {
            var target = Products.Target(goal);
            if (bank.State<GoalPictures>().ContainsKey(goal.Id))
            {
                target.Image = new TargetImage { StaticUrl = $"{Images.BaseUrl.Replace("images/", "images/goals/")}{goal.Id}.png" };
            }
            return target;
        }
    }
}
