/*
 * Backs an about screen that shows localized about text, shows a license-agreement link only when
 * configuration enables it, and lets the reader resize the text. OnInitialize sets the starting
 * font size, loads the text and sends an analytics event. The plus and minus clicks move FontSize
 * by a fixed step, and its setter clamps the size and switches the matching button off at either
 * limit. The link handlers build absolute URIs from configuration and open them through the system
 * components manager.
 */
using System;
using Jaltario.Common.Configuration;
using Jaltario.Common.Enums;
using Jaltario.Common.Utils;
using Jaltario.Common.Model.RequestModel;
using Jaltario.Core;
using Jaltario.Core.Model;
using Jaltario.Common;
using Jaltario.Utils;
using Jaltario.Common.ViewModels;
using Windows.UI.Xaml;

namespace Jaltario.ViewModels
{
    [PreLoginMarker(true)]
    public class AboutViewModel : ViewModelBase
    {
        private readonly IAppConfigurations _configurationManager;
        private readonly ISystemComponentsManager _systemComponentsManager;

        /// <summary>
        /// Read from configuration on each get, so it reflects the setting at the moment the view
        /// binds.
        /// </summary>
        public Visibility LicenseAgreementVisibility
        {
            get { return _configurationManager.LicenseAgreement ? Visibility.Visible : Visibility.Collapsed; }
        }

        #region . Fonts .

        private const int StartSize = 16;
        private const int MinSize = 10;
        private const int MaxSize = 30;
        private const int StepSize = 2;

        private int _fontSize;
        /// <summary>
        /// Zero or negative sizes throw; other values are clamped to 10–30. A button is disabled
        /// only after a step would cross a limit. Example: from 16, three minus clicks give 14, 12
        /// and 10 with minus still enabled; a fourth click asks for 8, which is stored as 10 and
        /// disables minus.
        /// </summary>
        public int FontSize
        {
            get { return _fontSize; }
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value");
                if (value < MinSize)
                {
                    value = MinSize;
                    AppBarButtonMinusIsEnabled = false;
                }
                else AppBarButtonMinusIsEnabled = true;
                if (value > MaxSize)
                {
                    value = MaxSize;
                    AppBarButtonPlusIsEnabled = false;
                }
                else AppBarButtonPlusIsEnabled = true;
                Set(ref _fontSize, value);
            }
        }

        private string _aboutText;
        public string AboutText
        {
            get { return _aboutText; }
            set { Set(ref _aboutText, value); }
        }

        private bool _appBarButtonMinusIsEnabled;
        public bool AppBarButtonMinusIsEnabled
        {
            get { return _appBarButtonMinusIsEnabled; }
            set { Set(ref _appBarButtonMinusIsEnabled, value); }
        }

        private bool _appBarButtonPlusIsEnabled;
        public bool AppBarButtonPlusIsEnabled
        {
            get { return _appBarButtonPlusIsEnabled; }
            set { Set(ref _appBarButtonPlusIsEnabled, value); }
        }

        #endregion

        public AboutViewModel(ISystemComponentsManager systemComponentsManager, IAppConfigurations configurationManager)
        {
            _systemComponentsManager = systemComponentsManager;
            _configurationManager = configurationManager;
        }

        protected override void OnInitialize()
        {
            // Assigning through the property rather than the field also sets both button flags,
            // which start false.
            FontSize = StartSize;
            AboutText = LocalizeStrings.Get("AboutHtml");
            AnalyticsManager.SendEvent("Auth Info Show");
        }
        
        public async void LicenseAgreementClick()
        {
            // A link that is not an absolute URI makes the Uri constructor throw before the
            // browser is started.
            await _systemComponentsManager.BrowserStartAsync(new Uri(_configurationManager.LicenseAgreementLink, UriKind.Absolute));
        }

        public async void AppBarButtonInfoClick()
        {
            await _systemComponentsManager.BrowserStartAsync(new Uri(_configurationManager.UserManualLink, UriKind.Absolute));
        }

        public async void AppBarButtonMinusClick()
        {
            FontSize -= StepSize;
        }

        public async void AppBarButtonPlusClick()
        {
            FontSize += StepSize;
        }
    }
}
