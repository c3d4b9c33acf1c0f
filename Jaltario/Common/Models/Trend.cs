/*
 * Direction of a rate change, UP or DOWN; IRate wraps it in EnumHolder.
 */
namespace Jaltario.Common.Models
{
    public enum Trend
    {
        none,
        UP,
        DOWN
    }
}
