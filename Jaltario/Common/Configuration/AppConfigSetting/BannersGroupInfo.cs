/*
 * Groups a header string with an array of Banner items read from XML. HaveValidBanners reports
 * whether at least one of those banners passes Banner.IsValid.
 */
namespace Jaltario.Common.Configuration.AppConfigSetting
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    using Jaltario.Core.Extensions;

    public class BannersGroupInfo
    {
        [XmlElement("groupHeader")]
        public String GroupHeader { get; set; }

        [XmlArray("banners")]
        [XmlArrayItem("banner", typeof(Banner))]
        public Banner[] Banners { get; set; }

        public bool HaveValidBanners()
        {
            // Returns false before Any is reached when IsEmpty reports no banners.
            if (Banners.IsEmpty())
            {
                return false;
            }

            // Any stops at the first valid banner, so when the first of three is valid the other
            // two are never checked.
            return Banners.Any(x => x.IsValid());
        }
    }
}
