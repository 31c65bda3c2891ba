/*
 * Pairs a storage-side record that has a string identifier with conversion to and from a model
 * object.
 */
using com.cyvonex.Shared.DbManagement;

namespace com.cyvonex.Shared.DbManagement {
    public interface IDbObject {
        // Properties ========================================================
        string Identifier { get; }

        // Methods ===========================================================
        IModelObject ToModel();

        IDbObject FromModel(IModelObject model);
    }
}
