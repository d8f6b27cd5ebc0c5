/*
 * Setup hides the object and adds a press listener; Call moves and scales its child "Sprite",
 * stores the handler and shows the region. A press down then runs the handler, a release is
 * ignored, and Reset hides the region and drops the handler.
 */
using UnityEngine;

namespace SollaVan.Playing
{
	public class TutorialHudAppealRegion : MonoBehaviour
	{
		public delegate void OnTouchEventHandler();
		private OnTouchEventHandler _Handler;
		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{

		}

		private void _OnPress(GameObject obj, bool is_down)
		{
			if (is_down && _Handler != null)
				_Handler();
		}

		public void Setup()
		{
			gameObject.SetActive(false);
			gameObject.AddComponent<UIEventListener>().onPress = _OnPress;
		}

		public void Call(Vector3 position, Vector3 scale, OnTouchEventHandler handler)
		{
			var target = Util.Find(gameObject, "Sprite", true);
			target.transform.localPosition = position;
			target.transform.localScale = scale;
			_Handler = handler;

			gameObject.SetActive(true);
		}

		public void Reset()
		{
			gameObject.SetActive(false);
			_Handler = null;
		}
	};
}
