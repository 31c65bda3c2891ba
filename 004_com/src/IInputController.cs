using UnityEngine;

/// <summary>
/// Player input source (joystick or keyboard) read by PlayerController every frame.
/// </summary>
public interface IInputController
{
    bool Freezed { get; set; }

    float OutputForce { get; }

    Vector3 OutputPosition { get; }
}
