/*
 * Holds an XmlSerializer-bound description of a loan product: kind and name, a LoanDuration range,
 * an initial instalment, a surety flag, a list of conditions and free-text extra terms. Setters
 * notify through ModelBase only on a real change. Strings are compared ordinally, ints and bools
 * with ==, and objects and the array with object.Equals. LoanDuration is a plain min/max pair with
 * no check that Min is at most Max.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;


namespace Jaltario.LoanOffers
{
 


    public class LoanProductStageTypeOption : ModelBase
    {
        private string loanKindNameField;
        private string nameField;
        private LoanDuration durationField;
        private InitialInstalment initialInstalmentField;
        private bool needSuretyField;
        /// <summary>
        /// Array filled from the conditions wrapper element, one LoanCondition per condition child;
        /// null if the wrapper is absent.
        /// </summary>
        private LoanCondition[] conditionsField;
        private string additionalTermsField;




        [XmlElement("loanKindName")]
        public string LoanKindName
        {
            get
            {
                return this.loanKindNameField;
            }
            set
            {
                if ( string.Equals(this.loanKindNameField, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.loanKindNameField = value;
                NotifyOfPropertyChange(nameof(LoanKindName));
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
                if ( string.Equals(this.nameField, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.nameField = value;
                NotifyOfPropertyChange(nameof(Name));
            }
        }



        /// <summary>
        /// object.Equals on LoanDuration: null over null raises nothing, otherwise LoanDuration's
        /// Equals decides.
        /// </summary>
        [XmlElement("duration")]
        public LoanDuration Duration
        {
            get
            {
                return this.durationField;
            }
            set
            {
                if (object.Equals(this.durationField, value))
                {
                    return;
                }

                this.durationField = value;
                NotifyOfPropertyChange(nameof(Duration));
            }
        }



        [XmlElement("initialInstalment")]
        public InitialInstalment InitialInstalment
        {
            get
            {
                return this.initialInstalmentField;
            }
            set
            {
                if (object.Equals(this.initialInstalmentField, value))
                {
                    return;
                }

                this.initialInstalmentField = value;
                NotifyOfPropertyChange(nameof(InitialInstalment));
            }
        }



        /// <summary>
        /// Bool from needSurety; false when the element is absent.
        /// </summary>
        [XmlElement("needSurety")]
        public bool NeedSurety
        {
            get
            {
                return this.needSuretyField;
            }
            set
            {
                if (this.needSuretyField == value)
                {
                    return;
                }

                this.needSuretyField = value;
                NotifyOfPropertyChange(nameof(NeedSurety));
            }
        }


        /// <summary>
        /// E.g. a conditions element holding two condition children yields a two-element array.
        /// </summary>
        [XmlArray("conditions")]
        [XmlArrayItem("condition", typeof(LoanCondition))]
        public LoanCondition[] Conditions
        {
            get
            {
                return this.conditionsField;
            }
            set
            {
                // Arrays do not override Equals, so this is a reference check: a new array with
                // the same items still notifies, and changing an item in place notifies nothing.
                if (object.Equals(this.conditionsField, value))
                {
                    return;
                }

                this.conditionsField = value;
                NotifyOfPropertyChange(nameof(Conditions));
            }
        }


        /// <summary>
        /// Free text compared ordinally; null when the element is absent.
        /// </summary>
        [XmlElement("additionalTerms")]
        public string AdditionalTerms
        {
            get
            {
                return this.additionalTermsField;
            }
            set
            {
                if ( string.Equals(this.additionalTermsField, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.additionalTermsField = value;
                NotifyOfPropertyChange(nameof(AdditionalTerms));
            }
        }

    }

    /// <summary>
    /// Two ints read from the min and max elements, each 0 when its element is missing.
    /// </summary>
    public class LoanDuration:ModelBase
    {
        private int minField;
        private int maxField;



        [XmlElement("min")]
        public int Min
        {
            get
            {
                return this.minField;
            }
            set
            {
                // Only a changed value notifies; setting the same Min again is a no-op.
                if (this.minField == value)
                {
                    return;
                }

                this.minField = value;
                NotifyOfPropertyChange(nameof(Min));
            }
        }



        [XmlElement("max")]
        public int Max
        {
            get
            {
                return this.maxField;
            }
            set
            {
                if (this.maxField == value)
                {
                    return;
                }

                this.maxField = value;
                NotifyOfPropertyChange(nameof(Max));
            }
        }
    }
}
