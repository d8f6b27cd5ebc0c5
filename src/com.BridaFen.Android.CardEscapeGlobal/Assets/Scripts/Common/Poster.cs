/*
 * Shows one poster: a UITexture on the child "Sprite" and a UILabel on the child "Label", both
 * found by Init, which must run before SetUp. SetUp activates the poster, sets the text and loads
 * the image. A Texture already in PosterData is used as is; otherwise the image is downloaded from
 * the image URL built from "/Poster/", the filename and ".png". An empty Filename clears the
 * texture.
 */
using UnityEngine;
using System.Collections;

namespace Sollavo.Game.Common
{
	public class Poster : MonoBehaviour
	{
		#region Variable (Inspector)
		public Vector3 PosterScale = new Vector3(300,320,1);
		#endregion

		#region Private Variable
		private UITexture _UITexture;
		private GameObject _RootObj;
		private UILabel _Label;
		#endregion

		#region Public method
		public void Init()
		{
			_RootObj = this.gameObject;
			GameObject go = Util.Find(_RootObj, "Sprite", true);
			_UITexture = Util.AddComponentIfNotExist<UITexture>(go);
			go = Util.Find(_RootObj, "Label", true);
			_Label = Util.AddComponentIfNotExist<UILabel>(go);
		}
		
		public IEnumerator SetUp(PosterData poster, MonoBehaviour executer)
		{
			SwipeContents sc = this.gameObject.GetComponent<SwipeContents>();
			if (sc == null)
			{
				this.gameObject.AddComponent<SwipeContents>();
			}
			
			SetActive(true);
			// The C# literal is two backslashes followed by n, and each such sequence becomes a
			// real line break.
			_Label.text = poster.Text.Replace("\\\\n", "\n");
			if (poster.Filename == string.Empty)
			{
				_UITexture.mainTexture = null;
			}
			else
			{
				yield return executer.StartCoroutine(Load(poster));
			}
		}
		#endregion

		#region Unity 3D method
		private IEnumerator Load(PosterData poster)
		{
			Texture2D texture = poster.Texture;
			if (texture == null)
			{
				WWW www = NGUITools.OpenURL(WebFunc.GetImageUrl("/Poster/" + poster.Filename + ".png"));
				// Polls once per frame until the download finishes.
				while (!www.isDone)
				{
					yield return 0;
				}
				// On error the texture becomes null, which clears the image.
				if (www.error != null)
				{
					DebugTool.Log(string.Format("[Image Box] fail image load url:_{0}",WebFunc.GetImageUrl("/Poster/" + poster.Filename + ".png")));
					texture = null;
				}
				else
				{
					Texture2D loaded = www.texture;
					// Keeps a copy of the downloaded texture and destroys the original.
					texture = Texture2D.Instantiate(loaded) as Texture2D;
					Destroy(loaded);
				}
				www.Dispose();
			}
			_UITexture.mainTexture = texture;
			// The scale is applied even when the load failed.
			_UITexture.gameObject.transform.localScale = PosterScale;
		}
		#endregion

		#region Public method
		public void SetActive(bool flag)
		{
			this.gameObject.SetActive(flag);
		}
		#endregion
	}
	
	public class PosterData
	{
		public string Filename;
		public string Text;
		public Texture2D Texture;
		
		public PosterData()
		{
			Filename = string.Empty;
			Text = string.Empty;
			Texture = null;
		}
		
		/// <summary>
		/// Texture keeps its default null, so Load downloads the image.
		/// </summary>
		public PosterData(Sollavo.Lib.Web.Api.Info.PosterData data)
		{
			this.Filename = data.path;
			this.Text = data.text;
		}
	}
}
