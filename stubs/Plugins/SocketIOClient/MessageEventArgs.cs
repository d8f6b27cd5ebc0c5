// Stand-ins for SocketIO4Net's MessageEventArgs and its message: the frame's type, event name, text and raw form.
using System;

namespace SocketIOClient
{
	public class MessageEventArgs : EventArgs
	{
		public readonly SocketIOMessage Message;

		public MessageEventArgs(SocketIOMessage message)
		{
			Message = message;
		}
	}

	public class SocketIOMessage
	{
		public readonly int MessageType;
		public readonly string Event;
		public readonly string MessageText;
		public readonly string RawMessage;

		public SocketIOMessage(int type, string eventName, string text, string raw)
		{
			MessageType = type;
			Event = eventName;
			MessageText = text;
			RawMessage = raw;
		}
	}
}
