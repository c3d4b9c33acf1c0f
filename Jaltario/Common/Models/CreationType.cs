namespace Jaltario.Common.Models
{
    /// <summary>
    /// None of the members has an explicit value, so their values follow declaration order,
    /// starting with none at 0.
    /// </summary>
    public enum CreationType
    {
        /// <summary>
        /// The uppercase names are matched by name and must keep their exact spelling.
        /// </summary>
        none, ELVIZO, CARD, UDBO,
        /// <summary>
        /// The name ProfileManager.HaveUdbo reads: a client with the universal banking agreement.
        /// </summary>
        Online = UDBO
    }
}
