// Stand-in for Unity's rendering parts: Renderer (material, bounds), Material (shader and named
// textures), Shader (found by name), TextMesh. Nothing is drawn; the state is kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public Material sharedMaterial;

		// Unity gives a renderer its own copy of the shared material the first time `material` is read.
		public Material material
		{
			get
			{
				if (sharedMaterial != null && !ownMaterial)
				{
					sharedMaterial = (Material)Instantiate(sharedMaterial);
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				ownMaterial = true;
			}
		}

		bool ownMaterial;

		// Nothing is meshed, so the bounds are a point at the object's position.
		public Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public sealed class TextMesh : Component
	{
		public string text = "";
		public float characterSize = 1f;
		public int fontSize;
	}

	public class Material : Object
	{
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = "";
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			textures[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName)
		{
			return textures.TryGetValue(propertyName, out Texture t) ? t : null;
		}

		internal override void Cloned()
		{
			textures = new Dictionary<string, Texture>(textures);
		}
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			if (!shaders.TryGetValue(name, out Shader s))
			{
				shaders[name] = s = new Shader { name = name };
			}
			return s;
		}
	}
}
