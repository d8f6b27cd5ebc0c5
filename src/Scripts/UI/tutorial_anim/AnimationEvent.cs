/*
 * Relays animation events to listeners: OnEventNo and OnEventName log their argument and, when the
 * matching delegate is assigned, pass this GameObject with the number or name.
 */
using UnityEngine;

public class AnimationEvent : MonoBehaviour
{
    public System.Action<GameObject, int> eventFuncNo;
    public System.Action<GameObject, string> eventFuncName;

    public void OnEventNo(int no)
    {
        DebugTool.Log("AnimationEvent.OnEventNo():" + no);
        if (eventFuncNo != null)
        {
            eventFuncNo(this.gameObject, no);
        }
    }

    public void OnEventName(string name)
    {
        DebugTool.Log("AnimationEvent.OnEventName():" + name);
        if (eventFuncName != null)
        {
            eventFuncName(this.gameObject, name);
        }
    }
}
