// The stand-in server's asset bundles: with Archive set (the project's Resources folder, whose folders hold what the game
// reads under /Archive/), each folder holding files is a bundle named by its path with '+' ("Quest+Data"): a zip of the
// folder's files, served at /AssetBundle/<resource version>/<name>.unity3d and listed in the version table with its
// version (from its bytes) and size.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;

namespace GameServer
{
	public sealed partial class Server
	{
		public string Archive;
		SortedDictionary<string, byte[]> bundles;

		SortedDictionary<string, byte[]> Bundles()
		{
			lock (listener)
			{
				if (bundles == null)
				{
					bundles = new SortedDictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
					foreach (string dir in Archive != null && Directory.Exists(Archive) ? Directory.GetDirectories(Archive, "*", SearchOption.AllDirectories) : new string[0])
					{
						string[] files = Directory.GetFiles(dir);
						if (files.Length == 0)
						{
							continue;
						}
						MemoryStream ms = new MemoryStream();
						using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
						{
							foreach (string file in files.OrderBy(f => f, StringComparer.Ordinal))
							{
								using (Stream entry = zip.CreateEntry(Path.GetFileName(file)).Open())
								{
									byte[] data = File.ReadAllBytes(file);
									entry.Write(data, 0, data.Length);
								}
							}
						}
						bundles[Path.GetRelativePath(Archive, dir).Replace(Path.DirectorySeparatorChar, '+')] = ms.ToArray();
					}
				}
				return bundles;
			}
		}

		List<Dictionary<string, object>> VersionTable()
		{
			return Bundles().Select(b => D("filename", b.Key, "version", Convert.ToHexString(SHA1.HashData(b.Value), 0, 4), "size", b.Value.LongLength)).ToList();
		}

		// A bundle of the state's resource version is answered with its bytes; another path under /AssetBundle/ is not found.
		bool Bundle(HttpListenerContext context, string path)
		{
			string dir = "/AssetBundle/" + State.ResourceVersion + "/";
			if (!path.StartsWith(dir, StringComparison.Ordinal) || !path.EndsWith(".unity3d", StringComparison.Ordinal))
			{
				return false;
			}
			if (!Bundles().TryGetValue(Uri.UnescapeDataString(path.Substring(dir.Length, path.Length - dir.Length - 8)), out byte[] bundle))
			{
				context.Response.StatusCode = 404;
				context.Response.Close();
				return true;
			}
			context.Response.ContentType = "application/octet-stream";
			context.Response.ContentLength64 = bundle.LongLength;
			context.Response.OutputStream.Write(bundle, 0, bundle.Length);
			context.Response.Close();
			return true;
		}
	}
}
