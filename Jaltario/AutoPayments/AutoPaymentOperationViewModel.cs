/*
 * Holds one operation row for data binding: date, status, rejection cause, sum and commission as
 * strings, plus a failure flag. Each setter returns early when the value is unchanged and
 * otherwise raises change notifications, including for the computed properties that depend on it.
 * Strings are compared ordinally, so values that differ only in case count as a change.
 */
using Jaltario.Common.Models;
using System;

namespace Jaltario.AutoPayments
{
    public class AutoPaymentOperationViewModel : ModelBase
    {
        private string _date;

        public string Date
        {
            get { return _date; }
            set
            {
                if (String.Equals(_date, value, StringComparison.Ordinal))
                    return;

                _date = value;
                NotifyOfPropertyChange(() => Date);
            }
        }
        private string _statusText;

        public string StatusText
        {
            get { return _statusText; }
            set
            {
                if (String.Equals(_statusText, value, StringComparison.Ordinal))
                    return;

                _statusText = value;
                NotifyOfPropertyChange(() => StatusText);
            }
        }

        private string _rejectionCause;
        public string RejectionCause
        {
            get { return _rejectionCause; }
            set
            {
                if (String.Equals(_rejectionCause, value, StringComparison.Ordinal))
                    return;

                _rejectionCause = value;

                // IsRejectionCause is computed from RejectionCause, so it must be re-notified
                // whenever RejectionCause changes.
                NotifyOfPropertyChange(() => IsRejectionCause);
                NotifyOfPropertyChange(() => RejectionCause);
            }
        }

        private string _sum;

        public string Sum
        {
            get { return _sum; }
            set
            {
                if (String.Equals(_sum, value, StringComparison.Ordinal))
                    return;

                _sum = value;
                NotifyOfPropertyChange(() => Sum);
            }
        }

        private string _commission;

        public string Commission
        {
            get { return _commission; }
            set
            {
                if (String.Equals(_commission, value, StringComparison.Ordinal))
                    return;

                _commission = value;
                NotifyOfPropertyChange(() => Commission);
            }
        }

        private bool _isFailed;
        public bool IsFailed
        {
            get { return _isFailed; }
            set
            {
                if (_isFailed == value)
                    return;
                _isFailed = value;

                // SumColor and StatusTextColor are computed from IsFailed, so both are re-notified
                // here before IsFailed itself.
                NotifyOfPropertyChange(() => SumColor);
                NotifyOfPropertyChange(() => StatusTextColor);

                NotifyOfPropertyChange(() => IsFailed);
            }
        }

        public string SumColor
        {
            get
            {
                // Failed operations use the same colour string for the sum and the status text.
                // Non-failed ones use a different colour for each.
                return IsFailed ? "#F3A246" : "#34A61D";
            }
        }

        public string StatusTextColor
        {
            get
            {
                return IsFailed ? "#F3A246" : "#cc000000";
            }
        }

        public bool IsRejectionCause
        {
            get
            {
                // True for any non-empty text, including whitespace-only text.
                return !string.IsNullOrEmpty(RejectionCause);
            }
        }
    }
}
