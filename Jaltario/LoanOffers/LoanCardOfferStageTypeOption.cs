/*
 * Holds two XmlSerializer-bound models for a loan-card offer: an income band and the offer's
 * terms. Each property maps to one XML element. A setter raises a change notification only when
 * the new value differs from the stored one: strings are compared ordinally, ints and bools with
 * ==, and Money with object.Equals. LoanCardOfferStageTypeOption also carries ListDetails, a list
 * of display rows that has no XML attribute and starts empty.
 */
using System;
using System.Collections.Generic;


using System.Xml.Serialization;

using Jaltario.Common.Models;



namespace Jaltario.LoanOffers
{



    /// <summary>
    /// Income band: lower and upper Money bounds plus a flag read from maxIncomeInclude.
    /// </summary>
    public class LoanCardOfferIncomeStageOption:ModelBase
    {
        private int idField;
        private Money minIncomeField;
        private Money maxIncomeField;
        private bool maxIncomeIncludeField;









        [XmlElement("id")]
        public int Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                // Equal values return early so subscribers see no event for a no-op set; e.g.
                // deserializing 0 into a fresh object raises nothing.
                if (this.idField == value)
                {
                    return;
                }

                this.idField = value;
                NotifyOfPropertyChange(nameof(Id));
            }
        }



        [XmlElement("minIncome")]
        public Money MinIncome
        {
            get
            {
                return this.minIncomeField;
            }
            set
            {
                // object.Equals returns true when both are null and otherwise defers to Money's
                // Equals, so setting null over null raises nothing.
                if (object.Equals(this.minIncomeField, value))
                {
                    return;
                }

                this.minIncomeField = value;
                NotifyOfPropertyChange(nameof(MinIncome));
            }
        }



        [XmlElement("maxIncome")]
        public Money MaxIncome
        {
            get
            {
                return this.maxIncomeField;
            }
            set
            {
                if (object.Equals(this.maxIncomeField, value))
                {
                    return;
                }

                this.maxIncomeField = value;
                NotifyOfPropertyChange(nameof(MaxIncome));
            }
        }



        /// <summary>
        /// Bool from maxIncomeInclude; an absent element leaves it false.
        /// </summary>
        [XmlElement("maxIncomeInclude")]
        public bool MaxIncomeInclude
        {
            get
            {
                return this.maxIncomeIncludeField;
            }
            set
            {
                if (this.maxIncomeIncludeField == value)
                {
                    return;
                }

                this.maxIncomeIncludeField = value;
                NotifyOfPropertyChange(nameof(MaxIncomeInclude));
            }
        }

    }




    /// <summary>
    /// Terms of one loan-card offer as read from XML: rates kept as text, amounts as Money and the
    /// grace-period length as an int.
    /// </summary>
    public class LoanCardOfferStageTypeOption:ModelBase
    {
        private string idField;
        private string offerIdField;
        private string nameField;
        private int gracePeriodDurationField;
        private string gracePeriodInterestRateField;
        private Money maxLimitField;
        private string offerInterestRateField;
        private Money firstYearPaymentField;
        private Money nextYearPaymentField;
        private string termsField;



        /// <summary>
        /// Stored as text here, while LoanCardProductStageTypeOption reads the same loanId element
        /// as an int.
        /// </summary>
        [XmlElement("loanId")]
        public string LoanId
        {
            get
            {
                return this.idField;
            }
            set
            {
                // Ordinal comparison is case-sensitive, so "A1" replacing "a1" counts as a change
                // and notifies.
                if ( String.Equals(this.idField, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.idField = value;
                NotifyOfPropertyChange(nameof(LoanId));
            }
        }



        [XmlElement("offerId")]
        public string OfferId
        {
            get
            {
                return this.offerIdField;
            }
            set
            {
                if ( String.Equals(this.offerIdField, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.offerIdField = value;
                NotifyOfPropertyChange(nameof(OfferId));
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
                if ( String.Equals(this.nameField, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nameField = value;
                NotifyOfPropertyChange(nameof(Name));
            }
        }



        /// <summary>
        /// XmlSerializer parses this element as an integer: non-numeric text makes deserialization
        /// fail, and an absent element leaves 0.
        /// </summary>
        [XmlElement("gracePeriodDuration")]
        public int GracePeriodDuration
        {
            get
            {
                return this.gracePeriodDurationField;
            }
            set
            {
                if (this.gracePeriodDurationField == value)
                {
                    return;
                }

                this.gracePeriodDurationField = value;
                NotifyOfPropertyChange(nameof(GracePeriodDuration));
            }
        }



        /// <summary>
        /// Kept as raw text, so AddParamToList formats it as-is; e.g. "0,00" here is what produces
        /// the none text.
        /// </summary>
        [XmlElement("gracePeriodInterestRate")]
        public string GracePeriodInterestRate
        {
            get
            {
                return this.gracePeriodInterestRateField;
            }
            set
            {
                if ( String.Equals(this.gracePeriodInterestRateField, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.gracePeriodInterestRateField = value;
                NotifyOfPropertyChange(nameof(GracePeriodInterestRate));
            }
        }



        /// <summary>
        /// Null when the element is absent, in which case GetFullInfoLoanCardOffer adds no limit
        /// row.
        /// </summary>
        [XmlElement("maxLimit")]
        public Money MaxLimit
        {
            get
            {
                return this.maxLimitField;
            }
            set
            {
                if (object.Equals(this.maxLimitField, value))
                {
                    return;
                }

                this.maxLimitField = value;
                NotifyOfPropertyChange(nameof(MaxLimit));
            }
        }



        [XmlElement("offerInterestRate")]
        public string OfferInterestRate
        {
            get
            {
                return this.offerInterestRateField;
            }
            set
            {
                if ( String.Equals(this.offerInterestRateField, value, StringComparison.Ordinal))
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
        /// Feeds the help text of the extra-conditions row rather than its visible value.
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
                if ( String.Equals(this.termsField, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.termsField = value;
                NotifyOfPropertyChange(nameof(Terms));
            }
        }

        /// <summary>
        /// Starts as an empty list, so readers need no null check unless someone assigns null.
        /// </summary>
        List<LoanCardOfferOptionDetailItem> _listDetails=new List<LoanCardOfferOptionDetailItem>();

        /// <summary>
        /// Has no XmlElement attribute; being public read/write, XmlSerializer still maps it under
        /// the property name ListDetails.
        /// </summary>
        public List<LoanCardOfferOptionDetailItem> ListDetails
        {
            get
            {
                return _listDetails;
            }
            set
            {
                // Reference comparison: assigning a different list with identical items still
                // notifies, while refilling the same instance notifies nothing.
                if (_listDetails == value)
                {
                    return;
                }

                _listDetails = value;
                NotifyOfPropertyChange(nameof(ListDetails));
            }
        }

        /// <summary>
        /// Text form is the Name, which is null when no name was set.
        /// </summary>
        public override string ToString() { return Name; }

    }
}
