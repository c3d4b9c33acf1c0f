/*
 * Names the four document forms of an automatic transfer claim: edit, delay, recovery and close.
 * Each has the same position as its member in P2PAutoTransferClaimType.
 */
namespace Jaltario.Payments
{
    public enum P2PAutoTransferClaimDocumentType
    {
        EditP2PAutoTransferClaimDocument,
        DelayP2PAutoTransferClaimDocument,
        RecoveryP2PAutoTransferClaimDocument,
        CloseP2PAutoTransferClaimDocument
    }
}
