// Stand-in for the Input.Touches gesture plug-in (IT_Gesture, DragInfo): the drag events exist for
// subscribers but are never raised, as there is no touch input.
using System;
using UnityEngine;

public class DragInfo
{
    public int index;
    public Vector2 pos;
}

public class IT_Gesture : MonoBehaviour
{
#pragma warning disable 67
    public static event Action<DragInfo> onDraggingStartE;
    public static event Action<DragInfo> onDraggingE;
    public static event Action<DragInfo> onDraggingEndE;
#pragma warning restore 67
}
