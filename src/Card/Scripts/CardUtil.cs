/*
 * Creates card-face objects from two fixed prefabs, adding the face component when it is missing,
 * and converts a CSV character cell into a CharacterID.
 */
using System;
using UnityEngine;

// カード関連の共通処理
public static class CardUtil
{
	private const string CardFacePrefab = "Prefab/Card/CardFace";
	private const string ItemCardFacePrefab = "Prefab/Card/ItemCardFace";

	// カード面のプレハブからカード面を作る
	public static CardFace MakeCardFace()
	{
		GameObject obj = Util.ResourceInstantiate<GameObject>(CardFacePrefab);
		return Util.AddComponentIfNotExist<CardFace>(obj);
	}

	// 素材など通常カード以外のカード面を作る
	public static SceneGacha.ItemCardFace MakeItemCardFace()
	{
		GameObject obj = Util.ResourceInstantiate<GameObject>(ItemCardFacePrefab);
		return Util.AddComponentIfNotExist<SceneGacha.ItemCardFace>(obj);
	}

	// CSVのキャラクター欄 (番号か "SF4_RYU" のような名前) をキャラクターIDにする
	public static CharacterID StrToCharacterID(string str)
	{
		str = str.Trim();
		int id;
		// Numbers are cast without a check, so an unlisted number gives an undefined CharacterID.
		// Names match enum members ignoring case, and anything else logs an error and gives None.
		if (int.TryParse(str, out id))
		{
			return (CharacterID)id;
		}
		CharacterID ret;
		if (Enum.TryParse<CharacterID>(str, true, out ret))
		{
			return ret;
		}
		DebugTool.LogError("不明なキャラクター:" + str);
		return CharacterID.None;
	}
}
