/*
 * Gives automatic transfer steps a helper that turns repeat-frequency codes into localized display
 * text.
 */
namespace Jaltario.Payments.Steps
{
    using Common.Models.Payments;
    using Common.Utils;

    public abstract class BaseAutoTransferStep : PayStep<AutoPaymentParams>
    {
        protected string ConvertLongOfferEventType(string type)
        {
            // Null yields an empty label; the yearly, quarterly, monthly and weekly codes map to
            // localized text, and any other code is returned unchanged.
            if (type == null)
            {
                return "";
            }

            if (type == "ONCE_IN_YEAR")
            {
                return LocalizeStrings.Get("Раз в год");
            }

            if (type == "ONCE_IN_QUARTER")
            {
                return LocalizeStrings.Get("Раз в квартал");
            }

            if (type == "ONCE_IN_MONTH")
            {
                return LocalizeStrings.Get("Раз в месяц");
            }

            if (type == "ONCE_IN_WEEK")
            {
                return LocalizeStrings.Get("Раз в неделю");
            }

            return type;
        }
    }
}
