/*
 * Loads the assets a battle needs during READY_START and READY_WAIT, and returns HALT to hold the
 * scene until each step is done. READY_START starts BattleLoader on its first frame. Over later
 * frames, READY_WAIT waits for the loader and starts the card, LWF and texture loads one step per
 * frame. It then loads the stage BGM and, in a tag battle, waits for the START_UP command that
 * supplies the random table. One-shot flags record which steps have begun, so each step starts
 * only once.
 */
namespace MelbeRex
{
	public class BattleManagerPreload : UnityEngine.MonoBehaviour
	{
		private BattleInfo2 _Info;

		private bool _IsBgmLoading;

		private bool _IsBgmLoaded;

		private Tag.TagNetworkClient _TagNetworkClient;

		private bool _FlagLoadCard;

		private bool _FlagLoadLwf;

		private bool _FlagLoadTexture;

		private bool _FlagBtStartUp;

		private bool _FlagBtStartUpEnd;

		private void Update()
		{
		}

		public void Initialize(BattleInfo2 info, Tag.TagNetworkClient networkClient = null)
		{
			_Info = info;
			_TagNetworkClient = networkClient;
		}

		public void Terminate()
		{
			AudioToolkitRequest.RemoveTempController();
		}

		public BattlePhaseSignal PhaseProcess(BattlePhaseManager phase)
		{
			switch (phase.Phase)
			{
			case BattlePhase.READY_START:
				if (phase.Count == 0)
				{
					BattleLoader.Initialize();
				}
				break;
			case BattlePhase.READY_WAIT:
				// This is checked before every step, so a load that was just started finishes
				// before the next one is queued. The HALT after each start ensures at least one
				// frame of this check in between.
				if (!BattleLoader.IsInitialized || BattleLoader.IsLoading)
				{
					return BattlePhaseSignal.HALT;
				}
				if (!_FlagLoadCard)
				{
					_StartLoadCard();
					_FlagLoadCard = true;
					return BattlePhaseSignal.HALT;
				}
				if (!_FlagLoadLwf)
				{
					_StartLoadLwf();
					_FlagLoadLwf = true;
					return BattlePhaseSignal.HALT;
				}
				if (!_FlagLoadTexture)
				{
					_StartLoadTexture();
					_FlagLoadTexture = true;
					return BattlePhaseSignal.HALT;
				}
				if (!_IsBgmLoaded)
				{
					// The BGM load starts once and is then polled each frame until the temporary
					// audio controller stops loading.
					if (!_IsBgmLoading)
					{
						_IsBgmLoading = true;
						_LoadBgm();
					}
					if (!AudioToolkitRequest.SfsIsLoadingTempController())
					{
						_IsBgmLoaded = true;
					}
					return BattlePhaseSignal.HALT;
				}
				// Commands ahead of START_UP are queued for deletion. When START_UP is found, its
				// randoms feed BattleRandom, a response is sent and the whole command list is
				// cleared, which is why the loop breaks at once.
				if (BattleInfoInternal.IsTagBattle && !_FlagBtStartUpEnd)
				{
					foreach (Tag.Cmd.TagCmdBase item in _TagNetworkClient.Commands)
					{
						if (item.Type == Tag.Cmd.TagCmdType.START_UP)
						{
							Tag.Cmd.TagCmdStartUp tagCmdStartUp = item as Tag.Cmd.TagCmdStartUp;
							BattleRandom.Randoms = tagCmdStartUp.Randoms;
							_TagNetworkClient.SendCommand(new Tag.Cmd.TagCmdStartUpResponse());
							_TagNetworkClient.Commands.Clear();
							_FlagBtStartUpEnd = true;
							break;
						}
						_TagNetworkClient.DeleteCmdQueue.Enqueue(item);
					}
					// If START_UP has not arrived yet, the scene waits and the list is scanned
					// again next frame.
					if (!_FlagBtStartUpEnd)
					{
						return BattlePhaseSignal.HALT;
					}
				}
				break;
			}
			return BattlePhaseSignal.FORWARD;
		}

		private void _StartLoadCard()
		{
		}

		private void _StartLoadLwf()
		{
			DebugTool.Log("Start Load Lwf");
			// Marks the character of the first card of every character of every player, so each
			// character needs at least one card.
			for (int i = 0; i < BattleInfoInternal.Players.Count; i++)
			{
				for (int j = 0; j < BattleInfoInternal.Players[i].Characters.Count; j++)
				{
					BattleLoader.MarkLwfDemo(BattleInfoInternal.Players[i].Characters[j].Cards[0].Card.characterID);
				}
			}
			BattleLoader.LoadLwfDemo();
		}

		private void _StartLoadTexture()
		{
			DebugTool.Log("Start Load Texture");
			BattleLoader.MarkTextureFromStage(_Info.Parameter.StageID);
			// Small card textures are marked only for player 0's characters, while the event
			// textures below cover every player up to PLAYER_MAX.
			for (int i = 0; i < BattleInfoInternal.Players[0].Characters.Count; i++)
			{
				BattleLoader.MarkTextureFromCardSmallCard(BattleInfoInternal.Players[0].Characters[i].Cards[0].Card);
			}
			for (int j = 0; j < BattleDefine.PLAYER_MAX; j++)
			{
				foreach (BattleInfoCharacter item in BattleInfoInternal.Players[j].Characters)
				{
					SuperComboInfo superCombo = item.Cards[0].Card.superCombo;
					// A super combo with a positive demoFaceId also needs that face's event
					// texture, in addition to the character's own.
					if (superCombo != null && superCombo.demoFaceId > 0)
					{
						BattleLoader.MarkCharacterEventTextureFromCharacter((CharacterType)superCombo.demoFaceId, j);
					}
					BattleLoader.MarkCharacterEventTextureFromCharacter((CharacterType)item.Character.characterType, j);
				}
			}
			BattleLoader.LoadTexture();
		}

		private void _LoadBgm()
		{
			string bgmID = BattleLoader.GetStageData(_Info.Parameter.StageID).BgmID;
			AudioToolkitRequest.SfsLoadTempController(bgmID);
		}
	}
}
