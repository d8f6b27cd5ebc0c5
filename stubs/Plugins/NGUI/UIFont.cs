// Stand-in for NGUI's UIFont (a bitmap font): its metrics and printed sizes. No glyph data here:
// a wide (non-ASCII) character takes the font size, an ASCII or half-width one half of it,
// and a control character nothing.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle
	{
		None,
		Uncolored,
		Colored,
	}

	public int size = 16;
	public int horizontalSpacing;
	public int verticalSpacing;

	// Printed size in pixels.
	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		if (encoding)
		{
			text = NGUITools.StripSymbols(text);
		}
		string[] lines = text.Split('\n');
		float w = 0f;
		foreach (string line in lines)
		{
			w = Mathf.Max(w, LineWidth(line, size, horizontalSpacing));
		}
		return new Vector2(w, text.Length == 0 ? 0f : lines.Length * size + (lines.Length - 1) * verticalSpacing);
	}

	internal static float LineWidth(string line, float size, float spacing)
	{
		float w = 0f;
		foreach (char c in line)
		{
			if (!char.IsControl(c))
			{
				w += (c < 0x80 || (c >= '\uFF61' && c <= '\uFF9F') ? size * 0.5f : size) + spacing;
			}
		}
		return w;
	}
}
