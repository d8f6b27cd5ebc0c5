// Stand-in for what scenes, prefabs and art would hold (they are not here): blank children, components, inspector
// fields and assets, made where the game's code reaches for them.
using System;
using System.Collections;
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

		// A blank child; a name that a sibling holds already gets a number, as Unity names copies ("MAIN (1)").
		internal static GameObject Child(Transform parent, string name)
		{
			string unique = name;
			for (int n = 1; parent.children.Exists(t => t.name == unique); n++)
			{
				unique = name + " (" + n + ")";
			}
			GameObject go = new GameObject(unique);
			go.asset = true;
			go.transform.SetParent(parent, false);
			return go;
		}

		// The inspector fields (public or [SerializeField]) of an object or component type left unset get blank ones.
		internal static void Fill(Component c, int depth)
		{
			// NGUI's own components (global UI*, Tween*, Spring*) keep theirs: null there means "this object"; only what a
			// widget draws with (atlas, font, material, texture) is a blank asset.
			bool ngui = Ngui(c.GetType());
			// An animation's clips are the tables' (AddClip): a blank default clip would play over the code's.
			if (c is Animation)
			{
				return;
			}
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.IsNotSerialized || f.IsInitOnly || f.GetValue(c) != null
						|| ngui && !Drawn(f.FieldType))
					{
						continue;
					}
					// A field Prefab<Name> holds a prefab (not live) named after its component type or <Name>: the code finds the
					// copies TutorialMain(Clone) of PrefabTutorial and CharacterEventManagerMain(Clone) of PrefabCharacterEventManagerMain.
					string name = !f.Name.StartsWith("Prefab") ? f.Name : f.FieldType == typeof(GameObject) ? f.Name.Substring(6) : f.FieldType.Name;
					Object value = null;
					if (f.FieldType == typeof(GameObject))
					{
						value = f.Name.StartsWith("Prefab") ? Asset(f.FieldType, name) : Child(c.transform, name);
					}
					else if (f.FieldType == typeof(Transform))
					{
						value = Child(c.transform, f.Name).transform;
					}
					else if (ngui)
					{
						value = Asset(f.FieldType, f.Name);
					}
					else if (Makes(f.FieldType) && f.Name.StartsWith("Prefab"))
					{
						value = Asset(f.FieldType, name);
					}
					else if (Makes(f.FieldType) && depth < 2)
					{
						value = Child(c.transform, name).AddComponent(f.FieldType, depth + 1);
					}
					else if (!typeof(Component).IsAssignableFrom(f.FieldType) && typeof(Object).IsAssignableFrom(f.FieldType))
					{
						value = Asset(f.FieldType, f.Name);
					}
					else if (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						f.SetValue(c, List(c, f));
					}
					if (value != null)
					{
						f.SetValue(c, value);
					}
				}
			}
		}

		// An inspector array or List is empty, as Unity gives one left unset; one of objects or components that the class
		// reads by an enum holds a blank one for each member of that enum, named after the field (the code's convention:
		// Panel[(int)PANEL_LABEL.MAIN], ObjectList with OBJECT_LABEL; a last MAX is the count).
		static IList List(Component c, FieldInfo f)
		{
			Type item = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
			string label = (f.Name.EndsWith("List") ? f.Name.Substring(0, f.Name.Length - 4) : f.Name.TrimEnd('s')).ToUpperInvariant() + "_LABEL";
			List<string> names = new List<string>();
			for (Type t = c.GetType(); (item == typeof(GameObject) || Makes(item)) && t != f.DeclaringType.BaseType; t = t.BaseType)
			{
				Type index = t.GetNestedType(label, BindingFlags.Public | BindingFlags.NonPublic);
				names.AddRange(index == null ? new string[0] : Enum.GetNames(index));
				names.Remove("MAX");
			}
			IList list = f.FieldType.IsArray ? Array.CreateInstance(item, names.Count) : (IList)Activator.CreateInstance(f.FieldType);
			for (int i = 0; i < names.Count; i++)
			{
				GameObject go = Child(c.transform, names[i]);
				object blank = item == typeof(GameObject) ? go : go.GetComponent(item);
				if (list.IsFixedSize)
				{
					list[i] = blank;
				}
				else
				{
					list.Add(blank);
				}
			}
			return list;
		}

		static bool Drawn(Type type)
		{
			return type.Name == "UIAtlas" || type.Name == "UIFont" || typeof(Material).IsAssignableFrom(type) || typeof(Texture).IsAssignableFrom(type);
		}

		// NGUI's own components (global UI*, Tween*, Spring*).
		static bool Ngui(Type type)
		{
			return type.Namespace == null && (type.Name.StartsWith("UI") || type.Name.StartsWith("Tween") || type.Name.StartsWith("Spring"));
		}

		// A prefab, atlas, font, texture, material or clip that is not here: the same blank one for the same path.
		internal static Object Asset(Type type, string path)
		{
			string key = type.Name + ":" + path;
			if (!assets.TryGetValue(key, out Object found) || !found)
			{
				if (type == typeof(GameObject) || type == typeof(Object))
				{
					// A prefab: not live; its content, where the prefab table holds it, built as a scene's is.
					GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
					prefab.asset = true;
					prefab.prefab = true;
					World.objects.Remove(prefab);
					assets[key] = prefab;
					if (World.Prefabs.TryGetValue(path, out Action<GameObject> build))
					{
						World.Build(() => build(prefab));
					}
					return prefab;
				}
				else if (Makes(type))
				{
					// A component that an asset is (an atlas, a font): the one on a blank prefab.
					found = ((GameObject)Asset(typeof(GameObject), path)).GetComponent(type);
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
