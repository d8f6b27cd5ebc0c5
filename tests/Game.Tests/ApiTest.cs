using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Sollavo.Lib.Web.Api.Quest;
using UnityEngine;
using Xunit;

// The server API classes: a request sent through WebFunc and WebUtil, its answer read into the response class, its
// error code, and the retries and error panel when the server can't be reached.
public class ApiTest
{
	[Fact]
	public void QuestStatusIsReadIntoItsResponseAndAnErrorCodeLeavesItEmpty()
	{
		World.Reset();
		string answer = "{\"code\":0,\"PlayStatus\":[{\"QuestId\":3,\"AreaStatus\":[{\"Number\":2,\"Status\":1}]}],"
			+ "\"conditionStatus\":[{\"keyId\":\"3-2\",\"conditionIds\":[{\"conditionId\":7}]}],\"conditionCompliteStatus\":[{\"keyId\":\"3\",\"compliteStatus\":2}]}";
		using var server = new Loopback(request => request.HttpMethod == "POST" && request.Url.AbsolutePath == "/Quest/Status" ? answer : null);
		GameSetting.serverURL = server.Url;

		Status.Request();
		Assert.True(Loopback.StepUntil(() => !WebUtil.WaitCheck(true)));
		Status.Response res = Status.Receive();
		Assert.Equal(0, res.code);
		Assert.Equal(3, res.PlayStatus[0].QuestId);
		Assert.Equal(2, res.PlayStatus[0].AreaStatus[0].Number);
		Assert.Equal(1, res.PlayStatus[0].AreaStatus[0].Status);
		Assert.Equal(7, res.conditionStatus[0].conditionIds[0].conditionId);
		Assert.Equal(2, res.conditionCompliteStatus[0].compliteStatus);

		answer = "{\"code\":201,\"PlayStatus\":[{\"QuestId\":4}]}";
		Status.Request();
		Assert.True(Loopback.StepUntil(() => !WebUtil.WaitCheck(true)));
		res = Status.Receive();
		Assert.Equal(201, res.code);
		Assert.Empty(res.PlayStatus);
	}

	[Fact]
	public void ARequestThatCannotGetThroughIsTriedThreeTimesThenTheErrorPanelSendsItAgain()
	{
		World.Reset();
		new GameObject("MainObject").AddComponent<WebUtil>();
		GameObject anchor = new GameObject("Anchor_Communication");
		anchor.transform.parent = new GameObject("UI Root (2D)").transform;
		GameObject retry = new GameObject("Button_Retry");
		retry.transform.parent = anchor.transform;
		anchor.SetActive(false);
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
					Socket socket = dropper.AcceptSocket();
					tries++;
					socket.Close();
				}
			}
			catch
			{
			}
		});
		GameSetting.serverURL = "http://" + dropper.LocalEndpoint;
		try
		{
			Status.Request();
			Assert.True(Loopback.StepUntil(() => anchor.activeSelf));
			Assert.Equal(3, tries);
			Assert.True(WebUtil.WaitCheck(true));

			retry.SendMessage("OnClick");
			Assert.False(anchor.activeSelf);
			Assert.True(Loopback.StepUntil(() => anchor.activeSelf));
			Assert.Equal(6, tries);
		}
		finally
		{
			dropper.Stop();
		}
	}
}
