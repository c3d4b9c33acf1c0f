/*
 * Supplies the Psi Ufs stand's endpoints: relative paths for the session, pension transfer and
 * statement, and mobile bank calls, plus absolute addresses for messaging and telecom. It also
 * holds a NormalUfsRequest created once per stand.
 */
using System.Collections.Generic;
using Jaltario.Requests.Ufs;
using Jaltario.Workflow;

namespace Jaltario.Stands.Ufs
{
    public class PsiUfsStand : BaseUfsStand
    {
        public override string SessionUrl { get { return "/client-session/ufsapi/elvizo/v1/session/create"; } }

        public override string MessagerUrl { get { return "https://merc-psi.bank.example:444/pl-chat-customers-gate-bh-app/services/rest"; } }

        public override string GosPensionTransfer
            => "/gov-services/v1/mobile/banking/products/gs/pensiontransfer/application";

        public override string GosPensionStatement
            => "/gov-services/v1/mobile/banking/products/gs/pensionstatement/application";

        public override string TelecomUrl => "https://api.telecom.example/";

        public override string MobileBankUrl => "/mbperson/ufsapi/mobile/v1/card/phone";

        /// <summary>
        /// Maps each workflow flow type to its gate path, which is its application path with /wf
        /// appended. Only PensionTransfer and PensionStatement have entries, so every other
        /// FlowType value is absent from the map.
        /// </summary>
        protected override Dictionary<FlowType, string> WorkflowtGateUrls { get; } = new Dictionary<FlowType, string>
        {
            { FlowType.PensionTransfer, "/gov-services/v1/mobile/banking/products/gs/pensiontransfer/application/wf" },
            { FlowType.PensionStatement, "/gov-services/v1/mobile/banking/products/gs/pensionstatement/application/wf" }
        };

        protected override IUfsRequest Request { get; } = new NormalUfsRequest();
    }
}
