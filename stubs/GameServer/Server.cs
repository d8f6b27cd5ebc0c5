// Stand-in of the game's server (not the real one): an HttpListener on 127.0.0.1 that answers each API path the client
// posts to with the JSON shape the client's own parsing reads, built from the in-memory State and the request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
	public delegate Dictionary<string, object> Handler(Call call);

	// One request: its form, the user of its session (null before login), and the state.
	public sealed class Call
	{
		public State State;
		public User User;
		public Dictionary<string, string> Form = new Dictionary<string, string>();
		public string SetSession;

		public string Get(string key, string fallback = "")
		{
			return Form.TryGetValue(key, out string v) ? v : fallback;
		}

		public int Int(string key, int fallback = 0)
		{
			return int.TryParse(Get(key), out int v) ? v : fallback;
		}
	}

	public sealed partial class Server : IDisposable
	{
		public const string ClientVersion = "1.0.0";
		public readonly State State;
		public string Url { get; private set; }
		public string ResourceVersion = "1.00.00";
		// A maintenance code (150-152) answers every call but the status calls with it.
		public int Maintenance;
		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, Handler> routes = new Dictionary<string, Handler>(StringComparer.OrdinalIgnoreCase);

		public Server(State state = null)
		{
			State = state ?? new State();
			Register();
		}

		public void Route(string path, Handler handler)
		{
			routes[path] = handler;
		}

		public Server Start()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port;
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			Task.Run(Loop);
			return this;
		}

		async Task Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Answer(context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("server: " + e);
					context.Response.StatusCode = 500;
					context.Response.Close();
				}
			}
		}

		void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			var call = new Call { State = State };
			string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
			var form = HttpUtility.ParseQueryString(body);
			foreach (string key in form.AllKeys)
			{
				if (key != null)
				{
					call.Form[key] = form[key];
				}
			}
			Cookie session = context.Request.Cookies["session"];
			Dictionary<string, object> answer;
			lock (State)
			{
				call.User = session == null ? null : State.BySession(session.Value);
				if (!routes.TryGetValue(path, out Handler handler))
				{
					Console.Error.WriteLine("server: no answer for " + path);
					context.Response.StatusCode = 404;
					context.Response.Close();
					return;
				}
				answer = Maintenance != 0 && !path.StartsWith("/Info/") ? Error(Maintenance) : handler(call) ?? new Dictionary<string, object>();
			}
			if (!answer.ContainsKey("code"))
			{
				answer["code"] = 0;
			}
			answer["result"] = (int)answer["code"] == 0 ? "success" : "error";
			answer["datetime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			answer["client_version"] = answer["clientVersion"] = ClientVersion;
			answer["resource_version"] = answer["resourceVersion"] = ResourceVersion;
			if (call.SetSession != null)
			{
				context.Response.Headers.Add("Set-Cookie", "session=" + call.SetSession + "; path=/");
			}
			byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		public static Dictionary<string, object> Error(int code)
		{
			return new Dictionary<string, object> { { "code", code } };
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
