/*
 * Wraps phone shell features behind ISystemComponentsManager: the status bar's colours, opacity,
 * text and progress indicator, the primary live tile, and launching URIs, Store pages, SMS and
 * files. Colours arrive as hex strings that ColorFromHex turns into Color values. The last
 * background string is cached, so the half and full methods can dim and restore it. The byte-array
 * OpenFile saves through the storage service, then hands the result to the object overload. Tile
 * updates go through one static updater shared by every instance.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Core;
using Jaltario.Core.Services;
using Jaltario.Utils;
using Windows.ApplicationModel.Chat;
using Windows.Data.Xml.Dom;
using Windows.UI;
using Windows.UI.Notifications;
using Windows.UI.ViewManagement;
using Windows.Storage;
using Windows.System;

namespace Jaltario.Common
{
	public class SystemComponentsManager: ISystemComponentsManager
	{
		/// <summary>
		/// Static, so all instances push notifications to the same application tile.
		/// </summary>
		private static readonly TileUpdater PrimaryTileUpdater = TileUpdateManager.CreateTileUpdaterForApplication();
		private readonly IStorageFilesService _filesService;

		private readonly StatusBar _statusBar;
		/// <summary>
		/// Null until SetStatusBarBackgroundColor first runs; while null, the half and full methods
		/// return without changing anything.
		/// </summary>
		private string _statusBarBackgroundColor;

		public SystemComponentsManager(IStorageFilesService filesService)
		{
			_filesService = filesService;
			// Binds this instance to the status bar of the view current when the constructor runs.
			_statusBar = StatusBar.GetForCurrentView();
			_statusBar.BackgroundOpacity = 1;
		}

		public void SetStatusBarBackgroundColor(string color)
		{
			// Compared as strings, so "#FF0000" and "FF0000" count as different and re-apply the
			// same colour.
			if (_statusBarBackgroundColor == color)
			{
				return;
			}
			_statusBarBackgroundColor = color;
			_statusBar.BackgroundColor = ColorFromHex(color);
		}

		/// <summary>
		/// Shows a darker version of the cached colour; SetFullStatusBarBackgroundColor puts the
		/// cached colour back.
		/// </summary>
		public void SetHalfStatusBarBackgroundColor()
		{

			if (_statusBarBackgroundColor == null)
				return;

			var color = ColorFromHex(_statusBarBackgroundColor);
			// Each of R, G and B is halved and rounded by Convert.ToByte, which rounds halves to even: R
			// 200 becomes 100, and 255 becomes 128 (127.5 rounds to 128). The stored hex string is
			// left unchanged, so SetFullStatusBarBackgroundColor can restore it.
			var newColor = new Color
			{
				A = color.A,
				R = Convert.ToByte(color.R * 0.5),
				G = Convert.ToByte(color.G * 0.5),
				B = Convert.ToByte(color.B * 0.5)
			};

			_statusBar.BackgroundColor = newColor;
		}

		public void SetFullStatusBarBackgroundColor()
		{
			if (_statusBarBackgroundColor == null)
				return;

			_statusBar.BackgroundColor = ColorFromHex(_statusBarBackgroundColor);
		}

		public void SetStatusBarForegroundColor(string color)
		{
			_statusBar.ForegroundColor = ColorFromHex(color);
		}

		public void SetStatusBarBackgroundOpacity(double value)
		{
			_statusBar.BackgroundOpacity = value;
		}

		public void SetStatusBarText(string text)
		{
			_statusBar.ProgressIndicator.Text = text;
		}

		public async void HideStatusBar()
		{
			await _statusBar.HideAsync();
		}

		public async void ShowStatusBar()
		{
			await _statusBar.ShowAsync();
		}

		public Task SetStatusBarProgressIndicatorShowAsync()
		{
			return _statusBar.ProgressIndicator.ShowAsync().AsTask();
		}

        public Task SetStatusBarProgressIndicatorHideAsync()
		{
			return _statusBar.ProgressIndicator.HideAsync().AsTask();
		}

		public void SetProgressValueStatusBar(int progressValue)
		{
			_statusBar.ProgressIndicator.ProgressValue = progressValue;
		}

		/// <summary>
		/// None clears the tile; every other value sends the same three white images, one per tile
		/// size.
		/// </summary>
		public void SetPrimaryTile(TileBackgroundType type)
		{
			if (type == TileBackgroundType.None)
			{
				PrimaryTileUpdater.Clear();
				return;
			}

			// With the queue on, the three Update calls are kept side by side instead of each
			// replacing the last.
			PrimaryTileUpdater.EnableNotificationQueue(true);

			PrimaryTileUpdater.Update(GetTile(TileTemplateType.TileSquare150x150Image, Utils.ImageUrlHelper.Tile150White));
			PrimaryTileUpdater.Update(GetTile(TileTemplateType.TileWide310x150Image, Utils.ImageUrlHelper.TileWideWhite));
			PrimaryTileUpdater.Update(GetTile(TileTemplateType.TileSquare71x71Image, Utils.ImageUrlHelper.Tile71White));
		}

        /// <summary>
        /// A launcher exception is logged and reported as false, the same as a launch the system
        /// declines.
        /// </summary>
        public async Task<bool> BrowserStartAsync(Uri uri)
        {
            try
            {
                return await Launcher.LaunchUriAsync(uri);
            }
            catch (Exception ex)
            {
                Log.Debug("SystemComponentManager.BrowserStartAsync", ex);
                return false;
            }
        }

        private const string AppMarketGUID = "00000000-0000-0000-0000-000000000000";
		public async Task OpenMarketplace(string appid = null)
		{
			// A null or empty appid falls back to AppMarketGUID; the same rule applies in
			// ReviewAppInMarketplace.
			if (string.IsNullOrEmpty(appid))
				appid = AppMarketGUID;

			await Launcher.LaunchUriAsync(new Uri(String.Format("ms-windows-store:navigate?appid={0}", appid)));
		}

		public async Task ReviewAppInMarketplace(string appid = null)
        {
            if (string.IsNullOrEmpty(appid))
                appid = AppMarketGUID;

            await Launcher.LaunchUriAsync(new Uri(String.Format("ms-windows-store:reviewapp?appid={0}", appid)));
        }

        public void SendSms(string phoneNumber, string message)
		{
			// Opens the compose UI with ChatMessageManager, or otherwise through an sms: URI.
			// There the body is escaped, so "a b" becomes "a%20b", and a null message becomes an
			// empty body.
			if (!PlatformHelper.IsWP10())
			{
				var sms = new ChatMessage { Body = message };
				sms.Recipients.Add(phoneNumber);
				ChatMessageManager.ShowComposeSmsMessageAsync(sms);
			}
			else
			{
				Launcher.LaunchUriAsync(new Uri($"sms:{phoneNumber}?body={Uri.EscapeDataString(message ?? string.Empty)}"));
			}
		}

		public async Task<bool> OpenFile(object storageFile)
		{
			// Any argument that is not a StorageFile returns false without launching.
			var file = storageFile as StorageFile;
			if (file == null)
				return false;

		    try
		    {
		        // DisplayApplicationPicker lets the user choose which app opens the file.
		        var options = new LauncherOptions {DisplayApplicationPicker = true};
		        var success = await Launcher.LaunchFileAsync(file, options);
		        return success;
		    }
		    catch (Exception ex)
		    {
		        Log.Debug("SystemComponentManager.LaunchFileAsync", ex);
		        return false;
		    }
		}

        public async Task<bool> OpenFile(byte[] data, string fileName)
        {
            const string directory = "Temp";
            var storagePath = $"{directory}\\{fileName}";

            // The data is written to Temp\fileName; a null result returns false before any launch.
            var file = await _filesService.SaveFileAsync(data, storagePath);
            return file != null && await OpenFile(file);
        }

        private TileNotification GetTile(TileTemplateType template, string image)
		{
			var document = TileUpdateManager.GetTemplateContent(template);
			// Only the first image element gets the src; if that match is not an XmlElement, the
			// template is sent unchanged.
			var element = document.GetElementsByTagName("image")[0] as XmlElement;
			element?.SetAttribute("src", image);
			return new TileNotification(document);
		}

		/// <summary>
		/// Takes 6 or 8 hex digits with an optional '#'; six digits get an opaque FF alpha. For
		/// example, "#3366CC" becomes "FF3366CC", giving A 255, R 51, G 102, B 204. Fewer than 8
		/// digits after padding make Substring throw, and digits past the eighth are ignored.
		/// </summary>
		private Color ColorFromHex(string hex)
		{
			if (hex.StartsWith("#"))
				hex = hex.Substring(1);

			if (hex.Length == 6)
				hex = "FF" + hex;

			return Color.FromArgb(byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber),
				byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber),
				byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber),
				byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber));
		}

	}
}
