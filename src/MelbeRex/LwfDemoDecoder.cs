/*
 * FrameCount and Decode share the three spacing constants, so for any positive hit count every
 * frame Decode fills lies inside the length FrameCount reports.
 */
using System.Collections.Generic;

namespace DecodeUtil
{
	// デモ LWF の中身をキャラクター表 (BattleData_Character) のヒット数から起こす:
	// 前後に間を置いて、ヒット数だけの "hit" fscommand を等間隔のコマに並べる
	public static class LwfDemoDecoder
	{
		private const int LEAD_FRAMES = 10;
		private const int FRAMES_PER_HIT = 6;
		private const int TAIL_FRAMES = 10;

		public static int FrameCount(int hit)
		{
			return LEAD_FRAMES + hit * FRAMES_PER_HIT + TAIL_FRAMES;
		}

		public static void Decode(LWF.Data data, int hit)
		{
			if (data.fsCommands.Count != 0)
			{
				return;		// 読み込み済み
			}
			for (int i = 0; i < hit; i++)
			{
				// Example: hit 2 gives FrameCount 32 and "hit" commands on frames 11 and 17.
				data.fsCommands[LEAD_FRAMES + i * FRAMES_PER_HIT + 1] = new List<string>() { "hit" };
			}
		}
	}
}
