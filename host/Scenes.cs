// The scene table: for each scene that the code loads, its root objects (a path creates the objects on the way) and
// the components that the code finds by name or that drive the scene ("Method>Target": a button wired in the scene).
// Scenes and prefabs themselves are not here.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	static readonly Dictionary<string, string[][]> Table = new Dictionary<string, string[][]>
	{
		{
			"Title2", new[]
			{
				new[] { "TitleRoot/Title", "SfsTitle.Title2", "TutorialSetupper" },
				new[] { "TitleRoot/MainObject", "WebUtil" },
				new[] { "BackButtonController", "BackButtonController" },
				new[] { "TitleRoot/UI Root (2D)/Camera/Anchor_Title02/PanelTitleEnd/MainTitle/TouchScreen", "OnTouchScreen>TitleRoot/Title" },
			}
		},
		{ "main", new[] { new[] { "MainRoot/MainObject", "main", "WebUtil", "ShopMenu", "BattleExternalLoader", "MaintenanceManager" } } },
	};

	public static void Register()
	{
		foreach (KeyValuePair<string, string[][]> scene in Table)
		{
			World.Scenes[scene.Key] = () => Build(scene.Value);
		}
	}

	static void Build(string[][] objects)
	{
		foreach (string[] entry in objects)
		{
			Transform parent = null;
			foreach (string name in entry[0].Split('/'))
			{
				Transform found = parent == null ? GameObject.Find("/" + name)?.transform : parent.Find(name);
				if (found == null)
				{
					found = new GameObject(name).transform;
					found.parent = parent;
				}
				parent = found;
			}
			for (int i = 1; i < entry.Length; i++)
			{
				string[] button = entry[i].Split('>');
				if (button.Length == 1)
				{
					parent.gameObject.AddComponent(entry[i]);
					continue;
				}
				// A button wired in the scene: its click sends the method to the target.
				UIButtonMessage message = parent.gameObject.AddComponent<UIButtonMessage>();
				message.functionName = button[0];
				message.target = GameObject.Find("/" + button[1]);
			}
		}
	}
}
