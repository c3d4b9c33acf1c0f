using System;

namespace Jaltario.Common.Utils
{
    /// <summary>
    /// None is 0 and covers a card subtype that was not recognised or not set.
    /// </summary>
    public enum CardSubType
    {
        None,
        Mir,
        Visa,
        VisaSign,
        MasterCard,
        Pro100,
        Maestro,
        Uek,
        /// <summary>
        /// Values the callers name that the list above lacks.
        /// </summary>
        MomentPayment,
        Fps,
        Elcart,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Other = None,
        Unknown = None,
        MIR = Mir,
        VISA = Visa,
        MC = MasterCard,
        MAESTRO = Maestro,
        ELCART = Elcart
    }

    /// <summary>
    /// This is a bit-flag set. Filters combine, for example Cash | Elvizo is 5.
    /// </summary>
    [Flags]
    public enum FilterType
    {
        /// <summary>
        /// None = 0 means no filter bits are set.
        /// </summary>
        None = 0,
        Cash = 1,
        Service = 2,
        Elvizo = 4,
        Repeated = 8,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        DrasarenOnline = Elvizo,
        Services = Service
    }
}
