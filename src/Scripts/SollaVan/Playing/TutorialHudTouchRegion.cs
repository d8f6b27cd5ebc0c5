/*
 * Turns a screen area into a one-shot touch target for the tutorial. Setup hides the object and
 * hooks an NGUI UIEventListener press event to _OnPress. Call places and sizes the area, stores
 * the callback and shows it. Reset hides the area and drops the callback. Only the press-down edge
 * calls the handler; release is ignored.
 */
namespace SollaVan.Playing
{
    using UnityEngine;

    public class TutorialHudTouchRegion : MonoBehaviour
    {
        #region Inner Types

        public delegate void OnTouchEventHandler();

        #endregion Inner Types

        #region Member Variables

        /// <summary>
        /// Callback for the current touch; null when the region is idle.
        /// </summary>
        private OnTouchEventHandler _Handler;

        #endregion Member Variables

        #region Unity

        // Use this for initialization
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
        }

        #endregion Unity

        #region TutorialHudTouchRegion

        private void _OnPress(GameObject obj, bool is_down)
        {
            // The null check lets a press after Reset, or before any Call, do nothing.
            if (is_down && _Handler != null)
            {
                _Handler();
            }
        }

        public void Setup()
        {
            gameObject.SetActive(false);
            var listener = gameObject.AddComponent<UIEventListener>();
            listener.onPress = _OnPress;
        }

        public void Call(Vector3 position, Vector3 scale, OnTouchEventHandler handler)
        {
            gameObject.transform.localPosition = position;
            gameObject.transform.localScale = scale;
            _Handler = handler;
            gameObject.SetActive(true);
        }

        public void Reset()
        {
            gameObject.SetActive(false);
            _Handler = null;
        }

        #endregion TutorialHudTouchRegion
    }
}
