/*
 * Wraps an AnimationPlayer as a job: Start sets the player's clip pattern and direction,
 * subscribes to onFinished and plays. The finish event clears the job's fields and fires the end
 * callback. The player and pattern are dropped after each run, so they must be set again before
 * the next Start.
 */
using UnityEngine;
using System;

public class JobAnim : JobBase
{
    public enum Pattern
    {
        Reverse = -1,
        Forward = 1
    }

    public JobAnim()
    {
        clipNamePattern = string.Empty;
        animationPlayer = null;
        pattern = Pattern.Forward;
    }

    /// <summary>終了コールバックはJobBaseで設定する</summary>

    public AnimationPlayer animationPlayer { get; set; }
    public string clipNamePattern { get; set; }
    public Pattern pattern { get; set; }

    public override void Start()
    {
        DebugTool.Assert(animationPlayer != null);
        DebugTool.Assert(nowBusy == false, "すでに動作中");
        // This subscription pairs with the unsubscribe in EndAnimation; delegate removal matches
        // on target and method, so a new delegate instance there removes this one.
        animationPlayer.onFinished += new Action<AnimationPlayer>(OnFinishedFromAnimationPlayer); ;
        animationPlayer.clipNamePattern = clipNamePattern;
        animationPlayer.playDirection = ToAnimationPlayerDirection(pattern);
        animationPlayer.Play();

        nowBusy = true;
    }

    public override void Skip()
    {
        // The player's Skip does not raise onFinished, so the job's cleanup is called directly;
        // firing the end callback is left to SkipAndEnd.
        animationPlayer.Skip();
        EndAnimation();
    }

    public bool nowBusy { get; private set; }

    void OnFinishedFromAnimationPlayer(AnimationPlayer player)
    {
        EndAnimation();
        InvokeEndCallback();
    }

    void EndAnimation()
    {
        animationPlayer.onFinished -= new Action<AnimationPlayer>(OnFinishedFromAnimationPlayer); ;
        animationPlayer = null;
        clipNamePattern = string.Empty;
        animationPlayer = null;
        pattern = Pattern.Forward;

        nowBusy = false;
    }

    AnimationPlayer.Direction ToAnimationPlayerDirection(JobAnim.Pattern dir)
    {
        switch (pattern)
        {
            case Pattern.Forward:
                return AnimationPlayer.Direction.Forward;
            case Pattern.Reverse:
                return AnimationPlayer.Direction.Reverse;
            default:
                DebugTool.LogError(string.Empty);
                return AnimationPlayer.Direction.Forward;
        }
    }
}
