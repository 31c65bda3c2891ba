/*
 * Lazily builds one shared database on first access: a PlayerPrefs-backed store wrapping a
 * dictionary cache, returned to every later caller.
 */
using com.cyvonex.Db.Unity;
using com.cyvonex.Shared.DbManagement;

namespace com.cyvonex.Client.Db
{
    public class ClientDatabaseProvider
    { 
        private static IDatabase _dbInstance;
        public static IDatabase DbInstance 
        {
            get
            {
                if (_dbInstance == null)
                {
                    _dbInstance = new PlayerPrefsStorageDatabase(true, new BasicDictionaryCacheDatabase());
                }

                return _dbInstance;
            }
        }
    }
}
