// The scene table: for each scene that the code loads, its root objects (a path creates the objects on the way) and
// the components that the code finds by name or that drive the scene ("!Name": an object the scene holds inactive;
// "Method>Target": a button wired in the scene; a component's inspector values and clips as in the prefab table, Prefabs.cs).
// Scenes and prefabs themselves are not here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Turns a table of object paths and component specs into scene factories. Register puts one
/// factory per scene name into World.Scenes. Each factory calls Build, which walks or creates every
/// entry's path with Walk and then lets Add attach that entry's components and button wiring.
/// Values that Prefabs.Add defers run only after every entry has its objects, but button targets
/// are looked up at once. So the order of entries matters for buttons and not for deferred values.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Keyed by the name a scene is loaded under, as Program loads "Title2". Each inner array is
	/// one entry: element 0 is the object path, and every later element is one component spec or
	/// one "Method&gt;Target" button. An entry with only a path just makes sure its objects exist.
	/// A path listed again, such as Menu11Street in "main", reuses the object made earlier and adds
	/// more components to it.
	/// </summary>
	static readonly Dictionary<string, string[][]> Table = new Dictionary<string, string[][]>
	{
		{
			"Title2", new[]
			{
				new[] { "TitleRoot/UI Root (2D)/Camera/!Anchor_Title02/MovieScene", "SceneTest SceneList=LOGO,OPENING,TITLE" },
				new[] { "TitleRoot/UI Root (2D)/Camera/!Anchor_Title02/MovieScene/LOGO", "~Logo:0.5" },
				new[] { "TitleRoot/UI Root (2D)/Camera/!Anchor_Title02/MovieScene/OPENING", "~Opening:0.5" },
				new[] { "TitleRoot/MainObject", "WebUtil", "SfsTitle.Title2 MovieScene=/TitleRoot/UI Root (2D)/Camera/!Anchor_Title02/MovieScene", "TutorialSetupper" },
				new[] { "BackButtonController", "BackButtonController" },
				new[] { "TouchEffectCamera" },
				new[] { "TitleRoot/UI Root (2D)/Camera/!Anchor_Title02/PanelTitleEnd/MainTitle/!TouchScreen", "OnTouchScreen>TitleRoot/MainObject" },
				new[] { "TitleRoot/UI Root (2D)/Camera/!Anchor_Title02/PanelTitleEnd/MainTitle/!ButtonMigration" },
				new[] { "TitleRoot/UI Root (2D)/Camera/Anchor/!Panel(Agreement)/Button_Yes", "OnButtonAgreementYes>TitleRoot/MainObject" },
				new[] { "TitleRoot/UI Root (2D)/Camera/!Anchor_Migration/Panel(Migration_Input02)/Input", "UIInput" },
				new[] { "TitleRoot/UI Root (2D)/Camera/!Anchor_Migration/Panel(Migration_Input02)/Input/SerialCode", "UILabel" },
				new[] { "TitleRoot/UI Root (2D)/DialogCamera/!Panel(Menu99Dialog1)" },
				new[] { "TitleRoot/UI Root (2D)/DialogCamera/!Panel(Menu99Dialog2)" },
			}
		},
		{
			"CharacterMiniEvent", new[]
			{
				new[] { "CharacterMiniEventSceneTop", "CharacterMiniEventSceneTop" },
			}
		},
		{
			"Quest", new[]
			{
				new[] { "Quest UI Root (2D)" },
			}
		},
		{
			"CharacterEvent", new[]
			{
				new[] { "CharacterEventSceneTop", "CharacterEventSceneTop" },
			}
		},
		{
			"Background", new[]
			{
				new[] { "BackgroundTop" },
			}
		},
		{
			"Battle", new[]
			{
				new[] { "BattleSceneTop2", "BattleSceneTop2" },
			}
		},
		{
			"Gacha", new[]
			{
				new[] { "Gacha/UI Root (GachaCommon)" },
				new[] { "Gacha/UI Root (GachaCommon2)" },
				new[] { "Gacha/UI Root (SkipScene4)" },
				new[] { "Gacha/UI Root (GachaCam)" },
				new[] { "Gacha/UI Root (GachaCommon)/!scene3/UI Root (Card)/CardFace" },
				new[] { "Gacha/UI Root (GachaCommon)/!scene3_10ren/UI Root (Card)/CardFace" },
				new[] { "Gacha/UI Root (GachaCommon2)/!scene3/UI Root (Card)/CardFace" },
				new[] { "Gacha/UI Root (GachaCommon2)/!scene3_10ren/UI Root (Card)/CardFace" },
				new[] { "Gacha/UI Root (GachaCommon)/!scene3_10ren", "AnimationEvent", "~CardOpen:1:OnEventName:CardOpen" },
				new[] { "Gacha/UI Root (GachaCommon2)/!scene3_10ren", "AnimationEvent", "~CardOpen:1:OnEventName:CardOpen" },
			}
		},
		{
			"EventMarathon", new[]
			{
				new[] { "UIRootMarathon/Camera/Anchor(Menu)/!PanelMarathonTop", "MarathonTopPanel" },
				new[] { "UIRootMarathon/Camera/Anchor(Menu)/!PanelMarathonDetail", "MarathonDetailPanel" },
				new[] { "UIRootMarathon/Camera/Anchor(Menu)/!PanelMarathonShop", "MarathonShopPanel" },
				new[] { "UIRootMarathon/Camera/Anchor(Menu)/!PanelMarathonShopExchange", "MarathonShopExchangePanel" },
				new[] { "UIRootMarathon/Camera/Anchor(Menu)/!PanelMarathonShopExchange/ExchangeContents/Item/CardFace" },
				new[] { "UIRootMarathon/Camera/Anchor(Menu)/!PanelMarathonShopExchange/ExchangeContents/Item/Currency" },
				new[] { "UIRootMarathon/Camera/Anchor(Menu)/!PanelMarathonShopExchangeResult", "MarathonShopExchangeResultPanel" },
				new[] { "UIRootMarathon/Camera/Anchor(Menu)/!PanelMarathonEpisode", "MarathonEpisodePanel" },
				new[] { "UIRootMarathon/Camera/Anchor/!PanelMarathonBack", "MarathonBackPanel" },
			}
		},
		{
			"EventTower", new[]
			{
				new[] { "UIRootTower/Camera/Anchor(Menu)/!PanelTowerTop", "TowerTopPanel" },
				new[] { "UIRootTower/Camera/Anchor(Menu)/!PanelTowerDetail", "TowerDetailPanel" },
				new[] { "UIRootTower/Camera/Anchor(Menu)/!PanelTowerReward", "TowerRewardPanel" },
				new[] { "UIRootTower/Camera/Anchor/!PanelTowerBack", "TowerBackPanel" },
			}
		},
		{
			"Event2", new[]
			{
				new[] { "UIRootQuestEvent/Camera/Anchor(Menu)/PanelQuestEventTop" },
				new[] { "UIRootQuestEvent/Camera/Anchor(Menu)/PanelQuestEventRewards" },
				new[] { "UIRootQuestEvent/Camera/Anchor(Menu)/PanelQuestEventDetail" },
			}
		},
		{
			"Friend", new[]
			{
				new[] { "UI Root (Friend)/Panel(Menu10FriendList)/UITable/PlayerBoxInfoAll" },
				new[] { "UI Root (Friend)/Panel(Menu20PermissionFriendRequest)/UITable/PlayerBoxInfoAll" },
				new[] { "UI Root (Friend)/Panel(Menu30FriendPendingList)/UITable/PlayerBoxInfoAll" },
				new[] { "UI Root (Friend)/Panel(Menu30FriendRequest)/UITable/PlayerBoxInfoAll" },
			}
		},
		{
			"other", new[]
			{
				new[] { "MenuObject", "OtherMenu" },
				new[] { "UI Root (Ohter)" },
				new[] { "UI Root (Ohter)/Panel(Menu60Other)/UITable/ButtonCardLibrary", "OnButtonCardLibrary>MenuObject" },
				new[] { "UI Root (Ohter)/!Panel(Other90InvitationCode)/Input", "UIInput" },
				new[] { "UI Root (Ohter)/!Panel(Other91SerialCode)/Input", "UIInput" },
				new[] { "UI Root (Ohter)/Panel(Menu60Other)/UITable/Button_Title", "OnButtonTitle>MainRoot/MainObject" },
				new[] { "UI Root (Ohter)/Panel(Menu60Other)/UITable/GridItemA000/ButtonA000", "OnButtonA000>MenuObject" },
				new[] { "UI Root (Ohter)/Panel(Menu60Other)/UITable/GridItemA001/ButtonA001", "OnButtonA001>MenuObject" },
				new[] { "UI Root (Ohter)/Panel(Menu60Other)/UITable/GridItemA002/ButtonA002", "OnButtonA002>MenuObject" },
				new[] { "UI Root (Ohter)/Panel(Menu60Other)/UITable/GridItemA003/ButtonA003", "OnButtonA003>MenuObject" },
				new[] { "UI Root (Ohter)/Panel(Menu60Other)/UITable/GridItemA004/ButtonA004", "OnButtonA004>MenuObject" },
				new[] { "UI Root (Ohter)/Panel(Menu60Other)/UITable/GridItemA005/ButtonA005", "OnButtonA005>MenuObject" },
				new[] { "UI Root (Ohter)/Panel(Menu60Other)/UITable/GridItemA006/ButtonA006", "OnButtonA006>MenuObject" },
				new[] { "UI Root (Ohter)/Panel(Menu60Other)/UITable/GridItemA007/ButtonA007", "OnButtonA007>MenuObject" },
			}
		},
		{
			"Weldaren", new[]
			{
				new[] { "UI Root (Weldaren)/!Panel(Menu99WeldarenCaptomoTop)" },
				new[] { "UI Root (Weldaren)/!Panel(WeldarenCPPopup)" },
				new[] { "UI Root (Weldaren)/!Panel(Menu99WeldarenCaptomoList01)/UIList/!ItemCaptomoList" },
				new[] { "UI Root (Weldaren)/!Panel(Menu99WeldarenCaptomoApproval)/UIList/!ItemCaptomoList" },
				new[] { "UI Root (Weldaren)/!Panel(Menu99WeldarenCaptomoInvitation)/UIList/!ItemCaptomoList" },
				new[] { "UI Root (Weldaren)/!Panel(00Menu99WeldarenCaptalkList01)/UIList/!ItemCaptomoList" },
				new[] { "UI Root (Weldaren)/!Panel(00Menu99WeldarenCaptalk01)/UITable/!item1" },
				new[] { "UI Root (Weldaren)/!Panel(00Menu99WeldarenCaptalk01)/UITable/!item3" },
			}
		},
		{
			"TagBattle", new[]
			{
				new[] { "UIRootTagBattle/TagBattleMenuTop", "PelveTor.TagBattleMenuTop" },
				new[] { "UIRootTagBattle/TagBattleMenuTop/Panel(WaitingList)/PanelList/UIGrid/BaseItem/CardFace" },
				new[] { "UIRootTagBattle/TagBattleMenuTop/Panel(CardSelect)/CardSet/Panel(Sort)/Button_CardParameter" },
				new[] { "UIRootTagBattle/TagBattleMenuTop/Panel(WaitingList)/PanelTab/Grid/Item1", "OnButtonSwitchWebSocket>UIRootTagBattle/TagBattleMenuTop/Panel(WaitingList)" },
				new[] { "UIRootTagBattle/TagBattleMenuTop/Panel(WaitingList)/PanelTab/Grid/Item2", "OnButtonSwitchBluetooth>UIRootTagBattle/TagBattleMenuTop/Panel(WaitingList)" },
				new[] { "UIRootTagBattle/TagBattleMenuTop/Panel(Waiting)/PanelTab/Grid/Item1", "OnButtonSwitchWebSocket>UIRootTagBattle/TagBattleMenuTop/Panel(Waiting)" },
				new[] { "UIRootTagBattle/TagBattleMenuTop/Panel(Waiting)/PanelTab/Grid/Item2", "OnButtonSwitchBluetooth>UIRootTagBattle/TagBattleMenuTop/Panel(Waiting)" },
				new[] { "UIRootTagBattle/TagBattleMenuTop/Panel(FriendRequestDialog)/ButtonRequest", "OnButtonRequest>UIRootTagBattle/TagBattleMenuTop/Panel(FriendRequestDialog)" },
				new[] { "UIRootTagBattle/TagBattleMenuTop/Panel(FriendRequestDialog)/ButtonCancel", "OnButtonCancel>UIRootTagBattle/TagBattleMenuTop/Panel(FriendRequestDialog)" },
			}
		},
		{
			"TalkEvent", new[]
			{
				new[] { "UI Root (TalkEvent)/Panel(TalkEvent)", "TalkEvent" },
			}
		},
		{
			"SkitFrontEffect", new[]
			{
				new[] { "SkitFrontEffect" },
			}
		},
		{
			"Versus", new[]
			{
				new[] { "VersusRoot" },
				new[] { "VersusRoot/!Panel(Dialog_Deck_Detail)" },
				new[] { "VersusRoot/!Panel(Dialog_VS_Confirmation)" },
				new[] { "VersusRoot/!Panel(Dialog_VS_HighScore)" },
				new[] { "VersusRoot/!Panel(Dialog_VS_RankUP)" },
				new[] { "VersusRoot/!Panel(Dialog_VS_Reward)" },
			}
		},
		{
			"DeckEdit", new[]
			{
				new[] { "DeckEditRoot/Panel(DeckEdit)/Panel(CardSelect)/CardSet/Panel(Sort)/Button_CardParameter" },
			}
		},
		{
			"CardCompound", new[]
			{
				new[] { "CardCompoundRoot/Anchor/Panel(BaseCardSelect)/CardSet/Panel(Sort)/Button_CardParameter" },
				new[] { "CardCompoundRoot/Anchor/Panel(MaterialCardSelect)/CardSet/Panel(Sort)/Button_CardParameter" },
			}
		},
		{
			"CardSale", new[]
			{
				new[] { "CardSaleRoot/Anchor/Panel(MaterialCardSelect)/CardSet/Panel(Sort)/Button_CardParameter" },
			}
		},
		{
			"LABO", new[]
			{
				new[] { "UI Root (Labo)" },
			}
		},
		{
			"cardViewer", new[]
			{
				new[] { "CardViewerObject", "CardLibraryViewer" },
				new[] { "UI Root (CardViewer)" },
				new[] { "UI Root (CardViewer)/Back(cardViewer)/Panel_Chara", "UISprite" },
				new[] { "UI Root (CardViewer)/Back(cardViewer)/charaName", "UISprite" },
				new[] { "UI Root (CardViewer)/Panel(Menu00)/gridCharaFace" },
			}
		},
		{
			"main", new[]
			{
				new[] { "MainRoot/MainObject", "main", "WebUtil", "ShopMenu", "BattleExternalLoader", "MaintenanceManager" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu00Common)/offset_UsertStatusNew2" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu01Menu)", "PanelMenu01Menu" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu10Quest)" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu11Street)" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu12Area_new)" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu11Street)", "BraleTor.ExtraStageFesTop FesExplainPopupRoot=!FesExplain" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu11Street)/!FesExplain",
					"BraleTor.ExtraStageFesExplain ListTitleRoot=Title*3 ListLabelTitle=Title*3/Title ListLabelContent=Title*3/Content ListLabelSub=Title*3/Sub" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu12Area_new)", "BraleTor.ExtraStageFesTop FesExplainPopupRoot=!FesExplain" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu12Area_new)/!FesExplain",
					"BraleTor.ExtraStageFesExplain ListTitleRoot=Title*3 ListLabelTitle=Title*3/Title ListLabelContent=Title*3/Content ListLabelSub=Title*3/Sub" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu20Deck)" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu30Shop2)", "PanelShop2" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu40Gacha)", "SceneGacha.GachaMain" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu90Challenge)", "PanelChallenge" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Profile)/offsetCard/CardFace" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Profile)/UserProfile/Profile2UserName" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Modal)" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor/!Panel(Back10QuestSelect)" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor/!Panel(Back11Street)" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor/!Panel(Back20Deck)" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor/!Panel(Back30Shop)" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(DeckSelect)", "DeckSelecter" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(DeckSelect)/Window/Button_Ok", "OnButtonOk>MainRoot/UI Root (2D)/DialogCamera/Panel(DeckSelect)" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(DeckSelect)/Window/Button_Back", "OnButtonBack>MainRoot/UI Root (2D)/DialogCamera/Panel(DeckSelect)" },
				new[] { "MainRoot/UI Root (2D)/!Anchor_Help_Tutorial" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu01Menu)/Card1/CardFace" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu01Menu)/Card2/CardFace" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu01Menu)/Card3/CardFace" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor/Panel(Back00Main)" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor/!Panel(Back10Quest)" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor/!Panel(Back12Area)" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor/!Panel(BackProfile)" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu00Menu)/Button0_top" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu00Menu)/Button1_street" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu00Menu)/Button2_Fighter" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu00Menu)/Button3_Team" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu00Menu)/Button4_Shop" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu00Menu)/Button5_other" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu10Quest)/offset_Panel/Button_3parts/GridItem01/Button01Street" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu10Quest)/offset_Panel/Button_3parts/GridItem02/Button02Tower" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(StageInfo)" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu13AreaMain)" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu31RecoverSPBP)" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu31RecoverSPBP)/!Message_recoverSP/Label", "UILabel mText=ジェムを5個使ってSPを全回復しますか？" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu31RecoverSPBP)/!Message_recoverSP/Button_Yes", "OnButtonShopRecoverSPConfirm>MainRoot/MainObject" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu31RecoverSPBP)/!Message_recoverSP/Button_Back", "OnButtonShopRecoverBack>MainRoot/MainObject" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu31RecoverSPBP)/!Message_recoverBP/Label", "UILabel mText=ジェムを5個使ってBPを全回復しますか？" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu31RecoverSPBP)/!Message_recoverBP/Button_Yes", "OnButtonShopRecoverBPConfirm>MainRoot/MainObject" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu31RecoverSPBP)/!Message_recoverBP/Button_Back", "OnButtonShopRecoverBack>MainRoot/MainObject" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu31RecoverSPBP)/!Message_fullSP/Label", "UILabel mText=SPが全回復しました。" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu31RecoverSPBP)/!Message_fullSP/Button_Back", "OnButtonShopRecoverBack>MainRoot/MainObject" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu31RecoverSPBP)/!Message_fullBP/Label", "UILabel mText=BPが全回復しました。" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu31RecoverSPBP)/!Message_fullBP/Button_Back", "OnButtonShopRecoverBack>MainRoot/MainObject" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu31RecoverSPBP)/!Message_enough/Label", "UILabel mText=すでに満タンです。" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu31RecoverSPBP)/!Message_enough/Button_Back", "OnButtonShopRecoverBack>MainRoot/MainObject" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu50RankingTOP)", "PanelRankingTop" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu50RankingTOP)/ScrollList/!ItemBase", "-UIButton" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu50RankingTOP)/ScrollList/!ItemBase/Button", "UIButton" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu84PvPResult)" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(Menu99Dialog1)" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(Menu99Dialog1err)" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(Menu99Dialog2)" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(Menu99Dialog3)" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(Dialog)" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(GemPoint)" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(GachaPt)" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(GachaDialogue)" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(CardBox)" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(Menu30ShopJem)" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(Menu32CardBoxExt)" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(ProfileGemDialogue)" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(RankingDetail)" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(RankingReward)/ScrollListRanking/!ItemBase/RewardListItem/CardFace:0001/CardFace" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(RankingReward)/ScrollListRanking/!ItemBase/RewardListItem/CardFace:0002/CardFace" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(Information)", "Information" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(Information)/offsetPanel_typeA/Window1textPanel/UITable/!ListMenu001" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(PresentBox)", "PresentBox" },
				new[] { "MainRoot/UI Root (2D)/DialogCamera/!Panel(PresentBox)/Window1textPanel/UITable/!ListBase" },
				new[] { "MainRoot/UI Root (2D)/LoadingCamera/!Panel(Wait)" },
				new[] { "MainRoot/UI Root (2D)/LoadingCamera/!Anchor_Nowloading" },
				new[] { "MainRoot/UI Root (2D)/LoadingCamera/!Anchor_NowCommu" },
				new[] { "MainRoot/UI Root (2D)/LoadingCamera/!Anchor_Communication" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu40Gacha)/!PanelGachaMenu" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu40Gacha)/PanelBanner", "Sollavo.Game.Gacha.GachaPoster" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu40Gacha)/PanelTab/Items/Button_normal" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu40Gacha)/PanelTab/Items/Button_premium" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Panel(Menu40Gacha)/PanelTab/Items/Button_now" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Result/Window1textPanel/UITable/ListMenu001/CardFace" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Recommended/Window1textPanel/UITable/ListMenu001/contents/contents/CardFace" },
				new[] { "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/!Recommended/Window1textPanel/UITable/ListMenu002/contents/Card1/CardFace" },
				new[] { "MainRoot/CardAtlas" },
				new[] { "MainRoot/WebSocketHandler", "SfsConnection.WebSocketHandler" },
				new[] { "MainRoot/BluetoothHandler", "SfsConnection.BluetoothHandler" },
			}
		},
	};

	// The game's components that the code adds itself where they are missing (main.OnButtonPresentBox,
	// OtherMenu.OnButtonMigration, Title2's migration): none blank elsewhere.
	static readonly string[] AddedByCode = { "PresentBox", "MigrationIssue", "MigrationInput" };

	/// <summary>
	/// Program.Start calls this together with Prefabs.Register before it loads Title2, so every
	/// factory is already in World.Scenes at the first load.
	/// </summary>
	public static void Register()
	{
		// UnionWith ignores names already in the set, and the indexer assignment below replaces an
		// earlier factory. Calling Register again, as each Program.Start does, therefore leaves
		// one factory per name rather than failing.
		World.AddedByCode.UnionWith(AddedByCode);
		// Entries keep the table's order, which decides which objects already exist when a later
		// entry's button target is looked up.
		foreach (KeyValuePair<string, string[][]> scene in Table)
		{
			// Each loop pass has its own scene variable, so every factory closes over its own
			// entry array. The objects are made anew each time a factory runs, not when Register
			// runs.
			World.Scenes[scene.Key] = () => Build(scene.Value);
		}
	}

	// Builds the objects of a table's entries under the root (a scene's: the world), and their components, clips and buttons.
	public static void Build(string[][] objects, Transform root = null)
	{
		// Deferred settings that Prefabs.Add hands back; all of them run in one pass at the end.
		List<Action> values = new List<Action>();
		// Entries are handled in table order.
		foreach (string[] entry in objects)
		{
			// Only entry[0] is expanded: a path such as "Name*3" yields Name0, Name1 and Name2,
			// and each gets the same components. A path with no star yields just itself.
			foreach (string path in Expand(new[] { entry[0] }))
			{
				// Walk is called with make set, so every missing part of the path is created. For
				// a non-empty path the returned transform is never null, and the entry's specs go
				// onto the last object of that path.
				Add(Walk(root, path, true), entry, root, values);
			}
		}
		// Running these only after the loop means that anything a deferred action looks up already
		// exists. This includes objects from later entries, such as the !FesExplain child that
		// Menu11Street's FesExplainPopupRoot value names, which the next entry builds.
		values.ForEach(set => set());
	}

	// "Path*N...": the N paths Path0... to Path<N-1>...
	public static string[] Expand(string[] paths)
	{
		// Works on the first star only and recurses on the results, so several stars multiply.
		// "A*2/B*2" becomes A0/B*2 and A1/B*2, and then A0/B0, A0/B1, A1/B0 and A1/B1. A count of
		// "*0" gives no paths at all.
		return paths.SelectMany(p =>
		{
			// The star must be followed by digits; a star with no digits after it does not match
			// and stays in the path as written.
			Match m = Regex.Match(p, @"\*(\d+)");
			// Remove and then Insert at the match's index swap the star and its count for the
			// index text: for "Title*3/Sub", i = 2 gives "Title2/Sub". A count too large for int
			// makes int.Parse throw.
			return !m.Success ? new[] { p } : Expand(Enumerable.Range(0, int.Parse(m.Groups[1].Value)).Select(i => p.Remove(m.Index, m.Length).Insert(m.Index, i.ToString())).ToArray());
		}).ToArray();
	}

	// An entry's components, clips and buttons on its object.
	static void Add(Transform parent, string[] entry, Transform root, List<Action> values)
	{
		// Element 0 is the path, so specs start at index 1, and a one-element entry adds nothing.
		for (int i = 1; i < entry.Length; i++)
		{
			// Any '>' in a spec makes it a button. Only the text before the first '>' and the text
			// between the first and second '>' are used.
			string[] button = entry[i].Split('>');
			// One part means the spec holds no '>' at all.
			if (button.Length == 1)
			{
				// Prefabs.Add reads the spec and may add actions to values rather than setting
				// them now; those actions run at the end of Build.
				Prefabs.Add(parent.gameObject, entry[i], values);
				continue;
			}
			// A button wired in the scene: its click sends the method to the target.
			UIButtonMessage message = parent.gameObject.AddComponent<UIButtonMessage>();
			// The method name is used exactly as written, e.g. "OnTouchScreen" from
			// "OnTouchScreen>TitleRoot/MainObject".
			message.functionName = button[0];
			// The target is looked up, not made, from the same root as the entry, so it has to
			// exist already. MainObject is the fourth Title2 entry, which comes before the
			// TouchScreen entry that targets it. If no object is found, the target is null. A '!'
			// in the target path makes no difference because Walk strips it, so
			// "Panel(DeckSelect)" without '!' still finds the inactive panel.
			message.target = Walk(root, button[1], false)?.gameObject;
		}
	}

	// The object at a path under the root, inactive ones too; made on the way when asked ("!Name": made inactive).
	public static Transform Walk(Transform root, string path, bool make)
	{
		// A null root starts the search among World.Roots; otherwise it starts among the given
		// root's children.
		Transform parent = root;
		// Empty parts are dropped, so "/A/B" and "A//B" walk the same way as "A/B".
		foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
		{
			// Every leading '!' is removed before matching, so "!Panel" and "Panel" name the same
			// object; the mark only matters when the object is created below.
			string name = part.TrimStart('!');
			// With no parent yet, the candidates are the world's root objects; after that, only
			// the direct children of the object found so far.
			IEnumerable<Transform> candidates = parent == null ? World.Roots.Select(go => go.transform) : parent.Cast<Transform>();
			// Names must match exactly and the first match wins, so of two siblings with the same
			// name, a path can only ever reach the first.
			Transform found = candidates.FirstOrDefault(t => t.name == name);
			// Lookup without make stops at the first missing part and returns null, and nothing is
			// created on the way.
			if (found == null && !make)
			{
				return null;
			}
			// Reached only when make is set.
			if (found == null)
			{
				// The new object takes the name without '!' and goes under the current parent, or
				// stays at the top level when there is none.
				found = new GameObject(name).transform;
				found.parent = parent;
				// Only a part written with '!' makes its new object inactive. An object that
				// already exists keeps its current active state, even if a later path marks it
				// with '!'.
				found.gameObject.SetActive(name == part);
			}
			// Descends one level per part, so an N-part path ends N levels below the root.
			parent = found;
		}
		// The last object walked: the end of the path, or the root itself when the path has no
		// parts.
		return parent;
	}
}
