using System.Xml.Serialization;

using Jaltario.Common.Models;

namespace Jaltario.Ima
{
	/// <summary>
	/// Модель офиса ВСП
	/// </summary>
	public class Office
	{

		/// <summary>
		/// код офиса ВСП
		/// </summary>
		[XmlElement("code")]
		public string Code { get; set; }

		/// <summary>
		/// наименование офиса ВСП
		/// </summary>
		[XmlElement("name")]
		public string Name { get; set; }

		/// <summary>
		/// адрес офиса ВСП
		/// </summary>
		[XmlElement("address")]
		public string Address { get; set; }

		/// <summary>
		/// Номер ТБ
		/// </summary>
		[XmlElement("tb")]
		public string Tb { get; set; }

		/// <summary>
		/// Номер ОСБ
		/// </summary>
		[XmlElement("osb")]
		public string Osb { get; set; }

		/// <summary>
		/// Номер ВСП
		/// </summary>
		[XmlElement("vsp")]
		public string Vsp { get; set; }

		/// <summary>
		/// признак наличия обслуживания ОМС
		/// </summary>
		[XmlElement("isIma")]
		public bool IsIma { get; set; }

		/// <summary>
		/// ключ головного ВСП (SynchKey)
		/// </summary>
		[XmlElement("parentSynchKey")]
		public string ParentSynchKey { get; set; }
	}
}
