/*
 * Base for tasks managed by TaskSwitcher. It holds an active flag and a back-reference to its
 * switcher. SetActive calls OnActive or OnDeactive only when the flag actually changes. ReActive
 * repeats the hook for the current state when flg matches it. Subclasses override the four virtual
 * hooks, which only log by default.
 */
using UnityEngine;

/// <summary>
/// 階層化されたタスクを切り替えて、一つのタスクしか実行されないようにするモジュール
/// GameObjectに依存しない純粋なクラス
/// </summary>
public class TaskBase
{
    public TaskBase()
    {
        activeFlg = false;
    }
    /// <summary>
    /// TaskSwitchに基本的にはAddTaskで登録してもらう。
    /// </summary>
    public TaskSwitcher taskSwitcher { get; set; }
    /// <summary>
    /// 現在のアクティブの状態をあらわします。
    /// falseならOnActiveは呼ばれておらず、Initializeされていない可能性もあります。
    /// </summary>
    private bool activeFlg;
    public bool active
    { 
        get {return activeFlg;}
    }
    public void SetActive(bool flg)
    {
        // Setting the same state again is a no-op, so the hooks are not repeated.
        if(activeFlg == flg) return;
        activeFlg = flg;
        if(activeFlg)
            OnActive();
        else
            OnDeactive();
    }
    public void ReActive(bool flg)
    {
        // Does nothing unless flg equals the current state, so it never changes the flag.
        if(activeFlg != flg) return;
        if(activeFlg)
            OnActive();
        else
            OnDeactive();
    }
    //------------------------------
    // タスク制御

    /// <summary>
    /// TaskManagerが制御できる状態になったタイミングで呼ばれる。
    /// </summary>
    public virtual void OnInitialize()
    {
        DebugTool.Log(string.Empty);
    }
    public virtual void OnUnInitialize()
    {
        DebugTool.Log(string.Empty);
    }
    public virtual void OnActive()
    {
        DebugTool.Log(string.Empty);
    }
    public virtual void OnDeactive()
    {
        DebugTool.Log(string.Empty);
    }
}
