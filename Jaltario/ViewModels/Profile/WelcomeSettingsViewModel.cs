/*
 * Edits the greeting shown to the user and an optional two-sided postcard whose images are stored
 * through the image manager. OnInitialize loads the name and both postcard image paths, choosing a
 * side stores it in _chosenPostcardSide until the picked file is saved under that side's key, and
 * OnDeactivate writes the name back and turns the postcard off if neither side has an image. The
 * postcard toggle and the name text box are mutually exclusive: the box is editable only while the
 * postcard is off.
 */
using System.Threading.Tasks;
using Windows.Storage;
using System;
using Jaltario.Api.Services.PersonalMessages.Messages;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Extensions;
using Jaltario.Common.Models;
using Jaltario.Common.Services;
using Jaltario.Common.Utils;
using Jaltario.Common.Utils.Validators;
using Jaltario.Api;
using Jaltario.Common.ViewModels;
using Jaltario.Core;
using Jaltario.ViewModels.Popups;

namespace Jaltario.ViewModels.Profile
{
    /// <summary>
    /// Immutable pair of a tile background type and its name.
    /// </summary>
    public class TileBackground
    {
        public TileBackground(TileBackgroundType type, string name)
        {
            Type = type;
            Name = name;
        }

        public TileBackgroundType Type { get; }
        public string Name { get; }
    }

    /// <summary>
    /// Приветствие
    /// </summary>
    public class WelcomeSettingsViewModel: PopupLoadingViewModel
    {
        private PostcardType _chosenPostcardSide;
        private string _customUsername;
        private Postcard _postcard;
        private bool _usernameTextBoxIsEnabled;
        private bool _postcardToggleIsOn;
        
        private readonly IUserSettings _userSettings;
        private readonly IImageManager _imageManager;
        private readonly IExtendedFilePickerService _fileOpenPicker;

        public string CustomUsername
        {
            get
            {
                return _customUsername;
            }
            set
            {
                if (string.Equals(_customUsername, value, StringComparison.Ordinal))
                    return;

                _customUsername = value;
                NotifyOfPropertyChange("CustomUsername");
            }
        }

        public Postcard Postcard
        {
            get
            {
                return _postcard;
            }
            set
            {
                if (Equals(_postcard, value))
                    return;

                _postcard = value;
                NotifyOfPropertyChange("Postcard");
            }
        }

        public bool UsernameTextBoxIsEnabled
        {
            get
            {
                return _usernameTextBoxIsEnabled;
            }
            set
            {
                if (_usernameTextBoxIsEnabled == value)
                    return;

                _usernameTextBoxIsEnabled = value;
                NotifyOfPropertyChange(()=>UsernameTextBoxIsEnabled);
            }
        }

        public bool PostcardToggleIsOn
        {
            get
            {
                return _postcardToggleIsOn;
            }
            set
            {
                if (_postcardToggleIsOn == value)
                    return;

                // Keeps the name box editable only while the postcard is off, and persists the
                // toggle at once rather than on deactivation.
                UsernameTextBoxIsEnabled = !value;
                _userSettings.IsPostcardEnabled = value;
                _postcardToggleIsOn = value;
                NotifyOfPropertyChange(() => PostcardToggleIsOn);
            }
        }

        public WelcomeSettingsViewModel(
            IUserSettings userSettings, 
            IImageManager imageManager,
            IExtendedFilePickerService fileOpenPicker
            )
        {
            _userSettings = userSettings;
            _imageManager = imageManager;
            _fileOpenPicker = fileOpenPicker;
        }

        protected override async void OnInitialize()
        {
            // Shows the stored custom name, or the account user name when none is stored.
            CustomUsername = string.IsNullOrEmpty(_userSettings.CustomUserName) ? _userSettings.UserName : _userSettings.CustomUserName;
            //Выкачивание всех путей с локальных файлов
            Postcard = new Postcard(null, null)
            {
                CoverPath = await _imageManager.Get((string)null, Jaltario.Common.Utils.ImageUrlHelper.GetPostcardImageKey(PostcardType.Cover)),
                BackPath = await _imageManager.Get((string)null, Jaltario.Common.Utils.ImageUrlHelper.GetPostcardImageKey(PostcardType.Back))
            };

            // When the stored flag is false the setter returns early, since the field already
            // defaults to false, so the next line must enable the name box itself.
            PostcardToggleIsOn = _userSettings.IsPostcardEnabled;
            UsernameTextBoxIsEnabled = !PostcardToggleIsOn;
        }

        protected override void OnDeactivate(bool close)
        {
            // A blank or whitespace-only name reverts to the account user name and sends no
            // analytics event.
            if (string.IsNullOrEmpty(CustomUsername.Trim()))
            {
                _userSettings.CustomUserName = _userSettings.UserName;
            }
            else
            {
                // Every "!" is removed, so "Hello!!" is saved as "Hello"; the event is sent on
                // each deactivation with a non-blank name, changed or not.
                _userSettings.CustomUserName = CustomUsername.Replace("!", "");
                AnalyticsManager.SendEvent("Settings Welcome Message Changed");
            }

            //Отключать открытки, если обе стороны отсутствуют
            if (Postcard != null && string.IsNullOrEmpty(Postcard.BackPath) && string.IsNullOrEmpty(Postcard.CoverPath))
            {
                _userSettings.IsPostcardEnabled = false;
            }

            base.OnDeactivate(close);
        }

        public void ChooseAnsSaveSpecificPostcard(PostcardType type)
        {
            // The chosen side is held in a field because ChoosePhoto and SavePostcard run
            // asynchronously and read it after the picker returns.
            _chosenPostcardSide = type;
            ChoosePhoto();
        }
        private async void ChoosePhoto()
        {
            var image = await _fileOpenPicker.OpenImage();

            // A cancelled picker yields null; nothing is saved and _chosenPostcardSide keeps the
            // chosen side.
            if (image != null)
            {
                await SavePostcard(image);
            }
        }

        private async Task SavePostcard(StorageFile image)
        {
            var postcardBytes = await image.ToBytesAsync();
            
            // Stores the bytes under the side's image key and uses the returned file name as that
            // side's path.
            var fileName = await _imageManager.Set(ImageUrlHelper.GetPostcardImageKey(_chosenPostcardSide), postcardBytes);

            Postcard.SetSide(fileName, _chosenPostcardSide);
            // Resets the selection so a later save cannot reuse the previous side.
            _chosenPostcardSide = PostcardType.None;
        }

        public void DeleteSpecificPostcard(PostcardType type)
        {
            // Clears the side in the model before deleting the stored image under the same key
            // that OnInitialize reads.
            Postcard.SetSide(null, type);
            _imageManager.Delete(ImageUrlHelper.GetPostcardImageKey(type));
        }
    }
}
