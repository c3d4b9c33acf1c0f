/*
 * Gives the same read-only native number and name as IAccountAgreement.
 */
namespace Jaltario.Common.Models
{
    public interface ICardAgreement
    {
        string NumberNative { get; }
        string Name { get; }
    }
}
