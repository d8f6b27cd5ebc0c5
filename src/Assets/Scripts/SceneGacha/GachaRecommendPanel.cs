/*
 * Two NGUI panels that show gacha data: the recommend panel lists pickup cards, recommended cards
 * and per-rarity rates, and the result panel lists the cards from a draw. Each panel's
 * coInitialize coroutine hides a template object, destroys earlier clones, then clones the
 * template once per entry and fills the clone's labels from master data. After that it activates
 * the panel and repositions its grids and tables. Templates are looked up lazily and cached in
 * fields, and the first lookup writes localized heading labels onto the template so every clone
 * inherits them. The back button is registered at the end of initialization and removed on close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SceneGacha
{
	//=========================================================
	// おすすめパネル.
	// 以下のアウトゲームデータのみを表示、柔軟性無し
	//=========================================================
	public class GachaRecommendPanel : MonoBehaviour
	{
		//=========================================================
		// 変数
		//=========================================================
		GameObject pickupCardBase = null;
		/// <summary>
		/// Template objects cached by the Get...Base accessors; clones are instantiated from them
		/// under the same parent, and DeleteGameObjects skips them so they survive between opens.
		/// </summary>
		GameObject recommendCardBase = null;
		GameObject persBase = null;

		bool isCompleteAddPickupCards;
		/// <summary>
		/// Set by the Add methods once they finish, including on empty input; coInitialize waits
		/// only on the pickup and recommend flags.
		/// </summary>
		bool isCompleteAddRecommendCards;
		bool isCompleteAddPers;

		//=========================================================
		// イベント
		//=========================================================
		void Awake()
		{
			// Wires the Background child of Button_Back to send OnButtonBack to this object; done
			// once, when the component wakes.
			GameObject obj = Util.Find( gameObject, "Button_Back/Background", true );
			main.SetButtonMessage( obj, "OnButtonBack", gameObject );
		}

		public void OnButtonBack()
		{
			// The back-button registration is removed here before UnInitialize runs;
			// GachaResultPanel does this removal inside its UnInitialize instead.
			BackButtonController.Remove();
			// 閉じる
			UnInitialize();
		}

		//=========================================================
		// 初期化
		//=========================================================
		/// <summary>
		/// pCards  : アウトゲームから取得した pickupCards
		/// rCards  : アウトゲームから取得した recommendCards
		/// persList: アウトゲームから取得した persList
		/// </summary>.
		public IEnumerator coInitialize(List<GachaCard> pCards, List<GachaCard> rCards, Dictionary<int, int> persList)
		{
			DebugTool.Log( string.Empty );
			// ピックアップ と おすすめ 用のバーを表示しないように隠しておく
			GetPickupCardBase().SetActive( false );
			GetRecommendCardBase().SetActive( false );
			GetPersBase().SetActive( false );

			// 複製が終わったかどうかのフォルダーを初期化しておく
			isCompleteAddPickupCards = false;
			// Both flags are cleared so the wait loop below tracks this call's Add methods rather
			// than a previous open.
			isCompleteAddRecommendCards = false;

			// 削除してから
			DeleteGameObjects();
			// ピックアップのカード を追加
			AddPickupCards( pCards );
			// おすすめのカード を追加
			AddRecommendCards( rCards );
			// レアリティごとの出現率 を追加
			AddRarityPers( persList );

			// ピックアップカードと、おすすめのカードをそれぞれ複製できるまで待機
			while( !isCompleteAddPickupCards || !isCompleteAddRecommendCards )
			{
				// Both Add methods run synchronously and set their flags before returning, so
				// after the calls above this loop exits on its first check; each yield would
				// otherwise wait one frame.
				yield return 0;
			}

			// タイトル, 説明
			main.SetLabelText( "messageTitle", MasterDB.GetMessageGachaByCode("RECOMMEND_TITLE"), Util.Find( gameObject, "BG", true ) );
			// ListMenu001 to ListMenu004 are the pickup, recommend, rates and caution sections;
			// each heading is filled from the gacha message table by code.
			main.SetLabelText( "subTitle", MasterDB.GetMessageGachaByCode("RECOMMEND_PICKUP_TITLE"), Util.Find( gameObject, "ListMenu001/title", true ) );
			main.SetLabelText( "subTitle", MasterDB.GetMessageGachaByCode("RECOMMEND_RECOMMEND_TITLE"), Util.Find( gameObject, "ListMenu002/title", true ) );
			main.SetLabelText( "subTitle", MasterDB.GetMessageGachaByCode("RECOMMEND_PERS_TITLE"), Util.Find( gameObject, "ListMenu003/title", true ) );
			main.SetLabelText( "subTitle", MasterDB.GetMessageGachaByCode("RECOMMEND_CAUTION_TITLE"), Util.Find( gameObject, "ListMenu004/title", true ) );
			main.SetLabelText( "Label", MasterDB.GetMessageGachaByCode("RECOMMEND_CAUTION"), Util.Find( gameObject, "ListMenu004/contents", true ) );

			// スクロールバー初動端へ
			Util.GetComponent<UIScrollBar>( Util.Find( gameObject, "UIPanel (Scroll Bar)", true ), true ).scrollValue = 0f;
			// パネル表示
			gameObject.SetActive( true );
			//これをやらないとStatusが位置ずれ起こる
			Util.GetComponent<UIGrid>( GetPickupCardBase().transform.parent.gameObject, true).Reposition();
			Util.GetComponent<UITable>( GetRecommendCardBase().transform.parent.gameObject, true ).Reposition();
			// The panel is activated before these calls so NGUI lays out live children; the inner
			// grid and tables go first, then the outer table after one frame, then the recommend
			// table again.
			Util.GetComponent<UITable>( GetPersBase().transform.parent.gameObject, true ).Reposition();

			// Each yield lets a frame pass so the layout from the previous Reposition is applied
			// before the next one measures it.
			yield return 0;
			//ここで再度行う
			Util.GetComponent<UITable>( Util.Find( gameObject, "Window1textPanel/UITable", true ), true ).Reposition();

			yield return 0;
			//ここで再度行う。全体の設定が終わったら都度設定しないと位置ずれ起こる
			Util.GetComponent<UITable>( GetRecommendCardBase().transform.parent.gameObject, true ).Reposition();

			// Repeats the earlier scroll reset now that all repositioning is done.
			Util.Find( gameObject, "UIPanel (Scroll Bar)", true ).GetComponent<UIScrollBar>().scrollValue = 0f;
			// パネル内のオブジェクト にカードをドラッグできるように WidgetCollider を生成
			NGUITools.AddWidgetCollider( Util.Find( gameObject, "ListMenu001", true ) );
			NGUITools.AddWidgetCollider( Util.Find( gameObject, "ListMenu002", true ) );
			NGUITools.AddWidgetCollider( Util.Find( gameObject, "ListMenu003", true ) );
			NGUITools.AddWidgetCollider( Util.Find( gameObject, "ListMenu004", true ) );

			// The back button is routed to OnButtonBack only after setup has completed.
			BackButtonController.SetTarget( gameObject, "OnButtonBack" );

			yield break;
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public void UnInitialize()
		{
			// The panel is hidden, then the clones are destroyed. The pickup and recommend
			// template caches are cleared so the next open finds them again and rewrites their
			// headings. persBase stays cached.
			DebugTool.Log( string.Empty );
			// パネル非表示
			gameObject.SetActive( false );
			// 複製したカードを削除
			DeleteGameObjects();
			// 閉じるパネルから戻れる
			pickupCardBase = null;
			recommendCardBase = null;
		}

		private GameObject GetPickupCardBase()
		{
			// The first call finds the template and writes its headings as the MAX message, a
			// space, then the stat message. For example, messages "M" and "HP" give "M HP". Later
			// calls return the cache.
			if( pickupCardBase == null )
			{
				pickupCardBase = Util.Find( gameObject, "ListMenu001/contents/contents", true );
				string maxText = MasterMessage.GetMessage( MasterMessage.Situation.CardInfo, "MAX" ) + " ";
				main.SetLabelText( "Status/LabelTitleHP" , maxText + MasterMessage.GetMessage( MasterMessage.Situation.CardInfo, "HP" ), pickupCardBase );
				main.SetLabelText( "Status/LabelTitleATK", maxText + MasterMessage.GetMessage( MasterMessage.Situation.CardInfo, "ATK" ), pickupCardBase );
				main.SetLabelText( "Status/LabelTitleDEF", maxText + MasterMessage.GetMessage( MasterMessage.Situation.CardInfo, "DEF" ), pickupCardBase );
				main.SetLabelText( "Lv/LabelTitleLv"     , MasterMessage.GetMessage( MasterMessage.Situation.CardInfo, "LV" ), pickupCardBase );
			}
			return pickupCardBase;
		}

		private GameObject GetRecommendCardBase()
		{
			if( recommendCardBase == null )
			{
				// The recommend template is Card1, and its heading children are named
				// LabelTitleMax*, unlike the pickup template. No level heading is written here.
				recommendCardBase = Util.Find( gameObject, "ListMenu002/contents/Card1", true );
				string maxText = MasterMessage.GetMessage( MasterMessage.Situation.CardInfo, "MAX" ) + " ";
				main.SetLabelText( "Status/LabelTitleMaxHP", maxText + MasterMessage.GetMessage( MasterMessage.Situation.CardInfo, "HP" ), recommendCardBase );
				main.SetLabelText( "Status/LabelTitleMaxATK", maxText + MasterMessage.GetMessage( MasterMessage.Situation.CardInfo, "ATK" ), recommendCardBase );
				main.SetLabelText( "Status/LabelTitleMaxDEF", maxText + MasterMessage.GetMessage( MasterMessage.Situation.CardInfo, "DEF" ), recommendCardBase );
			}
			return recommendCardBase;
		}

		private GameObject GetPersBase()
		{
			if( persBase == null )
			{
				// The rates template has no headings to localize, so it is only looked up and
				// cached.
				persBase = Util.Find( gameObject, "ListMenu003/contents/contents", true );
			}
			return persBase;
		}

		public void AddPickupCards( List<GachaCard> gachaCards )
		{
			GameObject cardBase = GetPickupCardBase();
			// A null or empty list hides the whole section (the template's grandparent), and still
			// sets the flag so coInitialize's wait ends.
			if( gachaCards == null || gachaCards.Count == 0 )
			{
				cardBase.transform.parent.parent.gameObject.SetActive( false );
				isCompleteAddPickupCards = true;
				return; // pickupの情報がない
			}
			else
			{
				// Shows the section again in case an earlier open with no pickup cards hid it.
				cardBase.transform.parent.parent.gameObject.SetActive( true );
			}

			// Clone names are 1-based and zero-padded to four digits, so they compare in list
			// order: the first is "0001" and the tenth is "0010".
			int idx = 0;
			foreach( GachaCard data in gachaCards )
			{
				//複製
				GameObject obj = Instantiate( cardBase ) as GameObject;
				obj.transform.parent = cardBase.transform.parent;
				obj.transform.localPosition = cardBase.transform.localPosition;
				obj.transform.localRotation = cardBase.transform.localRotation;
				obj.transform.localScale = cardBase.transform.localScale;
				obj.name = string.Format( "{0:D4}", idx += 1 );

				// Builds the card shown on the face from the record's id, level and rank.
				CardInfo cardInfo = MasterDBUtil.MakeCardInfo( data.cardId, data.cardLevel, data.cardRank );
				// SetCardFace returns the card-front object, which gets a UIDragPanelContents
				// pointing at the panel's draggable table so that dragging on a card scrolls the
				// list.
				GameObject cardFrontObj = main.SetCardFace( obj, cardInfo );

				UIDragPanelContents uiContents = cardFrontObj.GetComponent<UIDragPanelContents>();
				if( uiContents == null ) uiContents = cardFrontObj.AddComponent<UIDragPanelContents>();
				uiContents.draggablePanel = Util.Find( gameObject, "Window1textPanel/UITable", true ).GetComponent<UIDraggablePanel>();

				// 名前
				main.SetLabelText( "01_LabelName", cardInfo.name, obj );

				// HP/ATK
				MasterDBCardInfo.Row masterCardInfo = MasterDBCardInfo.ByCardID( cardInfo.cardID );
				// The displayed stats are for a maximal copy: level is the rarity's max level plus
				// 20, and rank is 5. For example, card_level_max 50 gives a card built at level
				// 70, rank 5. A stat whose master max is not positive shows "-".
				MasterDBCardRarity.Row masterCardRarity = MasterDBCardRarity.ByCardRarity( cardInfo.rarity, cardInfo.cardMode );
				int level = masterCardRarity.card_level_max + 20;
				CardInfo parameterMaxCard = MasterDBUtil.MakeCardInfo( cardInfo.cardID, level, 5 );
				main.SetLabelText( "Status/01_LabelHP" , ( masterCardInfo.hp_max  > 0 ) ? parameterMaxCard.hp.ToString() : "-", obj );
				main.SetLabelText( "Status/01_LabelATK", ( masterCardInfo.atk_max > 0 ) ? parameterMaxCard.atk.ToString() : "-", obj );
				main.SetLabelText( "Status/01_LabelDEF", ( masterCardInfo.def_max > 0 ) ? parameterMaxCard.def.ToString() : "-", obj );

				// Lv / 限界突破
				Util.Find( obj, "Lv"  , true ).SetActive( false );
				Util.Find( obj, "Rank", true ).SetActive( false );

				// スキル
				string detailSkill = string.Empty;
				// A skill shows only when superCombo exists with a positive id; otherwise the Off
				// tag shows, the text is empty and the cost row is hidden.
				bool showSkill = ( cardInfo.superCombo != null && cardInfo.superCombo.superComboId > 0 );
				Util.Find( obj, "Skill/TagSkill"   , true ).SetActive( showSkill );
				Util.Find( obj, "Skill/TagSkillOff", true ).SetActive( ! showSkill );
				detailSkill = ( showSkill ) ? cardInfo.superCombo.detail : string.Empty;
				main.SetLabelText( "Skill/01_LabelSkillTxt", detailSkill, obj );
				// SPコストの表示
				GameObject costBase = Util.Find( obj, "Skill/Cost", true );
				costBase.SetActive( showSkill );
				if( showSkill )
				{
					// Lights CostOn1 to CostOn3 up to the skill cost: a cost of 2 turns on 1 and 2
					// and turns off 3, and any cost of 3 or more lights all three.
					for( int i = 1; i <= 3; ++i )
					{
						Util.Find( costBase, "CostOn" + i, true ).SetActive( i <= cardInfo.superCombo.skillCost );
					}
				}

				//表示
				obj.SetActive( true );
			}

			// Set only after every clone is built; the early return above sets it too.
			isCompleteAddPickupCards = true;
		}

		public void AddRecommendCards( List<GachaCard> gachaCards )
		{
			// Same flow as AddPickupCards, but only the name and max HP/ATK/DEF are filled; level,
			// rank and skill children of the clone are not touched.
			GameObject cardBase = GetRecommendCardBase();
			if( gachaCards == null || gachaCards.Count == 0 )
			{
				cardBase.transform.parent.parent.gameObject.SetActive( false );
				isCompleteAddRecommendCards = true;
				return; // recommendの情報がない
			}
			else
			{
				cardBase.transform.parent.parent.gameObject.SetActive( true );
			}

			int idx = 0;
			foreach( GachaCard data in gachaCards )
			{
				//複製
				GameObject obj = Instantiate( cardBase ) as GameObject;
				obj.transform.parent = cardBase.transform.parent;
				obj.transform.localPosition = cardBase.transform.localPosition;
				obj.transform.localRotation = cardBase.transform.localRotation;
				obj.transform.localScale = cardBase.transform.localScale;
				obj.transform.parent = cardBase.transform.parent;
				obj.name = string.Format( "{0:D4}", idx += 1 );

				CardInfo cardInfo = MasterDBUtil.MakeCardInfo( data.cardId, data.cardLevel, data.cardRank );
				GameObject cardFrontObj = main.SetCardFace( obj, cardInfo );

				// 名前
				main.SetLabelText( "01_LabelName", cardInfo.name, obj );

				// HP/ATK
				MasterDBCardInfo.Row masterCardInfo = MasterDBCardInfo.ByCardID( cardInfo.cardID );
				MasterDBCardRarity.Row masterCardRarity = MasterDBCardRarity.ByCardRarity( cardInfo.rarity, cardInfo.cardMode );
				int level = masterCardRarity.card_level_max + 20;
				CardInfo parameterMaxCard = MasterDBUtil.MakeCardInfo( cardInfo.cardID, level, 5 );
				main.SetLabelText( "Status/01_LabelHP" , ( masterCardInfo.hp_max  > 0 ) ? parameterMaxCard.hp.ToString()  : "-", obj );
				main.SetLabelText( "Status/01_LabelATK", ( masterCardInfo.atk_max > 0 ) ? parameterMaxCard.atk.ToString() : "-", obj );
				main.SetLabelText( "Status/01_LabelDEF", ( masterCardInfo.def_max > 0 ) ? parameterMaxCard.def.ToString() : "-", obj );


				UIDragPanelContents uiContents = cardFrontObj.GetComponent<UIDragPanelContents>();
				if( uiContents == null ) uiContents = cardFrontObj.AddComponent<UIDragPanelContents>();
				uiContents.draggablePanel = Util.Find( gameObject, "Window1textPanel/UITable", true ).GetComponent<UIDraggablePanel>();

				//表示
				obj.SetActive( true );
			}

			isCompleteAddRecommendCards = true;
		}

		/// <summary>
		/// persList must not be null, since there is no null check before the foreach. An empty
		/// dictionary adds no rows, and the rates section is not hidden in that case.
		/// </summary>
		public void AddRarityPers( Dictionary<int, int> persList )
		{
			GameObject persBase = GetPersBase();

			foreach( KeyValuePair<int, int> pair in persList )
			{
				//複製
				GameObject obj = Instantiate( persBase ) as GameObject;
				obj.transform.parent = persBase.transform.parent;
				obj.transform.localPosition = persBase.transform.localPosition;
				obj.transform.localRotation = persBase.transform.localRotation;
				obj.transform.localScale = persBase.transform.localScale;
				obj.transform.parent = persBase.transform.parent;
				// The name is 100 minus the rarity id, so higher rarities get smaller names:
				// rarity 5 gives "95" and rarity 3 gives "97".
				obj.name = string.Format( "{0}", ( 100 - pair.Key ) );
				// The rarity name is looked up with card mode 1 for every row.
				main.SetLabelText( "rarity", MasterDBCardRarity.ByCardRarity( pair.Key, 1 ).rarity_name, obj );
				// The stored value is divided by 1000 and shown with three decimals: 12345 becomes
				// "12.345".
				main.SetLabelText( "ratio", ( pair.Value / 1000f).ToString( "0.000" ), obj );

				//表示
				obj.SetActive( true );
			}

			// Set after all rows are added; coInitialize does not wait on this flag.
			isCompleteAddPers = true;
			return;
		}

		/// <summary>
		/// For each section, destroys everything Util.GetAllChild returns for the template's parent
		/// except the template. Destroy takes effect at the end of the frame, so removed clones
		/// stay in the hierarchy for the rest of that frame.
		/// </summary>
		public void DeleteGameObjects()
		{
			//ピックアップカード
			GameObject basePickUpObject = GetPickupCardBase();
			foreach( GameObject obj in Util.GetAllChild( basePickUpObject.transform.parent.gameObject ) )
			{
				if( basePickUpObject != obj ) Destroy( obj );
			}

			//おすすめカード
			GameObject baseRecommendObject = GetRecommendCardBase();
			foreach( GameObject obj in Util.GetAllChild( baseRecommendObject.transform.parent.gameObject ) )
			{
				if( baseRecommendObject != obj ) Destroy( obj );
			}

			//レアリティごと出現率
			GameObject basePersObject = GetPersBase();
			foreach( GameObject obj in Util.GetAllChild( basePersObject.transform.parent.gameObject ) )
			{
				if( basePersObject != obj ) Destroy( obj );
			}

		}
	}

	//=========================================================
	// ガチャ 結果パネル
	// ガチャリストから引いた結果を表示するパネル
	// 以下のアウトゲームデータのみを表示、柔軟性無し
	//=========================================================
	public class GachaResultPanel : MonoBehaviour
	{
		//=========================================================
		// 変数
		//=========================================================

		GameObject cardBase = null;

		//複製が終わったかどうかのフォルダー
		//コルーチンが正しく動かず複製が終わっていないのに位置情報を先に取得しているため
		bool isCompleteAddCards;

		//=========================================================
		// イベント
		//=========================================================
		void Awake()
		{
			// Wires the Background child of Button_Close to send OnButtonBack to this object.
			GameObject obj = Util.Find( gameObject, "Button_Close/Background", true );
			main.SetButtonMessage( obj, "OnButtonBack", gameObject );
		}

		public void OnButtonBack()
		{
			// 閉じる
			UnInitialize();
		}

		/// <summary>
		/// gachaCards must not be null, because AddCards iterates it without a check. An empty list
		/// produces only the title and an empty table.
		/// </summary>
		public IEnumerator coInitialize( List<GachaCard> gachaCards )
		{

			DebugTool.Log( string.Empty );
			// アニメーション対象用のカードを表示しないように隠しておく
			GetCardBase().SetActive( false );

			//複製が終わったかどうかのフォルダーを初期化しておく
			isCompleteAddCards = false;

			//カード生成
			AddCards( gachaCards );

			//カード複製が出来るまで待機
			while (!isCompleteAddCards)
			{
				// AddCards sets the flag synchronously, so this loop exits on its first check.
				yield return 0;
			}

			// スクロールバー初動端へ
			Util.GetComponent<UIScrollBar>( Util.Find( gameObject, "UIPanel (Scroll Bar)", true ), true ).scrollValue = 0f;
			// パネル表示
			gameObject.SetActive( true );
			// Label を表示する位置が異なるので、UITableを利用して位置情報を再計算する
			UITable uiTable = Util.GetComponent<UITable>( Util.Find( gameObject, "Window1textPanel/UITable", true ), true );
			uiTable.sorted = true; // レアリティが変わった時にUITableで表示順を変更するので、必ずソートする
			// Sorting works by clone name, which AddCards builds to put higher rarities first.
			uiTable.Reposition();

			BackButtonController.SetTarget( gameObject, "OnButtonBack" );

			yield break;
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public void UnInitialize()
		{
			// Removing the back-button registration here means both the close button and any
			// direct call unregister it.
			BackButtonController.Remove();

			DebugTool.Log( string.Empty );
			// パネル非表示
			gameObject.SetActive( false );
			// 複製したカードを削除
			DeleteGameObjects();
			// 閉じるパネルから戻れる
			cardBase = null;
		}

		private GameObject GetCardBase()
		{
			// The result template is ListMenu001 itself, and its headings are the plain stat and
			// LV messages, without the MAX prefix the recommend panel uses.
			if( cardBase == null )
			{
				//カードオブジェクト
				cardBase = Util.Find( gameObject, "ListMenu001", true );

				//テキスト等の表示言語切り替え
				main.SetLabelText( "Status/LabelTitleHP" , MasterMessage.GetMessage( MasterMessage.Situation.CardInfo, "HP" ), cardBase );
				main.SetLabelText( "Status/LabelTitleATK", MasterMessage.GetMessage( MasterMessage.Situation.CardInfo, "ATK" ), cardBase );
				main.SetLabelText( "Status/LabelTitleDEF", MasterMessage.GetMessage( MasterMessage.Situation.CardInfo, "DEF" ), cardBase );
				main.SetLabelText( "Lv/LabelTitleLv"     , MasterMessage.GetMessage( MasterMessage.Situation.CardInfo, "LV" ), cardBase );
			}
			return cardBase;
		}

		//カード生成
		private void AddCards( List<GachaCard> gachaCards )
		{
			//タイトル
			main.SetLabelText( "messageTitle", MasterDB.GetMessageGachaByCode( "RESULT_TITLE" ), Util.Find( gameObject, "BG", true ) );

			//複製
			int idx = 0;
			// This local shadows the field with the same template returned by GetCardBase.
			GameObject cardBase = GetCardBase();
			foreach( GachaCard data in gachaCards )
			{
				//複製
				GameObject obj = Instantiate( cardBase ) as GameObject;
				obj.transform.parent = cardBase.transform.parent;
				obj.transform.localPosition = cardBase.transform.localPosition;
				obj.transform.localRotation = cardBase.transform.localRotation;
				obj.transform.localScale = cardBase.transform.localScale;

				CardInfo cardInfo = MasterDBUtil.MakeCardInfo( data.cardId, data.cardLevel, data.cardRank );
				GameObject cardFrontObj = main.SetCardFace( obj, cardInfo );

				UIDragPanelContents uiContents = cardFrontObj.GetComponent<UIDragPanelContents>();
				if( uiContents == null ) uiContents = cardFrontObj.AddComponent<UIDragPanelContents>();
				uiContents.draggablePanel = Util.Find( gameObject, "Window1textPanel/UITable", true ).GetComponent<UIDraggablePanel>();

				// The name is (100 − rarity) followed by a 4-digit draw index. For example, the
				// third card at rarity 5 is "950003" and the first at rarity 3 is "970001". A
				// name-sorted table therefore lists higher rarities first and keeps draw order
				// within a rarity.
				obj.name = string.Format( "{0}{1:D4}", ( 100 - cardInfo.rarity ), idx += 1 );

				// 名前
				main.SetLabelText( "01_LabelName", cardInfo.name, obj );

				// HP/ATK
				main.SetLabelText( "Status/01_LabelHP" , ( cardInfo.hp  > 0 ) ? cardInfo.hp.ToString() : "-", obj );
				main.SetLabelText( "Status/01_LabelATK", ( cardInfo.atk > 0 ) ? cardInfo.atk.ToString() : "-", obj );
				main.SetLabelText( "Status/01_LabelDEF", ( cardInfo.def > 0 ) ? cardInfo.def.ToString() : "-", obj );

				// Lv / 限界突破
				main.SetLabelText( "Lv/01_LabelArousal"   , cardInfo.level.ToString()       , obj );
				main.SetLabelText( "Lv/01_LabelArousalMax", cardInfo.cardMaxLevel.ToString(), obj );
				// Lights StarOn01 up to StarOn at RANK_MAX where the index is at most the card's
				// rank: rank 2 turns on StarOn01 and StarOn02.
				for( int i = 1; i <= Training.RANK_MAX; ++i  )
				{
					GameObject starObject = Util.Find( obj, string.Format( "Rank/StarOn{0:00}", i ), true );
					starObject.SetActive( cardInfo.rank >= i );
				}

				// スキル
				string detailSkill = string.Empty;
				bool showSkill = ( cardInfo.superCombo != null && cardInfo.superCombo.superComboId > 0 );
				Util.Find( obj, "Skill/TagSkill"   , true ).SetActive( showSkill );
				Util.Find( obj, "Skill/TagSkillOff", true ).SetActive( ! showSkill );
				detailSkill = ( showSkill ) ? cardInfo.superCombo.detail : string.Empty;
				main.SetLabelText( "Skill/01_LabelSkillTxt", detailSkill, obj );
				// SPコストの表示
				GameObject costBase = Util.Find( obj, "Skill/Cost", true );
				costBase.SetActive( showSkill );
				if( showSkill )
				{
					for( int i = 1; i <= 3; ++i )
					{
						Util.Find( costBase, "CostOn" + i, true ).SetActive( i <= cardInfo.superCombo.skillCost );
					}
				}

				//表示
				obj.SetActive( true );
			}

			isCompleteAddCards = true;
		}

		/// <summary>
		/// DeleteGameObjects関数
		/// </summary>
		private void DeleteGameObjects()
		{
			// Destroys every object returned for the table except the template. UnInitialize calls
			// this before clearing cardBase, so the comparison uses the cached template.
			foreach( GameObject obj in Util.GetAllChild( Util.Find( gameObject, "Window1textPanel/UITable", true ) ) )
			{
				if( obj == GetCardBase() ) continue;
				Destroy( obj );
			}
		}
	}
}
