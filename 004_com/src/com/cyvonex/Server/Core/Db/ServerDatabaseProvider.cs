/*
 * Lazily creates and holds two static databases on first access: a definitions database backed by
 * server config storage and a player-data database backed by PlayerPrefs, each given its own
 * dictionary cache.
 */
using com.cyvonex.Db.Unity;
using com.cyvonex.Shared.DbManagement;
using UnityEngine;

namespace com.cyvonex.Server.Core.Db
{
	public class ServerDatabaseProvider
	{
		public static IDatabase DefinitionsDb
		{
			get
			{
				if (_definitionsDb == null)
				{
					_definitionsDb = new ServerConfigStorageDb(true, new BasicDictionaryCacheDatabase());
				}
				return _definitionsDb;
			}
		}

		private static IDatabase _definitionsDb;

		public static IDatabase PlayerDataDb
		{
			get
			{
				if (_playerDataDb == null)
				{
					_playerDataDb = new PlayerPrefsStorageDatabase(true, new BasicDictionaryCacheDatabase());
				}
				return _playerDataDb;
			}
		}

		private static IDatabase _playerDataDb;
	}
}
