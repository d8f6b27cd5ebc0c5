using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The game's requests when its server can't be reached: three tries, then the retry panel, which sends the request again.
public class ApiTest
{
	[Fact]
	public void ARequestThatCannotGetThroughIsTriedThreeTimesThenTheRetryPanelSendsItAgain()
	{
		using (GameServer.Server server = Play.Home())
		{
			// A server that takes each connection and drops it at once.
			var dropper = new TcpListener(IPAddress.Loopback, 0);
			dropper.Start();
			int tries = 0;
			Task.Run(() =>
			{
				try
				{
					while (true)
					{
						dropper.AcceptSocket().Close();
						Interlocked.Increment(ref tries);
					}
				}
				catch
				{
				}
			});
			// Port 0 lets the system pick a free port; LocalEndpoint gives the one chosen, so
			// every request the game sends goes to the dropper.
			GameSetting.serverURL = "http://" + dropper.LocalEndpoint;
			try
			{
				const string Panel = "MainRoot/UI Root (2D)/LoadingCamera/Anchor_Communication";
				Runner.Tap("MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu01Menu)/Button_Mail");
				Assert.True(Loopback.StepUntil(() => GameObject.Find(Panel) != null));
				Assert.Equal(3, tries);

				Runner.Tap(Panel + "/Button_Retry");
				Assert.True(Loopback.StepUntil(() => tries == 6 && GameObject.Find(Panel) != null));
			}
			finally
			{
				// Stopping the listener makes the blocked AcceptSocket throw, and the empty catch
				// then ends the accept loop.
				dropper.Stop();
			}
		}
	}
}
