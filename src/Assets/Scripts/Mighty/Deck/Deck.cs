/*
 * Models a card deck as nested dictionaries, mapping set id to DeckSet, row to BattleCard and
 * column to DeckCardInfo. Column 0 holds a character's user card id, column 1 the row's main card,
 * and columns 2 and 3 support cards. Writes go through SetCardId, which resolves a CardInfo from a
 * user card id, or SetCardInfo, which stores a CardInfo directly and marks the id as -1. Reads
 * walk the same path with TryGetValue and fall back to 0 or null. Stat getters sum a row from the
 * full character and main-card values plus a share of each support card, then add up rows and
 * sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;


public class Deck
{
	public static readonly int DECK_MAX = 10;
	public static readonly int PLAYER_DECK_SET_MAX = 1;
	public static readonly int ENEMY_DECK_SET_MAX = 5;
	public static readonly int DECK_ROW_MAX = 3;
	public static readonly int DECK_COL_MAX = 3;
	/// <summary>
	/// Used as per-mille in the support getters: 300 / 1000 gives support cards 30% of their stat.
	/// </summary>
	public static readonly int SUPPORT_ADD_PARAM_RATE = 300;

	public int deck_id;


	public class DeckSet
	{
		/// <summary>
		/// Stays 0 for sets created by SetCardId or SetCardInfo, since only the Deck constructor
		/// assigns it.
		/// </summary>
		public int set_id = 0;
		public Dictionary<int, BattleCard> battleCards = null;

		public DeckSet()
		{
			// Rows are keyed 1 to DECK_ROW_MAX, so there is no row 0 and lookups for it miss.
			battleCards = new Dictionary<int, BattleCard>(DECK_ROW_MAX);
			for (int i = 1; i <= DECK_ROW_MAX; ++i) {
				BattleCard row = new BattleCard();
				row.row_pos = i;
				battleCards.Add(i, row);
			}
		}
		public void Clear()
		{
			foreach (KeyValuePair<int,BattleCard> battleCard in battleCards) {
				// Each row builds new column entries instead of resetting the old ones, so
				// DeckCardInfo objects held elsewhere, such as those shared by copy, keep their
				// values.
				battleCard.Value.Clear();
			}
			return;
		}
		public DeckCardInfo GetDeckCardInfo(int row_pos, int col_pos)
		{
			// Indexes directly, so a missing row or column throws KeyNotFoundException, whereas
			// GetCardId returns 0.
			DeckCardInfo ret = battleCards[row_pos].cardIdList[col_pos];
			return ret;
		}
	}
	public Dictionary<int, DeckSet> deckSets;

	public class BattleCard
	{
		public int row_pos;
		public Dictionary<int, DeckCardInfo> cardIdList = null;

		public BattleCard()
		{
			// The loop is inclusive, so four columns (0 to 3) exist although the capacity hint is
			// DECK_COL_MAX; column 0 is the character slot.
			cardIdList = new Dictionary<int, DeckCardInfo>(DECK_COL_MAX);
			for (int i = 0; i <= DECK_COL_MAX; ++i) {
				DeckCardInfo col = new DeckCardInfo();
				col.col_pos = i;
				cardIdList.Add(i, col);
			}
		}

		public void Clear()
		{
			// Rebuilds the same four-column layout as the constructor, with each fresh entry
			// holding id 0 and a null CardInfo.
			cardIdList.Clear();
			for (int i = 0; i <= DECK_COL_MAX; ++i) {
				DeckCardInfo col = new DeckCardInfo();
				col.col_pos = i;
				cardIdList.Add(i, col);
			}
		}
	}

	public class DeckCardInfo
	{
		public int col_pos;
		/// <summary>
		/// Set to -1 when a CardInfo is assigned directly through cardInfo.
		/// </summary>
		private int _UserCardId;
		private CardInfo _CardInfo;

		public DeckCardInfo(int user_card_id = 0)
		{
			// col_pos is still 0 at this point, so the setter always leaves _CardInfo null;
			// callers set col_pos first and then assign userCardId to trigger the lookup.
			userCardId = user_card_id;
		}

		public int userCardId {
			get {
				return _UserCardId;
			}
			set {
				_UserCardId = value;
				// Column 0 keeps only the id; a CardInfo is resolved only for a positive id in
				// columns 1 to 3.
				if (value <= 0 || col_pos == 0) {
					_CardInfo = null;
					return;
				}
				_CardInfo = MasterUtil.makeCardInfoFromUserCardID(userCardId);
			}
		}

		public CardInfo cardInfo {
			get {
				return _CardInfo;
			}
			set {
				// -1 marks a slot filled directly; GetAllDeckPos and GetAllCardIdList(true) skip
				// it because they keep only positive ids.
				_UserCardId = -1;
				_CardInfo = value;
			}
		}

		public void SetCardInfo(CardInfo info)
		{
			// Unlike the cardInfo setter, this leaves the stored user card id unchanged.
			_CardInfo = info;
			return;
		}
	}


	// ローカル用初期化処理(内部値はサーバから取得した値に置き換わります)
	public Deck()
	{
		// Only set 1 is created here; SetCardInfo creates any other set on demand.
		deckSets = new Dictionary<int, DeckSet>(PLAYER_DECK_SET_MAX);
		for (int i = 1; i <= PLAYER_DECK_SET_MAX; ++i) {
			DeckSet set = new DeckSet();
			set.set_id = i;
			deckSets.Add(i, set);
		}
	}
	public Deck(int deckId) : this()
	{
		deck_id = deckId;
	}
	public void Init(int deckId, List<int> userCardIdList)
	{
		// Clear runs first so that slots beyond the end of the list end up empty.
		Clear();
		int idx = 0;
		foreach (int cardId in userCardIdList) {
			// Each set has nine slots, filled row by row in columns 1 to 3. For example, idx 4
			// gives set 1, row 2, col 2, while idx 9 gives set 2, which SetCardId rejects and
			// logs. Column 0 is never filled here.
			int set = (idx / (DECK_ROW_MAX * DECK_COL_MAX)) + 1;
			int col = ((idx % ((DECK_ROW_MAX * DECK_COL_MAX))) % DECK_COL_MAX) + 1;
			int row = ((idx % ((DECK_ROW_MAX * DECK_COL_MAX))) / DECK_COL_MAX) + 1;
			SetCardId(cardId, set, row, col);
			++idx;
		}
		return;
	}
	public void Clear()
	{
		foreach (KeyValuePair<int,DeckSet> deckSet in this.deckSets) {
			deckSet.Value.Clear();
		}
	}
	public int GetSetCount()
	{
		int sets = deckSets.Count;
		return sets;
	}

	public int GetCardId(int set_id, int row_pos, int col_pos)
	{
		DeckSet deckSet;
		// TryGetValue leaves the out value null on a miss, so a missing level at any depth returns
		// 0.
		deckSets.TryGetValue(set_id, out deckSet);
		if (deckSet == null) {
			return 0;
		}
		BattleCard row;
		deckSet.battleCards.TryGetValue(row_pos, out row);
		if (row == null) {
			return 0;
		}
		DeckCardInfo col;
		row.cardIdList.TryGetValue(col_pos, out col);
		if (col == null) {
			return 0;
		}
		return col.userCardId;
	}
	public void SetCardId(int card_id, int set_id, int row_pos, int col_pos)
	{
		// Only player sets are accepted here; other sets are written through SetCardInfo.
		if ((set_id < 1) || (PLAYER_DECK_SET_MAX < set_id)) {
			DebugTool.Log("set_idが不正");
			return;
		}
		if ((row_pos < 1) || (DECK_ROW_MAX < row_pos)) {
			DebugTool.Log("row_posが不正");
			return;
		}
		if ((col_pos < 0) || (DECK_COL_MAX < col_pos)) {
			DebugTool.Log("col_posが不正");
			return;
		}
		if (!deckSets.ContainsKey(set_id)) {
			deckSets.Add(set_id, new DeckSet());
		}
		if (!deckSets[set_id].battleCards.ContainsKey(row_pos)) {
			deckSets[set_id].battleCards.Add(row_pos, new BattleCard());
		}
		if (!deckSets[set_id].battleCards[row_pos].cardIdList.ContainsKey(col_pos)) {
			DeckCardInfo info = new DeckCardInfo();
			info.col_pos = col_pos;
			deckSets[set_id].battleCards[row_pos].cardIdList.Add(col_pos, info);
		}
		// The setter resolves a CardInfo here only because col_pos was set before this assignment.
		deckSets[set_id].battleCards[row_pos].cardIdList[col_pos].userCardId = card_id;
		// キャラクターに変更があったのでサポートを削除
		if (col_pos == 0) {
			col_pos = 1;
			// Indexes columns 1 to 3 directly, which relies on every BattleCard carrying all four
			// columns.
			while (col_pos <= DECK_COL_MAX) {
				deckSets[set_id].battleCards[row_pos].cardIdList[col_pos].userCardId = 0;
				++col_pos;
			}
		}
		return;
	}

	public bool isDeck(int card_id)
	{
		// Only columns 1 to 3 are searched, so a character id in column 0 is not found, and a
		// card_id of 0 matches any empty slot.
		for (int set_id = 1; set_id <= PLAYER_DECK_SET_MAX; ++set_id) {
			for (int row_pos = 1; row_pos <= DECK_ROW_MAX; ++row_pos) {
				for (int col_pos = 1; col_pos <= DECK_COL_MAX; ++col_pos) {
					if (card_id == GetCardId(set_id, row_pos, col_pos)) {
						return true;
					}
				}
			}
		}
		return false;
	}
	public List<int> GetAllCardIdList(bool withoutZero = true)
	{
		List<int> cardIds = new List<int>();
		for (int set_id = 1; set_id <= PLAYER_DECK_SET_MAX; ++set_id) {
			for (int row_pos = 1; row_pos <= DECK_ROW_MAX; ++row_pos) {
				for (int col_pos = 1; col_pos <= DECK_COL_MAX; ++col_pos) {
					int card_id = GetCardId(set_id, row_pos, col_pos);
					// This also drops -1, the marker left by cardInfo. With withoutZero false,
					// empty slots appear as 0, in set, row, column order.
					if (withoutZero && (card_id <= 0)) {
						continue;
					}
					cardIds.Add(card_id);
				}
			}
		}
		return cardIds;
	}
	// キャラ番号取得（デフォルトは1列目の自キャラ）
	public int GetCharacterType(int row_pos = 1)
	{
		// Always reads column 0 of set 1.
		int cardId = GetCardId(1, row_pos, 0);
		return cardId;
	}
	public Dictionary<int, int> GetCharacterTypeList()
	{
		Dictionary<int, int> ret = new Dictionary<int, int>();
		for (int row_pos = 1; row_pos <= DECK_ROW_MAX; ++row_pos) {
			int cardId = GetCharacterType(row_pos);
			ret.Add(row_pos, cardId);
		}
		return ret;
	}
	public int GetMainCardId(int set_id = 1)
	{
		// Reads column 1 of row 1, the main card slot.
		int cardId = GetCardId(set_id, 1, 1);
		return cardId;
	}
	public Dictionary<int, int> GetMainCardIdList()
	{
		Dictionary<int, int> ret = new Dictionary<int, int>();
		for (int set_id = 1; set_id <= PLAYER_DECK_SET_MAX; ++set_id) {
			int cardId = GetCardId(set_id, 1, 1);
			ret.Add(set_id, cardId);
		}
		return ret;
	}
	public Dictionary<int, int> GetBattleCardIdList(int set_id = 1)
	{
		Dictionary<int, int> ret = new Dictionary<int, int>();
		for (int row_pos = 1; row_pos <= DECK_ROW_MAX; ++row_pos) {
			int cardId = GetCardId(set_id, row_pos, 1);
			ret.Add(row_pos, cardId);
		}
		return ret;
	} 
	// 攻撃力取得
	public int GetAtk(int set_id, int row_pos, int col_pos)
	{
		// Column 0 builds a CharacterInfo from its id, other columns use the cached CardInfo, and
		// an empty slot gives 0.
		if (col_pos == 0) {
			CharacterInfo charInfo = GetCharacterInfo(set_id, row_pos);
			if (charInfo != null) {
				return charInfo.atk;
			}
		}
		else {
			CardInfo cardInfo = GetCardInfo(set_id, row_pos, col_pos);
			if (cardInfo != null) {
				return cardInfo.atk;
			}
		}
		return 0;
	}
	// 攻撃力取得
	public int GetSupportAtk(int set_id, int row_pos, int col_pos)
	{
		// Columns 0 and 1 give no support bonus, since GetAtk already counts their full values.
		if (col_pos < 2) {
			return 0;
		}
		else {
			CardInfo cardInfo = GetCardInfo(set_id, row_pos, col_pos);
			if (cardInfo != null) {
				// For example, atk 155 gives 155 * 300 / 1000 = 46.5, which is truncated to 46.
				return (int)((cardInfo.atk * SUPPORT_ADD_PARAM_RATE) / 1000.0f);
			}
		}
		return 0;
	}
	public int GetRowAtk(int set_id, int row_pos)
	{
		int atk = 0;
		for (int col_pos = 0; col_pos <= DECK_COL_MAX; ++col_pos) {
			// The character and main card count in full and supports at 30%: a character of 100, a
			// main card of 200 and supports of 50 and 0 give 100 + 200 + 15 = 315.
			if (col_pos < 2) {
				atk += GetAtk(set_id, row_pos, col_pos);
			}
			else {
				atk += GetSupportAtk(set_id, row_pos, col_pos);
			}
		}
		return atk;
	}
	public int GetSetAtk(int set_id)
	{
		int atk = 0;
		for (int row_pos = 1; row_pos <= DECK_ROW_MAX; ++row_pos) {
			atk += GetRowAtk(set_id, row_pos);
		}
		return atk;
	}
	public int GetTotalAtk()
	{
		int atk = 0;
		for (int set_id = 1; set_id <= PLAYER_DECK_SET_MAX; ++set_id) {
			atk += GetSetAtk(set_id);
		}
		return atk;
	}

	// 防御力取得
	public int GetDef(int set_id, int row_pos, int col_pos)
	{
		if (col_pos == 0) {
			CharacterInfo charInfo = GetCharacterInfo(set_id, row_pos);
			if (charInfo != null) {
				return charInfo.def;
			}
		}
		else {
			CardInfo cardInfo = GetCardInfo(set_id, row_pos, col_pos);
			if (cardInfo != null) {
				return cardInfo.def;
			}
		}
		return 0;
	}
	// 防御力取得
	public int GetSupportDef(int set_id, int row_pos, int col_pos)
	{
		if (col_pos < 2) {
			return 0;
		}
		else {
			CardInfo cardInfo = GetCardInfo(set_id, row_pos, col_pos);
			if (cardInfo != null) {
				return (int)((cardInfo.def * SUPPORT_ADD_PARAM_RATE) / 1000.0f);
			}
		}
		return 0;
	}
	public int GetRowDef(int set_id, int row_pos)
	{
		int def = 0;
		for (int col_pos = 0; col_pos <= DECK_COL_MAX; ++col_pos) {
			// Same full-versus-support split as GetRowAtk.
			if (col_pos < 2) {
				def += GetDef(set_id, row_pos, col_pos);
			}
			else {
				def += GetSupportDef(set_id, row_pos, col_pos);
			}
		}
		return def;
	}
	public int GetSetDef(int set_id)
	{
		int def = 0;
		for (int row_pos = 1; row_pos <= DECK_ROW_MAX; ++row_pos) {
			def += GetRowDef(set_id, row_pos);
		}
		return def;
	}
	public int GetTotalDef()
	{
		int def = 0;
		for (int set_id = 1; set_id <= PLAYER_DECK_SET_MAX; ++set_id) {
			def += GetSetDef(set_id);
		}
		return def;
	}

	// HP取得
	public int GetHp(int set_id, int row_pos, int col_pos)
	{
		if (col_pos == 0) {
			CharacterInfo charInfo = GetCharacterInfo(set_id, row_pos);
			if (charInfo != null) {
				return charInfo.hp;
			}
		}
		else {
			CardInfo cardInfo = GetCardInfo(set_id, row_pos, col_pos);
			if (cardInfo != null) {
				return cardInfo.hp;
			}
		}
		return 0;
	}
	// HP取得
	public int GetSupportHp(int set_id, int row_pos, int col_pos)
	{
		if (col_pos < 2) {
			return 0;
		}
		else {
			CardInfo cardInfo = GetCardInfo(set_id, row_pos, col_pos);
			if (cardInfo != null) {
				return (int)((cardInfo.hp * SUPPORT_ADD_PARAM_RATE) / 1000.0f);
			}
		}
		return 0;
	}
	public int GetRowHp(int set_id, int row_pos)
	{
		int hp = 0;
		for (int col_pos = 0; col_pos <= DECK_COL_MAX; ++col_pos) {
			// Same full-versus-support split as GetRowAtk.
			if (col_pos < 2) {
				hp += GetHp(set_id, row_pos, col_pos);
			}
			else {
				hp += GetSupportHp(set_id, row_pos, col_pos);
			}
		}
		return hp;
	}

	/// <summary>
	/// 戦闘開始時の最大HPを求める(リーダーのHPのみ)
	/// </summary>
	/// <param name="set_id">Set_id.</param>
	/// <param name="row_pos">Row_pos.</param>
	public int GetBattleMaxHp(int set_id, int row_pos)
	{
		int hp = 0;
		// The result is the column 1 card's HP or 0: both branches break on the first pass, so
		// later columns are never read.
		for (int col_pos = 1; col_pos < DECK_COL_MAX; ++col_pos) {
			CardInfo cardInfo = GetCardInfo(set_id, row_pos, col_pos);
			if (cardInfo == null) {
				break; //カードが見つからなかったら, ループを抜ける
			}
			else if (col_pos == 1) {
				hp += cardInfo.hp;
				break; //見つかった場合, リーダーのHPのみ加算
			}
		}
		return hp;
	}

	public int GetSetHp(int set_id)
	{
		int hp = 0;
		for (int row_pos = 1; row_pos <= DECK_ROW_MAX; ++row_pos) {
			// Each row includes the character, the main card and scaled supports, unlike
			// GetBattleMaxHp.
			hp += GetRowHp(set_id, row_pos);
		}
		return hp;
	}
	public int GetTotalHp()
	{
		int hp = 0;
		for (int set_id = 1; set_id <= PLAYER_DECK_SET_MAX; ++set_id) {
			hp += GetSetHp(set_id);
		}
		return hp;
	}

	public CharacterInfo GetCharacterInfo(int set_id, int row_pos)
	{
		DeckSet deckSet;
		deckSets.TryGetValue(set_id, out deckSet);
		if (deckSet == null) {
			return null;
		}
		BattleCard row;
		deckSet.battleCards.TryGetValue(row_pos, out row);
		if (row == null) {
			return null;
		}
		DeckCardInfo col;
		row.cardIdList.TryGetValue(0, out col);
		if ((col == null) || (col.userCardId == 0)) {
			return null;
		}
		// A new CharacterInfo is built on every call, so each stat getter for column 0 builds its
		// own.
		CharacterInfo charInfo = new CharacterInfo(col.userCardId);
		return charInfo;
	}
	public CardInfo GetCardInfo(int set_id, int row_pos, int col_pos)
	{
		DeckSet deckSet;
		deckSets.TryGetValue(set_id, out deckSet);
		if (deckSet == null) {
			return null;
		}
		BattleCard row;
		deckSet.battleCards.TryGetValue(row_pos, out row);
		if (row == null) {
			return null;
		}
		DeckCardInfo col;
		row.cardIdList.TryGetValue(col_pos, out col);
		if (col == null) {
			return null;
		}
		// Column 0 yields null unless a CardInfo was assigned to it directly, because the
		// userCardId setter never resolves one there.
		return col.cardInfo;
	}

	// 敵キャラ用★
	public void SetCardInfo(CardInfo cardInfo, int set_id, int row_pos, int col_pos, bool isPlayerDeck = false)
	{
        // Enemy decks may hold up to 5 sets; the flag narrows the limit to the player's 1.
        int SET_MAX = isPlayerDeck ? PLAYER_DECK_SET_MAX : ENEMY_DECK_SET_MAX;

        if ((set_id < 1) || (SET_MAX < set_id)) {
			DebugTool.Log("set_idが不正");
			return;
		}
		if ((row_pos < 1) || (DECK_ROW_MAX < row_pos)) {
			DebugTool.Log("row_posが不正");
			return;
		}
		// Column 0 is rejected, so this method cannot place a CardInfo in the character slot.
		if ((col_pos < 1) || (DECK_COL_MAX < col_pos)) {
			DebugTool.Log("col_posが不正");
			return;
		}
        if (!deckSets.ContainsKey(set_id))
        {
         	// Sets 2 to 5 of an enemy deck are created here, with set_id left at 0.
         	deckSets.Add(set_id, new DeckSet());
		}
		if (!deckSets[set_id].battleCards.ContainsKey(row_pos)) {
			deckSets[set_id].battleCards.Add(row_pos, new BattleCard());
		}
		if (!deckSets[set_id].battleCards[row_pos].cardIdList.ContainsKey(col_pos)) {
			DeckCardInfo info = new DeckCardInfo();
			info.col_pos = col_pos;
			deckSets[set_id].battleCards[row_pos].cardIdList.Add(col_pos, info);
		}
		// Assigning through the cardInfo setter sets the slot's user card id to -1.
		deckSets[set_id].battleCards[row_pos].cardIdList[col_pos].cardInfo = cardInfo;
		return;
	}

	public List<CardInfo> GetAllCardInfoList(bool withoutNull = true)
	{
		List<CardInfo> cardInfos = new List<CardInfo>();
		// Only set 1 is visited, so sets added by SetCardInfo are left out. With withoutNull
		// false, empty slots appear as null.
		for (int set_id = 1; set_id <= PLAYER_DECK_SET_MAX; ++set_id) {
			for (int row_pos = 1; row_pos <= DECK_ROW_MAX; ++row_pos) {
				for (int col_pos = 1; col_pos <= DECK_COL_MAX; ++col_pos) {
					CardInfo cardInfo = GetCardInfo(set_id, row_pos, col_pos);
					if (withoutNull && (cardInfo == null)) {
						continue;
					}
					cardInfos.Add(cardInfo);
				}
			}
		}
		return cardInfos;
	}
	public CardInfo GetLeaderCardInfo()
	{
		// Uses the set count as the id, which is the last set when ids run 1 to n: a player deck
		// reads set 1, and an enemy deck with five sets reads set 5.
		return GetCardInfo(deckSets.Count, 1, 1);
	}
	public CardInfo GetMainCardInfo(int set_id = 1)
	{
		CardInfo cardInfo = GetCardInfo(set_id, 1, 1);
		return cardInfo;
	}
	public Dictionary<int, CardInfo> GetMainCardInfoList()
	{
		Dictionary<int, CardInfo> ret = new Dictionary<int, CardInfo>();
		for (int set_id = 1; set_id <= PLAYER_DECK_SET_MAX; ++set_id) {
			CardInfo cardInfo = GetCardInfo(set_id, 1, 1);
			ret.Add(set_id, cardInfo);
		}
		return ret;
	}
	public Dictionary<int, CardInfo> GetBattleCardInfoList(int set_id = 1)
	{
		Dictionary<int, CardInfo> ret = new Dictionary<int, CardInfo>();
		for (int row_pos = 1; row_pos <= DECK_ROW_MAX; ++row_pos) {
			CardInfo cardInfo = GetCardInfo(set_id, row_pos, 1);
			ret.Add(row_pos, cardInfo);
		}
		return ret;
	}

	public int GetSupportSetNum(int set_id, int row_pos)
	{
		int charId = GetCardId(set_id, row_pos, 1);
		// A row with nothing in column 1 counts 0, but a -1 id left by a direct CardInfo
		// assignment still passes.
		if (charId == 0) {
			return 0;
		}
		int supNum = 0;
		foreach (KeyValuePair<int, DeckCardInfo> deckCard in deckSets[set_id].battleCards[row_pos].cardIdList) {
			// リーダーはスキップする
			if (deckCard.Key == 1) {
				continue;
			}
			// Deck's own methods never put a CardInfo in column 0, so this normally counts the
			// filled columns 2 and 3.
			if (deckCard.Value.cardInfo != null) {
				++supNum;
			}
		}
		return supNum;
	}

	// 限界突破最大数取得
	public int GetSupportSetMax(int set_id, int row_pos)
	{
		// The character is read from set 1 through GetCharacterType, whatever set_id is passed;
		// the maximum is artsAdd + 1.
		int charType = GetCharacterType(row_pos);
		CharacterInfo character = new CharacterInfo(charType);
		int setMax = (character.artsAdd + 1);
		return setMax;
	}

	// ユーザーカードIDから、配置場所取得
	public UserData.Slot GetDeckPos(int user_card_id)
	{
		foreach (KeyValuePair<int, DeckSet> set in this.deckSets) {
			foreach (KeyValuePair<int, BattleCard> row in set.Value.battleCards) {
				foreach (KeyValuePair<int, DeckCardInfo> col in row.Value.cardIdList) {
					// Column 0 is excluded, so character ids are never found. Every set is
					// searched, the first match in enumeration order wins, and null means the id
					// is not placed.
					if ((col.Key > 0) && (user_card_id == col.Value.userCardId)) {
						return new UserData.Slot(){
							user_card_id = col.Value.userCardId,
							set_id = set.Key,
							row_pos = row.Key,
							col_pos = col.Key,
						};
					}
				}
			}
		}
		return null;
	}

	// ユーザーカードID、配置場所の一覧取得(UIDをキーとした辞書で取得)
	public Dictionary<int, UserData.Slot> GetAllDeckPos()
	{
		Dictionary<int, UserData.Slot> ret = new Dictionary<int, UserData.Slot>();
		foreach (KeyValuePair<int, DeckSet> set in this.deckSets) {
			foreach (KeyValuePair<int, BattleCard> row in set.Value.battleCards) {
				foreach (KeyValuePair<int, DeckCardInfo> col in row.Value.cardIdList) {
					// Only positive ids are keyed, and Dictionary.Add throws ArgumentException if
					// the same user card id sits in two slots.
					if ((col.Key > 0) && (col.Value.userCardId > 0)) {
						UserData.Slot pos = new UserData.Slot(){
							user_card_id = col.Value.userCardId,
							set_id = set.Key,
							row_pos = row.Key,
							col_pos = col.Key,
						};
						ret.Add(col.Value.userCardId, pos);
					}
				}
			}
		}
		return ret;
	}

	// 左なめ
	public void Cleaning()
	{
		// A snapshot of column 0 for each row of set 1, taken before any move, so the moves below
		// do not change which rows are visited.
		Dictionary<int, int> characterInfos = GetCharacterTypeList();
		int pos = 1;
		foreach (KeyValuePair<int, int> character in characterInfos) {
			if (character.Value > 0) {
				// Moves a row that has a character up to the next free position and leaves a blank
				// row behind. For example, with characters only in rows 2 and 3, row 2 moves to 1,
				// then row 3 moves to 2, and row 3 becomes blank. The row previously at pos has no
				// character and is replaced.
				if (pos < character.Key) {
					BattleCard blank = new BattleCard();
					blank.row_pos = character.Key;
					deckSets[1].battleCards[pos] = deckSets[1].battleCards[character.Key];
					deckSets[1].battleCards[pos].row_pos = pos;
					deckSets[1].battleCards[character.Key] = blank;
				}
				++pos;
			}
		}
		return;
	}

	public static void copy(Deck To, Deck From)
	{
		To.deck_id = From.deck_id;
		for (int set_id = 1; set_id <= PLAYER_DECK_SET_MAX; ++set_id) {
			for (int row_pos = 1; row_pos <= DECK_ROW_MAX; ++row_pos) {
				for (int col = 0; col <= DECK_COL_MAX; ++col) {
					// Copies references, so both decks share the same DeckCardInfo objects: a
					// later userCardId change shows in both, while Clear on either deck replaces
					// its entries and separates them. To must already contain set 1 and rows 1 to
					// 3.
					To.deckSets[set_id].battleCards[row_pos].cardIdList[col] = From.deckSets[set_id].battleCards[row_pos].cardIdList[col];
				}
			}
		}

	}
	
}
