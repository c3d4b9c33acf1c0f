/*
 * Names four claim actions, edit, delay, recovery and close, in the same order as the document
 * enum.
 */
namespace Jaltario.Payments
{
    public enum P2PAutoTransferClaimType
    {
        EditP2PAutoTransferClaim,
        DelayP2PAutoTransferClaim,
        RecoveryP2PAutoTransferClaim,
        CloseP2PAutoTransferClaim
    }
}
