/*
 * A value type that identifies a payment element by its billing, service and provider ids. Equals,
 * GetHashCode and both operators compare only those three strings, so IsBarSupported never affects
 * equality.
 */
namespace Jaltario.ServicePayment
{
    using System;

    public class PaymentElementData : IEquatable<PaymentElementData>
    {
        public string BillingId { get; set; }

        public string ServiceId { get; set; }

        public string ProviderId { get; set; }

        public bool IsBarSupported { get; set; }

        #region Equality

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type match is required, so a derived instance never equals a base instance
            // even when the ids are the same.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((PaymentElementData)obj);
        }

        public bool Equals(PaymentElementData other)
        {
            // This goes through the overloaded == operator and then object.Equals, which returns
            // false for a null argument without recursing back here.
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return string.Equals(BillingId, other.BillingId) && string.Equals(ServiceId, other.ServiceId)
                   && string.Equals(ProviderId, other.ProviderId);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null id adds 0. For example, when all three ids are null the result is 0,
                // which keeps equal instances hashing the same.
                var hashCode = BillingId?.GetHashCode() ?? 0;
                // The unchecked block lets the multiplication by 397 wrap on overflow instead of
                // throwing.
                hashCode = (hashCode * 397) ^ (ServiceId?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (ProviderId?.GetHashCode() ?? 0);

                return hashCode;
            }
        }

        public static bool operator ==(PaymentElementData left, PaymentElementData right)
        {
            // This calls static object.Equals, which treats two nulls as equal and a single null
            // as unequal before it calls the virtual Equals.
            return Equals(left, right);
        }

        public static bool operator !=(PaymentElementData left, PaymentElementData right)
        {
            return !Equals(left, right);
        }

        #endregion
    }
}
