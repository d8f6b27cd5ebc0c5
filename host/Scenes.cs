// The scene table: for each scene that the code loads, its root objects (a path creates the objects on the way) and
// the components that the code finds by name or that drive the scene ("!Name": an object the scene holds inactive;
// "Method>Target": a button wired in the scene).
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
				new[] { "TouchEffectCamera" },
				new[] { "TitleRoot/UI Root (2D)/Camera/Anchor_Title02/PanelTitleEnd/MainTitle/TouchScreen", "OnTouchScreen>TitleRoot/Title" },
			}
		},
		{
			"CharacterMiniEvent", new[]
			{
				new[] { "CharacterMiniEventSceneTop", "CharacterMiniEventSceneTop" },
			}
		},
		{
			"Quest", new[]
			{
				new[] { "Quest UI Root (2D)" },
			}
		},
		{
			"CharacterEvent", new[]
			{
				new[] { "CharacterEventSceneTop", "CharacterEventSceneTop" },
			}
		},
		{
			"Background", new[]
			{
				new[] { "BackgroundTop" },
			}
		},
		{
			"Battle", new[]
			{
				new[] { "BattleSceneTop2", "BattleSceneTop2" },
			}
		},
		{
			"SkitFrontEffect", new[]
			{
				new[] { "SkitFrontEffect" },
			}
		},
		{
			"Versus", new[]
			{
				new[] { "VersusRoot" },
			}
		},
		{
			"main", new[]
			{
				new[] { "MainRoot/MainObject", "main", "WebUtil", "ShopMenu", "BattleExternalLoader", "MaintenanceManager" },
				new[] { "MainRoot/Anchor(Menu)/Panel(Menu00Common)/offset_UsertStatusNew2" },
				new[] { "MainRoot/Anchor(Menu)/Panel(Menu01Menu)", "PanelMenu01Menu" },
				new[] { "MainRoot/Anchor(Menu)/!Panel(Menu10Quest)" },
				new[] { "MainRoot/Anchor(Menu)/!Panel(Menu11Street)" },
				new[] { "MainRoot/Anchor(Menu)/!Panel(Menu12Area_new)" },
				new[] { "MainRoot/Anchor(Menu)/!Panel(Menu20Deck)" },
				new[] { "MainRoot/Anchor(Menu)/!Panel(Menu30Shop2)" },
				new[] { "MainRoot/Anchor(Menu)/!Panel(Menu40Gacha)" },
				new[] { "MainRoot/Anchor(Menu)/!Panel(Menu90Challenge)" },
				new[] { "MainRoot/Anchor(Menu)/!Panel(Profile)/offsetCard/CardFace" },
				new[] { "MainRoot/Anchor(Menu)/!Panel(Modal)" },
				new[] { "MainRoot/Anchor/!Panel(Back10QuestSelect)" },
				new[] { "MainRoot/Anchor/!Panel(Back11Street)" },
				new[] { "MainRoot/Anchor/!Panel(Back20Deck)" },
				new[] { "MainRoot/Anchor/!Panel(Back30Shop)" },
				new[] { "MainRoot/DialogCamera/!Panel(DeckSelect)" },
				new[] { "MainRoot/UI Root (2D)/!Anchor_Help_Tutorial" },
				new[] { "MainRoot/Anchor(Menu)/Panel(Menu01Menu)/Card1/CardFace" },
				new[] { "MainRoot/Anchor(Menu)/Panel(Menu01Menu)/Card2/CardFace" },
				new[] { "MainRoot/Anchor(Menu)/Panel(Menu01Menu)/Card3/CardFace" },
				new[] { "MainRoot/CardAtlas" },
			}
		},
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
			foreach (string part in entry[0].Split('/'))
			{
				string name = part.TrimStart('!');
				Transform found = parent == null ? GameObject.Find("/" + name)?.transform : null;
				for (int i = 0; parent != null && i < parent.childCount && found == null; i++)
				{
					found = parent.GetChild(i).name == name ? parent.GetChild(i) : null;
				}
				if (found == null)
				{
					found = new GameObject(name).transform;
					found.parent = parent;
					found.gameObject.SetActive(name == part);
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
