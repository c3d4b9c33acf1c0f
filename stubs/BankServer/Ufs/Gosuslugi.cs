// Stands in for the UFS government services (/gov-services/v1/mobile/banking/...): the customer's
// pension transfer and pension statement applications, the workflow gate that walks an
// application through its screens (cmd=START, then cmd=EVENT next/skip/update/rollback/exit by
// pid), the address and region suggestions (from the data file's "gosServices") and the finished
// application's document, which the pension statement sends to the e-mail typed on its screen or
// in its action's dialog (sendEmail).
// The pension statement with no applications lists its promo, whose start begins a new one.
using System.Text;
using System.Text.RegularExpressions;
using Jaltario.Core.Validation.Validators;
using Jaltario.Gosuslugi;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Suggestions;
using Jaltario.Workflow;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Screen = Jaltario.Workflow.Screen;
using StatusType = Jaltario.StatusType;

namespace BankServer.Ufs
{
    /// <summary>An application the customer started: its flow, the step it stands at and the values given.</summary>
    public sealed class GosApplication
    {
        public string Pid;
        public string Flow;
        public int Step;
        public Dictionary<string, string> Values = new Dictionary<string, string>();
        public DateTime LastEdited = DateTime.Now;
        /// <summary>Set when the application was sent: its number at the fund.</summary>
        public string Number;
        /// <summary>Set when the document was sent by e-mail: the address.</summary>
        public string EmailedTo;
    }

    public sealed class GosState
    {
        public List<GosApplication> Applications { get; } = new List<GosApplication>();
        public int LastNumber;
    }

    /// <summary>A screen of a flow: its widgets are built from the application (what was given so far).</summary>
    public sealed class GosStep
    {
        public string State;
        public string Title;
        public Func<GosApplication, List<Widget>> Widgets;
        public List<Event> Events;
    }

    public static class Gosuslugi
    {
        public const string Root = "/gov-services/v1/mobile/banking/products/gs";
        public const string Suggestions = "/gov-services/v1/mobile/banking/suggestions";

        // The products' paths in the gate address and their flow names.
        private static readonly Dictionary<string, string> Products = new Dictionary<string, string>
        {
            { "pensiontransfer", "pensionTransfer" },
            { "pensionstatement", "pensionStatement" },
        };

        public static void Map(WebApplication app, Bank bank)
        {
            foreach (var product in Products)
            {
                var flow = product.Value;
                var path = $"{Root}/{product.Key}/application";
                UfsSessions.MapAuth(app, bank, path + "/list", (c, session) => List(bank, flow));
                UfsSessions.MapAuth(app, bank, path + "/document", (c, session) => Document(bank, c.Query("pid")));
                MapGate(app, bank, path + "/wf", flow);
            }

            UfsSessions.MapAuth(app, bank, Suggestions + "/kladr", (c, session) => Kladr(bank, c.Body));
            UfsSessions.MapAuth(app, bank, Suggestions + "/regions", (c, session) => new UfsContainer<RegionsResponse>
            {
                Success = true,
                Body = new RegionsResponse { Status = StatusType.Ok, Regions = Territories(Data(bank)["regions"], c.Body["query"]?.ToString()) },
            });
            UfsSessions.MapAuth(app, bank, Suggestions + "/districts", (c, session) => new UfsContainer<DistrictsResponse>
            {
                Success = true,
                Body = new DistrictsResponse
                {
                    Status = StatusType.Ok,
                    Districts = Territories(Data(bank)["regions"]?.FirstOrDefault(r => (string)r["code"] == c.Body["code"]?.ToString())?["districts"], c.Body["query"]?.ToString()),
                },
            });
        }

        private static JToken Data(Bank bank) => bank.Data["gosServices"] ?? new JObject();

        /// <summary>The customer's applications of one flow, the last edited first.</summary>
        private static UfsContainer<ListResponse> List(Bank bank, string flow)
        {
            var documents = bank.State<GosState>().Applications.Where(a => a.Flow == flow).OrderByDescending(a => a.LastEdited).Select(a => new Document
            {
                Id = a.Pid,
                Product = new DocumentProduct { Name = Title(flow) },
                Type = a.Number == null ? DocumentType.Draft : flow == "pensionStatement" ? DocumentType.Success : DocumentType.Process,
                Status = a.Number == null ? DocumentStatusType.Saved : flow == "pensionStatement" ? DocumentStatusType.ExecutedEpgu : DocumentStatusType.DispatchedEpgu,
                StatusDescription = a.Number == null ? "Черновик" : $"Заявление № {a.Number} отправлено в Пенсионный фонд",
                LastEdited = a.LastEdited.ToString("dd.MM.yyyy'T'HH:mm:ss"),
            }).ToList();
            var promo = documents.Count == 0 && flow == "pensionStatement" ? new Promo
            {
                Title = "Выписка из Пенсионного фонда",
                ImageStyle = ImageStyleType.PensionStatement,
                Button = new PromoButton { Title = "Заказать выписку" },
                Fields = new List<PromoField>
                {
                    new PromoField { Title = "Без визита в фонд", Value = "Сведения о вашем пенсионном счете за несколько минут" },
                    new PromoField { Title = "Документ под рукой", Value = "Готовую выписку можно открыть в приложении или отправить на e-mail" },
                },
            } : null;
            return new UfsContainer<ListResponse> { Success = true, Body = new ListResponse { Documents = documents, Promo = promo } };
        }

        private static string Title(string flow) =>
            flow == "pensionTransfer" ? "Перевод пенсии в банк" : "Выписка о состоянии пенсионного счета";

        /// <summary>
        /// The gate: its body is the start content (the id of a draft to go on with, or none) or
        /// {"fields": {...}}, so it is read here rather than as an object.
        /// </summary>
        private static void MapGate(WebApplication app, Bank bank, string path, string flow)
        {
            app.MapPost(path, async (HttpContext http) =>
            {
                using var reader = new StreamReader(http.Request.Body, Encoding.UTF8);
                var text = await reader.ReadToEndAsync();
                var body = string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text);
                lock (bank)
                {
                    var call = new UfsCall { Http = http, Bank = bank, Body = body as JObject ?? new JObject() };
                    if (UfsSessions.Find(call) == null)
                    {
                        return UfsSessions.Unauthorized();
                    }
                    var reply = call.Query("cmd") == "START"
                        ? Start(bank, flow, (body as JValue)?.ToString())
                        : Event(bank, flow, call.Query("pid"), call.Query("name"), call.Body["fields"] as JObject);
                    return Results.Text(JsonConvert.SerializeObject(reply), "application/json", Encoding.UTF8);
                }
            });
        }

        private static UfsWorkflowResponse Start(Bank bank, string flow, string applicationId)
        {
            var state = bank.State<GosState>();
            // A draft goes on where it was left; a sent application shows its last screen with its document.
            var application = state.Applications.FirstOrDefault(a => a.Pid == applicationId && a.Flow == flow);
            if (application == null)
            {
                application = new GosApplication { Pid = Guid.NewGuid().ToString("N"), Flow = flow };
                state.Applications.Add(application);
            }
            return StepReply(bank, application);
        }

        private static UfsWorkflowResponse Event(Bank bank, string flow, string pid, string name, JObject fields)
        {
            var state = bank.State<GosState>();
            var application = state.Applications.FirstOrDefault(a => a.Pid == pid && a.Flow == flow);
            if (application == null)
            {
                return Error(flow, pid, "PROCESS_ERROR", "Заявление не найдено.");
            }
            var steps = Steps(bank, flow);
            var step = steps[application.Step];
            // The finished statement's document goes to the e-mail typed in its action's dialog.
            if (name == "sendEmail" && step.State == "sent" && flow == "pensionStatement")
            {
                var email = fields?["sent:inputEmail"]?.ToString().Trim();
                var refusal = Check(step.Widgets(application), new Dictionary<string, string> { { "sent:inputEmail", email } });
                if (refusal != null)
                {
                    return Error(flow, pid, "FIELD_VALIDATION_ERROR", refusal);
                }
                Email(application, email);
                return StepReply(bank, application);
            }
            if (name == "exit" || application.Step == steps.Count - 1)
            {
                // Leaving keeps a draft in the list; a sent application has nothing more to do.
                return new UfsWorkflowResponse
                {
                    Success = true,
                    Status = StatusType.Done,
                    Body = new WorkflowResponse { Result = ResultType.End, Pid = pid, Flow = flow, State = "end", History = new List<HistoryItem>() },
                };
            }
            if (name == "rollback")
            {
                if (application.Step == 0)
                {
                    return new UfsWorkflowResponse { Success = true, Status = StatusType.Ok, Body = new WorkflowResponse { Result = ResultType.Success, Pid = pid, Flow = flow, State = "rollback", History = History(bank, application) } };
                }
                application.Step--;
                return StepReply(bank, application);
            }
            // update (a widget's recalculation) is open on every screen; the other events are the screen's own.
            if (name != "update" && step.Events.All(e => e.Name != name))
            {
                return Error(flow, pid, "PROCESS_ERROR", "Действие недоступно на этом шаге.");
            }
            // The values given for the screen's fields are kept, whatever the event, so a draft keeps them;
            // a screen skipped keeps none.
            var ids = step.Widgets(application).SelectMany(w => w.Fields ?? new List<Field>()).Where(f => f.Readonly != true).Select(f => f.Id).ToList();
            if (name == "skip") ids.ForEach(id => application.Values.Remove(id));
            foreach (var value in fields?.Properties().Where(p => ids.Contains(p.Name)) ?? Enumerable.Empty<JProperty>())
            {
                application.Values[value.Name] = value.Value.ToString();
            }
            application.LastEdited = DateTime.Now;
            if (name == "update")
            {
                return StepReply(bank, application);
            }
            if (name == "next")
            {
                var refusal = Check(step.Widgets(application), application.Values);
                if (refusal != null)
                {
                    return Error(flow, pid, "FIELD_VALIDATION_ERROR", refusal);
                }
            }
            application.Step++;
            if (application.Step == steps.Count - 1)
            {
                application.Number = $"{DateTime.Today:yyMMdd}-{++state.LastNumber:D4}";
                // The statement goes to the e-mail its screen asked for, when one was typed.
                if (application.Values.TryGetValue("email:address", out var address) && !string.IsNullOrWhiteSpace(address))
                {
                    Email(application, address.Trim());
                }
            }
            return StepReply(bank, application);
        }

        private static void Email(GosApplication application, string email)
        {
            application.EmailedTo = email;
            Console.WriteLine($"e-mail to {email}: {Title(application.Flow)} № {application.Number}, the document attached");
        }

        /// <summary>The first value that fails its field's validators: the validator's message; null when all pass.</summary>
        private static string Check(List<Widget> widgets, Dictionary<string, string> values)
        {
            foreach (var field in widgets.SelectMany(w => w.Fields ?? new List<Field>()).Where(f => f.Validators != null && f.Readonly != true))
            {
                values.TryGetValue(field.Id, out var value);
                value = value?.Trim() ?? string.Empty;
                foreach (var validator in field.Validators)
                {
                    var failed = validator.Type switch
                    {
                        ValidatorType.Required => value.Length == 0 || (field.Type <= FieldType.Checkbox && value != "true"),
                        ValidatorType.Regexp => value.Length > 0 && !Regex.IsMatch(value, validator.Value),
                        ValidatorType.MinLength => value.Length < int.Parse(validator.Value),
                        ValidatorType.MaxLength => value.Length > int.Parse(validator.Value),
                        _ => false,
                    };
                    if (failed)
                    {
                        return validator.Message;
                    }
                }
                if (field.Type == FieldType.Snils && value.Length > 0 && !new SnilsValidator().IsValid(value))
                {
                    return "Некорректный СНИЛС";
                }
            }
            return null;
        }

        private static UfsWorkflowResponse Error(string flow, string pid, string code, string text) => new UfsWorkflowResponse
        {
            Success = false,
            Status = StatusType.Error,
            Error = new UfsError { Code = code, Title = "Ошибка", Text = text },
            Body = new WorkflowResponse { Result = ResultType.Error, Pid = pid, Flow = flow },
        };

        private static UfsWorkflowResponse StepReply(Bank bank, GosApplication application)
        {
            var step = Steps(bank, application.Flow)[application.Step];
            var widgets = step.Widgets(application);
            // The values given so far are shown again.
            foreach (var field in widgets.SelectMany(w => w.Fields ?? new List<Field>()))
            {
                if (field.Value == null && application.Values.TryGetValue(field.Id, out var value))
                {
                    field.Value = value;
                }
            }
            return new UfsWorkflowResponse
            {
                Success = true,
                Status = StatusType.Ok,
                Body = new WorkflowResponse
                {
                    Result = ResultType.Success,
                    Pid = application.Pid,
                    Flow = application.Flow,
                    State = step.State,
                    History = History(bank, application),
                    Step = new WorkflowStep
                    {
                        Screens = new List<Screen> { new Screen { Title = step.Title, Widgets = widgets } },
                        Events = step.Events,
                        References = References(bank, application),
                    },
                },
            };
        }

        private static List<HistoryItem> History(Bank bank, GosApplication application) =>
            Steps(bank, application.Flow).Take(application.Step + 1).Select((s, i) => new HistoryItem
            {
                Id = s.State,
                Flow = application.Flow,
                State = s.State,
                Title = s.Title,
                Status = i == application.Step ? HistoryStatusType.Active : HistoryStatusType.Disabled,
            }).ToList();

        private static Dictionary<string, Reference> References(Bank bank, GosApplication application) => new Dictionary<string, Reference>
        {
            { "funds", new Reference { Items = Data(bank)["funds"]?.ToObject<List<ReferenceItem>>() ?? new List<ReferenceItem>() } },
            { "cards", new Reference { Items = bank.OfKind(ProductKinds.Cards).Where(c => c.State != "delivery").Select(c => new ReferenceItem { Title = $"{c.Name} •• {c.Number.Substring(c.Number.Length - 4)}", Value = c.Id }).ToList() } },
            {
                "documentActions", new Reference { Items = new List<ReferenceItem>
                {
                    new ReferenceItem { Title = "Открыть документ", Properties = Properties(("actionType", "openDocument")) },
                }.Concat(application.Flow == "pensionTransfer" ? new ReferenceItem[0] : new[]
                {
                    new ReferenceItem
                    {
                        Title = "Отправить на e-mail",
                        Properties = Properties(("actionType", "sendEmail"), ("screenTitle", "Отправить выписку"), ("screenDescription", "Выписка придет на указанный адрес электронной почты."),
                            ("eventButtonTitle", "Отправить"), ("eventName", "sendEmail")),
                    },
                }).ToList() }
            },
        };

        // The steps of each flow; the last one shows the sent application.
        private static List<GosStep> Steps(Bank bank, string flow)
        {
            var next = new Event { Name = "next", Type = EventType.Next, Title = "Продолжить" };
            var back = new Event { Name = "rollback", Type = EventType.Rollback, Title = "Назад", Hidden = true };
            var exit = new Event { Name = "exit", Type = EventType.Exit, Title = "Выйти" };
            var personal = new GosStep
            {
                State = "personal",
                Title = "Данные заявителя",
                Events = new List<Event> { next, exit },
                Widgets = a => new List<Widget>
                {
                    Info("Заявитель", $"{bank.Customer.SurName} {bank.Customer.FirstName} {bank.Customer.PatrName}"),
                    new Widget
                    {
                        Type = WidgetType.Snils,
                        Title = "СНИЛС",
                        Fields = new List<Field> { Input("personal:snils", FieldType.Snils, "СНИЛС", Required("Необходимо ввести СНИЛС")) },
                    },
                },
            };
            var send = new Event { Name = "next", Type = EventType.Next, Title = "Отправить" };
            var done = new Event { Name = "next", Type = EventType.Next, Title = "Готово" };
            if (flow == "pensionTransfer")
            {
                personal.Widgets = Join(personal.Widgets, a => new List<Widget>
                {
                    new Widget
                    {
                        Type = WidgetType.FlatAddress,
                        Title = "Адрес регистрации",
                        Properties = Properties(("URL", Suggestions + "/kladr")),
                        Fields = new List<Field>
                        {
                            Input("address:city", FieldType.Text, "Населенный пункт", Required("Поле «Город» должно быть заполнено")),
                            Input("address:street", FieldType.Text, "Улица"),
                            Input("address:noStreet", FieldType.Checkbox, "Нет улицы"),
                            Input("address:house", FieldType.Text, "Дом", Required("Поле «Дом» должно быть заполнено")),
                            Input("address:flat", FieldType.Text, "Квартира"),
                            Input("address:noFlat", FieldType.Checkbox, "Нет квартиры"),
                            Input("address:kladrId", FieldType.Hidden, null),
                            Input("address:postalCode", FieldType.Hidden, null),
                            Input("address:okato", FieldType.Hidden, null),
                        },
                    },
                });
                return new List<GosStep>
                {
                    personal,
                    new GosStep
                    {
                        State = "fund",
                        Title = "Куда перевести пенсию",
                        Events = new List<Event> { next, back, exit },
                        Widgets = a => new List<Widget>
                        {
                            new Widget
                            {
                                Title = "Выплата",
                                Fields = new List<Field>
                                {
                                    new Field { Id = "fund:payer", Type = FieldType.Select, ReferenceId = "funds", Title = "Кто выплачивает пенсию", Validators = Required("Выберите фонд") },
                                    new Field { Id = "fund:card", Type = FieldType.Select, ReferenceId = "cards", Title = "Карта для зачисления", Validators = Required("Выберите карту") },
                                },
                            },
                            new Widget
                            {
                                Type = WidgetType.RegionDistrict,
                                Title = "Отделение Пенсионного фонда",
                                Properties = Properties(("regionURL", Suggestions + "/regions"), ("districtURL", Suggestions + "/districts")),
                                Fields = new List<Field>
                                {
                                    Input("fund:region", FieldType.Text, "Регион"),
                                    Input("fund:district", FieldType.Text, "Район"),
                                    Input("fund:regionCode", FieldType.Hidden, null, Required("Выберите регион из списка")),
                                    Input("fund:districtCode", FieldType.Hidden, null, Required("Выберите район из списка")),
                                },
                            },
                        },
                    },
                    Confirm(bank, "Проверьте заявление", send, back, exit),
                    Sent(bank, "Заявление отправлено", "Заявление о переводе пенсии.txt", done),
                };
            }
            return new List<GosStep>
            {
                personal,
                new GosStep
                {
                    State = "email",
                    Title = "Куда прислать выписку",
                    Events = new List<Event> { next, new Event { Name = "skip", Type = EventType.Skip, Title = "Пропустить" }, back, exit },
                    Widgets = a => new List<Widget>
                    {
                        new Widget
                        {
                            Title = "Электронная почта",
                            Description = "Выписку можно также открыть в приложении.",
                            Fields = new List<Field> { Input("email:address", FieldType.Text, "E-mail", new List<ValidatorItem> { new ValidatorItem { Type = ValidatorType.Regexp, Value = "^[^@\\s]+@[^@\\s]+\\.[^@\\s]+$", Message = "Неверный адрес электронной почты" } }) },
                        },
                    },
                },
                Confirm(bank, "Проверьте запрос", send, back, exit),
                Sent(bank, "Выписка готова", "Выписка о состоянии пенсионного счета.txt", done),
            };
        }

        /// <summary>The values given so far, each as a line, and the consent.</summary>
        private static GosStep Confirm(Bank bank, string title, params Event[] events) => new GosStep
        {
            State = "confirm",
            Title = title,
            Events = events.ToList(),
            Widgets = a => Summary(bank, a).Select(line => Info(line.Key, line.Value))
                .Append(new Widget
                {
                    // A field of no type is the screen's checkbox.
                    Fields = new List<Field> { Input("confirm:agree", FieldType.None, "Согласен на обработку персональных данных", Required("Необходимо согласие на обработку данных")) },
                }).ToList(),
        };

        private static GosStep Sent(Bank bank, string title, string documentName, Event done) => new GosStep
        {
            State = "sent",
            Title = title,
            Events = new List<Event> { done },
            Widgets = a => new List<Widget>
            {
                new Widget
                {
                    Type = WidgetType.GosRequestStatus,
                    Fields = new List<Field> { new Field { Id = "sent:status", Type = FieldType.Info, Title = $"Заявление № {a.Number}", Description = a.Flow == "pensionTransfer" ? "Отправлено в Пенсионный фонд" : "Исполнено" } },
                },
                new Widget
                {
                    Type = WidgetType.GosDocumentActionCustom,
                    Properties = Properties(("referenceId", "documentActions"), ("documentUrl", $"{Root}/{a.Flow.ToLowerInvariant()}/application/document?pid={a.Pid}"), ("documentName", documentName)),
                    // The statement's e-mail action asks for the address in this field.
                    Fields = a.Flow == "pensionTransfer" ? new List<Field>() : new List<Field>
                    {
                        Input("sent:inputEmail", FieldType.Text, "E-mail", Required("Введите адрес электронной почты").Append(new ValidatorItem { Type = ValidatorType.Regexp, Value = "^[^@\\s]+@[^@\\s]+\\.[^@\\s]+$", Message = "Неверный адрес электронной почты" }).ToList()),
                    },
                },
            }.Concat(a.EmailedTo == null ? new List<Widget>() : new List<Widget> { Info("Отправлено на e-mail", a.EmailedTo) }).ToList(),
        };

        /// <summary>What the application says, line by line: the titles of the fields given and their values.</summary>
        private static List<KeyValuePair<string, string>> Summary(Bank bank, GosApplication application)
        {
            var lines = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Заявитель", $"{bank.Customer.SurName} {bank.Customer.FirstName} {bank.Customer.PatrName}"),
            };
            void Add(string title, params string[] ids)
            {
                var value = string.Join(", ", ids.Select(id => application.Values.TryGetValue(id, out var v) ? v : null).Where(v => !string.IsNullOrWhiteSpace(v) && v != "true" && v != "false"));
                if (value.Length > 0)
                {
                    lines.Add(new KeyValuePair<string, string>(title, value));
                }
            }
            Add("СНИЛС", "personal:snils");
            Add("Адрес регистрации", "address:postalCode", "address:city", "address:street", "address:house", "address:flat");
            var fund = Data(bank)["funds"]?.FirstOrDefault(f => (string)f["value"] == (application.Values.TryGetValue("fund:payer", out var payer) ? payer : null));
            if (fund != null)
            {
                lines.Add(new KeyValuePair<string, string>("Выплачивает", (string)fund["title"]));
            }
            var card = bank.Product(ProductKinds.Cards, application.Values.TryGetValue("fund:card", out var cardId) ? cardId : null);
            if (card != null)
            {
                lines.Add(new KeyValuePair<string, string>("Карта", $"{card.Name} •• {card.Number.Substring(card.Number.Length - 4)}"));
            }
            Add("Отделение фонда", "fund:region", "fund:district");
            Add("E-mail", "email:address");
            return lines;
        }

        /// <summary>The sent application's document, as text, base64 in the reply.</summary>
        private static object Document(Bank bank, string pid)
        {
            var application = bank.State<GosState>().Applications.FirstOrDefault(a => a.Pid == pid && a.Number != null);
            if (application == null)
            {
                return new UfsContainer<DocumentResponse> { Error = new UfsError { Code = "DOCUMENT_INFORMING_ERROR", Text = "Документ не найден." } };
            }
            var text = new StringBuilder()
                .AppendLine(Title(application.Flow))
                .AppendLine($"№ {application.Number} от {application.LastEdited:dd.MM.yyyy}")
                .AppendLine();
            foreach (var line in Summary(bank, application))
            {
                text.AppendLine($"{line.Key}: {line.Value}");
            }
            return new UfsContainer<DocumentResponse> { Success = true, Body = new DocumentResponse { Document = Convert.ToBase64String(Encoding.UTF8.GetBytes(text.ToString())) } };
        }

        /// <summary>City, street or house suggestions from the data file's address list.</summary>
        private static UfsContainer<KladrResponse> Kladr(Bank bank, JObject body)
        {
            var query = body["query"]?.ToString() ?? string.Empty;
            var kladrId = body["kladrId"]?.ToString();
            var count = body["count"]?.ToObject<int>() ?? 20;
            var found = new List<Suggestion>();
            foreach (var city in Data(bank)["kladr"] ?? new JArray())
            {
                var citySuggestion = city.ToObject<Suggestion>();
                if (body["type"]?.ToString() == "city")
                {
                    if (Matches(citySuggestion.City, query)) found.Add(citySuggestion);
                    continue;
                }
                foreach (var street in city["streets"] ?? new JArray())
                {
                    var streetSuggestion = city.ToObject<Suggestion>();
                    streetSuggestion.KladrId = (string)street["kladrId"];
                    streetSuggestion.StreetType = (string)street["streetType"];
                    streetSuggestion.Street = (string)street["street"];
                    streetSuggestion.PostalCode = (string)street["postalCode"] ?? citySuggestion.PostalCode;
                    if (body["type"]?.ToString() == "street")
                    {
                        if (citySuggestion.KladrId == kladrId && Matches(streetSuggestion.Street, query)) found.Add(streetSuggestion);
                        continue;
                    }
                    if (streetSuggestion.KladrId != kladrId) continue;
                    var houses = street["houses"]?.ToObject<List<string>>() ?? new List<string>();
                    for (var i = 0; i < houses.Count; i++)
                    {
                        if (!houses[i].StartsWith(query, StringComparison.OrdinalIgnoreCase)) continue;
                        var house = JObject.FromObject(streetSuggestion).ToObject<Suggestion>();
                        house.KladrId = $"{streetSuggestion.KladrId}{i + 1:D4}";
                        house.HouseType = "д";
                        house.House = houses[i];
                        found.Add(house);
                    }
                }
            }
            return new UfsContainer<KladrResponse> { Success = true, Body = new KladrResponse { Status = StatusType.Ok, Suggestions = found.Take(count).ToList() } };
        }

        private static List<TerritorialItem> Territories(JToken items, string query) =>
            (items?.ToObject<List<TerritorialItem>>() ?? new List<TerritorialItem>()).Where(t => Matches(t.Name, query)).ToList();

        private static bool Matches(string name, string query) =>
            !string.IsNullOrEmpty(name) && name.IndexOf(query ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0;

        private static Widget Info(string title, string value) => new Widget
        {
            Type = WidgetType.MessageView,
            Properties = Properties(("type", "info")),
            Fields = new List<Field> { new Field { Id = "info:" + title, Type = FieldType.Info, Title = title, Value = value, Readonly = true } },
        };

        private static Field Input(string id, FieldType type, string title, List<ValidatorItem> validators = null) =>
            new Field { Id = id, Type = type, Title = title, Validators = validators };

        private static List<ValidatorItem> Required(string message) =>
            new List<ValidatorItem> { new ValidatorItem { Type = ValidatorType.Required, Message = message } };

        private static PrimitiveKeyValue Properties(params (string Key, string Value)[] values)
        {
            var properties = new PrimitiveKeyValue();
            foreach (var (key, value) in values)
            {
                properties[key] = value;
            }
            return properties;
        }

        private static Func<GosApplication, List<Widget>> Join(Func<GosApplication, List<Widget>> first, Func<GosApplication, List<Widget>> second) =>
            a => first(a).Concat(second(a)).ToList();
    }
}
