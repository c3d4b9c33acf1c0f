/*
 * Drives a server-side workflow process through authenticated POSTs to a gate URL. SetFlow must be
 * called first: it stores the flow type that GateUrl uses to pick the current stand's gate, and
 * GateUrl throws if it is unset. Each command method builds a query from cmd plus a process id and
 * name, then goes through Request, which appends that query to the gate and posts the content with
 * AuthPost. Commands that take no body send an empty object.
 */
using System;
using System.Threading.Tasks;
using Jaltario.Core;
using Jaltario.Fraud;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Stands.Ufs;

namespace Jaltario.Workflow
{
    public partial class WorkflowRequestManager : UfsRequestManagerBase, IWorkflowRequestManager
    {
        /// <summary>
        /// Null until SetFlow is called; once set, it stays set for later calls on this instance.
        /// </summary>
        private FlowType? _flowType;

        public virtual string GateUrl
        {
            get
            {
                if (_flowType == null)
                {
                    throw new NullReferenceException("Didn't SetFlow()");
                }
                return CurrentStand.GetWorkflowtGateUrl(_flowType.Value);
            }
        }

        public WorkflowRequestManager(IUfsStandsFactory ufsStandsFactory,
                                    IUfsAuthService ufsAuthService,
                                    IFraudManager fraudManager,
                                    IAppInfo appInfo)
            : base(ufsStandsFactory,
                   ufsAuthService,
                   fraudManager,
                   appInfo)
        {
        }

        public void SetFlow(FlowType flowType)
        {
            _flowType = flowType;
        }

        public Task<UfsWorkflowResponse> Start(string flowName, object content)
        {
            // For flowName "Pay" the query is cmd=START&name=Pay.
            string urlOption = $"cmd=START&name={flowName}";
            return Request(urlOption, content);
        }

        public Task<UfsWorkflowResponse> Event(string processId, string eventId, object content)
        {
            var urlOption = $"cmd=EVENT&pid={processId}&name={eventId}";
            return Request(urlOption, content);
        }

        public Task<UfsWorkflowResponse> Rollback(string processId, string stepId)
        {
            var urlOption = $"cmd=ROLLBACK&pid={processId}&name={stepId}";
            // Here the name parameter carries the step id rather than an event name.
            return Request(urlOption);
        }

        public Task<UfsWorkflowResponse> Exit(string processId)
        {
            var urlOption = $"cmd=EXIT&pid={processId}";
            return Request(urlOption);
        }

        public Task<UfsWorkflowResponse> Abort(string processId)
        {
            var urlOption = $"cmd=ABORT&pid={processId}";
            return Request(urlOption);
        }

        public Task<UfsWorkflowResponse> History(string processId, string stepId)
        {
            var urlOption = $"cmd=HISTORY&pid={processId}&name={stepId}";
            return Request(urlOption);
        }

        protected Task<UfsWorkflowResponse> Request(string urlOption)
        {
            return Request(urlOption, new object());
        }

        protected async Task<UfsWorkflowResponse> Request(string urlOption, object content)
        {
            // GateUrl is read inside this async method, so a missing SetFlow shows up as a faulted
            // task rather than an exception at call time.
            return await AuthPost<UfsWorkflowResponse>(GateUrl + "?" + urlOption, content);
        }
    }
}
