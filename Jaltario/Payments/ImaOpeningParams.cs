/*
 * Custom payment parameters for opening a metal account, holding an opening id and the metal.
 */
using Jaltario.Common.Models;

namespace Jaltario.Payments
{
    public class ImaOpeningParams : ICustomPayParameters
    {
        public string ImaOpenId;
        public Metall Metall;
    }
}
