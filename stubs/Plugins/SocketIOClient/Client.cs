// Stand-in for SocketIO4Net's SocketIOClient.Client, over WebSocketSharp. It opens a WebSocket to the URL as
// given (http becomes ws, https wss; no HTTP handshake) and speaks socket.io 0.9 text frames
// "type:id:endpoint:data": Send(text) sends "3:::text"; a heartbeat "2::" is answered; an event frame
// "5:::{"name":..,"args":[..]}" is raised as Message with that name and the frame's JSON as MessageText,
// a "3" or "4" frame as Message "message", a "7" frame as Error, a "0" frame closes.
// Connecting runs in the call, as SocketIO4Net's handshake does, and Opened is raised once it is done (a message
// that came during WebSocketSharp's own open event would go to BeginInvoke, missing on .NET, as its Async calls
// do: closing runs on a pool thread); as in SocketIO4Net, the other events are raised on the socket's threads.
using System;
using System.Threading.Tasks;

namespace SocketIOClient
{
	public class Client : IDisposable
	{
		readonly string url;
		WebSocketSharp.WebSocket ws;
		bool opened;

		public event EventHandler Opened;
		public event EventHandler<MessageEventArgs> Message;
		public event EventHandler SocketConnectionClosed;
		public event EventHandler<ErrorEventArgs> Error;

		public Client(string url)
		{
			this.url = url;
		}

		public bool IsConnected
		{
			get { return ws != null && ws.ReadyState == WebSocketSharp.WebSocketState.Open; }
		}

		public void Connect()
		{
			if (ws != null)
			{
				return;
			}
			string u = url.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? "ws" + url.Substring(4) : url;
			ws = new WebSocketSharp.WebSocket(u);
			ws.Log.Output = (data, file) => { };
			ws.OnOpen += (s, e) => opened = true;
			ws.OnMessage += (s, e) => Receive(e.Data);
			ws.OnError += (s, e) => Error?.Invoke(this, new ErrorEventArgs(e.Message, e.Exception ?? new Exception(e.Message)));
			ws.OnClose += (s, e) =>
			{
				if (!opened)
				{
					Error?.Invoke(this, new ErrorEventArgs("Could not connect to " + u, new Exception(e.Reason)));
				}
				SocketConnectionClosed?.Invoke(this, EventArgs.Empty);
			};
			ws.Connect();
			if (opened)
			{
				Opened?.Invoke(this, EventArgs.Empty);
			}
		}

		public void Send(string msg)
		{
			ws.Send("3:::" + msg);
		}

		void Receive(string frame)
		{
			string[] parts = frame.Split(new[] { ':' }, 4);
			string data = parts.Length > 3 ? parts[3] : string.Empty;
			switch (parts[0])
			{
				case "0":
					Close();
					break;
				case "2":
					ws.Send("2::");
					break;
				case "3":
				case "4":
					Message?.Invoke(this, new MessageEventArgs(new SocketIOMessage(int.Parse(parts[0]), "message", data, frame)));
					break;
				case "5":
					string name = (string)LitJson.JsonMapper.ToObject(data)["name"];
					Message?.Invoke(this, new MessageEventArgs(new SocketIOMessage(5, name, data, frame)));
					break;
				case "7":
					Error?.Invoke(this, new ErrorEventArgs(data, new Exception(data)));
					break;
			}
		}

		public void Close()
		{
			if (IsConnected)
			{
				ws.Send("0::");
				Task.Run(() => ws.Close());
			}
		}

		public void Dispose()
		{
			Close();
			ws = null;
		}
	}
}
