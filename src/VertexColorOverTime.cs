/*
 * After delay seconds from enable, sets the alpha of every mesh vertex each frame to the
 * gradient's alpha sampled over life seconds.
 */
using UnityEngine;

public class VertexColorOverTime : MonoBehaviour
{
    public float delay;
    public float life = 1;
    public Gradient colorOverLife;

    float spawnTime;
    // Use this for initialization
    void OnEnable()
    {
        spawnTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time - spawnTime > delay)
        {
            Mesh mesh = GetComponent<MeshFilter>().mesh;
            Vector3[] vertices = mesh.vertices;
            Color[] colors = new Color[vertices.Length];
            Color c = colorOverLife.Evaluate((Time.time - delay - spawnTime) / life);
            for (int i = 0; i < vertices.Length; i++)
            {
                // Keeps each vertex's RGB, so mesh.colors needs one entry per vertex or indexing
                // fails.
                colors[i] = new Vector4(mesh.colors[i].r, mesh.colors[i].g, mesh.colors[i].b, c.a);
            }
            // The colors must be assigned back for the mesh to change.
            mesh.colors = colors;
        }
    }
}
