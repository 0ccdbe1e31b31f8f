// Stand-in for UnityEngine.Camera: values only, no rendering. main is the enabled camera tagged MainCamera.
namespace UnityEngine
{
	[System.Flags]
	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

	public sealed class Camera : Behaviour
	{
		public DepthTextureMode depthTextureMode { get; set; }
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		/// <summary>
		/// The setter ignores its value, unlike Unity, where it changes the camera's viewport.
		/// </summary>
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } set { } }

		public static Camera main
		{
			get
			{
				foreach (GameObject lGo in Engine.AllObjects())
				{
					if (lGo.tag != "MainCamera" || !lGo.activeInHierarchy) continue;
					Camera lCamera = lGo.GetComponent<Camera>();
					if (lCamera != null && lCamera.enabled) return lCamera;
				}
				return null;
			}
		}
	}

	[System.Serializable]
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float aX, float aY, float aWidth, float aHeight) { x = aX; y = aY; width = aWidth; height = aHeight; }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }
		public bool Contains(Vector2 aPoint) { return aPoint.x >= x && aPoint.x < xMax && aPoint.y >= y && aPoint.y < yMax; }
		public bool Contains(Vector3 aPoint) { return Contains((Vector2)aPoint); }
	}
}
