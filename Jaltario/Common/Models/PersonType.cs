/*
 * Holds a user profile read from XML: name parts, last logon details, region, tariff, flags and an
 * avatar path. It also derives display values from them. SurNameShort caches an initial built from
 * SurName, and the SurName setter clears that cache before notifying, so the next read rebuilds
 * it. The two image URL properties join a prefix from ImageUrlHelper with AvatarPath, and the
 * AvatarPath setter raises their notifications along with its own. Every setter returns early on
 * an unchanged value, so repeated identical assignments produce no events.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Core;
using Jaltario.Common.Utils;

namespace Jaltario.Common.Models
{
    public class PersonType : ModelBase, IImageUrlsProvider
    {
        private string surName;
        /// <summary>
        /// Cache for SurNameShort. Null means not yet computed, while an empty string is a computed
        /// result for a missing surname.
        /// </summary>
        private string _surNameShort;
        private string firstName;
        private string patrName;
        private string lastLogonDate;
        private string lastIpAddress;
        private EnumHolder<CreationType> creationType;
        private Region region;
        private string tariffPlan;
        private string localeId;
        private string loginId;
        private string clientId;
        private bool? fullTariffMBK;
        private string avatarPath;
        private bool? daldaRex;

        [XmlElement("surName")]
        public string SurName
        {
            get { return surName; }
            set
            {
                if (string.Equals(surName, value, StringComparison.Ordinal))
                    return;
                surName = value;
                // Clearing the cache keeps SurNameShort in step. Without this, the old initial
                // would still be returned after a surname change.
                _surNameShort = null;
                // Raised before the SurName notification, so listeners learn that the derived
                // value changed as well.
                NotifyOfPropertyChange("SurNameShort");
                NotifyOfPropertyChange("SurName");
            }
        }

        /// <summary>
        /// Not part of the XML; it is computed from SurName on demand.
        /// </summary>
        [XmlIgnore]
        public string SurNameShort
        {
            get
            {
                if (_surNameShort != null)
                    return _surNameShort;
                // Set before the check, so a null or empty surname is cached as "" and is not
                // recomputed on each read.
                _surNameShort = "";
                if (!string.IsNullOrEmpty(SurName))
                {
                    // Takes the first character and adds a dot, so "Smith" gives "S.".
                    _surNameShort = SurName[0] + ".";
                }
                return _surNameShort;
            }
        }

        [XmlElement("firstName")]
        public string FirstName
        {
            get { return firstName; }
            set
            {
                if (string.Equals(firstName, value, StringComparison.Ordinal))
                    return;
                firstName = value;
                NotifyOfPropertyChange("FirstName");
            }
        }

        [XmlElement("patrName")]
        public string PatrName
        {
            get { return patrName; }
            set
            {
                if (string.Equals(patrName, value, StringComparison.Ordinal))
                    return;
                patrName = value;
                NotifyOfPropertyChange("PatrName");
            }
        }

        [XmlElement("lastLogonDate")]
        public string LastLogonDate
        {
            get { return lastLogonDate; }
            set
            {
                if (string.Equals(lastLogonDate, value, StringComparison.Ordinal))
                    return;
                lastLogonDate = value;
                NotifyOfPropertyChange("LastLogonDate");
            }
        }

        [XmlElement("lastIpAddress")]
        public string LastIpAddress
        {
            get { return lastIpAddress; }
            set
            {
                if (string.Equals(lastIpAddress, value, StringComparison.Ordinal))
                    return;
                lastIpAddress = value;
                NotifyOfPropertyChange("LastIpAddress");
            }
        }

        [XmlElement("creationType")]
        public EnumHolder<CreationType> CreationType
        {
            get { return creationType; }
            set
            {
                if (Equals(creationType, value))
                    return;
                creationType = value;
                NotifyOfPropertyChange("CreationType");
            }
        }

        [XmlElement("region")]
        public Region Region
        {
            get { return region; }
            set
            {
                if (Equals(region, value))
                    return;
                region = value;
                NotifyOfPropertyChange("Region");
            }
        }

        /// <summary>
        /// Unlike the camelCase element names around it, this one is upper case. XML names are
        /// matched case-sensitively, so this name must match the incoming element exactly.
        /// </summary>
        [XmlElement("TARIF_PLAN")]
        public string TarifPlan
        {
            get { return tariffPlan; }
            set
            {
                if (string.Equals(tariffPlan, value, StringComparison.Ordinal))
                    return;
                tariffPlan = value;
                NotifyOfPropertyChange("TarifPlan");
            }
        }

        [XmlElement("localeId")]
        public string LocaleId
        {
            get { return localeId; }
            set
            {
                if (string.Equals(localeId, value, StringComparison.Ordinal))
                    return;
                localeId = value;
                NotifyOfPropertyChange("LocaleId");
            }
        }

        [XmlElement("loginId")]
        public string LoginId
        {
            get { return loginId; }
            set
            {
                if (string.Equals(loginId, value, StringComparison.Ordinal))
                    return;
                loginId = value;
                NotifyOfPropertyChange("LoginId");
            }
        }

        [XmlElement("clientId")]
        public string ClientId
        {
            get { return clientId; }
            set
            {
                if (string.Equals(clientId, value, StringComparison.Ordinal))
                    return;
                clientId = value;
                NotifyOfPropertyChange("ClientId");
            }
        }

        /// <summary>
        /// Nullable, so an absent element leaves null, which is distinct from false.
        /// </summary>
        [XmlElement("fullTariffMBK")]
        public bool? FullTariffMBK
        {
            get { return fullTariffMBK; }
            set
            {
                // Compares the boxed nullable values: null equals null, and otherwise the booleans
                // are compared.
                if (Equals(fullTariffMBK, value))
                    return;
                fullTariffMBK = value;
                NotifyOfPropertyChange("FullTariffMBK");
            }
        }

        [XmlElement("avatarPath")]
        public string AvatarPath
        {
            get { return avatarPath; }
            set
            {
                if (string.Equals(avatarPath, value, StringComparison.Ordinal))
                    return;
                avatarPath = value;
                // Both image URLs are derived from AvatarPath, so their bindings must be told when
                // it changes.
                NotifyOfPropertyChange("StaticImageUrl");
                NotifyOfPropertyChange("DynamicImageUrl");
                NotifyOfPropertyChange("AvatarPath");
            }
        }

        [XmlElement("DaldaRex")]
        public bool? DaldaRex
        {
            get { return daldaRex; }
            set
            {
                if (Equals(daldaRex, value))
                    return;
                daldaRex = value;
                NotifyOfPropertyChange("DaldaRex");
            }
        }

        /// <summary>
        /// An empty string when there is no avatar path; otherwise the static prefix followed by
        /// the path. For example, "a/1.png" gives the prefix and then "a/1.png".
        /// </summary>
        public string StaticImageUrl => string.IsNullOrEmpty(AvatarPath) ? string.Empty : $"{ImageUrlHelper.AvatarSmallStaticUrlPrefix}{AvatarPath}";

        /// <summary>
        /// Same rule as StaticImageUrl, but with the dynamic prefix.
        /// </summary>
        public string DynamicImageUrl => string.IsNullOrEmpty(AvatarPath) ? string.Empty : $"{ImageUrlHelper.AvatarSmallDynamicUrlPrefix}{AvatarPath}";
    }
}
