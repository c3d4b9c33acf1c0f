/*
 * Models and a service shell for EmailBanking mail. MailManager keeps the two collaborators it is
 * given in its constructor. The [XmlRoot("response")] classes describe server replies for the mail
 * list, the theme list, an attachment, a single mail and its correspondence; each extends
 * EmptyResponse and maps its payload through XmlSerializer attributes. Mail, CorrespondenceMail
 * and MailListItem are ModelBase models whose setters do nothing when the value is unchanged and
 * otherwise store it and raise a change notification. Read-only display properties such as
 * TypeText, StateText, SubjectColor and the date strings are computed on each read. Because they
 * have no setter of their own, the setter of every property they depend on also notifies them, so
 * bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.RequestManagers.Erib;
using Jaltario.Core;

namespace Jaltario.Mail
{
    using Jaltario.RequestManagers;
    /// <summary>
    /// Менеджер сообщений EmailBanking
    /// </summary>
    public partial class MailManager : IMailManager
    {
        /// <summary>
        /// Every mail request goes through this manager; the replies' statuses go to the status
        /// service.
        /// </summary>
        private readonly IEribRequestManager _eribRequestManager;
        /// <summary>
        /// Readonly, so it is assigned only in the constructor and cannot be swapped later.
        /// </summary>
        private readonly IStatusMessageService _statusMessageService;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="eribRequestManager"></param>
        /// <param name="statusMessageService"></param>
        public MailManager(IEribRequestManager eribRequestManager, IStatusMessageService statusMessageService)
        {
            // Both dependencies are stored exactly as passed in; the constructor does not check
            // either for null.
            _eribRequestManager = eribRequestManager;
            _statusMessageService = statusMessageService;
        }

        #region IMailManager Members

        #endregion
    }

    #region Mails

    /// <summary>
    /// Ответ со списком писем в EmailBanking
    /// </summary>
    [XmlRoot("response")]
    public class MailListResponse : EmptyResponse
    {
        /// <summary>
        /// Список писем
        /// </summary>
        [XmlArray("mailList")]
        [XmlArrayItem(ElementName = "mail", Type = typeof(MailListItem))]
        public MailListItem[] MailList { get; set; }
    }

    /// <summary>
    /// Ответ со списком тем моих сообщений в EmailBanking
    /// </summary>
    [XmlRoot("response")]
    public class MailThemesResponse : EmptyResponse
    {
        /// <summary>
        /// Список тем
        /// </summary>
        [XmlArray("themeList")]
        [XmlArrayItem(ElementName = "theme", Type = typeof(Theme))]
        public Theme[] ThemeList { get; set; }
    }

    /// <summary>
    /// Ответ с информацией о вложении в EmailBanking
    /// </summary>
    [XmlRoot("response")]
    public class MailGetAttachResponse : EmptyResponse
    {
        /// <summary>
        /// Данные приложенного файла
        /// </summary>
        [XmlElement("data")]
        public string Data;
    }

    /// <summary>
    /// Ответ с информацией о сообщении в EmailBanking
    /// </summary>
    [XmlRoot("response")]
    public class MailShowResponse : EmptyResponse
    {
        /// <summary>
        /// Письмо
        /// </summary>
        [XmlElement("mail")]
        public Mail Mail { get; set; }
    }

    /// <summary>
    /// Ответ со списком ответов по письму запроса в EmailBanking
    /// </summary>
    [XmlRoot("response")]
    public class MailCorrespondenceResponse : EmptyResponse
    {
        /// <summary>
        /// Ответы
        /// </summary>
        [XmlArray("correspondence")]
        [XmlArrayItem(ElementName = "mail", Type=typeof(CorrespondenceMail))]
        public CorrespondenceMail[] ThemeList { get; set; }
    }



    /// <summary>
    /// Письмо в EmailBanking
    /// </summary>
    public class Mail : ModelBase, IMail
    {
        /// <summary>
        /// Backing fields for the XML-mapped properties below. XmlSerializer fills them through the
        /// public setters, so loading a mail also raises a notification for each element that
        /// differs from the field's current value.
        /// </summary>
        private string _id;
        /// <summary>
        /// State, Type and ResponseMethod are EnumHolder wrappers compared with object.Equals in
        /// their setters. Whether assigning a new holder with the same value counts as a change
        /// therefore depends on how EnumHolder overrides Equals.
        /// </summary>
        private EnumHolder<MailState> _state;
        private string _num;
        private EnumHolder<MailType> _type;
        private string _themeId;
        private EnumHolder<MailResponseMethod> _responseMethod;
        private string _phone;
        private string _eMail;
        private string _subject;
        private string _body;
        private string _fileName;
        /// <summary>
        /// Arrays have reference equality under Equals. Assigning a different array with identical
        /// items still notifies, while changing items inside the current array raises nothing.
        /// </summary>
        private CorrespondenceMail[] _correspondence;

        /// <summary>
        /// Идентификатор
        /// </summary>
        [XmlElement("id")]
        public string Id
        {
            get { return _id; }
            set
            {
                // String.Equals is ordinal and case-sensitive and treats two nulls as equal. So
                // "A" replacing "a" notifies, but null over null does not.
                if (String.Equals(_id, value))
                    return;
                _id = value;
                // Raised after the field is written, so a listener that reads Id in its handler
                // sees the new value.
                NotifyOfPropertyChange(() => Id);
            }
        }

        /// <summary>
        /// Статус сообщения
        /// </summary>
        [XmlElement("state")]
        public EnumHolder<MailState> State
        {
            get { return _state; }
            set
            {
                // Static object.Equals returns true for two nulls and false when only one side is
                // null. Otherwise it calls the holder's own Equals.
                if (Equals(_state, value))
                    return;
                _state = value;
                NotifyOfPropertyChange(() => State);
            }
        }

        /// <summary>
        /// Внутрененний номер сообщения
        /// </summary>
        [XmlElement("num")]
        public string Num
        {
            get { return _num; }
            set
            {
                if (String.Equals(_num, value))
                    return;
                _num = value;
                NotifyOfPropertyChange(() => Num);
            }
        }

        /// <summary>
        /// Тип сообщения
        /// </summary>
        [XmlElement("type")]
        public EnumHolder<MailType> Type
        {
            get { return _type; }
            set
            {
                if (Equals(_type, value))
                    return;
                _type = value;
                // TypeText is computed from Type, so it must be notified here too; otherwise a
                // bound label would keep showing the previous type's text.
                NotifyOfPropertyChange(() => TypeText);
                NotifyOfPropertyChange(() => Type);
            }
        }

        /// <summary>
        /// Идентификатор темы сообщения
        /// </summary>
        [XmlElement("themeId")]
        public string ThemeId
        {
            get { return _themeId; }
            set
            {
                if (String.Equals(_themeId, value))
                    return;
                _themeId = value;
                NotifyOfPropertyChange(() => ThemeId);
            }
        }

        /// <summary>
        /// Способ обратной связи
        /// </summary>
        [XmlElement("responseMethod")]
        public EnumHolder<MailResponseMethod> ResponseMethod
        {
            get { return _responseMethod; }
            set
            {
                if (Equals(_responseMethod, value))
                    return;
                _responseMethod = value;
                NotifyOfPropertyChange(() => ResponseMethod);
            }
        }

        /// <summary>
        /// Телефон
        /// </summary>
        [XmlElement("phone")]
        public string Phone
        {
            get { return _phone; }
            set
            {
                if (String.Equals(_phone, value))
                    return;
                _phone = value;
                NotifyOfPropertyChange(() => Phone);
            }
        }

        /// <summary>
        /// E-Mail
        /// </summary>
        [XmlElement("eMail")]
        public string EMail
        {
            get { return _eMail; }
            set
            {
                if (String.Equals(_eMail, value))
                    return;
                _eMail = value;
                NotifyOfPropertyChange(() => EMail);
            }
        }

        /// <summary>
        /// Тема
        /// </summary>
        [XmlElement("subject")]
        public string Subject
        {
            get { return _subject; }
            set
            {
                if (String.Equals(_subject, value))
                    return;
                _subject = value;
                NotifyOfPropertyChange(() => Subject);
            }
        }

        /// <summary>
        /// Сообщение
        /// </summary>
        [XmlElement("body")]
        public string Body
        {
            get { return _body; }
            set
            {
                if (String.Equals(_body, value))
                    return;
                _body = value;
                NotifyOfPropertyChange(() => Body);
            }
        }

        /// <summary>
        /// Имя файла
        /// </summary>
        [XmlElement("fileName")]
        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (String.Equals(_fileName, value))
                    return;
                _fileName = value;
                NotifyOfPropertyChange(() => FileName);
            }
        }

        /// <summary>
        /// Лог писем по данной теме
        /// </summary>
        [XmlArray("correspondence")]
        [XmlArrayItem(ElementName = "mail", Type = typeof(CorrespondenceMail))]
        public CorrespondenceMail[] Correspondence
        {
            get { return _correspondence; }
            set
            {
                if (Equals(_correspondence, value))
                    return;
                _correspondence = value;
                NotifyOfPropertyChange(() => Correspondence);
            }
        }

        /// <summary>
        /// Derived from Type and read-only, so it is kept out of the XML mapping.
        /// </summary>
        [XmlIgnore]
        public string TypeText
        {
            get
            {
                // Maps each listed MailType to a capitalised localized label, checked in order.
                // For example, Type.Value CONSULTATION passes the first two checks and returns the
                // third label. A value not listed returns an empty string rather than a localized
                // one.
                if (Type.Value == MailType.CLAIM)
                    return LocalizeStrings.Get("Претензия");
                if (Type.Value == MailType.COMPLAINT)
                    return LocalizeStrings.Get("Жалоба");
                if (Type.Value == MailType.CONSULTATION)
                    return LocalizeStrings.Get("Консультация");
                if (Type.Value == MailType.GRATITUDE)
                    return LocalizeStrings.Get("Благодарность");
                if (Type.Value == MailType.IMPROVE)
                    return LocalizeStrings.Get("Предложение по улучшению услуги");
                if (Type.Value == MailType.OTHER)
                    return LocalizeStrings.Get("Прочее");
                return "";
            }
        }

        
    }

    /// <summary>
    /// Ответ письма в EmailBanking
    /// </summary>
    public class CorrespondenceMail : ModelBase, ICorrespondenceMail
    {
        /// <summary>
        /// These three fields back the only XML-mapped properties of a correspondence entry.
        /// </summary>
        private DateTimeHolder _dateTime;
        /// <summary>
        /// A plain enum, not an EnumHolder, so its setter compares with == instead of Equals.
        /// </summary>
        private MailDirection _direction;
        private string _body;

        /// <summary>
        /// Дата создания
        /// </summary>
        [XmlElement("dateTime")]
        public DateTimeHolder DateTime
        {
            get { return _dateTime; }
            set
            {
                // DateTimeHolder comparison goes through object.Equals, so an equal but distinct
                // holder only suppresses the notification if the holder type overrides Equals.
                if (Equals(_dateTime, value))
                    return;
                _dateTime = value;
                NotifyOfPropertyChange(() => DateTime);
            }
        }

        /// <summary>
        /// Направление письма
        /// </summary>
        [XmlElement("direction")]
        public MailDirection Direction
        {
            get { return _direction; }
            set
            {
                if (_direction == value)
                    return;
                _direction = value;
                NotifyOfPropertyChange(() => Direction);
            }
        }

        /// <summary>
        /// Тело сообщения
        /// </summary>
        [XmlElement("body")]
        public string Body
        {
            get { return _body; }
            set
            {
                if (String.Equals(_body, value))
                    return;
                _body = value;
                NotifyOfPropertyChange(() => Body);
            }
        }
    }

    /// <summary>
    /// Элемент списка сообщений в EmailBanking
    /// </summary>
    public class MailListItem : ModelBase, IMailListItem
    {
        /// <summary>
        /// Backing fields for the list item. Several feed the computed display properties, which is
        /// why their setters notify more than one property.
        /// </summary>
        private string _id;
        private string _num;
        private string _subject;
        private DateTimeHolder _dateTime;
        private EnumHolder<RecipientMailState> _recipientState;
        private EnumHolder<MailState> _state;
        private EnumHolder<MailType> _type;
        /// <summary>
        /// Compared with == in its setter, like CorrespondenceMail's direction.
        /// </summary>
        private MailDirection _direction;

        /// <summary>
        /// Идентификатор
        /// </summary>
        [XmlElement("id")]
        public string Id
        {
            get { return _id; }
            set
            {
                if (String.Equals(_id, value))
                    return;
                _id = value;
                NotifyOfPropertyChange(() => Id);
            }
        }

        /// <summary>
        /// Номер
        /// </summary>
        [XmlElement("num")]
        public string Num
        {
            get { return _num; }
            set
            {
                if (String.Equals(_num, value))
                    return;
                _num = value;
                NotifyOfPropertyChange(() => Num);
            }
        }

        /// <summary>
        /// Тема
        /// </summary>
        [XmlElement("subject")]
        public string Subject
        {
            get { return _subject; }
            set
            {
                if (String.Equals(_subject, value))
                    return;
                _subject = value;
                NotifyOfPropertyChange(() => Subject);
            }
        }

        /// <summary>
        /// Дата последней записи в логе писем
        /// </summary>
        [XmlElement("dateTime")]
        public DateTimeHolder DateTime
        {
            get { return _dateTime; }
            set
            {
                if (Equals(_dateTime, value))
                    return;
                _dateTime = value;
                // DateTimeString and DateTimeFull are both formatted from DateTime, so both are
                // notified alongside it.
                NotifyOfPropertyChange(() => DateTimeString);
                NotifyOfPropertyChange(() => DateTimeFull);
                NotifyOfPropertyChange(() => DateTime);
            }
        }

        /// <summary>
        /// Состояние письма для получателя
        /// </summary>
        [XmlElement("recipientState")]
        public EnumHolder<RecipientMailState> RecipientState
        {
            get { return _recipientState; }
            set
            {
                if (Equals(_recipientState, value))
                    return;
                _recipientState = value;
                // SubjectColor, RectVisible and StateText all read RecipientState, so each gets
                // its own notification when it changes.
                NotifyOfPropertyChange(() => SubjectColor);
                NotifyOfPropertyChange(() => RectVisible);
                NotifyOfPropertyChange(() => StateText);
                NotifyOfPropertyChange(() => RecipientState);
            }
        }

        /// <summary>
        /// Статус сообщения
        /// </summary>
        [XmlElement("state")]
        public EnumHolder<MailState> State
        {
            get { return _state; }
            set
            {
                if (Equals(_state, value))
                    return;
                _state = value;
                // StateText checks State before RecipientState, so a change here can switch its
                // text between a State-based label and a RecipientState-based one.
                NotifyOfPropertyChange(() => StateText);
                NotifyOfPropertyChange(() => State);
            }
        }

        /// <summary>
        /// Тип сообщения
        /// </summary>
        [XmlElement("type")]
        public EnumHolder<MailType> Type
        {
            get { return _type; }
            set
            {
                if (Equals(_type, value))
                    return;
                _type = value;
                NotifyOfPropertyChange(() => TypeText);
                NotifyOfPropertyChange(() => Type);
            }
        }

        /// <summary>
        /// Направление письма
        /// </summary>
        [XmlElement("direction")]
        public MailDirection Direction
        {
            get { return _direction; }
            set
            {
                if (_direction == value)
                    return;
                _direction = value;
                NotifyOfPropertyChange(() => Direction);
            }
        }

        /// <summary>
        /// Returns one hex colour string when the recipient state is NEW and the other for every
        /// other state. It is notified from the RecipientState setter.
        /// </summary>
        public string SubjectColor
        {
            get { return RecipientState.Value == RecipientMailState.NEW ? "#00703c" : "#313131"; }
        }

        /// <summary>
        /// Returns the text "Visible" only for recipient state NEW and "Collapsed" for all other
        /// states. The result is a string, so whatever consumes it has to turn it into a visibility
        /// value itself.
        /// </summary>
        public string RectVisible
        {
            get { return RecipientState.Value == RecipientMailState.NEW ? "Visible" : "Collapsed"; }
        }

        /// <summary>
        /// Same mapping as Mail.TypeText but with lower-case labels; an unlisted type gives an
        /// empty string. There is no XmlIgnore here, but XmlSerializer skips read-only properties
        /// of this kind anyway.
        /// </summary>
        public string TypeText
        {
            get
            {
                if (Type.Value == MailType.CLAIM)
                    return LocalizeStrings.Get("претензия");
                if (Type.Value == MailType.COMPLAINT)
                    return LocalizeStrings.Get("жалоба");
                if (Type.Value == MailType.CONSULTATION)
                    return LocalizeStrings.Get("консультация");
                if (Type.Value == MailType.GRATITUDE)
                    return LocalizeStrings.Get("благодарность");
                if (Type.Value == MailType.IMPROVE)
                    return LocalizeStrings.Get("предложение по улучшению услуги");
                if (Type.Value == MailType.OTHER)
                    return LocalizeStrings.Get("прочее");
                return "";
            }
        }

        /// <summary>
        /// Sender state wins: State NEW or CLIENT_DRAFT decides the label before RecipientState is
        /// looked at. For example, State NEW with RecipientState NEW yields the "sent" label, not
        /// the "new" one. With any other State and RecipientState ANSWER, the first four checks
        /// fail and the fifth label is returned. If nothing matches, the result is an empty string.
        /// </summary>
        public string StateText
        {
            get
            {
                if (State.Value == MailState.NEW)
                    return LocalizeStrings.Get("отправлено");
                if (State.Value == MailState.CLIENT_DRAFT)
                    return LocalizeStrings.Get("черновик");
                if (RecipientState.Value == RecipientMailState.NEW)
                    return LocalizeStrings.Get("новое");
                if (RecipientState.Value == RecipientMailState.READ)
                    return LocalizeStrings.Get("прочитано");
                if (RecipientState.Value == RecipientMailState.ANSWER)
                    return LocalizeStrings.Get("ответ направлен");
                if (RecipientState.Value == RecipientMailState.DRAFT)
                    return LocalizeStrings.Get("черновик ответа");
                return "";
            }
        }

        /// <summary>
        /// Empty when either the holder or its Value is null, otherwise the date as two-digit day
        /// and month and four-digit year. In a custom format string the dots are literal
        /// characters, so the separator does not follow culture.
        /// </summary>
        public string DateTimeString
        {
            get { return DateTime != null && DateTime.Value != null ? DateTime.Value.ToString("dd.MM.yyyy") : ""; }
        }

        /// <summary>
        /// Adds 24-hour hours and minutes to the date form above. In custom format strings ':' is
        /// the time separator placeholder, so the current culture decides the character shown
        /// there.
        /// </summary>
        public string DateTimeFull
        {
            get { return DateTime != null && DateTime.Value != null ? DateTime.Value.ToString("dd.MM.yyyy HH:mm") : ""; }
        }
    }

    #endregion
}
