/*
 * Shares UIAtlas assets between sprites, loading each atlas path once through one AssetHolder and
 * handing the result to callbacks queued per path in EndActionList. Only one batch loads at a
 * time. A request made while the holder is busy goes into LoadWaitPathList, and Update starts
 * those paths as one batch once the holder is idle. atlasList holds a placeholder for a path from
 * the first request until the load completes and replaces it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardAtlas : MonoBehaviour
{
	private AssetHolder assetHolder;

	private Dictionary<string, UIAtlas> atlasList;

	private Dictionary<string, List<System.Action<UIAtlas>>> EndActionList;
	
	private List<string> LoadWaitPathList;
	
	private bool isInit = false;
	
	void Update()
	{
		if(!isInit)
		{
			Initialize();
		}
		
		// This also keeps Update from starting a second batch while its own batch is still
		// loading.
		if(assetHolder.nowLoading)
		{
			return;
		}
		
		if(LoadWaitPathList != null && LoadWaitPathList.Count > 0)
		{
			// The list is copied because paths requested during this load are appended to
			// LoadWaitPathList; only the copied paths are removed when the load finishes.
			List<string> loadingPathList = new List<string>(LoadWaitPathList);
			foreach(string path in loadingPathList)
			{
				assetHolder.AddLoadAsset(path);
			}

			assetHolder.StartLoadAsset(() =>
			   {
					foreach(string path in loadingPathList)
					{
						atlasList[path] = assetHolder.LoadObject(path, typeof(UIAtlas)) as UIAtlas;
						
						List<System.Action<UIAtlas>> list;
						if(EndActionList.TryGetValue(path, out list))
						{
							foreach(System.Action<UIAtlas> action in list)
							{
								action(atlasList[path]);
							}
							
							EndActionList.Remove(path);
						}
					}
					
					LoadWaitPathList.RemoveAll(p => loadingPathList.Contains(p));
				});
		}
	}
	
	void OnDestroy()
	{
		if(assetHolder != null)
		{
			assetHolder.Clear();
		}
	}
	
	void Initialize()
	{
		if(isInit) return;
		
		assetHolder = new AssetHolder(AssetResource.assetLoader);
		
		atlasList = new Dictionary<string, UIAtlas>();
		
		EndActionList = new Dictionary<string, List<Action<UIAtlas>>>();
		
		LoadWaitPathList = new List<string>();
		
		isInit = true;
	}
	
	/// <summary>
	/// Returns the stored atlas when the path is known, otherwise a placeholder. EndAction receives
	/// the loaded atlas: immediately if the stored entry does not compare equal to null, otherwise
	/// when the load completes.
	/// </summary>
	public UIAtlas LoadAtlas(string path, System.Action<UIAtlas> EndAction = null)
	{
		if(isInit == false)
		{
			Initialize();
		}
		
		// ロード済みか確認する
		if(atlasList.ContainsKey(path))
		{
			// まだ所持はしてるけど、nullか確認する
			if(atlasList[path] == null)
			{
				List<System.Action<UIAtlas>> actionList;
				if (!EndActionList.TryGetValue(path, out actionList))
				{
					actionList = new List<System.Action<UIAtlas>>();
				
					EndActionList.Add(path, actionList);
				}
				
				if(EndAction != null)
				{
					actionList.Add(EndAction);
				}
			}
			else
			{
				if(EndAction != null)
				{
					EndAction(atlasList[path]);
				}
			}
			
			return atlasList[path];
		}
		
		// The placeholder is stored under the path, so a second request takes the known-path
		// branch instead of loading the atlas again.
		UIAtlas atlas = new UIAtlas();
		
		if(assetHolder.nowLoading)
		{
			LoadWaitPathList.Add(path);
		}
		else
		{
			assetHolder.AddLoadAsset(path);
			assetHolder.StartLoadAsset(() =>
			{
				atlasList[path] = assetHolder.LoadObject(path, typeof(UIAtlas)) as UIAtlas;
				
				List<System.Action<UIAtlas>> list;
				if(EndActionList.TryGetValue(path, out list))
				{
					foreach(System.Action<UIAtlas> action in list)
					{
						action(atlasList[path]);
					}
					
					EndActionList.Remove(path);
				}
			});
		}
		
		atlasList.Add(path, atlas);
		
		List<System.Action<UIAtlas>> actions;
		if (!EndActionList.TryGetValue(path, out actions))
		{
			actions = new List<System.Action<UIAtlas>>();
			
			EndActionList.Add(path, actions);
		}
		
		if(EndAction != null)
		{
			actions.Add(EndAction);
		}
		

		return atlas;
	}
	
	public void SetAtlas(string atlasPath, string spriteName, UISprite sprite, GameObject parent = null)
	{
		if(isInit == false)
		{
			Initialize();
		}
		
		LoadAtlas(atlasPath, 
			(UIAtlas atlas) =>
			{
				sprite.atlas = atlas;
				sprite.spriteName = spriteName;
				sprite.MakePixelPerfect();
				
				if(parent != null)
				{
					Vector3 baseSize = sprite.gameObject.transform.localScale;
					Vector3 parentSize = parent.transform.localScale;
					
					// Multiplies the sprite's pixel-perfect x and y scale by a fixed factor and
					// leaves z unchanged; for example, a local x scale of 100 becomes about
					// 317.46.
					Vector3 revisedSizeD = new Vector3(3.1746031746031746031746031746032f*baseSize.x, 3.1746031746031746031746031746032f*baseSize.y, 1.0f * baseSize.z );
					sprite.gameObject.transform.localScale = revisedSizeD;
				}
			});
	}
	
	/// <summary>
	/// Static; it finds the instance by the GameObject name CardAtlas, unloads the holder's assets
	/// and forgets stored atlases, so later requests load them again.
	/// </summary>
	public static void ResourceClear()
	{
		GameObject obj = GameObject.Find("CardAtlas");
		if(obj != null)
		{
			CardAtlas atlas = obj.GetComponent<CardAtlas>();
			if(atlas != null)
			{
				if(atlas.assetHolder != null)
				{
					atlas.assetHolder.Clear();
				}
				
				if(atlas.atlasList != null)
				{
					atlas.atlasList.Clear();
				}
			}
		}
	}
}
