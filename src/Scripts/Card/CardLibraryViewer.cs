/*
 * A card viewer for the library screen. InitMenu loads the character asset bundle, moves four
 * objects out of "UI Root (CardViewer)" under the menu anchor, wires their buttons, destroys that
 * root, and tells OtherMenu to hide its back element. EndMenu reverses this by destroying the
 * moved objects and this object, then turning OtherMenu's back element on again. Character buttons
 * call OnButtonCharaSelect, which picks the character from the button's name.
 */
using UnityEngine;
using Sollavo.Lib.Web.Api.Challenge;

// ライブラリ画面下にあるカードビューアー
public class CardLibraryViewer : MonoBehaviour {

	/// <summary>
	/// Set in InitMenu; null until then.
	/// </summary>
	GameObject objectBackCardViewer = null;
	GameObject objectPanelMenu00 = null;
	GameObject objectPanelMenu01 = null;
	GameObject objectPanelMenu02 = null;

	void Awake()
	{
	}

	void Start()
	{
	}

	void Update()
	{
	}

	/// <summary>
	/// メニュー処理開始
	/// </summary>
	void InitMenu()
	{
		// キャラクター画像のアセットバンドル読み込み
		Menu.LoadAssetBundle();

		// アンカー取得
		GameObject objectAnchor = main.Find("Anchor(Menu)",	"UI Root (2D)");

		// UI Root(CardViewer)取得
		GameObject objectUiRootMenu = Util.FindActive("UI Root (CardViewer)", true);

		// オブジェクト取得
		objectBackCardViewer		= Util.Find(objectUiRootMenu, "Back(cardViewer)", true);
		objectPanelMenu00			= Util.Find(objectUiRootMenu, "Panel(Menu00)", true);
		objectPanelMenu01			= Util.Find(objectUiRootMenu, "Panel(Menu01)", true);
		objectPanelMenu02			= Util.Find(objectUiRootMenu, "Panel(Menu02)", true);

		// アンカーへ付け替え
		objectBackCardViewer.transform.parent		= objectAnchor.transform;
		// Reparenting must happen before the CardViewer root is destroyed below, or these objects
		// would be destroyed with it.
		objectPanelMenu00.transform.parent			= objectAnchor.transform;
		objectPanelMenu01.transform.parent			= objectAnchor.transform;
		objectPanelMenu02.transform.parent			= objectAnchor.transform;

		InitOtherMenu();

		// UI Root (CardViewer)はもう用無し
		Destroy(objectUiRootMenu);

		// 他のメニュー処理追加
		SetOtherMenu(false);
	}

	/// <summary>
	/// 他のメニュー処理追加
	/// </summary>
	void SetOtherMenu(bool flag)
	{
		// gameObjectの検索
		GameObject objectMenu = GameObject.Find("MenuObject");
		// OtherMenu.OtherMenuBackActive()の 参照
		objectMenu.GetComponent<OtherMenu>().OtherMenuBackActive(flag);
	}

	/// <summary>
	/// メニュー処理追加
	/// </summary>
	void InitOtherMenu()
	{
		// ボタンイベント
		GameObject objectButton;
		objectButton = Util.Find(objectPanelMenu00, "Button_BacktoOther", true);
		main.SetButtonMessage(objectButton, "OnButtonCardViewerBack", gameObject);
		objectButton = Util.Find(objectPanelMenu00, "gridCharaFace", true);
		// Wires 40 buttons, chara00 to chara39, each sending OnButtonCharaSelect to this object.
		for(int num = 0; num <= 39; num++)
		{
			// 所属カードボタン入力判定
			GameObject imageButton = Util.Find(objectButton, string.Format("chara{0:00}", num), true);
			UIButtonMessage buttonMessage = imageButton.AddComponent<UIButtonMessage>();
			buttonMessage.target = gameObject;
			buttonMessage.functionName = "OnButtonCharaSelect";
		}
	}

	/// <summary>
	/// メニュー終了
	/// </summary>
	void EndMenu()
	{
		// These objects now live under the menu anchor and not under this object, so each one is
		// destroyed on its own.
		Destroy(objectBackCardViewer);
		Destroy(objectPanelMenu00);
		Destroy(objectPanelMenu01);
		Destroy(objectPanelMenu02);
		Destroy(gameObject);

		// 他のメニューをActiveにする
		SetOtherMenu(true);
	}

	/// <summary>
	/// 戻る
	/// </summary>
	void OnButtonCardViewerBack(GameObject obj)
	{
		EndMenu();
	}

	/// <summary>
	/// キャラクターを選択した時の処理
	/// </summary>
	void OnButtonCharaSelect(GameObject obj)
	{
		// パラメーター取得
		int paramNum = int.Parse(obj.name.Substring(obj.name.Length - 2, 2));
		// キャラクター表示の親取得
		GameObject objChara = main.Find(objectBackCardViewer, "Panel_Chara");
		GameObject objCharaName = main.Find(objectBackCardViewer, "charaName");

		// paramNum comes from the last two characters of the clicked button's name, so chara07
		// gives 7. The character is only set when both Panel_Chara and charaName are found.
		if (objChara && objCharaName)
		{
			Menu.SetBackCharacter(objChara, paramNum, 0, objCharaName);
		}
	}
}
