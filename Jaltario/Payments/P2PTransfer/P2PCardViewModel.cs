/*
 * Holds the display state of a card transfer target: the card state and subtype, the user name and
 * image, and an auto-transfer flag. Each setter skips unchanged values and otherwise raises a
 * change notification by property name. The auto-transfer flag also refreshes the derived help
 * message.
 */
using Jaltario.Common.Utils;
using Jaltario.ViewModels;

namespace Jaltario.Payments.P2PTransfer
{
    public class P2PCardViewModel : ViewModelBase
    {
        private P2PCardState _state;
        private string _userName;
        private CardSubType _cardSubType;
        private string _userImage;
        private bool _isAutoTransfer;

        public P2PCardState State
        {
            get { return _state; }
            set
            {
                if (_state == value)
                {
                    return;
                }

                _state = value;

                NotifyOfPropertyChange("State");
            }
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                // The static string comparison is ordinal and treats null and "" as different, so
                // replacing null with "" still raises UserName.
                if (string.Equals(_userName, value))
                {
                    return;
                }

                _userName = value;

                NotifyOfPropertyChange("UserName");
            }
        }

        public CardSubType CardSubType
        {
            get { return _cardSubType; }
            set
            {
                if(_cardSubType == value)
                {
                    return;
                }

                _cardSubType = value;

                NotifyOfPropertyChange("CardSubType");
            }
        }

        public string UserImage
        {
            get { return _userImage; }
            set
            {
                if (string.Equals(_userImage, value))
                {
                    return;
                }

                _userImage = value;

                NotifyOfPropertyChange("UserImage");
            }
        }

        public bool IsAutoTransfer
        {
            get { return _isAutoTransfer; }
            set
            {
                if (_isAutoTransfer == value)
                {
                    return;
                }

                _isAutoTransfer = value;

                // CardHelpMessage has no field or setter of its own, so this notification is what
                // tells bindings to reread it when the flag flips.
                NotifyOfPropertyChange("CardHelpMessage");

                NotifyOfPropertyChange("IsAutoTransfer");
            }
        }

        public string CardHelpMessage
        {
            // Recomputed on every read from IsAutoTransfer, picking one of two localized strings.
            get { return IsAutoTransfer ? LocalizeStrings.Get("Переводите клиентам Сбербанка") : LocalizeStrings.Get("TransferToCardInfoMessage"); }
        }
    }
}
