/*
 * Runs a looping poster carousel. Posters sit on a UIGrid under GridRoot/Offset, paged by a
 * ScrollPage, and a row of indicator buttons under Offset_Btn shows the current page by color.
 * Init lazily loads the prefabs, finds or adds the grid, pager and swipe components, and pools
 * existing poster children. LoadPoster then fills, adds or hides pooled posters, resets the pager
 * to page 0 and rebuilds the buttons. Update advances a page every scrollTime seconds unless the
 * swipe is touched, and each accepted move copies the pager position to _Index, recolors the
 * buttons and restarts the timer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Sollavo.Lib.Web.Api.Info;

namespace Sollavo.Game.Common
{
	public class ImageBox : MonoBehaviour
	{
		#region Variable (Inspector)
		public Color BtnDefColor;
		public Color BtnSelColor;
		/// <summary>
		/// 自動スクロール感覚
		/// </summary>
		public float scrollTime = 4.5f;
		#endregion

		#region Variable (Private)
		private List<Poster> _Pool;
		private List<UISprite> _BtnPool;
		private GameObject _Prefab;
		private GameObject _PrefabBtn;
		private UIGrid _UIGrid;
		private ScrollPage _ScrollPage;
		private Swipe _Swipe;
		private UIGrid _BtnGrid;
		private int _Index;
		private int _MaxIndex;
		
		/// <summary>
		/// Seconds since the last touch or accepted page change.
		/// </summary>
		private float timeCount = 0;
		#endregion

		#region MonoBehaviour event
		void Update()
		{
			if (_ScrollPage.swipe.isTouch)
			{
				timeCount = 0;
			}
			else
			{
				timeCount += Time.deltaTime;
				if (timeCount >= scrollTime)
				{
					// The timer resets only when the pager accepts the move; otherwise it tries
					// again on each frame.
					if (_ScrollPage.SetNextPosNoSE())
					{
						_Index = _ScrollPage.GetPos();
						SetBtnColor();
						timeCount = 0;
					}
				}
			}
		}
		#endregion

		#region Public method
		/// <summary>
		/// Init
		/// </summary>
		public void Init()
		{
			if (_Prefab == null)
			{
				// Both prefabs are loaded together under a single check on _Prefab.
				_Prefab = Util.ResourceLoad<GameObject>("Prefab/Common/Poster");
				_PrefabBtn = Util.ResourceLoad<GameObject>("Prefab/Common/PosterBtn");
			}
			if (_UIGrid == null)
			{
				Transform ofs = gameObject.transform.Find("GridRoot/Offset");
				DebugTool.Assert(ofs != null);
				_UIGrid = ofs.gameObject.GetComponent<UIGrid>();
				if (_UIGrid == null) {
					_UIGrid = ofs.gameObject.AddComponent<UIGrid>();
				}
				_ScrollPage = ofs.gameObject.GetComponent<ScrollPage>();
				if (_ScrollPage == null) {
					_ScrollPage = ofs.gameObject.AddComponent<ScrollPage>();
				}
				_ScrollPage.SetSwipeAction(OnMoveLeft, OnMoveRight);
				_ScrollPage.isLoop = true;
				
				_Swipe = ofs.gameObject.GetComponent<Swipe>();
				if (_Swipe == null) {
					_Swipe = ofs.gameObject.AddComponent<Swipe>();
				}
				
				ofs = gameObject.transform.Find("Offset_Btn");
				_BtnGrid = ofs.gameObject.GetComponent<UIGrid>();
				if (_BtnGrid == null) {
					_BtnGrid = ofs.gameObject.AddComponent<UIGrid>();
				}
			}
			
			// Pooling
			if (_Pool == null)
			{
				_Pool = new List<Poster>();
				// Numbering starts at 1 to name children "poster_01" and so on.
				int c = 1;
				foreach (Transform child in _UIGrid.gameObject.transform)
				{
					_Pool.Add( SetPoster(child.gameObject, c) );
					c++;
				}
				_BtnPool = new List<UISprite>();
				foreach (Transform child in _BtnGrid.gameObject.transform)
				{
					// Buttons already under the button grid are destroyed; InitBtn creates one per
					// poster.
					GameObject.Destroy(child.gameObject);
				}
			}
		}
		
		/// <summary>
		/// 受信したポスター情報を変換してポスターを表示する。
		/// </summary>
		public IEnumerator LoadPoster(List<Sollavo.Lib.Web.Api.Info.PosterData> posters, MonoBehaviour executer)
		{
			// Maps path to Filename and text to Text, leaving Texture null so each Poster
			// downloads its image.
			List<PosterData> list = new List<PosterData>();
			foreach (Sollavo.Lib.Web.Api.Info.PosterData data in posters)
			{
				PosterData poster = new PosterData();
				poster.Filename = data.path;
				poster.Text = data.text;
				list.Add(poster);
			}
			yield return executer.StartCoroutine(LoadPoster(list, executer));
		}
		
		/// <summary>
		/// 外部から情報をロードしてポスターを表示する。
		/// </summary>
		public IEnumerator LoadPoster(List<PosterData> posters, MonoBehaviour executer)
		{
			// An empty list leaves the carousel as it is, and Init does not run.
			if(posters.Count == 0) {
			    // 何も登録されていない場合
                yield break;
			}
			
			// Iterates a private copy, so changes the caller makes to its list during the yields
			// below do not affect this load.
			List<PosterData> reCalc	= new List<PosterData>();
			foreach( PosterData p in posters ) {
				reCalc.Add( p );
			}
			posters	= reCalc;
			
			Init();
			
			// uigridにposter表示オブジェクトが足りない場合はオブジェクトを足す。
			int c = 0;
			if ( posters.Count > _Pool.Count)
			{
				c = 0;
				while(c < posters.Count)
				{
					// AddPoster gets c + 1 to keep names 1-based: with 3 pooled and 5 posters it
					// adds poster_04 at c = 3 and poster_05 at c = 4.
					if ( c > _Pool.Count - 1) AddPoster(c + 1);
					yield return executer.StartCoroutine(_Pool[c].SetUp(posters[c], executer));
					c++;
				}
			}
			else
			{
				c = 0;
				// Pooled posters beyond the list are hidden; with 4 pooled and 2 posters, indexes
				// 2 and 3 are deactivated.
				while(c < _Pool.Count)
				{
					if (c < posters.Count)
						yield return executer.StartCoroutine(_Pool[c].SetUp(posters[c], executer));
					else
						_Pool[c].SetActive(false);
					c++;
				}
			}
			// UIGrid再計算
			yield return 0;
			// The grid is repositioned one frame after setup, once added and activated children
			// are in place.
			_UIGrid.Reposition();
			
			_Index = 0;
			_MaxIndex = posters.Count;
			
			_ScrollPage.SetBannerNum(posters.Count);
			_ScrollPage.SetPosSuddenly(_Index);
			
			yield return executer.StartCoroutine(InitBtn(posters));
		}
		#endregion

		#region Private method
		private IEnumerator InitBtn(List<PosterData> posters)
		{
			foreach (UISprite btn in _BtnPool)
			{
				// The pool holds each button's child sprite, so its parent, the instantiated
				// prefab root, is destroyed.
				GameObject.Destroy(btn.transform.parent.gameObject);
			}
			
			_BtnPool = new List<UISprite>();
			for (int c = 0; c < posters.Count; c++)
			{
				GameObject prefab = GameObject.Instantiate(_PrefabBtn) as GameObject;
				prefab.transform.parent = _BtnGrid.gameObject.transform;
				prefab.transform.localPosition = Vector3.zero;
				prefab.transform.localScale = Vector3.one;
				prefab.name = string.Format("Btn_{0:00}", c);
				
				Transform temp = prefab.transform.Find("Sprite");
				_BtnPool.Add(temp.GetComponent<UISprite>());
				
				yield return 0;
			}
			// Centers the row around x = 195: for cellWidth 40 and 5 posters, 40 * 4 / 2 * -1 +
			// 195 = 115.
			_BtnGrid.gameObject.transform.localPosition =
				new Vector3(_BtnGrid.cellWidth * (posters.Count - 1) / 2 * -1 + 195,
							_BtnGrid.gameObject.transform.localPosition.y,
							_BtnGrid.gameObject.transform.localPosition.z);
			yield return 0;
			
			SetBtnColor();
			_BtnGrid.Reposition();
		}
		
		// ポスター表示オブジェクト追加
		private void AddPoster(int number)
		{
			GameObject prefab = GameObject.Instantiate(_Prefab) as GameObject;
			prefab.transform.parent = _UIGrid.gameObject.transform;
			prefab.transform.localPosition = Vector3.zero;
			prefab.transform.localScale = Vector3.one;
			_Pool.Add(SetPoster(prefab, number));
		}
		
		// ポスター表示オブジェクトのパラメータを設定
		private Poster SetPoster(GameObject posterPrefab, int number)
		{
			posterPrefab.name = string.Format("poster_{0:00}", number);
			Poster poster = posterPrefab.GetComponent<Poster>();
			if (poster == null){
				poster = posterPrefab.AddComponent<Poster>();
			}
			poster.Init();
			return poster;
		}
		
		private void OnMoveLeft()
		{
			if (_ScrollPage.SetBeforePos())
			{
				_Index = _ScrollPage.GetPos();
				SetBtnColor();
				timeCount = 0;
			}
		}
		
		private void OnMoveRight()
		{
			if(_ScrollPage.SetNextPos())
			{
				_Index = _ScrollPage.GetPos();
				SetBtnColor();
				timeCount = 0;
			}
		}
		
		private void SetBtnColor()
		{
			// An index outside the button list leaves every color unchanged.
			if (_Index < _BtnPool.Count && _Index >= 0)
			{
				foreach(UISprite obj in _BtnPool)
				{
					obj.color = BtnDefColor;
				}
				_BtnPool[_Index].color = BtnSelColor;
			}
		}
		
		public void Reposition()
		{
			_UIGrid.Reposition();
			_BtnGrid.Reposition();
		}
		#endregion
	}
}
