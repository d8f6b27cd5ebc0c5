/*
 * Holds a list of tasks and keeps at most one of them active. Initialize and UnInitialize call
 * every task's matching hook together. SetActiveTask first deactivates the old task and then
 * activates the target, and raises TaskSwitched when the active task changed. There is no stored
 * current task: activeTask scans the list for the first active one.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// TaskSwitcherイベントで送るイベント型
/// </summary>
public class TaskSwitcherEventArgs : EventArgs
{
    public TaskSwitcherEventArgs()
    {
    }
    /// <summary>
    /// 切り替え先のタスク
    /// </summary>
    public TaskBase activeTask { get; set; }
    /// <summary>
    /// 切り替え前のタスク
    /// </summary>
    public TaskBase prevTask { get; set; }
}

/// <summary>
/// 階層化されたタスクを切り替えて、一つのタスクしか実行されないようにするモジュール
/// GameObjectに依存しない純粋なクラス
/// </summary>
public class TaskSwitcher
{
    /// <summary>
    /// Receives the previous and the new task. Either can be null when switching from or to no
    /// task.
    /// </summary>
    public event EventHandler<TaskSwitcherEventArgs> TaskSwitched; //タスクきりかえ時のイベント
    private List<TaskBase> taskList;    //シーンの管理タスク
    private bool initializeFlg;   //Initializeされたか

    /// <summary>
    /// タスク切り替え機能を簡単に使えるようにする。
    /// </summary>
    public TaskSwitcher()
    {
        taskList = new List<TaskBase>();
        initializeFlg = false;
    }
    public void Clear()
    {
        // Uninitializing first deactivates the running task and calls each task's OnUnInitialize
        // before the list is emptied.
        UnInitialize();
        taskList.Clear();
    }
    public void AddTask(TaskBase scene)
    {
        // Duplicates are not checked, so adding a task twice puts it in the list twice. Tasks
        // added after Initialize do not get OnInitialize.
        scene.taskSwitcher = this;
        taskList.Add(scene);
    }
    public void Initialize()
    {
        // A second Initialize triggers the assert. UnInitialize re-enables it.
        DebugTool.Assert(!initializeFlg, "AlreadyInitialized");
        foreach (var scene in taskList) scene.OnInitialize();
        initializeFlg = true;
    }
    public void UnInitialize()
    {
        if (!initializeFlg) return;
        // Deactivates first, so OnDeactive runs before OnUnInitialize.
        SetActiveTask(null);
        foreach (var scene in taskList) scene.OnUnInitialize();
        initializeFlg = false;
    }

    public void SetActiveTask(TaskBase target)
    {
        TaskBase beforeTask = activeTask;
        //タスク処理
        foreach (var scene in taskList)
        {
            if (scene.active)
                scene.SetActive(scene == target);
        }
        foreach (var scene in taskList)
        {
            scene.SetActive(scene == target);
        }
        // Choosing the task that is already active raises no event. A null target clears all tasks
        // and reports activeTask as null.
        if ((beforeTask!=activeTask) && (TaskSwitched!=null))
        {
            var e = new TaskSwitcherEventArgs();
            e.prevTask = beforeTask;
            e.activeTask = activeTask;
            TaskSwitched(this, e);
        }
    }
    public void SetActiveTask<T>() where T : TaskBase
    {
        SetActiveTaskFromType(typeof(T));
    }
    public void SetActiveTaskFromType(Type type)
    {
        SetActiveTask(GetTaskFromType(type));
    }

    public TaskBase GetTaskFromType(Type type)
    {
        foreach (var scene in taskList)
        {
            // Matches the exact runtime type only, so a subclass does not match its base type. The
            // first match wins.
            if (type == scene.GetType())
                return scene;
        }
        DebugTool.LogError(string.Format("type:{0}", type.FullName));
        return null;
    }
    public T GetTask<T>() where T : TaskBase
    {
        // Returns null after the assert when no task matches.
        T ret = GetTaskFromType(typeof(T)) as T;
        DebugTool.Assert(ret != null, string.Format("T:{0}", typeof(T).FullName));
        return ret;
    }

    /// <summary>
    /// 現在アクティブなタスクを取得します。
    /// Initialize直後やアクティブタスクが決まっていない状態ではnullが返ります。
    /// </summary>
    public TaskBase activeTask
    {
        get
        {
            foreach (var scene in taskList)
            {
                if (scene.active)
                    return scene;
            }
            return null;
        }
    }
};
