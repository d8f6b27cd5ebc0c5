/*
 * Demo labels run 0 to 12, and MAX, 13, equals their count; the two trailing members reuse earlier
 * values.
 */
namespace MelbeRex
{
    public enum DEMO_LABEL
    {
        BASE_ATTACK_1 = 0,
        BASE_ATTACK_2 = 1,
        SP_ATTACK_1 = 2,
        SP_ATTACK_2 = 3,
        SP_ATTACK_3 = 4,
        SP_ATTACK_4 = 5,
        SP_ATTACK_5 = 6,
        SP_ATTACK_6 = 7,
        SKILL_1 = 8,
        SKILL_2 = 9,
        SKILL_3 = 10,
        STUN = 11,
        KO = 12,
        MAX = 13,
        /// <summary>
        /// SC_DEFINE_1 equals SKILL_1 (8) and SC_ENEMY_1 equals SP_ATTACK_1 (2), so they compare
        /// equal, and ToString may return either name.
        /// </summary>
        SC_DEFINE_1 = SKILL_1,
        SC_ENEMY_1 = SP_ATTACK_1,
    }
}
