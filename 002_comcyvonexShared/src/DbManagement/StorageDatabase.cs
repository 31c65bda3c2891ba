/*
 * Implements the IDatabase calls as fixed steps over abstract Do* storage methods, optionally
 * mirrored into a CacheDatabase. With caching on, reads first fill the cache with a type's whole
 * collection from storage and then answer from the cache. Writes and deletes go to the cache first
 * and then to storage. HasObject and IsDefined always ask storage directly, even with caching on.
 */
using System.Collections.Generic;
using com.cyvonex.Shared.DbManagement;

namespace com.cyvonex.Shared.DbManagement {
    public abstract class StorageDatabase : IDatabase {
        public bool UseCache { get; private set; }
        public CacheDatabase CacheDb { get; private set; }

        /// <summary>
        /// When useCache is true, cacheDb must be non-null, because every cached path calls it
        /// without a check.
        /// </summary>
        protected StorageDatabase(bool useCache = false, CacheDatabase cacheDb = null) {
            UseCache = useCache;
            CacheDb = cacheDb;
        }

        public void DeleteAll<T>() where T : IModelObject {
            if (UseCache) { CacheDb.DeleteAll<T>(); }
            DoDeleteAll<T>();
        }

        public void DeleteObject<T>(string key) where T : IModelObject {
            if (UseCache) { CacheDb.DeleteObject<T>(key); }
            DoDeleteObject<T>(key);
        }

        public List<T> GetAll<T>() where T : IModelObject {
            if (UseCache) {
                // The first read of a type loads its full collection into the cache, and later
                // calls skip DoGetAll while the cache reports the type as defined.
                if (!CacheDb.IsDefined<T>()) { CacheDb.SaveCollection<T>(DoGetAll<T>()); }
                return CacheDb.GetAll<T>();
            } else {
                return DoGetAll<T>();
            }
        }

        public T GetObject<T>(string key) where T : IModelObject {
            if (UseCache) {
                if (!CacheDb.IsDefined<T>()) { CacheDb.SaveCollection<T>(DoGetAll<T>()); }
                // A key missing from the loaded collection is fetched on its own from storage and
                // saved into the cache before the cache is read.
                if (!CacheDb.HasObject<T>(key)) { CacheDb.SaveObject<T>(DoGetObject<T>(key)); }
                return CacheDb.GetObject<T>(key);
            } else {
                return DoGetObject<T>(key);
            }
        }

        public bool HasObject<T>(string key) where T : IModelObject {
            return DoHasObject<T>(key);
        }

        public bool IsDefined<T>() where T : IModelObject {
            return DoIsDefined<T>();
        }

        public void SaveCollection<T>(List<T> collection) where T : IModelObject {
            if (UseCache) { CacheDb.SaveCollection<T>(collection); }
            DoSaveCollection<T>(collection);
        }

        public void SaveObject<T>(T value) where T : IModelObject {
            if (UseCache) {
                // Priming the whole collection first means the type enters the cache with its
                // stored contents and not only this one object.
                if (!CacheDb.IsDefined<T>()) { CacheDb.SaveCollection<T>(DoGetAll<T>()); }
                CacheDb.SaveObject<T>(value);
            }
            DoSaveObject<T>(value);
        }

        // ===========================================================
        
        protected abstract void DoDeleteAll<T>() where T : IModelObject;
        
        protected abstract void DoDeleteObject<T>(string key) where T : IModelObject;
        
        protected abstract List<T> DoGetAll<T>() where T : IModelObject;
        
        protected abstract T DoGetObject<T>(string key) where T : IModelObject;
        
        protected abstract bool DoHasObject<T>(string key) where T : IModelObject;
        
        protected abstract bool DoIsDefined<T>() where T : IModelObject;

        protected abstract void DoSaveCollection<T>(List<T> collection) where T : IModelObject;

        protected abstract void DoSaveObject<T>(T value) where T : IModelObject;
    }
}
