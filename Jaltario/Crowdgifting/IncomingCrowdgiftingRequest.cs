/*
 * Extends the crowdgifting request with the data of an incoming request: the sender's full name, a
 * phone list, a request state and an avatar path. Activity, read status and success are not
 * stored. Each read recomputes them by parsing State with CrowdgiftingItemStateType and
 * RequestState with CrowdgiftingRequestStateType. Setters notify the properties that depend on
 * them, and the class also acts as its own equality comparer keyed by Id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Jaltario.Common;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;

namespace Jaltario.Crowdgifting
{
    public partial class IncomingCrowdgiftingRequest : CrowdgiftingRequest, IImageUrlsProvider, IEqualityComparer<IncomingCrowdgiftingRequest>
    {
        private string _fio;
        private string[] _phones;
        private string _requestState;
        private string _avatarPath;

        private bool _isFromPush;
        private bool _isUnknown;

        [XmlElement("fio")]
        public string Fio
        {
            get { return _fio; }
            set
            {
                if (string.Equals(_fio, value)) return;
                // Stored after normalization through Helpers.FioNormalize. Sender and Name both
                // read Fio, so they are notified along with it.
                _fio = Helpers.FioNormalize(value);
                NotifyOfPropertyChange(() => Sender);
                NotifyOfPropertyChange(() => Name);
                NotifyOfPropertyChange(() => Fio);
            }
        }

        public override string Sender
        {
            get { return Fio; }
        }

        public string Name
        {
            get { return Fio; }
        }

        [XmlArray("phones")]
        [XmlArrayItem("phone", typeof (string))]
        public string[] Phones
        {
            get { return _phones; }
            set
            {
                // Arrays compare by reference here, so assigning any new array, even one with
                // identical phones, raises a notification.
                if (Equals(_phones, value)) return;
                _phones = value;
                NotifyOfPropertyChange(() => Phones);
            }
        }

        [XmlElement("requestState")]
        public string RequestState
        {
            get { return _requestState; }
            set
            {
                if (string.Equals(_requestState, value)) return;
                // Trimmed before IsActive parses it, and IsActive is notified because its value
                // depends on this state.
                _requestState = value.Trim();
                NotifyOfPropertyChange(() => IsActive);
                NotifyOfPropertyChange(() => RequestState);
            }
        }

        [XmlElement("avatarPath")]
        public string AvatarPath
        {
            get { return _avatarPath; }
            set
            {
                if (string.Equals(_avatarPath, value)) return;
                _avatarPath = value;
                // Both image URLs are built from this path, so they are refreshed with it.
                NotifyOfPropertyChange(() => StaticImageUrl);
                NotifyOfPropertyChange(() => DynamicImageUrl);
                NotifyOfPropertyChange(() => AvatarPath);
            }
        }

        public override bool IsActive
        {
            get
            {
                var itemState = CrowdgiftingItemStateType.Parse(State);
                var reqState = CrowdgiftingRequestStateType.Parse(RequestState);
                // A state that does not parse counts as active. The request is inactive only when
                // a parsed item state or a parsed request state returns false from IsActiveState.
                // For example, State Rejected gives false whatever RequestState holds.
                return (itemState == null || itemState.IsActiveState()) && (reqState == null || reqState.IsActiveState());
            }
        }

        public bool IsFromPush
        {
            get { return _isFromPush; }
            set
            {
                if (_isFromPush == value) return;
                _isFromPush = value;
                NotifyOfPropertyChange(() => IsFromPush);
            }
        }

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

        public bool IsReaded
        {
            get
            {
                var itemState = CrowdgiftingItemStateType.Parse(State);
                // Any state other than NotRead counts as read, including one that does not parse.
                return itemState != CrowdgiftingItemStateType.NotRead;
            }
        }

        public override bool StatusOk
        {
            get
            {
                var itemState = CrowdgiftingItemStateType.Parse(State);
                // True only when State parses to Satisfied.
                return itemState == CrowdgiftingItemStateType.Satisfied;
            }
        }

        public string StaticImageUrl
        {
            // Joins the prefix with AvatarPath. A null path leaves only the prefix, because
            // string.Format writes null arguments as empty text.
            get { return string.Format("{0}{1}", ImageUrlHelper.AvatarSmallStaticUrlPrefix, AvatarPath); }
        }

        public string DynamicImageUrl
        {
            get { return string.Format("{0}{1}", ImageUrlHelper.AvatarSmallDynamicUrlPrefix, AvatarPath); }
        }

        public bool Equals(IncomingCrowdgiftingRequest left, IncomingCrowdgiftingRequest right)
        {
            // The same reference, including both being null, is equal; a single null is not.
            if (ReferenceEquals(left, right)) return true;
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null)) return false;
            // Requests match on Id and on current activity, so one Id whose state has since turned
            // final counts as a different item.
            return left.Id == right.Id && left.IsActive == right.IsActive;
        }

        public int GetHashCode(IncomingCrowdgiftingRequest request)
        {
            // The hash uses Id only, which stays consistent with Equals because equal items share
            // an Id. A null request or a null Id throws here.
            return request.Id.GetHashCode();
        }
    }
}
