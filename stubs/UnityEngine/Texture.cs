// Stand-in for Unity's textures and plain assets: Texture, Texture2D (an in-memory pixel array; LoadImage reads the
// size from a PNG or JPEG header, pixels are not decoded), TextAsset (text and bytes), AssetBundle (the files of a
// downloaded zip archive).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel = 1;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			Resize(width, height);
			name = "";
		}

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[Math.Max(0, width * height)];
			return true;
		}

		// Coordinates outside the texture wrap around (Unity's default Repeat mode).
		int Index(int x, int y)
		{
			return (y % height + height) % height * width + (x % width + width) % width;
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (pixels.Length > 0)
			{
				pixels[Index(x, y)] = color;
			}
		}

		public Color GetPixel(int x, int y)
		{
			return pixels.Length > 0 ? pixels[Index(x, y)] : new Color(0f, 0f, 0f, 0f);
		}

		public void Apply()
		{
		}

		public bool LoadImage(byte[] data)
		{
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				return Resize(BigEndian(data, 16, 4), BigEndian(data, 20, 4));
			}
			for (int i = 2; data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length; i += 2 + BigEndian(data, i + 2, 2))
			{
				if (data[i] == 0xFF && data[i + 1] >= 0xC0 && data[i + 1] <= 0xC2)
				{
					return Resize(BigEndian(data, i + 7, 2), BigEndian(data, i + 5, 2));
				}
			}
			Resize(8, 8);
			return false;
		}

		static int BigEndian(byte[] b, int at, int count)
		{
			int v = 0;
			for (int i = 0; i < count; i++)
			{
				v = v << 8 | b[at + i];
			}
			return v;
		}

		internal override void Cloned()
		{
			pixels = (Color[])pixels.Clone();
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(byte[] data)
		{
			this.data = data;
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); }
		}

		public byte[] bytes
		{
			get { return data; }
		}

		public override string ToString()
		{
			return text;
		}
	}

	// An asset bundle holds the files of the archive that the server serves for it (a zip); an asset is named by its
	// file name without its last extension, as Unity names them. Text loads as it is; art, missing here, is a blank asset.
	public class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

		internal static AssetBundle Open(byte[] data)
		{
			AssetBundle bundle = new AssetBundle();
			try
			{
				using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry entry in zip.Entries)
					{
						MemoryStream ms = new MemoryStream();
						using (Stream s = entry.Open())
						{
							s.CopyTo(ms);
						}
						bundle.files[Path.GetFileNameWithoutExtension(entry.Name)] = ms.ToArray();
					}
				}
			}
			catch (InvalidDataException)
			{
				return null;
			}
			return bundle;
		}

		public Object Load(string name, Type type)
		{
			if (!files.TryGetValue(name, out byte[] data))
			{
				return type == typeof(TextAsset) ? null : Placeholder.Asset(type, name);
			}
			return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(data) { name = name } : Placeholder.Asset(type, name);
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			destroyed = true;
		}
	}
}
