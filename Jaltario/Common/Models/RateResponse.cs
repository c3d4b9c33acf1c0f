/*
 * Maps a "response" XML root listing currency rates. Each Rate pairs a from side and a to side
 * with a trend and a rate type, and each side is a RateItem holding scale, amount and code. Both
 * model types raise change notifications only when a setter receives a different value. Scale and
 * amount stay as raw strings, and nothing here parses them.
 */
using Jaltario.Common.Utils;
using Jaltario.Core;

namespace Jaltario.Common.Models
{
    [System.Xml.Serialization.XmlRootAttribute("response")]
    public class RatesListResponse : EmptyResponse
    {
        /// <summary>
        /// The "rates" element wraps a sequence of "rate" elements, each read as a Rate.
        /// </summary>
        [System.Xml.Serialization.XmlArray("rates")]
        [System.Xml.Serialization.XmlArrayItem("rate", typeof(Rate))]
        public Rate[] Rates;
    }
    
    public class Rate : ModelBase, IRate
    {
        private RateItem from;

        [System.Xml.Serialization.XmlElementAttribute("from")]
        public RateItem From {
            get { return this.from; }
            set
            {
                // object.Equals covers null on either side before calling the RateItem's own
                // Equals.
                if (object.Equals(this.from, value)) return;
                this.from = value;
                NotifyOfPropertyChange("From");
            }
        }

        private RateItem to;

        [System.Xml.Serialization.XmlElementAttribute("to")]
        public RateItem To {
            get { return this.to; }
            set
            {
                if (object.Equals(this.to, value)) return;
                this.to = value;
                NotifyOfPropertyChange("To");
            }
        }

        private EnumHolder<Trend> trend;

        [System.Xml.Serialization.XmlElementAttribute("trend")]
        public EnumHolder<Trend> Trend {
            get { return this.trend; }
            set
            {
                // EnumHolder values are compared with object.Equals, so a null trend assigned over
                // a null trend raises nothing.
                if (object.Equals(this.trend, value)) return;
                this.trend = value;
                NotifyOfPropertyChange("Trend");
            }
        }

        private EnumHolder<CurrencyRateType> currencyRateType;

        [System.Xml.Serialization.XmlElementAttribute("currencyRateType")]
        public EnumHolder<CurrencyRateType> CurrencyRateType {
            get { return this.currencyRateType; }
            set
            {
                if (object.Equals(this.currencyRateType, value)) return;
                this.currencyRateType = value;
                NotifyOfPropertyChange("CurrencyRateType");
            }
        }
    }
    
    /// <summary>
    /// One side of a rate: the currency code, the amount and the scale the amount is quoted per,
    /// all kept as text.
    /// </summary>
    public class RateItem : ModelBase, IRateItem
    {
        private string scale;

        [System.Xml.Serialization.XmlElementAttribute("scale")]
        public string Scale {
            get { return this.scale; }
            set
            {
                // string.Equals is null-safe, so clearing an already empty scale raises no
                // notification.
                if (string.Equals(this.scale, value)) return;
                this.scale = value;
                NotifyOfPropertyChange("Scale");
            }
        }

        private string amount;

        [System.Xml.Serialization.XmlElementAttribute("amount")]
        public string Amount {
            get { return this.amount; }
            set
            {
                if (string.Equals(this.amount, value)) return;
                this.amount = value;
                NotifyOfPropertyChange("Amount");
            }
        }

        private string code;

        [System.Xml.Serialization.XmlElementAttribute("code")]
        public string Code {
            get { return this.code; }
            set
            {
                if (string.Equals(this.code, value)) return;
                this.code = value;
                NotifyOfPropertyChange("Code");
            }
        }
    }
}
