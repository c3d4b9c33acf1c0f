using System;
using System.Globalization;
using melbeTro.Core.Interfaces;

namespace melbeTro.Core
{
    /// <summary>
    /// Builds the security token sent with every push server call: the JSON form of
    /// SequrityTokenData, with the device id from the platform and the time zone and locale of the
    /// app.
    /// </summary>
    public class SecurityTokenBuilder : ISecurityTokenBuilder
    {
        private readonly IEnvoirmentInfo _envoirmentInfo;
        private readonly ILogger _logger;
        private SequrityTokenData _data = new SequrityTokenData();

        public SecurityTokenBuilder(IEnvoirmentInfo envoirmentInfo, ILogger logger = null)
        {
            _envoirmentInfo = envoirmentInfo;
            _logger = logger;
        }

        public ISecurityTokenBuilder Clear()
        {
            _data = new SequrityTokenData();
            return this;
        }

        public ISecurityTokenBuilder PushAddress(string pushAddress)
        {
            _data.PushAddress = pushAddress;
            return this;
        }

        public ISecurityTokenBuilder UserHash(string userHash)
        {
            _data.UserSecurityHash = userHash;
            return this;
        }

        public ISecurityTokenBuilder ProviderUid(string providerUid)
        {
            _data.ProviderUid = providerUid;
            return this;
        }

        public ISecurityTokenBuilder AppPackage(string appPackage)
        {
            _data.AppPackage = appPackage;
            return this;
        }

        public ISecurityTokenBuilder GeoCoordinate(GeoCoordinate? geoCoordinate)
        {
            _data.Position = geoCoordinate?.ToString();
            return this;
        }

        /// <summary>
        /// Throws SequrityTokenBuilderException when the push address or the provider is missing,
        /// since the server cannot route a token without them.
        /// </summary>
        public string Build()
        {
            if (string.IsNullOrEmpty(_data.PushAddress))
            {
                throw new SequrityTokenBuilderException("Push address is required");
            }

            if (string.IsNullOrEmpty(_data.ProviderUid))
            {
                throw new SequrityTokenBuilderException("Provider uid is required");
            }

            _data.DeviceUid = _envoirmentInfo?.DeviceUniqueId;
            _data.TimezoneUtcOffset = ((int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes).ToString(CultureInfo.InvariantCulture);
            _data.LocaleName = CultureInfo.CurrentCulture.Name;

            var token = _data.ToString();
            _logger?.Debug("Security token built for device " + _data.DeviceUid);
            return token;
        }
    }
}
