using Jaltario.Common.Configuration;
using Jaltario.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Jaltario.Fraud
{
    /// <summary>
    /// Manager responsible for collecting user devices' parameters
    /// Modifications:
    /// 1) Implement via <code>IFraudManager</code> interface 
    /// 2) Import AppSettings, AppInfo and implement constructor injection 
    /// 3) Use or wrap windows methods for collecting device parameters:
    ///     public byte[] DeviceId { get; }
    ///     string DeviceNameFull { get; }
    ///     public string SystemFirmwareVersion { get; }
    ///     public Size ScreenSize { get; }
    ///     public bool IsEmulator { get; }
    ///     string SystemHardwareVersion { get; }
    /// </summary>
    public class FraudManager : IFraudManager
    {
        #region Modifications
        // ADDED
        private readonly IAppInfo _appInfo;
        /// <summary>
        /// Supplies the settings from which the application key is read during basic collection.
        /// </summary>
        private readonly IAppSettings _appSettings;
        #endregion


        #region COLLECT CONFIGURATION

        /// <summary>
        /// Basic configuration: timestamp, device id, application key
        /// and emulator flag are collected.
        /// </summary>
        public const int COLLECT_BASIC_DEVICE_DATA_ONLY = 0;

        /// <summary>
        /// Basic device data plus extended device data
        /// (language, model, system name and version, screen size, OS id).
        /// </summary>
        public const int COLLECT_DEVICE_DATA_ONLY = 1;

        /// <summary>
        /// Full mode - collect all device data and validate the location settings
        /// </summary>
        public const int COLLECT_ALL_DEVICE_DATA_AND_LOCATION = 2;

        #endregion COLLECT CONFIGURATION


        #region PROPERTIES KEYS
        /// <summary>
        /// The configuration key. 
        /// See <code>int COLLECT_*_DEVICE_DATA*()</code> contstants
        /// </summary>
        public const String CONFIGURATION_KEY = "Configuration-key";

        /// <summary>
        /// The value of the timeout key. Longest time in minute that a system will wait
        /// when requesting the location. If the location is not updated within this time,
        /// the system will return the last cached location.
        /// </summary>
        public const String TIMEOUT_MINUTES_KEY = "Timeout-key";

        /// <summary>
        /// The minimum time interval (in minutes) between consecutive location updates.
        /// If this period is exceeded, the requested location will be treated as outdated.
        /// </summary>
        public const String SILENT_PERIOD_MINUTES_KEY = "Silent-period-key";

        /// <summary>
        /// The value of the best location age key. 
        /// </summary>
        public const String BEST_LOCATION_AGE_MINUTES_KEY = "Best-location-age-key";

        /// <summary>
        /// The value of the maximum location age key. 
        /// </summary>
        public const String MAX_LOCATION_AGE_DAYS_KEY = "Max-location-age-key";

        /// <summary>
        /// The value of the maximum accuracy key. 
        /// </summary>
        public const string MAX_ACCURACY_KEY = "Max-accuracy-key";

        /// <summary>
        /// If true, the timestamps for the moment at which the Fraud Manager collects the data used to compute the Device Fingerprint attached to the device id.
        /// </summary>
        public const string ADD_TIMESTAMP_KEY = "Add-timestamp-key";

        #endregion PROPERTIES KEYS


        #region PROPERTIES VALUES
        /// <summary>
        /// Default configuration value
        /// <see cref="COLLECT_BASIC_DEVICE_DATA_ONLY"/>
        /// </summary>
        public const int CONFIGURATION_DEFAULT_VALUE = 0;

        /// <summary>
        /// Default request time out value
        /// </summary>
        public const int TIMEOUT_DEFAULT_VALUE = 2;

        /// <summary>
        /// Default interval between requests
        /// </summary>
        public const int SILENT_PERIOD_DEFAULT_VALUE = 3;

        /// <summary>
        /// Default age value of the best (most accurate) location
        /// value associated with its timestamp.
        /// </summary>
        public const int BEST_LOCATION_AGE_MINUTES_DEFAULT_VALUE = 3;

        /// <summary>
        /// Max age value of the last known location
        /// value associated with its timestamp.
        /// </summary>
        public const int MAX_LOCATION_AGE_DAYS_DEFAULT_VALUE = 2;

        /// <summary>
        /// Minimum accuracy of a location
        /// </summary>
        public const int MAX_ACCURACY_DEFAULT_VALUE = 100;
        #endregion PROPERTIES VALUES

        #region API METHODS CONSTANTS
        /// <summary>
        /// Status codes stored per API id in mAPI_state.
        /// </summary>
        private const int SUCCESS = 0;
        private const int PERMISSION_DENIED = 1;
        private const int NOT_IMPLEMENTED = 2;
        private const int UNKNOWN_ERROR = -1;

        // kind of enumeration
        private const int HARDWARE_ID = 1;
        private const int SIM_ID = 2;
        private const int PHONE_NUMBER = 3;
        private const int QUERY_GEO_LOCATION_DATA = 4;
        private const int DEVICE_MODEL = 5;
        private const int DEVICE_MULTITASKING_SUPPORTED = 6;
        private const int DEVICE_NAME = 7;
        private const int DEVICE_SYSTEM_NAME = 8;
        private const int DEVICE_SYSTEM_VERSION = 9;
        private const int LANGUAGE = 10;
        private const int WI_FI_MAC_ADDRESS = 11;
        private const int WI_FI_NETWORKS_DATA = 12;
        private const int CELL_TOWER_ID = 13;
        private const int LOCATION_AREA_CODE = 14;
        private const int SCREEN_SIZE = 15;
        private const int RSA_APPLICATION_KEY = 16;
        private const int MCC = 17;
        private const int MNC = 18;
        private const int OS_ID = 19;
        private const int EMULATOR = 20;

        /// <summary>
        /// Get max API method. Use it for init array that store last working 
        /// methods state
        /// </summary>
        private const int MAX_API_ID = 20;

        /// <summary>
        /// Indexed directly by the API ids 1..20, so the length is MAX_API_ID + 1 and slot 0 is
        /// never written by a getter.
        /// </summary>
        private readonly int[] mAPI_state = new int[MAX_API_ID + 1];
        #endregion API METHODS CONSTANTS

        private const int RESULT_NO_PERMISSIONS_INT = -1;
        private const string RESULT_NO_PERMISSIONS = "-1";

        // The device info filled in
        private FraudDeviceInfo mDeviceInfo;

        // Whether the collection timestamp is added to the result
        private bool mAddTimestamp = true;


        #region PROPERTIES

        /// <summary>
        /// Data collection policy
        /// </summary>
        private int mConfiguration;

        /// <summary>
        /// Longest time in minute that a system will " wait " when requesting the location.
        /// If the location is not updated within this time, the system will return the last cached location. 
        /// </summary>
        private int mLocationTimeout;

        /// <summary>
        /// Minimum time in minute between 2 location requests.
        /// If the last known location was updated in a period of time shorter than this value,
        /// no new request will be sent and the last cached location will be returned.
        /// </summary>
        private int mLocationSilentPeriod;

        /// <summary>
        /// The age value of the best (most accurate) location 
        /// value associated with its timestamp.
        /// </summary>
        private int mLocationBestAgeMinutes;

        /// <summary>
        /// The age of the last known location value stored with its timestamp.
        /// The API will return this if and only if the Silent Period is not
        /// exceeded and the timeout threshold has been triggered while fetching
        /// the location from the device.
        /// </summary>
        private int mLocationMaxAgeDays;

        /// <summary>
        /// The minimum acceptable accuracy level.
        /// A location will be considered valid
        /// only if it accuracy is within this limit.
        /// (The accuracy is considered in meters).
        /// </summary>
        private int mLocationMaxAccuracy;
        #endregion


        /// <summary>
        /// Instantiate device and all it methods. Values can be parametrized
        /// </summary>
        public FraudManager(IAppInfo appInfo, IAppSettings appSettings)
        {
            // ADDED
            _appInfo = appInfo;
            _appSettings = appSettings;
        }


        /// <summary>
        /// Builds the default properties, validates them and collects the data once. Runs only
        /// while mDeviceInfo is null, so later calls return what was already collected.
        /// </summary>
        private void Init()
        {
            // Define the properties
            Dictionary<string, string> defaultProperties = new Dictionary<string, string>();
            // The defaults select full mode, so the location settings below are always
            // range-checked.
            PutIntProperty(defaultProperties, FraudManager.CONFIGURATION_KEY, FraudManager.COLLECT_ALL_DEVICE_DATA_AND_LOCATION);
            PutIntProperty(defaultProperties, FraudManager.TIMEOUT_MINUTES_KEY, FraudManager.TIMEOUT_DEFAULT_VALUE);
            PutIntProperty(defaultProperties, FraudManager.BEST_LOCATION_AGE_MINUTES_KEY, FraudManager.BEST_LOCATION_AGE_MINUTES_DEFAULT_VALUE);
            PutIntProperty(defaultProperties, FraudManager.MAX_LOCATION_AGE_DAYS_KEY, FraudManager.MAX_LOCATION_AGE_DAYS_DEFAULT_VALUE);
            PutIntProperty(defaultProperties, FraudManager.MAX_ACCURACY_KEY, FraudManager.MAX_ACCURACY_DEFAULT_VALUE);
            // Stored as 1 because getBooleanProperty reads any nonzero integer as true.
            PutIntProperty(defaultProperties, FraudManager.ADD_TIMESTAMP_KEY, 1);

            // Initialize device info object
            if (mDeviceInfo == null)
            {
                // Must run before FraudDeviceInfo is created, because the constructor takes
                // mConfiguration, which is set here.
                InitAndValidateProperties(defaultProperties);
                mDeviceInfo = new FraudDeviceInfo(mConfiguration);

                // Set all API methods to have non-working state
                for (int i = 0; i < mAPI_state.Length; i++)
                {
                    // Every slot starts as NOT_IMPLEMENTED. Each getter overwrites only its own
                    // slot, so an API that is never called keeps this state.
                    mAPI_state[i] = NOT_IMPLEMENTED;
                }

                // Full mode collects the same fields as COLLECT_DEVICE_DATA_ONLY here. The
                // location values are only validated.
                switch (mConfiguration)
                {
                    case COLLECT_BASIC_DEVICE_DATA_ONLY:
                        CollectBasicDeviceData();
                        break;

                    case COLLECT_DEVICE_DATA_ONLY:
                        CollectBasicDeviceData();
                        CollectDeviceData();
                        break;

                    case COLLECT_ALL_DEVICE_DATA_AND_LOCATION:
                        CollectBasicDeviceData();
                        CollectDeviceData();
                        break;
                }
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each key may be put only once per
        /// dictionary.
        /// </summary>
        private static void PutIntProperty(Dictionary<string, string> properties, string key,
                int value)
        {
            string str = value.ToString();
            properties.Add(key, str);
        }

        /// <summary>
        /// Extract properties from key/value pairs. Validate value ranges.
        /// If any of the values are out of range, an ArgumentException is thrown
        /// </summary>
        /// <param name="properties"></param>
        private void InitAndValidateProperties(Dictionary<string, string> properties)
        {
            // Falls back to 0 (basic) when the key is missing or its text is not a valid int.
            mConfiguration = FraudUtils.getIntProperty(properties, FraudManager.CONFIGURATION_KEY, COLLECT_BASIC_DEVICE_DATA_ONLY);
            if (mConfiguration < COLLECT_BASIC_DEVICE_DATA_ONLY || mConfiguration > COLLECT_ALL_DEVICE_DATA_AND_LOCATION)
            {
                throw new ArgumentException("invalid configuration key: " + mConfiguration);
            }

            // Any nonzero value enables the timestamp. A missing key disables it.
            mAddTimestamp = FraudUtils.getBooleanProperty(properties, FraudManager.ADD_TIMESTAMP_KEY, false);
            if (mConfiguration == COLLECT_ALL_DEVICE_DATA_AND_LOCATION)
            {
                // Allowed ranges: timeout 1–4 min, silent period 1–60 min, best age 2–4 min, max
                // age 1–3 days, accuracy 50–200 m. Every default lies inside its range.
                mLocationTimeout = FraudUtils.getIntProperty(properties, FraudManager.TIMEOUT_MINUTES_KEY, FraudManager.TIMEOUT_DEFAULT_VALUE);
                if (mLocationTimeout < 1 || mLocationTimeout > 4)
                {
                    throw new ArgumentException("invalid TIMEOUT_MINUTES_KEY: " + mLocationTimeout);
                }

                // This key is not put by Init, so the default of 3 is always used here.
                mLocationSilentPeriod = FraudUtils.getIntProperty(properties, FraudManager.SILENT_PERIOD_MINUTES_KEY, FraudManager.SILENT_PERIOD_DEFAULT_VALUE);
                if (mLocationSilentPeriod < 1 || mLocationSilentPeriod > 60)
                {
                    throw new ArgumentException("invalid SILENT_PERIOD_MINUTES_KEY: "
                            + mLocationSilentPeriod);
                }

                mLocationBestAgeMinutes = FraudUtils.getIntProperty(properties, FraudManager.BEST_LOCATION_AGE_MINUTES_KEY, FraudManager.BEST_LOCATION_AGE_MINUTES_DEFAULT_VALUE);
                if (mLocationBestAgeMinutes < 2 || mLocationBestAgeMinutes > 4)
                {
                    throw new ArgumentException("invalid BEST_LOCATION_AGE_MINUTES_KEY: "
                            + mLocationBestAgeMinutes);
                }

                mLocationMaxAgeDays = FraudUtils.getIntProperty(properties, FraudManager.MAX_LOCATION_AGE_DAYS_KEY, FraudManager.MAX_LOCATION_AGE_DAYS_DEFAULT_VALUE);
                if (mLocationMaxAgeDays < 1 || mLocationMaxAgeDays > 3)
                {
                    throw new ArgumentException("invalid MAX_LOCATION_AGE_DAYS_KEY: " + mLocationMaxAgeDays);
                }

                mLocationMaxAccuracy = FraudUtils.getIntProperty(properties, FraudManager.MAX_ACCURACY_KEY, FraudManager.MAX_ACCURACY_DEFAULT_VALUE);
                if (mLocationMaxAccuracy < 50 || mLocationMaxAccuracy > 200)
                {
                    throw new ArgumentException("invalid MAX_ACCURACY_KEY: " + mLocationMaxAccuracy);
                }
            }
        }

        /// <summary>
        /// Collect basic device data
        /// </summary>
        private void CollectBasicDeviceData()
        {
            // Taken before any other value, so it marks the start of collection.
            mDeviceInfo.CollectionTimestamp = GetCurrentTimeISO8601();

            mDeviceInfo.HardwareID = GetDeviceId();
            mDeviceInfo.SIM_ID = GetSubscriberId();
            mDeviceInfo.PhoneNumber = GetPhoneNumber();
            mDeviceInfo.RSA_ApplicationKey = FraudApplicationKey.getApplicationKey(_appSettings);
            mDeviceInfo.Emulator = IsEmulator();
        }

        /// <summary>
        /// Collect extended device data
        /// </summary>
        private void CollectDeviceData()
        {
            mDeviceInfo.Language = GetLanguage();
            mDeviceInfo.WiFiMACAddress = GetWiFiMacAddress();

            mDeviceInfo.DeviceModel = GetDeviceModel();
            mDeviceInfo.DeviceMultitaskingSupported = IsMultitaskingSupported();
            mDeviceInfo.DeviceName = GetDeviceName();
            mDeviceInfo.DeviceSystemName = GetDeviceSystemName();
            mDeviceInfo.DeviceSystemVersion = GetDeviceSystemVersion();
            mDeviceInfo.ScreenSize = GetScreenSize();
            mDeviceInfo.OS_ID = GetOsId();
        }

        #region API METHODS

        /// <summary>
        /// Returns the current time represented in ISO8601 format (string):
        /// <example> 2011-12-03T10:15:30Z </example>
        /// </summary>
        /// <returns></returns>
        private string GetCurrentTimeISO8601()
        {
            // The quoted 'T' and 'Z' are literal text, and UtcNow makes the Z suffix accurate.
            return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Return the hardward ID. If it is not available, return null
        /// </summary>
        /// <returns>
        /// The device's hardware id
        /// </returns>
        private string GetDeviceId()
        {
            mAPI_state[HARDWARE_ID] = SUCCESS;
            // Hex-encodes the raw id. For example, bytes {0x0A, 0xFF} give "0AFF".
            return FraudUtils.ByteArrayToHexViaByteManipulation(_appInfo.DeviceId);
        }

        /// <summary>
        /// Returns the subscriber ID, if it is not available, return null
        /// </summary>
        /// <returns></returns>
        private string GetSubscriberId()
        {
            mAPI_state[SIM_ID] = NOT_IMPLEMENTED;
            return null;
        }

        /// <summary>
        /// Return the phone number, if it is not available, return null
        /// </summary>
        /// <returns></returns>
        private string GetPhoneNumber()
        {
            mAPI_state[PHONE_NUMBER] = NOT_IMPLEMENTED;
            return null;
        }

        /// <summary>
        /// Get the language of the device
        /// </summary>
        /// <returns></returns>
        private string GetLanguage()
        {
            mAPI_state[LANGUAGE] = SUCCESS;
            return CultureInfo.CurrentUICulture.Name;
        }

        /// <summary>
        /// Get the MAC address of the device
        /// </summary>
        /// <returns></returns>
        private string GetWiFiMacAddress()
        {
            mAPI_state[WI_FI_MAC_ADDRESS] = NOT_IMPLEMENTED;
            return null;
        }

        /// <summary>
        /// Get the device name
        /// </summary>
        /// <returns>The device name if it is available, returns null otherwise</returns>
        private string GetDeviceName()
        {
            mAPI_state[DEVICE_NAME] = NOT_IMPLEMENTED;
            return null;
        }

        /// <summary>
        /// Get device system name
        /// </summary>
        /// <returns>The system name of the device if it is available, returns null otherwise</returns>
        private string GetDeviceSystemName()
        {
            mAPI_state[DEVICE_SYSTEM_NAME] = SUCCESS;
            return "Windows Phone";
        }

        /// <summary>
        /// Get the device model
        /// </summary>
        /// <returns>The model of the device if it is available, returns null otherwise</returns>
        private string GetDeviceModel()
        {
            mAPI_state[DEVICE_MODEL] = SUCCESS;
            // Joins the full device name and the hardware version with "-".
            return _appInfo.DeviceNameFull + "-" + _appInfo.SystemHardwareVersion;
        }

        /// <summary>
        /// Check if the device supports multi-tasking.
        /// </summary>
        /// <returns>True if the device supports multi-tasking</returns>
        private bool IsMultitaskingSupported()
        {
            mAPI_state[DEVICE_MULTITASKING_SUPPORTED] = SUCCESS;
            return true;
        }

        /// <summary>
        /// Returns wherever application is launched on emulator
        /// </summary>
        /// <returns></returns>
        private int IsEmulator()
        {
            mAPI_state[EMULATOR] = SUCCESS;

            if (_appInfo.IsEmulator)
            {
                // Returned as an int flag (1 or 0) to match the int Emulator field, whose
                // serializer default is -1.
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Returns Device System Version
        /// For windows phone is it SystemFirwareVersion 
        /// </summary>
        /// <returns></returns>
        private string GetDeviceSystemVersion()
        {
            mAPI_state[DEVICE_SYSTEM_VERSION] = SUCCESS;
            return _appInfo.SystemFirmwareVersion;
        }

        /// <summary>
        /// Get the size of the display with the format: {pixels horizontal} x {pixels vertical} 
        /// <example>e.g. 320x480</example>
        /// </summary>
        /// <returns>The size of the display if available, null otherwise</returns>
        private string GetScreenSize()
        {
            mAPI_state[SCREEN_SIZE] = SUCCESS;
            var width = _appInfo.ScreenSize.Width;
            var height = _appInfo.ScreenSize.Height;
            // "F0" rounds to whole pixels. For example, 480.0 and 800.0 give "480x800".
            var size = width.ToString("F0") + "x" + height.ToString("F0");
            return size;
        }

        /// <summary>
        /// Returns device OS id.
        /// Actually this the DeviceId.
        /// </summary>
        /// <returns></returns>
        private string GetOsId()
        {
            mAPI_state[OS_ID] = SUCCESS;

            // Returns the same hex string as HardwareID and also marks HARDWARE_ID as SUCCESS.
            return GetDeviceId();
        }

        #endregion API METHODS

        /// <summary>
        /// Collects the device data on first use and returns it as a JSON string
        /// </summary>
        /// <returns></returns>
        public string CollectInfo()
        {
            // Collection happens on the first call only. Later calls serialize the same data,
            // including the first timestamp.
            if (mDeviceInfo == null)
            {
                Init();
            }

            return mDeviceInfo.toJSONString(mAddTimestamp);
        }
    }
}
