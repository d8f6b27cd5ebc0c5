/*
 * When asset bundles come from the web, this coroutine gets caching ready, shows a progress dialog
 * while a needed download runs, and passes the caching object to AssetResource.Initialize. A
 * caching error instead shows a connection-error dialog. After a button press the whole pass
 * repeats with a new AssetBundleCaching. Any other mapping path skips caching and initializes with
 * null. Loading the audio bundle is awaited last on both paths.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アセットバンドルの準備・読込処理行うスクリプト
/// </summary>
public class AssetBundleLoader {
    /// <summary>
    /// プログレス画面のプレハブ
    /// </summary>
    public static string PrefabPath = "Prefab/Menu/AssetDownloadDialog";

    /// <summary>
    /// プログレス画面を設置する親オブジェクトの名前
    /// </summary>
    public static string PrefabParentObjectName = "DialogCamera";
    /// <summary>
    /// キャッシング処理とアセットリゾースと初期化処理
    /// </summary>
    public static IEnumerator Caching() {
        DebugTool.Log("AssetBundleLoader/Caching Start");
        DebugTool.Log(string.Format("プレハブのパス[{0}], 設置する親オブジェクト[{1}]", PrefabPath, PrefabParentObjectName));


        bool retry = true;
        while (retry) {
            #region AssetBundleがWebから取得する設定になっていない場合、何もしない。
            // Only the exact path "/AssetBundle/" means a web download; any other value
            // initializes without a cache and leaves the loop.
            if (GameSetting.archiveMappingPath != "/AssetBundle/") {
                DebugTool.Log("アセットバンドルをWeb以外から取得する場合はキャッシングする必要はないです");
                DebugTool.Log(GameSetting.archiveMappingPath);
                AssetResource.Initialize(null);
                break;
            }
            #endregion

            // Cleared at the start of each pass, so the loop ends after this pass unless the error
            // branch sets it again.
            retry = false;

            //キャッシング処理スタート
            AssetBundleCaching caching = new AssetBundleCaching();
            caching.Ready(GameSetting.assetBundleDirectoryURL);
            // Polled once per frame until Ready has finished and moved the state on.
            while (caching.nowState == AssetBundleCaching.State.Ready)
                yield return 0;

            // The loading panel is hidden before either the progress dialog or the error dialog
            // appears.
            main.SetNowLodingPanel(false);

            // The progress dialog and download run only when there is no error and something to
            // fetch; otherwise control goes straight to the error check.
            if (caching.error == null && caching.needDownload) {
                //プログレス画面
                GameObject progress_go = Util.ResourceInstantiate<GameObject>(PrefabPath);

                if (progress_go == null) {
                    DebugTool.LogError(string.Format("プログレス画面のプレハブを生成できません[{0}]", PrefabPath));
                }
                else {
                    GameObject rootObj = Util.FindActive(PrefabParentObjectName);

                    if (rootObj == null) {
                        DebugTool.LogError(string.Format("プログレス画面を設置する親オブジェクトが見つかりません[{0}]", PrefabParentObjectName));
                    }
                    else {
                        // If the parent is missing, the dialog is still used, just not attached.
                        Util.AddChildKeepLocalParam(rootObj, progress_go);
                    }

                    AssetDownloadDialog progress = Util.GetComponent<AssetDownloadDialog>(progress_go, true);
                    progress.gameObject.SetActive(true);

                    //キャッシングの進捗に応じて呼ばれる。
                    caching.onProgress += progress.OnChacheProgress;

                    //キャッシュ取得処理開始
                    caching.StartDownload();
                    while (caching.nowState == AssetBundleCaching.State.Download)
                        yield return 0;

                    // Unsubscribed before the dialog is destroyed, so the caching object keeps no
                    // handler on it.
                    caching.onProgress -= progress.OnChacheProgress;

                    Util.Destroy(progress_go);
                }
            }

            //処理中発生した致命的なエラーのチェック
            if (caching.error != null) {
                caching.Clear();
                DialogPanel1 dialog = DialogPanel1.ShowDialogBox(Util.FindActive("DialogCamera"));
                dialog.messageText = MasterDB.GetMessageSystemByCode("CONNECTION_ERROR");
                dialog.SetButtonText(MasterDB.GetMessageButtonByCode("RETRY"));
                // Any button press leads to a retry.
                while (dialog.selectedButton == DialogPanel1.Button.NONE)
                    yield return 0;
                retry = true;
                Util.Destroy(dialog.gameObject);
            }
            else {
                // Resources are initialized with the caching object only on a pass with no error.
                AssetResource.Initialize(caching);
            }

            DebugTool.Log("AssetBundleLoader/Caching End");
        }

        yield return AudioToolkitRequest.SfsLoadBundleController();
    }
}
