/*
 * A Stage Ufs stand that returns empty strings for all of its endpoints and has an empty workflow
 * gate map.
 */
using System.Collections.Generic;
using Jaltario.Requests.Ufs;
using Jaltario.Workflow;

namespace Jaltario.Stands.Ufs
{
    public class StageUfsStand : BaseUfsStand
    {
        public override string SessionUrl { get { return "";} }

        public override string MessagerUrl { get { return ""; } }

        public override string GosPensionTransfer => "";

        public override string GosPensionStatement => "";

        public override string TelecomUrl => "";

        public override string MobileBankUrl => "";

        /// <summary>
        /// Because the property is expression-bodied, every read constructs a new NormalUfsRequest
        /// rather than returning one stored instance.
        /// </summary>
        protected override IUfsRequest Request => new NormalUfsRequest();

        protected override Dictionary<FlowType, string> WorkflowtGateUrls { get; } = new Dictionary<FlowType, string>();

    }
}
