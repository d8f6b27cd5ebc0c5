/*
 * Builds one fighter's stats in one of three ways. The first adds a lab upgrade (the one passed
 * in, or the player's own total) to the character-type master. The second is a versus opponent
 * record that is itself passed as the upgrade. The third is a tag-battle record copied field by
 * field, with only the name taken from the master. Combo skills come from master skill IDs paired
 * with upgrade levels, or from the tag-battle combo list in order, and stay null where absent.
 * AddHp, AddAtk and AddDef then adjust the stats in place.
 */
using Sollavo.Lib.Web.Api.BattleRoad;

// ファイター(デッキの各列のキャラクター)の情報
// ファイタータイプのマスタ (table_master_character_type.csv) の基本値に、ラボ (BattleRoad) の強化を足したもの
public class CharacterInfo
{
	public int characterType;		// ファイタータイプ (CharacterType)
	public string name;
	public int cardType;			// 属性 (CardType)
	public int charaType;			// 役割 (CharaType)
	public int hp;
	public int atk;
	public int def;
	public int cri;					// 会心値 (1/1000)
	public int guageSpeed;			// ゲージが溜まるまでの時間
	public int guageSpeed_d;
	public int artsAdd;				// 付けられるサポートカードの数
	public ComboSkillInfo ComboSkill_1;
	public ComboSkillInfo ComboSkill_2;
	public ComboSkillInfo ComboSkill_3;

	public CharacterInfo()
	{
		name = string.Empty;
	}

	// upgrade: ラボの強化 (null は自分のラボの強化)
	public CharacterInfo(int character_type, CharacterUpgrade upgrade = null) : this()
	{
		characterType = character_type;
		MasterDB.CardCharacterName master = MasterDB.GetCharacterTypeById(character_type);
		// With no master row, only characterType is set: the name is empty, the stats are 0, the
		// combo skills are null, and no upgrade is looked up.
		if (master == null)
		{
			return;
		}
		// For example, base_hp 1000 with HpBonus 150 gives hp 1150. Atk, def and cri add their
		// bonuses the same way, while the gauge speeds come from the master alone.
		upgrade = upgrade ?? BattleRoad.GetTotalUpgradeByCharacterType(character_type);
		name = master.character_name;
		cardType = master.card_type;
		charaType = master.chara_type;
		hp = master.base_hp + upgrade.HpBonus;
		atk = master.base_atk + upgrade.AtkBonus;
		def = master.base_def + upgrade.DefBonus;
		cri = master.base_critical + upgrade.CriBonus;
		guageSpeed = master.guage_speed;
		guageSpeed_d = master.guage_speed_d;
		artsAdd = upgrade.ArtsAdd;
		ComboSkill_1 = MakeComboSkill(master.cs_id_1, upgrade.CsLevel1);
		ComboSkill_2 = MakeComboSkill(master.cs_id_2, upgrade.CsLevel2);
		ComboSkill_3 = MakeComboSkill(master.cs_id_3, upgrade.CsLevel3);
	}

	// VS の対戦相手のファイター (相手のラボの強化)
	public CharacterInfo(ResVersusList.VersusCharacterInfo info) : this(info.character_type, info)
	{
	}

	// タッグバトルの相手から受け取ったファイター
	public CharacterInfo(PelveTor.Data.TagBattleCharacterInfo info) : this()
	{
		characterType = info.CharacterType;
		cardType = info.CardType;
		charaType = info.CharaType;
		hp = info.Hp;
		atk = info.Atk;
		def = info.Def;
		cri = info.Cri;
		guageSpeed = info.GuageSpeed;
		guageSpeed_d = info.GuageSpeedD;
		artsAdd = info.ArtsAdd;
		MasterDB.CardCharacterName master = MasterDB.GetCharacterTypeById(characterType);
		if (master != null)
		{
			name = master.character_name;
		}
		// Combo entries beyond the third are ignored, and fewer than three leave the later slots
		// null.
		if (info.ComboInfos.Count > 0) ComboSkill_1 = new ComboSkillInfo(info.ComboInfos[0].CsId, info.ComboInfos[0].CsLv);
		if (info.ComboInfos.Count > 1) ComboSkill_2 = new ComboSkillInfo(info.ComboInfos[1].CsId, info.ComboInfos[1].CsLv);
		if (info.ComboInfos.Count > 2) ComboSkill_3 = new ComboSkillInfo(info.ComboInfos[2].CsId, info.ComboInfos[2].CsLv);
	}

	// ラボで覚えていない(レベル0の)スキルは無し
	private static ComboSkillInfo MakeComboSkill(int cs_id, int level)
	{
		// A zero or negative ID or level gives null rather than a ComboSkillInfo.
		if (cs_id <= 0 || level <= 0)
		{
			return null;
		}
		return new ComboSkillInfo(cs_id, level);
	}

	public void AddHp(int value)
	{
		hp += value;
	}

	public void AddAtk(int value)
	{
		atk += value;
	}

	public void AddDef(int value)
	{
		def += value;
	}
}
