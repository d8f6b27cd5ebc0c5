/*
 * Shows a portrait by giving the CharacterFace widget its own copy of its material on first use,
 * then setting the main and mask textures on that copy. The copy is destroyed with the component.
 */
using UnityEngine;

namespace MelbeRex
{
//
// キャラクターの立ち絵の置き場(絵とマスクの2枚で描く)
//
public class BattleHudPartsCharacterHolder : MonoBehaviour
{
	public UITexture CharacterFace;			// 立ち絵

	private Material _Material;				// この置き場だけのマテリアル

	//
	// 立ち絵を作る
	//
	public void CreateCharacterFace( Texture2D texture, Texture2D mask_texture )
	{
		if( _Material == null )
		{
			// Copying keeps these texture changes away from other widgets that share the original
			// material.
			_Material = Object.Instantiate( CharacterFace.material ) as Material;
			CharacterFace.material = _Material;
		}
		_Material.mainTexture = texture;
		_Material.SetTexture( BattleDefine.MASK_TEXTURE_PROPERTY, mask_texture );
		CharacterFace.MarkAsChanged();
		CharacterFace.gameObject.SetActive( true );
	}

	private void OnDestroy()
	{
		if( _Material != null )
		{
			Object.Destroy( _Material );
			_Material = null;
		}
	}
}
}
