// The stand-in server's tag room: the WebSocket at the URL that TagEntry hands out (/Tag/<roomKey>), speaking the
// socket.io 0.9 text frames of the client's SocketIOClient: the client sends "3:::<json>" with api Entry or Send
// (login_id, owner_user_id, modify = the room key, msg); the server answers and pushes
// "5:::{"name":"message","args":["<json>"]}" with api ResEntry/ResSend to the sender and Entry/Send/Exit to the other
// member (user_id the sender, send_user_id the receiver, status 0, 1 joined, 2 left). A room holds its leader and one
// partner; the server relays between them and plays no part. A leader who leaves closes his room (it is no longer listed).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	public sealed partial class Server
	{
		const int RoomFull = 3;

		sealed class RoomMember
		{
			public WebSocket Socket;
			public int UserId;

			public void Push(string api, int status, int user_id, int send_user_id = 0, string msg = null)
			{
				string data = JsonSerializer.Serialize(new { api, status, user_id, send_user_id, msg });
				byte[] frame = Encoding.UTF8.GetBytes("5:::" + new JsonObject { ["name"] = "message", ["args"] = new JsonArray(data) }.ToJsonString());
				lock (this)
				{
					try
					{
						Socket.SendAsync(frame, WebSocketMessageType.Text, true, CancellationToken.None).Wait();
					}
					catch (AggregateException)
					{
					}
				}
			}
		}

		// the members of each room by its key
		readonly Dictionary<string, List<RoomMember>> roomMembers = new Dictionary<string, List<RoomMember>>();

		async Task TagRoomSocket(HttpListenerContext context, string key)
		{
			WebSocket socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
			var me = new RoomMember { Socket = socket };
			var buffer = new byte[16384];
			var text = new System.IO.MemoryStream();
			try
			{
				while (socket.State == WebSocketState.Open)
				{
					WebSocketReceiveResult got = await socket.ReceiveAsync(buffer, CancellationToken.None);
					if (got.MessageType == WebSocketMessageType.Close)
					{
						break;
					}
					text.Write(buffer, 0, got.Count);
					if (!got.EndOfMessage)
					{
						continue;
					}
					string frame = Encoding.UTF8.GetString(text.ToArray());
					text.SetLength(0);
					if (frame.StartsWith("0::"))
					{
						break;
					}
					if (frame.StartsWith("3:::"))
					{
						Take(key, me, JsonNode.Parse(frame.Substring(4)));
					}
				}
			}
			catch (Exception e) when (e is WebSocketException || e is JsonException)
			{
			}
			List<RoomMember> others;
			lock (State)
			{
				others = roomMembers.TryGetValue(key, out List<RoomMember> list) && list.Remove(me) ? list.ToList() : new List<RoomMember>();
				// a leader who left closes his room
				State.TagRooms.RemoveAll(r => r.RoomKey == key && r.UserId == me.UserId);
			}
			others.ForEach(m => m.Push("Exit", 2, me.UserId, m.UserId));
			try
			{
				await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
			}
			catch (WebSocketException)
			{
			}
		}

		void Take(string key, RoomMember me, JsonNode json)
		{
			string api = (string)json?["api"];
			List<RoomMember> others;
			if (api == "Entry")
			{
				lock (State)
				{
					User u = State.ByLogin((string)json["login_id"]);
					TagRoom room = State.TagRooms.Find(r => r.RoomKey == key);
					List<RoomMember> list = roomMembers.TryGetValue(key, out List<RoomMember> l) ? l : roomMembers[key] = new List<RoomMember>();
					// the leader enters his own room first, then, once it is open, one partner; the room's key and leader must be the ones handed out
					bool ok = u != null && room != null && me.UserId == 0 && list.Count < 2 && (string)json["modify"] == key
						&& (int?)json["owner_user_id"] == room.UserId && (list.Count == 0 ? u.user_id == room.UserId : room.Open);
					if (!ok)
					{
						me.Push("ResEntry", RoomFull, 0);
						return;
					}
					me.UserId = u.user_id;
					others = list.ToList();
					list.Add(me);
				}
				me.Push("ResEntry", 0, me.UserId);
				others.ForEach(m => m.Push("Entry", 1, me.UserId, m.UserId));
				return;
			}
			if (api == "Send" && me.UserId != 0)
			{
				lock (State)
				{
					others = roomMembers[key].Where(m => m != me).ToList();
				}
				me.Push("ResSend", 0, me.UserId);
				others.ForEach(m => m.Push("Send", 0, me.UserId, m.UserId, (string)json["msg"]));
			}
		}
	}
}
