using System.IO;
using UnityEngine;
using Xunit;

// The start as the host runs it: the title, a tap, the login and the home screen with the server's values.
public class StartTest
{
	[Fact]
	public void AReturningPlayerReachesTheHomeScreenWithTheServersValues()
	{
		using (GameServer.Server server = Play.Start())
		{
			Runner.Idle();
			Runner.Tap(Play.TouchScreen);
			Runner.Idle();
			string home = Runner.Screen();
			// The labels are padded to a fixed width, so the spaces inside the quotes are part of
			// the match: level 3 shows as "  3" and 23 as " 23".
			Assert.Contains("Num_Lv  UILabel \"  3\"", home);
			Assert.Contains("Num_Gem  UILabel \"120\"", home);
			Assert.Contains("Num_SP  UILabel \" 23\"", home);
			Assert.Contains("Num_Zn  UILabel \"5000\"", home);

			Runner.Tap("MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu01Menu)/Button_Profile");
			Runner.Idle();
			Assert.Contains("Profile2UserName  UILabel \"リュウ\"", Runner.Screen());
		}
	}
}
