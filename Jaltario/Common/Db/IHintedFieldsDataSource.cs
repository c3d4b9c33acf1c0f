/*
 * Asynchronous store of hinted field values grouped by a document string, with set, read and clear
 * calls plus a synchronous encryption key setter.
 */
namespace Jaltario.Common.Db
{
    public interface IHintedFieldsDataSource
    {
        void SetEncryptKey(string key);
        System.Threading.Tasks.Task ClearHintedFields(string document);
        System.Threading.Tasks.Task<System.Collections.Generic.List<string>> GetHintedFields(string document);
        System.Threading.Tasks.Task SetHintedField(string document, string providerId, string value);
    }
}
