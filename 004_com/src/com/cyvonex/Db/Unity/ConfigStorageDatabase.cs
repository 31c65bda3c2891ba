/*
 * Serves configuration lookups from ScriptableObject assets loaded with Resources.LoadAll.
 * Subclasses supply CfgPaths, which maps each model type to a Resources folder, and ModelToCfg,
 * which maps each model type to its asset class. The read methods load every asset under that
 * folder and turn each one into a model through IDbObject.ToModel. The delete and save overrides
 * have empty bodies.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using com.cyvonex.Shared.DbManagement;

namespace com.cyvonex.Db.Unity
{
    public abstract class ConfigStorageDatabase : StorageDatabase
    {
        /// <summary>
        /// Read through the indexer, so asking for a type that has no entry throws
        /// KeyNotFoundException.
        /// </summary>
        protected abstract Dictionary<Type, string> CfgPaths
        {
            get;
        }

        protected abstract Dictionary<Type, Type> ModelToCfg
        {
            get;
        }

        protected ConfigStorageDatabase(bool useCache = false, CacheDatabase cacheDb = null) : base(useCache, cacheDb)
        {
        }

        #region Methods from IStorageDatabase
        /// <summary>
        /// Returns false for an empty folder via DoIsDefined. Otherwise it loads the folder again
        /// and compares key with each model's Identifier using exact string equality.
        /// </summary>
        protected override bool DoHasObject<T>(string key)
        {
            if (DoIsDefined<T>())
            {
                List<T> values = DoGetAll<T>();
                return values.FirstOrDefault(value => value.Identifier == key) != null;
            }

            return false;
        }

        protected override bool DoIsDefined<T>()
        {
            // True only when at least one asset exists under the type's path, because DoGetAll
            // returns null rather than an empty list when the folder is empty.
            return DoGetAll<T>() != null;
        }

        protected override void DoDeleteAll<T>()
        {
        }

        protected override void DoDeleteObject<T>(string key)
        {
        }

        /// <summary>
        /// Returns null, not an empty list, when the folder holds nothing. Every asset found is
        /// cast to IDbObject and converted without filtering by ModelToCfg, so the folder is
        /// expected to hold only assets of the matching class.
        /// </summary>
        protected override List<T> DoGetAll<T>()
        {
            var objects = Resources.LoadAll(CfgPaths[typeof(T)]);
            List<T> collection = null;
            if (objects.Length > 0)
            {
                collection = new List<T>();

                foreach (var obj in objects)
                {
                    collection.Add((T)(obj as IDbObject).ToModel());
                }
            }

            return collection;
        }

        /// <summary>
        /// Unlike DoGetAll, this skips any asset whose exact runtime class is not ModelToCfg[T], so
        /// subclasses of that class never match. Returns default(T), which is null for reference
        /// types, when no Identifier equals key.
        /// </summary>
        protected override T DoGetObject<T>(string key)
        {
            var dataType = typeof(T);
            var configType = ModelToCfg[typeof(T)];
            var objects = Resources.LoadAll(CfgPaths[dataType]);
            for (int i = 0; i < objects.Length; i++)
            {
                if (objects[i].GetType() != ModelToCfg[dataType])
                {
                    continue;
                }
                
                IDbObject dbObject = objects[i] as IDbObject;
                if (dbObject.Identifier == key)
                {
                    return (T)dbObject.ToModel();
                }
            }

            return default(T);
        }

        protected override void DoSaveObject<T>(T value)
        {
        }

        protected override void DoSaveCollection<T>(List<T> collection)
        {
        }
        #endregion
    }
}
