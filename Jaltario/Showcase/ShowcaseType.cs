namespace Jaltario.Showcase
{
    /// <summary>
    /// None is first, so it is the default value, 0.
    /// </summary>
    public enum ShowcaseType
    {
        None,
        BankService,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Services = BankService
    }
}
