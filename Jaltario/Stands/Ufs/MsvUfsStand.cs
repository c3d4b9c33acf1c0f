/*
 * Describes the MSV stand, which shares the session, pension and workflow paths with IFT and prod
 * and also uses IgnorableSslUfsRequest. The messenger, telecom and mobile bank properties throw
 * NotImplementedForStandException instead of returning a path.
 */
using System.Collections.Generic;
using Jaltario.Requests.Ufs;
using Jaltario.Stands.Ufs;
using Jaltario.Workflow;

namespace Jaltario.Stands.Ufs
{
    public class MsvUfsStand : BaseUfsStand
    {
        public override string SessionUrl
        {
            get { return "/client-session/ufsapi/elvizo/v1/session/create"; }
        }

        public override string MessagerUrl
        {
            // Reading this property always throws, so any code that asks for the messenger URL
            // fails on this stand. The same holds for Telecom and MobileBank below.
            get { throw new NotImplementedForStandException("Messager"); }
        }

        public override string GosPensionTransfer
        {
            get { return "/gov-services/v1/mobile/banking/products/gs/pensiontransfer/application"; }
        }

        public override string GosPensionStatement
        {
            get { return "/gov-services/v1/mobile/banking/products/gs/pensionstatement/application"; }
        }

        public override string TelecomUrl
        {
            get { throw new NotImplementedForStandException("Telecom"); }
        }

        public override string MobileBankUrl
        {
            get { throw new NotImplementedForStandException("MobileBank"); }
        }

        protected override Dictionary<FlowType, string> WorkflowtGateUrls { get; } = new Dictionary<FlowType, string>
        {
            { FlowType.PensionTransfer, "/gov-services/v1/mobile/banking/products/gs/pensiontransfer/application/wf" },
            { FlowType.PensionStatement, "/gov-services/v1/mobile/banking/products/gs/pensionstatement/application/wf" }
        };

        /// <summary>
        /// Uses the same request type as IftUfsStand, whereas ProdUfsStand uses NormalUfsRequest.
        /// </summary>
        protected override IUfsRequest Request { get; } = new IgnorableSslUfsRequest();
    }
}
