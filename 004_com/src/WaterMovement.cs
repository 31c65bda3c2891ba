/*
 * Scrolls the material's texture offset over time and reapplies colour, alpha and tiling every
 * frame, so inspector edits show at once.
 */
using UnityEngine;

public class WaterMovement : MonoBehaviour
{
    private Material _material;

    public float SpeedX = 1f;
    public float SpeedY = 1f;
    public float Alpha = 0.5f;
    public float WaveScale = 1f;
    public Color MainColor = Color.white;

    private void Awake()
    {
        // Renderer.material returns an instance for this renderer, so the scrolling does not
        // change other objects.
        _material = gameObject.GetComponent<Renderer>().material;
        _material.color = MainColor;
    }

    private void Update()
    {
        float t = Time.time;
        // The offset grows by 0.3 per second per unit of speed, so at SpeedX 1 it is 3 after 10
        // seconds.
        float offsetX = t * SpeedX * 0.3f;
        float offsetY = t * SpeedY * 0.3f;

        MainColor.a = Alpha;

        _material.mainTextureOffset = new Vector2(offsetX, offsetY);
        _material.color = MainColor;
        _material.mainTextureScale = new Vector2(WaveScale, WaveScale);
    }
}
