// Stand-in for UnityEngine.GUI: nothing is drawn; a button is pressed in the frame after the Host or a test presses its label.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		private static readonly HashSet<string> s_Pending = new HashSet<string>();
		private static readonly HashSet<string> s_Pressed = new HashSet<string>();

		/// <summary>Stand-in entry: presses the button with this label in the next frame.</summary>
		public static void Press(string aLabel) { s_Pending.Add(aLabel); }

		internal static void BeginFrame()
		{
			s_Pressed.Clear();
			s_Pressed.UnionWith(s_Pending);
			s_Pending.Clear();
		}

		public static bool Button(Rect aPosition, string aText) { return s_Pressed.Contains(aText); }
	}
}
