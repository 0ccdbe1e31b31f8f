// Stand-in for UnityEngine.Color and Gradient: RGBA values, named colours, Lerp, and gradients evaluated for real.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Color
	{
		public float r, g, b, a;
		public Color(float aR, float aG, float aB, float aA) { r = aR; g = aG; b = aB; a = aA; }
		public Color(float aR, float aG, float aB) : this(aR, aG, aB, 1f) { }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color blue { get { return new Color(0, 0, 1, 1); } }
		public static Color yellow { get { return new Color(1, 0.921568632f, 0.0156862754f, 1); } }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }
		public static Color Lerp(Color x, Color y, float t) { t = Mathf.Clamp01(t); return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t); }
		public static Color operator *(Color x, float d) { return new Color(x.r * d, x.g * d, x.b * d, x.a * d); }
		public static Color operator *(Color x, Color y) { return new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a); }
		public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
		/// <summary>
		/// Components are compared exactly here, whereas Unity's Color equality treats colours
		/// within a tiny distance of each other as equal.
		/// </summary>
		public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color c && c == this; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode() >> 1; }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}
}

namespace UnityEngine
{
	[System.Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color aColor, float aTime) { color = aColor; time = aTime; }
	}

	[System.Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;
		public GradientAlphaKey(float aAlpha, float aTime) { alpha = aAlpha; time = aTime; }
	}

	/// <summary>Colour and alpha keys blended linearly; before the first key and after the last the end values hold.</summary>
	[System.Serializable]
	public class Gradient
	{
		public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public void SetKeys(GradientColorKey[] aColorKeys, GradientAlphaKey[] aAlphaKeys) { colorKeys = aColorKeys; alphaKeys = aAlphaKeys; }

		public Color Evaluate(float aTime)
		{
			Color lColor = Blend(colorKeys.Length, i => colorKeys[i].time, i => colorKeys[i].color, aTime);
			lColor.a = Blend(alphaKeys.Length, i => alphaKeys[i].time, i => new Color(alphaKeys[i].alpha, 0f, 0f, 0f), aTime).r;
			return lColor;
		}

		private static Color Blend(int aCount, System.Func<int, float> aTime, System.Func<int, Color> aValue, float aAt)
		{
			if (aCount == 0) return Color.white;
			if (aAt <= aTime(0)) return aValue(0);
			for (int i = 1; i < aCount; i++)
			{
				if (aAt <= aTime(i)) return Color.Lerp(aValue(i - 1), aValue(i), (aAt - aTime(i - 1)) / (aTime(i) - aTime(i - 1)));
			}
			return aValue(aCount - 1);
		}
	}
}
