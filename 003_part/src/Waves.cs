/// <summary>
/// Displaces a mesh's vertex heights each frame with a sine wave plus Perlin noise. Awake caches
/// the mesh, the first Update snapshots its original vertices, and every frame rebuilds positions
/// from that snapshot and then recalculates normals.
/// </summary>
[System.Serializable]
public class Waves : UnityEngine.MonoBehaviour
{
    public float scale;
    public float speed;
    public float power;
    private UnityEngine.Mesh mesh;
    private UnityEngine.Vector3[] baseVertices;
    public Waves()
    {
        scale = 10f;
        speed = 1f;
        power = 0.3f;
    }
    public virtual void Awake()
    {
        mesh = ((UnityEngine.MeshFilter)this.GetComponent(typeof(UnityEngine.MeshFilter))).mesh;
    }
    public virtual void Update()
    {
        // The snapshot is taken once, so each frame offsets the original heights instead of
        // compounding earlier offsets.
        if (baseVertices == null)
            baseVertices = mesh.vertices;
        UnityEngine.Vector3[] vertices = new UnityEngine.Vector3[baseVertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            UnityEngine.Vector3 vertex = baseVertices[i];
            // Adding x, y and z to the phase shifts the wave for each vertex.
            vertex.y += UnityEngine.Mathf.Sin(UnityEngine.Time.time * speed + baseVertices[i].x + baseVertices[i].y + baseVertices[i].z) * scale;
            vertex.y += UnityEngine.Mathf.PerlinNoise(baseVertices[i].x, baseVertices[i].y + UnityEngine.Mathf.Sin(UnityEngine.Time.time * 0.1f)) * power;
            vertices[i] = vertex;
        }
        mesh.vertices = vertices;
        mesh.RecalculateNormals();
    }
}
