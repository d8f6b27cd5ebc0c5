/*
 * Defines the JSON response shapes for the gacha list, draw and recommendation calls, and the
 * stand, gacha, card and rarity-rate records nested in them. The three response classes share the
 * same header fields (datetime, result, code, client and resource versions) and differ only in
 * their payload lists. A GachaStand holds its list of Gacha entries. Card lists use GachaCard,
 * which carries only id, type, level and rank. The panels rebuild full card info from the id,
 * level and rank.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace SceneGacha
{
	//---------------------------------
	// アウトゲームから供給されるデータ一式クラス Start
	//---------------------------------
	internal class GachaListData : JsonData
	{
		public DateTime datetime;
		public string   result;
		public int      code;
		public string   client_version;
		public string   resource_version;
		public List<GachaStand> gacha_stands;
	}
	//---------------------------------
	// アウトゲームから供給されるデータ一式クラス End
	//---------------------------------

	//---------------------------------
	// 抽選API
	// アウトゲームから供給されるデータ一式クラス Start
	//---------------------------------
	internal class GachaBuyData : JsonData
	{
		public DateTime datetime;
		public string   result;
		public int      code;
		public string   client_version;
		public string   resource_version;
		public List<GachaCard> gacha_cards;
	}
	//---------------------------------
	// 抽選API
	// アウトゲームから供給されるデータ一式クラス End
	//---------------------------------


	//---------------------------------
	// おすすめ情報取得 アウトゲームから供給されるデータ一式クラス Start
	//---------------------------------
	internal class GachaRecommendData : JsonData
	{
		public DateTime datetime;
		public string   result;
		public int      code;
		public string   client_version;
		public string   resource_version;

		public List<GachaCard>    pickupCards;
		public List<GachaCard>    recommendCards;
		public List<GachaPersData> persList;
	}
	internal class GachaPersData
	{
		public int rarity_id;
		public int pers;
	}
	//---------------------------------
	// おすすめ情報取得 アウトゲームから供給されるデータ一式クラス End
	//---------------------------------

	//---------------------------------
	// ガチャリスト
	// フィルタパネルを表示するために必要な差分データ
	// ( 引く時にも抽選種の情報と期間限定などの形でガチャを制御するのに必要 )
	//---------------------------------
	public class GachaStand
	{
		public int          gachaStandId;
		public string       gachaStandName;
		public string       gachaStandDescription;
		public string       bannerImage;
		/// <summary>
		/// GachaStandTab makes its tab send a button message only when this is false, so the
		/// selected stand's tab cannot be pressed.
		/// </summary>
		public bool         isSelect;

		public List<Gacha>  gachas;
	}
	public class Gacha
	{
		public int          gachaId;
		public int          gachaStandId;
		public int          stock;
		public int          gachaRoundMin;
		public int          gachaRoundMax;
		public int          paymentType;
		public long         paymentValue;
		public int          paymentAmount;
		public string       buyButtonMessage;
		//謎ガチャ限定

		public int       			gachaRound;
		public int       			gachaChallengeStatus;
		public string   			gachaChallengeEnd;
		public List<GachaCard>      challenge;
	}

	public class GachaCard
	{
		//CardInfoとかより絞る、個数はガチャリストやおすすめパネルに関係しない
		public long cardId;
		public int  cardType;
		public int	cardLevel;
		public int	cardRank;
	}

}
