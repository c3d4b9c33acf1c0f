using System;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Etsms.AuxiliaryFunctions;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Stands.Ufs;
using Newtonsoft.Json;

namespace Jaltario.Workflow
{
    /// <summary>
    /// Реализация сервиса процессов.
    /// </summary>
    public class WorkflowService : IWorkflowService
    {
        /// <summary>
        /// Менеджер запросов по работе с процессами.
        /// </summary>
        private IWorkflowRequestManager _requestManager;

        /// <summary>
        /// Ответ обращения к процессу.
        /// </summary>
        private WorkflowResponse _workflowResponse;

        /// <summary>
        /// Менеджер запроса перехода во внешнее приложение.
        /// </summary>
        private class ServerWorkflowRequestManager : WorkflowRequestManager
        {
            /// <summary>
            /// Адрес шлюза.
            /// </summary>
            private string _gateUrl;

            /// <summary>
            /// Конструктор.
            /// </summary>
            /// <param name="ufsStandsFactory"></param>
            /// <param name="ufsAuthService"></param>
            /// <param name="fraudManager"></param>
            /// <param name="appInfo"></param>
            public ServerWorkflowRequestManager(IUfsStandsFactory ufsStandsFactory, IUfsAuthService ufsAuthService, Fraud.IFraudManager fraudManager, Core.IAppInfo appInfo) 
                : base(ufsStandsFactory, ufsAuthService, fraudManager, appInfo)
            {
            }

            /// <summary>
            /// Адрес шлюза.
            /// </summary>
            public override string GateUrl => _gateUrl;

            /// <summary>
            /// Устанавливает адрес шлюза.
            /// </summary>
            /// <param name="gateUrl">Адрес шлюза.</param>
            public void SetGateUrl(string gateUrl)
            {
                // The gate URL is set after construction, so GateUrl is null until this call.
                _gateUrl = gateUrl;
            }
        }

        /// <summary>
        /// Пустой объект.
        /// </summary>
        private static readonly object EmptyObject = new object();

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="requestManager">Менеджер запросов по работе с процессами.</param>
        public WorkflowService(IWorkflowRequestManager requestManager)
        {
            // _workflowResponse stays null until StartAsync; SendEventAsync, RollbackAsync and
            // ExitAsync read its Pid and need a started process.
            _requestManager = requestManager;
        }

        /// <summary>
        /// Обрабатывает ответ на запрос.
        /// </summary>
        /// <param name="response">Ответ на запрос.</param>
        private async Task<WorkflowResult> ParseResponse(UfsWorkflowResponse response)
        {
            switch (response.Status)
            {
                //Ошибка, нет данных.
                case StatusType.Error:

                    // For errors the flow comes from the result if one is present; otherwise Flow
                    // is null.
                    var responseType = response.GetErrorResponseType();
                    return new WorkflowResult(response.Error, responseType, response.GetResult()?.Flow);

                //Открыть внешний сервис.
                case StatusType.External:

                    // An External status must carry a URL; a blank one throws before any request
                    // is made.
                    var url = response.GetResult()?.Url;

                    if (string.IsNullOrWhiteSpace(url))
                        throw new Exception("Не передан внешний Url");

                    try
                    {
                        // Relative URLs are joined to the host part of the current gate.
                        var externalUrl = CreateExternalUrl(url);
                        //запрос внешнего процесса
                        var externalResponse = await OnExternal(externalUrl, _workflowResponse.Pid, "next");

                        //вернемся в процесс, в котором запрашивали КУ
                        if (externalResponse.Status == StatusType.Done)
                        {
                            // A Done hand-off returns to the calling process: if the flow is
                            // unchanged, the step saved at start is shown again.
                            var doneResponse = externalResponse.GetResult();
                            var doneStep = doneResponse.Flow == _workflowResponse.Flow ? _workflowResponse.Step : doneResponse.Step;
                            var doneResult = new WorkflowResult(doneStep, doneResponse.Flow);
                            return doneResult;
                        }

                        // Other statuses are parsed without the External branch, so a chained
                        // hand-off hits the default case and throws.
                        return await ParseResponseResult(externalResponse);
                    }
                    catch (CloneNotSupportedException ex)
                    {
                        // Rethrown so this exception type skips the error screen built below.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // Any other failure rewrites a copy of the saved step, which stays for a
                        // later Done hand-off; it needs a "completed" event, since Single throws
                        // when there are none or several, and at least one screen.
                        var outStep = JsonConvert.DeserializeObject<WorkflowStep>(JsonConvert.SerializeObject(_workflowResponse.Step));
                        var event0 = outStep.Events.Single(e => e.Name == "completed");
                        var fieldMessage = new Field
                        {
                            Description = ex.Message
                        };


                        var widget = new Widget
                        {
                            Type = WidgetType.MessageView,
                            Description = ex.Message,
                            Fields = new[] { fieldMessage }.ToList()
                        };
                        // The first screen's widgets are replaced by a single message widget.
                        outStep.Screens.First().Widgets.Clear();
                        outStep.Screens.First().Widgets.Add(widget);

                        // The events are replaced by one "error" event that keeps the title of
                        // "completed".
                        outStep.Events.Clear();
                        outStep.Events.Add(new Event { Name = "error", Title = event0.Title, Description = ex.Message });
                        // Flow is null here, unlike the Done hand-off result.
                        return new WorkflowResult(outStep, null);
                    }

                //Выполнено.
                case StatusType.Done:

                    //Конец.
                    return new WorkflowResult(WorkflowResponseType.EndProcess);

                //Обычный случай.
                case StatusType.Ok:

                    //Ответ по процессу.
                    var result = response.GetResult();
                    // A rollback with no step yields a null step, not an error.
                    var step = (result.Step == null && result.State == "rollback") ? null : result.Step;
                    return new WorkflowResult(step, result.Flow);
                
                // Any status not handled above throws.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Обрабатывает результат запроса.
        /// </summary>
        /// <param name="response">Ответ на запрос.</param>
        private async Task<WorkflowResult> ParseResponseResult(UfsWorkflowResponse response)
        {
            switch (response.Status)
            {
                //Ошибка, нет данных.
                case StatusType.Error:

                    var responseType = response.GetErrorResponseType();
                    return new WorkflowResult(response.Error, responseType, response.GetResult()?.Flow);

                //Выполнено.
                case StatusType.Done:

                    //Конец.
                    return new WorkflowResult(WorkflowResponseType.EndProcess);

                //Обычный случай.
                case StatusType.Ok:

                    //Ответ по процессу.
                    var result = response.GetResult();
                    var step = (result.Step == null && result.State == "rollback") ? null : result.Step;
                    return new WorkflowResult(step, result.Flow);

                default:

                    // This also catches External, which is not handled in this method.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Создаёт url для внешнего сервиса.
        /// </summary>
        /// <param name="externalUrl">Части url-а для обращения к внешнему сервису из Response.</param>
        /// <returns>URL для запроса во внешний сервис.</returns>
        private string CreateExternalUrl(string externalUrl)
        {
            //Если адрес начинается c http, то вернем его
            if (externalUrl.StartsWith("http")) return externalUrl;

            const string HttpProtocol = "https://";
            //Может быть заканчивается с указанием entries
            var splitIndex = _requestManager.GateUrl.IndexOf("/", HttpProtocol.Length + 1, StringComparison.OrdinalIgnoreCase);
            //А можеть и не закончиться
            var gateUrl = splitIndex > 0 ? _requestManager.GateUrl.Substring(0, splitIndex) : _requestManager.GateUrl;

            // With an empty gate the URL is returned unchanged; with an empty URL the gate alone
            // is returned.
            if (gateUrl.Length == 0) return externalUrl;
            if (externalUrl.Length == 0) return gateUrl;

            return string.Format("{0}/{1}", gateUrl.TrimEnd('/', '\\'), externalUrl.TrimStart('/', '\\'));
        }

        /// <summary>
        /// Обращение к внешнему сервису.
        /// </summary>
        /// <param name="externalUrl">URL сервиса.</param>
        private async Task<UfsWorkflowResponse> OnExternal(string externalUrl, string pid, string eventName)
        {
            //При переходе на разные стенды переадресация выполняется уже позже SberExternal обрабатывет его и выдает новый внешний урл, уже на новом стенде
            var requestManager = new ServerWorkflowRequestManager(Caliburn.Micro.IoC.Get<IUfsStandsFactory>(), new UfsMockAuthService(), null, Caliburn.Micro.IoC.Get<Core.IAppInfo>());
            // A separate manager is created per call with a mock auth service and a null fraud
            // manager, and its gate set to the external URL (absolute, so any stand passes it on).
            requestManager.SetGateUrl(externalUrl);
            // The current pid is sent on with an empty body.
            return await requestManager.EventAsync(eventName, pid, EmptyObject);
        }

        /// <summary>
        /// Запрос шага.
        /// </summary>
        /// <param name="flowType">Процесс.</param>
        /// <param name="content">Контент (например карта источника).</param>
        /// <returns>Шаг.</returns>
        public async Task<WorkflowResult> StartAsync(FlowType flowType, object content)
        {
            // _workflowResponse is saved before the response is parsed, so a hand-off during start
            // reads the current process.
            var ret = await _requestManager.RequestAsync(flowType, content);
            _workflowResponse = ret.GetResult();
            var response = await ParseResponse(ret);

            return response;
        }

        /// <summary>
        /// Sends any named event for the current pid; it does not replace _workflowResponse.
        /// </summary>
        public async Task<WorkflowResult> SendEventAsync(string eventId, object content)
        {
            var ret = await _requestManager.EventAsync(eventId, _workflowResponse.Pid, content);
            var response = await ParseResponse(ret);

            return response;
        }

        /// <summary>
        /// Запрос ролбэка шага.
        /// </summary>
        /// <returns>Шаг.</returns>
        public async Task<WorkflowResult> RollbackAsync()
        {
            // Active history entries are removed before parsing when a result with a History list
            // is present.
            var ret = await _requestManager.EventAsync("rollback", _workflowResponse.Pid, EmptyObject);

            //При ролбеке нужно очистить историю от активной страницы.
            ret.GetResult()?.History?.RemoveAll(s => s?.Status == HistoryStatusType.Active);

            var response = await ParseResponse(ret);

            return response;
        }

        /// <summary>
        /// Запрос следующего шага текущего процесса.
        /// </summary>
        /// <param name="content">Контент (например карта источника).</param>
        public Task<WorkflowResult> NextAsync(object content)
        {
            return SendEventAsync("next", content);
        }

        /// <summary>
        /// Запрос пропуска шага текущего процесса.
        /// </summary>
        public Task<WorkflowResult> SkipAsync()
        {
            return SendEventAsync("skip", EmptyObject);
        }

        /// <summary>
        /// Запрос обновления контента запущенного процесса
        /// (пересчета).
        /// </summary>
        /// <param name="content">Контент (например карта источника).</param>
        public Task<WorkflowResult> UpdateAsync(object content)
        {
            return SendEventAsync("update", content);
        }

        /// <summary>
        /// Запрос выхода из текущего запущенного процесса.
        /// </summary>
        public async Task<WorkflowResult> ExitAsync()
        {
            // The state is cleared after the exit response is parsed, so a later event without a
            // new start fails.
            var ret = await _requestManager.EventAsync("exit", _workflowResponse.Pid, EmptyObject);
            var response = await ParseResponse(ret);

            _workflowResponse = null;

            return response;
        }
    }
}
