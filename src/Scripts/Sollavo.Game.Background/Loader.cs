/*
 * Coroutine that loads a background texture through an AssetHolder, yields once per frame while
 * loading is in progress, and then gives the "Sprite" child a cloned atlas and material that carry
 * that texture.
 */
using System.Collections;
using UnityEngine;

namespace Sollavo.Game.Background
{
	// 背景シーン (BackgroundTop) のスプライトに背景画像を張る
	public class Loader
	{
		private AssetHolder _holder;

		// path の背景テクスチャをロードし、backgroundTop の "Sprite" のアトラスをそのテクスチャのものに差し替える
		public IEnumerator SetBackgroundTexture(GameObject backgroundTop, string path)
		{
			_holder = new AssetHolder(AssetResource.assetLoader);
			_holder.AddLoadAsset(path);
			_holder.StartLoadAsset(null);
			while (_holder.nowLoading)
			{
				yield return 0;
			}
			Texture2D texture = _holder.TryGetTexture2D(path);
			if (texture == null)
			{
				DebugTool.LogError("背景をロードできません。path:" + path);
				// When loading fails, the sprite keeps its current atlas.
				yield break;
			}

			UISprite sprite = Util.FindAndGetComponent<UISprite>(backgroundTop, "Sprite");
			// アトラスとマテリアルを複製して、テクスチャだけ差し替える
			UIAtlas atlas = (UIAtlas)Object.Instantiate(sprite.atlas);
			// The cloned atlas is parented beside the sprite, in the same hierarchy.
			atlas.transform.parent = sprite.transform.parent;
			Material material = (Material)Object.Instantiate(sprite.atlas.spriteMaterial);
			// Only the copy receives the new texture; the original atlas material stays as it was.
			material.mainTexture = texture;
			atlas.spriteMaterial = material;
			sprite.atlas = atlas;
		}
	}
}
