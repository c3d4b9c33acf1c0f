using System;

namespace Jaltario.Map
{
    /// <summary>
    /// This is a bit-flag set. Object types combine, for example atm | branch is 5.
    /// </summary>
    [Flags]
    public enum ObjType
    {
        none = 0,
        atm = 1,
        ipk = 2,
        branch = 4,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Bankomat = atm,
        Terminal = ipk,
        Department = branch,
        OfficeWithoutTerminal = branch,
        None = none,
        Atm = atm,
        Ipk = ipk,
        Branch = branch,
        All = atm | ipk | branch
    }
}
