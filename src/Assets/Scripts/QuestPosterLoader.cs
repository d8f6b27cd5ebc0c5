/*
 * Loads one poster image at a time from the image box directory and returns it as a texture.
 * loadEnd turns false when a load starts and true when the holder's completion callback runs.
 */
namespace BraleTor
{
	using UnityEngine;

	public class QuestPosterLoader
	{
		private AssetHolder assetHolder;

		private static string loadDirPath = "/Archive/Quest/ImageBox/";

		public bool loadEnd;

		public QuestPosterLoader()
		{
			this.assetHolder = new AssetHolder(AssetResource.assetLoader);
		}

		/// <summary>
		/// Builds the path the same way as LoadStart, so imagePath must match the filePath that was
		/// loaded.
		/// </summary>
		public Texture2D GetTexture(string imagePath)
		{
			string assetName = loadDirPath + imagePath;
			return this.assetHolder.GetTexture2D(assetName);
		}

		public void LoadStart(string filePath)
		{
			this.loadEnd = false;
			// Clearing first drops earlier posters, so only the newly requested one stays loaded.
			this.assetHolder.Clear();
			this.assetHolder.AddLoadAsset(loadDirPath + filePath);
			this.assetHolder.StartLoadAsset(delegate
			{
				this.loadEnd = true;
			});
		}
	}
}
