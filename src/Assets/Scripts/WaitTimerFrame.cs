/*
 * Frame-count timers: each WaitTimerFrame owner starts waits through one static
 * WaitTimerFrameUpdateCheck shared by all owners and keeps its own serials, so Clear cancels only
 * what it started. The check keeps a serial-to-entry map and subscribes OnUpdate and OnSceneEnd to
 * UpdateEventComponent when the map gains its first entry. It unsubscribes them when the map
 * empties, and each update decrements every entry's remaining frames. Expired entries are stopped,
 * then their callbacks route back to the owner, which drops the serial before calling the caller's
 * action. A scene end clears every pending wait without calling callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WaitTimerFrame
{
    private static WaitTimerFrameUpdateCheck waitUpdateCheck;

    private Action callbackFunc;

    private List<int> waitSerialList;

    public WaitTimerFrame()
    {
        if (waitUpdateCheck == null)
        {
            waitUpdateCheck = new WaitTimerFrameUpdateCheck();
        }
        waitSerialList = new List<int>();
    }

    /// <summary>
    /// frameフレーム待ちます
    /// </summary>
    /// <param name="frame"></param>
    public int Start(int frame, Action<int> action)
    {
        // The wrapper removes the serial from this owner's list before the caller's action sees
        // it.
        int serial = waitUpdateCheck.StartTimer(frame, (int n) => { OnEndCallbackWaitTimerWatch(n, action); });
        waitSerialList.Add(serial);
        return serial;
    }

    public void Stop(int serial)
    {
        DebugTool.Assert(waitSerialList.Contains(serial), string.Format("管理していないシリアル値。serial:{0}", serial));
        waitSerialList.Remove(serial);
        waitUpdateCheck.StopTimer(serial);
    }

    /// <summary>
    /// クリア
    /// </summary>
    public void Clear()
    {
        foreach(var serial in waitSerialList)
        {
            waitUpdateCheck.StopTimer(serial);
        }
        waitSerialList.Clear();
    }

    /// <summary>
    /// 終了通知
    /// </summary>
    /// <param name="serial"></param>
    private void OnEndCallbackWaitTimerWatch(int serial, Action<int> action)
    {
        DebugTool.Assert(waitSerialList.Contains(serial), string.Format("管理していないシリアル値。serial:{0}", serial));
        waitSerialList.Remove(serial);

        // 終了を通知
        if(action != null)
        {
            action(serial);
        }
    }
}


/// <summary>
/// 更新チェック
/// </summary>
public class WaitTimerFrameUpdateCheck
{
    private Dictionary<int, WaitEntry> waitDictionary;
    private List<int> stopList;

    private class WaitEntry
    {
        public int remainFrame;                     //残りフレーム
        public Action<int> endCallback;                  //終了時にコールするコールバック
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public WaitTimerFrameUpdateCheck()
    {
        stopList = new List<int>();
        waitDictionary = new Dictionary<int, WaitEntry>();
        ClearTimer();
    }


    /// <summary>
    /// Static, so serials keep rising across every check instance and are not handed out twice.
    /// </summary>
    private static int nextSerial = 0;

    /// <summary>
    /// タイマー開始
    /// </summary>
    /// <param name="frame"></param>
    public int StartTimer(int frame, Action<int> endcallback)
    {
        var entry = new WaitEntry();
        entry.remainFrame = frame;
        entry.endCallback = endcallback;

        var serial = nextSerial;
        waitDictionary[serial] = entry;
        nextSerial += 1;

        // Subscribes only when the map goes from empty to one entry, matching the removal at zero
        // in StopTimer.
        if (waitDictionary.Count == 1)
        {
            UpdateEventComponent.AddUpdate(OnUpdate);
            UpdateEventComponent.AddSceneEnd(OnSceneEnd);
        }

        return serial;
    }

    /// <summary>
    /// タイマーを停止する
    /// </summary>
    public void StopTimer(int serial)
    {
        if(!waitDictionary.ContainsKey(serial))
        {
            DebugTool.Log(string.Format("{0}に対応するシリアル値は無い", serial));
            return;
        }

        waitDictionary.Remove(serial);

        if (waitDictionary.Count == 0)
        {
            UpdateEventComponent.RemoveUpdate(OnUpdate);
            UpdateEventComponent.RemoveSceneEnd(OnSceneEnd);
        }
    }

    /// <summary>
    /// クリアする
    /// </summary>
    public void ClearTimer()
    {
        waitDictionary.Clear();
        UpdateEventComponent.RemoveUpdate(OnUpdate);
        UpdateEventComponent.RemoveSceneEnd(OnSceneEnd);
    }

    private void OnUpdate()
    {
        foreach (var entry in waitDictionary)
        {
            entry.Value.remainFrame -= 1;
            // The decrement comes first, so a wait of 1 or less expires on the next update and a
            // wait of 3 on the third.
            if (entry.Value.remainFrame <= 0)
            {
                // Expired serials are queued instead of removed here, since changing the
                // dictionary inside its foreach would break the enumeration.
                stopList.Add(entry.Key);
            }
        }
        if (stopList.Count > 0)
        {
            foreach (var serial in stopList)
            {
                // A callback may already have stopped a later serial in the list, so each one is
                // checked again.
                if (waitDictionary.ContainsKey(serial))
                {
                    var entry = waitDictionary[serial];
                    // The entry is removed before its callback runs, so the callback can start a
                    // new timer and resubscribe if the map just emptied.
                    StopTimer(serial);
                    if (entry.endCallback != null)
                    {
                        entry.endCallback(serial);
                    }
                }
            }
            stopList.Clear();
        }
    }

    void OnSceneEnd()
    {
        DebugTool.Log(string.Empty);
        ClearTimer();
    }
}
