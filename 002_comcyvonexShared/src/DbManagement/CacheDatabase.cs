using System;
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Shared.Utilities;

namespace com.cyvonex.Shared.DbManagement
{
    /// <summary>
    /// Caching Implementation for the database and implements a basic dictionary cache database 
    /// with the Key = Cached objected Type.Name, Value = List of the cached objects
    /// </summary>
    public class BasicDictionaryCacheDatabase : CacheDatabase
    {
        /// <see cref="DeleteAll{T}"/>
        public override void DeleteAll<T>()
        {
            string cacheKey = typeof(T).Name;
            if (_cache.ContainsKey(cacheKey))
                _cache.Remove(cacheKey);
        }

        /// <see cref="DeleteObject{T}(string)"/>
        public override void DeleteObject<T>(string key)
        {
            string cacheKey = typeof(T).Name;

            if (!_cache.ContainsKey(cacheKey))
                return;

            List<IModelObject> objs = _cache[cacheKey];
            IModelObject toRemove = objs.FirstOrDefault(x => x.Identifier == key);

            if (toRemove != null)
                objs.Remove(toRemove);
        }

        /// <see cref="GetAll{T}"/>
        public override List<T> GetAll<T>()
        {
            string cacheKey = typeof(T).Name;

            if (!_cache.ContainsKey(cacheKey))
                return null;

            return _cache[cacheKey].Cast<T>().ToList();
        }

        /// <see cref="GetObject{T}(string)"/>
        public override T GetObject<T>(string key)
        {
            string cacheKey = typeof(T).Name;

            if (!_cache.ContainsKey(cacheKey))
                return default(T);

            IModelObject obj = _cache[cacheKey].FirstOrDefault(x => x.Identifier == key);

            return (T)obj;
        }

        /// <see cref="HasObject{T}(string)"/>
        public override bool HasObject<T>(string key)
        {
            return GetObject<T>(key) != null;
        }

        /// <see cref="IsDefined{T}"/>
        public override bool IsDefined<T>()
        {
            return _cache.ContainsKey(typeof(T).Name);
        }

        /// <see cref="SaveCollection{T}(List{T})"/>
        public override void SaveCollection<T>(List<T> collection)
        {
            string cacheKey = typeof(T).Name;

            if (collection == null)
                return;

            if (!_cache.ContainsKey(cacheKey))
                _cache.Add(cacheKey, collection.Cast<IModelObject>().ToList());
            else _cache[cacheKey] = collection.Cast<IModelObject>().ToList();
        }

        /// <see cref="SaveObject{T}(T)"/>
        public override void SaveObject<T>(T value)
        {
            string cacheKey = typeof(T).Name;

            if (value == null)
                return;

            if (_cache.ContainsKey(cacheKey))
            {
                List<IModelObject> objs = _cache[cacheKey];
                IModelObject existing = objs.FirstOrDefault(x => x.Identifier == value.Identifier);

                if (existing != null)
                    objs[objs.IndexOf(existing)] = value;
                else objs.Add(value);
            }
            else _cache.Add(cacheKey, new List<IModelObject>() { value });
        }
   
        /// <summary>
        /// The cache the db will use
        /// </summary>
        private Dictionary<string, List<IModelObject>> _cache = new Dictionary<string, List<IModelObject>>();
    }

    /// <summary>
    /// Cache db implementation which will be used to cache over the actual db, on top of a cache
    /// this allows to cache objects without dependency to a specific caching framework
    /// </summary>
    public abstract class CacheDatabase : IDatabase
    {
        /// <see cref="IDatabase.DeleteAll{T}"/>
        public abstract void DeleteAll<T>() where T : IModelObject;

        /// <see cref="IDatabase.DeleteObject{T}(string)"/>
        public abstract void DeleteObject<T>(string key) where T : IModelObject;

        /// <see cref="IDatabase.GetAll{T}"/>
        public abstract List<T> GetAll<T>() where T : IModelObject;

        /// <see cref="IDatabase.GetObject{T}(string)"/>
        public abstract T GetObject<T>(string key) where T : IModelObject;

        /// <see cref="IDatabase.HasObject{T}(string)"/>
        public abstract bool HasObject<T>(string key) where T : IModelObject;

        /// <see cref="IDatabase.IsDefined{T}"/>
        public abstract bool IsDefined<T>() where T : IModelObject;

        /// <see cref="IDatabase.SaveCollection{T}(List{T})"/>
        public abstract void SaveCollection<T>(List<T> collection) where T : IModelObject;

        /// <see cref="IDatabase.SaveObject{T}(T)"/>
        public abstract void SaveObject<T>(T value) where T : IModelObject;
    }
}
