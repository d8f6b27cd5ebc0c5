// ファイターの役割 (table_master_character_type.csv の chara_type, メッセージ "CHARA_TYPE_" + 値)
// 値はクエスト条件 CLEAR_TYPE の説明 (アタック(1)、ディフェンス(3)、ヒール(2)、サポート(4)) による
public enum CharaType
{
	ATTACK = 1,
	Attack = ATTACK,
	HEAL = 2,
	DEFENSE = 3,
	SUPPORT = 4,
}
