namespace MelbeRex
{
	// バフの出どころ
	public enum BUFFER_TYPE
	{
		/// <summary>
		/// NONE is 0, the default for an unset field.
		/// </summary>
		NONE = 0,
		BC_BUFFER = 1,		// BC(コンボスキル)のバフ。次のバトルへ引き継がれる
		SC_BUFFER = 2,		// SCで味方にかかるバフ
		SC_DEBUFFER = 3,	// SCで相手にかかるデバフ
	}
}
