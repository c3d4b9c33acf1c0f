/*
 * Pairs an integer id attribute with a url attribute; Param lists these under platforms.
 */
namespace Jaltario.Common.Configuration.AppConfigSetting
{
    using System;
    using System.Xml.Serialization;

    public class PushPlatform
    {
        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("url")]
        public String Url { get; set; }
    }
}
