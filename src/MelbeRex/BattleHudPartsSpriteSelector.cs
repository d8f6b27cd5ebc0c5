/*
 * Shows one sprite out of a fixed list by its index. Select looks the name up in SpriteNames and
 * shows it, and Reset hides it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelbeRex
{
//
// 番号で絵を切り替えるスプライト(数字など)
//
public class BattleHudPartsSpriteSelector : MonoBehaviour
{
	public UISprite Sprite;					// 切り替える絵
	public List<string> SpriteNames;		// 番号ごとのスプライト名

	//
	// 番号の絵を出す
	//
	public void Select( int index )
	{
		// An index outside SpriteNames throws, as List indexing does.
		Sprite.spriteName = SpriteNames[ index ];
		Sprite.gameObject.SetActive( true );
	}

	//
	// 何も出さない
	//
	public void Reset()
	{
		Sprite.gameObject.SetActive( false );
	}
}
}
