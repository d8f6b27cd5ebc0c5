/*
 * Preloads every background and its thumbnail listed in the master background table into one
 * shared static asset holder. Lookups later rebuild the same paths from a background id.
 * GetBackground and GetThumbnail use the holder that Initialize creates, so Initialize has to be
 * called first.
 */
using System;
using UnityEngine;

public class QuestBackground
{
	private static AssetHolder assetHolder = null;

	/// <summary>
	/// Each call replaces the holder and queues two assets per table row; loadend is handed to
	/// StartLoadAsset.
	/// </summary>
	public static void Initialize(Action loadend)
	{
		assetHolder = new AssetHolder(AssetResource.assetLoader);
		string backgroundDir = "/Archive/Quest/SF4/";
		string thumbnailDir = "/Archive/Quest/SF4Thumbnail/";
		foreach (MasterDB.Background background in MasterDB.table_background.Values)
		{
			string background_name = background.background_name;
			assetHolder.AddLoadAsset(backgroundDir + background_name);
			assetHolder.AddLoadAsset(thumbnailDir + background_name);
			DebugTool.Log("Load BG:" + backgroundDir + background_name);
		}
		assetHolder.StartLoadAsset(loadend);
	}

	public static Texture2D GetBackground(int background_id)
	{
		MasterDB.Background backgroundById = MasterDB.GetBackgroundById(background_id);
		// The path must match the one queued in Initialize, or the holder has no such texture.
		string assetName = "/Archive/Quest/SF4/" + backgroundById.background_name;
		return assetHolder.GetTexture2D(assetName);
	}

	public static Texture2D GetThumbnail(int background_id)
	{
		MasterDB.Background backgroundById = MasterDB.GetBackgroundById(background_id);
		string assetName = "/Archive/Quest/SF4Thumbnail/" + backgroundById.background_name;
		return assetHolder.GetTexture2D(assetName);
	}
}
