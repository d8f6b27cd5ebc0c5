/*
 * Holds one character's battle position, stats and card as public fields. The constructor resets
 * each field to zero, None, ATTACK or null, so an unfilled instance reads as empty.
 */
namespace Sollavo.Lib.Battle {
	public class BattleCharacterInfo {
		// 列番号 1:前衛 2:後衛
		public int RowPos;

		// 編成情報
		public CharacterID CharacterId;
		public CharacterType CharacterType;
		public CharaType CharaType;
		public int HP;
		public int ATK;
		public int DEF;
		public int CRT;
		public CardType CardType;
		public CardInfo MainCard;

		// コンストラクタ
		public BattleCharacterInfo(){
			RowPos = 0;
			CharacterId = CharacterID.None;
			CharacterType = CharacterType.None;
			CharaType = CharaType.ATTACK;
			HP = 0;
			ATK = 0;
			DEF = 0;
			CRT = 0;
			CardType = CardType.None;
			MainCard = null;
		}

	}
}
