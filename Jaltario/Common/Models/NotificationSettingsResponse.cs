/*
 * Maps a "response" XML root into notification settings for login, help, operations and operation
 * confirmation, plus a flag for whether login confirmation is needed. Each setting carries a
 * channel code, a destination address and whether the user may edit it.
 */
using Jaltario.Core;

namespace Jaltario.Common.Models
{
    [System.Xml.Serialization.XmlRootAttribute("response")]
    public class NotificationSettingsResponse : EmptyResponse
    {
        [System.Xml.Serialization.XmlElementAttribute("login")]
        public NotificationSetting Login;
        
        [System.Xml.Serialization.XmlElementAttribute("help")]
        public NotificationSetting Help;

        [System.Xml.Serialization.XmlElementAttribute("operations")]
        public NotificationSetting Operations;

        /// <summary>
        /// A plain bool field, so XmlSerializer leaves it false when the element is absent.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("needLoginConfirm")]
        public bool NeedLoginConfirm;

        [System.Xml.Serialization.XmlElementAttribute("operationConfirm")]
        public NotificationSetting OperationConfirm;
    }

    /// <summary>
    /// Shared shape for every setting in the response; Code wraps the channel type in an
    /// EnumHolder.
    /// </summary>
    public class NotificationSetting
    {
        [System.Xml.Serialization.XmlElementAttribute("code")]
        public EnumHolder<NotificationsChannelType> Code;

        [System.Xml.Serialization.XmlElementAttribute("address")]
        public string Address;

        [System.Xml.Serialization.XmlElementAttribute("editable")]
        public bool Editable;
    }
}
