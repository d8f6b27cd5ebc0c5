// Stand-in for NGUI's UITexture: a widget that shows a whole texture through a material.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Material mMat;
	[SerializeField] Shader mShader;
	[SerializeField] Texture mTexture;

	public Material material
	{
		get
		{
			if (mMat == null)
			{
				mMat = new Material(mShader);
				mMat.mainTexture = mTexture;
			}
			return mMat;
		}
		set { mMat = value; }
	}

	public Shader shader
	{
		get { return mMat != null ? mMat.shader : mShader; }
		set
		{
			mShader = value;
			if (mMat != null)
			{
				mMat.shader = value;
			}
		}
	}

	public Texture mainTexture
	{
		get { return mMat != null ? mMat.mainTexture : mTexture; }
		set
		{
			mTexture = value;
			if (mMat != null)
			{
				mMat.mainTexture = value;
			}
			MarkAsChanged();
		}
	}

	public override void MakePixelPerfect()
	{
		Texture t = mainTexture;
		if (t != null && t.width > 0 && t.height > 0)
		{
			// Scale is the whole texture's size, where NGUI's UITexture multiplies it by its
			// uvRect, which this stub lacks.
			transform.localScale = new Vector3(t.width, t.height, 1f);
		}
		base.MakePixelPerfect();
	}

	public override string ToString()
	{
		Texture t = mainTexture;
		return "UITexture " + (t != null ? t.name : "");
	}
}
