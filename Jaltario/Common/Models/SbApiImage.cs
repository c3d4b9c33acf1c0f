/*
 * Image reference from the server that points either to a static resource by URL or to a stored
 * image by id. SbApiImage turns these into display addresses: StaticImageUrl makes the static URL
 * absolute, and DynamicImageUrl builds a relative images path from the encoded id. Replacing
 * either nested object re-announces its derived URL.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Core;

namespace Jaltario.Common.Models
{
    public class SbApiImage : ModelBase, IImageUrlsProvider
    {
        private StaticImage _staticImage;
        private DbImage _dbImage;

        [XmlElement("staticImage")]
        public StaticImage StaticImage
        {
            get => _staticImage;
            set
            {
                if (Equals(_staticImage, value)) return;
                _staticImage = value;
                // Only replacing the whole StaticImage raises StaticImageUrl; editing Url on the
                // existing object notifies that object alone.
                NotifyOfPropertyChange("StaticImageUrl");
                NotifyOfPropertyChange();
            }
        }

        [XmlElement("dbImage")]
        public DbImage DbImage
        {
            get => _dbImage;
            set
            {
                if (Equals(_dbImage, value)) return;
                _dbImage = value;
                NotifyOfPropertyChange("DynamicImageUrl");
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Null or empty url gives null; an http or https URL is used as is; any other value is
        /// appended to the fixed static-resource base, so /icons/a.png becomes that base followed
        /// by /icons/a.png.
        /// </summary>
        public string StaticImageUrl => StaticImage?.Url is string url && string.IsNullOrEmpty(url) == false
            ? (url.StartsWith("https://") || url.StartsWith("http://")
                ? url
                : ("https://static.bank.example/PhizIC-res/29.0" + url))
            : null;

        public string DynamicImageUrl
        {
            get
            {
                // A missing or empty id yields null; otherwise the id goes through
                // CP1251Encoding.GetUrlEncodedString and is placed after /images/id=, giving a
                // path with no host.
                return string.IsNullOrEmpty(DbImage?.Id)
                    ? null
                    : $"/images/id={Core.Encodings.CP1251Encoding.GetUrlEncodedString(DbImage?.Id)}";
            }
        }
    }

    public class StaticImage : ModelBase
    {
        private string _url;

        [XmlElement("url")]
        public string Url
        {
            get { return _url; }
            set
            {
                if (string.Equals(_url, value, StringComparison.Ordinal)) return;
                _url = value;
                NotifyOfPropertyChange("Url");
            }
        }
    }

    /// <summary>
    /// Stored image reference: the id that builds its address, and an updated value kept as text.
    /// </summary>
    public class DbImage : ModelBase
    {
        private string _id;
        private string _updated;

        [XmlElement("id")]
        public string Id
        {
            get { return _id; }
            set
            {
                if (string.Equals(_id, value, StringComparison.Ordinal)) return;
                _id = value;
                NotifyOfPropertyChange("Id");
            }
        }

        [XmlElement("updated")]
        public string Updated
        {
            get { return _updated; }
            set
            {
                if (string.Equals(_updated, value, StringComparison.Ordinal)) return;
                _updated = value;
                NotifyOfPropertyChange("Updated");
            }
        }
    }
}
