/*
 * Fades one material slot's tint colour, main colour or both through Gradient over time scaled by
 * TimeMultiplier. Start first sets the chosen colours to transparent black. With Loop the time
 * wraps each cycle, and ResetTimeOnActivate restarts the fade every time the object is enabled.
 */
using UnityEngine;

public class MaterialGradientAdvanced : MonoBehaviour
{
    public Gradient Gradient;
    float _time;
    public float TimeMultiplier = 1;

    public int TargetMaterialSlot;

    public bool TintColor = true;

    public bool MainColor;

    public bool Loop;

    Renderer _renderer;

    public bool ResetTimeOnActivate;

    void Start()
    {
        _renderer = GetComponent<Renderer>();

        if (TintColor)
            _renderer.materials[TargetMaterialSlot].SetColor("_TintColor", new Color(0, 0, 0, 0));
        if (MainColor)
            _renderer.materials[TargetMaterialSlot].SetColor("_Color", new Color(0, 0, 0, 0));
    }
    void OnEnable()
    {
        if (ResetTimeOnActivate)
            _time = 0;
    }
    Color _curColor;
    void Update()
    {
        _time += Time.deltaTime*TimeMultiplier;

        _curColor = Gradient.Evaluate(_time);

        if (TintColor)
            _renderer.materials[TargetMaterialSlot].SetColor("_TintColor", _curColor);
        if (MainColor)
            _renderer.materials[TargetMaterialSlot].SetColor("_Color", _curColor);
        // Subtracting 1 keeps the overshoot, so 1.02 becomes 0.02 and the cycle does not drift.
        // Without Loop the time keeps growing.
        if (Loop && _time >= 1) _time -= 1;
    }
}
