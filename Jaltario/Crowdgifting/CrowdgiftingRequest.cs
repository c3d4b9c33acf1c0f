/*
 * Holds one crowdgifting request as a bindable model whose properties are filled from XML
 * elements. Each setter ignores an unchanged value and otherwise raises change notifications, also
 * for the text and date properties derived from it. ImageUrl and DateForSort are computed lazily
 * and keep their result in a backing field. Sender, StatusOk and IsActive are virtual, so a
 * subclass can derive them from other data.
 */
using System;
using System.Xml.Serialization;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;

namespace Jaltario.Crowdgifting
{
    public class CrowdgiftingRequest : ModelBase
    {
        /// <summary>
        /// Moves a creation time to the last second of its day, so a value at 00:00:00 sorts as
        /// 23:59:59 of the same day.
        /// </summary>
        private static readonly TimeSpan SpanToAdd = new TimeSpan(23, 59, 59);
        /// <summary>
        /// MinValue marks the sort date as not yet computed; DateForSort fills it on its first
        /// read.
        /// </summary>
        private DateTimeOffset _dateForSort = DateTimeOffset.MinValue;

        private string _id;
        private string _state;
        private double _requiredSum;
        private double _recommendedSum;
        private DateTimeHolder _createDate;
        private string _closeDate;
        private string _description;
        private string _sender;
        private string _message;
        private bool _isContainsInArchive;

        private bool _statusOk;

        private bool _isUnknown;
        private string _avatarLocalUrl;
        private string _imageUrl;
        protected bool? _isActive;

        [XmlElement("id")]
        public string Id
        {
            get { return _id; }
            set
            {
                if (string.Equals(_id, value)) return;
                _id = value;
                NotifyOfPropertyChange(() => Id);
            }
        }

        [XmlElement("state")]
        public string State
        {
            get { return _state; }
            set
            {
                if (string.Equals(_state, value)) return;
                // Trimmed so that state comparisons ignore surrounding whitespace. Trim needs a
                // non-null value, which is only skipped when both the old and the new value are
                // null, because the early return fires.
                _state = value.Trim();
                NotifyOfPropertyChange(() => State);
            }
        }

        [XmlElement("requiredSum")]
        public double RequiredSum
        {
            get { return _requiredSum; }
            set
            {
                if (_requiredSum == value) return;
                _requiredSum = value;
                // RequiredSumText is built from this value, so bound text is refreshed with it;
                // RecommendedSum pairs with RecommendedSumText in the same way.
                NotifyOfPropertyChange(() => RequiredSumText);
                NotifyOfPropertyChange(() => RequiredSum);
            }
        }

        [XmlElement("reccomendSum")]
        public double RecommendedSum
        {
            get { return _recommendedSum; }
            set
            {
                if (_recommendedSum == value) return;
                _recommendedSum = value;
                NotifyOfPropertyChange(() => RecommendedSumText);
                NotifyOfPropertyChange(() => RecommendedSum);
            }
        }

        [XmlElement("createDate")]
        public DateTimeHolder CreateDate
        {
            get { return _createDate; }
            set
            {
                // Object.Equals is used, so a different DateTimeHolder instance counts as a change
                // unless that type defines value equality.
                if (Equals(_createDate, value)) return;
                _createDate = value;
                // Notifies the two properties that are computed from the creation date.
                NotifyOfPropertyChange(() => DateForSort);
                NotifyOfPropertyChange(() => DateString);
                NotifyOfPropertyChange(() => CreateDate);
            }
        }

        [XmlElement("closeDate")]
        public string CloseDate
        {
            get { return _closeDate; }
            set
            {
                if (string.Equals(_closeDate, value)) return;
                _closeDate = value;
                NotifyOfPropertyChange(() => CloseDate);
            }
        }

        [XmlElement("message")]
        public string Message
        {
            get { return _message; }
            set
            {
                if (string.Equals(_message, value)) return;
                _message = value;
                NotifyOfPropertyChange(() => Message);
            }
        }

        public bool IsContainsInArchive
        {
            get { return _isContainsInArchive; }
            set
            {
                if (_isContainsInArchive == value) return;
                _isContainsInArchive = value;
                NotifyOfPropertyChange(() => IsContainsInArchive);
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (string.Equals(_description, value)) return;
                _description = value;
                NotifyOfPropertyChange(() => Description);
            }
        }

        /// <summary>
        /// Virtual so that a subclass can return a value taken from other fields, as
        /// IncomingCrowdgiftingRequest does with Fio.
        /// </summary>
        public virtual string Sender
        {
            get { return _sender; }
            set
            {
                if (string.Equals(_sender, value)) return;
                _sender = value;
                NotifyOfPropertyChange(() => Sender);
            }
        }

        public virtual bool StatusOk
        {
            get { return _statusOk; }
            set
            {
                if (_statusOk == value) return;
                _statusOk = value;
                NotifyOfPropertyChange(() => StatusOk);
            }
        }

        /// <summary>
        /// Formatted with the current culture, so 1500.5 shows as 1500.5 ₽ or 1500,5 ₽ depending on
        /// the decimal separator.
        /// </summary>
        public virtual string RequiredSumText => $"{RequiredSum} ₽";

        public virtual string RecommendedSumText => $"{RecommendedSum} ₽";

        public bool IsUnknown
        {
            get { return _isUnknown; }
            set
            {
                if (_isUnknown == value) return;
                _isUnknown = value;
                NotifyOfPropertyChange(() => IsUnknown);
            }
        }

        public string AvatarLocalUrl
        {
            get { return _avatarLocalUrl; }
            set
            {
                if (string.Equals(_avatarLocalUrl, value)) return;
                _avatarLocalUrl = value;
                NotifyOfPropertyChange(() => AvatarLocalUrl);

                // Clears the cached ImageUrl, so its next read picks up the new local path or the
                // default.
                _imageUrl = null;
                NotifyOfPropertyChange(() => ImageUrl);
            }
        }

        public string ImageUrl
        {
            get
            {
                // Caches on first read. An empty or null local path falls back to
                // ImageUrlHelper.DefaultContactAvatarPath, and the chosen value stays until
                // AvatarLocalUrl is set again.
                if (string.IsNullOrEmpty(_imageUrl))
                {
                    _imageUrl = string.IsNullOrEmpty(AvatarLocalUrl)
                        ? ImageUrlHelper.DefaultContactAvatarPath
                        : AvatarLocalUrl;
                }

                return _imageUrl;
            }
        }

        public DateTimeOffset DateForSort
        {
            get
            {
                // Computed once from CreateDate, which must be non-null at the first read; later
                // reads return the stored value.
                if (_dateForSort == DateTimeOffset.MinValue)
                {
                    _dateForSort = CreateDate.Value.Add(SpanToAdd);
                }

                return _dateForSort;
            }
        }

        public string DateString
        {
            // Shows a two-digit day and the abbreviated month name in the current culture, taken
            // from the adjusted sort date.
            get { return DateForSort.ToString("dd MMM"); }
        }

        /// <summary>
        /// The base type always counts as active; IncomingCrowdgiftingRequest replaces this with a
        /// check based on state.
        /// </summary>
        public virtual bool IsActive
        {
            get { return true; }
        }
    }
}
