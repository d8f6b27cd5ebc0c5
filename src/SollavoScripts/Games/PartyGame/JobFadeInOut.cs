/*
 * Runs a screen fade as a job through one FadeInOutDrawer shared by all instances, created on a
 * new GameObject by the first constructor. The direction is chosen with SetFadeIn or SetFadeOut
 * before Start. Start begins the fade and listens for the drawer's end event, whose handler
 * unsubscribes, clears nowBusy and fires the end callback.
 */
using System;
using UnityEngine;

public class JobFadeInOut : JobBase
{
    static FadeInOutDrawer fadeInOutDrawer;
    FadeInOutDrawer.FadeType fadeType;

    public JobFadeInOut()
    {
        nowBusy = false;
        fadeType = FadeInOutDrawer.FadeType.FadeIn;

        if (fadeInOutDrawer == null)
        {
            GameObject obj = new GameObject();
            obj.name = "JobFadeInOut_FadeInOutDrawer";
            fadeInOutDrawer = obj.AddComponent<FadeInOutDrawer>();
        }
    }

    public void SetFadeIn()
    {
        fadeType = FadeInOutDrawer.FadeType.FadeIn;
    }

    public void SetFadeOut()
    {
        fadeType = FadeInOutDrawer.FadeType.FadeOut;
    }

    public bool nowBusy { get; private set; }

    public override void Start()
    {
        DebugTool.Assert(nowBusy == false, "すでに動作中");

        if (fadeType == FadeInOutDrawer.FadeType.FadeIn)
        {
            fadeInOutDrawer.SetFadeIn();
        }
        else
        {
            fadeInOutDrawer.SetFadeOut();
        }
        fadeInOutDrawer.onEndFade += new Action(OnEnd);

        nowBusy = true;
    }

    public override void Skip()
    {
        if (nowBusy == false)
        {
            DebugTool.LogWarning("動作してないときにSkipした");
            return;
        }

        // Unsubscribing before the drawer's Skip keeps OnEnd from running for this job; the end
        // callback is left to SkipAndEnd.
        fadeInOutDrawer.onEndFade -= new Action(OnEnd);
        fadeInOutDrawer.Skip();
        nowBusy = false;
    }

    void OnEnd()
    {
        fadeInOutDrawer.onEndFade -= new Action(OnEnd);

        nowBusy = false;

        InvokeEndCallback();
    }

    public static void ForceClear()
    {
        if (fadeInOutDrawer != null)
        {
            UnityEngine.Object.Destroy(fadeInOutDrawer.gameObject);
            // The field is cleared at once, so the next constructor creates a new drawer.
            fadeInOutDrawer = null;
        }
    }
}
