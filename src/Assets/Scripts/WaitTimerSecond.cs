/*
 * Seconds-based counterpart of WaitTimerFrame: every owner shares one static
 * WaitTimerSecondUpdateCheck, keeps the serials it started, and Clear stops only those. The
 * wrapped end callback removes the serial from the owner's list before the caller's action runs,
 * so an action can safely call Start again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WaitTimerSecond
{
    private static WaitTimerSecondUpdateCheck waitUpdateCheck;

    private Action callbackFunc;

    private List<int> waitSerialList;

    public WaitTimerSecond()
    {
        if (waitUpdateCheck == null)
        {
            waitUpdateCheck = new WaitTimerSecondUpdateCheck();
        }
        waitSerialList = new List<int>();
    }

    /// <summary>
    /// second 秒待ちます
    /// </summary>
    /// <param name="second"></param>
    public int Start(float second, Action<int> action)
    {
        // The lambda captures action, so each wait calls back its own action even when several run
        // at once.
        int serial = waitUpdateCheck.StartTimer(second, (int n) => { OnEndCallbackWaitTimerWatch(n, action); });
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
        foreach (var serial in waitSerialList)
        {
            waitUpdateCheck.StopTimer(serial);
        }
        waitSerialList.Clear();
    }

    /// <summary>
    /// 終了通知
    /// </summary>
    /// <param name="serial"></param>
    void OnEndCallbackWaitTimerWatch(int serial, Action<int> action)
    {
        DebugTool.Assert(waitSerialList.Contains(serial), string.Format("管理していないシリアル値。serial:{0}", serial));
        waitSerialList.Remove(serial);

        // 終了を通知
        if (action != null)
        {
            action(serial);
        }
    }
}
