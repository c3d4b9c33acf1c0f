/*
 * Describes a loan-card product in XML form. The main terms sit in one class, and XmlSerializer
 * fills the nested GracePeriod and CreditLimit models from child elements. Each setter compares
 * with the stored value first and calls NotifyOfPropertyChange only on a real change: ints and
 * bools with ==, strings ordinally, nested objects and Money through object.Equals. Unlike the
 * offer model, the loan id here is an int, and the grace period and limit are grouped objects
 * rather than flat fields.
 */
using System.Xml.Serialization;

using Jaltario.Common.Models;



namespace Jaltario.LoanOffers
{




    public class LoanCardProductStageTypeOption:ModelBase
    {
        /// <summary>
        /// loanId and changeDate are ints, so their XML text must be numeric for deserialization to
        /// succeed.
        /// </summary>
        private int loanIdField;
        private int changeDateField;
        private string nameField;
        private GracePeriod gracePeriodField;
        private CreditLimit creditLimitField;
        private string offerInterestRateField;
        private Money firstYearPaymentField;
        private Money nextYearPaymentField;
        private string termsField;



        [XmlElement("loanId")]
        public int LoanId
        {
            get
            {
                return this.loanIdField;
            }
            set
            {
                // The early return stops a repeated value, e.g. 0 on a fresh instance, from
                // raising a notification.
                if (this.loanIdField == value)
                {
                    return;
                }

                this.loanIdField = value;
                NotifyOfPropertyChange(nameof(LoanId));
            }
        }



        [XmlElement("changeDate")]
        public int ChangeDate
        {
            get
            {
                return this.changeDateField;
            }
            set
            {
                if (this.changeDateField == value)
                {
                    return;
                }

                this.changeDateField = value;
                NotifyOfPropertyChange(nameof(ChangeDate));
            }
        }


        [XmlElement("name")]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                // Ordinal, case-sensitive comparison: "Card" and "card" differ and notify.
                if ( string.Equals(this.nameField, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.nameField = value;
                NotifyOfPropertyChange(nameof(Name));
            }
        }


        /// <summary>
        /// Nested element whose duration and interestRate children fill a GracePeriod instance.
        /// </summary>
        [XmlElement("gracePeriod")]
        public GracePeriod GracePeriod
        {
            get
            {
                return this.gracePeriodField;
            }
            set
            {
                // object.Equals treats two nulls as equal and otherwise uses GracePeriod's Equals,
                // so clearing an already-null value raises nothing.
                if (object.Equals(this.gracePeriodField, value))
                {
                    return;
                }

                this.gracePeriodField = value;
                NotifyOfPropertyChange(nameof(GracePeriod));
            }
        }


        /// <summary>
        /// Nested min/max/includeMax element group read into CreditLimit.
        /// </summary>
        [XmlElement("creditLimit")]
        public CreditLimit CreditLimit
        {
            get
            {
                return this.creditLimitField;
            }
            set
            {
                if (object.Equals(this.creditLimitField, value))
                {
                    return;
                }

                this.creditLimitField = value;
                NotifyOfPropertyChange(nameof(CreditLimit));
            }
        }


        /// <summary>
        /// Rate stored as text, so no numeric check happens when it is parsed.
        /// </summary>
        [XmlElement("offerInterestRate")]
        public string OfferInterestRate
        {
            get
            {
                return this.offerInterestRateField;
            }
            set
            {
                if ( string.Equals(this.offerInterestRateField, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.offerInterestRateField = value;
                NotifyOfPropertyChange(nameof(OfferInterestRate));
            }
        }



        [XmlElement("firstYearPayment")]
        public Money FirstYearPayment
        {
            get
            {
                return this.firstYearPaymentField;
            }
            set
            {
                if (object.Equals(this.firstYearPaymentField, value))
                {
                    return;
                }

                this.firstYearPaymentField = value;
                NotifyOfPropertyChange(nameof(FirstYearPayment));
            }
        }



        [XmlElement("nextYearPayment")]
        public Money NextYearPayment
        {
            get
            {
                return this.nextYearPaymentField;
            }
            set
            {
                if (object.Equals(this.nextYearPaymentField, value))
                {
                    return;
                }

                this.nextYearPaymentField = value;
                NotifyOfPropertyChange(nameof(NextYearPayment));
            }
        }


        /// <summary>
        /// Free text, compared ordinally like Name.
        /// </summary>
        [XmlElement("terms")]
        public string Terms
        {
            get
            {
                return this.termsField;
            }
            set
            {
                if ( string.Equals(this.termsField, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.termsField = value;
                NotifyOfPropertyChange(nameof(Terms));
            }
        }

    }



    /// <summary>
    /// Duration is an int and InterestRate raw text; they stay 0 and null when their elements are
    /// absent.
    /// </summary>
    public class GracePeriod:ModelBase
    {
        private int durationField;
        private string interestRateField;



        [XmlElement("duration")]
        public int Duration
        {
            get
            {
                return this.durationField;
            }
            set
            {
                // Same no-op guard as the other setters: storing the current value again notifies
                // nothing.
                if (this.durationField == value)
                {
                    return;
                }

                this.durationField = value;
                NotifyOfPropertyChange(nameof(Duration));
            }
        }


        [XmlElement("interestRate")]
        public string InterestRate
        {
            get
            {
                return this.interestRateField;
            }
            set
            {
                if ( string.Equals(this.interestRateField, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.interestRateField = value;
                NotifyOfPropertyChange(nameof(InterestRate));
            }
        }

    }






    /// <summary>
    /// Limit range as two Money values plus a flag; nothing here enforces that Min does not exceed
    /// Max.
    /// </summary>
    public class CreditLimit:ModelBase
    {
        private Money minField;
        private Money maxField;
        private bool includeMaxField;



        [XmlElement("min")]
        public Money Min
        {
            get
            {
                return this.minField;
            }
            set
            {
                if (object.Equals(this.minField, value))
                {
                    return;
                }

                this.minField = value;
                NotifyOfPropertyChange(nameof(Min));
            }
        }



        [XmlElement("max")]
        public Money Max
        {
            get
            {
                return this.maxField;
            }
            set
            {
                if (object.Equals(this.maxField, value))
                {
                    return;
                }

                this.maxField = value;
                NotifyOfPropertyChange(nameof(Max));
            }
        }



        /// <summary>
        /// Read from includeMax; false when the element is missing.
        /// </summary>
        [XmlElement("includeMax")]
        public bool IncludeMax
        {
            get
            {
                return this.includeMaxField;
            }
            set
            {
                if (this.includeMaxField == value)
                {
                    return;
                }

                this.includeMaxField = value;
                NotifyOfPropertyChange(nameof(IncludeMax));
            }
        }
    }
}
