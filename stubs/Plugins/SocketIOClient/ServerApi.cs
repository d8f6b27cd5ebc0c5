// Stand-in for the room server's protocol of the SocketIO4Net client (part of the SocketIOClient stand-in):
// the room server's API names and result statuses as WebSocketHandler reads them from the server's JSON
// ("api" is parsed by name, "status" is cast from its number).
namespace SocketIOClient
{
	public enum ServerApi
	{
		None,
		ResEntry,
		ResReady,
		ResSend,
		Entry,
		Exit,
		Send
	}

	public enum ApiStatus
	{
		None = -1,
		Ok = 0,
		RoomMemberJoin = 1,
		RoomMemberExit = 2
	}
}
