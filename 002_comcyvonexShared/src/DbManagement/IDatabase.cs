/*
 * Defines a generic per-type store of model objects keyed by string, with whole-collection and
 * single-object reads, saves and deletes.
 */
using System.Collections.Generic;

namespace com.cyvonex.Shared.DbManagement {
    public interface IDatabase {
        /// <summary>
        /// Asks about a type as a whole, unlike HasObject, which asks about one key.
        /// </summary>
        bool IsDefined<T>() where T : IModelObject;

        bool HasObject<T>(string key) where T : IModelObject;

        // Methods ===========================================================
        void DeleteAll<T>() where T : IModelObject;

        void DeleteObject<T>(string key) where T : IModelObject;

        List<T> GetAll<T>() where T : IModelObject;

        T GetObject<T>(string key) where T : IModelObject;

        void SaveObject<T>(T value) where T : IModelObject;

        void SaveCollection<T>(List<T> collection) where T : IModelObject;
    }
}
