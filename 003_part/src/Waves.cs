[System.Serializable]
public class Waves : UnityEngine.MonoBehaviour
{
    public float scale;
    public float speed;
    public float power;
    private UnityEngine.Mesh mesh;
    private UnityEngine.Vector3[] height;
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
        if (height == null)
            height = mesh.vertices;
        UnityEngine.Vector3[] vec3Array = new UnityEngine.Vector3[height.Length];
        for (int i = 0; i < vec3Array.Length; i++)
        {
            UnityEngine.Vector3 temp = height[i];
            temp.y += UnityEngine.Mathf.Sin(UnityEngine.Time.time * speed + height[i].x + height[i].y + height[i].z) * scale;
            temp.y += UnityEngine.Mathf.PerlinNoise(height[i].x, height[i].y + UnityEngine.Mathf.Sin(UnityEngine.Time.time * 0.1f)) * power;
            vec3Array[i] = temp;
        }
        mesh.vertices = vec3Array;
        mesh.RecalculateNormals();
    }
}
