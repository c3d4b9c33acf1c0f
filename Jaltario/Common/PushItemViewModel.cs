/*
 * Provides three list item view models for a push list, and each one exposes text to the UI and to
 * scanning through GetScannableValue. PushItemViewModel wraps a stored push and computes Text and
 * FontWeight from that push and from its own visual state. LocalPushItemViewModel copies fields
 * from a stored local push once, at construction, and PushHelpObject holds only a text. Each
 * setter returns early when the new value equals the old one, so change notifications fire only on
 * a real change.
 */
using Caliburn.Micro;
using JetBrains.Annotations;
using Jaltario.Common;
using Jaltario.Common.Db;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Push;

namespace Jaltario.Common
{
    public class PushItemViewModel : PropertyChangedBase, IPushViewListItem, IScannableModel
    {
        private string _time;
        private string _typeString;
        private string _imageUrl;
        private PushItemViewModelVisualState _visualState;
        private DbPush _dbPush;

        /// <summary>
        /// Computed on each read: LongPush shows the full message text, every other state shows the
        /// short message, and a null DbPush gives an empty string.
        /// </summary>
        public string Text
        {
            get
            {
                if (DbPush == null)
                    return string.Empty;

                return VisualState != PushItemViewModelVisualState.LongPush ? DbPush.ShortMessage : DbPush.FullMessageText;
            }
        }

        public string Time
        {
            get { return _time; }
            set
            {
                if (string.Equals(_time, value))
                    return;
                _time = value;
                NotifyOfPropertyChange(() => Time);
            }
        }

        public string TypeString
        {
            get { return _typeString; }
            set
            {
                if (string.Equals(_typeString, value))
                    return;
                _typeString = value;
                NotifyOfPropertyChange(() => TypeString);
            }
        }

        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                if (string.Equals(_imageUrl, value))
                    return;
                _imageUrl = value;
                NotifyOfPropertyChange(() => ImageUrl);
            }
        }

        /// <summary>
        /// Unread pushes render SemiBold and read ones Normal, reading DbPush.IsRead on each call.
        /// </summary>
        public string FontWeight
        {
            get { return DbPush.IsRead ? "Normal" : "SemiBold"; }
        }

        /// <summary>
        /// Text depends on this state, so both notifications are raised. Without the second one,
        /// the bound text would not switch between the short and the full message.
        /// </summary>
        public PushItemViewModelVisualState VisualState
        {
            get { return _visualState; }
            set
            {
                if (_visualState == value)
                    return;
                _visualState = value;
                NotifyOfPropertyChange(() => VisualState);
                NotifyOfPropertyChange(() => Text);
            }
        }

        /// <summary>
        /// DbPush is assigned first because the lines after it read it, and a null dbPush throws a
        /// NullReferenceException at the SentAt line. Time uses the 24-hour HH:mm format, so a push
        /// sent at 14:05 shows "14:05".
        /// </summary>
        public PushItemViewModel(DbPush dbPush)
        {
            DbPush = dbPush;
            Time = DbPush.SentAt.ToString("HH:mm");
            TypeString = DbPush.NotificationType.GetNotificationTypeString();
            ImageUrl = DbPush.NotificationType.GetNotificationTypeImage();
            VisualState = DbPush.IsRead ? PushItemViewModelVisualState.ShortPushRead : PushItemViewModelVisualState.ShortPush;
        }

        /// <summary>
        /// The private setter keeps the wrapped push fixed after construction. Text and FontWeight
        /// are computed from it, so their notifications are raised together with its own.
        /// </summary>
        [CanBeNull]
        public DbPush DbPush
        {
            get { return _dbPush; }
            private set
            {
                if (Equals(_dbPush, value))
                    return;

                _dbPush = value;
                NotifyOfPropertyChange(() => Text);
                NotifyOfPropertyChange(() => FontWeight);
                NotifyOfPropertyChange(() => DbPush);
            }
        }

        /// <summary>
        /// Returns the full message text in every visual state, so a scan sees the whole message
        /// even when the item shows its short form.
        /// </summary>
        public string GetScannableValue()
        {
            return DbPush.FullMessageText;
        }
    }

    public class LocalPushItemViewModel : PropertyChangedBase, IPushViewListItem, IScannableModel
    {
        private string _messageId;
        private string _text;
        private string _imageUrl;
        private string _time;

        /// <summary>
        /// Values are copied once, so later changes on the DbLocalPush item do not reach this view
        /// model. Every local push shows the same icon path.
        /// </summary>
        public LocalPushItemViewModel(DbLocalPush item)
        {
            Time = item.SentAt.ToString("HH:mm");
            ImageUrl = "/Resources/Images/Push/iconPush.png";
            Text = item.ShortMessage;
            MessageId = item.MessageId;
        }

        public string MessageId
        {
            get { return _messageId; }
            set
            {
                if (string.Equals(_messageId, value))
                    return;
                _messageId = value;
                NotifyOfPropertyChange(() => MessageId);
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                if (string.Equals(_text, value))
                    return;
                _text = value;
                NotifyOfPropertyChange(() => Text);
            }
        }

        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                if (string.Equals(_imageUrl, value))
                    return;
                _imageUrl = value;
                NotifyOfPropertyChange(() => ImageUrl);
            }
        }

        public string Time
        {
            get { return _time; }
            set
            {
                if (string.Equals(_time, value))
                    return;
                _time = value;
                NotifyOfPropertyChange(() => Time);
            }
        }

        /// <summary>
        /// Scanning uses the stored short message, while PushItemViewModel scans the full text.
        /// </summary>
        public string GetScannableValue()
        {
            return Text;
        }
    }


    public class PushHelpObject : PropertyChangedBase, IPushViewListItem, IScannableModel
    {
        private string _text;

        public string Text
        {
            get { return _text; }
            set
            {
                if (string.Equals(_text, value))
                    return;
                _text = value;
                NotifyOfPropertyChange(() => Text);
            }
        }

        public string GetScannableValue()
        {
            return Text;
        }
    }
}
