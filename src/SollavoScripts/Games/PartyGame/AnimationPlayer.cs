/*
 * Plays one legacy Animation clip by moving its time by hand each frame instead of letting the
 * Animation component run, so the step comes from an injectable IDeltaTime and can be reversed or
 * paused. Play picks the clip, sets its start time and speed sign, and enables Update. Update
 * steps every playing state and samples the pose. Once no state is still inside its range,
 * playback ends, which either restarts the clip when looping or raises onFinished. Pause and
 * Resume nest through a counter, and Stop and Skip end playback without raising onFinished.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using System;

public class AnimationPlayer : MonoBehaviour
{
    public enum Direction
    {
        Reverse = -1,
        Forward = 1
    }

    public event Action<AnimationPlayer> onFinished;
    string playClipName;
    string mClipName;
    string mClipNamePattern;
    /// <summary>
    /// Number of outstanding Pause calls; Update freezes time while it is above zero, so two Pause
    /// calls need two Resume calls.
    /// </summary>
    int pauseCount;

    void Awake()
    {
        nowPlaying = false;
        // The component starts disabled so Update does not run until PlayInternal enables it.
        enabled = false;
        playLoop = false;

        // A deltaTime assigned before Awake is kept; only a missing one gets a default DeltaTime.
        if (deltaTime == null) {
            deltaTime = new DeltaTime();
        }

        playDirection = Direction.Forward;

        DebugTool.Assert(animation != null, string.Format("animationがみつからない hierarchy:{0}", Util.GetHierarchyPath(gameObject)));
        if (animation.playAutomatically) {
            animation.playAutomatically = false;
        }
        // The Animation component is turned off so it never advances clips itself; time moves only
        // in Update and is shown through Sample.
        animation.enabled = false;

        playClipName = string.Empty;
        clipName = string.Empty;
        clipNamePattern = string.Empty;
    }

    void Update()
    {
        if (nowPlaying == false)
        {
            return;
        }

        float deltaTime = this.deltaTime.UpdateDelta();
        // A zero step returns at once, without sampling or checking for the end.
        if (deltaTime == 0) {
            return;
        }
        
        // While paused the step is zeroed rather than returning, so the pose is still sampled and
        // the end test still runs; a state inside its range stays playing.
        if (pauseCount > 0) {
            deltaTime = 0;
        }

        //再生の終了判定
        bool playFlg = false;

        foreach (AnimationState l in animation)
        {
            if (animation.IsPlaying(l.name) == false) {
                continue;
            }

            // Speed carries the direction, so reverse playback with negative speed makes time go
            // down. Example: speed 1, step 0.1 and time 1.95 on a clip of length 2.0 give 2.05,
            // which is clamped to 2.0 and leaves playFlg false.
            float time = l.speed * deltaTime;
            l.time += time;

            // Time is clamped at the limit the step points toward; playFlg stays false only when
            // every playing state has reached its limit, and then playback ends.
            if (time < 0) {
                if (l.time > 0) {
                    playFlg = true;
                } else {
                    l.time = 0.0f;
                }
            } else {
                if (l.time < l.length) {
                    playFlg = true;
                } else {
                    l.time = l.length;
                }
            }
        }

        animation.Sample();

        if (!playFlg) {
            PlayEndInternal();
        }
    }
    /// <summary>再生方向</summary>
    public Direction playDirection { get; set; }

    /// <summary>再生終了時にループさせる</summary>
    public bool playLoop { get; set; }

    /// <summary>クリップ名を直接指定する</summary>
    public string clipName {
        get
        {
            return mClipName;
        }
        set
        {
            // Setting either way of choosing the clip clears the other, so at most one of clipName
            // and clipNamePattern is non-empty.
            mClipNamePattern = string.Empty;
            mClipName = value;
        }
    }

    /// <summary>クリップの正規表現パターン（Playボタンを押したときの最初に見つかったクリップ名を使用する）</summary>
    public string clipNamePattern {
        get {
            return mClipNamePattern;
        }
        set {
            mClipName = string.Empty;
            mClipNamePattern = value;
        }
    }

    public void Pause()
    {
        pauseCount++;
    }

    public void Resume()
    {
        // Extra Resume calls are ignored, so the count never drops below zero.
        if (pauseCount <= 0) { return; }
        pauseCount--;
    }

    public IDeltaTime deltaTime {
        get;
        set;
    }

    public void Play()
    {
        // A second Play while playing is refused; looping still works because PlayEndInternal
        // clears nowPlaying before calling Play.
        if (nowPlaying) {
            DebugTool.LogWarning(string.Format("すでに再生中です hierarchy:{0}", Util.GetHierarchyPath(gameObject)));
            return;
        }
        // Play refuses on an inactive object because that object would get no Update calls, so
        // nothing starts.
        if (!gameObject.activeInHierarchy) {
            DebugTool.LogWarning(string.Format("{0}はactiveでないため再生できません。\n", Util.GetHierarchyPath(gameObject)));
            return;
        }
        
        PlayInternal();
    }

    public void Stop()
    {
        if (nowPlaying == false)
        {
            return;
        }

        // Stop leaves the clip at its current pose and does not raise onFinished.
        nowPlaying = false;
        enabled = false;	//Update停止
    }

    public void Skip()
    {
        if (nowPlaying == false)
        {
            return;
        }

        // Each playing state jumps to the end for its direction and that pose is sampled before
        // stopping. onFinished is not raised, so callers such as JobAnim run their own finish
        // handling.
        foreach (AnimationState l in animation)
        {
            if (animation.IsPlaying(l.name) == false)
            {
                continue;
            }

            if (playDirection == Direction.Forward) {
                l.time = l.length;
            } else if (playDirection == Direction.Reverse) {
                l.time = 0;
            } else {
                DebugTool.LogError(string.Empty);
            }
        }
        animation.Sample();

        nowPlaying = false;
        enabled = false;	//Update停止
    }

    public bool nowPlaying { get; private set; }

    void PlayInternal()
    {
        deltaTime.Clear();

        playClipName = string.Empty;

        // Clip choice order: an explicit clipName, else the first state whose name matches
        // clipNamePattern with both lowered, else the first state in the Animation. Example: the
        // pattern Open matches a state named door_OPEN.
        if (!string.IsNullOrEmpty(clipName)) {
            playClipName = clipName;
        } else if (!string.IsNullOrEmpty(clipNamePattern)) {
            Regex r = new Regex(clipNamePattern.ToLower());
            foreach (AnimationState l in animation)
            {
                if (r.IsMatch(l.name.ToLower()))
                {
                    playClipName = l.name;
                    break;
                }
            }
            DebugTool.Assert(playClipName != string.Empty, string.Format("再生クリップを決定できない。clipPattern:{0} path:{1}", clipNamePattern, Util.GetHierarchyPath(gameObject)));
        } else {
            foreach (AnimationState l in animation)
            {
                playClipName = l.name;
                break;
            }
            DebugTool.Assert(playClipName != string.Empty, string.Format("クリップが無い。animationPlayer:{0}", Util.GetHierarchyPath(gameObject)));
        }

        animation.Play(playClipName);

        // Only the chosen state is set up: forward starts at time 0 with positive speed, reverse
        // starts at its length with negative speed. Taking the absolute value first keeps an
        // already negative speed from flipping the wrong way.
        foreach (AnimationState l in animation)
        {
            if (l.name == playClipName) {
                if (playDirection == Direction.Forward) {
                    l.speed = Mathf.Abs(l.speed);
                    l.time = 0.0f;
                } else if (playDirection == Direction.Reverse) {
                    l.speed = -Mathf.Abs(l.speed);
                    l.time = l.length;
                } else {
                    DebugTool.LogError("クリップを開始できません");
                }
            }
        }

        // Sampling here shows the first frame at once, before the first Update step.
        animation.Sample();

        nowPlaying = true;
        enabled = true;
    }


    void PlayEndInternal()
    {
        // Flags are cleared before Play so its already-playing guard lets a loop restart;
        // onFinished is raised only when not looping.
        nowPlaying = false;
        enabled = false;

        if (playLoop) {
            Play();
        } else {
            if (onFinished != null) {
                onFinished(this);
            }
        }
    }

    /// <summary>
    /// Returns false for an empty array.
    /// </summary>
    public static bool AnyNowPlaying(AnimationPlayer[] players)
    {
        foreach (AnimationPlayer player in players) {
            if (player.nowPlaying) { return true; }
        }
        return false;
    }
}
