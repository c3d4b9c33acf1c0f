namespace Jaltario.Common.Db
{
    /// <summary>
    /// Hint storage is encrypted; the key must be set before access.
    /// </summary>
    public interface IHintedFieldsDataSource
    {
        void SetEncryptKey(string key);
    }
}
