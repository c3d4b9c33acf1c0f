/*
 * Binds the demo stand's fixed, relative endpoint paths for every UFS service and both workflow
 * gates to a DemoUfsRequest. It is the only stand shown that overrides PrepareUrl, and it does so
 * by returning each path untouched.
 */
using Jaltario.Requests.Ufs;
using Jaltario.Requests.Ufs.Demo;
using Jaltario.Stands.Ufs;
using Jaltario.Workflow;
using System.Collections.Generic;

namespace Jaltario.Stands.Ufs
{
    public class DemoUfsStand : BaseUfsStand
    {
        public override string SessionUrl
        {
            get { return "/demo/session";}
        }

        public override string MessagerUrl
        {
            get { return "/demo/messager"; }
        }

        public override string GosPensionTransfer
        {
            get { return "/demo/gos/PensionTransfer"; }
        }

        public override string GosPensionStatement
        {
            get { return "/demo/gos/PensionStatement"; }
        }

        public override string TelecomUrl
        {
            get { return "/demo/telecom/"; }
        }

        public override string MobileBankUrl
        {
            get { return "/demo/mobilebank"; }
        }

        /// <summary>
        /// Only PensionTransfer and PensionStatement have gate entries, so any other FlowType has
        /// no path in this stand.
        /// </summary>
        protected override Dictionary<FlowType, string> WorkflowtGateUrls { get; } = new Dictionary<FlowType, string>
        {
            { FlowType.PensionTransfer, "/demo/workflowGov/PensionTransfer" },
            { FlowType.PensionStatement, "/demo/workflowGov/PensionStatement" }
        };


        protected override IUfsRequest Request { get; } = new DemoUfsRequest();

        /// <summary>
        /// Hands the path back exactly as given, so no transformation happens at this step for demo
        /// paths.
        /// </summary>
        protected override string PrepareUrl(string path)
        {
            return path;
        }
    }
}
