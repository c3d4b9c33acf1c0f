/*
 * Adds two helpers to IAnalyticsEventManager. One builds an event name from space-joined parts and
 * sends it; the other attaches the current user's hashed login id as a parameter when one exists.
 */
using System.Linq;
using System.Text;
using Jaltario.Core.Extensions;
using Jaltario.Common;
using Caliburn.Micro;

namespace Jaltario.ViewModels.Workflow {
    public static class AnalyticsManagerEx {

        /// <summary>
        /// A null or empty firstPart sends nothing, and null or empty later parts are skipped, e.g.
        /// ("Auth", null, "Demo", "") sends "Auth Demo".
        /// </summary>
        public static void SendCompositeEvent(this IAnalyticsEventManager analyticsManager, string firstPart, params string[] eventParts) {
            if (string.IsNullOrEmpty(firstPart)) {
                return;
            }

            var builder = new StringBuilder(firstPart);

            if (!eventParts.IsEmpty()) {
                foreach (var s in eventParts.Where(s => !string.IsNullOrEmpty(s))) {
                    builder.Append(" ").Append(s);
                }
            }

            analyticsManager.SendEvent(builder.ToString());
        }

        /// <summary>
        /// With no person or an empty login id, the manager comes back unchanged; otherwise the
        /// ComputeMD5 result, not loginId itself, goes to WithParam.
        /// </summary>
        public static IAnalyticsEventManager WithLoginId(this IAnalyticsEventManager analyticsManager) {
            var loginId = IoC.Get<Jaltario.Common.IProfileManager>().Person?.LoginId;
            if (string.IsNullOrEmpty(loginId)) {
                return analyticsManager;
            }

            var securedLoginId = Jaltario.Common.Utils.CryptoHelper.ComputeMD5(loginId);
            return analyticsManager.WithParam("User Login ID", securedLoginId);
        }
    }
}
