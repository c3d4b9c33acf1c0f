using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;

namespace Jaltario.Map
{
    #region State

    /// <summary>
    /// Статус операции
    /// </summary>
    public class State
    {
        /// <summary>
        /// Имя статуса
        /// </summary>
        [XmlElement("name")]
        public string Name { get; set; }

        /// <summary>
        /// Сообщение статуса
        /// </summary>
        [XmlElement("message")]
        public string Message { get; set; }

        /// <summary>
        /// Код статуса
        /// </summary>
        [XmlElement("opcode")]
        public int OpCode { get; set; }

        /// <summary>
        /// Нижний регистр сообщени 
        /// </summary>
        public string MessageLower
        {
            // Null Message yields an empty string rather than throwing, so callers can compare or
            // search without a null check. ToLower uses the current culture, so the result can
            // differ between device locales.
            get { return Message == null ? string.Empty : Message.ToLower(); }
        }
    }

    #endregion

    #region Response

    /// <summary>
    /// Ответ сервера, с информацией об обнаруженных поблизости банкоматах
    /// </summary>
    [XmlRoot("response")]
    public class CashmachineResponse : EmptyResponse
    {
        /// <summary>
        /// Радиус поиска
        /// </summary>
        [XmlElement("radius")]
        public double Radius { get; set; }

        /// <summary>
        /// Долгота
        /// </summary>
        [XmlElement("lon")]
        public double Lon { get; set; }

        /// <summary>
        /// Широта
        /// </summary>
        [XmlElement("lat")]
        public double Lat { get; set; }

        /// <summary>
        /// Найденные геообъекты
        /// </summary>
        [XmlArray("geo-objects")]
        [XmlArrayItem(ElementName = "geo-object", Type = typeof(Cashmachine))]
        public Cashmachine[] Cashmachines { get; set; }
    }

    #endregion

    #region Object

    /// <summary>
    /// Геообъект - банкомат
    /// </summary>
    public class Cashmachine
    {
        /// <summary>
        /// Тип геообъекта (текст)
        /// </summary>
        [XmlElement("obj-type")]
        public ObjType ObjType { get; set; }

        /// <summary>
        /// Область
        /// </summary>
        [XmlElement("area")]
        public string Area { get; set; }

        /// <summary>
        /// Город
        /// </summary>
        [XmlElement("locality")]
        public string Locality { get; set; }

        /// <summary>
        /// Идентификатор компании
        /// </summary>
        [XmlElement("company_id")]
        public long CompanyId { get; set; }

        /// <summary>
        /// Название банкомата
        /// </summary>
        [XmlElement("name")]
        public string Name { get; set; }

        /// <summary>
        /// Улица
        /// </summary>
        [XmlElement("street")]
        public string Street { get; set; }

        /// <summary>
        /// Дом
        /// </summary>
        [XmlElement("house")]
        public string House { get; set; }

        /// <summary>
        /// Режим работы
        /// </summary>
        [XmlElement("working_time")]
        public string WorkingTime { get; set; }

        /// <summary>
        /// Дата актуальности
        /// </summary>
        [XmlElement("actualization_date")]
        public string ActualizationDate { get; set; }

        /// <summary>
        /// Телефон
        /// </summary>
        [XmlElement("phone")]
        public string Phone { get; set; }

        /// <summary>
        /// Ссылка
        /// </summary>
        [XmlElement("url")]
        public string Url { get; set; }

        /// <summary>
        /// Координаты
        /// </summary>
        [XmlElement("coordinate")]
        public Coordinate Coordinate { get; set; }

        /// <summary>
        /// Статус работы банкомата
        /// </summary>
        [XmlElement("state")]
        public State State { get; set; }

        /// <summary>
        /// Маркер ПОУ/VIP
        /// </summary>
        [XmlElement("access_mode")]
        public string AccessMode { get; set; }

        /// <summary>
        /// Маркер предварительной выдачи
        /// </summary>
        [XmlElement("options")]
        public int Options { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public Cashmachine()
        {
            // The serializer calls this constructor before reading elements, so a reply without an
            // "options" element keeps 1, which IsActive treats as working. An explicit value from
            // the server overwrites it.
            Options = 1;
        }

        /// <summary>
        /// Адрес с дополнительной информацией
        /// </summary>
        public string Address
        {
            get
            {
                // The house number is appended only for branches; for cash machines and payment
                // terminals House is ignored even when present. A branch with Street "Lenina" and
                // House "5" gives "Lenina, 5", and one with an empty House gives just "Lenina".
                return ObjType == ObjType.branch &&
                       !string.IsNullOrEmpty(House)
                           ? Street + ", " + House
                           : Street;
            }
        }

        /// <summary>
        /// Вывести тип геообъекта
        /// </summary>
        public string TypeString
        {
            get
            {
                // Any ObjType other than atm, ipk and branch falls through to an empty string
                // rather than failing, so a new server type shows no label.
                if (ObjType == ObjType.atm)
                    return LocalizeStrings.Get("Банкомат");
                if (ObjType == ObjType.ipk)
                    return LocalizeStrings.Get("Платежное устройство");
                if (ObjType == ObjType.branch)
                    return LocalizeStrings.Get("Отделение");
                return "";
            }
        }

        /// <summary>
        /// Вывести тип геообъекта (ближайший)
        /// </summary>
        public string NearTypeString
        {
            get
            {
                // Same mapping as TypeString but with the "nearest" wording; a new ObjType value
                // has to be added to both properties to keep them in step.
                if (ObjType == ObjType.atm)
                    return LocalizeStrings.Get("Ближайший банкомат:");
                if (ObjType == ObjType.ipk)
                    return LocalizeStrings.Get("Ближайшее платежное устройство:");
                if (ObjType == ObjType.branch)
                    return LocalizeStrings.Get("Ближайшее отделение:");
                return "";
            }
        }

        /// <summary>
        /// Банкомат работает
        /// </summary>
        public bool IsActive
        {
            get
            {
                // Both conditions must hold: Options must be exactly 1, and the state must be
                // either absent or carry OpCode 1. A missing "state" element counts as working,
                // but any other opcode, including 0, marks the machine inactive.
                return Options == 1 && (State == null || State.OpCode == 1);
            }
        }
    }

    #endregion
}
