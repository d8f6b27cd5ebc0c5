/*
 * Unity component whose Awake does nothing.
 */
namespace MelbeRex
{
	public class BattleTextureStocker : UnityEngine.MonoBehaviour
	{
		public void Awake()
		{
		}
	}
}
