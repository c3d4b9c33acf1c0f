/*
 * Maps a target dictionary response whose "targets" list fills the Targets array.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
	[XmlRoot("response")]
	public class TargetsDictionaryResponse: EmptyResponse
	{
		[XmlArray("targets")]
		[XmlArrayItem("target", typeof(Target))]
		public TargetClass[] Targets;
	}
}
