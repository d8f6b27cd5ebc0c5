/*
 * Wraps an LWF Movie as a job. The first Start builds the movie through movieMakeFunc, registers
 * fscommandHandler and raises onAttached. Later Starts replay the same movie from frame 1. When
 * OnEndMovieClip runs, the movie is hidden and ends one frame later in OnEndWait. OnEndWait can
 * restore battle textures, fires the end callback, and then either destroys the movie or rewinds
 * and hides it, depending on destroyOnEnd.
 */
using UnityEngine;
using System;
using LWF;

public class JobShowMovieClip : JobBase
{
	WaitTimerFrame	waitFrame;
	public JobShowMovieClip()
	{
		waitFrame = new WaitTimerFrame();
		destroyOnEnd = true;
		restoreOnEnd = false;
		nowBusy = false;
	}

	public System.Func<Movie>	movieMakeFunc{get;set;}
	public event System.Action	onAttached;
	public Movie				attachedMC{get; private set;}
	public LWFObject	getLWFObject()
	{
		if(attachedMC == null)
		{
			DebugTool.LogWarning("mcはアタッチされていません");
			return null;
		}
		return attachedMC.lwf.lwfObject;
	}
	public System.Action<string, Movie, Button>	fscommandHandler{get;set;}
	public bool	destroyOnEnd{get;set;}
	public bool	restoreOnEnd{get;set;}
	public bool nowBusy{get; private set;}

	/// <summary>
	/// Builds the movie ahead of time, then stops and hides it so it does not play.
	/// </summary>
	public void Prepare()
	{
		Start();
		Stop();
		SetVisible(false);
	}

	public void GotoAndPlay(int frame)
	{
		if(attachedMC == null)
		{
			DebugTool.LogWarning("attachedMC is null. Frame:" + frame + " に移動できません");
			return;
		}
		attachedMC.GotoAndPlay(frame);
	}
	public void GotoAndStop(int frame)
	{
		if(attachedMC == null)
		{
			DebugTool.LogWarning("attachedMC is null. Frame:" + frame + " に移動できません");
			return;
		}
		attachedMC.GotoAndStop(frame);
	}
	public void GotoAndPlayLoopEnd()
	{
		if(attachedMC == null)
		{
			DebugTool.LogWarning("attachedMC is null. ループ終了状態に遷移できません");
			return;
		}
		attachedMC.GotoAndPlay("loop_end");
	}
	public void GotoAndPlayLoopStart()
	{
		if(attachedMC == null)
		{
			DebugTool.LogWarning("attachedMC is null. ループ終了状態に遷移できません");
			return;
		}
		attachedMC.GotoAndPlay("loop_start");
	}
	public void GotoAndStopLoopStart()
	{
		if(attachedMC == null)
		{
			DebugTool.LogWarning("mcはアタッチされていません");
			return;
		}
		attachedMC.GotoAndStop("loop_start");
	}
	public void Stop()
	{
		if(attachedMC == null)
		{
			DebugTool.LogWarning("mcはアタッチされていません");
			return;
		}
		attachedMC.Stop();
	}

	public void SetVisible(bool visible)
	{
		if(attachedMC == null)
		{
			DebugTool.LogWarning("mcはアタッチされていません");
			return;
		}
		attachedMC.SetVisible(visible);
	}

	public void SetReverse(bool isReverse)
	{
		if(attachedMC == null)
		{
			DebugTool.LogWarning("mcはアタッチされていません");
			return;
		}
		// A negative x scale mirrors the movie horizontally.
		attachedMC.Scale(isReverse ? -1f : 1f, 1f);
	}

	//全てのバトルテクスチャを現在のユニットの物に復元する
	public void RestoreBattleTexture()
	{
		getLWFObject().RestoreBattleTexture();
	}
	public void ChangeBattleTexture(JobShowMovieClip srcMC)
	{
		getLWFObject().ChangeBattleTexture(srcMC.getLWFObject());
	}
	/// <summary>
	/// The fscommandHandler is added only when a movie is built, so a handler set after the first
	/// Start is not registered on that movie.
	/// </summary>
	public override void Start()
	{
		this.nowBusy = true;
		if(attachedMC != null)
		{
			Restart();
		}
		else
		{
			DebugTool.Assert(movieMakeFunc != null, "movieMakeFuncが未設定.");
			attachedMC = movieMakeFunc();
			DebugTool.Assert(attachedMC != null, "MCを作成できない。.");
			if(fscommandHandler != null)
			{
				attachedMC.lwf.AddFSCommandHandler(fscommandHandler);
			}
			if(onAttached != null)
			{
				onAttached();
			}
		}
	}
	public void Restart()
	{
		this.nowBusy = true;
		GotoAndPlay(1);
		SetVisible(true);
	}
	/// <summary>
	/// With destroyOnEnd, the component is destroyed and both the movie and the handler are
	/// dropped, so the next Start builds a new movie through movieMakeFunc. Otherwise the movie
	/// stays hidden at frame 1 and is reused.
	/// </summary>
	public override void Skip()
	{
		DebugTool.Assert(attachedMC != null);
		waitFrame.Clear();
		if(destroyOnEnd)
		{
			attachedMC.SetVisible(false);
			attachedMC.DetachFromParent();
			if(attachedMC.lwf.lwfObject != null)
			{
				UnityEngine.Object.DestroyImmediate(attachedMC.lwf.lwfObject);
			}
			else
			{
				DebugTool.LogWarning("MCのコンポーネントはすでに削除されている");
			}
			attachedMC = null;
			fscommandHandler = null;
		}
		else
		{
			GotoAndStop(1);
			attachedMC.SetVisible(false);
		}
	}
	void OnEndMovieClip(Movie movie)
	{
		DebugTool.Assert(movie == this.attachedMC);
		attachedMC.SetVisible(false);
		waitFrame.Start(1, OnEndWait);
	}
	void OnEndWait(int serial)
	{
		if(restoreOnEnd)
		{
			RestoreBattleTexture();
		}
		InvokeEndCallback();
		// The end callback runs before the movie is destroyed, so listeners can still reach
		// attachedMC. The fields are cleared before the object is destroyed.
		if(destroyOnEnd)
		{
			Movie temp = this.attachedMC;
			this.attachedMC = null;
			this.fscommandHandler = null;
			temp.DetachFromParent();
			UnityEngine.Object.DestroyImmediate(temp.lwf.lwfObject);
		}
		else
		{
			GotoAndStop(1);
			attachedMC.SetVisible(false);
		}
		nowBusy = false;
	}
}
