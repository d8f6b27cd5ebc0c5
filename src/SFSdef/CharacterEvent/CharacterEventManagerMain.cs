/*
 * Plays queued character event requests on a HUD, one phase step at a time. A
 * CharacterEventPhaseManager calls PhaseProcess, which returns FORWARD when the step is done, HALT
 * while it must wait, and SKIP when the message HUD reports a skip. The HUD is built in MAIN_SETUP
 * and destroyed in MAIN_TO_END. Between those, requests are taken oldest first from the shared
 * CharacterEventInfoInternal.Requests list, their character textures are loaded if not yet loaded,
 * and each is played on the left or right slot until all HUD parts are idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SfsCharacterEvent
{
	/// <summary>
	/// Shared constants. INVALID_CHARACTER_ID marks a request that shows no character and is
	/// compared after casting to CharacterID.
	/// </summary>
	public static class CharacterEventDefine
	{
		// キャラクター定義
		public static readonly int INVALID_CHARACTER_ID = -1;

		// テクスチャ定義
		public static readonly string MASK_TEXTURE_TAG = "_Mask";
		public static readonly string MASK_TEXTURE_PROPERTY = "_MaskTex";
	}

	public class CharacterEventManagerMain : MonoBehaviour
	{
		#region インスペクタ設定用

		/// <summary>
		/// Cloned under this object in MAIN_SETUP. Its root must carry CharacterEventHudCharacter
		/// components identified L and R and a CharacterEventHudMessage, since setup calls all
		/// three.
		/// </summary>
		public GameObject PrefabCharacterEventHud;

		#endregion

		#region ローカル変数

		// 初期化済みフラグ
		private bool _IsSetuped;

		// このクラスのデータ
		private CharacterEventInfo _Info;

		// テクスチャを読み込んだキャラクター一覧
		private List<CharacterID> _LoadedCharacters;

		// 処理中フラグ
		private bool _IsLoading;

		// HUD
		private GameObject _CharacterEventHud;

		// 現在処理リクエスト
		private CharacterEventRequest _CurrentRequest;

		// 次のイベントがあるか
		private bool _NeedNextEvent;

		// スキップしているか
		private bool _OnSkip;

		// Character HUD
		private CharacterEventHudCharacter _HudCharacterL;
		/// <summary>
		/// Request slot 0 drives the left character and slot 1 the right; any other slot number
		/// drives neither.
		/// </summary>
		private CharacterEventHudCharacter _HudCharacterR;

		// Message HUD
		private CharacterEventHudMessage _HudMessage;

		#endregion

		#region プロパティ

		public bool IsSetuped
		{
			get { return _IsSetuped; }
		}

		/// <summary>
		/// True from Initialize until the loop check finds the request list empty.
		/// </summary>
		public bool NeedNextEvent
		{
			get { return _NeedNextEvent; }
		}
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
		public void Initialize(CharacterEventInfo info,bool onSkip = false)
		{
			// Resets only this object's state; the shared request list and loader are not touched.
			// The loaded-character list starts empty, so each event loads its own textures.
			this._Info = info;
			this._LoadedCharacters = new List<CharacterID>();
			this._IsSetuped = false;
			this._NeedNextEvent = true;
			this._OnSkip = onSkip;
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
			// 各フレーム共通処理
			this._UpdateCharacterEventHud();

			// フェーズ毎の処理
			switch (phase.Phase)
			{
				// セットアップ→初回レイアウト調整
				case CharacterEventPhase.SETUP_TO_MAIN:
					break;

				// 初回レイアウト調整
				case CharacterEventPhase.MAIN_SETUP:
					// The count check stops the HUD from being built again on any step whose count
					// is not zero.
					if (phase.Count == 0)
					{
						this._SetCharacterEventHud(_OnSkip);
						this._IsSetuped = true;
					}
					break;

				// キャラクター登場開始待ち
				case CharacterEventPhase.MAIN_START:
					return this._CharacterEventMainStartProcess(phase);

				// キャラクター登場実行中
				case CharacterEventPhase.MAIN_RUN:
					return this._CharacterEventMainRunProcess(phase);

				// キャラクター登場実行中 ループジャンプ判定
				case CharacterEventPhase.MAIN_RUN_LOOPCHECK:
					return this._CharacterEventMainRunLoopCheckProcess(phase);

				// キャラクター登場実行終了
				case CharacterEventPhase.MAIN_FINISH:
					return this._CharacterEventMainFinishProcess(phase);

				// 終了前→レイアウト調整
				case CharacterEventPhase.MAIN_TO_END:
					if (phase.Count == 0)
					{
						// The L, R and message references are left pointing at the destroyed HUD.
						this._DeleteCharacterEventHud();
					}
					break;
			}

			return CharacterEventPhaseSignal.FORWARD;
		}

		#endregion

		#region 内部メソッド

		/// <summary>
		/// HUDの設定
		/// </summary>
		private void _SetCharacterEventHud(bool onSkip = false)
		{
			_CharacterEventHud = Instantiate(PrefabCharacterEventHud) as GameObject;
			_CharacterEventHud.transform.parent = this.transform;

			// Only components on the prefab's root are searched; if several share an identifier,
			// the last one wins.
			foreach (CharacterEventHudCharacter hudCharacter in _CharacterEventHud.GetComponents<CharacterEventHudCharacter>())
			{
				if (hudCharacter.HudIdentifier == "L")
				{
					this._HudCharacterL = hudCharacter;
				}

				if (hudCharacter.HudIdentifier == "R")
				{
					this._HudCharacterR = hudCharacter;
				}
			}

			this._HudMessage = _CharacterEventHud.GetComponent<CharacterEventHudMessage>();

			this._HudCharacterL.Setup();
			this._HudCharacterR.Setup();
			this._HudMessage.Setup( onSkip );

			_CharacterEventHud.SetActive(true);
		}

		/// <summary>
		/// HUD更新
		/// </summary>
		private void _UpdateCharacterEventHud()
		{
			// Unity's overloaded bool test also treats a destroyed HUD as missing; the method does
			// nothing further.
			if (!_CharacterEventHud)
			{
				return;
			}
		}

		/// <summary>
		/// HUD削除
		/// </summary>
		private void _DeleteCharacterEventHud()
		{
			Destroy(_CharacterEventHud);
		}

		/// <summary>
		/// メイン開始処理
		/// </summary>
		/// <param name="phase"></param>
		/// <returns></returns>
		private CharacterEventPhaseSignal _CharacterEventMainStartProcess(CharacterEventPhaseManager phase)
		{
			// リクエストなし
			if (CharacterEventInfoInternal.Requests.Count == 0 && this._CurrentRequest == null)
			{
				return CharacterEventPhaseSignal.FORWARD;
			}

			// リクエストが空の場合はリクエストを取り出す
			if (this._CurrentRequest == null)
			{
				// Takes the oldest request and removes it from the shared list, so each request is
				// played once.
				this._CurrentRequest = CharacterEventInfoInternal.Requests[0];
				CharacterEventInfoInternal.Requests.RemoveAt(0);

				// テクスチャロード
				if (this._CurrentRequest.CharaID != (CharacterID) CharacterEventDefine.INVALID_CHARACTER_ID)
				{
					// Textures are requested once per id returned by _SafeCharacter during this
					// event. A later request for the same character finds it in the list and skips
					// the load.
					CharacterID _chara = CharacterEventLoader._SafeCharacter(this._CurrentRequest.CharaID);
					if (!this._LoadedCharacters.Contains(_chara))
					{
						this._LoadedCharacters.Add(_chara);
						CharacterEventLoader.MarkTextureFromCharacter(_chara);
						CharacterEventLoader.LoadTexture();
					}
				}
			}

			// リクエストあり、ロード完了
			if (!(CharacterEventLoader.IsLoading))
			{
				// Returns FORWARD whenever the loader is idle, even if no load was started for
				// this request, and HALT while any load is in progress.
				return CharacterEventPhaseSignal.FORWARD;
			}

			// リクエストあり、ロード中
			return CharacterEventPhaseSignal.HALT;
		}

		/// <summary>
		/// メイン実行処理
		/// </summary>
		/// <param name="phase"></param>
		/// <returns></returns>
		private CharacterEventPhaseSignal _CharacterEventMainRunProcess(CharacterEventPhaseManager phase)
		{
			// リクエストなし
			if (CharacterEventInfoInternal.Requests.Count == 0 && this._CurrentRequest == null)
			{
				return CharacterEventPhaseSignal.FORWARD;
			}

			// リクエストを実行する
			if (phase.Count == 0)
			{
				// All setup for a request happens at count zero; later steps of the phase only
				// poll the HUD parts.
				if (this._CurrentRequest.CharaID != (CharacterID) CharacterEventDefine.INVALID_CHARACTER_ID)
				{
					// The loader's list is read at indices 0 and 1, so it must hold at least two
					// textures for this slot.
					List<Texture2D> _text = CharacterEventLoader.GetTexture(this._CurrentRequest.CharaID, this._CurrentRequest.CharacterSlot);

					if (this._CurrentRequest.CharacterSlot == 0)
					{
						this._HudCharacterL.SetTexture(this._CurrentRequest.CharaID,_text[0],_text[1]);
					}
					else if (this._CurrentRequest.CharacterSlot == 1)
					{
						this._HudCharacterR.SetTexture(this._CurrentRequest.CharaID,_text[0],_text[1]);
					}
				}

				if (!String.IsNullOrEmpty(this._CurrentRequest.AnimationLabel))
				{
					if (this._CurrentRequest.CharacterSlot == 0)
					{
						this._HudCharacterL.CallAnimation(this._CurrentRequest.AnimationLabel);
					}
					else if (this._CurrentRequest.CharacterSlot == 1)
					{
						this._HudCharacterR.CallAnimation(this._CurrentRequest.AnimationLabel);
					}
				}

				if (this._CurrentRequest.MessageList.Count != 0)
				{
					this._HudMessage.Call(this._CurrentRequest.CharacterSlot, this._CurrentRequest.NameLabel, this._CurrentRequest.MessageList, this._CurrentRequest.MonologueFlg);
				}
			}

			// リソースが全て再生終了した場合
			if (!(this._HudCharacterL.IsBusy) && !(this._HudCharacterR.IsBusy) && !(this._HudMessage.IsBusy))
			{
				// The request is done once neither character nor the message HUD is busy. Clearing
				// it lets the start phase take the next one.
				this._CurrentRequest = null;
				return CharacterEventPhaseSignal.FORWARD;
			}

			// スキップ指示が入った場合
			if( this._HudMessage.IsSkip ) {
				this._CurrentRequest = null;
				return CharacterEventPhaseSignal.SKIP;
			}

			// 表示が終わっていない場合
			return CharacterEventPhaseSignal.HALT;
		}

		/// <summary>
		/// メイン実行ループ判定処理
		/// </summary>
		/// <param name="phase"></param>
		/// <returns></returns>
		private CharacterEventPhaseSignal _CharacterEventMainRunLoopCheckProcess(CharacterEventPhaseManager phase)
		{
			// リクエストなし
			if (CharacterEventInfoInternal.Requests.Count == 0)
			{
				// Only the remaining list is checked, because the run phase already cleared the
				// finished request.
				this._NeedNextEvent = false;
			}
			else
			{
				this._NeedNextEvent = true;
			}

			return CharacterEventPhaseSignal.FORWARD;
		}

		/// <summary>
		/// メイン終了処理
		/// </summary>
		/// <param name="phase"></param>
		/// <returns></returns>
		private CharacterEventPhaseSignal _CharacterEventMainFinishProcess(CharacterEventPhaseManager phase)
		{
			return CharacterEventPhaseSignal.FORWARD;
		}

		/// <summary>
		/// XTapイベント
		/// </summary>
		private void _TapCallback()
		{
		}
		#endregion
	}
}
