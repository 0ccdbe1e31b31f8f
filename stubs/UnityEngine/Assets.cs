// Stand-in for UnityEngine's asset types: ScriptableObject, Texture, Texture2D and TextAsset keep their values only.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type aType)
		{
			ScriptableObject lObject = (ScriptableObject)Activator.CreateInstance(aType, true);
			lObject.name = aType.Name;
			return lObject;
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int aWidth, int aHeight) { width = aWidth; height = aHeight; }
	}

	public class TextAsset : Object
	{
		/// <summary>
		/// Settable here; in Unity, TextAsset.text is read-only.
		/// </summary>
		public string text { get; set; } = "";
	}
}
