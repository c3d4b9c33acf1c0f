using System.Xml.Serialization;

using Jaltario.Common.Models;

namespace Jaltario.Ima
{
	/// <summary>
	/// Описание класса ответа IMA со списком офисов
	/// </summary>
	[XmlRoot("response")]
	public class ImaOfficeListResponse : EmptyResponse
	{
		/// <summary>
		/// Список офисов
		/// </summary>
		[XmlArray("officeList")]
		[XmlArrayItem(typeof (Office), ElementName = "office")]
		public Office[] OfficeList { get; set; }
	}
}
