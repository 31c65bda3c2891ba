/*
 * Each frame, reads the Horizontal and Vertical input axes into a direction vector and a force,
 * and skips this while Freezed is set.
 */
using UnityEngine;

public class KeyboardController : MonoBehaviour, IInputController
{
    public bool EnableDebug = false;

    public KeyboardController()
    {
    }

    public bool Active { get; set; }

    public bool Freezed { get; set; }

    public float OutputForce { get; set; }

    public Vector3 OutputPosition { get; set; }

    private void Start()
    {
        this.OutputForce = 0;
        this.OutputPosition = Vector3.zero;
    }

    private void Update()
    {
        // While frozen, the last outputs stay as they were; they are not zeroed.
        if (this.Freezed)
        {
            return;
        }

        float x = Input.GetAxis("Horizontal");
        float y = Input.GetAxis("Vertical");
        this.OutputPosition = new Vector3(x, y, 0);
        // The force is the larger absolute axis, not the vector length. For example, (0.7, 0.7)
        // gives 0.7 rather than about 0.99, which keeps the force within 0 to 1.
        this.OutputForce = Mathf.Max(Mathf.Abs(x), Mathf.Abs(y));

        if (this.EnableDebug)
        {
            Debug.Log(this.OutputPosition.ToString());
        }
    }

    /// <summary>
    /// Unity calls Reset in the editor; it clears the outputs the same way Start does.
    /// </summary>
    private void Reset()
    {
        this.OutputForce = 0;
        this.OutputPosition = Vector3.zero;
    }
}
