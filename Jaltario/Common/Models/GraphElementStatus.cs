/*
 * Outcome of a graph element: none, SUCCESS or FAIL; none is zero.
 */
namespace Jaltario.Common.Models
{
    public enum GraphElementStatus
    {
        none, SUCCESS, FAIL
    }
}
