// Stand-in for the IMVU Unity SDK's avatar and texture loading (LocalAssetLoader, LoadOptions, LodSetting,
// LodLevel, AssetInfo, Skeleton, TextureLoader): the avatar is an empty object with bones made on request;
// textures are blank.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IMVU
{
    public enum LodLevel { Lod0 }

    // The avatar is a placeholder: the level-of-detail and wearing options are taken and not used
    public class LodSetting
    {
        public LodSetting(LodLevel lodLevel, float maxDistance, string materialType, string useTargetQuery, string keepSubsetBitMask) { }
    }

    public class LoadOptions
    {
        public LoadOptions(List<LodSetting> lodLevels = null, bool wearing = false) { }
    }

    public class AssetInfo
    {
        public List<Skeleton> skeletons = new List<Skeleton>();
    }

    public class Skeleton
    {
        private readonly Transform root;

        internal Skeleton(Transform root) { this.root = root; }

        // The bone of that name under the avatar; made (empty) if the avatar has none yet.
        public Transform GetBone(string name)
        {
            var bone = Find(root, name);
            if (bone != null) return bone;
            var go = new GameObject();
            go.name = name;
            go.transform.parent = root;
            go.transform.localPosition = Vector3.zero;
            return go.transform;
        }

        private static Transform Find(Transform t, string name)
        {
            for (var i = 0; i < t.childCount; i++)
            {
                var child = t.GetChild(i);
                if (child.gameObject.name == name) return child;
                var found = Find(child, name);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class LocalAssetLoader : MonoBehaviour
    {
        public Promise<AssetInfo> Load(UserModel userModel, LoadOptions options)
        {
            var avatar = new GameObject();
            avatar.name = "IMVUAvatar" + (userModel != null && userModel.info != null ? " " + userModel.info.username : "");
            avatar.transform.parent = transform;
            avatar.transform.localPosition = Vector3.zero;
            var info = new AssetInfo();
            info.skeletons.Add(new Skeleton(avatar.transform));
            Debug.Log("IMVU: avatar loaded (empty placeholder)");
            return Promise<AssetInfo>.Resolved(info);
        }
    }

    public static class TextureLoader
    {
        public static Promise<Texture2D> Load(Uri url)
        {
            Debug.Log("IMVU: texture " + url + " (blank)");
            return Promise<Texture2D>.Resolved(new Texture2D(64, 64));
        }
    }
}

namespace IMVUUnity
{
    internal static class NamespaceMarker { }
}

namespace IMVUServices.DTOs
{
    internal static class NamespaceMarker { }
}
