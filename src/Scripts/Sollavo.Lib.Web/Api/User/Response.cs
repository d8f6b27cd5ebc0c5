/*
 * Applies user API replies to client state. GetUserData reads the JSON into UserDataResponse,
 * where a section stays null, or presentCount stays -1, unless the server sent it. It then copies
 * each sent section into UserData, WebUtil, the challenge and battle-road responses and the home
 * badges, leaving unsent ones untouched. GetUserTutorialHistory stores the read tutorial numbers
 * in TutorialPanel. Codes above zero are logged and returned with no state changed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using LitJson;

namespace Sollavo.Lib.Web.Api.User
{
	public class Response : Api.Base
	{
		/// <summary>
		/// ユーザーデータ。要求した種類の項目だけが入る
		/// </summary>
		private class UserDataResponse : JsonData
		{
			public DateTime				datetime;
			public string				result;
			public int					code;
			public string				clientVersion;
			public string				resourceVersion;

			public JsonData				user;				// Basic, Self: UserData.UserInfo の項目 (送られた項目だけ更新)
			public List<Sollavo.Lib.Web.Api.RankingTitle.RankingTitle> rankingTitles;	// Self: 獲得した称号
			public List<UserData.UserCard>		cards;		// CardList
			public List<UserData.UserDeck>		decks;		// DeckList
			public List<UserData.UserCurrency>	currencies;	// CurrencyList
			public List<WebUtil.FriendInfo>		friends;	// FriendList
			/// <summary>
			/// -1 means not sent, since 0 is a real count; only values of 0 or more are applied.
			/// </summary>
			public int					presentCount = -1;	// PresentCount
			public List<Sollavo.Lib.Web.Api.Challenge.Challenge>			challenges;			// ChallengeList
			public List<Sollavo.Lib.Web.Api.BattleRoad.CharacterUpgrade>	battleRoadBonuses;	// BattleRoadBonusList
		}

		private class TutorialHistoryResponse : JsonData
		{
			public DateTime				datetime;
			public string				result;
			public int					code;
			public string				clientVersion;
			public string				resourceVersion;
			public List<int>			tutorialHistory;	// 既読のチュートリアル番号
		}

		/// <summary>
		/// ユーザーデータを UserData などに反映
		/// </summary>
		public static int GetUserData(string json)
		{
			UserDataResponse res = JsonUtil.ToObject<UserDataResponse>(json);
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
				return res.code;
			}
			if (res.user != null) {
				SetUserInfo(res.user);
			}
			if (res.rankingTitles != null) {
				UserData.userData.ranking_titles = res.rankingTitles;
			}
			if (res.cards != null) {
				UserData.userData.card = res.cards;
				UserData.updateCardTable();
			}
			if (res.decks != null) {
				// Emptied first so decks missing from the reply are dropped; a repeated deck_id
				// keeps the last one.
				UserData.userData.deck.Clear();
				foreach (UserData.UserDeck userDeck in res.decks) {
					UserData.userData.deck[userDeck.deck_id] = MakeDeck(userDeck);
				}
			}
			if (res.currencies != null) {
				SetCurrency(res.currencies);
			}
			if (res.friends != null) {
				WebUtil.friendInfo = res.friends;
				if (Request.GetUserDataParams.friendListStatus == 2) {	// 申請を受けているフレンド: ホームのバッジ
					main.ChangeFriendRequestNum();
				}
			}
			if (0 <= res.presentCount) {
				// The previous total is saved in buf_count_all before being overwritten.
				WebUtil.present_box_info.buf_count_all = WebUtil.present_box_info.count_all;
				WebUtil.present_box_info.count_all = res.presentCount;
				main.ChangePresentBoxNum();
			}
			if (res.challenges != null) {
				Sollavo.Lib.Web.Api.Challenge.Response.challenges = res.challenges;
				Sollavo.Lib.Web.Api.Challenge.Response.CalcSetChallengeNum();
			}
			if (res.battleRoadBonuses != null) {
				// A new dictionary replaces the old one, so bonuses not in the reply disappear; a
				// repeated character_type keeps the last.
				Sollavo.Lib.Web.Api.BattleRoad.Response.myCharaBonusList = new Dictionary<int, Sollavo.Lib.Web.Api.BattleRoad.CharacterUpgrade>();
				foreach (Sollavo.Lib.Web.Api.BattleRoad.CharacterUpgrade bonus in res.battleRoadBonuses) {
					Sollavo.Lib.Web.Api.BattleRoad.Response.myCharaBonusList[bonus.character_type] = bonus;
				}
			}
			return res.code;
		}

		/// <summary>
		/// チュートリアルの既読を TutorialPanel に反映
		/// </summary>
		public static int GetUserTutorialHistory(string json)
		{
			TutorialHistoryResponse res = JsonUtil.ToObject<TutorialHistoryResponse>(json);
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
			} else {
				// A missing tutorialHistory becomes an empty list, so read_flag is never set to
				// null here.
				TutorialPanel.read_flag = res.tutorialHistory ?? new List<int>();
			}
			return res.code;
		}

		// 送られた項目だけ UserInfo を書き換える (表示用の値などクライアントの値は残す)
		private static void SetUserInfo(JsonData user)
		{
			UserData.UserInfo info = UserData.userData.info;
			// Only keys present in the JSON are written, so a reply with one key changes only that
			// member. A key naming a public field is converted to the field's type by JsonMapper;
			// otherwise a writable public property is used, and other keys are ignored.
			foreach (string key in user.Keys) {
				FieldInfo field = typeof(UserData.UserInfo).GetField(key);
				PropertyInfo property = typeof(UserData.UserInfo).GetProperty(key);
				if (field != null) {
					field.SetValue(info, JsonMapper.ToObject(user[key].ToJson(), field.FieldType));
				} else if (property != null && property.CanWrite) {
					property.SetValue(info, JsonMapper.ToObject(user[key].ToJson(), property.PropertyType));
				}
			}
		}

		// サーバーのデッキ (スロットの並び) から Deck を作る
		private static Deck MakeDeck(UserData.UserDeck userDeck)
		{
			Deck deck = new Deck(userDeck.deck_id);
			// 列のキャラクター (col_pos 0) を置くとサポートが外れるので、キャラクターから置く
			userDeck.slot.Sort((a, b) => a.col_pos - b.col_pos);
			foreach (UserData.Slot slot in userDeck.slot) {
				deck.SetCardId(slot.user_card_id, slot.set_id, slot.row_pos, slot.col_pos);
			}
			return deck;
		}

		// 所持通貨を UserData に反映 (通貨マスタの currency_type で振り分ける)
		private static void SetCurrency(List<UserData.UserCurrency> currencies)
		{
			UserData.UserInfo info = UserData.userData.info;
			UserData.userData.currency = currencies;
			// The six per-id dictionaries are replaced rather than added to, so ids missing from
			// this reply drop out.
			info.evolutionMaterial = new Dictionary<int, int>();
			info.battleCoin = new Dictionary<int, int>();
			info.marathonCoin = new Dictionary<int, int>();
			info.boostItem = new Dictionary<int, int>();
			info.keyItem = new Dictionary<int, int>();
			info.arousalItem = new Dictionary<int, int>();
			foreach (UserData.UserCurrency currency in currencies) {
				MasterDB.Currency master = MasterDB.GetCurrencyById(currency.currency_id);
				// A currency with no master entry maps to 0 and, like any type without a case,
				// stays only in the raw list; for types 1 to 3 a later entry overwrites an earlier
				// one.
				switch (master == null ? 0 : master.currency_type) {
				case 1:  info.normal_gem = currency.currency_num; break;							// ジェム
				case 2:  info.zenny = currency.currency_num; break;									// ゼニー
				case 3:  info.friend_point = currency.currency_num; break;							// フレンドポイント
				case 4:  info.evolutionMaterial[currency.currency_id] = currency.currency_num; break;	// 闘魂の書
				case 5:  info.battleCoin[currency.currency_id] = currency.currency_num; break;		// メダル
				case 6:  info.boostItem[currency.currency_id] = currency.currency_num; break;		// ブースト
				case 7:  info.keyItem[currency.currency_id] = currency.currency_num; break;			// キー
				case 8:  info.marathonCoin[currency.currency_id] = currency.currency_num; break;	// マラソンコイン
				case 12: info.arousalItem[currency.currency_id] = currency.currency_num; break;		// 覚醒石
				}
			}
		}
	}
}
