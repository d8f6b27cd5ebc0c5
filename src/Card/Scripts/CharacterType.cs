// ファイタータイプ (table_master_character_type.csv の character_type)
// 名前はスプライト名・アトラスパスに使われる ("labo_icon_" + 名前 など)
public enum CharacterType
{
	None = 0,
	/// <summary>
	/// NULL shares the value 0 with None, so both names denote the same value.
	/// </summary>
	NULL = 0,
	SF4_RYU = 1,
	SF4_KEN = 2,
	SF4_CNL = 3,
	SF4_HND = 4,
	SF4_BLK = 5,
	SF4_ZGF = 6,
	SF4_GUL = 7,
	SF4_DSM = 8,
	SF4_BSN = 9,
	SF4_BLR = 10,
	SF4_SGT = 11,
	SF4_VEG = 12,
	SF4_AGL = 13,
	SF4_CMY = 14,
	SF4_SKR = 15,
	SF4_ROS = 16,
	SF4_DAN = 17,
	SF4_MKT = 18,
	SF4_IBK = 19,
	SF4_JRI = 20,
}
