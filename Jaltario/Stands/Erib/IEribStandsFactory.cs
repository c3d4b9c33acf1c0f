/*
 * Returns the stand in use, which is also the object that sends requests.
 */
namespace Jaltario.Stands.Erib
{
    public interface IEribStandsFactory
    {
        IEribStand GetCurrentStand();
    }
}
