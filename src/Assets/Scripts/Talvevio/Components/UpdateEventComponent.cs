/*
 * Lazily creates a single MonoBehaviour that forwards Unity's Update and OnApplicationPause, and
 * its own destruction, to callbacks registered through static methods. Get builds a new GameObject
 * holding the component on first use, and Awake records it as the static instance. When the
 * instance is destroyed outside a level load, finalizedFlg is set. After that, Get returns null
 * and every Add/Remove call silently does nothing. OnDestroy raises onSceneEnd once and clears the
 * scene-end and pause subscribers and the static instance.
 */
using UnityEngine;
using System;
/// <summary>
/// Updateの延長のイベントを発生させます。<br />
/// 用途：<br />
/// Modelのイベントの発生をViewに知らせるときに、
/// Modelを書き換える前に呼ぶコールバックは渡した招待のメソッドを保持させる必要があります。<br />
/// ということは、ViewのUpdateからそのメソッドを介してModelを書き換えるといった使われ方しかされないので、
/// そのようなViewでこちらのイベント通知を行えばいいということ。<br />
/// また、ゲームの流れでは、ゲームの進行とこの通知の発生、Unityの処理系のタイミングに関連性があるため、これでいいとしました。<br />
/// </summary>
public class UpdateEventComponent : MonoBehaviour
{
    private event Action onUpdate;
    private event Action<bool> onApplicationPause;
    private event Action onSceneEnd;

    /// <summary>
    /// Nothing shown ever resets this, so once set, registration stays disabled for the rest of the
    /// run.
    /// </summary>
    private static bool finalizedFlg;        //終了時に再度アタッチされないようにする
    private static UpdateEventComponent updateEventComponent = null;

    private void Awake()
    {
        // Asserts that only one instance exists at a time.
        DebugTool.Assert(updateEventComponent == null);
        updateEventComponent = this;
        DebugTool.Log("OnAwake");
    }
    void Update()
    {
        if (onUpdate != null)
            onUpdate();
    }
    private void OnApplicationPause(bool flg)
    {
        if (onApplicationPause != null)
            onApplicationPause(flg);
    }
    private void OnDestroy()
    {
        // Destruction during a level load counts as a scene change, so a later Get may create a
        // new instance.
        if (!Application.isLoadingLevel)
        {
            finalizedFlg = true;
        }
        DebugTool.Log("OnDestroy");
        if (onSceneEnd!=null) 
        {
            DebugTool.Log("Invoke onSceneEnd");
            onSceneEnd();
        }
        onSceneEnd = null;
        updateEventComponent = null;
        onApplicationPause = null;
    }
    private static UpdateEventComponent Get()
    {
        if (finalizedFlg)
        {
            return null;
        }
        // The component is created on demand. Awake runs as it is added and stores the static
        // instance for later calls.
        if (updateEventComponent != null) return updateEventComponent;
        var go = new GameObject();
        var comp = go.AddComponentIfNotExist<UpdateEventComponent>();
        go.name = "UpdateEventComponentObject";
        return comp;
    }
    public static void AddUpdate(Action onupdate)
    {
        var comp = Get();
        if(comp==null) return;
        comp.onUpdate += onupdate;
    }
    public static void RemoveUpdate(Action onupdate)
    {
        var comp = Get();
        if (comp == null) return;
        comp.onUpdate -= onupdate;
    }
    public static void AddApplicationPause(Action<bool> onpause)
    {
        var comp = Get();
        if (comp == null) return;
        comp.onApplicationPause += onpause;
    }
    public static void RemoveApplicationPause(Action<bool> onpause)
    {
        var comp = Get();
        if (comp == null) return;
        comp.onApplicationPause -= onpause;
    }
    public static void AddSceneEnd(Action sceneend)
    {
        var comp = Get();
        if (comp == null) return;
        comp.onSceneEnd += sceneend;
    }
    public static void RemoveSceneEnd(Action sceneend)
    {
        var comp = Get();
        if (comp == null) return;
        comp.onSceneEnd -= sceneend;
    }
};
