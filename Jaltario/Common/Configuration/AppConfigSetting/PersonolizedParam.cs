/*
 * A setting with a name, a global enabled flag, a list of user groups, a raw string value and
 * per-action sorting multipliers, all read from XML. IsEnabledFor decides from the flag and the
 * group list whether a given user group gets the setting.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Jaltario.Common.Configuration.AppConfigSetting
{
    public class PersonolizedParam
    {
        [XmlAttribute("name")]
        public String Name { get; set; }
        
        [XmlElement("enabled")]
        public bool Enabled { get; set; }

        [XmlArray("enabledGroups")]
        [XmlArrayItem("group", typeof(string))]
        public String[] EnabledUserGroups { get; set; }

        [XmlElement("value")]
        public string Value { get; set; }

        [XmlArray("sortingMultipliers")]
        [XmlArrayItem("multiplier", typeof(SortingMultiplier))]
        public SortingMultiplier[] SortingMultipliers { get; set; }

        /// <summary>
        /// True whenever Enabled is set; otherwise the group must appear in EnabledUserGroups by
        /// exact, case-sensitive match. A null group is compared as an empty string, so with groups
        /// {"a"} and Enabled false, null gives false.
        /// </summary>
        public bool IsEnabledFor(String userGroup)
        {
            return Enabled || (EnabledUserGroups != null && EnabledUserGroups.Contains(userGroup ?? string.Empty));
        }
    }
    /// <summary>
    /// Pairs an action attribute with a double multiplier; the value attribute must parse as a
    /// double for deserialisation to succeed.
    /// </summary>
    public class SortingMultiplier
    {
        [XmlAttribute("action")]
        public string Action { get; set; }
        [XmlAttribute("value")]
        public double Value { get; set; }
    }
}
