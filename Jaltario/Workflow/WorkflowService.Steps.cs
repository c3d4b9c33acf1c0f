/*
 * Drives a server-side workflow step by step: Start, Event, Back and Exit each send one request
 * through _requestManager and pass the reply to ParseResponse, which maps it to a WorkflowResult.
 * The last Success body is cached in _workflowResponse, and Event, Back and Exit read its Pid and
 * History, so a successful step must come before them. External results send the request manager
 * to another gate and feed that reply back through ParseResponse until a non-external result
 * arrives.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Caliburn.Micro;
using Newtonsoft.Json;
using Jaltario.Core;
using Jaltario.Work.Description.Workflow;
using Jaltario.Workflow.Server;

namespace Jaltario.Workflow
{
    public partial class WorkflowService : IWorkflowService
    {
        public async Task<WorkflowResult> Start(FlowType flowType, object content)
        {
            _requestManager.SetFlow(flowType);
            // Clearing the cached body means Back reports EndProcess until the new flow returns
            // its first Success.
            _workflowResponse = null;
            var response = await _requestManager.Start(flowType.GetFlowName(), content);
            return await ParseResponse(response);
        }

        public async Task<WorkflowResult> Event(string eventId, object content)
        {
            // Uses the Pid of the last Success body, so it depends on a successful earlier step.
            var response = await _requestManager.Event(_workflowResponse.Pid, eventId, content);
            return await ParseResponse(response);
        }

        public async Task<WorkflowResult> Back()
        {
            if (_workflowResponse == null)
            {
                return new WorkflowResult(WorkflowResponseType.EndProcess);
            }
            // Fewer than two History entries leaves nothing behind the first one to roll back to,
            // so the process is exited instead.
            if (_workflowResponse.History == null || _workflowResponse.History.Count < 2)
            {
                // ExitAsync is called without awaiting, so the result returns at once.
                ExitAsync();
                return new WorkflowResult(WorkflowResponseType.EndProcess);
            }
            // The first History entry is skipped and the first later entry with Active status is
            // the target. With entries [A, B (not Active), C (Active)], the rollback goes to C's
            // Id.
            var step = _workflowResponse.History.Skip(1).FirstOrDefault(s => s?.Status == HistoryStatusType.Active);
            if (step == null)
            {
                ExitAsync();
                return new WorkflowResult(WorkflowResponseType.EndProcess);
            }
            var response = await _requestManager.Rollback(_workflowResponse.Pid, step.Id);
            return await ParseResponse(response);
        }

        public async Task<WorkflowResult> Exit()
        {
            var response = await _requestManager.Exit(_workflowResponse.Pid);
            return await ParseResponse(response);
        }

        /// <summary>
        /// The checks run in order: a null reply or a missing body gives InvalidWorkflowData, a
        /// failed reply keeps its error and mapped type, and any other reply is decided by
        /// Body.Result.
        /// </summary>
        public async Task<WorkflowResult> ParseResponse(UfsWorkflowResponse response)
        {
            if (response == null)
            {
                return new WorkflowResult(WorkflowResponseType.InvalidWorkflowData);
            }
            if (!response.Success)
            {
                return new WorkflowResult(response.Error, response.GetErrorResponseType());
            }
            if (response.Body == null)
            {
                return new WorkflowResult(WorkflowResponseType.InvalidWorkflowData);
            }
            return await ParseResponseResult(response);
        }

        private async Task<WorkflowResult> ParseResponseResult(UfsWorkflowResponse response)
        {
            switch (response.Body.Result)
            {
                case ResultType.ExternalEnter:
                {
                    if (string.IsNullOrEmpty(response.Body.Url))
                    {
                        return new WorkflowResult(WorkflowResponseType.InvalidWorkflowData, response.Body.Flow);
                    }
                    // The on-enter event goes to the external gate with the same pid. Its reply is
                    // parsed again, so chained external steps are followed.
                    var workflowResponse = await OnExternal(response.Body.Url, response.Body.Pid, "on-enter");
                    return await ParseResponse(workflowResponse);
                }
                case ResultType.ExternalReturn:
                {
                    if (string.IsNullOrEmpty(response.Body.Url))
                    {
                        return new WorkflowResult(WorkflowResponseType.InvalidWorkflowData, response.Body.Flow);
                    }
                    var workflowResponse = await OnExternal(response.Body.Url, response.Body.Pid, "on-return");
                    var result = await ParseResponse(workflowResponse);
                    return result;
                }
                case ResultType.Success:
                    // Only Success updates the cache. End, Unknown and error results keep the
                    // previous body.
                    _workflowResponse = response.Body;
                    return new WorkflowResult(response.Body.Step, response.Body.Flow);
                case ResultType.End:
                    return new WorkflowResult(WorkflowResponseType.EndProcess, response.Body.Flow);
                default:
                    return new WorkflowResult(WorkflowResponseType.Unknown, response.Body.Flow);
            }
        }

        private async Task<UfsWorkflowResponse> OnExternal(string externalUrl, string pid, string eventName)
        {
            var url = CreateExternalUrl(externalUrl);
            var requestManager = new ServerWorkflowRequestManager(
                IoC.Get<Stands.Ufs.IUfsStandsFactory>(),
                IoC.Get<RequestManagers.Ufs.IUfsAuthService>(),
                IoC.Get<Fraud.IFraudManager>(),
                IoC.Get<IAppInfo>());
            requestManager.SetGateUrl(url);
            // Replacing the shared manager sends every later call to the external gate.
            _requestManager = requestManager;

            return await _requestManager.Event(pid, eventName, EmptyObject);
        }
    }
}
