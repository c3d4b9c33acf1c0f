/*
 * Availability status with the values none, available and notAvailable; none is zero.
 */
namespace Jaltario.Common.Models
{
    public enum EribTempStatus
    {
        none,
        available,
        notAvailable
    }
}
