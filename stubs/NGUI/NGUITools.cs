// Stand-in for NGUI's NGUITools helpers (AddChild, Destroy, DestroyChildren, FindCameraForLayer) and the
// row/column layout that UIGrid and UITable share.
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(this GameObject parent, GameObject prefab)
    {
        GameObject go;
        if (prefab != null) go = Object.Instantiate(prefab, parent != null ? parent.transform : null);
        else
        {
            go = new GameObject();
            if (parent != null) go.transform.parent = parent.transform;
        }
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        if (parent != null) go.layer = parent.layer;
        return go;
    }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        var go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static void DestroyChildren(this Transform t)
    {
        for (var i = t.childCount - 1; i >= 0; i--) Destroy(t.GetChild(i).gameObject);
    }

    /// <summary>
    /// Matches a camera by its own object's layer, not by whether its culling mask covers the layer
    /// as NGUI does, and falls back to the main or first camera where NGUI gives null.
    /// </summary>
    public static Camera FindCameraForLayer(int layer)
    {
        var cameras = Camera.allCameras;
        foreach (var cam in cameras)
            if (cam.gameObject.layer == layer) return cam;
        if (Camera.main != null) return Camera.main;
        return cameras.Length > 0 ? cameras[0] : null;
    }

    internal static void LayOut(Transform parent, float stepX, float stepY)
    {
        var n = 0;
        for (var i = 0; i < parent.childCount; i++)
        {
            var child = parent.GetChild(i);
            if (child == null || !child.gameObject.activeSelf) continue;
            child.localPosition = new Vector3(stepX * n, stepY * n, child.localPosition.z);
            n++;
        }
    }
}
