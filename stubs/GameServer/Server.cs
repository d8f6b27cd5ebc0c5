// Stand-in of the game's server: an HttpListener on 127.0.0.1 answering each API path the client posts to, from the in-memory State.
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
	public delegate object Handler(Call call);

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

		public long Long(string key)
		{
			return long.TryParse(Get(key), out long v) ? v : 0;
		}

		public List<int> Ints(string key)
		{
			try
			{
				return JsonSerializer.Deserialize<List<int>>(Get(key, "[]")) ?? new List<int>();
			}
			catch (JsonException)
			{
				return new List<int>();
			}
		}
	}

	public sealed partial class Server : IDisposable
	{
		public readonly State State;
		public string Url { get; private set; }
		// A maintenance code (150-152) answers every call but the status calls with it.
		public int Maintenance;
		// A development server (a debug build's) answers the debug calls /Dev/*; another refuses them.
		public bool Development;
		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, Handler> routes = new Dictionary<string, Handler>(StringComparer.OrdinalIgnoreCase);
		// the paths answered before login; the others want the session's user
		readonly HashSet<string> open = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public Server(State state = null)
		{
			State = state ?? new State();
			Register();
		}

		public void Route(string path, Handler handler, bool before_login = false)
		{
			routes[path] = handler;
			if (before_login)
			{
				open.Add(path);
			}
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
			if (Bundle(context, path))
			{
				return;
			}
			if (context.Request.IsWebSocketRequest && path.StartsWith("/Tag/"))
			{
				Task.Run(() => TagRoomSocket(context, path.Substring(5)));
				return;
			}
			var call = new Call { State = State };
			string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
			foreach (var form in new[] { HttpUtility.ParseQueryString(context.Request.Url.Query), HttpUtility.ParseQueryString(body) })
			{
				foreach (string key in form.AllKeys)
				{
					if (key != null)
					{
						call.Form[key] = form[key];
					}
				}
			}
			Cookie session = context.Request.Cookies["session"];
			JsonObject answer;
			lock (State)
			{
				if (!routes.TryGetValue(path, out Handler handler))
				{
					// a gacha stand's poster: its art is missing, an empty image stands in
					if (State.Gachas.Exists(g => (g.bannerImage ?? "").Split(',').Any(n => path == "/Image/Poster/" + n + ".png")))
					{
						context.Response.Close();
						return;
					}
					if (!path.StartsWith("/Image/"))
					{
						Console.Error.WriteLine("server: no answer for " + path);
					}
					context.Response.StatusCode = 404;
					context.Response.Close();
					return;
				}
				call.User = session == null ? null : State.BySession(session.Value);
				object result = Maintenance != 0 && !path.StartsWith("/Info/") ? Error(Maintenance)
					: call.User == null && !open.Contains(path) ? Error(200)
					: path.StartsWith("/Dev/") && !Development ? Error(999)
					: handler(call) ?? new Dictionary<string, object>();
				if (call.User != null)
				{
					call.User.last_play = DateTime.Now;
				}
				answer = JsonSerializer.SerializeToNode(result, State.Options).AsObject();
			}
			// the common fields, unless the answer has its own field of that name
			answer.TryAdd("code", 0);
			answer.TryAdd("result", answer["code"].GetValue<int>() == 0 ? "success" : "error");
			answer.TryAdd("datetime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
			// the versions the client checks itself against, on the game's calls (the status calls before them carry none)
			if (!path.StartsWith("/Info/"))
			{
				answer.TryAdd("client_version", State.ClientVersion);
				answer.TryAdd("clientVersion", State.ClientVersion);
				answer.TryAdd("resource_version", State.ResourceVersion);
				answer.TryAdd("resourceVersion", State.ResourceVersion);
			}
			if (call.SetSession != null)
			{
				context.Response.Headers.Add("Set-Cookie", "session=" + call.SetSession + "; path=/");
			}
			byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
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
