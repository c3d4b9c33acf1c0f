/*
 * Maps an XML response root onto EmptyResponse and adds its details child element as Details.
 */
using Jaltario.Common.Models;
using System.Xml.Serialization;

namespace Jaltario.Payments
{
  [XmlRoot("response")]
  public class BankDetailsResponce : EmptyResponse
  {
    [XmlElement("details")]
    public ProductBankDetails Details
    {
      get;
      set;
    }
  }
}
