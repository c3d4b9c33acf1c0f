/*
 * Holds the captcha element of a registration reply as a plain field that raises no notifications.
 */
using System;
using System.Xml.Serialization;
namespace Jaltario.Common.Models
{
    public class CaptchaRegistrationStage
    {
        [XmlElement("captcha")]
        public String Captcha;
    }
}
