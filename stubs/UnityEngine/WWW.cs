// Stand-in for Unity's WWW and WWWForm: real HTTP (GET, or POST with a body) run in the background over System.Net.Http;
// file:// URLs are read from disk. Textures made from the data are blank (only the image's size is read); clips are
// placeholders; an asset bundle holds the files of the archive downloaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false, AutomaticDecompression = DecompressionMethods.All });
		static int s_Loading;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		readonly Task m_Task;
		byte[] m_Bytes;
		string m_Error;
		float m_Progress;
		Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
		AssetBundle m_AssetBundle;
		AudioClip m_AudioClip;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Interlocked.Increment(ref s_Loading);
			m_Task = Task.Run(() => Load(postData, headers, m_Cancel.Token));
		}

		WWW(string url, byte[] cached, int version)
		{
			this.url = url;
			if (cached != null)
			{
				m_Bytes = cached;
				m_Progress = 1f;
				m_Task = Task.CompletedTask;
			}
			else
			{
				Interlocked.Increment(ref s_Loading);
				m_Task = Task.Run(async () =>
				{
					await Load(null, null, m_Cancel.Token);
					if (m_Error == null)
					{
						Caching.Store(url, version, m_Bytes);
					}
				});
			}
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url, Caching.Get(url, version), version);
		}

		async Task Load(byte[] postData, Dictionary<string, string> headers, CancellationToken ct)
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
				{
					m_Bytes = await File.ReadAllBytesAsync(uri.LocalPath, ct);
					m_Progress = 1f;
					return;
				}
				using HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
						{
							req.Content.Headers.Remove(h.Key);
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
				}
				using HttpResponseMessage res = await s_Client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, ct);
				Dictionary<string, string> rh = new Dictionary<string, string>();
				rh["STATUS"] = string.Format("HTTP/{0} {1} {2}", res.Version, (int)res.StatusCode, res.ReasonPhrase);
				foreach (KeyValuePair<string, IEnumerable<string>> h in res.Headers)
				{
					rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				}
				foreach (KeyValuePair<string, IEnumerable<string>> h in res.Content.Headers)
				{
					rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				}
				m_ResponseHeaders = rh;
				long length = res.Content.Headers.ContentLength ?? 0;
				using Stream s = await res.Content.ReadAsStreamAsync(ct);
				MemoryStream ms = new MemoryStream();
				byte[] buf = new byte[65536];
				int n;
				while ((n = await s.ReadAsync(buf, 0, buf.Length, ct)) > 0)
				{
					ms.Write(buf, 0, n);
					if (length > 0)
					{
						m_Progress = Math.Min(1f, (float)ms.Length / length);
					}
				}
				m_Bytes = ms.ToArray();
				m_Progress = 1f;
				if (!res.IsSuccessStatusCode)
				{
					m_Error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = e is OperationCanceledException ? "Aborted" : e.Message;
			}
			finally
			{
				Interlocked.Decrement(ref s_Loading);
			}
		}

		// Downloads not yet done (the World is busy while there are any).
		internal static bool Loading
		{
			get { return Volatile.Read(ref s_Loading) > 0; }
		}

		public string url { get; private set; }
		public bool isDone { get { return m_Task.IsCompleted; } }
		public float progress { get { return isDone ? 1f : m_Progress; } }
		public string error { get { return isDone ? m_Error : null; } }
		public byte[] bytes { get { return isDone && m_Bytes != null ? m_Bytes : new byte[0]; } }
		/// <summary>
		/// The bytes are always decoded as UTF-8 here, whatever charset the response's Content-Type
		/// names; Unity's WWW picks the encoding from that charset.
		/// </summary>
		public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
		public Dictionary<string, string> responseHeaders { get { return m_ResponseHeaders; } }

		bool Ok { get { return isDone && m_Error == null; } }

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(8, 8);
				t.LoadImage(bytes);
				return t;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			tex.LoadImage(bytes);
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && Ok)
				{
					m_AssetBundle = AssetBundle.Open(m_Bytes);
				}
				return m_AssetBundle;
			}
		}

		public AudioClip audioClip
		{
			get
			{
				if (m_AudioClip == null && Ok)
				{
					m_AudioClip = new AudioClip();
				}
				return m_AudioClip;
			}
		}

		public void Dispose()
		{
			m_Cancel.Cancel();
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		readonly List<(string name, byte[] data, string file, string mime)> m_Files = new List<(string, byte[], string, string)>();
		readonly string m_Boundary = "----WWWForm" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			m_Files.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_Files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=" + m_Boundary;
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				if (m_Files.Count == 0)
				{
					foreach (KeyValuePair<string, string> f in m_Fields)
					{
						sb.Append(sb.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value ?? ""));
					}
					return Encoding.UTF8.GetBytes(sb.ToString());
				}
				MemoryStream ms = new MemoryStream();
				foreach (KeyValuePair<string, string> f in m_Fields)
				{
					Write(ms, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n", m_Boundary, f.Key, f.Value));
				}
				foreach ((string name, byte[] content, string file, string mime) in m_Files)
				{
					Write(ms, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: {3}\r\n\r\n", m_Boundary, name, file, mime));
					ms.Write(content, 0, content.Length);
					Write(ms, "\r\n");
				}
				Write(ms, "--" + m_Boundary + "--\r\n");
				return ms.ToArray();
			}
		}

		static void Write(MemoryStream ms, string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s);
			ms.Write(b, 0, b.Length);
		}
	}
}
