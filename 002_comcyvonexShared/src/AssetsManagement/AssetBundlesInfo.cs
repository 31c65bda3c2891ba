/*
 * Holds the bundle name for items as a string constant.
 */
namespace com.cyvonex.Shared.AssetsManagement {
    public class AssetBundlesInfo {
        public const string ItemsBundleName = "items.unity3d";
    }
}
