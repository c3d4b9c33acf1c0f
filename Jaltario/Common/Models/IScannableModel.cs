/*
 * A model implements it to return one string as its scannable value.
 */
namespace Jaltario.Common.Models
{
    public interface IScannableModel
    {
        string GetScannableValue();
    }
}
