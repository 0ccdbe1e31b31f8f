// Stand-in for UnityEngine's rendering types: Shader, Material, Renderer and MeshRenderer keep their values only; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Unity returns null for a shader name it cannot find; this stub makes a new Shader for
		/// any name, so a lookup never fails.
		/// </summary>
		public static Shader Find(string aName) { return new Shader { name = aName }; }
	}

	public class Material : Object
	{
		private readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

		public Shader shader { get; set; }
		public Material(Shader aShader) { shader = aShader; name = aShader == null ? "" : aShader.name; }
		public Material(Material aSource) { shader = aSource.shader; name = aSource.name; m_Properties = new Dictionary<string, object>(aSource.m_Properties); }
		public Material() : this(Shader.Find("Diffuse")) { }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		private T Get<T>(string aName, T aDefault) { object lValue; return m_Properties.TryGetValue(aName, out lValue) && lValue is T lTyped ? lTyped : aDefault; }
		public Color GetColor(string aName) { return Get(aName, Color.white); }
		public void SetColor(string aName, Color aColor) { m_Properties[aName] = aColor; }
		public float GetFloat(string aName) { return Get(aName, 0f); }
		public void SetFloat(string aName, float aValue) { m_Properties[aName] = aValue; }
		public Texture GetTexture(string aName) { return Get<Texture>(aName, null); }
		public void SetTexture(string aName, Texture aTexture) { m_Properties[aName] = aTexture; }
	}

	public class Renderer : Component
	{
		private Material[] m_Materials = new Material[0];
		private bool m_Instanced;

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		/// <summary>
		/// Unity's renderer bounds enclose the drawn mesh; here they are a box of the lossy scale
		/// around the position, as if every mesh were a unit cube.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { m_Materials = new[] { value }; m_Instanced = false; }
		}

		public Material[] sharedMaterials { get { return m_Materials; } set { m_Materials = value; m_Instanced = false; } }

		/// <summary>As in Unity, the first access gives this renderer its own copies of the materials.</summary>
		public Material[] materials
		{
			get
			{
				if (!m_Instanced)
				{
					for (int i = 0; i < m_Materials.Length; i++) if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]);
					m_Instanced = true;
				}
				return m_Materials;
			}
			set { m_Materials = value; m_Instanced = true; }
		}

		public Material material
		{
			get
			{
				if (m_Materials.Length == 0) { m_Materials = new[] { new Material() }; m_Instanced = true; }
				return materials[0];
			}
			set { m_Materials = new[] { value }; m_Instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }
}
