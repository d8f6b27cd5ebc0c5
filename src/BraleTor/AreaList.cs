/*
 * Builds the list of playable areas for one quest on the area panel and prepares everything shown
 * around it. The constructor finds the panel's `UITable`, adds its existing children to an object
 * pool and wires the back button. `LoadingArea` is the coroutine that drives everything else: it
 * loads frame and character data, builds `AreaListItem` data through `GetPlayableArea`, picks the
 * back function by quest type, and fills the pool in `SetUp`. It then loads the poster, boss
 * image, top-page link and festival banner, switches the parent's state and repositions the scroll
 * list before calling `endAction`. The pool and `_ElapseTime` persist between loads, so pooled
 * rows are refilled in place instead of being recreated.
 */
namespace BraleTor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Sollavo.Game.Common;
    using Sollavo.Lib.Limit.Deck;
    using Sollavo.Lib.Web.ResponseSub.Quest;
    using BraleTor.Csv;
    using BraleTor.Event;
    using BraleTor.Loader;
    using UnityEngine;

    /// <summary>
    /// 遊べるエリア一覧リストを取得する機能を提供するクラス
    /// </summary>
    public class AreaList 
    {
        #region ダブルタップによるバグ修正の為の定数

        /// <summary>
        /// 戻るボタンの起動関数名（アーケード）
        /// </summary>
        private const string BACK_FUNC_ARCADE   = "OnShowArcadeSelect";
        
        /// <summary>
        /// 戻るボタンの起動関数名（特殊ステージ）
        /// </summary>
        private const string BACK_FUNC_SPECIAL  = "OnShowSpecialSelect";
        
        /// <summary>
        /// 戻るボタンの起動関数名（マラソン）
        /// </summary>
        private const string BACK_FUNC_MARATHON = "OnShowMarathonSelect";
        
        /// <summary>
        /// 戻るボタンの起動関数名（タワー）
        /// </summary>
        private const string BACK_FUNC_TOWER    = "OnShowTowerSelect";

        /// <summary>
        /// 戻るボタンの起動関数名（タグ）
        /// </summary>
        private const string BACK_FUNC_TAG      = "OnShowTagModeSelect";

        #endregion ダブルタップによるバグ修正の為の定数

        #region 什器書き換え用のスプライト定数

        /// <summary>
        /// BGに使う什器（青色）
        /// </summary>
        private const string BG_SPRITE_BLUE = "StageListBG11";
        
        /// <summary>
        /// BGに使う什器（赤色）
        /// </summary>
        private const string BG_SPRITE_RED = "StageListBG12";
        
        /// <summary>
        /// BGに使う什器（紫色）
        /// </summary>
        private const string BG_SPRITE_PURPLE = "StageListBG13";

        #endregion 什器書き換え用のスプライト定数
        
        #region ロード時のフレーム飛び防止の為の定数
        
        /// <summary>
        /// ロード時に１アイテムを読み込んでいい秒数
        /// </summary>
        private const float LOADING_PER_SEC = 0.3f;
        #endregion
 
        #region 読み込み時間の機能
        /// <summary>
        /// 自分自身の経過時間測定用の変数<br />
        /// 経過時間が一定時間を超えたら、フレームを進める<br />
        /// もしくは、重い処理が多ければフレーム経過のタイミングで処理する
        /// </summary>
        private float _ElapseTime = 0.0f;
        #endregion
        
        /// <summary>
        /// リストで使うオブジェクトプールを持つリスト
        /// </summary>
        private List<GameObject> _ObjectPool = null;

        /// <summary>
        /// カードフェイスのプレハブ
        /// </summary>
        private GameObject _PrefabCardFace;

        /// <summary>
        /// 親の機能
        /// </summary>
        private Quest2 _Parent;

        /// <summary>
        /// リストのコントローラー
        /// </summary>
        private UITable _UiTable = null;

        /// <summary>
        /// リストで使うプレハブ
        /// </summary>
        private GameObject _Prefab;

        /// <summary>
        /// リストで使うチラシの機能
        /// </summary>
        private ImageBox _ImageBox;
        
        /// <summary>
        /// The back button's message component; its target and function name are set once in the
        /// constructor and registered with `BackButtonController` on every load.
        /// </summary>
        private UIButtonMessage _BackUiBtnMsg;
        
        /// <summary>
        /// 前回のリストのアイテム数
        /// </summary>
        private int _CurrentListItemCount;

        /// <summary>
        /// The popup opened by each row's info button with that row's `AreaListItem`.
        /// </summary>
        private StageInfoPopup _StageInfoPopup;

        /// <summary>
        /// The festival banner, hidden for tag quests and set up for every other type.
        /// </summary>
        private ExtraStageFesTop _ExtraStageFesTop;
        
        /// <summary>
        /// AreaList の コンストラクタ
        /// </summary>
        /// <param name="parent">親のクラス</param>
        public AreaList(Quest2 parent)
        {
            _Parent = parent;
            GameObject areaPanel = main.objectPanelMenu12Area;

            // 親のリストから、リストのコントローラーを探し出す
            Transform listControllerTransform = areaPanel.transform.Find("offset_Panel/ScrollList/UITable");
            if (listControllerTransform == null)
            {
                DebugTool.LogError("Not Found Scroll List for StageSelect");
            }

            GameObject listController = listControllerTransform.gameObject;

            // An existing `UITable` on the list object is reused; one is added only when the
            // prefab lacks it.
            _UiTable = listController.GetComponent<UITable>();
            if (_UiTable == null)
            {
                _UiTable = listController.AddComponent<UITable>();
            }

            _StageInfoPopup = Util.GetComponent<StageInfoPopup>(areaPanel, true);
            _ExtraStageFesTop = Util.GetComponent<ExtraStageFesTop>(areaPanel, true);

            // リストのプレハブをロードして搭載する
            _Prefab = Util.ResourceLoad<GameObject>("Prefab/Quest/AreaListItem");

            // Rows already placed under the table in the scene seed the pool, so `SetUp` reuses
            // them before it instantiates any new rows.
            _ObjectPool = new List<GameObject>();

            // 登録済みのリストのアイテム（子供）をプーリング用のリストに登録する
            foreach (Transform child in listController.transform)
            {
                _ObjectPool.Add(child.gameObject);
            }
            
            // The back button sends `OnBackToStreetFromArea` to the main object by name.
            _BackUiBtnMsg = areaPanel.transform.Find("offset_Panel/Button_Back/Background").gameObject.GetComponent<UIButtonMessage>();
            _BackUiBtnMsg.target = main.mainObj.gameObject;
            _BackUiBtnMsg.functionName = "OnBackToStreetFromArea";

            GameObject imgBoxObj = Util.Find(areaPanel, "ImageBox", true);
            _ImageBox = imgBoxObj.GetComponent<ImageBox>();
            
            _PrefabCardFace = Util.ResourceLoad<GameObject>("Prefab/Card/CardFace");

            if (_PrefabCardFace == null)
            {
                DebugTool.LogError("[Arcade ステージ一覧]カードフェイスのプレハブが見つかりません");
            }
        }

        /// <summary>
        /// 指定されたクエストのステージ一覧を取得する
        /// </summary>
        /// <param name="questId">クエストのID</param>
        /// <param name="endAction">終了後アクション</param>
        /// <returns>IEnumerator</returns>
        public IEnumerator LoadingArea(int questId, Action endAction)
        {
            #region Loading Quest List Item

            // Frame and character data must finish loading first, because `SetPrefab` reads frame
            // data and `SetBossImage` reads character images.
            yield return _Parent.StartCoroutine(LoadPreProc());

            QuestData quest = MasterDBQuest.GetQuest(questId, false);

            // エリアの一覧を作る
            List<AreaListItem> list = GetPlayableArea(quest);

            // Sound on the state change stays on for every quest type except tag.
            bool isSound = true;
            // The first type check that matches picks the back function stored on the parent, and
            // an unmatched type falls back to the special-stage one.
            if (QuestUtil.IsArcade(quest.quest_type))
            {
                _Parent.BackToStreetFromAraFunctionName = BACK_FUNC_ARCADE;
            }
            else if (QuestUtil.IsSpecial(quest.quest_type))
            {
                _Parent.BackToStreetFromAraFunctionName = BACK_FUNC_SPECIAL;
            }
            else if (QuestUtil.IsMarathon(quest.quest_type))
            {
                _Parent.BackToStreetFromAraFunctionName = BACK_FUNC_MARATHON;
            }
            else if (QuestUtil.IsTower(quest.quest_type))
            {
                _Parent.BackToStreetFromAraFunctionName = BACK_FUNC_TOWER;
            }
            else if (QuestUtil.IsTag(quest.quest_type))
            {
                _Parent.BackToStreetFromAraFunctionName = BACK_FUNC_TAG;
                isSound = false;
            }
            else
            {
                _Parent.BackToStreetFromAraFunctionName = BACK_FUNC_SPECIAL;
            }

            // The back target and function name are registered again on each load, so the shared
            // back controller points at this panel again.
            BackButtonController.SetTarget (_BackUiBtnMsg.target, _BackUiBtnMsg.functionName);
            
            // The frame-time budget is reset so that time slicing in `SetUp` starts fresh for this
            // list.
            _ElapseTime = 0.0f;
            // The item count is kept for `ResetScrollPosition`, which skips scrolling when the
            // list is empty.
            _CurrentListItemCount = list.Count;
            
            yield return _Parent.StartCoroutine(SetUp(list));

            #endregion Loading Quest List Item

            #region Loading Quest Poster Image

            // Arcade and tag quests load their poster texture from assets by background name;
            // other types pass only the poster file name and text to the image box.
            if (QuestUtil.IsArcade(quest.quest_type) || QuestUtil.IsTag(quest.quest_type))
            {
                string background_ename = MasterDB.GetBackgroundById(quest.background_id).background_name;
                yield return _Parent.StartCoroutine(LoadQuestPosterFromAsset(_ImageBox, background_ename, quest.quest_info, _Parent));
            }
            else
            {
                // ポスター画像を呼び出す機能をStart!!ボタンが無い為、ここでロードする
                List<PosterData> poslist2 = new List<PosterData>();

                PosterData poster2 = new PosterData();
                poster2.Text = quest.quest_info;

                poster2.Filename = quest.poster_image;
                poslist2.Add(poster2);
                yield return _Parent.StartCoroutine(_ImageBox.LoadPoster(poslist2, _Parent)); // 初期表示の画像を設定する
            }
            #endregion Loading Quest Poster Image
            
            // The boss image is always requested with display on; `SetBossImage` still hides it
            // when no character image exists.
            SetBossImage(quest.poster_character_id, quest.country_id, true);

            if (QuestUtil.IsArcade(quest.quest_type))
            {
                // アーケードはトップページリンク消す
                TopPageLinker.LinkOff();
            }
            else
            {
                // トップページリンク
                yield return _Parent.StartCoroutine(TopPageLinker.LinkUpdateCoroutine());
            }

            if (QuestUtil.IsTag(quest.quest_type))
            {
                // タグの時はOFF
                _ExtraStageFesTop.Hide();
            }
            else
            {
                // エクストラステージフェスバナー
                yield return _Parent.StartCoroutine(_ExtraStageFesTop.Setup());
            }

            // 状態を変更
            _Parent.MainStateChage (QuestState.SELECT_AREA, isSound);

            // ここにNGUIのフレームうごかすためのやつ
            yield return 0;

            // The table is repositioned only after a frame has passed, so rows activated in
            // `SetUp` are laid out.
            _UiTable.Reposition();

            // なんかソートしてくれないからお願いする
            yield return 0;
            
            // The scroll is reset one frame after repositioning so that it works from the final
            // layout.
            ResetScrollPosition();
            
            // ここにNGUIのフレーム動かすためのやつ
            yield return 0;
            // `endAction` runs only after every step and a final frame; it is called without a
            // null check, so callers must pass an action.
            endAction();
        }

        #region BossImage操作

        /// <summary>
        /// With `isDisp` false the whole boss panel is hidden; a missing character image also hides
        /// it, while a missing country image hides only the text sprite.
        /// </summary>
        private void SetBossImage(int characterId, int countryId, bool isDisp)
        {
            GameObject areaPanel = main.objectPanelMenu12Area;
            GameObject bossImageObj = Util.Find(areaPanel, "Panel(BossImage)", true);
            if (isDisp)
            {
                GameObject charaObj = Util.Find(bossImageObj, "Chara", true);
                GameObject textObj = Util.Find(bossImageObj, "Text", true);
                QuestCharacterImageData chara_frame = QuestListCharacterManager.GetInstanse().GetCharacterImage(characterId);
                if (chara_frame == null)
                {
                    charaObj.SetActive(false);
                    textObj.SetActive(false);
                    bossImageObj.SetActive(false);
                    return;
                }
                Util.GetComponent<UISprite>(charaObj, true).spriteName = chara_frame.poster_image;
                charaObj.SetActive(true);

                // Countryを設定
                string countryImage = QuestCountryData.getCountryPanelImage(countryId);
                if (countryImage == null)
                {
                    textObj.SetActive(false);
                }
                else
                {
                    Util.GetComponent<UISprite>(textObj, true).spriteName = countryImage;
                    textObj.SetActive(true);
                }
                bossImageObj.SetActive(true);
            }
            else
            {
                bossImageObj.SetActive(false);
            }
        }

        #endregion BossImage操作

        #region エリア一覧のListItemロード

        /// <summary>
        /// The two managers load one after another, each waiting on the parent's coroutine.
        /// </summary>
        private IEnumerator LoadPreProc()
        {
            QuestListFrameManager listManager = QuestListFrameManager.GetInstanse();
            yield return _Parent.StartCoroutine(listManager.Loader.Loading(false));

            QuestListCharacterManager charaManager = QuestListCharacterManager.GetInstanse();
            yield return _Parent.StartCoroutine(charaManager.Loader.Loading(false));
        }

        #endregion エリア一覧のListItemロード

        #region 街・クエスト一覧でのポスターImageロード

        // クエスト一覧で、街ボタンから来たときのポスター
        private IEnumerator LoadQuestPosterFromAsset(ImageBox imageBox, string filename, string text, MonoBehaviour executer)
        {
            // The loader is polled once per frame until `loadEnd` is set, and then the texture is
            // fetched by the same file name.
            QuestPosterLoader poster_loader = new QuestPosterLoader();
            poster_loader.LoadStart(filename);

            while(poster_loader.loadEnd == false)
            {
                yield return 0;
            }

            Texture2D backimage = poster_loader.GetTexture(filename);
            List<PosterData> poslist = new List<PosterData>();
            PosterData poster = new PosterData();

            poster.Filename = filename;
            poster.Text = text;
            poster.Texture = backimage;
            poslist.Add(poster);

            // A single-poster list is handed to the image box, which shows it first.
            yield return _Parent.StartCoroutine(_ImageBox.LoadPoster(poslist, _Parent)); // 初期表示の画像を設定する
        }

        #endregion 街・クエスト一覧でのポスターImageロード

        #region AreaListItemデータをPrefabにセット

        /// <summary>
        /// 指定されたプレハブにListItemクラスの情報をセットする
        /// </summary>
        /// <param name="prefab">指定するプレハブ</param>
        /// <param name="item">ListItemクラス</param>
        private void SetPrefab(GameObject prefab, AreaListItem item)
        {
            //ネーム部Name
            GameObject parent = Util.Find(prefab, "offset", true);
            // These label names are used again below to find the labels that take the frame
            // colors.
            string suffix_Stage         = "Label_Stage";
            string suffix_StageNum      = "Label_StageNum";
            string suffix_Battle    = "Label_Battle";

            // アイコン描画
            Util.Find(prefab, "Icon_Perfect", true).SetActive(item.IsPerfect);
            // At most one of these three flags is set, because `SetInfoToAreaItem` picks perfect,
            // then clear, then new.
            Util.Find(prefab, "Icon_Clear", true).SetActive(item.IsClear);
            Util.Find(prefab, "Icon_New", true).SetActive(item.IsNew);
            
            GameObject clearEFF = Util.Find(prefab, "ClearEFF", true);
            GameObject completeEFF = Util.Find(prefab, "CompEFF", true);
            
            // Both clear effects start off on every fill, so a reused pooled row never keeps an
            // effect from an earlier list.
            clearEFF.SetActive(false);
            completeEFF.SetActive(false);
            
            GameObject newIcon = Util.Find(prefab, "Icon_Clear", true);
            GameObject pacIcon = Util.Find(prefab, "Icon_Perfect", true);
            
            // For the area the parent reports as just cleared, the matching effect animation is
            // handed to the parent, and the clear and perfect icons are hidden so the effect can
            // be shown instead.
            if (_Parent.ClearQuestId == item.QuestId && _Parent.ClearAreaNumber == item.AreaNumber)
            {
                if (_Parent.IsFirstClear)
                {
                    _Parent.FirstClearAnime = Util.GetComponent<Animation>(clearEFF, true);

                    newIcon.SetActive(false);
                    pacIcon.SetActive(false);
                }

                if (_Parent.IsFirstComplete)
                {
                    _Parent.FirstCompAnime = Util.GetComponent<Animation>(completeEFF, true);

                    newIcon.SetActive(false);
                    pacIcon.SetActive(false);
                }
            } 

            // エリアNo.00
            main.SetLabelText(suffix_Stage, MasterDB.GetMessageQuestByCode("STAGE_SELECT_LIST_LABEL"), parent);
            // "{0,2}" right-aligns to two characters, e.g. area 5 shows as " 5" and 12 as "12".
            main.SetLabelText (suffix_StageNum, string.Format("{0,2}", item.Number), parent);

            // 必要SP:12
            main.SetLabelText("Label_NeedSP", MasterDB.GetMessageQuestByCode("NEED_LABEL"), parent);
            main.SetLabelText("Label_NeedSPSub", MasterDB.GetMessageQuestByCode("NEED_SP"), parent);
            main.SetLabelText("Label_NeedSPNum", string.Format("{0,2}", item.Sp), parent);
            
            main.SetLabelText("Label_EventText", item.RoleText, parent);

            // 1戦目
            main.SetLabelText(suffix_Battle, MasterDB.GetMessageQuestByCode("STAGE_SELECT_LIST_ROUND_LABEL"), parent);
            main.SetLabelText("Label_BattleNum", string.Format("{0,2}", item.Round), parent);

            // ステージタイトル
            main.SetLabelText("Label_StageTitle", item.Title, parent);

            // A row needs a key item only when both the currency id and the count are positive; it
            // then hides the SP sub-label, shows the key icon and replaces the SP number with the
            // currency count.
            bool useKeyItem = (item.UseCurrencyId > 0 && item.UseCurrencyNum > 0) ? true : false;

            Util.Find(parent, "Label_NeedSPSub",    true).SetActive(!useKeyItem);
            Util.Find(parent, "KeyIcon",            true).SetActive(useKeyItem);

            if (useKeyItem)
            {
                main.SetLabelText("Label_NeedSPNum", string.Format("{0,2}", item.UseCurrencyNum), parent);
            }

            // UITableの並び順を逆にするため、基準値からエリア番号を引いた値を名前に使う
            int  play_priority = 100000000 - item.AreaNumber;
            // e.g. area 3 gives 99999997 and area 1 gives 99999999; "000" only sets a minimum of
            // three digits, so the full value appears and area 3 sorts before area 1 by name.
            prefab.name = "Area_GridItem:" + play_priority.ToString("000");

            // ボタン
            GameObject btn = Util.Find(prefab, "Button", true);
            // Unity's object-to-bool conversion skips the wiring when the button child is missing.
            if (btn)
            {
                // The listener is added only if absent, and `onClick` is assigned rather than
                // added to, so a reused pooled row ends up with just this item's handler.
                UIEventListener btnListener = Util.AddComponentIfNotExist<UIEventListener>(btn);

                // When the user's maximum stamina is below the area's SP, a click only shows a
                // dialog with the maximum, the required SP and the shortfall, e.g. a maximum of 50
                // and an SP of 60 show a shortfall of 10.
                if(UserData.userData.info.max_stamina_point < item.Sp)
                {
                    btnListener.onClick = (game) =>
                    {
                        main.GeneralDialog1(MasterDB.GetMessageQuestByCode("POPUP_TITLE_NOT_ENOUGH_MAXSP"),
                            string.Format(MasterDB.GetMessageQuestByCode("POPUP_TEXT_NOT_ENOUGH_MAXSP"), 
                                UserData.userData.info.max_stamina_point, item.Sp, 
                                item.Sp - UserData.userData.info.max_stamina_point),
                            MasterDB.GetMessageButtonByCode("OK"), null);
                        };
                }
                else
                {
                    // The area number is copied into a local so that the click lambda captures
                    // this row's value.
                    int play_area_num = item.AreaNumber;
                    btnListener.onClick = (game) => {
                        _Parent.OnStartQuest(play_area_num, 0);
                        };
                    }
                }

            btn = Util.Find(prefab, "InfoBtn", true);
            if(btn)
            {
                UIEventListener btnListener = Util.AddComponentIfNotExist<UIEventListener>(btn);
                btnListener.onClick = (game) =>
                {
                    _StageInfoPopup.Show(item);
                };
            }

            // When no frame matches `FrameType`, the background sprite and label colors are left
            // as they are.
            QuestListFrameData frame = QuestListFrameManager.GetInstanse().GetFrameArea(item.FrameType);
            if (frame != null)
            {
                UILabel compLabel1  = Util.FindAndGetComponent<UILabel>(parent, suffix_Stage);
                UILabel compLabel2  = Util.FindAndGetComponent<UILabel>(parent, suffix_StageNum);
                UILabel compLabel3  = Util.FindAndGetComponent<UILabel>(parent, suffix_Battle);

                if(compLabel1 == null || compLabel2 == null || compLabel3 == null)
                {
                    DebugTool.Log("何か見つからない");
                }
                else
                {
                    DebugTool.Log(
                        string.Format("id:{0}, RGB({1}, {2}, {3})", 
                            frame.frame_type, frame.label_font_r, 
                            frame.label_font_g, frame.label_font_b));

                    GameObject bgObj = Util.Find(prefab, "BG/Background1", true);
                    UISprite bgSprite = bgObj.GetComponent<UISprite>();
                    bgSprite.spriteName = frame.sprite_name;

                    // The stage and number labels take the frame's label color, while the battle
                    // label takes its title color.
                    compLabel1.nodeColor = Util.CreateColorFromRGB(frame.label_font_r, frame.label_font_g, frame.label_font_b, 1f);
                    compLabel2.nodeColor = Util.CreateColorFromRGB(frame.label_font_r, frame.label_font_g, frame.label_font_b, 1f);
                    compLabel3.nodeColor = Util.CreateColorFromRGB(frame.title_font_r, frame.title_font_g, frame.title_font_b, 1f);
                }
            }

            // The quest is looked up again by the item's quest id to decide whether `NoBoostImg`
            // is shown.
            QuestData quest = MasterDBQuest.GetQuest(item.QuestId, false);

            Util.Find (prefab, "Button/NoBoostImg", true).SetActive (
                QuestUtil.IsTag(quest.quest_type) || item.DeckLimitType == 900
            );

            // The row is activated at the end of each fill, which also brings back pooled rows
            // hidden by an earlier, shorter list.
            prefab.SetActive(true);
        }

        #endregion AreaListItemデータをPrefabにセット

        #region リストセットアップ処理

        /// <summary>
        /// リスト準備処理
        /// </summary>
        /// <param name="list">リスト</param>
        /// <returns>IEnumerator</returns>
        private IEnumerator SetUp(List<AreaListItem> list)
        {
            // Set when any item needs a key item, which decides below whether the key count frame
            // is shown.
            bool useKeyItem = false;
            // When the list outnumbers the pool, missing rows are instantiated under the table and
            // added to the pool, and every row is filled; otherwise the first rows are filled and
            // the rest of the pool is hidden.
            if (list.Count > _ObjectPool.Count)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (i >= _ObjectPool.Count)
                    {
                        GameObject prefab
                            = UnityEngine.Object.Instantiate (_Prefab) as GameObject;

                        prefab.transform.parent = _UiTable.gameObject.transform;
                        prefab.transform.localScale = Vector3.one;
                        prefab.transform.localPosition = Vector3.zero;
                        _ObjectPool.Add(prefab);
                    }

                    SetPrefab(_ObjectPool[i], list[i]);

                    // 徐々にフレームを送る
                    _ElapseTime += Time.deltaTime;

                    // Because `Time.deltaTime` stays fixed within a frame, this yields once after
                    // a batch of rows, e.g. at a delta of 0.04 seconds it yields after every
                    // eighth row (0.32 > 0.3).
                    if (_ElapseTime > LOADING_PER_SEC)
                    {
                        _ElapseTime = 0.0f;
                        yield return 0;
                    }
                    
                    if (useKeyItem == false  &&  list[i].UseCurrencyId > 0  &&  list[i].UseCurrencyNum > 0)
                    {
                        useKeyItem = true;
                    }
                }
            }
            else
            {
                for (int i = 0; i < _ObjectPool.Count; i++)
                {
                    if (i < list.Count)
                    {
                        SetPrefab(_ObjectPool[i], list[i]);
                        
                        if (useKeyItem == false  &&  list[i].UseCurrencyId > 0  &&  list[i].UseCurrencyNum > 0)
                        {
                            useKeyItem = true;
                        }
                    }
                    else
                    {
                        _ObjectPool[i].SetActive(false);
                    }

                    // 徐々にフレームを送る
                    _ElapseTime += Time.deltaTime;

                    if (_ElapseTime > LOADING_PER_SEC)
                    {
                        _ElapseTime = 0.0f;
                        yield return 0;
                    }
                }
            }

            // One frame passes before `Reposition`, so that newly activated rows are included in
            // the layout.
            yield return 0;
            _UiTable.Reposition();
            
            GameObject KeyNumFrame = Util.Find(main.objectPanelMenu12Area, "KeyNumFrame", true);
            KeyNumFrame.SetActive(useKeyItem);
            if (useKeyItem)
            {
                int currencyNum = 0;
                // `TryGetValue` leaves the count at 0 when the user has no entry for that
                // currency.
                UserData.userData.info.keyItem.TryGetValue(10001, out currencyNum);
                main.SetLabelText("KeyNum", currencyNum.ToString(), KeyNumFrame);
            }
        }

        private void ResetScrollPosition()
        {
            // The table's parent is the dragged panel; its y is put back to the prefab's value
            // before the drag amount is applied.
            GameObject offsetObject = _UiTable.transform.parent.gameObject;

            offsetObject.transform.localPosition = new Vector3(
                offsetObject.transform.localPosition.x,
                -3, // this offset value set in prefab
                offsetObject.transform.localPosition.z);

            // 1. 表示と裏側で最大値の評価が一致していないようなので、一旦0からスクロールさせた後、一番上に移動させる
            // 2. そのまま1で終了させると見た目で四角がずれているように見えるので時間調整
            UIDraggablePanel panel = Util.GetComponent<UIDraggablePanel>(offsetObject, true);

            // An empty list skips the scroll, so there is nothing for the panel to move through.
            if (_CurrentListItemCount > 0)
            {
                panel.SetDragAmount(1.0f, 0, true);
                panel.repositionClipping = true;
            }
        }

        #endregion リストセットアップ処理

        #region ステージの一を獲得 (トップ

        /// <summary>
        /// 指定されたクエストデータからプレイ可能なエリアデータを取得する
        /// </summary>
        /// <param name="quest">クエストデータ</param>
        /// <returns>プレイ可能なエリアデータリスト</returns>
        private List<AreaListItem> GetPlayableArea(QuestData quest)
        {
            List<QuestAreaData> areaDataList = 
                PlayStatusManager.GetPlayableArea(quest.quest_type, quest.quest_id);
            // Areas are sorted by area number from high to low, e.g. [1, 3, 2] becomes [3, 2, 1].
            areaDataList.Sort((QuestAreaData a, QuestAreaData b) =>
            {
                return b.area_number - a.area_number;
            });

            List<AreaListItem> areaList = new List<AreaListItem>();
            
            // このクエストに適用される(適用可能な)SP倍率
            float campaign = CampaignManager.CampaignSP (quest.quest_id);

            foreach (var area in areaDataList)
            {
                AreaListItem item = new AreaListItem();
                SetInfoToAreaItem(item, area, quest, campaign);
                areaList.Add(item);
            }

            return areaList;
        }
        
        /// <summary>
        /// QuestAreaDataの情報をAreaListItemに設定する
        /// </summary>
        /// <param name="item">設定先のAreaListItem</param>
        /// <param name="area">設定元のQuestAreaData</param>
        /// <param name="campaign">キャンペーン適用値</param>
        private void SetInfoToAreaItem(AreaListItem item, QuestAreaData area, QuestData quest, float campaign)
        {
            // クリアした情報をいれる
            if(PlayStatusManager.GetQuestConditionStatusByKey(area.quest_id, area.area_number))
            {
                item.IsPerfect = true;
            }
            else if(PlayStatusManager.IsClearArea(area.quest_id, area.area_number))
            {
                item.IsClear = true;
            }
            else if(PlayStatusManager.IsNewArea(area.quest_id, area.area_number))
            {
                item.IsNew = true;
            }
            
            item.Round        = area.battle_type;
            item.Number       = area.area_number;
            item.Explain      = area.area_info;
            item.Title        = area.area_name;
            // The SP after the campaign multiplier is rounded up, e.g. 15 × 0.5 = 7.5 gives 8, and
            // with a multiplier of 1 the SP is unchanged.
            item.Sp           = (int)System.Math.Ceiling(area.use_stamina_point * campaign);
            item.Type         = quest.quest_type;
            item.QuestId      = quest.quest_id;
            item.AreaNumber   = area.area_number;
            item.RoleText     = GetUserLimitText(area.user_limit_type, area.user_limit_value);

            // The deck-limit message is added to the explanation on a new line only when it is not
            // empty.
            string deck_limit_explain = MessageCode.GetMessage ((List)area.deck_limit_type, area.deck_limit_value);
            if (deck_limit_explain != string.Empty) {
                item.Explain += "\n" + deck_limit_explain;
            }

            item.FrameType    = area.frame_type;
            item.DeckLimitType = area.deck_limit_type;
            
            item.UseCurrencyId  = area.use_currency_id;
            item.UseCurrencyNum = area.use_currency_num;
        }

        /// <summary>
        /// Maps a user-limit type to its formatted message, and any other type gives an empty
        /// string. A missing ranking title still formats the message with an empty name, while a
        /// missing zip record leaves the result empty.
        /// </summary>
        private string GetUserLimitText(int limitType, int baseVal)
        {
            string result = string.Empty;
            switch (limitType)
            {
                // ユーザーレベルMAX
                case 111:
                    result = string.Format(MasterDB.GetMessageLimitByCode("USER_LEVEL_MAX"), baseVal);
                    break;

                // ユーザーレベル最低
                case 121:
                    result = string.Format(MasterDB.GetMessageLimitByCode("USER_LEVEL_MIN"), baseVal);
                    break;

                // ユーザー称号
                case 301:
                    MasterDB.RankingTitle title = MasterDB.GetRankingTitleById(baseVal);
                    string titleName = string.Empty;
                    if(title != null)
                    {
                        titleName = title.ranking_title_name;
                    }
                    result = string.Format(MasterDB.GetMessageLimitByCode("USER_TITLE"), titleName);
                    break;

                // ユーザー街
                case 401:
                    MasterDB.ZipData zip = MasterDB.GetZipDataByID(baseVal);
                    if(zip != null)
                    {
                        result = string.Format(MasterDB.GetMessageLimitByCode("USER_HOME"), zip.zip_name);
                    }
                    break;

                default:
                    break;
            }
            return result;
        }

        #endregion ステージの一を獲得 (トップ
    }
}
