/*
 * Persists IDbObject values in Unity PlayerPrefs, keeping all objects of one type as a single JSON
 * array under that type's short name. Each read loads and parses the whole array, and each write
 * rebuilds the array and stores it again; lookups match on the objects' Identifier. The cache
 * options are passed to the base StorageDatabase unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Shared.DbManagement;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

namespace com.cyvonex.Db.Unity
{
    public class PlayerPrefsStorageDatabase : StorageDatabase
    {

        public PlayerPrefsStorageDatabase(bool useCache = false, CacheDatabase cacheDb = null) : base(useCache, cacheDb)
        {
        }

        protected override bool DoIsDefined<T>()
        {
            // The key is the type's Name, without namespace, and a type counts as defined once
            // anything has been saved for it.
            return PlayerPrefs.HasKey(typeof(T).Name);
        }

        protected override bool DoHasObject<T>(String key)
        {
            if (DoIsDefined<T>())
            {
                // Finding one object parses the whole stored list and searches it in order, so the
                // cost grows with the number of objects of that type.
                var objs = DoGetAll<T>();
                
                return objs.FirstOrDefault(o => o.Identifier == key) != null;
            }

            return false;
        }

        protected override void DoDeleteAll<T>()
        {
            if (DoIsDefined<T>())
            {
                // Removes the whole array for the type in one step.
                PlayerPrefs.DeleteKey(typeof(T).Name);
            }
        }

        protected override void DoDeleteObject<T>(String key)
        {
            if (DoIsDefined<T>())
            {
                var objs = DoGetAll<T>();
                // Only the first object with a matching Identifier is removed; the shortened list
                // then overwrites the stored string.
                var obj = objs.FirstOrDefault(o => o.Identifier == key);
                if (obj != null)
                {
                    objs.Remove(obj);
                    
                    DoSaveCollection<T>(objs);
                }

            }
        }

        protected override List<T> DoGetAll<T>()
        {
            // Reads the stored string without checking that the key exists.
            var jsonReader = new JsonReader(PlayerPrefs.GetString(typeof(T).Name));
            return jsonReader.Read(typeof(List<T>), false, false) as List<T>;
        }

        protected override T DoGetObject<T>(String key)
        {
            var objs = DoGetAll<T>();
            return objs.FirstOrDefault(o => o.Identifier == key);
        }

        protected override void DoSaveObject<T>(T value)
        {
            List<T> objs = null;
            if (!DoIsDefined<T>())
            {
                objs = new List<T>();
                objs.Add(value);
            }
            else
            {
                objs = DoGetAll<T>();

                // Upsert by Identifier: with stored objects "a" and "b", saving a new "b" replaces
                // index 1 and leaves two, while saving "c" appends and leaves three.
                int index = objs.FindIndex(o => o.Identifier == value.Identifier);
                
                if (index > -1)
                {
                    objs[index] = value;
                }
                else
                {
                    objs.Add(value);
                }

            }

            DoSaveCollection(objs);
        }

        protected override void DoSaveCollection<T>(List<T> collection)
        {
            var sb = new System.Text.StringBuilder();
            var jsonWriter = new JsonWriter(sb);
            
            jsonWriter.Write(collection);
            // Overwrites the whole value for this type; any earlier array is replaced, not merged.
            PlayerPrefs.SetString(typeof(T).Name, sb.ToString());
        }
    }
}
