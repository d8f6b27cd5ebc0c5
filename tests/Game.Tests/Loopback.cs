using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

// A loopback HTTP listener that answers each request with what the test's handler returns, and the frame stepping
// that the tests share.
public sealed class Loopback : IDisposable
{
	private readonly HttpListener listener = new HttpListener();
	public readonly string Url;

	public Loopback(Func<HttpListenerRequest, string> handler)
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port;
		listener.Prefixes.Add(Url + "/");
		listener.Start();
		Task.Run(async () =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); } catch { return; }
				byte[] body = Encoding.UTF8.GetBytes(handler(context.Request) ?? "");
				if (body.Length == 0) context.Response.StatusCode = 404;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		});
	}

	public void Dispose()
	{
		listener.Close();
	}

	// Puts the project's src folder (master data, battle tables) once among the engine's resource roots.
	public static void UseSrc()
	{
		string src = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../src"));
		if (!World.ResourceRoots.Contains(src))
		{
			World.ResourceRoots.Add(src);
		}
	}

	// Runs frames until the condition holds; false when it never did within the bound.
	public static bool StepUntil(Func<bool> done, int frames = 600)
	{
		for (int i = 0; i < frames && !done(); i++)
		{
			World.Step();
			System.Threading.Thread.Sleep(1);
		}
		return done();
	}
}
