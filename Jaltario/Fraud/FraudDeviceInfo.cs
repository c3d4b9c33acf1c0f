/*
 * Gathers device, network and location details in one object and turns them into a JSON string.
 * Callers set the properties and then call toJSONString. It passes each non-null string through
 * removeXMLInvalid, copies it into a FraudInfoResult and serializes that. The configuration value
 * given to the constructor decides whether a GeoLocationInfo is created and whether the
 * multitasking flag is written. resetData puts the location readings back to NaN and leaves every
 * other property as it is.
 */
using System;
using System.Text;
using Newtonsoft.Json;

namespace Jaltario.Fraud
{
    internal class FraudDeviceInfo
    {
        /// <summary>
        /// One location reading. invalidate clears it, and toString formats it as labelled lines of
        /// text.
        /// </summary>
        public class GeoLocationInfo
        {
            public double Longitude;
            public double Latitude;
            public double HorizontalAccuracy;
            public double Altitude;
            public double AltitudeAccuracy;
            public long Timestamp;
            public double Heading;
            public double Speed;
            /// <summary>
            /// Expected to hold one of the LOCATION_STATUS_* constants declared on the outer class.
            /// </summary>
            public int LocationDataStatus;
            public bool IsValid;

            /// <summary>
            /// NaN marks each double as holding no reading, and Timestamp goes to 0.
            /// LocationDataStatus and IsValid keep their values, so callers must set those
            /// themselves.
            /// </summary>
            internal void invalidate()
            {
                Longitude = Double.NaN;
                Latitude = Double.NaN;
                HorizontalAccuracy = Double.NaN;
                Altitude = Double.NaN;
                AltitudeAccuracy = Double.NaN;
                Timestamp = 0;
                Heading = Double.NaN;
                Speed = Double.NaN;
            }

            /// <summary>
            /// Latitude and longitude keep their full precision, with any comma replaced by a dot
            /// so that cultures with a comma decimal separator still give "55.75". The other
            /// doubles are floored, so an Altitude of 152.7 prints "152" and a Heading of -0.5
            /// prints "-1". A value that fails isValidDoubleValue prints "unavailable".
            /// </summary>
            public String toString()
            {
                StringBuilder ret = new StringBuilder();
                ret.Append("Latitude: ");
                if (FraudUtils.isValidDoubleValue(Latitude))
                    ret.Append(Latitude.ToString().Replace(",", "."));
                else
                    ret.Append("unavailable");
                ret.Append("\n");
                ret.Append("Longitude: ");
                if (FraudUtils.isValidDoubleValue(Longitude))
                    ret.Append(Longitude.ToString().Replace(",", "."));
                else
                    ret.Append("unavailable");
                ret.Append("\n");
                ret.Append("Horizontal Accuracy: ");
                if (FraudUtils.isValidDoubleValue(HorizontalAccuracy))
                    ret.Append(Math.Floor(HorizontalAccuracy));
                else
                    ret.Append("unavailable");
                ret.Append("\n");
                ret.Append("Altitude: ");
                if (FraudUtils.isValidDoubleValue(Altitude))
                    ret.Append(Math.Floor(Altitude));
                else
                    ret.Append("unavailable");
                ret.Append("\n");
                ret.Append("Altitude Accuracy: ");
                if (FraudUtils.isValidDoubleValue(AltitudeAccuracy))
                    ret.Append(Math.Floor(AltitudeAccuracy));
                else
                    ret.Append("unavailable");
                ret.Append("\n");
                ret.Append("Heading: ");
                if (FraudUtils.isValidDoubleValue(Heading))
                    ret.Append(Math.Floor(Heading));
                else
                    ret.Append("unavailable");
                ret.Append("\n");
                ret.Append("Speed: ");
                if (FraudUtils.isValidDoubleValue(Speed))
                    ret.Append(Math.Floor(Speed));
                else
                    ret.Append("unavailable");
                ret.Append("\n");

                ret.Append("Time: " + Timestamp);

                ret.Append("STATUS:\n");
                // A status that matches no constant, such as 2, adds nothing after the "STATUS:"
                // line.
                switch (LocationDataStatus)
                {
                    case LOCATION_STATUS_SUCCESS:
                        ret.Append("Success\n");
                        break;
                    case LOCATION_STATUS_DENY:
                        ret.Append("Permission denied\n");
                        break;
                    case LOCATION_STATUS_NOT_AVAILABLE:
                        ret.Append("Not Available");
                        break;
                    case LOCATION_STATUS_TIMEOUT:
                        ret.Append("Timeout\n");
                        break;
                    case LOCATION_STATUS_NOT_SUPPORTED:
                        ret.Append("Not Supported\n");
                        break;
                }
                return ret.ToString();
            }
        }

        public String HardwareID { get; set; }
        public String SIM_ID { get; set; }
        public String PhoneNumber { get; set; }
        public GeoLocationInfo GeoLocation { get; set; }
        public String CollectionTimestamp { get; set; }


        internal String DeviceModel { get; set; }
        internal Boolean DeviceMultitaskingSupported { get; set; }
        internal String DeviceName { get; set; }
        internal String DeviceSystemName { get; set; }
        internal String DeviceSystemVersion { get; set; }
        internal String Language { get; set; }
        internal String WiFiMACAddress { get; set; }
        internal String CellTowerId { get; set; }
        internal String LocationAreaCode { get; set; }
        internal String ScreenSize { get; set; }
        internal String RSA_ApplicationKey { get; set; }
        internal String Vendor_ClientID { get; set; }
        internal String MCC { get; set; }
        internal String MNC { get; set; }
        internal String OS_ID { get; set; }
        internal int Emulator { get; set; }

        /// <summary>
        /// These codes are compared with GeoLocationInfo.LocationDataStatus in toString. The set
        /// has no code for 2.
        /// </summary>
        public const int LOCATION_STATUS_SUCCESS = 0;
        public const int LOCATION_STATUS_DENY = 1;
        public const int LOCATION_STATUS_NOT_AVAILABLE = 3;
        public const int LOCATION_STATUS_TIMEOUT = 4;
        public const int LOCATION_STATUS_NOT_SUPPORTED = 5;

        /// <summary>
        /// Set only in the constructor. It controls GeoLocation creation and the
        /// MultitaskingSupported output in toJSONString.
        /// </summary>
        private int mConfiguration { get; set; }

        /// <summary>
        /// Only configuration 2 creates GeoLocation. With any other value GeoLocation stays null
        /// until something assigns it, and resetData then does nothing.
        /// </summary>
        internal FraudDeviceInfo(int configuration)
        {
            if (configuration == 2)
                GeoLocation = new GeoLocationInfo();
            mConfiguration = configuration;
        }

        internal void resetData()
        {
            if (GeoLocation != null)
                GeoLocation.invalidate();
        }

        /// <summary>
        /// Drops double quote, ampersand, less-than, greater-than and apostrophe instead of
        /// escaping them, so "O'Brien &lt;A&amp;B&gt;" becomes "OBrien AB". Null and empty input
        /// are returned unchanged.
        /// </summary>
        private String removeXMLInvalid(String str)
        {
            if (str == null || str.Length == 0)
                return str;

            StringBuilder ret = new StringBuilder();

            foreach (char ch in str)
                switch (ch)
                {
                    case '\"':
                    case '&':
                    case '<':
                    case '>':
                    case '\'':
                        continue;
                    default:
                        ret.Append(ch);
                        break;
                }
            return ret.ToString();
        }

        /// <summary>
        /// Copies only the non-null strings, each with its special characters removed. The
        /// serializer settings use DefaultValueHandling.Ignore, so any FraudInfoResult member still
        /// at its type default is left out of the JSON. GeoLocation and Vendor_ClientID are not
        /// written by this method.
        /// </summary>
        internal string toJSONString(Boolean addTimestamp)
        {
            var fraudInfoResult = new FraudInfoResult();
            // data should be filled with browser data
            if (addTimestamp)
                fraudInfoResult.TimeStamp = removeXMLInvalid(CollectionTimestamp);

            // data should be collected by SDK
            if (HardwareID != null)
                fraudInfoResult.HardwareID = removeXMLInvalid(HardwareID);
            if (SIM_ID != null)
                fraudInfoResult.SimId = removeXMLInvalid(SIM_ID);
            if (PhoneNumber != null)
                fraudInfoResult.PhoneNumber = removeXMLInvalid(PhoneNumber);
            if (DeviceModel != null)
                fraudInfoResult.DeviceModel = removeXMLInvalid(DeviceModel);
            // For other configurations the member keeps its default value, so the flag does not
            // appear in the output.
            if (mConfiguration == 1 || mConfiguration == 2)
                fraudInfoResult.MultitaskingSupported = DeviceMultitaskingSupported;
            if (DeviceName != null)
                fraudInfoResult.DeviceName = removeXMLInvalid(DeviceName);
            if (DeviceSystemName != null)
                fraudInfoResult.DeviceSystemName = removeXMLInvalid(DeviceSystemName);
            if (DeviceSystemVersion != null)
                fraudInfoResult.DeviceSystemVersion = removeXMLInvalid(DeviceSystemVersion);
            if (Language != null)
                fraudInfoResult.Languages = removeXMLInvalid(Language);
            if (WiFiMACAddress != null)
                fraudInfoResult.WiFiMacAddress = removeXMLInvalid(WiFiMACAddress);
            if (CellTowerId != null)
                fraudInfoResult.CellTowerId = removeXMLInvalid(CellTowerId);
            if (LocationAreaCode != null)
                fraudInfoResult.LocationAreaCode = removeXMLInvalid(LocationAreaCode);
            if (ScreenSize != null)
                fraudInfoResult.ScreenSize = removeXMLInvalid(ScreenSize);
            if (RSA_ApplicationKey != null)
                fraudInfoResult.RsaApplicationKey = removeXMLInvalid(RSA_ApplicationKey);
            if (MCC != null)
                fraudInfoResult.Mcc = removeXMLInvalid(MCC);
            if (MNC != null)
                fraudInfoResult.Mnc = removeXMLInvalid(MNC);
            if (OS_ID != null)
                fraudInfoResult.OsId = removeXMLInvalid(OS_ID);
            // Emulator is assigned without a null check because it is an int.
            fraudInfoResult.Emulator = Emulator;
            fraudInfoResult.SdkVersion = "2.0.0";
            var settings = new JsonSerializerSettings();
            // Ignore applies to every member, so a value equal to its default is omitted even when
            // it was set on purpose.
            settings.DefaultValueHandling = DefaultValueHandling.Ignore;
            return JsonConvert.SerializeObject(fraudInfoResult, settings);
        }
    }
}
