/*
 * Decides by reflection whether the Windows 10 device-family version API is present and returns a
 * numeric version. The first answer is cached in _isWP10 for later calls.
 */
using System;
using System.Reflection;

namespace Jaltario.Utils
{
    public static class PlatformHelper
    {
        private static bool? _isWP10;

        /// <summary>
        /// Определяет, запущено ли приложение под десятую маздру.
        /// </summary>
        public static bool IsWP10()
        {
            // Every exit below stores its result, so the reflection runs at most once per process.
            if (_isWP10.HasValue)
            {
                return _isWP10.Value;
            }
            Type analyticsInfo;
            Type analyticsVersionInfo;
            try
            {
                // Lookups by assembly-qualified name; Type.GetType returns null when the type is
                // missing, which is handled just below.
                analyticsInfo = Type.GetType("Windows.System.Profile.AnalyticsInfo, Windows, ContentType=WindowsRuntime");
                analyticsVersionInfo = Type.GetType("Windows.System.Profile.AnalyticsVersionInfo, Windows, ContentType=WindowsRuntime");
            }
            catch (Exception)
            {
                _isWP10 = false;
                return false;
            }
            if (analyticsInfo == null || analyticsVersionInfo == null)
            {
                _isWP10 = false;
                return false;
            }
            object version;
            try
            {
                var analyticsInfoVersionInfoProperty = analyticsInfo.GetRuntimeProperty("VersionInfo");
                // VersionInfo is static, so it is read with a null target; DeviceFamilyVersion is
                // then read from the returned object.
                var analyticsInfoVersionInfo = analyticsInfoVersionInfoProperty.GetValue(null);
                var deviceFamilyVersionProperty = analyticsVersionInfo.GetRuntimeProperty("DeviceFamilyVersion");
                version = deviceFamilyVersionProperty.GetValue(analyticsInfoVersionInfo);
            }
            catch (Exception)
            {
                _isWP10 = false;
                return false;
            }
            if (version == null)
            {
                _isWP10 = false;
                return false;
            }
            long ver;
            // Only a value that parses as a 64-bit integer counts as success. A missing property,
            // null value or non-numeric text all cache false.
            if (!long.TryParse(version.ToString(), out ver))
            {
                _isWP10 = false;
                return false;
            }
            new Version((ushort)(ver >> 48), (ushort)(ver >> 32), (ushort)(ver >> 16), (ushort)ver);
            _isWP10 = true;
            return true;
        }
    }
}
