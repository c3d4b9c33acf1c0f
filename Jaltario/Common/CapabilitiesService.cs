/*
 * Decides whether the app may use contacts, camera and location by combining a system-level check
 * with the user's own setting for each. SetupSystemCapabilities should run before the IsEnabled
 * properties are read, since the camera and contacts flags stay false until it sets them; location
 * is instead asked of the geo service on every read. The Check methods guard a feature: when it is
 * off they show a dialog, optionally open the settings page, and then throw.
 */
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Contacts;
using Windows.Media.Capture;
using MelbeTro.Core.Utils;
using Jaltario.Common.Configuration;
using Jaltario.Common.Extensions;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Exceptions;
using Jaltario.Core.Interfaces;
using Jaltario.Utils;

namespace Jaltario.Common
{
    public class CapabilitiesService : ICapabilitiesService
    {
        /// <summary>
        /// Evaluated once at construction; it decides whether SetupSystemCapabilities probes the
        /// devices or just assumes access.
        /// </summary>
        private readonly bool _isWindow10 = PlatformHelper.IsWP10();
        private readonly IAppInfo _appInfo;
        private readonly IAppSettings _appSettings;

        private readonly IGeoInfoService _geoInfoService;
        private readonly IAdvancedNavigationService _navigationService;
        private readonly IMessageDialogService _messageDialogService;

        /// <summary>
        /// Set only by SetupSystemCapabilities; false until then.
        /// </summary>
        public bool CameraSystemCapability { get; private set; }
        public bool ContactsSystemCapability { get; private set; }
        /// <summary>
        /// Not cached: each read calls the geo service again.
        /// </summary>
        public bool GpsSystemCapability => _geoInfoService.CheckPermission();
        /// <summary>
        /// Both must hold, e.g. system access true but user setting false gives false.
        /// </summary>
        public bool CameraIsEnabled => CameraSystemCapability && _appSettings.CameraSetting;
        public bool ContactsIsEnabled => ContactsSystemCapability && _appSettings.ContactsSetting;
        public bool GpsIsEnabled => GpsSystemCapability && _appSettings.GpsSetting;

        public CapabilitiesService(IAppInfo appInfo, IAppSettings appSettings, IGeoInfoService geoInfoService, IAdvancedNavigationService navigationService, IMessageDialogService messageDialogService)
        {
            _appInfo = appInfo;
            _appSettings = appSettings;
            _geoInfoService = geoInfoService;
            _navigationService = navigationService;
            _messageDialogService = messageDialogService;
        }

        public async Task SetupSystemCapabilities()
        {
            // Off WP10 no probing is done and camera and contacts are taken as available.
            if (!_isWindow10)
            {
                ContactsSystemCapability = true;
                CameraSystemCapability = true;

                return;
            }

            var contacts = SetupContacts();
            var camera = SetupCamera();

            // Both probes run concurrently; each catches its own errors, so WhenAll completes
            // without throwing and both flags end up set.
            await Task.WhenAll(contacts, camera);
        }

        private async Task SetupContacts()
        {
            try
            {
                var store = await ContactManager.RequestStoreAsync();

                // A null store counts as no access, just as an exception does.
                ContactsSystemCapability = store != null;
            }
            catch
            {
                ContactsSystemCapability = false;
            }
        }

        /// <summary>
        /// Tries to open the configured camera, and success counts as access granted. The capture
        /// object serves only this test and is disposed whether or not initialization succeeds.
        /// </summary>
        private async Task SetupCamera()
        {
            MediaCapture mediaCapture = null;
            try
            {
                mediaCapture = new MediaCapture();
                var cameraId = await _appInfo.GetCameraId();
                var settings = new MediaCaptureInitializationSettings()
                {
                    StreamingCaptureMode = StreamingCaptureMode.Video,
                    PhotoCaptureSource = PhotoCaptureSource.Photo,
                    VideoDeviceId = cameraId
                };

                await mediaCapture.InitializeAsync(settings);

                CameraSystemCapability = true;
            }
            catch
            {
                CameraSystemCapability = false;
            }
            finally
            {
                mediaCapture?.Dispose();
            }
        }

        public async Task CheckContactsAccess()
        {
            if (!ContactsIsEnabled)
            {
                var dialog = await _messageDialogService.ShowDialog(LocalizeStrings.Get("Для доступа к данному функционалу вы должны разрешить приложению получать доступ к Вашей контактной книге. Перейти к настройкам?"),
                    LocalizeStrings.Get("Внимание!"), LocalizeStrings.Get("Ок"), LocalizeStrings.Get("Отмена"));
                // Only the left button, the first one passed, opens settings; any other choice
                // just falls through.
                if (dialog == DialogResult.Left)
                    _navigationService.NavigateToSettings(null);

                // Thrown whichever button was chosen, so the caller's operation stops even after
                // navigating to settings.
                throw new AccessDeniedException("ContactsAccessDenied").OnUI();
            }
        }

        /// <summary>
        /// Same flow as CheckContactsAccess, driven by the camera flag.
        /// </summary>
        public async Task CheckCameraAccess()
        {
            if (!CameraIsEnabled)
            {
                var dialog = await _messageDialogService.ShowDialog(LocalizeStrings.Get("Для доступа к данному функционалу вы должны разрешить приложению получать доступ к Вашей фотогалерее и камере. Перейти к настройкам?"),
                    LocalizeStrings.Get("Внимание!"), LocalizeStrings.Get("Ок"), LocalizeStrings.Get("Отмена"));
                if (dialog == DialogResult.Left)
                    _navigationService.NavigateToSettings(null);

                throw new AccessDeniedException("CameraAccessDenied").OnUI();
            }
        }

        public async Task CheckGpsAccess()
        {
            if (!GpsIsEnabled)
            {
                var dialog = await _messageDialogService.ShowDialog(LocalizeStrings.Get("Для доступа к данному разделу вы должны разрешить приложению определять Ваше местоположение. Перейти к настройкам?"),
                    LocalizeStrings.Get("Внимание!"), LocalizeStrings.Get("Ок"), LocalizeStrings.Get("Отмена"));
                if (dialog == DialogResult.Left)
                    _navigationService.NavigateToSettings(null);

                throw new AccessDeniedException("GpsAccessDenied").OnUI();
            }
        }
    }
}
