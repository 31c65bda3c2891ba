/*
 * Cuts a circular region out of a texture: pixels within radius r of (cx, cy) are copied into a
 * new 2r-by-2r texture, and everything outside the circle is made transparent.
 */
using UnityEngine;

namespace com.cyvonex.Client.Utilities.Imaging
{
    public class TextureManager
    {
        public static Texture2D MakeRounded(float r, float cx, float cy, Texture2D sourceTex)
        {
            Color[] cls = sourceTex.GetPixels(0, 0, sourceTex.width, sourceTex.height);
            // With r = 50 and cx = 60 the new texture is 100 by 100, x runs from 10 to 109, and
            // source pixel (60, y) lands at column 50.
            Texture2D tex = new Texture2D((int)(2 * r), (int)(2 * r));
            for (int x = (int)(cx - r); x < cx + r; x++)
            {
                for (int y = (int)(cy - r); y < cy + r; y++)
                {
                    float dx = x - cx;
                    float dy = y - cy;
                    float dist = Mathf.Sqrt(dx * dx + dy * dy);
                    if (dist <= r)
                        tex.SetPixel(x - (int)(cx - r), y - (int)(cy - r), sourceTex.GetPixel(x, y));
                    else
                        tex.SetPixel(x - (int)(cx - r), y - (int)(cy - r), Color.clear);
                }
            }
            // Apply uploads the SetPixel changes; without it, the texture the GPU uses would not
            // show them.
            tex.Apply();
            return tex;
        }
    }
}
