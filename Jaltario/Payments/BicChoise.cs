/*
 * Two members, BIC and bic, that differ only in letter case.
 */
namespace Jaltario.Payments
{
    public enum BicChoise
    {
        BIC,
        bic
    }
}
