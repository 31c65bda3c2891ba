/*
 * Each frame advances a time value scaled by TimeMultiplier, samples Gradient at it and writes
 * that colour to the material's "_TintColor"; Reset restarts from the gradient's start.
 */
using UnityEngine;

public class MaterialGradient : MonoBehaviour
{
    public Gradient Gradient;
    float _time;
    public float TimeMultiplier = 1;

    Renderer _renderer;
    void Start()
    {
        _renderer = GetComponent<Renderer>();
    }
    Color _curColor;
    void Update()
    {
        _time += Time.deltaTime * TimeMultiplier;

        _curColor = Gradient.Evaluate(_time);

        _renderer.material.SetColor("_TintColor", _curColor);
    }

    public void Reset()
    {
        _time = 0;
    }
}
