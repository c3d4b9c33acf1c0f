/*
 * Keeps one value per cluster dimension in a local SQLite table and reads them back as models;
 * SetDimension writes the rows and GetDimensions returns them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core.Json;
using Jaltario.Common.Db;
using Jaltario.ServerEntities;
using SQLite;

namespace Jaltario.Personalization
{
	public class ClusterDimensionsDataSource : IClusterDimensionsDataSource
	{
		private readonly IDatabaseManager _databaseManager;

		public ClusterDimensionsDataSource(IDatabaseManager databaseManager)
		{
			_databaseManager = databaseManager;
		}

		public async Task SetDimension(DimensionType key, int value)
		{
			var dbDim = new DbClusterDimensions
			{
				Key = key.ToString(),
				Value = value,
				Date = DateTime.Now
			};

			// Key is the primary key, so a second call for the same dimension replaces the earlier
			// row and its date.
			await _databaseManager.InsertOrReplaceAsync(dbDim);
		}

		public async Task<List<ClusterDimension>> GetDimensions()
		{
			var repo = await _databaseManager.Table<DbClusterDimensions>();
			var dbObjs = await repo.ToListAsync();

			// Each row is turned into a model, and models whose key is DimensionType.None are left
			// out of the result.
			var result = dbObjs.Select(x => x.ToModel())
				 .Where(x => x.Key != DimensionType.None)
				 .ToList();

			return result;
		}
	}

	public class DbClusterDimensions
	{
		[PrimaryKey]
		public string Key { get; set; }

		[NotNull]
		public int Value { get; set; }

		[NotNull]
		public DateTime Date { get; set; }

		public ClusterDimension ToModel()
		{
			return new ClusterDimension(Key, Value, Date);
		}
	}
}
