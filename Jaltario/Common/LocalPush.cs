/*
 * Builds a Windows toast notification from up to three text lines and an optional image, and picks
 * the toast template from which of those fields are filled. GetContent asks GetToastType for the
 * template, sets the image source, fills the text elements, and then stores a JSON form of the
 * push in the toast's launch attribute. Only the message id and the type go into that JSON. The
 * texts, the image and both flags are left out of it.
 */
using System;
using System.Linq;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Jaltario.Common
{
    public class LocalPush
    {
        [JsonProperty("messageId")]
        public string Id { get; }

        [JsonIgnore]
        [CanBeNull]
        public string Text1 { get; set; }

        [JsonIgnore]
        [CanBeNull]
        public string Text2 { get; set; }

        [JsonIgnore]
        [CanBeNull]
        public string Text3 { get; set; }

        [JsonIgnore]
        [CanBeNull]
        public string Image { get; set; }

        [JsonIgnore]
        public bool SupressPopup { get; set; }

        [JsonIgnore]
        public bool AppStartByPush { get; set; }

        [JsonProperty("type")]
        [JsonConverter(typeof (StringEnumConverter))]
        public LocalPushType Type { get; }

        /// <summary>
        /// A null or empty id is replaced by a new GUID string, so every instance has a non-empty
        /// Id for the launch JSON.
        /// </summary>
        public LocalPush(LocalPushType type, string id = null)
        {
            Type = type;

            if (string.IsNullOrEmpty(id))
                Id = Guid.NewGuid().ToString();
            else
                Id = id;
        }

        [NotNull]
        public XmlDocument GetContent()
        {
            XmlDocument xmlDocument = ToastNotificationManager.GetTemplateContent(GetToastType());

            var elements = xmlDocument.GetElementsByTagName("image");
            var imageElement = (XmlElement) elements.FirstOrDefault();

            if (imageElement != null && Image != null)
                imageElement.SetAttribute("src", Image);

            // Empty lines are skipped and the lines after them move up. For example, Text1 empty,
            // Text2 "a" and Text3 "b" give ["a", "b"], which fill the first two text elements.
            var texts = new System.Collections.Generic.List<string>();
            if (!string.IsNullOrEmpty(Text1))
                texts.Add(Text1);
            if (!string.IsNullOrEmpty(Text2))
                texts.Add(Text2);
            if (!string.IsNullOrEmpty(Text3))
                texts.Add(Text3);

            var textElements = xmlDocument.GetElementsByTagName("text");

            // The shorter of the line list and the template's text elements limits the loop, so
            // neither extra lines nor extra slots can cause an index error.
            int count = new[] { texts.Count, textElements.Count }.Min();
            for (int i = 0; i < count; i++)
                textElements[i]?.AppendChild(xmlDocument.CreateTextNode(texts[i]));

            // Объект уведомления попадает в тег toast
            if (xmlDocument.SelectSingleNode("toast") is XmlElement toastElement)
            {
                // Only messageId and type are serialized, with the type written as its enum name,
                // because every other member is marked JsonIgnore.
                string launch = JsonConvert.SerializeObject(this);
                toastElement.SetAttribute("launch", launch); // записываем вне тега image, т.е. в объект уведомления
            }

            return xmlDocument;
        }

        /// <summary>
        /// The choice depends on the highest filled line, not on how many lines are filled. With no
        /// image, a set Text3 gives ToastText04 even when Text2 is empty, Text2 alone gives
        /// ToastText02, and anything else gives ToastText01. A non-empty Image switches to the
        /// matching ToastImageAndText template.
        /// </summary>
        private ToastTemplateType GetToastType()
        {
            if (string.IsNullOrEmpty(Image))
            {
                if (!string.IsNullOrEmpty(Text3))
                    return ToastTemplateType.ToastText04;
                if (!string.IsNullOrEmpty(Text2))
                    return ToastTemplateType.ToastText02;

                return ToastTemplateType.ToastText01;
            }


            if (!string.IsNullOrEmpty(Text3))
                return ToastTemplateType.ToastImageAndText04;
            if (!string.IsNullOrEmpty(Text2))
                return ToastTemplateType.ToastImageAndText02;
            return ToastTemplateType.ToastImageAndText01;
        }
    }
}
