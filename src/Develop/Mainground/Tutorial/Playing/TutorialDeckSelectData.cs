/*
 * Three deck entries kept in parallel arrays; Set writes all four values at one index, which must
 * be 0 to 2.
 */
namespace SollaVan.Playing
{
	public class TutorialDeckSelectData
	{
		public int[] Hps;
		public int[] Attacks;
		public int[] Defences;
		public long[] CardIds;

		public TutorialDeckSelectData()
		{
			Hps = new int[3];
			Attacks = new int[3];
			Defences = new int[3];
			CardIds = new long[3];
		}

		public void Set(int index, int atk, int def, int hp, long cardId)
		{
			Attacks[index] = atk;
			Defences[index] = def;

			Hps[index] = hp;

			CardIds[index] = cardId;
		}
	}
}
