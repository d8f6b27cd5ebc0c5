/*
 * Shows multi-page tutorial and help panels on one NGUI panel, with all paging state held in
 * static fields. Initialize preloads every tutorial and help graphic. Initialize2 attaches the
 * component to the help anchor and routes taps to OnTouchPanel. coGetTutorialHistory prepares the
 * read list that checkTutorial consults. Each page sets a background texture and builds labels
 * from markup in its text. Tapping moves to the next page, and finishing a tutorial records it as
 * read and sends the whole list to the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using Sollavo.Lib.Web.Api.User;

/// <summary>
/// 汎用チュートリアルパネル
/// </summary>
public class TutorialPanel : MonoBehaviour
{
    /// <summary>
    /// チュートリアル起動画面
    /// </summary>
    public enum TutorialSituation
    {
            Special = 1,    ///< スペシャル
            Tag = 2,        ///< タッグバトル
            Training = 3,   ///< 鍛錬
            Labo = 4,       ///< ラボ
            Friend = 5,     ///< フレンド
            DeckTop = 6,    ///< デッキ編成一番初め
            DeckAssist = 7, ///< デッキ編成補助キャラ
            DeckFighter = 8, ///< デッキ編成主役キャラ
            PlayHint = 99,   ///< プレイヒント
    }
    //パネル情報
    private static TutorialPanel tutorial_panel = null;
    /// <summary>
    /// Page lists for the open tutorial (mode 0) or help (mode 1). The page index and mode are
    /// static as well, so only one set of paging exists at a time.
    /// </summary>
    private static List<MasterDB.TutorialData> tutorial_page = null;
    private static List<MasterDB.HelpData> help_page = null;
    //ページ
    private static int page = 0;
    //モード
    private static int mode = 0;
    //画像
    private static UIAtlas bgspr_atlas = null;
    /// <summary>
    /// Holds the preloaded graphics, which pages later look up by the same path strings that
    /// Initialize queued.
    /// </summary>
    private static AssetHolder assetHolder = null;

    //エリア
    private static Dictionary<string, int> arc = null;
    //ディレクトリ
    private static Dictionary<string, int> ard = null;
    //ファイル
    private static Dictionary<string, int> are = null;

    /// <summary>
    /// Tutorial numbers already read. coGetTutorialHistory makes the list non-null on both success
    /// and failure, and checkTutorial needs that.
    /// </summary>
    public static List<int> read_flag = null;

    void Start()
    {
    }

    void Update()
    {
    }

    void Awake()
    {
    }

    public static void Initialize(System.Action loadend)
    {
        // 読み込み
        assetHolder = new AssetHolder(AssetResource.assetLoader);

        //-------------------------------
        // データ取得
        string strbase = "/Archive/Tutorial/";

        // Each graphic is queued under the archive folder that OpenPanel and OnTouchPanel use to
        // build the lookup path.
        foreach (var param in MasterDB.table_tutorial_data.Values)
        {
            var tex = param.tutorial_graphic;

            assetHolder.AddLoadAsset(strbase + tex);
        }

        //-------------------------------
        // データ取得
        strbase = "/Archive/Help/";
        foreach (var param in MasterDB.table_help_data.Values)
        {
            var tex = param.help_graphic;

            assetHolder.AddLoadAsset(strbase + tex);
        }

        assetHolder.StartLoadAsset(() =>
        {
            loadend();
        });
    }
    public static void Initialize2()
    {
        var obj = Util.Find("MainRoot/UI Root (2D)", "Anchor_Help_Tutorial", false);
        // Returns quietly when the anchor is absent, which leaves tutorial_panel unset.
        if (obj == null)
        {
            return;
        }
        tutorial_panel = Util.AddComponentIfNotExist<TutorialPanel>(obj);
        var dummyimage = Util.Find(obj, "dummyimage01");
        // Taps on the page image call OnTouchPanel with the anchor object.
        main.SetButtonMessage(dummyimage, "OnTouchPanel", obj);
    }

    /// <summary>
    /// 既読フラグ取得
    /// </summary>
    public static IEnumerator coGetTutorialHistory()
    {
        Request.GetUserTutorialHistory();
        while (WebUtil.WaitCheck(true))
        {
            yield return 0;
        }

        int code = WebUtil.ResponseData(Response.GetUserTutorialHistory);
        if (code == 0)
        {
            // The list is created empty only if it is still null, so an existing list is kept.
            if (read_flag == null)
            {
                read_flag = new List<int>();
            }
        }
        else
        {
            //失敗:ロビーに戻る
            read_flag = new List<int>();
            // On failure the read list has already been reset to empty, so every tutorial counts
            // as unread. The coroutine then waits until the error dialog closes.
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(code);
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            yield break;
        }
    }

    public static void checkTutorial(int no)
    {
        // Play hints (99) open every time. Other numbers open only if they are not yet recorded as
        // read.
        if (no == 99 || !read_flag.Contains(no))
        {
            tutorial_panel.OpenPanel(no);
        }
    }
    public static void checkTutorial(TutorialSituation no)
    {
        checkTutorial((int)no);
    }

    private static void saveFlag()
    {
        WebUtil.StartCorutine(coSaveFlag());
    }
    private static IEnumerator coSaveFlag()
    {
        // Builds a bracketed comma list: read_flag {2, 5} gives "[2,5]", and an empty list gives
        // "[]".
        var buf = new StringBuilder();
        foreach (int no in read_flag)
        {
            if (0 < buf.Length)
            {
                buf.Append(",");
            }
            buf.Append(no.ToString());
        }
        // The wait panel is hidden again on both the success and failure paths.
        WebUtil.SetWaitPanel(true);
        Request.SetUserTutorialHistory(string.Format("[{0}]", buf.ToString()));
        while (WebUtil.WaitCheck(true))
        {
            yield return 0;
        }

        int code = WebUtil.ResponseData(WebUtil.GetComData);
        if (code != 0)
        {
            //失敗:ロビーに戻る
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(code);
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            yield break;
        }
        WebUtil.SetWaitPanel(false);
    }
    private void OpenPanel(int no)
    {
        // Resets paging to the first page in tutorial mode. An empty list leaves the panel
        // untouched.
        tutorial_page = MasterDB.GetTutorialListByNo(no);
        page = 0;
        mode = 0;
        if (tutorial_page.Count > page)
        {
            string tex_path = "/Archive/Tutorial/" + tutorial_page[page].tutorial_graphic;
            ChangePanel(tex_path, tutorial_page[page].tutorial_text);
            gameObject.SetActive(true);
            // Tutorial pages register no back-button target, while help pages register ClosePanel.
            BackButtonController.SetTarget(null, "");
            AudioToolkitRequest.PlaySE("se_info_01");
        }
    }
    public static void openHelp(int no)
    {
        tutorial_panel.OpenPanelHelp(no);
    }
    private void OpenPanelHelp(int no)
    {
        help_page = MasterDB.GetHelpListByNo(no);
        page = 0;
        mode = 1;
        if (help_page.Count > page)
        {
            string tex_path = "/Archive/Help/" + help_page[page].help_graphic;
            ChangePanel(tex_path, help_page[page].help_text);
            gameObject.SetActive(true);
            BackButtonController.SetTarget(gameObject, "ClosePanel");
        }
    }
    private void ChangePanel(string path, string message)
    {

        ChangePanel(path);

        
        // Splits the text into segments, each an optional tag of word characters, colons and
        // commas followed by text up to the next '<'. For example, "<x:10,y:20>Hi<size:24>There"
        // gives two segments: "<x:10,y:20>" with "Hi", and "<size:24>" with "There".
        var dialog_message = Regex.Matches(message, @"(<[\w:,]*?>)?([^<]+)");
        DebugTool.Log("message:" + message);
        var message_o = Util.Find(gameObject, "dummyimage01").transform.parent.gameObject;
        // Removes the labels left from the previous page. Unity defers Destroy until the frame
        // ends, so child indices stay valid during the loop.
        for (var i = 0; i < message_o.transform.childCount; i++)
        {
            var o = message_o.transform.GetChild(i);
            if (o.name.Substring(0, 4) == "text")
            {
                Destroy(o.gameObject);
            }
        }
        // Numbers labels from 1; the number becomes part of each label's name and sets its draw
        // depth.
        var tex_no = 1;
        foreach (Match dm in dialog_message)
        {
            int x = 0;
            int y = 0;
            int w = 0;
            int h = 0;
            // These defaults apply to any key a segment's tag leaves out.
            int size = 16;
            int hspacing = 0;
            int vspacing = 0;
            var effect = UILabel.Effect.None;
            var pivot = UIWidget.Pivot.TopLeft;
            DebugTool.Log(dm.Groups[0].ToString());
            DebugTool.Log(dm.Groups[1].ToString());
            DebugTool.Log(dm.Groups[2].ToString());
            char[] trim = { '<', '>' };
            char[] chSplit = { ',' };
            DebugTool.Log(dm.Groups[1].ToString().Trim(trim));
            // Strips the angle brackets and splits on commas, so "<x:10,y:20>" becomes "x:10" and
            // "y:20". An untagged segment yields a single empty entry.
            var ma = dm.Groups[1].ToString().Trim(trim).Split(chSplit);
            foreach (var sma in ma)
            {
                // Regex.Match never returns null. An entry with no key:value pair has empty groups
                // and matches no case.
                var dmm = System.Text.RegularExpressions.Regex.Match(sma, @"(\w+):(\w+)");
                if (dmm != null)
                {
                    // Keys are lowercased, but effect and pivot values must match exactly, and
                    // unknown values keep their defaults. int.TryParse sets its target to 0 when
                    // the value is not a number.
                    var name = dmm.Groups[1].Value.ToLower();
                    switch (name)
                    {
                        case "x": int.TryParse(dmm.Groups[2].Value, out x); break;
                        case "y": int.TryParse(dmm.Groups[2].Value, out y); break;
                        case "w": int.TryParse(dmm.Groups[2].Value, out w); break;
                        case "h": int.TryParse(dmm.Groups[2].Value, out h); break;
                        case "size": int.TryParse(dmm.Groups[2].Value, out size); break;
                        case "effect":
                            switch (dmm.Groups[2].Value)
                            {
                                case "None": effect = UILabel.Effect.None; break;
                                case "Shadow":effect = UILabel.Effect.Shadow; break;
                                case "Outline":effect = UILabel.Effect.Outline; break;
                            }
                            break;
                        case "hspacing": int.TryParse(dmm.Groups[2].Value, out hspacing); break;
                        case "vspacing": int.TryParse(dmm.Groups[2].Value, out vspacing); break;
                        case "pivot":
                            switch (dmm.Groups[2].Value)
                            {
                                case "Bottom": pivot = UIWidget.Pivot.Bottom; break;
                                case "BottomLeft": pivot = UIWidget.Pivot.BottomLeft; break;
                                case "BottomRight": pivot = UIWidget.Pivot.BottomRight; break;
                                case "Center": pivot = UIWidget.Pivot.Center; break;
                                case "Left": pivot = UIWidget.Pivot.Left; break;
                                case "Right": pivot = UIWidget.Pivot.Right; break;
                                case "Top": pivot = UIWidget.Pivot.Top; break;
                                case "TopLeft": pivot = UIWidget.Pivot.TopLeft; break;
                                case "TopRight": pivot = UIWidget.Pivot.TopRight; break;
                            }
                            break;
                    }
                }
                DebugTool.Log(sma);
            }
            var text = dm.Groups[2].ToString();
            DebugTool.Log(text);
            
            // tex_no++ gives each segment the next number.
            setText(x, y, w, h, size, hspacing, vspacing, effect, pivot, text, tex_no++);
        }
        DebugTool.Log("---");

        gameObject.SetActive(true);
    }
    private void setText(int x, int y, int w, int h, int size, int hspacing, int vspacing,UILabel.Effect effect, UIWidget.Pivot pivot,string text, int tex_no)
    {
        DebugTool.Log("x:" + x + "y:" + y + "w:" + w + "h:" + h);
        DebugTool.Log("size:" + size + "pivot:" + pivot + "effect:" +effect);
        DebugTool.Log(string.Format("hspacing:{0}, vspacing:{1}", hspacing, vspacing));
        // Each label is a copy of the message object in the DialogCamera's Panel(Menu99Dialog1).
        var dialog_camera = Util.Find("DialogCamera", "Panel(Menu99Dialog1)");
        var message_original = Util.Find(dialog_camera, "message");
        var message_new = Instantiate(message_original) as GameObject;
        var dummyimage01 = Util.Find(gameObject, "dummyimage01");
        Vector3 dummyscale = dummyimage01.transform.localScale;
        var ui_grid = dummyimage01.transform.parent.gameObject.GetComponent<UIGrid>();
        // The grid is disabled so it does not reposition the labels placed by hand below.
        if (ui_grid)
        {
            ui_grid.enabled = false;
        }
        // Names such as text01 start with "text", so ChangePanel removes them when the next page
        // is shown.
        message_new.name = string.Format("text{0:00}", tex_no);
        message_new.transform.parent = dummyimage01.transform.parent;
        // Converts tag coordinates, measured from the image's top-left with y pointing down, into
        // offsets from its centre. With a 600x400 image, x 10 and y 20 give (-290, 180).
        message_new.transform.localPosition = new Vector3(x - dummyscale.x / 2, -y + dummyscale.y / 2, 0);
        message_new.transform.localScale = new Vector3(size, size, 1);
        var label = message_new.GetComponent<UILabel>();
        // Spacing is set on a copy of the font, so the shared font stays unchanged.
        if (hspacing > 0 || vspacing > 0)
        {
            if (label.font)
            {
                var font = Instantiate(label.font) as UIFont;
                font.transform.parent = label.transform;
                label.font = font;
                label.font.horizontalSpacing = hspacing;
                label.font.verticalSpacing = vspacing;
            }
        }
        // [000000] is NGUI's colour code for black.
        label.text = "[000000]" + text;
        // Without a w key the line width runs to the image's right edge: with a 600-wide image and
        // x 10, that is 590.
        label.lineWidth = w > 0 ? w : (int)dummyscale.x - x;
        label.multiLine = true;
        label.pivot = pivot;
        label.effectStyle = effect;
        // Later segments draw above earlier ones.
        label.depth = tex_no;
    }
    private void OnTouchPanel(GameObject obj)
    {
        DebugTool.Log("Push:" + obj.name);
        // ++page advances the shared index before the bounds check.
        if (mode == 0)
        {
            if (tutorial_page.Count > ++page)
            {
                string tex_path = "/Archive/Tutorial/" + tutorial_page[page].tutorial_graphic;
                ChangePanel(tex_path, tutorial_page[page].tutorial_text);
            }
            else
            {
                // After the last tutorial page, the number of the first page is recorded as read
                // and the full list is sent to the server.
                ClosePanel();
                read_flag.Add(tutorial_page[0].tutorial_no);
                saveFlag();
            }
        }
        else
        {
            if (help_page.Count > ++page)
            {
                string tex_path = "/Archive/Help/" + help_page[page].help_graphic;
                ChangePanel(tex_path, help_page[page].help_text);
            }
            else
            {
                ClosePanel();
            }
        }
    }

    private void ChangePanel(string path)
    {
        var texture = assetHolder.GetTexture2D(path);

        var target = Util.Find(gameObject, "dummyimage01");
        Vector3 scale = target.transform.localScale;
        UISprite uiSprite = target.GetComponent<UISprite>();
        if (bgspr_atlas != null)
        {
            DebugTool.Log("Destroy:" + bgspr_atlas.name);
            Destroy(bgspr_atlas.gameObject);
        }
        // The page texture goes into a copy of the atlas with its own material, so the shared
        // atlas keeps its texture. The previous copy is destroyed first, so only one copy exists
        // at a time.
        bgspr_atlas = Instantiate(uiSprite.atlas) as UIAtlas;
        bgspr_atlas.name = "bgspr_atlas";
        bgspr_atlas.transform.parent = uiSprite.transform.parent;
        bgspr_atlas.gameObject.SetActive(false);
        bgspr_atlas.transform.localPosition = Vector3.zero;
        bgspr_atlas.transform.localScale = Vector3.one;
        Material mate = Instantiate(uiSprite.atlas.spriteMaterial) as Material;
        mate.mainTexture = texture;
        bgspr_atlas.spriteMaterial = mate;
        uiSprite.atlas = bgspr_atlas;
        // Restores the scale read before the atlas swap and centres the image.
        target.transform.localScale = scale;
        target.transform.localPosition = Vector3.zero;
    }
    private void ClosePanel()
    {
        gameObject.SetActive(false);
        BackButtonController.Remove();
    }
}
