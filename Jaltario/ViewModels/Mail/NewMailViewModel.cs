/*
 * Backs a compose-mail popup in which the user picks a mail type and a theme, writes a subject and
 * body, chooses whether replies come by email or by phone, and may attach one image; the view
 * model validates these and hands them to IMailManager to send, or to save as a draft. On
 * initialization it loads the themes and fills a default body, and when Parameter names an
 * existing message it prefills the form through InitByMail. For a draft, it also restores the
 * draft's attachment into local storage. The attachment is held in two fields that are set and
 * cleared together: SelectedFile supplies the posted file name, and _attachData holds the bytes
 * that are uploaded. Save runs GetWarningList first, builds the form with GetPostData only when no
 * warnings remain, and navigates back once the manager reports success.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.Contacts;
using Windows.Storage;
using Windows.UI.Xaml;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Extensions;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Mail;

namespace Jaltario.ViewModels.Mail
{
    public class NewMailViewModel : PopupLoadingViewModel
    {
        private readonly IMailManager _mailManager;

        private readonly IStorageFilesService _storageFileService;
        private readonly IStatusMessageService _statusMessageService;
        private readonly ICapabilitiesService _capabilitiesService;
        private readonly IExtendedFilePickerService _fileOpenPicker;

        #region Fields

        private string _subject;
        private bool _isAnswerByEmail;
        private string _phoneNumber;
        private string _emailAddress;
        private string _body;
        private StorageFile _selectedFile;
        /// <summary>
        /// Raw bytes of the attachment, paired with SelectedFile; Save uploads them only when both
        /// are non-null, and ClickDeleteAttach clears both at once.
        /// </summary>
        private byte[] _attachData;
        private Visibility _attachPanelVisibility;
        private List<MailTypeItem> _mailTypes;
        private MailTypeItem _selectedMailTypeItem;
        private List<Theme> _themes;
        private Theme _selectedTheme;
        /// <summary>
        /// Read by OnInitialize and InitByMail, so it has to be assigned before initialization; its
        /// MailListFolder decides whether an item is reopened as a draft or answered as a reply.
        /// </summary>
        private MailParametrs _paramentr;

        #endregion

        #region Properties

        /// <summary>
        /// Every setter below returns early when the new value equals the stored one, so change
        /// notifications fire only on an actual change.
        /// </summary>
        public string Subject
        {
            get { return _subject; }
            set
            {
                if (string.Equals(_subject, value))
                {
                    return;
                }
                _subject = value;
                NotifyOfPropertyChange(() => Subject);
            }
        }

        public bool IsAnswerByEmail
        {
            get { return _isAnswerByEmail; }
            set
            {
                if (_isAnswerByEmail == value)
                {
                    return;
                }
                _isAnswerByEmail = value;
                NotifyOfPropertyChange(() => IsAnswerByEmail);
            }
        }

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                if (string.Equals(_phoneNumber, value))
                {
                    return;
                }
                _phoneNumber = value;
                NotifyOfPropertyChange(() => PhoneNumber);
            }
        }

        public string EmailAddress
        {
            get { return _emailAddress; }
            set
            {
                if (string.Equals(_emailAddress, value))
                {
                    return;
                }
                _emailAddress = value;
                NotifyOfPropertyChange(() => EmailAddress);
            }
        }

        public string Body
        {
            get { return _body; }
            set
            {
                if (string.Equals(_body, value))
                {
                    return;
                }
                _body = value;
                NotifyOfPropertyChange(() => Body);
            }
        }

        public StorageFile SelectedFile
        {
            get { return _selectedFile; }
            set
            {
                if (Equals(_selectedFile, value))
                {
                    return;
                }
                _selectedFile = value;
                NotifyOfPropertyChange(() => SelectedFile);
            }
        }

        /// <summary>
        /// Collapsed while no attachment is held; SetImage and a restored draft switch it to
        /// Visible, and ClickDeleteAttach switches it back.
        /// </summary>
        public Visibility AttachPanelVisibility
        {
            get { return _attachPanelVisibility; }
            set
            {
                if (_attachPanelVisibility == value)
                {
                    return;
                }
                _attachPanelVisibility = value;
                NotifyOfPropertyChange(() => AttachPanelVisibility);
            }
        }

        public List<MailTypeItem> MailTypes
        {
            get { return _mailTypes; }
            set
            {
                if (Equals(_mailTypes, value))
                {
                    return;
                }
                _mailTypes = value;
                NotifyOfPropertyChange(() => MailTypes);
            }
        }

        public MailTypeItem SelectedMailTypeItem
        {
            get { return _selectedMailTypeItem; }
            set
            {
                if (Equals(_selectedMailTypeItem, value))
                {
                    return;
                }
                _selectedMailTypeItem = value;
                NotifyOfPropertyChange(() => SelectedMailTypeItem);
            }
        }

        public List<Theme> Themes
        {
            get { return _themes; }
            set
            {
                if (Equals(_themes, value))
                {
                    return;
                }
                _themes = value;
                NotifyOfPropertyChange(() => Themes);
            }
        }

        public Theme SelectedTheme
        {
            get { return _selectedTheme; }
            set
            {
                if (Equals(_selectedTheme, value))
                {
                    return;
                }
                _selectedTheme = value;
                NotifyOfPropertyChange(() => SelectedTheme);
            }
        }

        public MailParametrs Parameter
        {
            get { return _paramentr; }
            set
            {
                if (Equals(_paramentr, value))
                {
                    return;
                }
                _paramentr = value;
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        #endregion

        public NewMailViewModel(
            IStorageFilesService storageFileService,
            IStatusMessageService statusMessageService,
            IMailManager mailManager,
            ICapabilitiesService capabilitiesService, 
            IExtendedFilePickerService fileOpenPicker)
        {
            _mailManager = mailManager;
            _storageFileService = storageFileService;
            _statusMessageService = statusMessageService;
            _capabilitiesService = capabilitiesService;
            _fileOpenPicker = fileOpenPicker;
            // The first entry is a placeholder with MailType.Unknown; it is selected by default
            // below and rejected by GetWarningList, so the user must choose a real type.
            MailTypes = new List<MailTypeItem>
                            {
                                new MailTypeItem(MailType.Unknown, LocalizeStrings.Get("выберите тип письма")),
                                new MailTypeItem(MailType.Advice, LocalizeStrings.Get("консультация")),
                                new MailTypeItem(MailType.Complaint, LocalizeStrings.Get("жалоба")),
                                new MailTypeItem(MailType.Claim, LocalizeStrings.Get("претензия")),
                                new MailTypeItem(MailType.Gratitude, LocalizeStrings.Get("благодарность")),
                                new MailTypeItem(MailType.Improvement, LocalizeStrings.Get("предложение по улучшению услуги")),
                                new MailTypeItem(MailType.Other, LocalizeStrings.Get("прочее"))
                            };

            SelectedMailTypeItem = MailTypes.FirstOrDefault();

            // No theme can be chosen until OnInitialize loads the list, and the attach panel
            // starts hidden because no file is held yet.
            SelectedTheme = null;
            AttachPanelVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Themes are loaded before InitByMail runs because InitByMail selects a theme from this
        /// list by its id.
        /// </summary>
        protected override async void OnInitialize()
        {
            base.OnInitialize();

            var themesTask = _mailManager.GetThemesAsync();
            // The request is registered with the base class through AddTask; the second await on
            // the same task only reads its finished result.
            await AddTask(themesTask);
            var ts = await themesTask;
            Themes = ts.ToList();
            SelectedTheme = Themes.FirstOrDefault();
            // The default body is three blank lines followed by a localized signature; InitByMail
            // replaces it with the stored body when reopening a draft.
            Body = "\r\n\r\n\r\n" + LocalizeStrings.Get("Отправлено с мобильного приложения Windows Phone");
            // Items from the send folder are reopened as drafts, and inbox messages are answered;
            // the two checks test different Parameter members, MailListItem and Mail.
            if (Parameter?.MailListItem != null
                && Parameter.MailListFolder == MailListFolder.send)
            {
                await AddTask(InitByMail(Parameter.MailListItem.Id, true));
            }
            if (Parameter?.Mail != null
                && Parameter.MailListFolder == MailListFolder.inbox)
            {
                await AddTask(InitByMail(Parameter.Mail.Id));
            }
        }

        /// <summary>
        /// Fetches the full message and copies its fields into the form. For a draft, the subject
        /// and body are restored and any attachment is downloaded as base64, decoded and stored
        /// locally. Otherwise the subject becomes the list item's subject prefixed with "RE: " and
        /// the body keeps its default. In both cases the theme, mail type and response method are
        /// selected to match the message.
        /// </summary>
        private async Task InitByMail(string id, bool isDraft = false)
        {
            var mail = await _mailManager.ShowAsync(id);
            if (isDraft)
            {
                Subject = Parameter.MailListItem.Subject;
                Body = mail.Body;
                if (mail.FileName != null)
                {
                    var base64String = await _mailManager.GetAttachAsync(mail.Id);
                    // Path.GetFileName drops any directory part of the stored name, and the checks
                    // below reject empty, "." and ".." results, leaving a bare name under
                    // MailDataFolder; for example "docs/scan.jpg" becomes "scan.jpg" and is saved
                    // as "MailDataFolder\scan.jpg".
                    var attachName = Path.GetFileName(mail.FileName);
                    if (base64String != null
                        && !string.IsNullOrEmpty(attachName)
                        && attachName != "."
                        && attachName != "..")
                    {
                        var attachData = Convert.FromBase64String(base64String);
                        var fileName = $"MailDataFolder\\{attachName}";

                        // Setting both SelectedFile and _attachData lets a later Save upload the
                        // restored attachment again.
                        var file = await _storageFileService.SaveFileAsync(attachData, fileName);
                        SelectedFile = file;
                        _attachData = attachData;
                        AttachPanelVisibility = Visibility.Visible;
                    }
                }
            }
            else
            {
                Subject = "RE" + ": " + Parameter.MailListItem.Subject;
            }

            // FirstOrDefault leaves SelectedTheme null when no loaded theme has this id, and
            // GetWarningList then reports the missing theme.
            SelectedTheme = Themes.FirstOrDefault(th => th.Id == mail.ThemeId);
            // Reading .Value requires both nullable fields, Type and ResponseMethod, to be present
            // on the fetched mail.
            SelectedMailTypeItem = MailTypes.FirstOrDefault(k => k.Type == mail.Type.Value);
            IsAnswerByEmail = mail.ResponseMethod.Value == MailResponseMethod.eMail;
            if (IsAnswerByEmail)
            {
                // The address is copied only for email replies; PhoneNumber keeps whatever value
                // it had.
                EmailAddress = mail.EMail;
            }
        }

        /// <summary>
        /// Asks the capabilities service about contacts access, then lets the user pick a contact.
        /// Only the contact's first phone number is used, shortened by
        /// PhoneNumberHelper.CropNumber. Cancelling, or picking a contact with no phones, leaves
        /// PhoneNumber unchanged.
        /// </summary>
        public async void ClickChoosePhoneNumber()
        {
            await _capabilitiesService.CheckContactsAccess();
            var picker = new ContactPicker();
            picker.DesiredFieldsWithContactFieldType.Add(ContactFieldType.PhoneNumber);
            var contact = await picker.PickContactAsync();
            if (contact != null && !contact.Phones.IsEmpty())
            {
                PhoneNumber = PhoneNumberHelper.CropNumber(contact.Phones.First().Number);
            }
        }

        /// <summary>
        /// Builds the form fields for SendOrSaveAsync. The operation is "save" for a draft and
        /// "send" otherwise. The key of the contact field follows the response method: "eMail" with
        /// the trimmed address, or "phone" with the number passed through ClearPaymentPhoneNumber.
        /// This dereferences EmailAddress and SelectedTheme, so it is called only after
        /// GetWarningList comes back empty.
        /// </summary>
        private Dictionary<string, string> GetPostData(bool draft)
        {
            MailResponseMethod responseMethod;
            string phoneOrMail;
            if (IsAnswerByEmail)
            {
                responseMethod = MailResponseMethod.eMail;
                phoneOrMail = EmailAddress.Trim();
            }
            else
            {
                responseMethod = MailResponseMethod.Phone;
                phoneOrMail = PhoneNumberHelper.ClearPaymentPhoneNumber(PhoneNumber);
            }
            var list = new Dictionary<string, string>
            {
                {"operation", draft ? "save" : "send"},
                {"type", SelectedMailTypeItem.ToString()},
                {"themeId", SelectedTheme.Id},
                {"body", Body},
                {"subject", Subject},
                {"responseMethod", responseMethod.ToString()},
                {responseMethod == MailResponseMethod.Phone ? "phone" : "eMail", phoneOrMail}
            };

            // Only the name is added here; the attachment bytes are passed to the manager
            // separately.
            if (SelectedFile != null)
            {
                list.Add("fileName", SelectedFile.Name);
            }
            return list;
        }

        /// <summary>
        /// Both buttons go through Save and differ only in the draft flag.
        /// </summary>
        public async void SendMailClick()
        {
            Save(false);
        }

        public async void SaveDraftClick()
        {
            Save(true);
        }

        /// <summary>
        /// Shows every warning and stops if validation fails. With an attachment, the bytes are
        /// uploaded with the form, and any exception shows a retry message instead of closing.
        /// Without one, the form alone is sent. The view closes only when the manager returns true.
        /// </summary>
        public async void Save(bool isDraft)
        {
            var unavalList = GetWarningList();
            if (unavalList.Any())
            {
                _statusMessageService.SetDataToShow(unavalList);
                return;
            }

            var postData = GetPostData(isDraft);

            var canClose = false;
            // An attachment is uploaded only when both the selected file and its bytes are
            // present.
            if (SelectedFile != null && _attachData != null)
            {
                try
                {
                    var sendTask = _mailManager.SendOrSaveAsync(postData, _attachData);
                    await AddTask(sendTask);
                    canClose = await sendTask;
                }
                catch
                {
                    _statusMessageService.SetDataToShow("Не удалось отправить сообщение, попробуйте снова.");
                }
            }
            else
            {
                var sendTask = _mailManager.SendOrSaveAsync(postData);
                await AddTask(sendTask);
                canClose = await sendTask;
            }

            if (canClose)
            {
                NavigationService.SafeGoBack(this);
            }
        }

        /// <summary>
        /// Gathers every validation message instead of stopping at the first, so the user sees all
        /// problems together; an empty list means the form may be posted.
        /// </summary>
        private List<string> GetWarningList()
        {
            var unavalList = new List<string>();

            // Local copies are passed by ref, so nothing CheckUnavailableSymbols assigns to them
            // reaches Subject or Body.
            var tmp = Subject;
            var subSub = Helpers.CheckUnavailableSymbols(ref tmp, LocalizeStrings.Get("Тема письма"));
            if (!string.IsNullOrEmpty(subSub))
            {
                unavalList.Add(subSub);
            }

            // Only the contact channel the user chose is checked; the other field may stay empty.
            if (IsAnswerByEmail)
            {
                if (EmailAddress != null)
                {
                    if (!EmailHelper.IsEmailAddress(EmailAddress.Trim()))
                    {
                        unavalList.Add(LocalizeStrings.Get("Неверный формат адреса электронной почты. Пожалуйста введите адрес следующего вида 'myemail@address.com'."));
                    }
                }
                else
                {
                    unavalList.Add(LocalizeStrings.Get("Пожалуйста, введите адрес электронной почты."));
                }
            }
            else
            {
                if (PhoneNumber != null)
                {
                    // A number shorter than 16 characters after trimming counts as incomplete: 15
                    // characters adds this warning, and 16 passes.
                    if (PhoneNumber.Trim().Length < 16)
                    {
                        unavalList.Add(LocalizeStrings.Get("Номер телефона введен не полностью."));
                    }
                }
                else
                {
                    unavalList.Add(LocalizeStrings.Get("Пожалуйста, введите номер телефона."));
                }
            }

            // Catches the placeholder type that the constructor selects by default.
            if (SelectedMailTypeItem.Type == MailType.Unknown)
            {
                unavalList.Add(LocalizeStrings.Get("Пожалуйста, выберите тип письма."));
            }

            // Also covers a theme id from InitByMail that matched no loaded theme.
            if (SelectedTheme == null)
            {
                unavalList.Add(LocalizeStrings.Get("Пожалуйста, выберите тематику обращения."));
            }

            var body = Body;
            var subBody = Helpers.CheckUnavailableSymbols(ref body, LocalizeStrings.Get("Тело письма"));
            if (!string.IsNullOrEmpty(subBody))
            {
                unavalList.Add(subBody);
            }

            return unavalList;
        }

        /// <summary>
        /// Checks camera access through the capabilities service before opening the image picker;
        /// the chosen file goes to SetImage, which ignores a cancelled pick.
        /// </summary>
        public async void AttachFileClick()
        {
            await _capabilitiesService.CheckCameraAccess();
            var image = await _fileOpenPicker.OpenImage();
            SetImage(image);
        }

        /// <summary>
        /// Replaces any previous attachment. The file is assigned before its bytes are read, so
        /// until the read completes SelectedFile already points at the new image while _attachData
        /// still holds the old bytes or null.
        /// </summary>
        public async void SetImage(StorageFile image)
        {
            if (image != null)
            {
                SelectedFile = image;
                _attachData = await SelectedFile.ToBytesAsync();
                AttachPanelVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Clears the file and its bytes together, so Save goes back to sending the form without an
        /// attachment.
        /// </summary>
        public void ClickDeleteAttach()
        {
            SelectedFile = null;
            _attachData = null;
            AttachPanelVisibility = Visibility.Collapsed;
        }
    }
}
