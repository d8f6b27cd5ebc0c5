/*
 * Helpers that build NGUI sprites in code. Each sprite gets a new GameObject parented under the
 * object named Panel, an atlas loaded from Resources, and a local scale set to the pixel size of
 * its sprite in that atlas. ZeroNum produces the zero-padded numbers used in sprite names.
 */
using UnityEngine;

public class NGUIUtil : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Builds one sprite named spr01 that shows chara01 from the MyAtlas resource. It needs a
    /// GameObject called Panel in the scene.
    /// </summary>
    public static void CreateSprite()
    {
        // 新規にオブジェクト生成
        GameObject spr01 = new GameObject();
        // 名前
        spr01.name = "spr01";
        // UISprite追加
        spr01.AddComponent("UISprite");
        // 親のオブジェクト登録
        spr01.transform.parent = GameObject.Find("Panel").transform;
        // UISpriteコンポーネント取得
        UISprite us = spr01.GetComponent("UISprite") as UISprite;

        // Atlas生成
        GameObject goAtl = Instantiate(Resources.Load("MyAtlas")) as GameObject;
        // Atlasもってくる
        UIAtlas atlas = goAtl.GetComponent("UIAtlas") as UIAtlas;
        // spriteにセット
        us.atlas = atlas;
        // 表示する画像を指定
        us.spriteName = "chara01";

        // 表示位置
        spr01.transform.position = new Vector3(0, 0, 0);
        // アトラスから元画像サイズを取得
        

        // 高さ
        float h = atlas.GetSprite("chara01").outer.height;
        // Setting localScale to the atlas pixel width and height makes the sprite show at its
        // source size.
        float w = atlas.GetSprite("chara01").outer.width;
        

        // セット
        spr01.transform.localScale = new Vector3(w, h, 0);
    }

    /// <summary>
    /// Keeps the last row characters after adding five leading zeros. For example, i=7 with row=2
    /// gives "000007" and then "07", and i=123 with row=2 gives "23".
    /// </summary>
    public static string ZeroNum(int i, int row)
    {
        string tmp;

        tmp = "00000" + i;
        return tmp.Substring(tmp.Length - row);
    }
    
    public static void CreateCardSprite()
    {
        // Atlas生成
        GameObject goAtl = Instantiate(Resources.Load("CardAtlas")) as GameObject;
        // Atlasもってくる
        UIAtlas atlas = goAtl.GetComponent("UIAtlas") as UIAtlas;

        // Makes card01 to card06 from one shared CardAtlas instance and places them three per row:
        // x=i%3 and y=i/3, so i=4 goes to (1,1,0).
        for (int i = 0; i < 6; i++)
        {
            // 新規にオブジェクト生成
            GameObject spr01 = new GameObject();
            // 名前
            spr01.name = "card" + string.Format("{0:00}",i + 1); ;
            // UISprite追加
            spr01.AddComponent("UISprite");
            // 親のオブジェクト登録
            spr01.transform.parent = GameObject.Find("Panel").transform;
            // UISpriteコンポーネント取得
            UISprite us = spr01.GetComponent("UISprite") as UISprite;

            // spriteにセット
            us.atlas = atlas;
            // 表示する画像を指定
            us.spriteName = "card" + NGUIUtil.ZeroNum(i + 1, 2);
            print("spr:" + us.spriteName);

            // 表示位置
            spr01.transform.position = new Vector3(1 * (i % 3), 1 * (i / 3 ), 0);
            // アトラスから元画像サイズを取得

            // 高さ
            float h = atlas.GetSprite(us.spriteName).outer.height;
            float w = atlas.GetSprite(us.spriteName).outer.width;

            // セット
            spr01.transform.localScale = new Vector3(w, h, 0);
            print("spr w:" + w + " spr_h:" + h);

        }
    }

}
