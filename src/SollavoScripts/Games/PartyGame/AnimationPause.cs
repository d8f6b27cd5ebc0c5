/*
 * Pauses and resumes a collected set of AnimationPlayer components as one group.
 * AddTargetObjectRecursive gathers players under a root, Pause adds one pause to each and Resume
 * removes it. nowWork records whether this group holds its pause, so Clear can release it before
 * dropping the list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ミニゲーム中にアニメーションを止めるとき。
/// 場合によっては時間を止めるより処理を抜ける方が
/// ループしてもう一度処理しないといけなくなる場合に使う。
/// 例えば時間を止めると時間差で動くのでそれをやりたい場合、
/// 時間を止めると時間自体が止まるので時間差が起こらないことがある。
/// </summary>
public class AnimationPause
{
    List<AnimationPlayer> lwfObjects;
    public bool nowWork{ get; private set; }

    public AnimationPause()
    {
        lwfObjects = new List<AnimationPlayer>();
        nowWork = false;
    }

    /// <summary>
    /// 再帰的に子オブジェクトを探す。見つけてリストに追加する。目的のコンポーネントの制御。
    /// </summary>
    public void AddTargetObjectRecursive(GameObject root, System.Predicate<AnimationPlayer> targettest)
    {
        AnimationPlayer[] childlwfobj = root.GetComponentsInChildren<AnimationPlayer>();
        foreach (AnimationPlayer p in childlwfobj)
        {
            // A null predicate accepts every player found; a player already in the list is not
            // added twice.
            if (targettest == null || targettest(p))
            {
                if (lwfObjects.IndexOf(p) >= 0) { continue; }

                lwfObjects.Add(p);
            }
        }
    }

    public void RemoveTargetObject(AnimationPlayer obj)
    {
        if (obj == null) { return; }
        // Removing a player does not resume it, so a player removed while the group is paused
        // keeps this group's pause.
        int remove = lwfObjects.IndexOf(obj);
        if (remove >= 0) {
            lwfObjects.RemoveAt(remove);
        }else {
            DebugTool.LogWarning(string.Format("LWFObjectを削除できなかった hierarchy:{0}", Util.GetHierarchyPath(obj.gameObject)));
        }
    }

    /// <summary>
    /// Resumeしてのアニメーション追加とそのあとの.Pause()は、想定してません。
    /// </summary>
    public void Clear()
    {
        if (nowWork)
        {
            Resume();
        }

        lwfObjects.Clear();
    }

    public void Pause()
    {
        DebugTool.Assert(!nowWork, "すでに動作中");
        
        nowWork = true;

        // Each player counts its pauses, so this group's pause stacks with pauses from elsewhere,
        // and lifting it does not resume a player that another caller still holds paused.
        foreach (AnimationPlayer lwf in lwfObjects)
        {
            // Players destroyed since they were collected compare equal to null and are skipped.
            if (lwf != null) {
                lwf.Pause();
            }
        }
    }

    public void Resume()
    {
        // Resume without a matching Pause does nothing, so it cannot remove pauses that other
        // callers added.
        if (nowWork == false) { return; }

        foreach (AnimationPlayer lwf in lwfObjects)
        {
            if (lwf != null) {
                lwf.Resume();
            }
        }
        nowWork = false;
    }
}
