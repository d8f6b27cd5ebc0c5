/*
 * Plays the particle system on this object and its children as a single effect. Update counts play
 * time and ends the effect after emitDulation seconds (when that is above 0) or when the system
 * stops by itself, then raises onFinished. The component disables itself while stopped so that
 * Update does not run.
 */
using UnityEngine;
public class ParticlePlayer : MonoBehaviour
{
	public ParticlePlayer() {}

	private float timeStart;
	private bool pauseFlg;
	private DeltaTime deltaTime;
	private float playTime;
	void Awake()
	{
		DebugTool.Assert(this.particleSystem != null, "パーティクルシステムが見つからない");
		// The true argument includes inactive children. Turning off playOnAwake leaves every start
		// to Play.
		particleSystemChildren = GetComponentsInChildren<ParticleSystem>(true);
		foreach (var p in particleSystemChildren)
		{
			p.playOnAwake = false;
		}
		this.timeStart = 0f;
		this.nowPlaying = false;
		this.emitDulation = 0f;
		this.deltaTime = new DeltaTime();
		this.playTime = 0f;
	}
	void Start()
	{
		if(!this.nowPlaying)
		{
			Stop();
		}
	}
	void Update()
	{
		if(this.pauseFlg)
		{
			return;
		}
		this.playTime += this.deltaTime.UpdateDelta();
		// An emitDulation of 0 or less means the effect only ends when the particle system stops
		// on its own.
		if((this.emitDulation > 0 && this.playTime >= this.emitDulation)
		|| !this.particleSystem.isPlaying)
		{
			Stop();
			if(this.onFinished != null)
			{
				this.onFinished(this);
			}
		}
	}

	public event System.Action<ParticlePlayer>	onFinished;
	public float	emitDulation{get;set;}
	public float	emissionRate{
		set{
			System.Array.ForEach(this.particleSystemChildren, p =>{
				p.emissionRate = value;
			});
		}
	}
	public ParticleSystem[]	particleSystemChildren{get; private set;}

	public void Play()
	{
		DebugTool.Assert(!this.nowPlaying, "すでにスタートしている。" + Util.GetHierarchyPath(this.gameObject));
		this.enabled = true;
		this.pauseFlg = false;
		this.nowPlaying = true;
		this.timeStart = Time.realtimeSinceStartup;
		this.playTime = 0;
		this.deltaTime.Clear();
		// Particleの強制停止リセット
		this.particleSystem.Stop( true );
		this.particleSystem.Clear( true );
		this.particleSystem.Play( true );
	}
	public void Stop()
	{
		this.timeStart = Time.realtimeSinceStartup;
		this.enabled = false;
		this.pauseFlg = false;
		this.nowPlaying = false;
		this.particleSystem.Stop( true );
		this.particleSystem.Clear( true );
	}
	public bool	nowPlaying{get; private set;}
	public void Pause()
	{
		if(!nowPlaying)
		{
			return;
		}
		if(pauseFlg)
		{
			return;
		}
		pauseFlg = true;
		// Adds the time up to the pause, then clears the counter. Resume clears it again, so time
		// spent paused is never counted.
		playTime += this.deltaTime.UpdateDelta();
		deltaTime.Clear();
		particleSystem.Pause(true);
	}
	public void Resume()
	{
		if(!nowPlaying)
		{
			return;
		}
		if(!pauseFlg)
		{
			return;
		}
		pauseFlg = false;
		deltaTime.Clear();
		particleSystem.Play(true);
	}
}
