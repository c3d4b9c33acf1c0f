namespace Jaltario.Common.Models
{
    using System.Xml.Serialization;
    using Jaltario.Core;

    /// <summary>
    /// Класс цели.
    /// </summary>
    public class TargetClass
    {
        /// <summary>
        /// Gets or sets тип цели.
        /// </summary>
        [XmlElement("type")]
        public EnumHolder<TargetType> Type { get; set; }

        /// <summary>
        /// Gets or sets описание.
        /// </summary>
        [XmlElement("description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets image for target.
        /// </summary>
        public string Icon
        {
            // Builds the icon path from the lowercased enum name, so a type named "travel" maps to
            // icn_target_small_travel.png; renaming an enum member needs a matching image file.
            // Throws if Type was not read from the XML.
            get { return string.Format("/Resources/Images/Targets/icn_target_small_{0}.png", this.Type.Value.ToString().ToLower()); }
        }
    }

    /// <summary>
    /// Изображение для цели.
    /// </summary>
    public class TargetImage
    {
        /// <summary>
        /// Gets or sets url изображения для сайта.
        /// </summary>
        [XmlElement("staticUrl")]
        public string StaticUrl { get; set; }

        /// <summary>
        /// Gets or sets ссылка на папку с изображениями.
        /// </summary>
        [XmlElement("defaultUrl")]
        public string DefaultUrl { get; set; }
    }
}
