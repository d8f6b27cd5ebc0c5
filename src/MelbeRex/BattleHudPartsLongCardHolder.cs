/*
 * Shows a tall card's face by assigning the given texture to CardFace and activating it.
 */
using UnityEngine;

namespace MelbeRex
{
//
// 縦長カードの置き場
//
public class BattleHudPartsLongCardHolder : MonoBehaviour
{
	public UITexture CardFace;				// カードの表面

	//
	// 表面を作る
	//
	public void CreateCardFace( Texture2D texture )
	{
		CardFace.mainTexture = texture;
		CardFace.gameObject.SetActive( true );
	}
}
}
