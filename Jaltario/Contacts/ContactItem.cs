/*
 * Holds one address-book contact as a bindable list item. It carries a display name, a phone
 * entry, server and local avatar locations, and favorite, checked, sync and database flags. Each
 * setter stores only a changed value, then raises notifications for itself and for the read-only
 * properties derived from it. This lets bound views refresh the grouping key, state icon, menu
 * text and image URLs together. CompareByName orders contacts for sorting, and PaymentParameters
 * turns the phone number into parameters for a phone-number transfer.
 */
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Payments;
using Jaltario.TemplatePayment;
using System;
using Windows.UI.Xaml;

namespace Jaltario.Contacts
{
    public class ContactItem : ModelBase, ITemplateListItem, IScannableModel, IImageUrlsProvider
    {
        private string name;
        private object originalContact;
        private PhoneItem phoneNumber;
        private string serverId;
        private string serverUrl;
        private string _localUrl;
        private bool _isFavorite;
        private bool _isChecked;
        private bool isFavoriteSync;

        private bool isExistInDb;

        /// <summary>
        /// Plain public field: assigning it raises no change notification.
        /// </summary>
        public DbPhoneNumber DbItem;

        private PhoneSyncType syncType;
        /// <summary>
        /// Separate plain field beside SyncType: writing it raises no notification and leaves
        /// SyncType unchanged.
        /// </summary>
        public PhoneSyncType SyncTypeNoUi;

        public string Name
        {
            get { return this.name; }
            set
            {
                if (!string.Equals(this.name, value))
                {
                    this.name = value;
                    // FirstNameKey is computed from the first character of Name, so it must be
                    // re-announced whenever the name changes.
                    this.NotifyOfPropertyChange("FirstNameKey");
                    this.NotifyOfPropertyChange(() => this.Name);
                }
            }
        }

        public object OriginalContact
        {
            get { return this.originalContact; }
            set
            {
                if (!Equals(this.originalContact, value))
                {
                    this.originalContact = value;
                    this.NotifyOfPropertyChange(() => this.OriginalContact);
                }
            }
        }

        public PhoneItem PhoneNumber
        {
            get { return this.phoneNumber; }
            set
            {
                if (!Equals(this.phoneNumber, value))
                {
                    this.phoneNumber = value;
                    // PaymentParameters is rebuilt from the phone number on every read, so
                    // bindings to it need this notification.
                    this.NotifyOfPropertyChange("PaymentParameters");
                    this.NotifyOfPropertyChange("PhoneNumber");
                }
            }
        }

        public string ServerId
        {
            get { return this.serverId; }
            set
            {
                if (!string.Equals(this.serverId, value))
                {
                    this.serverId = value;
                    this.NotifyOfPropertyChange(() => this.ServerId);
                }
            }
        }

        public string ServerUrl
        {
            get { return this.serverUrl; }
            set
            {
                if (!string.Equals(this.serverUrl, value))
                {
                    this.serverUrl = value;
                    // Both avatar URLs are a prefix plus ServerUrl, so they are re-announced along
                    // with it.
                    this.NotifyOfPropertyChange("StaticImageUrl");
                    this.NotifyOfPropertyChange("DynamicImageUrl");
                    this.NotifyOfPropertyChange(() => this.ServerUrl);
                }
            }
        }

        public string LocalUrl
        {
            get { return this._localUrl; }
            set
            {
                if (!string.Equals(this._localUrl, value))
                {
                    this._localUrl = value;
                    this.NotifyOfPropertyChange(() => this.LocalUrl);
                    this.NotifyOfPropertyChange("ImageUrl");
                }
            }
        }

        public string ImageUrl
        {
            // Falls back to the default avatar only when LocalUrl is null; an empty string is
            // returned as it is.
            get { return this.LocalUrl ?? ImageUrlHelper.DefaultContactAvatarPath; }
        }

        public bool IsFavorite
        {
            get { return this._isFavorite; }
            set
            {
                if (this._isFavorite == value)
                    return;
                this._isFavorite = value;
                // Favorite state drives the menu text, the grouping key and the state icon, so all
                // three are re-announced.
                this.NotifyOfPropertyChange("MenuItemText");
                this.NotifyOfPropertyChange("FirstNameKey");
                this.NotifyOfPropertyChange(() => this.IsFavorite);
                this.NotifyOfPropertyChange("StateIcon");
            }
        }

        public string MenuItemText
        {
            get
            {
                // Offers the add entry while not a favorite and the remove entry once it is; both
                // strings go through localization.
                if (!this.IsFavorite)
                {
                    return LocalizeStrings.Get("добавить в избранные");
                }

	            return LocalizeStrings.Get("удалить из избранных");
            }
        }

        public bool IsChecked
        {
            get { return this._isChecked; }
            set
            {
                if (this._isChecked == value)
                    return;
                this._isChecked = value;
                this.NotifyOfPropertyChange(() => this.IsChecked);
                this.NotifyOfPropertyChange("StateIcon");
            }
        }

        public bool IsFavoriteSync
        {
            get { return this.isFavoriteSync; }
            set
            {
                if (this.isFavoriteSync == value)
                    return;
                this.isFavoriteSync = value;
                this.NotifyOfPropertyChange(() => this.IsFavoriteSync);
            }
        }

        public bool IsExistInDb
        {
            get { return this.isExistInDb; }
            set
            {
                if (this.isExistInDb == value)
                    return;
                this.isExistInDb = value;
                this.NotifyOfPropertyChange(() => this.IsExistInDb);
            }
        }

        public PhoneSyncType SyncType
        {
            get { return this.syncType; }
            set
            {
                if (this.syncType == value)
                    return;
                this.syncType = value;
                this.NotifyOfPropertyChange(() => this.SyncType);
            }
        }

        public ContactItem()
        {
        }

        /// <summary>
        /// Sorting comparison that orders contacts with the same favorite state by Name. If the
        /// states differ, the favorite compares greater: favorite versus non-favorite returns 1,
        /// and the reverse returns -1. As a result, favorites come after the rest in an ascending
        /// sort.
        /// </summary>
        public static int CompareByName(object obj1, object obj2)
        {
            var contactItem1 = (ContactItem) obj1;
            var contactItem2 = (ContactItem) obj2;
            if (contactItem1.IsFavorite && contactItem2.IsFavorite || !contactItem1.IsFavorite && !contactItem2.IsFavorite)
            {
                // Side effect: a null or empty name is overwritten on the contact itself with a
                // localized placeholder, which also raises the Name and FirstNameKey
                // notifications.
                if (string.IsNullOrEmpty(contactItem1.Name))
                    contactItem1.Name = LocalizeStrings.Get("<Без имени>");
                if (string.IsNullOrEmpty(contactItem2.Name))
                    contactItem2.Name = LocalizeStrings.Get("<Без имени>");
                // string.CompareTo uses the current culture's ordering, not an ordinal one.
                return contactItem1.Name.CompareTo(contactItem2.Name);
            }
            if (contactItem1.IsFavorite)
                return 1;
            return -1;
        }

        public string GetScannableValue()
        {
            // Requires PhoneNumber to be set; the result is the name, a space, then the raw
            // number.
            return this.Name + " " + this.PhoneNumber.Number;
        }

        public char FirstNameKey
        {
            get
            {
                char ch = '#';
                if (this.IsFavorite)
                {
                    // Every favorite gets the same fixed key whatever its name, so favorites fall
                    // into one group.
                    return (char) 9733;
                }
                if (!string.IsNullOrEmpty(this.Name))
                {
                    // Only the first character counts, lower-cased. Latin a–z and lowercase
                    // Cyrillic U+0430–U+044F keep their letter, so "Bob" gives 'b'. Anything else,
                    // such as "42nd", becomes '#'.
                    ch = char.ToLower(this.Name[0]);
                    if ((ch < 'a' || ch > 'z') && (ch < '\x0430' || ch > '\x044F'))
                        ch = '#';
                }
                return ch;
            }
        }

        public string StateIcon
        {
            get
            {
                // Checked takes precedence over favorite; null means no icon is shown.
                if (this.IsChecked)
                {
                    return "/Resources/Images/Transfer/contact_status_select.png";
                }
                if (this.IsFavorite)
                    return "/Resources/Images/Transfer/fav_icon_small.png";
                return null;
            }
        }

        private Visibility visibiity;

        public Visibility Visibiity
        {
            get { return this.visibiity; }
            set
            {
                if (this.visibiity == value)
                    return;
                this.visibiity = value;
                this.NotifyOfPropertyChange("Visibiity");
            }
        }

        public TemplateListItemType TemplateListItemType
        {
            // Always reports the contact kind to template lists.
            get { return TemplateListItemType.Contact; }
        }

        public PayParameters PaymentParameters
        {
            get
            {
			    // A new object is built on each read, so changes made to a returned instance are
			    // not kept.
			    var payParameters = new PayParameters
			    {
			        PaymentType = PaymentFormType.PhonePayment,
			        Header = LocalizeStrings.Get("ПЕРЕВОД ПО НОМЕРУ ТЕЛЕФОНА")
			    };
                
                // The raw number passes through the helper before becoming the receiver number;
                // PhoneNumber must be set.
                var internetAccaunt = PhoneNumberHelper.ClearPaymentPhoneNumber(this.PhoneNumber.Number);
                payParameters.AddCustomParameter(
			        new RurPaymentParams
			        {
			            Type = RurPaymentReceiverSubType.Contact,
			            Number = internetAccaunt
			        });
                return payParameters;
            }
        }

        public string StaticImageUrl
        {
            // string.Format turns a null ServerUrl into an empty string, leaving only the prefix.
            get { return string.Format("{0}{1}", ImageUrlHelper.AvatarSmallStaticUrlPrefix, this.ServerUrl); }
        }

        public string DynamicImageUrl
        {
            get { return string.Format("{0}{1}", ImageUrlHelper.AvatarSmallDynamicUrlPrefix, this.ServerUrl); }
        }
    }
}
