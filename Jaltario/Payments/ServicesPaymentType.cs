namespace Jaltario.Payments
{
    /// <summary>
    /// none is first, so it is the default value, 0.
    /// </summary>
    public enum ServicesPaymentType
    {
        none,
        category,
        service,
        provider,
        recommendedProvider,
        custom,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Service = service
    }
}
