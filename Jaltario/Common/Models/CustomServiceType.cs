namespace Jaltario.Common.Models
{
    /// <summary>
    /// None is 0, the default for a field of this type that has not been set.
    /// </summary>
    public enum CustomServiceType
    {
        /// <summary>
        /// Names are compared or serialized as written, so keep the casing.
        /// </summary>
        None,
        Itunes,
        AnyMobile,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        ItunesFreePayment = Itunes
    }
}
