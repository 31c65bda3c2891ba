// Stand-in for the Input.Touches gesture plug-in (IT_Gesture, DragInfo): the drag events exist for
// subscribers but are never raised, as there is no touch input.
using UnityEngine;

public class DragInfo
{
    public int index;
    public Vector2 pos;
}

public class IT_Gesture : MonoBehaviour
{
    public delegate void DraggingStartHandler(DragInfo dragInfo);
    public delegate void DraggingHandler(DragInfo dragInfo);
    public delegate void DraggingEndHandler(DragInfo dragInfo);

#pragma warning disable 67
    public static event DraggingStartHandler onDraggingStartE;
    public static event DraggingHandler onDraggingE;
    public static event DraggingEndHandler onDraggingEndE;
#pragma warning restore 67
}
