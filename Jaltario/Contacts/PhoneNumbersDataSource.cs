/*
 * Stores contact phone numbers in a local SQLite table through an injected database manager, with
 * a read of all rows plus batch insert, update and delete. DbPhoneNumber is the row type. It is
 * built from a ContactItem and keyed by that item's number string. SetData and Equals work on the
 * same seven fields, so a row just filled by SetData compares equal to its item.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Common.Db;
using SQLite;

namespace Jaltario.Contacts
{
	public class PhoneNumbersDataSource : IPhoneNumbersDataSource
	{
		readonly IDatabaseManager _databaseManager;

		public PhoneNumbersDataSource(IDatabaseManager databaseManager)
		{
			_databaseManager = databaseManager;
		}

		public async Task<List<DbPhoneNumber>> GetAllPhoneNumbers()
		{
		    // Table<T>() is awaited first to get a query, and ToListAsync then loads every row
		    // with no filter.
		    var query = await _databaseManager.Table<DbPhoneNumber>();

            var result = await query.ToListAsync();
            return result;
        }

		public Task InsertItemsAsync(IEnumerable<DbPhoneNumber> phones)
		{
			return _databaseManager.InsertAllAsync(phones);
		}

		public Task UpdateItemsAsync(IEnumerable<DbPhoneNumber> phones)
		{
			return _databaseManager.UpdateAllAsync(phones);
		}

		public Task RemoveItemsAsync(IEnumerable<DbPhoneNumber> phones)
		{
			return _databaseManager.DeleteAllAsync<DbPhoneNumber>(phones);
		}
	}

	public class DbPhoneNumber
	{
		[PrimaryKey]
		public string Id { get; set; }

		[NotNull]
		public string PhoneNumber { get; set; }

		[NotNull]
		public PhoneSyncType SyncType { get; set; }

		public string ServerId { get; set; }

		[NotNull]
		public bool IsFav { get; set; }

		public bool IsFavSync { get; set; }

		public string ServerUrl { get; set; }

		public string LocalUrl { get; set; }

		public DbPhoneNumber()
		{
		}

		public DbPhoneNumber(ContactItem item)
		{
			// Id is set only here, because SetData never writes it. If SetData later copies a
			// different number, PhoneNumber changes but the primary key keeps the first number.
			Id = item.PhoneNumber.Number;
			SetData(item);
		}

		/// <summary>
		/// This is an overload taking ContactItem rather than an override of object.Equals, and it
		/// leaves Id out of the comparison.
		/// </summary>
		public bool Equals(ContactItem item)
		{
			return IsFav == item.IsFavorite &&
				IsFavSync == item.IsFavoriteSync &&
				LocalUrl == item.LocalUrl &&
				PhoneNumber == item.PhoneNumber.Number &&
				ServerId == item.ServerId &&
				ServerUrl == item.ServerUrl &&
				SyncType == item.SyncTypeNoUi;
		}

		public void SetData(ContactItem item)
		{
			IsFav = item.IsFavorite;
			IsFavSync = item.IsFavoriteSync;
			LocalUrl = item.LocalUrl;
			PhoneNumber = item.PhoneNumber.Number;
			ServerId = item.ServerId;
			ServerUrl = item.ServerUrl;
			SyncType = item.SyncTypeNoUi;
		}
	}
}
