/*
 * Maps the name, comment, date and amount XML elements to public Field fields, which, unlike
 * properties elsewhere, raise no change notifications.
 */
using Jaltario.Common.Models;

namespace Jaltario.Payments
{
  public class TargetInfo : ModelBase
  {
    [System.Xml.Serialization.XmlElement("name")]
    public Field Name;
    [System.Xml.Serialization.XmlElement("comment")]
    public Field Comment;
    [System.Xml.Serialization.XmlElement("date")]
    public Field Date;
    [System.Xml.Serialization.XmlElement("amount")]
    public Field Amount;
  }
}
