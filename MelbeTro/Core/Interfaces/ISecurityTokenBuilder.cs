namespace melbeTro.Core.Interfaces
{
    /// <summary>
    /// Collects the values of a security token; Clear starts a new one and Build returns it.
    /// </summary>
    public interface ISecurityTokenBuilder
    {
        ISecurityTokenBuilder Clear();

        ISecurityTokenBuilder PushAddress(string pushAddress);

        ISecurityTokenBuilder UserHash(string userHash);

        ISecurityTokenBuilder ProviderUid(string providerUid);

        ISecurityTokenBuilder AppPackage(string appPackage);

        ISecurityTokenBuilder GeoCoordinate(GeoCoordinate? geoCoordinate);

        string Build();
    }
}
