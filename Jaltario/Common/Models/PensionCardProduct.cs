namespace Jaltario.Common.Models
{
    /// <summary>
    /// A pension card: offered as a resource even though it carries no balance.
    /// </summary>
    public class PensionCardProduct : Card
    {
    }
}
