/*
 * Bag of device, app and user fields rendered by hand as one JSON object text. ToString writes
 * every field as a string value, in a fixed key order. Only DeviceName passes through
 * EscapeStringValue.
 */
using System.Text;

namespace melbeTro.Core
{
    internal class SequrityTokenData
    {
        public string UserSecurityHash { get; set; }
        public string ProviderUid { get; set; }
        public string DeviceUid { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceSerialNumber { get; set; }
        public string PushAddress { get; set; }
        public string OsName { get; set; }
        public string OsVersion { get; set; }
        public string DeviceManufacturer { get; set; }
        public string DeviceName { get; set; }
        public string Position { get; set; }
        public string PhoneNumber { get; set; }
        public string IpAddress { get; set; }
        public string MacAddress { get; set; }
        public string RouterIpAddress { get; set; }
        public string RouterMacAddress { get; set; }
        public string MemorySize { get; set; }
        public string CellularMobileOperator { get; set; }
        public string AppPackage { get; set; }
        public string AppVersion { get; set; }
        public string TimezoneUtcOffset { get; set; }
        public string LocaleName { get; set; }

        /// <summary>
        /// A null property concatenates as "", so it appears as an empty string value, never as
        /// JSON null.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("{");
            sb.Append("\"userSecurityHash\": \"" + UserSecurityHash + "\",");
            sb.Append("\"providerUid\": \"" + ProviderUid + "\",");
            sb.Append("\"deviceUid\": \"" + DeviceUid + "\",");
            sb.Append("\"deviceModel\": \"" + DeviceModel + "\",");
            sb.Append("\"deviceSerialNumber\": \"" + DeviceSerialNumber + "\",");
            sb.Append("\"pushAddress\": \"" + PushAddress + "\",");
            sb.Append("\"osName\": \"" + OsName + "\",");
            sb.Append("\"osVersion\": \"" + OsVersion + "\",");
            sb.Append("\"deviceManufacturer\": \"" + DeviceManufacturer + "\",");
            // Only this value is escaped; every other value is inserted as it stands.
            sb.Append("\"deviceName\": \"" + EscapeStringValue(DeviceName) + "\",");
            sb.Append("\"position\": \"" + Position + "\",");
            sb.Append("\"phoneNumber\": \"" + PhoneNumber + "\",");
            sb.Append("\"ipAddress\": \"" + IpAddress + "\",");
            sb.Append("\"macAddress\": \"" + MacAddress + "\",");
            sb.Append("\"routerIpAddress\": \"" + RouterIpAddress + "\",");
            sb.Append("\"routerMacAddress\": \"" + RouterMacAddress + "\",");
            sb.Append("\"memorySize\": \"" + MemorySize + "\",");
            sb.Append("\"cellularMobileOperator\": \"" + CellularMobileOperator + "\",");
            sb.Append("\"appPackage\": \"" + AppPackage + "\",");
            sb.Append("\"appVersion\": \"" + AppVersion + "\",");
            sb.Append("\"timezoneUtcOffset\": \"" + TimezoneUtcOffset + "\",");
            // The last pair has no trailing comma, keeping the object text well-formed.
            sb.Append("\"localeName\": \"" + LocaleName + "\"");
            sb.Append("}");
            return sb.ToString();
        }

        /// <summary>
        /// Backslash-escapes '/', '\' and '"'; for example a"b/c becomes a\"b\/c. Null or empty
        /// input is returned unchanged.
        /// </summary>
        public static string EscapeStringValue(string value)
        {
            if (string.IsNullOrEmpty(value)) return value;

            // Starts at the input length and grows as escapes lengthen the output.
            var sb = new StringBuilder(value.Length);

            foreach (var c in value)
            {
                switch (c)
                {
                    case '/':
                        sb.Append("\\/"); break;
                    case '\\':
                        sb.Append("\\\\"); break;
                    case '"':
                        sb.Append("\\\""); break;
                    default:
                        sb.Append(c); break;
                }
            }

            return sb.ToString();
        }
    }
}
