/*
 * Runs one-shot timers measured in real time since startup, each identified by the serial that
 * StartTimer returns. OnUpdate and OnSceneEnd are registered with UpdateEventComponent only while
 * at least one timer is pending, and removed when the last one stops. Each frame, OnUpdate
 * collects expired serials, removes each timer, then calls its callback with the serial. A scene
 * end drops all pending timers without calling their callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WaitTimerSecondUpdateCheck{
    /// <summary>
    /// Pending timers keyed by serial; ClearTimer replaces this with a new empty dictionary.
    /// </summary>
    private Dictionary<int, WaitEntry> waitDictionary;
    /// <summary>
    /// Scratch list of expired serials, reused so OnUpdate never removes from waitDictionary while
    /// enumerating it.
    /// </summary>
    private List<int> stopList;

    class WaitEntry{
        public float startTime;
        public float endTime;
        public Action<int> endCallback;

    }

    //次に発行するシリアル値
    private static int nextSerial = 0;

    public WaitTimerSecondUpdateCheck(){
        stopList = new List<int>();

        ClearTimer();
    }

    public int StartTimer(float seconds, Action<int> endcallback){

        WaitEntry info = new WaitEntry();
        info.startTime = Time.realtimeSinceStartup;
        // For example, a 2.5 second timer started at realtime 10.0 ends at 12.5; realtime keeps
        // running even when timeScale is 0.
        info.endTime = info.startTime + seconds;
        info.endCallback = endcallback;

        // nextSerial is static, so serials are unique across all instances, not per timer object.
        int ret = nextSerial;
        waitDictionary[nextSerial] = info;
        nextSerial++;

        // Count is 1 only for the first pending timer, so the handlers are added once.
        if(waitDictionary.Count == 1){
            UpdateEventComponent.AddUpdate(OnUpdate);
            UpdateEventComponent.AddSceneEnd(OnSceneEnd);
        }

        return ret;
    }

    public void StopTimer(int serial){


        if(! waitDictionary.ContainsKey(serial)){
            DebugTool.Log(string.Format("{0}に対応するシリアル値は無い", serial));
            return;
        }
        waitDictionary.Remove(serial);


        if(waitDictionary.Count == 0){
            UpdateEventComponent.RemoveUpdate(OnUpdate);
            UpdateEventComponent.RemoveSceneEnd(OnSceneEnd);
        }
    }

    public void ClearTimer(){
        waitDictionary = new Dictionary<int, WaitEntry>();

        // Removal runs even when nothing was registered, as when called from the constructor.
        UpdateEventComponent.RemoveUpdate(OnUpdate);
        UpdateEventComponent.RemoveSceneEnd(OnSceneEnd);
    }

    void OnUpdate(){
        float currentTime = Time.realtimeSinceStartup;
        foreach (KeyValuePair<int, WaitEntry> pair in waitDictionary){
            if(pair.Value.endTime <= currentTime){
                stopList.Add(pair.Key);
            }
        }

        if(stopList.Count > 0){
            foreach (int serial in stopList){
                // A callback may stop other expired timers, so each serial is rechecked before
                // use.
                if(waitDictionary.ContainsKey(serial)){
                    WaitEntry info = waitDictionary[serial];
                    // The timer is removed before its callback runs, so a callback that starts a
                    // new timer finds the count at zero and registers the handlers again.
                    StopTimer(serial);
                    if(info.endCallback != null){
                        info.endCallback(serial);
                    }
                }
            }

            stopList.Clear();
        }
    }

    void OnSceneEnd(){
        DebugTool.Log("");
        // Drops every pending timer without calling its callback.
        ClearTimer();
    }

}
