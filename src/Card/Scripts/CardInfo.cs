// カード1枚の情報 (マスタの値とユーザーカードのレベル・ランクから作る。MasterDBUtil.MakeCardInfo 参照)
public class CardInfo
{
	public long cardID;					// カードID
	public string name;					// カード名
	public int cardMode;				// カードの種類 (1: 通常カード)
	public int cardNo;					// キャラ・レアリティ内の絵柄番号
	public CharacterID characterID;		// キャラクターID
	public CardRarity rarity;			// レアリティ
	public CardType type;				// 属性
	public int level;					// レベル
	public int cardMaxLevel;			// 最大レベル (ランクで増える)
	public int rank;					// ランク (1～)
	public int hp;
	public int atk;
	public int def;
	public bool kira;					// キラカード
	public bool isCopy;					// コピーカード
	public bool isMyCard;				// 自分のカード
	public SuperComboInfo superCombo;	// スーパーコンボ (無ければnull)
}
