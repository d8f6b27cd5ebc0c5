using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using LitJson;
using UnityEngine;
using Xunit;

// The jobs with other players: the tag battle's room, friends, the Weldaren platform, push.
public class SocialTest
{
	const string Tag = "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/TagBattleMenuTop";

	// J1: another player leads an open room on the tag quest (his socket stands for his run); the player finds it with the
	// leader's card, joins with his team, and what the player's side sends reaches the leader through the room.
	[Fact]
	public void JoinsATagRoomAndReachesTheLeader()
	{
		using GameServer.Server server = Play.Home();
		GameServer.User leader;
		lock (server.State)
		{
			leader = server.State.Create("ret0002", "ケン", 1);
			server.State.TagRooms.Add(new GameServer.TagRoom { RoomKey = "room1", UserId = leader.user_id, SpecialId = 2001, QuestId = 2001, AreaNumber = 1, CardId = 101001013, ConnectionType = 2, Open = true });
		}
		var got = new ConcurrentQueue<JsonData>();
		var socket = new SocketIOClient.Client("ws" + server.Url.Substring(4) + "/Tag/room1");
		socket.Message += (s, e) => got.Enqueue(JsonMapper.ToObject((string)JsonMapper.ToObject(e.Message.MessageText)["args"][0]));
		socket.Connect();
		socket.Send("{\"api\":\"Entry\",\"login_id\":\"ret0002\",\"owner_user_id\":" + leader.user_id + ",\"modify\":\"room1\"}");

		Runner.Send("MainRoot/MainObject", "OnButtonTagMode", null);
		Runner.Idle();
		Runner.Tap(Tag + "/Panel(Top)/ButtonJoin");
		Runner.Idle();
		Runner.Frames(100);
		string item = Tag + "/Panel(WaitingList)/PanelList/UIGrid/Item_000";
		Assert.Equal("ケン", Runner.Find(item + "/LabelUserName").GetComponent<UILabel>().text);
		Assert.Equal(101001013L, Runner.Find(item + "/CardFace").GetComponent<CardFace>().cardInfo.cardID);
		Assert.Null(GameObject.Find(Tag + "/Panel(WaitingList)/PanelList/UIGrid/Item_001"));

		Runner.Tap(item);
		Runner.Tap("MainRoot/UI Root (2D)/DialogCamera/Panel(DeckSelect)/Window/Button_Ok");
		Runner.Idle();
		Runner.Frames(60);
		for (int i = 0; i < 100 && !got.Any(m => (string)m["api"] == "Send"); i++)
		{
			Thread.Sleep(20);
		}
		socket.Dispose();
		Assert.Contains(got, m => (string)m["api"] == "ResEntry" && (int)m["status"] == 0);
		Assert.Contains(got, m => (string)m["api"] == "Entry" && (int)m["user_id"] == 100000010);
		JsonData sent = got.First(m => (string)m["api"] == "Send");
		Assert.Equal(100000010, (int)JsonMapper.ToObject((string)sent["msg"])["UserInfo"]["UserId"]);
	}
}
