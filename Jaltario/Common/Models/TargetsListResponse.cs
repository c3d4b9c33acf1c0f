/*
 * Maps a targets response whose "targets" list holds "target" items as Target objects.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class TargetsListResponse : EmptyResponse
    {
        [XmlArray("targets")]
        [XmlArrayItem("target", typeof(Target))]
        public Target[] Targets;
    }
}
