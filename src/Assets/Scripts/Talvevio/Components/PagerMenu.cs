// ページ送り (前へ・次へのボタンと「現在/最大」の表示)。ページが変わると登録された処理を実行する。
using System.Collections;
using UnityEngine;

namespace Sollavo.Lib.Base
{
	public class PagerMenu : MonoBehaviour
	{
		public delegate IEnumerator ChangedPage(int afterPage, int beforePage);

		public UILabel LabelPage;

		int _MaxPage = 1;
		int _CurrentPage = 1;
		bool _Changing = false;
		ChangedPage _OnChanged;

		public int CurrentPage
		{
			get { return _CurrentPage; }
		}

		public void Setup(int maxPage, int currentPage, ChangedPage onChanged)
		{
			// The maximum is at least 1 and the current page is clamped into 1..max, so Setup(0,
			// 5, f) shows 1/1.
			_MaxPage = Mathf.Max(1, maxPage);
			_CurrentPage = Mathf.Clamp(currentPage, 1, _MaxPage);
			_OnChanged = onChanged;
			UpdateLabel();
		}

		public void OnButtonPrev()
		{
			ChangePage(_CurrentPage - 1);
		}

		public void OnButtonNext()
		{
			ChangePage(_CurrentPage + 1);
		}

		void ChangePage(int page)
		{
			// Clicks are dropped while a change coroutine runs and at either end, so Prev on page
			// 1 or Next on the last page does nothing.
			if (_Changing || page < 1 || _MaxPage < page)
			{
				return;
			}
			int before = _CurrentPage;
			// The page and label update before the callback, which receives the new page and then
			// the previous one.
			_CurrentPage = page;
			UpdateLabel();
			if (_OnChanged != null)
			{
				StartCoroutine(CoChanged(before));
			}
		}

		IEnumerator CoChanged(int before)
		{
			// _Changing stays set until the callback coroutine finishes, which blocks further page
			// turns in the meantime.
			_Changing = true;
			yield return StartCoroutine(_OnChanged(_CurrentPage, before));
			_Changing = false;
		}

		void UpdateLabel()
		{
			if (LabelPage != null)
			{
				LabelPage.text = string.Format("{0}/{1}", _CurrentPage, _MaxPage);
			}
		}
	}
}
