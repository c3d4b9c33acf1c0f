/*
 * Represents one row of a loan payment schedule: its pay state, sequence number and date, plus the
 * principal, interest, total and fine amounts, each bound from an XML element. Setters skip both
 * assignment and notification when the value is unchanged. The State setter also announces the
 * derived StateString, so a localized label bound to it updates together with the raw state.
 */
namespace Jaltario.Common.Models
{
    using System.Xml.Serialization;
    using Jaltario.Common.Utils;
    using Jaltario.Core;

    /// <summary>
    /// Элемент графика.
    /// </summary>
    public class Element : ModelBase, IElement
    {
        /// <summary>
        /// Wrapped in EnumHolder rather than stored as a bare LoanPayState; StateString reads its
        /// Value to choose the label.
        /// </summary>
        private EnumHolder<LoanPayState> state;

        private int paymentNumber;

        private DateTimeHolder date;

        private Money principalAmount;

        private Money interestsAmount;

        private Money totalPaymentAmount;

        private Money fines;

        /// <summary>
        /// Gets or sets state.
        /// </summary>
        [XmlElement("state")]
        public EnumHolder<LoanPayState> State
        {
            get
            {
                return this.state;
            }

            set
            {
                // Static object.Equals treats two nulls as equal and otherwise uses EnumHolder's
                // own Equals, so that type decides whether a new holder with the same value counts
                // as a change.
                if (object.Equals(this.state, value))
                {
                    return;
                }

                this.state = value;
                // StateString has no setter or field of its own, so this is the only place its
                // change is announced; without this line a bound label would keep showing the old
                // state.
                this.NotifyOfPropertyChange("StateString");
                this.NotifyOfPropertyChange("State");
            }
        }

        /// <summary>
        /// Gets or sets номер платежа.
        /// </summary>
        [XmlElement("paymentNumber")]
        public int PaymentNumber
        {
            get
            {
                return this.paymentNumber;
            }

            set
            {
                // Plain integer comparison; because the field starts at 0, assigning 0 to a new
                // instance raises no notification.
                if (this.paymentNumber == value)
                {
                    return;
                }

                this.paymentNumber = value;
                this.NotifyOfPropertyChange("PaymentNumber");
            }
        }

        /// <summary>
        /// Gets or sets date.
        /// </summary>
        [XmlElement("date")]
        public DateTimeHolder Date
        {
            get
            {
                return this.date;
            }

            set
            {
                // Two nulls are equal here; otherwise DateTimeHolder's own Equals decides whether
                // a new instance is a change.
                if (object.Equals(this.date, value))
                {
                    return;
                }

                this.date = value;
                this.NotifyOfPropertyChange("Date");
            }
        }

        /// <summary>
        /// Gets or sets основной долг.
        /// </summary>
        [XmlElement("principalAmount")]
        public Money PrincipalAmount
        {
            get
            {
                return this.principalAmount;
            }

            set
            {
                if (object.Equals(this.principalAmount, value))
                {
                    return;
                }

                this.principalAmount = value;
                this.NotifyOfPropertyChange("PrincipalAmount");
            }
        }

        /// <summary>
        /// Gets or sets проценты.
        /// </summary>
        [XmlElement("interestsAmount")]
        public Money InterestsAmount
        {
            get
            {
                return this.interestsAmount;
            }

            set
            {
                if (object.Equals(this.interestsAmount, value))
                {
                    return;
                }

                this.interestsAmount = value;
                this.NotifyOfPropertyChange("InterestsAmount");
            }
        }

        /// <summary>
        /// Gets or sets сумма всего платежа.
        /// </summary>
        [XmlElement("totalPaymentAmount")]
        public Money TotalPaymentAmount
        {
            get
            {
                return this.totalPaymentAmount;
            }

            set
            {
                if (object.Equals(this.totalPaymentAmount, value))
                {
                    return;
                }

                this.totalPaymentAmount = value;
                this.NotifyOfPropertyChange("TotalPaymentAmount");
            }
        }

        /// <summary>
        /// Gets or sets просроченная задолженность по зависимости от просроченных дней.
        /// </summary>
        [XmlElement("fines")]
        public Money Fines
        {
            get
            {
                return this.fines;
            }

            set
            {
                if (object.Equals(this.fines, value))
                {
                    return;
                }

                this.fines = value;
                this.NotifyOfPropertyChange("Fines");
            }
        }

        /// <summary>
        /// Gets state as string.
        /// </summary>
        public string StateString
        {
            get
            {
                // Reads the wrapped value on every access, so the label always follows the current
                // State with no caching; State has to be assigned before this is read.
                switch (this.state.Value)
                {
                    case LoanPayState.current: 
                        // Each label is looked up through LocalizeStrings with the Russian text as
                        // the key, so the displayed wording depends on the active localization.
                        return LocalizeStrings.Get("Текущий");
                    case LoanPayState.fail:
                        return LocalizeStrings.Get("Просрочен");
                    case LoanPayState.future:
                        return LocalizeStrings.Get("К оплате");
                    case LoanPayState.paid:
                        return LocalizeStrings.Get("Оплачен");
                    default:
                        // Any LoanPayState other than these four gives an empty string rather than
                        // a localized label.
                        return "";
                }
            }
        }
    }
}
