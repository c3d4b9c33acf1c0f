/*
 * Extends a crowdgifting request with the collected amount, closing details and the list of
 * senders, read from XML. Progress values for display are derived from the collected and required
 * sums: a ratio capped at 1, a rounded percent label, a background opacity and a bar height. Each
 * derived value is computed on its first read and kept in its own field afterwards, with an
 * out-of-range sentinel marking not yet computed. Whether the request is active depends on the
 * archive flag, the request state text and the senders' states, and that answer is cached too.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;

namespace Jaltario.Crowdgifting
{
    public class OutgoingCrowdgiftingRequest : CrowdgiftingRequest
    {
        /// <summary>
        /// Positive infinity marks the ratio as not yet computed, since a computed ratio is capped
        /// at 1 and can be NaN but not positive infinity.
        /// </summary>
        private double _percent = double.PositiveInfinity;
        /// <summary>
        /// NaN marks the opacity and the height as not yet computed; once computed they hold real
        /// numbers.
        /// </summary>
        private double _backgroundOpacity = double.NaN;
        private double _rectHeight = double.NaN;
        private double _accumulatedSum;
        private string _expectedCloseDate;
        private string _resource;
        private string _закрытаПо;
        private CrowdgiftingSender[] _requests;

        [XmlElement("accumulatedSum")]
        public double AccumulatedSum
        {
            get { return _accumulatedSum; }
            set
            {
                // Setting the same amount returns early; otherwise every property derived from the
                // amount is announced, so bindings re-read them.
                if (_accumulatedSum == value) return;
                _accumulatedSum = value;
                NotifyOfPropertyChange(() => StatusOk);
                NotifyOfPropertyChange(() => AccumulatedSumText);
                NotifyOfPropertyChange(() => Percent);
                NotifyOfPropertyChange(() => PercentText);
                NotifyOfPropertyChange(() => BackgroundOpacity);
                NotifyOfPropertyChange(() => RectHeight);
                NotifyOfPropertyChange(() => AccumulatedSum);
            }
        }

        [XmlElement("expectedCloseDate")]
        public string ExpectedCloseDate
        {
            get { return _expectedCloseDate; }
            set
            {
                if (string.Equals(_expectedCloseDate, value)) return;
                _expectedCloseDate = value;
                NotifyOfPropertyChange(() => ExpectedCloseDate);
            }
        }

        [XmlElement("resource")]
        public string Resource
        {
            get { return _resource; }
            set
            {
                if (string.Equals(_resource, value)) return;
                _resource = value;
                NotifyOfPropertyChange(() => Resource);
            }
        }
        
        [XmlElement("closedReason")]
        public string ClosedReason
        {
            get { return _закрытаПо; }
            set
            {
                if (string.Equals(_закрытаПо, value)) return;
                _закрытаПо = value;
                NotifyOfPropertyChange(() => ClosedReason);
            }
        }

        [XmlArray("senders")]
        [XmlArrayItem("sender", typeof(CrowdgiftingSender))]
        public CrowdgiftingSender[] Requests
        {
            get { return _requests; }
            set
            {
                // For arrays this is reference equality, so a new array with the same senders
                // still counts as a change.
                if (Equals(_requests, value)) return;
                _requests = value;
                NotifyOfPropertyChange(() => IsActive);
                NotifyOfPropertyChange(() => Requests);
            }
        }

        public override bool StatusOk
        {
            // Any positive collected amount counts as a good status; zero or less does not.
            get { return AccumulatedSum > 0; }
        }

        public override bool IsActive
        {
            get
            {
                // An archived request is never active, and this check runs before the cached
                // answer is consulted.
                if (IsContainsInArchive) return false;
                if (_isActive.HasValue) return _isActive.Value;

                // When the state contains the localized text for the key Открыт, the senders
                // decide; any other state makes the request inactive.
                if (State.Contains(LocalizeStrings.Get("Открыт")))
                {
                    if (!Requests.IsEmpty())
                    {
                        // Active while at least one sender's state lacks the localized text for
                        // the key Отклонен; if every sender has it, the request is inactive.
                        _isActive = Requests.Any(x => !x.State.Contains(LocalizeStrings.Get("Отклонен")));
                    }
                    else
                    {
                        // The archive case has already returned false, so with no senders this
                        // always stores true.
                        _isActive = !IsContainsInArchive;
                    }
                }
                else 
                {
                    _isActive = false;
                }
                return _isActive.Value;
            }
        }

        public string AccumulatedSumText { get { return string.Format("{0} ₽", AccumulatedSum); } }

        public override string RequiredSumText { get { return string.Format("{0} ₽", RequiredSum); } }

        public double Percent
        {
            get
            {
                if (double.IsInfinity(_percent))
                {
                    if (!double.IsNaN(AccumulatedSum) && !double.IsNaN(RequiredSum))
                    {
                        // For example, 1500 collected of 2000 required gives 0.75, while 2500 of
                        // 2000 gives 1.25 and is capped to 1.
                        _percent = AccumulatedSum/RequiredSum;
                        // Math.Min returns NaN when the ratio is NaN, as with zero of zero, and
                        // that NaN is cached like any other result.
                        _percent = Math.Min(1, _percent);
                    }
                    else
                    {
                        _percent = double.NaN; 
                    }
                }
                return _percent;
            }
        }

        private string _percentText;
        public string PercentText
        {
            get
            {
                if (_percentText == null)
                {
                    if (double.IsNaN(Percent))
                    {
                        // An undefined ratio is shown as zero percent.
                        _percentText = "0%";
                    }
                    else
                    {
                        // For example, 0.756 becomes 76; Math.Round sends midpoints to the nearest
                        // even integer, so exactly 0.125 would give 12.
                        var percentValueRounded = (int) Math.Round(Percent*100);
                        _percentText = percentValueRounded + "%";
                    }
                }
                return _percentText;
            }
        }

        public double BackgroundOpacity
        {
            get
            {
                if (double.IsNaN(_backgroundOpacity))
                {
                    if (double.IsNaN(Percent))
                    {
                        _backgroundOpacity = 1;
                    }
                    else
                    {
                        if (Percent < 1)
                        {
                            // Partly funded requests are drawn at 0.6 opacity; fully funded ones
                            // and undefined ratios use full opacity.
                            _backgroundOpacity = 0.6;
                        }
                        else
                        {
                            _backgroundOpacity = 1;
                        }
                    }
                }
                return _backgroundOpacity;
            }
        }

        public double RectHeight
        {
            get
            {
                if (double.IsNaN(_rectHeight))
                {
                    if (double.IsNaN(Percent))
                    {
                        _rectHeight = 0; 
                    }
                    else
                    {
                        // The height shrinks as funding grows from 50 down to 0, so a ratio of
                        // 0.75 gives 12.5 and a full request gives 0.
                        _rectHeight = 50*(1 - Percent);
                    }
                }
                return _rectHeight;
            }
        }
    }
}
