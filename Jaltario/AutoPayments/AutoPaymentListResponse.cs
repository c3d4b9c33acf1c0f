/*
 * Maps a response root whose regularPayments element lists regularPayment items; the array is a
 * public field, which XmlSerializer reads as it would a property.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.AutoPayments
{
    [XmlRoot("response")]
    public class AutoPaymentListResponse : EmptyResponse
    {
        [XmlArray("regularPayments"), XmlArrayItem("regularPayment", typeof (RegularPayment))]
        public RegularPayment[] RegularPayments;
    }
}
