/*
 * Shows or clears a small card's face: CreateCardFace sets and activates the CardFace texture, and
 * Reset removes it and hides it.
 */
using UnityEngine;

namespace MelbeRex
{
//
// 小さいカードの置き場
//
public class BattleHudPartsSmallCardHolder : MonoBehaviour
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

	//
	// カードを外す
	//
	public void Reset()
	{
		CardFace.mainTexture = null;
		CardFace.gameObject.SetActive( false );
	}
}
}
