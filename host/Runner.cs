// The runner: Unity's input and screen, as typed commands, one a line (see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Runner
{
	// What keeps `idle` running besides the engine's own loads: the host adds the game's requests in flight.
	public static readonly List<Func<bool>> InFlight = new List<Func<bool>>();
	public const int IdleBound = 3000;

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			World.Step();
			Input.EndFrame();
		}
	}

	// Runs frames until nothing is in flight for a few frames in a row, at most IdleBound frames.
	public static int Idle()
	{
		int quiet = 0, frames = 0;
		while (quiet < 60 && frames < IdleBound)
		{
			bool busy = World.Busy || InFlight.Exists(f => f());
			quiet = busy ? 0 : quiet + 1;
			if (busy)
			{
				Thread.Sleep(1);
			}
			Frames(1);
			frames++;
		}
		return frames;
	}

	public static GameObject Find(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null)
		{
			throw new ArgumentException("no active object " + path);
		}
		return go;
	}

	// What a touch does in NGUI: the button held for a frame (press), then released (release, click); a disabled collider takes no touch.
	public static void Tap(string path)
	{
		GameObject go = Find(path);
		if (go.collider != null && !go.collider.enabled)
		{
			return;
		}
		Input.SetMouseButton(0, true);
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Frames(1);
		Input.SetMouseButton(0, false);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Frames(1);
	}

	public static void Send(string path, string method, string arg)
	{
		GameObject go = Find(path);
		if (arg == null)
		{
			go.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
		}
		Frames(1);
	}

	public static void TypeText(string path, string text)
	{
		GameObject go = Find(path);
		go.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnInput", text + "\n", SendMessageOptions.DontRequireReceiver);
		Frames(1);
	}

	public static void Escape()
	{
		Input.SetKeyDown(KeyCode.Escape);
		Frames(1);
	}

	// The active objects that show something, as an indented tree of names; each component that describes itself
	// (its type declares ToString) is printed beside its object.
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject root in World.Roots)
		{
			Describe(root.transform, 0, sb);
		}
		return sb.ToString();
	}

	static bool Describe(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeSelf)
		{
			return false;
		}
		StringBuilder mine = new StringBuilder();
		foreach (Component c in t.GetComponents<Component>())
		{
			MethodInfo m = c.GetType().GetMethod("ToString", Type.EmptyTypes);
			if (m.DeclaringType != typeof(UnityEngine.Object) && m.DeclaringType != typeof(object) && (!(c is Behaviour b) || b.enabled) && c.ToString() is string text && text.Length > 0)
			{
				mine.Append("  ").Append(text);
			}
		}
		StringBuilder children = new StringBuilder();
		foreach (Transform child in t)
		{
			Describe(child, depth + 1, children);
		}
		if (mine.Length == 0 && children.Length == 0)
		{
			return false;
		}
		sb.Append(new string(' ', depth * 2)).Append(t.name).Append(mine).Append('\n').Append(children);
		return true;
	}

	// Reads commands until `quit` or the end of the input; each answer goes to the output.
	public static void Run(TextReader input, TextWriter output)
	{
		string line;
		while ((line = input.ReadLine()) != null && !World.QuitRequested)
		{
			string[] words = line.Trim().Split(' ', 2);
			string rest = words.Length > 1 ? words[1] : null;
			try
			{
				switch (words[0])
				{
					case "": break;
					case "quit": return;
					case "frames": Frames(int.Parse(rest)); break;
					case "idle": output.WriteLine("idle " + Idle() + " frames"); break;
					case "tap": Tap(rest); break;
					case "key" when rest == "escape": Escape(); break;
					case "screen": output.Write(Screen()); break;
					case "send":
						string[] send = Split(rest, 3);
						Send(send[0], send[1], send.Length > 2 ? send[2] : null);
						break;
					case "type":
						string[] type = Split(rest, 2);
						TypeText(type[0], type[1]);
						break;
					default: output.WriteLine("unknown command: " + words[0]); break;
				}
			}
			catch (Exception e)
			{
				output.WriteLine("error: " + e.Message);
			}
			// A link the game opened (Application.OpenURL): where it goes, as a browser would be shown it.
			if (World.OpenedURL != null)
			{
				output.WriteLine("url: " + World.OpenedURL);
				World.OpenedURL = null;
			}
			output.Flush();
		}
	}

	// A path may hold spaces: quote it ("UI Root (2D)/Button") when more words follow.
	static string[] Split(string rest, int count)
	{
		List<string> parts = new List<string>();
		rest = rest ?? "";
		if (rest.StartsWith("\""))
		{
			int end = rest.IndexOf('"', 1);
			parts.Add(rest.Substring(1, end - 1));
			rest = rest.Substring(end + 1).TrimStart();
			count--;
		}
		parts.AddRange(rest.Split(' ', count));
		return parts.ToArray();
	}
}
