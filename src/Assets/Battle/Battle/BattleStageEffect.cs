// ステージ効果 (クエストの敵データから。値は StageEffectValue の千分率)
public enum BATTLE_STAGE_EFFECT
{
	NONE = 0,
	ATK_UP_PER_TURN = 1,	// 偶数ターンごとに敵の攻撃力が上がる
	DEF_UP_PER_TURN = 2,	// 偶数ターンごとに敵の防御力が上がる
	HEAL_INVALID = 3,		// 回復できない
	DAMAGE_HEAL_RATE = 4,	// ダメージ・回復がすべて倍率 (VSは常にこれ)
	ONLY_WEAKPOINT = 5,		// 弱点属性以外の攻撃が倍率
	SC_INVALID = 6,			// SCの効果がない
}
