/*
 * Shows a dialog for sending a friend request to a helper. Instance loads the prefab under the
 * dialog camera, adds this component, binds the Yes and Back buttons and hides the dialog. Show
 * must come next: it stores both callbacks and the target user id, fills the embedded PlayerBox
 * and makes the dialog visible. Yes runs a coroutine that sends the request and waits for it; on
 * success the dialog hides, calls the apply callback and destroys itself. On a server error it
 * shows the error dialog and stays open. Back hides the dialog, calls its callback and destroys
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendRequest : MonoBehaviour
{
    private Action _ApplyAction;
    private Action _BackAction;
    
    private int _FriendUserId;

    public static FriendRequest Instance()
    {
        GameObject prefab = Util.ResourceLoad<GameObject>("Prefab/Friend/FriendRequestDialog");
        
        GameObject parent = GameObject.Instantiate(prefab) as GameObject;
        parent.transform.parent = main.objectDialogCamera.transform;
        parent.transform.localScale = Vector3.one;
        parent.transform.localPosition = new Vector3(0, 0, 50);
        FriendRequest instance = parent.AddComponent<FriendRequest>();
        instance.Init();

        return instance;
    }

    private void Init()
    {
        GameObject applyObj = Util.Find(gameObject, "Button_Yes");
        UIButtonMessage applyMessage = Util.Find(applyObj, "Background").GetComponent<UIButtonMessage>();
        applyMessage.target = gameObject;
        applyMessage.functionName = "OnButtonApply";

        GameObject backObj = Util.Find(gameObject, "Button_Back");
        UIButtonMessage backMessage = Util.Find(backObj, "Background").GetComponent<UIButtonMessage>();
        backMessage.target = gameObject;
        backMessage.functionName = "OnButtonBack";

        // Kept hidden until Show has filled it.
        gameObject.SetActive(false);
    }

    public void Show(WebUtil.HelperInfo helperInfo, Action applyAction, Action backAction)
    {
        _ApplyAction = applyAction;
        _BackAction = backAction;
        
        GameObject parent = Util.Find(this.gameObject, "PlayerBoxInfoAll");
        PlayerBox playerBox = parent.GetComponent<PlayerBox>();
        // Reuses a PlayerBox already on the prefab, and adds one only when none exists.
        if (playerBox == null)
        {
            playerBox = parent.AddComponent<PlayerBox>();
        }
        playerBox.SetHelperInfo(helperInfo);

        gameObject.SetActive(true);
        
        // The stored id is what a later Yes press sends.
        _FriendUserId = helperInfo.user_id;
    }

    private void OnButtonApply()
    {
        StartCoroutine(CallApiFriendRequest(_FriendUserId));
    }
    
    private void OnButtonBack()
    {
        gameObject.SetActive(false);
        if (_BackAction != null)
        {
            _BackAction();
        }
        Destroy(gameObject);
    }

    private System.Collections.IEnumerator CallApiFriendRequest(int userId)
    // フレンド申請
    {
        WebFunc.FriendRequestA(userId);
        // Polls once per frame until the request finishes.
        while (WebUtil.WaitCheck())
        {
            yield return 0;
        }
        
        // Any nonzero result counts as an error.
        int ret = WebUtil.ResponseData(WebUtil.GetComData);
        if (ret != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(ret);
            while (main.ErrorDialogState == true)
            {
                yield return 0;
            }
            // Exits without closing, so the dialog stays up and Yes can be pressed again.
            yield break;
        }

        gameObject.SetActive(false);
        if (_ApplyAction != null)
        {
            _ApplyAction();
        }
        Destroy(gameObject);
    }


}
