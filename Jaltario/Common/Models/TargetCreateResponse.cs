/*
 * Maps a target creation response whose "target" element becomes a Target.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
	[XmlRoot("response")]
    public class TargetCreateResponse : EmptyResponse
	{
		[XmlElement("target")]
		public Target Target;	
	}
}
