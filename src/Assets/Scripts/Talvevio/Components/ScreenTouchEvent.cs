/*
 * Fires a touch event when the primary mouse button is released, meaning it was down on the
 * previous update and is up now. On release it plays the optional sound, raises onTouched with the
 * mouse position, and sends functionName to target, passing this object.
 */
using UnityEngine;
using System;

public class ScreenTouchEvent : MonoBehaviour {
    private bool lastMouseButtonPress;
    public GameObject target;
    public string functionName;
    public AudioClip audioClip;

    public event EventHandler<ScreenTouchEventArgs> onTouched;

    void Awake()
    {
        lastMouseButtonPress = false;
    }
    
    /// <summary>
    /// Clears any press recorded before disabling, so a stale press cannot produce a release on the
    /// first update after re-enabling.
    /// </summary>
    void OnDisable()
    {
        lastMouseButtonPress = false;
    }

    public void Clear()
    {
        onTouched=null;
    }
    void Update()
    {
        var mb1press = Input.GetMouseButton(0);
        // While the previous frame was not pressed, only the state is recorded. A release is
        // reported only after a pressed frame.
        if(!lastMouseButtonPress)
        {
            lastMouseButtonPress=mb1press;
            return;
        }
        if( gameObject.activeInHierarchy && !mb1press )
        {
            Send(Input.mousePosition);
        }
        lastMouseButtonPress=mb1press;
	}
    void Send(Vector2 pos)
    {
        if(audioClip!=null){
            DebugTool.LogWarning(string.Empty);
            NGUITools.PlaySound(audioClip, 1f, 1f);
        }
        if (onTouched != null)
        {
            onTouched(this, new ScreenTouchEventArgs(Input.mousePosition));
        }
        if (string.IsNullOrEmpty(functionName)) return;
        // Falls back to this object, and the fallback is stored in target for later sends.
        if (target == null) target = gameObject;
        target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public class ScreenTouchEventArgs : EventArgs
{
    public ScreenTouchEventArgs(Vector2 pos)
    {
        position = pos;
    }

    public Vector2 position {get;set;}
}
