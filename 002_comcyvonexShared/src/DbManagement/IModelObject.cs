/*
 * Marks a model type that exposes a string identifier.
 */
namespace com.cyvonex.Shared.DbManagement {
    public interface IModelObject {
        // Properties ========================================================
        string Identifier { get; }
    }
}
