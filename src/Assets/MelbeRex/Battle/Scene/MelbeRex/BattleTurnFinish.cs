/*
 * Plays end-of-turn demo animations one after another for an attacker and a target; the
 * constructor queues only KO. Each Update call checks the running demo player and destroys it once
 * it stops playing. It then creates the next queued label from the demo prefab under the parent,
 * flipped when the attacker is user 1. IsEnd becomes true on the call that finds no player running
 * and an empty queue.
 */
using System.Collections.Generic;
namespace MelbeRex
{
	public class BattleTurnFinish
	{
		private UnityEngine.GameObject _PrefabLwfDemoPlayer;

		private UnityEngine.GameObject _PrefabLwfNormalPlayer;

		private UnityEngine.GameObject _Parent;

		private CharacterID _AttackCharacterID;

		private CharacterID _DamageCharacterID;

		private int _AttackUserIndex;

		private BattleLwfDemoPlayer _LwfDemoPlayer;

		private BattleLwfNormalPlayer _LwfNormalPlayer;

		private List<DEMO_LABEL> _DemoLabelList;

		private bool _IsEnd;

		public bool IsEnd => _IsEnd;

		public BattleTurnFinish(UnityEngine.GameObject prefab_lwf_demo_player, UnityEngine.GameObject prefab_lwf_normal_player, UnityEngine.GameObject parent, CharacterID attack_character_id, CharacterID damage_character_id, int attack_user_index)
		{
			_PrefabLwfDemoPlayer = prefab_lwf_demo_player;
			_PrefabLwfNormalPlayer = prefab_lwf_normal_player;
			_Parent = parent;
			_AttackCharacterID = attack_character_id;
			_DamageCharacterID = damage_character_id;
			_AttackUserIndex = attack_user_index;
			_DemoLabelList = new List<DEMO_LABEL>();
			_DemoLabelList.Add(DEMO_LABEL.KO);
		}

		public void Update()
		{
			if (!_IsEnd)
			{
				if (_LwfDemoPlayer != null && !_LwfDemoPlayer.IsPlaying)
				{
					_LwfDemoPlayer.Destroy();
					_LwfDemoPlayer = null;
				}
				if (_LwfDemoPlayer == null)
				{
					if (_DemoLabelList.Count == 0)
					{
						_IsEnd = true;
						return;
					}
					// Each label gets its own instance, and the label is removed right after Play
					// so it runs only once.
					UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate(_PrefabLwfDemoPlayer) as UnityEngine.GameObject;
					gameObject.transform.parent = _Parent.transform;
					_LwfDemoPlayer = gameObject.GetComponent<BattleLwfDemoPlayer>();
					if (_AttackUserIndex == 1)
					{
						_LwfDemoPlayer.Flip = true;
					}
					_LwfDemoPlayer.Play(_AttackCharacterID, _DamageCharacterID, _DemoLabelList[0], null);
					_DemoLabelList.RemoveAt(0);
				}
			}
		}

		public void Destroy()
		{
		}
	}
}
