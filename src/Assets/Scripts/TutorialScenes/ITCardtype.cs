/*
 * Drives one tutorial stage through a chain of callbacks. Run loads the stage data with main-data
 * index 1, and LoadEndCallback starts the BGM and the opening animation. StartAnimeEndCallback
 * runs the battle. BattleEndCallback plays the clear animation and then queues mini-character
 * command 2, whose end invokes the callback given to Run.
 */
using UnityEngine;
using SollaVan.Playing;

namespace BraleTor.Tutorial {
	public class ITCardtype : QuestInstantTutorial {

		private System.Action _EndCallback = null;

		public ITCardtype()
			: base() {
		}

		public void Run(TutorialInstantMain tutorial,string loadDirName,System.Action callback) {
			// Stored first because it is read only at the very end of the chain, after command 2
			// has finished.
			_EndCallback = callback;
			StartCoroutine(
				InstantLoad(
					loadDirName,
					1,
					tutorial,
					new System.Action(LoadEndCallback)
				)
			);
		}

		private void LoadEndCallback() {
			AudioToolkitRequest.PlayBGM(_MainData.bgm,false);
			// オープニングアニメ
			StartCoroutine(_AnimeTutorial.PlayStartTutorial(
				(CharacterID)_MainData.player_chara_id,
				(CharacterID)_MainData.enemy_chara_id,
				_MainData.player_msg_start,
				_MainData.enemy_msg,				
				new System.Action(StartAnimeEndCallback),
				/*Round*/"1", /*TotalRound*/"1",
				/*Stage name*/_MainData.stage_name, /*is_special*/false,
				/*Street number*/"1", /*Area number*/"1"));
		}

		private void StartAnimeEndCallback() {
			StartCoroutine(InstantLoadBattleScene(new System.Action(BattleEndCallback)));
		}

		private void BattleEndCallback() {
			// クリア演出
			StartCoroutine(_AnimeTutorial.PlayOnlyClear(
				(CharacterID)_MainData.player_chara_id,
				new System.Action(() => {
					var cmd = _Loader.GetMiniCharaCommand(2);
					// When command 2 is null, nothing is queued and the stored callback is not
					// invoked.
					if(cmd != null) {
						_Tutorial.CommandAdd(cmd);
						_Tutorial.CommandEndCallback = new System.Action(() => {
							// 終了
							_EndCallback.Invoke();
						});
					}
				})
			));
		}
	}
}
