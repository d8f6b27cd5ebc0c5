/*
 * Shows the selected gacha stand's poster banners and scrolls through them automatically.
 * Initialize picks the first selected stand and either downloads each named poster once into a
 * per-stand texture cache or reuses that cache. It then starts CoSetPosters, which keeps this
 * object hidden until the stand's list holds one entry per poster name. Once the list is full, the
 * coroutine clones the base banner for each loaded texture, passes the banner count to ScrollPage
 * and shows the object. After its animation finishes, auto-scroll starts in Update. Instance and
 * GameObj are static and are set in Start, so Initialize can be reached through them only after
 * Start has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SceneGacha;

namespace Sollavo.Game.Gacha
{
	/// <summary>
    /// ガチャバナー表示用モジュール
    /// GachaPosterは表示・制御のみ。
	/// </summary>
    class GachaPoster : MonoBehaviour
    {
        /// <summary>
        /// 各ガチャのポスター画像を保持
        /// GachaStandId -> List<texture>
        /// </summary>
        private Dictionary<int, List<Texture2D>> _Posters;
        private static GameObject _GameObj;
        private static GachaPoster _Instance;
        private ScrollPage _ScrollPage;
        /// <summary>
        /// Seconds since the last automatic scroll or touch; it is reset to 0 by either one.
        /// </summary>
        private float _TimeCount;
        private bool _IsInitialized;
        /// <summary>
        /// Id of the stand most recently passed to Initialize; CoSetPosters compares against it to
        /// drop runs for older stands.
        /// </summary>
        private int _SelectGachaStandId;
        public static GameObject GameObj { get { return _GameObj; } }
        public static GachaPoster Instance { get { return _Instance; } }

        //スクロール時間
        private float ScrollTime = 3f;

        private void Awake()
        {
        }

        private void Start()
        {
            _Instance = this;
            _GameObj = this.gameObject;
            _ScrollPage = transform.FindChild("offset").GetComponent<ScrollPage>();
            _TimeCount = 0;
            _IsInitialized = false;
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        /// <summary>
        /// 更新処理
        /// 
        /// 一定時間経過で次のガチャバナーへ自動的にスクロールさせる。
        /// </summary>
        private void Update()
        {
            // Auto-scroll stays off until CoSetPosters has placed the banners and set this flag.
            if (!_IsInitialized)
            {
                return;
            }

            //バナーがタッチされている場合、自動バナーカウントをリセットする
            if (_ScrollPage.swipe.isTouch)
            {
                _TimeCount = 0;
            }
            else
            {
                // At 60 frames per second, the 3-second threshold is reached after about 180
                // frames without a touch.
                _TimeCount += Time.deltaTime;
                //ScrollTimeで、ガチャバナーが1枚自動スクロール
                if (_TimeCount >= ScrollTime)
                {
                    _ScrollPage.SetNextPosNoSE();
                    _TimeCount = 0;
                }
            }

        }

        /// <summary>
        /// 保持しているポスターを破棄
        /// </summary>
        public void ClearPosters()
        {
            // With the cache set to null, the next Initialize builds a new dictionary and
            // downloads every poster again.
            _Posters = null;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="gachaStands">ガチャ種類リスト</param>
        public void Initialize(List<GachaStand> gachaStands)
        {
            //初回実行時
            if (_Posters == null)
            {
                _Posters = new Dictionary<int, List<Texture2D>>();
            }

            //初期化済みの場合
            if (_IsInitialized)
            {
                // Auto-scroll stops while new posters load, and the scroll returns to the first
                // page.
                _IsInitialized = false;

                //スクロール位置を戻す処理
                _TimeCount = 0f;
                _ScrollPage.SetNewPos(0, false);
            }

            //破棄
            DestroyPosters();

            // SelectGachaStand returns null when no stand is selected, so the list must contain a
            // selected stand for the next line to work.
            GachaStand gachaStand = SelectGachaStand(gachaStands);
            _SelectGachaStandId = gachaStand.gachaStandId;

            //必要なファイル名を作る
            string[] posterNames = SelectGachaPosterNames(gachaStand);

            // The first request for a stand id creates its empty list and starts the downloads.
            // Later requests reuse the list, and CoSetPosters still waits if downloads for it are
            // in progress.
            if(!_Posters.ContainsKey(gachaStand.gachaStandId))
            {
                _Posters.Add(gachaStand.gachaStandId, new List<Texture2D>());
                DownloadPosters(gachaStand);
            }
            else
            {
                WebUtil.StartCorutine(CoSetPosters(gachaStand));
            }

        }

        private GachaStand SelectGachaStand(List<GachaStand> gachaStands)
        {
            GachaStand ret = null;

            foreach (GachaStand gachaStand in gachaStands)
            {
                // Returns the first stand with isSelect set, or null if there is none.
                if (!gachaStand.isSelect) continue;

                ret = gachaStand;
                break;
            }

            return ret;
        }

        /// <summary>
        /// ガチャポスターのファイル名を抽出
        /// </summary>
        /// <returns>The poster names.</returns>
        /// <param name="gachaStand">Gacha stand.</param>
        private string[] SelectGachaPosterNames(GachaStand gachaStand)
        {
            string banerImage = gachaStand.bannerImage;
            // bannerImage holds comma-separated poster names; for example, "a,b" gives two names,
            // which become "/Poster/a.png" and "/Poster/b.png".
            return banerImage.Split(',');
        }

        private void DestroyPosters()
        {
            Transform offset = this.transform.FindChild("offset");
            //管理下にあるポスターの削除
            foreach (GameObject child in Util.GetAllChild(offset.gameObject))
            {
                if (child.name != "base")
                {
                    UnityEngine.Object.Destroy(child);
                }
            }
        }

        private void DownloadPosters(GachaStand gachaStand)
        {
            string[] posterNames = SelectGachaPosterNames(gachaStand);

            //画像のダウンロード実行
            foreach (string path in posterNames)
            {
                // The downloads run concurrently, and each one appends to the list when it
                // finishes, so the list follows completion order rather than name order.
                WebUtil.StartCorutine(CoDownloadPoster(gachaStand.gachaStandId, path));
            }

            WebUtil.StartCorutine(CoSetPosters(gachaStand));
        }

        /// <summary>
        /// ポスター画像をダウンロードし、Postersのリストに入れる
        /// </summary>
        /// <param name="gachaStandId">Gacha stand id.</param>
        /// <param name="posterName">Poster name.</param>
        private IEnumerator CoDownloadPoster(int gachaStandId, string posterName)
        {
            WWW www = NGUITools.OpenURL(WebFunc.GetImageUrl("/Poster/" + posterName + ".png"));
            while (!www.isDone)
            {
                yield return 0;
            }

            if (www.error != null)
            {
                DebugTool.Log("GachaBanner is bad url");
                // Adding null on error keeps the list count growing, so IsDownloading still ends
                // when a poster fails.
                _Posters[gachaStandId].Add(null);
                www.Dispose();
                yield break;
            }
            //ファイルの格納
            Texture2D loaded = www.texture;
            // The loaded texture is copied into a new one, and then the original and the WWW
            // request are released.
            Texture2D texture = UnityEngine.Object.Instantiate(loaded) as Texture2D;
            UnityEngine.Object.Destroy(loaded);
            www.Dispose();

            _Posters[gachaStandId].Add(texture);
        }

        private bool IsDownloading(GachaStand gachaStand)
        {
            int posterNamesCount = SelectGachaPosterNames(gachaStand).Length;
            // True while the list count differs from the number of names; for example, 3 names
            // with 2 finished downloads still report true.
            return _Posters[gachaStand.gachaStandId].Count != posterNamesCount;
        }

        /// <summary>
        /// バナー貼り付け
        /// クローンされたベースに画像を貼り付ける
        /// </summary>
        /// <param name="num">Num.</param>
        /// <param name="texture">Texture.</param>
        private void SetPoster(int num, Texture2D texture)
        {
            //複製元を取得
            GameObject baseObj = Util.Find(this.gameObject, "offset/base");
            //複製
            GameObject copy = UnityEngine.Object.Instantiate(baseObj) as GameObject;
            // Banners are named from their sequence number, such as banner:0001; DestroyPosters
            // removes every child except base.
            copy.name = string.Format("banner:{0:D4}", num);
            //親子関係
            copy.transform.parent = baseObj.transform.parent;
            copy.transform.localPosition = baseObj.transform.localPosition;
            copy.transform.localScale = baseObj.transform.localScale;
            copy.transform.localRotation = baseObj.transform.localRotation;
            //画像設定
            copy.transform.FindChild("SpriteCampaignBanner").GetComponent<UITexture>().mainTexture = texture;
            //スワイプコンポーネント追加
            copy.AddComponent<SwipeContents>();
            //表示設定
            copy.SetActive(true);
        }

        /// <summary>
        /// 設置実行用coroutineメソッド
        /// </summary>
        /// <returns>The set posters.</returns>
        private IEnumerator CoSetPosters(GachaStand gachaStand)
        {
            //ダウンロード完了まで非表示
            this.gameObject.SetActive(false);

            while (IsDownloading(gachaStand))
            {
                yield return 0;
            }

            // If Initialize was called for another stand in the meantime, this run stops and
            // leaves the display to the newer run's coroutine.
            if (_SelectGachaStandId != gachaStand.gachaStandId)
            {
                yield break;
            }

            //必要なポスターがすべて揃ったら実行する
            //管理下にあるポスターの削除
            DestroyPosters();

            // Only non-null textures consume a number, so [t, null, t] produces banner:0001 and
            // banner:0002 and a banner count of 2.
            int i = 1;
            foreach (Texture2D texture in _Posters[gachaStand.gachaStandId])
            {
                if (texture == null) continue;
                this.SetPoster(i++, texture);
            }
            Transform offset = transform.FindChild("offset");
            //最大数の設定
            ScrollPage scrollPage = offset.GetComponent<ScrollPage>();
            scrollPage.SetBannerNum(_Posters[gachaStand.gachaStandId].FindAll(t => t != null).Count);

            //移行時の音を再生
            AudioToolkitRequest.PlaySE("se_menu_slide_l");
            //バナーの設置完了
            //メニュー表示
            this.gameObject.SetActive(true);

            WebUtil.SetWaitPanel(false);
            // Waits for this object's animation to finish before the grid is repositioned and
            // auto-scroll is turned on.
            while (this.animation.isPlaying) { yield return 0; }
            //揃えるためのフラグをたてる

            offset.GetComponent<UIGrid>().repositionNow = true;
            //自動スクロール開始
            _IsInitialized = true;
        }
    }
}
