// Stand-in for NGUI's UIDrawCall: only its clipping modes, which panels use.
public static class UIDrawCall
{
	public enum Clipping
	{
		None,
		HardClip,
		AlphaClip,
		SoftClip,
	}
}
