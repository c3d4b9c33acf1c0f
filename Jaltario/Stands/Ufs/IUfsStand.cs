/*
 * Describes a UFS stand: a settable host, read-only service URLs, and a workflow gate URL chosen
 * by flow type. The stand is itself an IUfsRequest and also exposes one as Request.
 */
using Jaltario.Requests.Ufs;
using Jaltario.Workflow;

namespace Jaltario.Stands.Ufs
{
    public interface IUfsStand : IUfsRequest
    {
        /// <summary>
        /// Host is the only settable member.
        /// </summary>
        string Host { get; set; }
        string SessionUrl { get; }
        string MessagerUrl { get; }
        string GosPensionTransfer { get; }
        string GosPensionStatement { get; }
        string TelecomUrl { get; }
        string MobileBankUrl { get; }
        string GetWorkflowtGateUrl(FlowType type);

        IUfsRequest Request { get; }
    }
}
