/*
 * Tests for the in-memory cache database alone and for a StorageDatabase subclass used with or
 * without that cache. CountingStorage keeps rows in a dictionary and counts the reads that reach
 * it. That count shows when GetAll or GetObject is answered from the cache instead of the storage.
 * Saves and deletes made through the storage are then checked on the cache and on the rows.
 */
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Shared.DbManagement;
using Xunit;

namespace com.cyvonex.Tests.Shared
{
    public class DatabaseTests
    {
        private class Record : IModelObject
        {
            public string Identifier { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// A storage that counts how often it is read, so the tests see when the cache answers instead
        /// </summary>
        private class CountingStorage : StorageDatabase
        {
            /// <summary>
            /// Rows are keyed by Identifier, so saving an object with an existing identifier
            /// replaces it.
            /// </summary>
            public readonly Dictionary<string, IModelObject> Rows = new Dictionary<string, IModelObject>();
            /// <summary>
            /// Only DoGetAll and DoGetObject add to this counter; existence checks and writes do
            /// not.
            /// </summary>
            public int Reads;

            /// <summary>
            /// The first argument passes true only when a cache is supplied; null gives a storage
            /// with no cache.
            /// </summary>
            public CountingStorage(CacheDatabase cache) : base(cache != null, cache) { }

            protected override void DoDeleteAll<T>() { Rows.Clear(); }
            protected override void DoDeleteObject<T>(string key) { Rows.Remove(key); }
            protected override List<T> DoGetAll<T>() { Reads++; return Rows.Values.Cast<T>().ToList(); }
            protected override T DoGetObject<T>(string key) { Reads++; IModelObject row; return Rows.TryGetValue(key, out row) ? (T)row : default(T); }
            protected override bool DoHasObject<T>(string key) { return Rows.ContainsKey(key); }
            protected override bool DoIsDefined<T>() { return Rows.Count > 0; }
            protected override void DoSaveCollection<T>(List<T> collection) { foreach (var row in collection) Rows[row.Identifier] = row; }
            protected override void DoSaveObject<T>(T value) { Rows[value.Identifier] = value; }
        }

        [Fact]
        public void CacheSavesReplacesAndDeletesObjectsByIdentifier()
        {
            var cache = new BasicDictionaryCacheDatabase();
            Assert.False(cache.IsDefined<Record>());
            // An empty cache returns null from GetAll, not an empty list.
            Assert.Null(cache.GetAll<Record>());

            cache.SaveObject(new Record { Identifier = "a", Value = "1" });
            cache.SaveObject(new Record { Identifier = "b", Value = "2" });
            // Saving "a" again replaces the first record, so two objects remain and "a" holds "3".
            cache.SaveObject(new Record { Identifier = "a", Value = "3" });

            Assert.True(cache.IsDefined<Record>());
            Assert.Equal(2, cache.GetAll<Record>().Count);
            Assert.Equal("3", cache.GetObject<Record>("a").Value);

            cache.DeleteObject<Record>("a");
            Assert.False(cache.HasObject<Record>("a"));
            Assert.True(cache.HasObject<Record>("b"));

            cache.SaveCollection(new List<Record> { new Record { Identifier = "c" } });
            // SaveCollection replaced everything that was stored before, so only "c" is left.
            Assert.Equal(new[] { "c" }, cache.GetAll<Record>().Select(r => r.Identifier));

            cache.DeleteAll<Record>();
            Assert.False(cache.IsDefined<Record>());
        }

        [Fact]
        public void StorageWithCacheReadsTheStorageOnceAndWritesThroughBoth()
        {
            var cache = new BasicDictionaryCacheDatabase();
            var storage = new CountingStorage(cache);
            storage.Rows["a"] = new Record { Identifier = "a", Value = "1" };

            Assert.Single(storage.GetAll<Record>());
            Assert.Single(storage.GetAll<Record>());
            // The second GetAll is answered from the cache, so the storage was read only once.
            Assert.Equal(1, storage.Reads);

            storage.SaveObject(new Record { Identifier = "b", Value = "2" });
            Assert.Equal("2", cache.GetObject<Record>("b").Value);
            Assert.Equal("2", ((Record)storage.Rows["b"]).Value);
            Assert.Equal("2", storage.GetObject<Record>("b").Value);
            // The save went to both the cache and the rows, and the GetObject afterwards is
            // answered from the cache without a new storage read.
            Assert.Equal(1, storage.Reads);

            storage.DeleteObject<Record>("a");
            // Deleting through the storage removes the object from the cache as well as from the
            // rows.
            Assert.False(cache.HasObject<Record>("a"));
            Assert.False(storage.HasObject<Record>("a"));
        }

        [Fact]
        public void StorageWithCacheListsEveryObjectAfterOneIsFetchedOrSaved()
        {
            var fetching = new CountingStorage(new BasicDictionaryCacheDatabase());
            fetching.Rows["a"] = new Record { Identifier = "a" };
            fetching.Rows["b"] = new Record { Identifier = "b" };
            Assert.Equal("a", fetching.GetObject<Record>("a").Identifier);
            // After fetching only "a", GetAll still returns both rows, so one cached object is not
            // taken as the complete set.
            Assert.Equal(2, fetching.GetAll<Record>().Count);

            var saving = new CountingStorage(new BasicDictionaryCacheDatabase());
            saving.Rows["a"] = new Record { Identifier = "a" };
            saving.SaveObject(new Record { Identifier = "b" });
            // After saving only "b", GetAll still includes "a" from the rows.
            Assert.Equal(2, saving.GetAll<Record>().Count);
        }

        [Fact]
        public void StorageWithoutCacheReadsTheStorageEveryTime()
        {
            var storage = new CountingStorage(null);
            storage.SaveObject(new Record { Identifier = "a", Value = "1" });

            Assert.Equal("1", storage.GetObject<Record>("a").Value);
            Assert.Single(storage.GetAll<Record>());
            // Without a cache, GetObject and GetAll each read the storage, giving 2 reads.
            Assert.Equal(2, storage.Reads);
        }
    }
}
