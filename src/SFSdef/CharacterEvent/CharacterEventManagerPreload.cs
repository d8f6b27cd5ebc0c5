/*
 * Prepares the shared character event loader before playback. On the first step of READY_START it
 * initializes the loader. In READY_WAIT it halts until the loader is initialized and idle, starts
 * one texture load and halts again, and returns FORWARD once that load has finished.
 */
using UnityEngine;

namespace SfsCharacterEvent
{
	public class CharacterEventManagerPreload : MonoBehaviour
	{
		#region ローカル変数

		// このクラスのデータ
		private CharacterEventInfo _Info;

		// フラグ
		private bool _FlagLoadTexture = false;

		#endregion

		#region Unity Systems

		private void Update()
		{
		}

		#endregion

		#region 公開メソッド

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="info"></param>
		public void Initialize(CharacterEventInfo info)
		{
			this._Info = info;
		}

		/// <summary>
		/// 終了
		/// </summary>
		public void Terminate()
		{
		}

		/// <summary>
		/// フェーズごとの処理
		/// </summary>
		/// <param name="phase"></param>
		public CharacterEventPhaseSignal PhaseProcess(CharacterEventPhaseManager phase)
		{
			// フェーズ毎の処理
			switch (phase.Phase)
			{
				// 事前準備
				case CharacterEventPhase.READY_START:
					if (phase.Count == 0)
					{
						CharacterEventLoader.Initialize();
					}
					break;

				// 事前準備待ち
				case CharacterEventPhase.READY_WAIT:
					if (!(CharacterEventLoader.IsInitialized) || CharacterEventLoader.IsLoading )
					{
						return CharacterEventPhaseSignal.HALT;
					}
					// _FlagLoadTexture is never reset in this class, so a reused instance starts
					// no texture load on later runs.
					if (!_FlagLoadTexture)
					{
						_StartLoadTexture();
						_FlagLoadTexture = true;
						return CharacterEventPhaseSignal.HALT;
					}
					break;
			}

			return CharacterEventPhaseSignal.FORWARD;
		}

		#endregion

		#region 内部メソッド

		private void _StartLoadTexture()		
		{
			DebugTool.Log(string.Format("Start Load Texture"));
			CharacterEventLoader.LoadTexture();			
		}

		#endregion
	}
}
