/*
 * Returns the UFS stand in use.
 */
namespace Jaltario.Stands.Ufs
{
    public interface IUfsStandsFactory
    {
        IUfsStand GetCurrentStand();
    }
}
