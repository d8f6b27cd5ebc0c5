// Stand-in for the LWF Unity renderer's LWFObject component: it owns an LWF and steps it each frame by the
// game time, at its own speed, unless paused. The battle texture swap only records whose textures are shown.
using UnityEngine;

public class LWFObject : MonoBehaviour
{
	public LWF.LWF lwf;
	public LWFObject battleTextureSource;
	float updateSpeed = 1f;
	bool paused;

	public LWF.LWF Load(string path, int totalFrames = 1)
	{
		lwf = new LWF.LWF(LWF.UnityRenderer.ResourceCache.SharedInstance().LoadLWFData(path, totalFrames), this);
		return lwf;
	}

	public void SetUpdateSpeed(float speed)
	{
		updateSpeed = speed;
	}

	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}

	public void ChangeBattleTexture(LWFObject source)
	{
		battleTextureSource = source;
	}

	public void RestoreBattleTexture()
	{
		battleTextureSource = null;
	}

	void Update()
	{
		if (lwf != null && !paused)
		{
			lwf.Exec(Time.deltaTime * updateSpeed);
		}
	}

	public override string ToString()
	{
		if (lwf == null)
		{
			return "LWF (none)";
		}
		LWF.Movie root = lwf.rootMovie;
		return string.Format("LWF {0} {1}/{2}{3}{4}", lwf.name, root.currentFrame, root.totalFrames, root.playing ? " playing" : "", root.visible ? "" : " hidden");
	}
}
