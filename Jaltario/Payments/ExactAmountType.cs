namespace Jaltario.Payments
{
    /// <summary>
    /// Which side of an exchange holds the exact amount: the charge-off side or the destination
    /// side. The value travels in the hidden "exactAmount" field as its name.
    /// </summary>
    public sealed class ExactAmountType
    {
        public static readonly ExactAmountType ChargeOffFieldExact = new ExactAmountType("ChargeOffFieldExact");

        public static readonly ExactAmountType DestinationFieldExact = new ExactAmountType("DestinationFieldExact");

        private readonly string _value;

        private ExactAmountType(string value)
        {
            _value = value;
        }

        /// <summary>
        /// Returns one of the two instances, so the result compares equal by reference; an unknown
        /// value gives null.
        /// </summary>
        public static ExactAmountType Parse(string value)
        {
            if (value == ChargeOffFieldExact._value)
                return ChargeOffFieldExact;
            if (value == DestinationFieldExact._value)
                return DestinationFieldExact;
            return null;
        }

        public override string ToString()
        {
            return _value;
        }
    }
}
