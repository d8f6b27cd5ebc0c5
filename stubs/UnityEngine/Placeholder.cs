// Stand-in for what scenes, prefabs and art would hold (they are not here): blank children, components, inspector
// fields and assets, made where the game's code reaches for them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholder
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		internal static bool Makes(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Transform)
				&& type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		internal static GameObject Child(Transform parent, string name)
		{
			GameObject go = new GameObject(name);
			go.asset = true;
			go.transform.SetParent(parent, false);
			return go;
		}

		// The inspector fields (public or [SerializeField]) of an object or component type left unset get blank ones.
		internal static void Fill(Component c, int depth)
		{
			// NGUI's own components (global UI*, Tween*, Spring*) keep theirs: null there means "this object".
			Type type = c.GetType();
			if (type.Namespace == null && (type.Name.StartsWith("UI") || type.Name.StartsWith("Tween") || type.Name.StartsWith("Spring")))
			{
				return;
			}
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.IsNotSerialized || f.IsInitOnly || f.GetValue(c) != null)
					{
						continue;
					}
					Object value = null;
					if (f.FieldType == typeof(GameObject))
					{
						value = Child(c.transform, f.Name);
					}
					else if (f.FieldType == typeof(Transform))
					{
						value = Child(c.transform, f.Name).transform;
					}
					else if (Makes(f.FieldType) && depth < 2)
					{
						Component made = Child(c.transform, f.Name).AddComponent(f.FieldType);
						Fill(made, depth + 1);
						value = made;
					}
					else if (!typeof(Component).IsAssignableFrom(f.FieldType) && typeof(Object).IsAssignableFrom(f.FieldType))
					{
						value = Asset(f.FieldType, f.Name);
					}
					if (value != null)
					{
						f.SetValue(c, value);
					}
				}
			}
		}

		// A prefab, texture, material or clip that is not here: the same blank one for the same path.
		internal static Object Asset(Type type, string path)
		{
			string key = type.Name + ":" + path;
			if (!assets.TryGetValue(key, out Object found) || !found)
			{
				if (type == typeof(GameObject) || type == typeof(Object))
				{
					GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
					prefab.asset = true;
					World.objects.Remove(prefab);
					found = prefab;
				}
				else if (type == typeof(Texture) || type == typeof(Texture2D))
				{
					found = new Texture2D(2, 2);
				}
				else if (type == typeof(Material))
				{
					found = new Material((Shader)null);
				}
				else if (type == typeof(AudioClip) || type == typeof(AnimationClip))
				{
					found = (Object)Activator.CreateInstance(type, true);
				}
				else
				{
					return null;
				}
				found.name = path.Substring(path.LastIndexOf('/') + 1);
				assets[key] = found;
			}
			return found;
		}
	}
}
