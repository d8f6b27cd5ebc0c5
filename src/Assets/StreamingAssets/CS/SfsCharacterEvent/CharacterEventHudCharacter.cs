/*
 * Drives one character portrait panel. Awake gives the texture its own copy of the master
 * material, so textures set per character leave the shared material untouched, and OnDestroy
 * destroys that copy. Setup hides the panel and forgets the character. SetTexture swaps textures
 * only when the character changes and then shows the panel. CallAnimation plays a clip named from
 * the label plus HudIdentifier, and IsBusy reports whether that clip is still playing.
 */
using UnityEngine;
using DataTable;

namespace SfsCharacterEvent
{
	[AddComponentMenu("NGUI/SfsCharacterEvent/Hud/HudCharacter")]
	public class CharacterEventHudCharacter : CharacterEventHudBase
	{
		public Material	MasterMaterial;
		public UITexture	CharacterTexture;

		private enum PANEL_LABEL
		{
			MAIN,
			MAX
		}

		private CharacterID			_CharacterID;


		// ビジー状態を知る
		public bool IsBusy
		{
			get{ return Panel[(int)PANEL_LABEL.MAIN].animation.isPlaying; }
		}


		private void Awake()
		{
			// マテリアルのインスタンス化
			if( CharacterTexture.material == null ){
				// Only creates a copy when no material is assigned, so a material already set in
				// the scene is kept.
				CharacterTexture.material = Instantiate( MasterMaterial ) as Material;
			}
		}

		private void Update()
		{
		}

		// インスタンスを抹殺
		private	void OnDestroy()
		{
			if( CharacterTexture.material != null ){
				Destroy( CharacterTexture.material );
				// The reference is cleared so the destroyed material is not used again.
				CharacterTexture.material	= null;
			}
		}


		public void	Setup()
		{
			Panel[(int)PANEL_LABEL.MAIN].gameObject.SetActive( false );
			// Resetting to the invalid id makes the next SetTexture always apply textures, even
			// for the same character as before.
			_CharacterID = (CharacterID)CharacterEventDefine.INVALID_CHARACTER_ID;
		}


		public bool IsSameTextureCharacter( CharacterID character_id )
		{
			return ( _CharacterID == character_id );
		}


		// テクスチャ設定
		public void	SetTexture( CharacterID character_id, Texture2D texture, Texture2D mask_texture )
		{
			// For the same character the texture assignment is skipped, and the call only shows
			// the panel again.
			if( _CharacterID != character_id ){
				_CharacterID							= character_id;
				CharacterTexture.material.mainTexture	= texture;
				CharacterTexture.material.SetTexture( CharacterEventDefine.MASK_TEXTURE_PROPERTY, mask_texture );
			}

			Panel[(int)PANEL_LABEL.MAIN].gameObject.SetActive( true );
		}


		// アニメをかける
		public void	CallAnimation( string label )
		{
			if( !string.IsNullOrEmpty( label ) ){
				// The clip name is the label with the identifier appended, e.g. label "Walk" and
				// identifier "A" play clip "WalkA". An empty or null label does nothing.
				Panel[(int)PANEL_LABEL.MAIN].animation.Play( label + HudIdentifier );
				Panel[(int)PANEL_LABEL.MAIN].gameObject.SetActive( true );
			}
		}
	}
}
