/*
 * Holds the extra details of one account product as XML-bound properties. Each setter stores a
 * value and raises change notifications only when the value differs. PeriodOrigin, Open and Close
 * feed the computed Period: their setters clear the cached _fromPeriod and announce Period, so the
 * next read rebuilds it. Period first parses the period text and falls back to the open and close
 * dates when parsing throws.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Core;
using Jaltario.DepositOpening;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Расширенная информация о топовых продуктах, отправляемая на устройство в виде XML
    /// </summary>
    public class AccountDetail : ModelBase
    {
        private string _description;
        /// <summary>
        /// Описание
        /// </summary>
        [XmlElement("description")]
        public string Description
        {
            get { return _description; }
            set
            {
                // The static string.Equals compares ordinally and treats two nulls as equal.
                // Re-assigning equal text, or null over null, raises no notification, while a
                // change in letter case does count as a change.
                if (string.Equals(_description, value)) return;
                _description = value;
                NotifyOfPropertyChange("Description");
            }
        }

        private string _period;
        /// <summary>
        /// Период
        /// </summary>
        [XmlElement("period")]
        public string PeriodOrigin
        {
            get { return _period; }
            set
            {
                if (string.Equals(_period, value)) return;
                _period = value;
                // Clearing the cache makes the next Period read use the new text; otherwise the
                // getter would keep returning the period built from the old value.
                _fromPeriod = null;
                // Period is announced too, because its value is derived from this text.
                NotifyOfPropertyChange("Period");
                NotifyOfPropertyChange("PeriodOrigin");
            }
        }

        private DateTimeHolder _open;
        [XmlElement("open")]
        public DateTimeHolder Open
        {
            get { return _open; }
            set
            {
                // Uses object.Equals, so a different DateTimeHolder instance counts as unchanged
                // only if that type overrides Equals to compare contents.
                if (Equals(_open, value)) return;
                _open = value;
                // Open is the fallback start date for Period, so the cached period is dropped here
                // as it is for PeriodOrigin.
                _fromPeriod = null;
                NotifyOfPropertyChange("Period");
                NotifyOfPropertyChange("Open");
            }
        }

        private DateTimeHolder _close;
        [XmlElement("close")]
        public DateTimeHolder Close
        {
            get { return _close; }
            set
            {
                if (Equals(_close, value)) return;

                _close = value;
                // Close also gates Period: while it is null the getter returns null, even when the
                // period text is present.
                _fromPeriod = null;
                NotifyOfPropertyChange("Period");
                NotifyOfPropertyChange("Close");
            }
        }

        private string _interestRate;
        /// <summary>
        /// Процентная ставка
        /// </summary>
        [XmlElement("interestRate")]
        public string InterestRate {
            get { return _interestRate; }
            set
            {
                if (string.Equals(_interestRate, value)) return;
                _interestRate = value;
                NotifyOfPropertyChange("InterestRate");
            }
        }

        private Money _maxSumWrite;
        [XmlElement("maxSumWrite")]
        public Money MaxSumWrite {
            get { return _maxSumWrite; }
            set
            {
                if (Equals(_maxSumWrite, value)) return;
                _maxSumWrite = value;
                NotifyOfPropertyChange("MaxSumWrite");
            }
        }

        private bool? _passbook;
        [XmlElement("passbook")]
        public bool? Passbook {
            get { return _passbook; }
            set
            {
                // Nullable.Equals treats null and null as equal and compares values otherwise, so
                // any move between null, false and true counts as a change.
                if (Nullable.Equals(_passbook, value)) return;
                _passbook = value;
                NotifyOfPropertyChange("Passbook");
            }
        }

        private bool? _crossAgency;
        [XmlElement("crossAgency")]
        public bool? CrossAgency {
            get { return _crossAgency; }
            set
            {
                if (Nullable.Equals(_crossAgency, value)) return;
                _crossAgency = value;
                NotifyOfPropertyChange("CrossAgency");
            }
        }

        private bool? _prolongation;
        [XmlElement("prolongation")]
        public bool? Prolongation {
            get { return _prolongation; }
            set
            {
                if (Nullable.Equals(_prolongation, value)) return;
                _prolongation = value;
                NotifyOfPropertyChange("Prolongation");
            }
        }

        private string _percentAcc;
        [XmlElement("percentAcc")]
        public string PercentAcc {
            get { return _percentAcc; }
            set
            {
                if (string.Equals(_percentAcc, value)) return;
                _percentAcc = value;
                NotifyOfPropertyChange("PercentAcc");
            }
        }

        private string _percentCard;
        [XmlElement("percentCard")]
        public string PercentCard {
            get { return _percentCard; }
            set
            {
                if (string.Equals(_percentCard, value)) return;
                _percentCard = value;
                NotifyOfPropertyChange("PercentCard");
            }
        }

        private Money _irreducibleAmt;
        [XmlElement("irreducibleAmt")]
        public Money IrreducibleAmt {
            get { return _irreducibleAmt; }
            set
            {
                if (Equals(_irreducibleAmt, value)) return;
                _irreducibleAmt = value;
                NotifyOfPropertyChange("IrreducibleAmt");
            }
        }

        private string _maxBalance;
        [XmlElement("maxBalance")]
        public string MaxBalance {
            get { return _maxBalance; }
            set
            {
                if (string.Equals(_maxBalance, value)) return;
                _maxBalance = value;
                NotifyOfPropertyChange("MaxBalance");
            }
        }

        private bool? _canChangePercentDestination;
        [XmlElement("canChangePercentDestination")]
        public bool? CanChangePercentDestination {
            get { return _canChangePercentDestination; }
            set
            {
                if (Nullable.Equals(_canChangePercentDestination, value)) return;
                _canChangePercentDestination = value;
                NotifyOfPropertyChange("CanChangePercentDestination");
            }
        }

        private string _chargeForPeriod;
        
        /// <summary>
        /// Has no XmlElement attribute, yet as a public read/write property it is still mapped by
        /// XmlSerializer, under the element name ChargeForPeriod instead of a camel-case name.
        /// </summary>
        public string ChargeForPeriod
        {
            get { return _chargeForPeriod; }
            set
            {
                if (string.Equals(_chargeForPeriod, value)) return;
                _chargeForPeriod = value;
                NotifyOfPropertyChange("ChargeForPeriod");
            }
        }

        /// <summary>
        /// Worked out on the first read that gives a result, then kept in _fromPeriod and returned
        /// as is until PeriodOrigin, Open or Close changes.
        /// </summary>
        public Period Period
        {
            // Having no setter, Period is skipped by XmlSerializer and is only computed for
            // callers of the model.
            get
            {
                if (_fromPeriod != null)
                {
                    return _fromPeriod;
                }
                // Without a Close date or period text the result is null and nothing is cached, so
                // a read after those values arrive tries again.
                if (Close == null || string.IsNullOrEmpty(PeriodOrigin))
                {
                    return null;
                }
                try
                {
                     // Any exception from Period.Parse is caught, whatever its cause, and sends
                     // control to the date-based fallback below.
                     _fromPeriod = Period.Parse(PeriodOrigin);
                }
                catch
                {
                    // Builds a period spanning Open to Close. If Open is null the cache stays
                    // null, so each later read repeats the failing parse until Open or the text
                    // changes.
                    _fromPeriod = Open == null ? null : new Period(Open.Value, Close.Value);
                }
                return _fromPeriod;
            }
        }

        /// <summary>
        /// Cache behind Period. Null means not yet computed or not computable, and the
        /// PeriodOrigin, Open and Close setters reset it.
        /// </summary>
        private Period _fromPeriod;

    }
}
