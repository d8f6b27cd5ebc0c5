// Stand-in for the Weldaren platform SDK's client (Weldaren.WeldarenApi). It signs in to the platform account that
// WeldarenFront keeps (the front API of this machine, at the endpoint host the game sets) and hands back the answer
// of each call as a WeldarenResult (HTTP status and the JSON text), one frame later as the network would. A
// session's keys are derived from the account, so a session the game saved resumes after a restart. The WebSocket
// is a channel to that front: it opens when it names the front's host, and once the device is registered it carries
// each chat posted to the user's groups.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WebSocketSharp;

namespace Weldaren
{
	public class WeldarenApi
	{
		internal readonly int platformId;
		internal string contentId;
		string accessKey;
		byte[] commonKey;
		string cogKey;
		string gameKey = string.Empty;
		WebSocketState socketState = WebSocketState.Closed;
		Action<WeldarenResult> socketCallback;

		public WeldarenApi(int platformId)
		{
			this.platformId = platformId;
		}

		public void SetContentId(string contentId)
		{
			this.contentId = contentId;
		}

		// The front here checks no SDK or application version.
		public void SetVersion(string sdkVersion, string appVersion)
		{
		}

		public void SetEndpoint(string host, int httpPort, int httpsPort, bool ssl)
		{
			WeldarenFront.Host = host;
			WeldarenFront.Port = httpPort;
			WeldarenFront.BaseUrl = ssl ? "https://" + host + ":" + httpsPort : "http://" + host + ":" + httpPort;
		}

		public void Auth(string cogId, string cogPass, string contentUserId, string deviceId, Action<WeldarenResult> callback)
		{
			Answer(200, SignIn(cogId, cogPass), callback);
		}

		// Sign-in from another device: it also fetches the game key this content left on the account.
		public void Reverseauth(string cogId, string cogPass, string deviceId, Action<WeldarenResult> callback)
		{
			Dictionary<string, object> answer = SignIn(cogId, cogPass);
			if (accessKey != null)
			{
				WeldarenFront.Me.game_keys.TryGetValue(contentId ?? string.Empty, out gameKey);
			}
			Answer(200, answer, callback);
		}

		public void Reauth(string cogKey, string contentUserId, string deviceId, Action<WeldarenResult> callback)
		{
			if (cogKey != WeldarenFront.Key("cog"))
			{
				Answer(200, WeldarenFront.Error("/account/reauth", WeldarenFront.SessionError), callback);
				return;
			}
			this.cogKey = cogKey;
			accessKey = WeldarenFront.Key("ca");
			Dictionary<string, object> answer = WeldarenFront.Ok("/account/reauth");
			answer["unique_id"] = WeldarenFront.Me.unique_id;
			answer["nickname"] = WeldarenFront.Me.nickname;
			Answer(200, answer, callback);
		}

		public void Resume(string accessKey, byte[] commonKey)
		{
			this.accessKey = accessKey;
			this.commonKey = commonKey;
		}

		public void Get(string api, IDictionary<string, object> param, Action<WeldarenResult> callback)
		{
			if (accessKey == null || accessKey != WeldarenFront.Key("ca"))
			{
				Answer(200, WeldarenFront.Error(api, WeldarenFront.SessionError), callback);
				return;
			}
			Dictionary<string, object> answer = WeldarenFront.Call(api, param ?? new Dictionary<string, object>(), this);
			Answer(answer == null ? 404 : 200, answer ?? WeldarenFront.Error(api, WeldarenFront.BadRequest), callback);
		}

		public string GetAccessKey()
		{
			return accessKey;
		}

		public byte[] GetCommonKey()
		{
			return commonKey;
		}

		public string GetCommonKeyDecodeStr()
		{
			return Convert.ToBase64String(commonKey).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		public string GetCogKey()
		{
			return cogKey;
		}

		public string GetGameKey()
		{
			return gameKey ?? string.Empty;
		}

		public void WebSocketStart(string url, Action<WeldarenResult> callback)
		{
			socketCallback = callback;
			socketState = new Uri(url).Host == WeldarenFront.Host ? WebSocketState.Open : WebSocketState.Closed;
		}

		public WebSocketState WebSocketGetState()
		{
			return socketState;
		}

		public void WebSocketDeviceRegister()
		{
			if (socketState == WebSocketState.Open && !WeldarenFront.Sockets.Contains(this))
			{
				WeldarenFront.Sockets.Add(this);
			}
		}

		public void WebSocketClose()
		{
			socketState = WebSocketState.Closed;
			socketCallback = null;
			WeldarenFront.Sockets.Remove(this);
		}

		internal void Push(Dictionary<string, object> message)
		{
			if (socketCallback != null)
			{
				Answer(200, message, socketCallback);
			}
		}

		Dictionary<string, object> SignIn(string cogId, string cogPass)
		{
			accessKey = null;
			if (cogId != WeldarenFront.Me.cog_id || cogPass != WeldarenFront.Me.password)
			{
				return WeldarenFront.Error("/account/auth", WeldarenFront.LoginFailed);
			}
			accessKey = WeldarenFront.Key("ca");
			commonKey = Convert.FromHexString(WeldarenFront.Key("common"));
			cogKey = WeldarenFront.Key("cog");
			Dictionary<string, object> answer = WeldarenFront.Ok("/account/auth");
			answer["unique_id"] = WeldarenFront.Me.unique_id;
			answer["nickname"] = WeldarenFront.Me.nickname;
			answer["cog_key"] = cogKey;
			return answer;
		}

		static void Answer(int status, Dictionary<string, object> answer, Action<WeldarenResult> callback)
		{
			WeldarenResult result = new WeldarenResult(status, LitJson.JsonMapper.ToJson(answer));
			WeldarenApiRunner.Later(() => callback(result));
		}
	}

	// Runs the SDK's callbacks on the next frame, on the main thread, from a hidden object kept across scenes.
	sealed class WeldarenApiRunner : MonoBehaviour
	{
		static WeldarenApiRunner runner;

		public static void Later(Action action)
		{
			if (!runner)
			{
				GameObject go = new GameObject("WeldarenApi");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<WeldarenApiRunner>();
			}
			runner.StartCoroutine(Deliver(action));
		}

		static IEnumerator Deliver(Action action)
		{
			yield return null;
			action();
		}
	}
}
