/*
 * Base MonoBehaviour for push notifications. The public hooks for init, registration and the
 * register, unregister, message and error callbacks are empty virtuals intended to be overridden,
 * and GetObjectName returns an empty string by default. The two protected helpers turn a device
 * token into a server call: each shows the wait panel and starts a coroutine that sends a Weldaren
 * API request keyed by WeldarenFunc.GetDeviceId(). Each coroutine hides the panel once its
 * response wait ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// WeldarenのPUSH関係クラス
/// 
/// Sampleではいる機能を実装する
/// 
/// プラグインスクリプトの有無確認は
/// Application.RequestAdvertisingIdentifierAsync()時点にやるべきだが
/// RequestAdvertisingIdentifierAsyncはiOSのみ対応なので
/// 必須ではないこのクラスをDisableにすることで対応とする
/// </summary>
public class WeldarenPush : MonoBehaviour {

    public WeldarenPush()
    {
    }

	void Start () {
	}

    /// <summary>
    /// PUSH通知受信を行うClassの初期化処理
    /// → WeldarenPushReceiver#RegistReceiverClassObjName内にはObjの名前=Classを記載しておく
    /// 　幾ら記載しても、動作可能であるかは保証されない
    /// </summary>
    public virtual void InitFunc()
    {
    }

    /// <summary>
    /// UnityPluginでPUSH通知受信を行うClassのObjの名前
    /// → WeldarenPushReceiver#RegistReceiverClassObjName内にはObjの名前=Classを記載しておく
    /// 　幾ら記載しても、動作可能であるかは保証されない
    /// 
    /// WeldarenFunc#Start処理にSendMessageWeldarenが
    /// onRegisteredから呼び出されるよう設定する
    /// </summary>
    public virtual string GetObjectName()
    {
        return string.Empty;
    }

    /// <summary>
    /// PUSH通知受信用のトークン登録
    /// </summary>
    public virtual void RegisterDevice()
    {
    }

    /// <summary>
    /// PUSH通知登録時に呼ばれるidを取得
    /// </summary>
    /// <param name="deviceToken">置き換え</param>
    public virtual void OnRegistered(string deviceToken)
    {
    }
    /// <summary>
    /// PUSH通知削除時に呼ばれるidを取得
    /// </summary>
    /// <param name="deviceToken">置き換え</param>
    public virtual void OnUnregistered(string deviceToken)
    {
    }

    /// <summary>
    /// メッセージ受信処理
    /// </summary>
    /// <param name="message">通知json</param>
    public virtual void OnMessage(string message)
    {
    }

    /// <summary>
    /// エラー発生時処理
    /// </summary>
    /// <param name="error">エラー文字列</param>
    public virtual void OnError(string error)
    {

    }
    /// <summary>
    /// PushRegister呼出
    /// </summary>
    protected virtual void CallPushRegister(string deviceToken)
    {
        Debug.Log("WeldarenPush#CallPushRegister Start!");
        Debug.Log("WeldarenPush#CallPushRegister deviceToken=[" + deviceToken +"]");
        //通知登録処理中表示ON
        WebUtil.SetWaitPanel(true);
        // The device ID is read when this call is made, not later when the coroutine sends the
        // request.
        StartCoroutine(CoPushRegister(WeldarenFunc.GetDeviceId(),deviceToken));
        Debug.Log("WeldarenPush#CallPushRegister End!");
    }

    /// <summary>
    /// PUSH通知登録処理
    /// </summary>
    private IEnumerator CoPushRegister(string deviceId, string deviceToken)
    {
        //マスターデータ取得待ち
        while (!MasterDB.IsLoadEnd){
            // yield return 0 resumes on the next frame, so registration waits frame by frame until
            // the master data has finished loading.
            yield return 0;
        }

        // After that, it keeps waiting while WebUtil.WebSync is set and WaitCheck(false) returns
        // true, and only then sends the request.
        while (WebUtil.WebSync != null && WebUtil.WaitCheck(false))
        {
            yield return 0;
        }

        // The registration response code is not read here, unlike CoPushRemove, which branches on
        // its response code.
        Sollavo.Lib.Web.Api.Weldaren.Request.PushRegister(deviceId,deviceToken);

        //応答終了
        WebUtil.SetWaitPanel(false);

        // The wait panel is turned off both before and after this wait on WaitCheck(true).
        while (WebUtil.WaitCheck(true))
        {
            yield return 0;
        }

        //通知登録処理中表示OFF
        WebUtil.SetWaitPanel(false);
    }

    /// <summary>
    /// PushRemove呼出
    /// </summary>
    protected virtual void CallPushRemove(string deviceToken)
    {
        Debug.Log("WeldarenPush#CallPushRemove Start!");
        Debug.Log("WeldarenPush#CallPushRemove deviceToken=[" + deviceToken +"]");
        //通知登録解除処理中表示ON
        WebUtil.SetWaitPanel(true);
        StartCoroutine(CoPushRemove(WeldarenFunc.GetDeviceId(), deviceToken));
        Debug.Log("WeldarenPush#CallPushRemove End!");
    }

    /// <summary>
    /// PUSH通知登録解除処理
    /// </summary>
    private IEnumerator CoPushRemove(string deviceId, string deviceToken)
    {
        // The removal request is keyed by the device ID alone.
        Sollavo.Lib.Web.Api.Weldaren.Request.PushRemove(deviceId);

        while (WebUtil.WaitCheck(true))
        {
            yield return 0;
        }
        // A code of 0 is the only one that takes the normal path. Any other code hides the panel,
        // opens the error dialog through main.SetErrorDialog, and waits frame by frame until
        // main.ErrorDialogState turns false before the coroutine ends.
        int code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.Weldaren.Response.GetPushRemove);
        if (code != 0)
        {
            WebUtil.SetWaitPanel(false);
            DebugTool.Log("WeldarenPush#CoPushRemove Response Error Code=" + code);
            //メンテナンス、マスターデータ更新エラー、その他エラー
            main.SetErrorDialog(code);
            while (main.ErrorDialogState){
                yield return 0;
            }
            yield break;
        }
        //通知登録解除処理中表示OFF
        WebUtil.SetWaitPanel(false);
    }
}
