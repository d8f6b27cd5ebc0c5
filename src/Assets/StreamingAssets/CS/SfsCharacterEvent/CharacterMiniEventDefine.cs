/*
 * Constants for the mini event: an invalid character id, plus the mask texture's name suffix and
 * shader property name.
 */
using UnityEngine;

namespace SfsCharacterMiniEvent
{
	public static class CharacterMiniEventDefine
	{
		public static readonly int		INVALID_CHARACTER_ID			= -1;	// 不正なキャラクタID(これはtypeに直接的に影響する)

		public static readonly string	MASK_TEXTURE_TAG				= "_Mask";
		public static readonly string	MASK_TEXTURE_PROPERTY			= "_MaskTex";
		
	}
}
