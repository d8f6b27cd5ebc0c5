// Stand-in for Unity's immediate-mode GUI: nothing is drawn here; what each call would show is kept by its rect
// (label text, or the texture's name) so a host can print it.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static readonly Dictionary<Rect, string> Shown = new Dictionary<Rect, string>();

		public static void Label(Rect position, string text)
		{
			Shown[position] = text;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Shown[position] = "[texture " + (image == null ? "null" : image.name) + "]";
		}
	}
}
