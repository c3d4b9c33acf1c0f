/*
 * Stores and reads per-document field hints in a SQLite table, with each value AES-encrypted under
 * a SHA-256 hash of a caller-supplied key. SetEncryptKey has to run before reads or writes,
 * because every encrypt and decrypt call uses that hashed key. A write reuses a row that has the
 * same document and encrypted value. A read returns up to three of the newest values that still
 * decrypt.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Db;
using Jaltario.Common.Utils;

namespace Jaltario.Payments
{
    public class HintedFieldsDataSource : IHintedFieldsDataSource
    {
        private readonly IDatabaseManager _databaseManager;
        private string _encryptKey;
        
        public HintedFieldsDataSource(IDatabaseManager databaseManager)
        {
            _databaseManager = databaseManager;
        }

        public void SetEncryptKey(string key)
        {
            // A null or empty key is ignored, so any earlier key stays in use.
            if (!string.IsNullOrEmpty(key))
            {
                _encryptKey = CryptoHelper.ComputeSHA256(key);
                CheckData();
            }
        }

        /// <summary>
        /// SetEncryptKey does not await this method, so the table may be cleared after the key is
        /// already set. If the first stored hint will not decrypt with the current key, every row
        /// is deleted, because rows written under another key cannot be read.
        /// </summary>
        private async void CheckData()
        {
            var query = await _databaseManager.Table<DbHintedField>();
            var firstHint = await query.FirstOrDefaultAsync();
            if (firstHint?.Value != null && CryptoHelper.DecryptAES(firstHint.Value, _encryptKey) == null)
            {
                await _databaseManager.DeleteAllAsync<DbHintedField>();
            }
        }

        public async Task<List<string>> GetHintedFields(string document)
        {
            // The three newest rows are taken before decryption, so any row that fails to decrypt
            // leaves fewer than three results.
            var result = (await (await _databaseManager.Table<DbHintedField>())
                .Where(x => x.Document == document)
                .OrderByDescending(o => o.Time).Take(3).ToListAsync())
                .Select(Decrypt)
                .Where(y => y != null)
                .ToList();
            return result;
        }

        public async Task SetHintedField(string document, string providerId, string value)
        {
            var encryptedValue = CryptoHelper.EncryptAES(value, _encryptKey);
            var table = await _databaseManager.Table<DbHintedField>();
            // The lookup compares stored ciphertext, so a match needs the same document and the
            // same encrypted form of the value.
            var existingHint = await table.Where(x => x.Document == document && x.Value == encryptedValue).FirstOrDefaultAsync();
            DbHintedField hintToSave;
            if (existingHint != null)
            {
                existingHint.ProviderId = providerId;
                existingHint.Time = System.DateTime.Now;
                hintToSave = existingHint;
            }
            else 
            {
                hintToSave = new DbHintedField(document, providerId, encryptedValue);
            }
            // A reused row keeps its Id, so the save updates its provider and time rather than
            // adding a second copy of the same value.
            await _databaseManager.InsertOrReplaceAsync(hintToSave);
        }

        public async Task ClearHintedFields(string document)
        {
            // Deletes all hints for this document only; other documents keep their hints.
            await _databaseManager.DeleteAsync<DbHintedField>(x => x.Document == document);
        }

        private string Decrypt(DbHintedField x)
        {
            return CryptoHelper.DecryptAES(x.Value, _encryptKey);
        }
    }
}
