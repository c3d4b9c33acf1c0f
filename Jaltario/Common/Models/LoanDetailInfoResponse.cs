/*
 * Extends the generic loan detail response with the "extDetail" element as DetailExtra.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class LoanDetailInfoResponse : DetailInfoResponse<LoanDetail>
    {
        [XmlElement("extDetail")]
        public LoanExtraDetail DetailExtra;
    }
}
