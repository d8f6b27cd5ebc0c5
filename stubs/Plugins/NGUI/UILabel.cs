// Stand-in for NGUI's UILabel: its text and look; its size follows the printed text
// (in units of the label's scale, wrapped at lineWidth pixels when multiLine).
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	public UIFont font;
	public Effect effectStyle = Effect.None;
	public int lineWidth;
	public bool multiLine = true;
	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			MarkAsChanged();
		}
	}

	public override Vector2 relativeSize
	{
		get
		{
			float size = font != null ? font.size : 1f;
			float hs = font != null ? font.horizontalSpacing : 0f;
			float vs = font != null ? font.verticalSpacing : 0f;
			float scale = transform.localScale.x;
			float limit = multiLine && lineWidth > 0 && scale > 0f ? lineWidth / scale : 0f;
			float w = 0f;
			int lines = 0;
			foreach (string line in NGUITools.StripSymbols(mText).Split('\n'))
			{
				// Width here is estimated per character, and wrapping splits evenly by width,
				// unlike NGUI, which measures glyphs and wraps at word breaks.
				float lw = UIFont.LineWidth(line, size, hs) / size;
				int n = limit > 0f ? Mathf.Max(1, Mathf.CeilToInt(lw / limit)) : 1;
				lines += n;
				w = Mathf.Max(w, n > 1 ? limit : lw);
			}
			return new Vector2(w, (lines * size + (lines - 1) * vs) / size);
		}
	}

	public override void MakePixelPerfect()
	{
		if (font != null)
		{
			transform.localScale = new Vector3(font.size, font.size, 1f);
		}
		base.MakePixelPerfect();
	}

	public override string ToString()
	{
		return "UILabel \"" + NGUITools.StripSymbols(mText).Replace("\n", "\\n") + "\"";
	}
}
