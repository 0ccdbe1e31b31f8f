// Stand-in for UnityEngine's Mesh, MeshFilter, TrailRenderer and Gizmos: meshes keep their arrays and compute their bounds; nothing is drawn.
namespace UnityEngine
{
	/// <summary>
	/// Bounds change here only through RecalculateBounds, whereas Unity also recomputes them when
	/// triangles are assigned.
	/// </summary>
	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; }

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}

		public void RecalculateBounds()
		{
			if (vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Bounds lBounds = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 lVertex in vertices) lBounds.Encapsulate(lVertex);
			bounds = lBounds;
		}

	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawSphere(Vector3 aCenter, float aRadius) { }
		public static void DrawLine(Vector3 aFrom, Vector3 aTo) { }
	}
}
