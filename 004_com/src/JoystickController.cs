/*
 * Turns a drag that starts on the left half of the screen into a virtual joystick: the base jumps
 * to the touch point, and the thumb follows the finger within a fixed radius. The controller
 * exposes a unit direction and a 0–1 force. Drag events are subscribed only while the component is
 * enabled. A drag start records the finger index, and only that finger's moves and end are then
 * handled. Moves wait for the base's fade-in tween to finish, and the fade-out tween at the end
 * clears that permission again.
 */
using UnityEngine;

public class JoystickController : MonoBehaviour, IInputController {
	public UISprite Thumb, Joystick;
    private UILabel _debugLabel;

	private Camera		_cam;
	private float		_limit;
	private int			_dragIndex;
    private bool        _allowProcessing;
    private bool        _inDrag;

    public bool Active {
        get;
        set;
    }

    public bool Freezed {
        get;
        set;
    }

    public float OutputForce {
        get;
        set;
    }

    public Vector3 OutputPosition {
        get;
        set;
    }

    public bool DebuggingEnabled;

#region /MonoBehaviour Methods
    void OnEnable()	{
		IT_Gesture.onDraggingStartE	+= OnDragStart;
		IT_Gesture.onDraggingE		+= OnDrag;
		IT_Gesture.onDraggingEndE	+= OnDragEnd;
	}
	void OnDisable() {
		IT_Gesture.onDraggingStartE	-= OnDragStart;
		IT_Gesture.onDraggingE		-= OnDrag;
		IT_Gesture.onDraggingEndE	-= OnDragEnd;
	}
    void Awake() {
        _cam = NGUITools.FindCameraForLayer(this.gameObject.layer);
        if (_cam == null) Debug.Log("Couldn't find UI camera");
        _debugLabel = this.GetComponentInChildren<UILabel>();
    }
    void Start() {
        if (Joystick != null)
            _limit = Joystick.width / 2.5f;
        // -1 marks that no finger owns the joystick.
        _dragIndex = -1;
        OutputForce = 0;
        OutputPosition = Vector3.zero;
    }
    void Reset() {
        OutputForce = 0;
        OutputPosition = Vector3.zero;

        _inDrag = false;
    }
    void OnTouch(Vector2 pos) {
        // While dragging, OnDrag drives the thumb, so a plain touch must not move it.
        if (_inDrag) return;
        Vector3 localPos = Vector3.ClampMagnitude(GetLocalPosition(pos), _limit);
        Thumb.transform.localPosition = localPos;

    }
	void OnDragStart (DragInfo info)	{

        if (Freezed)
            return;
        // only touches on the left half of the screen
        if (!TouchInAllowedArea(info.pos))    {
            return;
        }
        Active = true;

        _dragIndex = info.index;
		_inDrag = true;

		Joystick.transform.localPosition = GetLocalPosition(info.pos);
		Vector3 localPos = Vector3.ClampMagnitude(GetLocalPosition(info.pos), _limit);
		Thumb.transform.localPosition = localPos;
		OutputForce = Thumb.transform.localPosition.magnitude / _limit;
		// Normalizing a zero offset gives a zero vector, so a touch exactly on the centre reports
		// no direction.
		OutputPosition = Thumb.transform.localPosition.normalized;

        Go.to(Joystick, .1f, new GoTweenConfig().floatProp("alpha", 1f)).setOnCompleteHandler(t => {
            _allowProcessing = true;
        });
    }
	void OnDrag (DragInfo info)	{

        // Until the 0.1 second fade-in completes, moves are ignored and the thumb stays where the
        // drag started.
        if (!_allowProcessing) return;

		if (_dragIndex == info.index) {
			Vector3 localPos = Vector3.ClampMagnitude(GetLocalPosition(info.pos), _limit);
			Thumb.transform.localPosition = localPos;
			OutputForce = Thumb.transform.localPosition.magnitude / _limit;
			OutputPosition = Thumb.transform.localPosition.normalized;
		}
	}
	void OnDragEnd (DragInfo info)	{
        if (_dragIndex == info.index) {
            // Only the base's return to the origin and the processing flag wait for the fade-out;
            // force and direction are cleared at once by Reset below.
            Go.to(Joystick, .1f, new GoTweenConfig().floatProp("alpha", 0f)).setOnCompleteHandler(t => {
                Joystick.transform.localPosition = Vector2.zero;
                _allowProcessing = false;
            });
            _dragIndex = -1;
			_inDrag = false;
			Reset();
            Active = false;
        }
    }


    #endregion /MonoBehaviour Methods

    #region /Private Methods
    Vector3 GetLocalPosition(Vector2 pos)	{
		// Without a UI camera every position maps to the local origin.
		if (_cam == null) return Vector3.zero;
		Vector2 screenPos = pos;
		Vector3 worldPos = _cam.ScreenToWorldPoint(screenPos);
		Vector3 localPos = Thumb.transform.parent.worldToLocalMatrix.MultiplyPoint3x4(worldPos);
		// Dropping z keeps clamping and magnitude in the joystick's plane.
		localPos.z = 0;

		return localPos;
	}
    bool TouchInAllowedArea(Vector2 pos)   {
        // Screen x grows to the right, so only touches left of the middle pass.
        return ( pos.x < (Screen.width / 2f) );
    }
    bool HitTest(Vector2 pos, out RaycastHit hit) {
		Ray ray	= _cam.ScreenPointToRay(pos);
		return Physics.Raycast(ray, out hit, Mathf.Infinity);
	}
	void Update() {

        if(DebuggingEnabled)
        _debugLabel.text = OutputPosition + "\n" + OutputForce;
    }
	#endregion /Private Methods

}
