/*
 * Names eight single-value field properties, from dateType to agreementType, valued 0 to 7.
 */
namespace Jaltario.Payments
{
    public enum SingleFieldProperty
    {
        dateType,
        numberType,
        stringType,
        moneyType,
        calendarType,
        integerType,
        booleanType,
        agreementType
    }
}
