/*
 * Builds BattleInfo2 objects for three kinds of battle: a solo quest, a versus match, and a tag
 * quest over a connection. Each entry point sets the stage parameters. It puts the player in
 * Users[0], the opponent in Users[1] and, in tag battles, the partner in Users[2]. The opponent
 * comes from master quest data or from the versus target. Damage, SC charge and buffers carry over
 * from a previous BattleResult. Character lists share one layout: a blank CharacterInfo at index
 * 0, then one entry per front-row slot, with blanks for empty slots so positions stay aligned with
 * deck rows. Player base stats come from MakeBattleInfoPlayer, and CharacterStrongCampaignManager
 * rates are added on top through SetStrongCampaignIntoCharacterInfo.
 */
using System.Collections.Generic;
using BraleTor;
using BraleTor.Csv;

namespace Sollavo.Lib.Battle {
	public class Util {
		// クエストで発生する敵のスキル（攻撃用）の発動率
		private const int QUEST_ENEMY_ATTACK_SKILL_RATE = 300;
		// クエストで発生する敵のスキル（防御用）の発動率
		private const int QUEST_ENEMY_DEFENSE_SKILL_RATE = 300;
		// 対人で発生する敵のスキル（攻撃用）の発動率
		private const int VS_ENEMY_ATTACK_SKILL_RATE = 700;
		// 対人で発生する敵のスキル（防御用）の発動率
		private const int VS_ENEMY_DEFENSE_SKILL_RATE = 700;

		// バトルに渡す情報を作成
		public static BattleInfo2 MakeBattleInfo(int questId, QuestEnemyData enemy, BattleInfo2.BattleResult battleResult,
			int stageEffect = 0, int stageEffectValue = 0, string stageEffectText = null, 
		                                         bool useBoostHp = false, bool useBoostAp = false, bool useBoostSc = false, 
		                                         bool usedBoostHp = false){

			// Solo quest entry: the stage comes from master quest data, the player from UserData
			// and the enemy from the given QuestEnemyData. A null battleResult means a fresh start
			// with no carried-over state.
			BattleInfo2 ret = new BattleInfo2();

			QuestData quest = MasterDBQuest.GetQuest(questId);
			// If the quest id is not in master data, StageID keeps its default and quest type -1
			// is passed on to the player setup.
			if(quest != null){
				ret.Parameter.StageID = quest.background_id;
			}
			ret.Parameter.Mode = BATTLE_MODE.QUEST;
			ret.Parameter.StageEffect = (BATTLE_STAGE_EFFECT)stageEffect;
			ret.Parameter.StageEffectValue = stageEffectValue;
			// The message is set only when there is both an effect and text; otherwise it becomes
			// an empty string, so StageEffectMessage is never left null.
			if(ret.Parameter.StageEffect == BATTLE_STAGE_EFFECT.NONE || stageEffectText == null){
				ret.Parameter.StageEffectMessage = string.Empty;
			}
			else{
				ret.Parameter.StageEffectMessage = stageEffectText;
			}
			ret.Parameter.IsSelectBoostHp = useBoostHp;
			ret.Parameter.IsSelectBoostAp = useBoostAp;
			ret.Parameter.IsSelectBoostSc = useBoostSc;
			ret.Parameter.IsUsedBoostHp = usedBoostHp;

			// ユーザー情報をセット
			SetUserDataIntoBattleInfo(ret, (quest != null) ? quest.quest_type : -1);

			// 敵情報をセット
			SetEnemyDataIntoBattleInfo(ret, enemy);

			// 前回バトルからの引き継ぎ情報をセット
			if(battleResult != null){
				// Damage is copied forward by index, so InitialDamage must already hold at least
				// as many slots as the previous Damage list.
				int count = 0;
				foreach(int damage in battleResult.Users[0].Damage){
					ret.Users[0].InitialDamage[count] = battleResult.Users[0].Damage[count];
					count++;
				}
				// SC charge and buffer state also continue from the previous result, so
				// consecutive battles keep gauge and buffer state.
				ret.Users[0].ScCharge = battleResult.Users[0].ScCharge;
				ret.Users[0].BcBuffers = battleResult.Users[0].BcBuffers;
			}

			return ret;
		}

		// バトルに渡す情報を作成
		public static BattleInfo2 MakeBattleInfo(BattleInfo2.BattleResult battleResult,
			int stageEffect = 0, int stageEffectValue = 0, string stageEffectText = null){

			// Versus entry: the stage is fixed and Mode is VS. The opponent side is built by
			// SetVSTaegetDataIntoBattleInfo instead of from quest data.
			BattleInfo2 ret = new BattleInfo2();

			ret.Parameter.StageID = 7;
			ret.Parameter.Mode = BATTLE_MODE.VS;
			ret.Parameter.StageEffect = (BATTLE_STAGE_EFFECT)stageEffect;
			ret.Parameter.StageEffectValue = stageEffectValue;
			if(ret.Parameter.StageEffect == BATTLE_STAGE_EFFECT.NONE || stageEffectText == null){
				ret.Parameter.StageEffectMessage = string.Empty;
			}
			else{
				ret.Parameter.StageEffectMessage = stageEffectText;
			}

			// ユーザー情報をセット
			SetUserDataIntoBattleInfo(ret, -1);

			// 対戦相手情報をセット
			SetVSTaegetDataIntoBattleInfo(ret);

			// 前回バトルからの引き継ぎ情報をセット
			int count = 0;
			// battleResult is dereferenced here without a null check, so callers of this overload
			// must pass a previous result.
			foreach(int damage in battleResult.Users[0].Damage){
				ret.Users[0].InitialDamage[count] = damage;
				count++;
			}
			ret.Users[0].ScCharge = battleResult.Users[0].ScCharge;
			ret.Users[0].BcBuffers = battleResult.Users[0].BcBuffers;

			return ret;
		}

		public static BattleInfo2 MakeBattleInfo(SfsConnection.IConnectionHandler handler, bool isHost, bool isRareStamp, int questId,
			PelveTor.Data.TagBattleUserInfo own, PelveTor.Data.TagBattleUserInfo partner, 
			PelveTor.Data.TagBattleEnemyInfo enemy, BattleInfo2.BattleResult battleResult){

			// Tag quest entry: the stage effect comes from the server's enemy info and the enemy
			// roster is looked up by its QEId. Both players' decks come from TagBattleUserInfo
			// records rather than local UserData.
			BattleInfo2 ret = new BattleInfo2();
			QuestData quest = MasterDBQuest.GetQuest(questId);
			if(quest != null){
				ret.Parameter.StageID = quest.background_id;
			}
			ret.Parameter.Mode = BATTLE_MODE.QUEST;
			ret.Parameter.StageEffect = (BATTLE_STAGE_EFFECT)enemy.BattleStageEffect;
			ret.Parameter.StageEffectValue = enemy.BattleStageEffectValue;
			if(ret.Parameter.StageEffect == BATTLE_STAGE_EFFECT.NONE || enemy.BattleStageEffectText == null){
				ret.Parameter.StageEffectMessage = string.Empty;
			}
			else{
				ret.Parameter.StageEffectMessage = enemy.BattleStageEffectText;
			}
			ret.Parameter.ConnectionHandler = handler;
			// Only the host runs as the main side; a guest gets IsSub true.
			ret.Parameter.IsSub = (isHost == true) ? false : true;
			ret.Parameter.IsRareStamp = isRareStamp;

			// ユーザー情報をセット
			SetTagTeamDataIntoBattleInfo(ret, (quest != null) ? quest.quest_type : -1, own, partner);

			// 敵情報をセット
			QuestEnemyData enemyData = BraleTor.MasterDBQuestEnemy.GetEnemyDataById(enemy.QEId);
			// SetEnemyDataIntoBattleInfo reads enemyData fields directly, so QEId must match a
			// master enemy record.
			SetEnemyDataIntoBattleInfo(ret, enemyData);

			// 前回バトルからの引き継ぎ情報をセット
			if(battleResult != null){
				int count = 0;
				foreach(int damage in battleResult.Users[0].Damage){
					ret.Users[0].InitialDamage[count] = battleResult.Users[0].Damage[count];
					count++;
				}
				ret.Users[0].ScCharge = battleResult.Users[0].ScCharge;
				ret.Users[0].BcBuffers = battleResult.Users[0].BcBuffers;
			}

			return ret;
		}

		/* タッグバトルのユーザー情報セットヘルパー */
		private static void SetTagTeamDataIntoBattleInfo(BattleInfo2 info2, int questType,
			PelveTor.Data.TagBattleUserInfo own, PelveTor.Data.TagBattleUserInfo partner){
			// インデックス0が自分、2が援護者(固定値で計算してるがしゃあない)
			SetUserInfo(info2, questType, own, 0);
			// Index 1 stays free for the enemy, which SetEnemyDataIntoBattleInfo writes after this
			// call.
			SetUserInfo(info2, questType, partner, 2);
		}

		// インデックス0が自分、2が仲間
		private static void SetUserInfo(BattleInfo2 info2, int questType, PelveTor.Data.TagBattleUserInfo user, int index){
			// ユーザー名
			info2.Users[index].Name = user.UserName;

			// 住所
			info2.Users[index].Address = MasterDB.GetZipDataByID(user.ZipId).zip_name;

			// レベル
			info2.Users[index].Level = user.UserLevel;

			// デッキ
			Deck deck = GetDeck(user, questType);
			// GetDeck places every card in set 1, so deckSets[1] holds the whole tag-battle deck.
			info2.Users[index].Deck = deck.deckSets[1];

			// 勝利セリフ
			CardInfo leader = deck.GetLeaderCardInfo();
			// The win message is the first win line of the leader card's master character.
			MasterDB.CardCharacter card = MasterDB.GetCharacterById((int)leader.characterID);
			info2.Users[index].WinMessage = card.win_message_1;

			// キャラクター情報
			info2.Users[index].Character = GetUserCharacters(user);

		}

		/* 通常バトルのユーザー情報セットヘルパー */
		private static void SetUserDataIntoBattleInfo(BattleInfo2 info2, int questType){
			// ユーザー名
			UserData u = UserData.userData;
			// Name, zip and level all come from the shared UserData singleton, so this always
			// describes the local player in Users[0].
			UserData.UserInfo info = UserData.userData.info;
			info2.Users[0].Name = info.user_name;

			// 住所
			info2.Users[0].Address = MasterDB.GetZipDataByID(info.zip_id).zip_name;

			// レベル
			info2.Users[0].Level = info.user_level;

			// バトルに渡すデッキ情報のインスタンスを新規で作成する
			// ※ 使用デッキが変更されるタイミングが場所によって違うため、この時にコピーを作成する必要がある
			Deck useDeck = UserData.getUseDeck();
			Deck battleDeck = new Deck();
			Deck.copy(battleDeck, useDeck);

			// デッキ
			info2.Users[0].Deck = battleDeck.deckSets[1];

			// 勝利セリフ
			CardInfo leader = battleDeck.GetLeaderCardInfo();
			MasterDB.CardCharacter card = MasterDB.GetCharacterById((int)leader.characterID);
			info2.Users[0].WinMessage = card.win_message_1;

			// キャラクター情報
			info2.Users[0].Character = GetUserCharacterInfoList(battleDeck, questType);
		}

		/* VSバトルのターゲット情報セットヘルパー */
		private static void SetVSTaegetDataIntoBattleInfo(BattleInfo2 info2){

			// The versus target must already be loaded into WebUtil._vsDuel, because its cards and
			// charas drive the whole opponent side.
			ResVersusList.VersusTarget target = WebUtil._vsDuel.target;

			// 敵のデッキ情報組み立て
			Deck deck = new Deck();
			foreach(ResVersusList.VersusDeckCard card in target.cards){
				// Each server card becomes a PvP enemy CardInfo at its own row and column of set
				// 1, so deckSets[1] below is the opponent's deck.
				CardInfo cardInfo = MasterDBUtil.MakeCardInfoEnemyPvP(card.cId, card.cLv, card.rank);
				deck.SetCardInfo(cardInfo, 1, card.row, card.col, false);
			}

			// ユーザー情報
			info2.Users[1].Name = target.userName;

			// 住所
			info2.Users[1].Address = MasterDB.GetZipDataByID(target.zipId).zip_name;

			// レベル
			info2.Users[1].Level = target.userLevel;

			// デッキ
			info2.Users[1].Deck = deck.deckSets[1];

			// 勝利セリフ
			CardInfo leader = deck.GetLeaderCardInfo();
			MasterDB.CardCharacter card1 = MasterDB.GetCharacterById((int)leader.characterID);
			info2.Users[1].WinMessage = card1.win_message_1;

			// キャラクター情報
			info2.Users[1].Character = GetVersusCharacterInfoList(target, deck, -1);

			// (敵)ＳＣゲージ上昇少量.
			int charsNum = info2.Users[1].Character.Count;
			// There is one rate per entry in the Character list, with the blank at index 0
			// included. GetVersusCharacterInfoList always returns four entries, so this yields
			// four rates of 700.
			List<int> scRate = new List<int>();
			for(int i = 0; i < charsNum; i++){
				scRate.Add(VS_ENEMY_ATTACK_SKILL_RATE);
			}
			info2.Parameter.EnemyScRate = scRate;
		}

		/* クエストの敵情報セットヘルパー */
		private static void SetEnemyDataIntoBattleInfo(BattleInfo2 info2, QuestEnemyData enemy){

			// Deck and per-slot stats are both built from the enemy's three member ids. A quest
			// enemy gets an empty address and level 0.
			Deck deck = GetEnemyDeckFromMember(enemy);
			List<CharacterInfo> charaInfos = GetEnemyCharaInfoList(enemy);

			info2.Users[1].Name = enemy.qe_name;
			info2.Users[1].Address = string.Empty;
			info2.Users[1].Level = 0;
			info2.Users[1].Deck = deck.deckSets[1];
			CardInfo leader = deck.GetLeaderCardInfo();
			MasterDB.CardCharacter card = MasterDB.GetCharacterById((int)leader.characterID);
			info2.Users[1].WinMessage = card.win_message_1;
			info2.Users[1].Character = charaInfos;
			// SC rates come from the member records, with one entry per member that exists.
			info2.Parameter.EnemyScRate = GetEnemyScRates(enemy);
		}

		public static List<CharacterInfo> GetUserCharacters(PelveTor.Data.TagBattleUserInfo info){
			// The result always has five entries: a blank at index 0, then four slots filled from
			// info.Characters in order and padded with blanks. For example, two characters give
			// [blank, c0, c1, blank, blank], and characters past the fourth are ignored.
			List<CharacterInfo> ret = new List<CharacterInfo>();

			// 空データ
			ret.Add(new CharacterInfo());

			for(int i = 0; i < 4; i++){
				// 相手のキャラクタ値をセット
				if(i < info.Characters.Count){
					// Stats are taken directly from the server's character record, with no
					// campaign boost applied here.
					CharacterInfo set = new CharacterInfo(info.Characters[i]);
					ret.Add(set);
				}
				else{
					// 相手のキャラクタ数が少ない時は空の値をセット
					ret.Add(new CharacterInfo());
				}
			}

			return ret;
		}

		public static Deck GetDeck(PelveTor.Data.TagBattleUserInfo info, int questType){
			// Each tag-battle character goes to set 1, column 1, on rows 1, 2, 3 and so on in list
			// order, and is converted using questType.
			Deck ret = new Deck();
			int row = 1;
			foreach(PelveTor.Data.TagBattleCharacterInfo card in info.Characters){
				CardInfo cardInfo = MasterDBUtil.MakeCardInfoFromTagBattleInfo(card, questType);
				ret.SetCardInfo(cardInfo, 1, row, 1, false);
				++row;
			}

			return ret;
		}

		/* バトルに渡すユーザーのキャラクター情報セットの作成 */
		public static List<CharacterInfo> GetUserCharacterInfoList(Deck deck, int questType){
			// battleConfig.xmlに渡す情報を作成
			MelbeRex.BattleInfoPlayer player = MakeBattleInfoPlayer(deck);

			// Returns four entries: a blank at index 0, then front rows 1 to 3 of set 1, column 1.
			// A row with no card or no master character gets a blank so positions match deck rows.
			// Base stats come from the one-argument MakeBattleInfoPlayer, whose characters carry
			// no campaign boost from this class.
			List<CharacterInfo> ret = new List<CharacterInfo>();
			// 空データ
			ret.Add(new CharacterInfo());

			// ユーザーの前衛キャラクタ１体目情報
			CardInfo cardInfo = deck.GetCardInfo(1, 1, 1);
			if(cardInfo != null){
				MasterDB.CardCharacter card = MasterDB.GetCharacterById((int)cardInfo.characterID);
				if(card != null){
					// Only the master character type seeds the entry; the campaign step then adds
					// HP, ATK and DEF deltas based on the matching player character.
					CharacterInfo set = new CharacterInfo(card.character_type);
					//恒常強化.
					SetStrongCampaignIntoCharacterInfo(set, player.Characters[0], questType);
					ret.Add(set);
				}
				else{
					ret.Add(new CharacterInfo());
				}
			}
			else{
				ret.Add(new CharacterInfo());
			}

			// ユーザーの前衛キャラクタ２体目情報
			cardInfo = deck.GetCardInfo(1, 2, 1);
			if(cardInfo != null){
				MasterDB.CardCharacter card = MasterDB.GetCharacterById((int)cardInfo.characterID);
				if(card != null){
					CharacterInfo set = new CharacterInfo(card.character_type);
					//恒常強化.
					SetStrongCampaignIntoCharacterInfo(set, player.Characters[1], questType);
					ret.Add(set);
				}
				else{
					ret.Add(new CharacterInfo());
				}
			}
			else{
				ret.Add(new CharacterInfo());
			}

			// ユーザーの前衛キャラクタ３体目情報
			cardInfo = deck.GetCardInfo(1, 3, 1);
			if(cardInfo != null){
				MasterDB.CardCharacter card = MasterDB.GetCharacterById((int)cardInfo.characterID);
				if(card != null){
					CharacterInfo set = new CharacterInfo(card.character_type);
					//恒常強化.
					SetStrongCampaignIntoCharacterInfo(set, player.Characters[2], questType);
					ret.Add(set);
				}
				else{
					ret.Add(new CharacterInfo());
				}
			}
			else{
				ret.Add(new CharacterInfo());
			}

			return ret;
		}

		/* 対人戦の敵情報セットの作成（行動もバトル情報として取得する） */
		public static List<CharacterInfo> GetVersusCharacterInfoList(
			ResVersusList.VersusTarget target, Deck deck, int questType){
			// battleConfig.xmlに渡す情報を作成
			MelbeRex.BattleInfoPlayer player = MakeBattleInfoPlayer(deck);

			// Uses the same four-entry layout as GetUserCharacterInfoList, but stats come from the
			// target.charas entry whose no equals the row. The deck card and master character only
			// decide whether that slot is filled at all.
			List<CharacterInfo> ret = new List<CharacterInfo>();
			// 空データ
			ret.Add(new CharacterInfo());

			// ユーザーの前衛キャラクタ１体目情報
			CardInfo cardInfo = deck.GetCardInfo(1, 1, 1);
			if(cardInfo != null){
				MasterDB.CardCharacter card = MasterDB.GetCharacterById((int)cardInfo.characterID);
				if(card != null){
					bool addFlg = false;
					// The first matching no wins; if none matches, the slot stays blank.
					foreach(ResVersusList.VersusCharacterInfo info in target.charas){
						if(info.no == 1){
							CharacterInfo set = new CharacterInfo(info);
							//恒常強化.
							SetStrongCampaignIntoCharacterInfo(set, player.Characters[0], questType);
							ret.Add(set);
							addFlg = true;
							break;
						}
					}
					if(addFlg == false){
						ret.Add(new CharacterInfo());
					}
				}
				else{
					ret.Add(new CharacterInfo());
				}
			}
			else{
				ret.Add(new CharacterInfo());
			}

			// ユーザーの前衛キャラクタ２体目情報
			cardInfo = deck.GetCardInfo(1, 2, 1);
			if(cardInfo != null){
				MasterDB.CardCharacter card = MasterDB.GetCharacterById((int)cardInfo.characterID);
				if(card != null){
					bool addFlg = false;
					foreach(ResVersusList.VersusCharacterInfo info in target.charas){
						if(info.no == 2){
							CharacterInfo set = new CharacterInfo(info);
							//恒常強化.
							SetStrongCampaignIntoCharacterInfo(set, player.Characters[1], questType);
							ret.Add(set);
							addFlg = true;
							break;
						}
					}
					if(addFlg == false){
						ret.Add(new CharacterInfo());
					}
				}
				else{
					ret.Add(new CharacterInfo());
				}
			}
			else{
				ret.Add(new CharacterInfo());
			}

			// ユーザーの前衛キャラクタ３体目情報
			cardInfo = deck.GetCardInfo(1, 3, 1);
			if(cardInfo != null){
				MasterDB.CardCharacter card = MasterDB.GetCharacterById((int)cardInfo.characterID);
				if(card != null){
					bool addFlg = false;
					foreach(ResVersusList.VersusCharacterInfo info in target.charas){
						if(info.no == 3){
							CharacterInfo set = new CharacterInfo(info);
							//恒常強化.
							SetStrongCampaignIntoCharacterInfo(set, player.Characters[2], questType);
							ret.Add(set);
							addFlg = true;
							break;
						}
					}
					if(addFlg == false){
						ret.Add(new CharacterInfo());
					}
				}
				else{
					ret.Add(new CharacterInfo());
				}
			}
			else{
				ret.Add(new CharacterInfo());
			}

			return ret;
		}

		/* 恒常強化キャンペーン中のパラメーター値をキャラクター情報にセットする. */
		private static void SetStrongCampaignIntoCharacterInfo(
			CharacterInfo characterInfo, MelbeRex.BattleInfoCharacter battleInfoCharacter, int questType ){

			// Logs and leaves the character unchanged when either input is null.
			if( characterInfo == null ) {
				DebugTool.LogError( "バトルに渡すキャラクター情報がみつからない" );
				return;
			}

			if( battleInfoCharacter == null ) {
				DebugTool.LogError( "バトルに渡すキャラクター情報がみつからない２" );
				return;
			}

			SfsCharacterStrongCampaign.CharacterStrongCampaignManager manager = SfsCharacterStrongCampaign.CharacterStrongCampaignManager.GetInstance();
			// Keys 1, 2 and 3 hold the HP, ATK and DEF rates in per-mille; the indexer throws
			// KeyNotFoundException if any of them is absent.
			Dictionary<int, int> openCamps = manager.GetOpenCampaignValues( questType, characterInfo.characterType );

			int hp = openCamps[1];
			int atk = openCamps[2];
			// A rate scales the base value and only the difference is added. For example, MaxHp
			// 2000 at rate 1100 gives RoundToInt(2200) - 2000 = 200 extra HP. Rate 1000 adds
			// nothing, a positive rate below 1000 subtracts, and 0 or less skips that stat.
			int def = openCamps[3];

			//HP.
			if( 0 < hp ) characterInfo.AddHp( UnityEngine.Mathf.RoundToInt((float)battleInfoCharacter.MaxHp*(float)hp/1000f) - battleInfoCharacter.MaxHp);
			//Atk.
			if( 0 < atk ) characterInfo.AddAtk( UnityEngine.Mathf.RoundToInt((float)battleInfoCharacter.Atk*(float)atk/1000f) - battleInfoCharacter.Atk );
			//Def.
			if( 0 < def ) characterInfo.AddDef( UnityEngine.Mathf.RoundToInt((float)battleInfoCharacter.Def*(float)def/1000f) - battleInfoCharacter.Def );
		}

 		/// <summary>
 		/// Places master members 1 to 3 on rows 1 to 3 of set 1, column 1; a member that yields no
 		/// card leaves its row empty.
 		/// </summary>
 		public static Deck GetEnemyDeckFromMember(QuestEnemyData enemy){
			Deck deck = new Deck();

			CardInfo info = GetEnemyCardFromMember(enemy.qe_member_1_id);
			if(info != null){
				deck.SetCardInfo(info, 1, 1, 1, false);
			}

			info = GetEnemyCardFromMember(enemy.qe_member_2_id);
			if(info != null){
				deck.SetCardInfo(info, 1, 2, 1, false);
			}

			info = GetEnemyCardFromMember(enemy.qe_member_3_id);
			if(info != null){
				deck.SetCardInfo(info, 1, 3, 1, false);
			}

			return deck;
		}

		private static CardInfo GetEnemyCardFromMember(int memberId){
			QuestEnemyMemberData member = MasterDBQuestEnemy.GetQuestEnemyMemberById(memberId);

			CardInfo info = MasterDBUtil.MakeCardInfoFromEnemyMember(member);

			return info;
		}

		private static List<CharacterInfo> GetEnemyCharaInfoList(QuestEnemyData enemy){
			List<CharacterInfo> ret = new List<CharacterInfo>();
			// 空配列
			ret.Add(new CharacterInfo());

			// 敵のキャラクター１体目
			CharacterInfo set = GetEnemyCharacterInfo(enemy.qe_member_1_id, enemy);
			if(set != null){
				ret.Add(set);
			}
			else{
				ret.Add(new CharacterInfo());
			}

			// 敵のキャラクター２体目
			set = GetEnemyCharacterInfo(enemy.qe_member_2_id, enemy);
			if(set != null){
				ret.Add(set);
			}
			else{
				ret.Add(new CharacterInfo());
			}

			// 敵のキャラクター３体目
			set = GetEnemyCharacterInfo(enemy.qe_member_3_id, enemy);
			if(set != null){
				ret.Add(set);
			}
			else{
				ret.Add(new CharacterInfo());
			}

			return ret;
		}

		private static CharacterInfo GetEnemyCharacterInfo(int memberId, QuestEnemyData enemy){
			QuestEnemyMemberData member = MasterDBQuestEnemy.GetQuestEnemyMemberById(memberId);
			if(member == null){
				return new CharacterInfo();
			}

			CharacterInfo ret = new CharacterInfo();
			MasterDB.CardCharacter character = MasterDB.GetCharacterById(member.qe_member_character_id);
			if(character != null){
				// The character type keeps its default if the master character is missing; card
				// type, combo skill and crit come straight from the member record.
				ret.characterType = character.character_type;
			}
			ret.cardType = member.qe_member_type;
			ret.ComboSkill_1 = new ComboSkillInfo(member.qe_member_cs_id, member.qe_member_cs_lv);
			ret.cri = member.qe_member_crt;

			if(enemy != null){
				// Gauge speed is the enemy-wide skill charge value, so all members of one enemy
				// share it.
				ret.guageSpeed = enemy.qe_skill_charge_value;
			}
			return ret;
		}

		private static List<int> GetEnemyScRates(QuestEnemyData enemy){
			List<int> ret = new List<int>();

			// Unlike the character list, missing members are skipped rather than padded. With
			// member 2 absent, member 3's rate ends up at index 1.
			QuestEnemyMemberData member = MasterDBQuestEnemy.GetQuestEnemyMemberById(enemy.qe_member_1_id);
			if(member != null){
				ret.Add(member.qe_member_sc_rate);
			}

			member = MasterDBQuestEnemy.GetQuestEnemyMemberById(enemy.qe_member_2_id);
			if(member != null){
				ret.Add(member.qe_member_sc_rate);
			}

			member = MasterDBQuestEnemy.GetQuestEnemyMemberById(enemy.qe_member_3_id);
			if(member != null){
				ret.Add(member.qe_member_sc_rate);
			}

			return ret;
		}

		/// <summary>
		/// The leader goes to slot 1 and support cards to slots 2, 3 and on of battleCards[1], in
		/// supportInfo order, so cardIdList needs a slot for each.
		/// </summary>
		private static Deck.DeckSet MakeMateDeckSet(WebUtil.HelperInfo helper_info){
			CardInfo leaderCard = MasterDBUtil.MakeCardInfo(helper_info.leader_card, helper_info.card_level, helper_info.rank);
			Deck.DeckSet set = new Deck.DeckSet();
			set.battleCards[1].cardIdList[1].cardInfo = leaderCard;

			int index = 2;
			foreach(WebUtil.HelperSupportInfo sup in helper_info.supportInfo){
				CardInfo info = MasterDBUtil.MakeCardInfo(sup.card_id, sup.card_level, sup.rank);
				set.battleCards[1].cardIdList[index].cardInfo = info;
				index++;
			}

			return set;
		}
		
		public static MelbeRex.BattleInfoPlayer GetBattleInfoPlayer(){
			Deck deck = null;
			// If the user's current deck_id is not in the deck map, TryGetValue leaves deck null
			// and the result is null.
			UserData.userData.deck.TryGetValue(UserData.userData.info.deck_id, out deck);
			return MakeBattleInfoPlayer(deck);
		}

		public static MelbeRex.BattleInfoPlayer GetBattleInfoPlayer(int targetDeckId){
			Deck deck = null;
			// Same lookup for an explicit deck id; an unknown id yields null.
			UserData.userData.deck.TryGetValue(targetDeckId, out deck);
			return MakeBattleInfoPlayer(deck);
		}

		public static MelbeRex.BattleInfoPlayer MakeBattleInfoPlayer(Deck deck){
			// A null deck gives a null player, which callers must handle.
			if(deck == null){
				return null;
			}

			// Fresh battle state: zero initial damage per deck character and an empty buffer list
			// for each.
			List<int> initialDamage = new List<int>();
			for(int i=0; i<MelbeRex.BattleDefine.DECK_CHARACTER_MAX; i++){
				initialDamage.Add(0);
			}
			List<List<BattleInfo2.BattleBcBuffer>> bcBufferList = new List<List<BattleInfo2.BattleBcBuffer>>();
			List<List<int>> useCountList = new List<List<int>>();
			List<List<int>> lastTurnList = new List<List<int>>();
			for(int i=0; i<MelbeRex.BattleDefine.DECK_CHARACTER_MAX; i++){
				bcBufferList.Add(new List<BattleInfo2.BattleBcBuffer>());
				List<int> useCount = new List<int>();
				List<int> lastTurn = new List<int>();
				for(int j=0; j<MelbeRex.BattleDefine.CHARACTER_SKILL_MAX; j++){
					useCount.Add (0);
					lastTurn.Add (0);
				}
				useCountList.Add (useCount);
				lastTurnList.Add (lastTurn);
			}

			// Characters come from GetDeckCharacterInfoList, without campaign boosts, and the deck
			// set passed is deckSets[Deck.PLAYER_DECK_SET_MAX].
			return new MelbeRex.BattleInfoPlayer(string.Empty, GetDeckCharacterInfoList(deck),
				deck.deckSets[Deck.PLAYER_DECK_SET_MAX], initialDamage, 0, bcBufferList, false, false);
		}

		/// <summary>
		/// Differs from the overload above only in using GetUserCharacterInfoList, so front-row
		/// characters carry the campaign boosts for questType.
		/// </summary>
		public static MelbeRex.BattleInfoPlayer MakeBattleInfoPlayer(Deck deck, int questType){
			if(deck == null){
				return null;
			}

			List<int> initialDamage = new List<int>();
			for(int i=0; i<MelbeRex.BattleDefine.DECK_CHARACTER_MAX; i++){
				initialDamage.Add(0);
			}
			List<List<BattleInfo2.BattleBcBuffer>> bcBufferList = new List<List<BattleInfo2.BattleBcBuffer>>();
			List<List<int>> useCountList = new List<List<int>>();
			List<List<int>> lastTurnList = new List<List<int>>();
			for(int i=0; i<MelbeRex.BattleDefine.DECK_CHARACTER_MAX; i++){
				bcBufferList.Add(new List<BattleInfo2.BattleBcBuffer>());
				List<int> useCount = new List<int>();
				List<int> lastTurn = new List<int>();
				for(int j=0; j<MelbeRex.BattleDefine.CHARACTER_SKILL_MAX; j++){
					useCount.Add (0);
					lastTurn.Add (0);
				}
				useCountList.Add (useCount);
				lastTurnList.Add (lastTurn);
			}

			//恒常強化.
			return new MelbeRex.BattleInfoPlayer(string.Empty, GetUserCharacterInfoList(deck, questType),
				deck.deckSets[Deck.PLAYER_DECK_SET_MAX], initialDamage, 0, bcBufferList, false, false);
		}

		/* バトルに渡すユーザーのキャラクター情報セットの作成 */
		private static List<CharacterInfo> GetDeckCharacterInfoList(Deck deck)
		{
			// A blank sits at index 0, then one entry per set and row, column 1 only, with sets
			// outer and rows inner. Set 1 rows 1 to DECK_ROW_MAX come first, so the count is 1 +
			// PLAYER_DECK_SET_MAX times DECK_ROW_MAX.
			List<CharacterInfo> ret = new List<CharacterInfo>();
			// 空データ
			ret.Add(new CharacterInfo());

			for(int set = 1; set <= Deck.PLAYER_DECK_SET_MAX; ++set){
				for(int row = 1; row <= Deck.DECK_ROW_MAX; ++row){
					CardInfo cardInfo = deck.GetCardInfo(set, row, 1);
					if(cardInfo == null){
						ret.Add(new CharacterInfo());
						continue;
					}

					MasterDB.CardCharacter card = MasterDB.GetCharacterById((int)cardInfo.characterID);
					if(card == null){
						ret.Add(new CharacterInfo());
						continue;
					}

					// Only the master character type is passed in; no campaign boost is applied
					// here.
					CharacterInfo characterInfo = new CharacterInfo(card.character_type);

					ret.Add(characterInfo);
				}
			}

			return ret;
		}
	}
}
