/*
 * Holds one sender of a crowdgifting request, filled from XML elements and exposed to data binding
 * through property-change notifications. Each setter stores its value only when it differs from
 * the current one, then raises change events for that property and for anything computed from it.
 * The two avatar image URLs are not stored; each read builds them from the avatar path and a
 * prefix from the image URL helper, so they change exactly when the path does.
 */
using Jaltario.Common;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using System.Xml.Serialization;

namespace Jaltario.Crowdgifting
{
    public class CrowdgiftingSender : ModelBase, IImageUrlsProvider
    {
        private string _phone;
        private string _fio;
        private string _avatarPath;
        private string _state;
        private string _sum;
        private string _message;

        [XmlElement("phone")]
        public string Phone
        {
            get { return _phone; }
            set
            {
                // Equal values return early, so setting the same text again raises no change
                // event.
                if (string.Equals(_phone, value)) return;
                _phone = value;
                NotifyOfPropertyChange(() => Phone);
            }
        }

        [XmlElement("fio")]
        public string Fio
        {
            get { return _fio; }
            set
            {
                if (string.Equals(_fio, value)) return;
                // The guard compares the incoming raw text with the stored normalized text, so a
                // value that normalization alters passes the guard and is normalized and announced
                // again each time it is set.
                _fio = Helpers.FioNormalize(value);
                NotifyOfPropertyChange(() => Fio);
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
                // Both image URLs are derived from the avatar path, so bindings to them must be
                // told to refresh along with the path itself.
                NotifyOfPropertyChange(() => StaticImageUrl);
                NotifyOfPropertyChange(() => DynamicImageUrl);
                NotifyOfPropertyChange(() => AvatarPath);
            }
        }

        [XmlElement("state")]
        public string State
        {
            get { return _state; }
            set
            {
                if (string.Equals(_state, value)) return;
                _state = value;
                NotifyOfPropertyChange(() => State);
            }
        }

        [XmlElement("sum")]
        public string Sum
        {
            get { return _sum; }
            set
            {
                if (string.Equals(_sum, value)) return;
                _sum = value;
                NotifyOfPropertyChange(() => Sum);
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

        public string StaticImageUrl
        {
            get
            {
                // A null or empty path yields null rather than a bare prefix; otherwise the URL is
                // the small static avatar prefix followed directly by the path, so a path of a.jpg
                // gives the prefix with a.jpg appended.
                return string.IsNullOrEmpty(AvatarPath)
                    ? null
                    : string.Format("{0}{1}", ImageUrlHelper.AvatarSmallStaticUrlPrefix, AvatarPath);
            }
        }

        public string DynamicImageUrl
        {
            get
            {
                // Same rule as the static URL, but built with the dynamic avatar prefix.
                return string.IsNullOrEmpty(AvatarPath)
                    ? null
                    : string.Format("{0}{1}", ImageUrlHelper.AvatarSmallDynamicUrlPrefix, AvatarPath);
            }
        }
    }
}
