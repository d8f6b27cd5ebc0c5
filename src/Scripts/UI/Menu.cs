/*
 * Loads character bust asset bundles into a shared static AssetHolder and uses them to set a
 * character's bust sprite. LoadAssetBundle must run first: assetHolder stays null until then, and
 * both load_flag and ResourceLoad read it. SetBackCharacter turns a character id into a bundle
 * path and loads the atlas through ResourceLoad. It assigns that atlas to the given sprite and the
 * optional name sprite, and can schedule an unload of unused assets.
 */
using UnityEngine;
using System.Collections;
using System;
using SfsCharacterStrongCampaign;
using Sollavo.Lib.Web.Api.Loading;
using System.Collections.Generic;

public class Menu : MonoBehaviour {
	/// <summary>
	/// 入れ替えするパーツのアトラス
	/// </summary>
	static UIAtlas replacement_atlas;
	void Awake()
	{
		
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	static AssetHolder assetHolder = null;
		
	/// <summary>
	/// Reports whether the holder is still loading, and is usable only after LoadAssetBundle.
	/// </summary>
	public static bool load_flag{
		get{
			return assetHolder.nowLoading;
		}
	}
	
	public static void LoadAssetBundle()
	{
		string[] lstPath = new string[] {
						"/ADN",
						"/AGL",
						"/ALL",
						"/BLK",
						"/BLR",
						"/BOS",
						"/BSN",
						"/CDY",
						"/CHB",
						"/CMY",
						"/CNL",
						"/DAN",
						"/DDL",
						"/DJY",
						"/DSM",
						"/FLN",
						"/GEN",
						"/GKI",
						"/GKN",
						"/GKX",
						"/GUL",
						"/GUY",
						"/HKN",
						"/HND",
						"/HWK",
						"/IBK",
						"/JHA",
						"/JRI",
						"/KEN",
						"/MKT",
						"/RIC",
						"/ROS",
						"/RYU",
						"/RYX",
						"/SGT",
						"/SKR",
						"/VEG",
						"/YAN",
						"/YUN",
						"/ZGF",
						"N3RD/RYU",
						"ZERO/RYU"
		};


		// Each entry is inserted right after CharaBust, so /ADN gives /Archive/CharaBust/ADN/ and
		// N3RD/RYU gives /Archive/CharaBustN3RD/RYU/.
		string basePath = "/Archive/CharaBust{0}/";
		assetHolder = new AssetHolder(AssetResource.assetLoader);
		
		foreach (string path in lstPath) {
			assetHolder.AddLoadAsset(string.Format(basePath, path));
		}

		// Loading starts only after every path has been queued, with OnLoadEnd as the completion
		// callback.
		assetHolder.StartLoadAsset(OnLoadEnd);
	}
	
	public static void OnLoadEnd()
	{
		
	}
	
	public static GameObject ResourceLoad(string path)
	{
		// Paths are relative to /Archive/, so CharaBust/RYU/Chara_RYU is looked up as
		// /Archive/CharaBust/RYU/Chara_RYU.
		GameObject obj = (GameObject)assetHolder.LoadObject("/Archive/"+path, typeof(GameObject)) as GameObject;
		
		return obj;
	}
	
	public static void SetBackCharacter(GameObject obj, int chara_id, int rev = 0,GameObject nameobj = null , bool unset = false)
	{
		
		UISprite sprite = obj.GetComponent("UISprite") as UISprite;
		// Nothing happens unless obj has a UISprite.
		if(sprite){
			string dir = string.Empty;
			switch (chara_id) {
				case 0:dir = "ALL";break;
				case 1:dir = "RYU";break;
				case 2:dir = "KEN";break;
				case 3:dir = "CNL";break;
				case 4:dir = "HND";break;
				case 5:dir = "BLK";break;
				case 6:dir = "ZGF";break;
				case 7:dir = "GUL";break;
				case 8:dir = "DSM";break;
				case 9:dir = "BSN";break;
				case 10:dir = "BLR";break;
				case 11:dir = "SGT";break;
				case 12:dir = "VEG";break;
				case 13:dir = "AGL";break;
				case 14:dir = "CHB";break;
				case 15:dir = "RIC";break;
				case 16:dir = "JHA";break;
				case 17:dir = "GKI";break;
				case 18:dir = "BOS";break;
				case 19:dir = "GKN";break;
				case 20:dir = "CMY";break;
				case 21:dir = "FLN";break;
				case 22:dir = "SKR";break;
				case 23:dir = "ROS";break;
				case 24:dir = "GEN";break;
				case 25:dir = "DAN";break;
				case 26:dir = "HWK";break;
				case 27:dir = "DJY";break;
				case 28:dir = "DDL";break;
				case 29:dir = "IBK";break;
				case 30:dir = "MKT";break;
				case 31:dir = "ADN";break;
				case 32:dir = "CDY";break;
				case 33:dir = "GUY";break;
				case 34:dir = "HKN";break;
				case 35:dir = "JRI";break;
				case 36:dir = "YUN";break;
				case 37:dir = "YAN";break;
				case 38:dir = "RYX";break;
				case 39:dir = "GKX";break;
				case 101:dir = "RYU";break;
				case 201:dir = "RYU";break;
			}
			
			string assetBundlePath = string.Format("CharaBust/{0}/Chara_{0}", dir);
			// The hundreds digit picks the bust family. Ids below 100 keep CharaBust, 101 gives
			// CharaBustN3RD/RYU/Chara_RYU and 201 gives CharaBustZERO/RYU/Chara_RYU.
			switch (chara_id / 100) {
				case 1: assetBundlePath = string.Format("CharaBustN3RD/{0}/Chara_{0}", dir); break;
				case 2: assetBundlePath = string.Format("CharaBustZERO/{0}/Chara_{0}", dir); break;
			}

			string spritPath = "sel_chara";
			// With rev above zero, only the listed ids switch to reversed assets. For example, id
			// 7 loads CharaBust/GUL/Chara_GULrev with sprite sel_chara_rev, while other ids,
			// including 101 and 201, keep the normal ones.
			if (rev > 0) {
				switch(chara_id){
					case 7:	case 10: case 11: case 16:
					case 19: case 20: case 34: case 36: case 38:
					case 26: case 28: case 3:
						assetBundlePath += "rev";
						spritPath += "_rev";
						break;
				}
			}
			DebugTool.Log(String.Format("CharaID:{0} rev:{1}",chara_id,rev));
			DebugTool.Log(String.Format("path:{0}",assetBundlePath));
			GameObject res = ResourceLoad(assetBundlePath);
			sprite.atlas = res.GetComponent<UIAtlas>();
			sprite.spriteName = spritPath;
			
			if(nameobj){
				UISprite nameSprite = nameobj.GetComponent("UISprite") as UISprite;
				// The name sprite only gets the same atlas, and its sprite name is left as it is.
				nameSprite.atlas = res.GetComponent<UIAtlas>();
			}
			
			res = null;
			// With unset, DelayUnload releases unused assets one second later, and res is cleared
			// first so this method holds no reference to the atlas.
			if(unset){
				WebUtil.StartCorutine(DelayUnload());
			}
		}
	}
	
	static IEnumerator DelayUnload()
	{
		yield return new WaitForSeconds(1.0f);
		Resources.UnloadUnusedAssets();
		DebugTool.Log("Resources.UnloadUnusedAssets()");
	}
	
}
