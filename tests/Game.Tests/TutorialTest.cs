/*
 * Each test plays a stretch of the game through Runner against a server from Play, then checks
 * both the screen text and the server's stored user. Touches holds the paths handed to Play.Until
 * while a test waits through talk scenes, tutorial frames, gacha and battle or result dialogs for
 * a screen to appear. Server state is read under a lock on server.State.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The tutorials and the extra stage as a user meets them: a new player's first-run tutorial, the extra stage after a Fes
// area, the help pages and an instant tutorial from its challenge.
public class TutorialTest
{
	const string MiniTalk = "CharacterMiniEventSceneTop/CharacterMiniEventManagerMain(Clone)/CharacterMiniEventHud(Clone)/MAIN";
	const string Tutorial = "TutorialMain(Clone)/UI Root (2D)/TutorialCamera/Anchor/";
	const string Regist = Tutorial + "Panel (Registration)/";
	/// <summary>
	/// Covers both the tutorial's own panels and the shared dialog and card paths, so one list
	/// serves every wait in this file.
	/// </summary>
	static readonly string[] Touches =
	{
		Play.Talk, MiniTalk, Tutorial + "Panel (TouchRegion)/SlicedSprite (TutorialFrameWords)", Tutorial + "Panel (AppealRegion)/Colider", Play.Card,
		Tutorial + "Panel (TouchRegion)/Panel(Menu91BattleResult)(Clone)/Button_Back", "Gacha/UI Root (GachaCommon)/scene1/CharaR",
		Play.Dialog + "Panel(Menu91BattleResult)(Clone)/Button_Back", Play.Dialog + "Panel(Menu91ConditionResult)(Clone)/Button_Back/Background",
		Play.Dialog + "Panel(Menu91BattleResultAreaClear)(Clone)/Button_Back/Background",
	};

	[Fact]
	public void ANewPlayerGoesFromTheTermsThroughTheTutorialToTheHomeScreen()
	{
		using (GameServer.Server server = Play.Start())
		{
			// With all prefs deleted, the start is that of a new player who must accept the terms
			// before the tutorial.
			PlayerPrefs.DeleteAll();
			Runner.Idle();
			Runner.Tap(Play.TouchScreen);
			Runner.Idle();
			Runner.Tap("TitleRoot/UI Root (2D)/Camera/Anchor/Panel(Agreement)/Button_Yes");
			Runner.Idle();
			Assert.Contains("Registration1", Play.Until("Registration1", Touches));
			Runner.Tap(Regist + "Registration1/Button_ok");
			Runner.Idle();
			// Confirming with no name entered must not move on to the last registration page.
			Assert.DoesNotContain("Registration3", Runner.Screen());
			Runner.TypeText(Regist + "Registration1/Input", "Kenji");
			Runner.Tap(Regist + "Registration1/Button_ok");
			Runner.Idle();
			// The item picked here must be stored as zip_id 27 below.
			Runner.Tap(Regist + "Registration2/Panel(softclip)/UITable/Pref27/Item27");
			Runner.Idle();
			Assert.Contains("PlayerLocation  UILabel \"大阪府\"", Runner.Screen());
			Runner.Tap(Regist + "Registration3/Button_A");
			Runner.Idle();
			Assert.Contains("Num_Lv  UILabel \"  1\"", Play.Until("Num_Lv", Touches));
			lock (server.State)
			{
				GameServer.User u = server.State.ByLogin(PlayerPrefs.GetString("login_id"));
				Assert.Equal("Kenji", u.user_name);
				Assert.Equal(27, u.zip_id);
				// A game_step of 99 is the stored value once the first-run tutorial is finished.
				Assert.Equal(99, u.game_step);
			}
		}
	}

	[Fact]
	public void TheFesBossAreaOffersTheExtraStageWhichIsPlayedOnce()
	{
		// The seed gives the player two cards in one deck and marks areas 1-1 and 1-2 with 2, so
		// the area started next can offer the extra stage.
		string seed = "\"cards\":[{\"user_card_id\":1,\"card_id\":101001013},{\"user_card_id\":2,\"card_id\":101002011}],"
			+ "\"decks\":{\"1\":[[1,1,0,0],[2,2,0,0],[0,0,0,0]]},\"areas\":{\"1-1\":2,\"1-2\":2}";
		using (GameServer.Server server = Play.Home(seed))
		{
			Play.StartStreetArea("99999997");
			Play.Until("エクストラステージ出現！", Touches);
			// The three buttons of the challenge check are read in Back, Info, Ok order and
			// compared with their labels.
			Assert.Equal(new[] { "挑戦しない", "ステージ情報", "挑戦する" }, new[] { "Back", "Info", "Ok" }
				.Select(b => Runner.Find(Play.Menu + "Panel(ChallengeCheck)/Button_" + b + "/label").GetComponent<UILabel>().text));
			Runner.Tap(Play.Menu + "Panel(ChallengeCheck)/Button_Ok/Background");
			Runner.Idle();
			Assert.Contains("NameR  UILabel \"ガイル\"", Play.Until("NameR  UILabel \"ガイル\"", Touches));
			Play.Until("Label_StageTitle", Touches);
			lock (server.State)
			{
				GameServer.User u = server.State.ByLogin("ret0001");
				// The extra stage's area is stored with 2, and es_id is back at 0, so it is not
				// offered again.
				Assert.Equal(2, u.areas["9001-1"]);
				Assert.Equal(0, u.es_id);
			}
		}
	}

	[Fact]
	public void TheHintButtonOpensThePlayHintsAndAChallengeRunsItsInstantTutorial()
	{
		using (GameServer.Server server = Play.Home())
		{
			Runner.Tap(Play.Menu + "Panel(Menu01Menu)/Button_Hint");
			Runner.Idle();
			Assert.Contains("text01  UILabel \"バトルではカードをタップして攻撃しよう。", Runner.Screen());
			Runner.Tap("MainRoot/UI Root (2D)/Anchor_Help_Tutorial/dummyimage01");
			Runner.Idle();
			Assert.Contains("text01  UILabel \"SCゲージがたまったらスーパーコンボで大ダメージ！\"", Runner.Screen());

			Runner.Tap(Play.Menu + "Panel(Menu01Menu)/Button_challenge");
			Runner.Idle();
			Runner.Tap(Play.Menu + "Panel(Menu90Challenge)/Main/UIList/UIGrid/Item:2002");
			Runner.Idle();
			// The challenge shown asks for a tutorial to be watched, and its button starts that
			// instant tutorial.
			Assert.Contains("LabelProgress  UILabel \"進行状況：チュートリアルを見よう\"", Runner.Screen());
			Runner.Tap(Play.Menu + "Panel(Menu90Challenge)/Dialog/Button_Challenge");
			Runner.Idle();
			Assert.Contains("Teamrank  UISprite Teamrank03", Runner.Screen());
			Play.Until("Panel(Menu90Challenge)", Touches);
			lock (server.State)
			{
				// Finishing the instant tutorial must record challenge 2 as achieved on the
				// server.
				Assert.Contains(2, server.State.ByLogin("ret0001").challenges_achieved);
			}
		}
	}
}
