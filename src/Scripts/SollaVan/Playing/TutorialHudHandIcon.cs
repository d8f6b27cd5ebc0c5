/*
 * Shows a hand icon that bobs above a given point while it is active. Call stores the base
 * position, mirrors the icon horizontally and shows it. Update then lifts it each frame by a
 * squared, repeating offset. Setup and Reset only hide it.
 */
namespace SollaVan.Playing
{
    using UnityEngine;

    public class TutorialHudHandIcon : MonoBehaviour
    {
        #region Constants

        private static readonly float ANIMATION_SCALE = 3f;

        private static readonly float ANIMATION_SPEED = 0.05f;

        private static readonly float DEFAULT_SCALE_X = 125f;

        #endregion Constants

        #region Member Variables

        private Vector3 _Position;

        /// <summary>
        /// Animation progress from 0 up to just past 1, advanced by ANIMATION_SPEED each frame; one
        /// cycle takes about 20 frames.
        /// </summary>
        private float _CurrentAnimationFrame;

        #endregion Member Variables

        #region Unity

        private void Start()
        {
        }

        private void Update()
        {
            _CurrentAnimationFrame += ANIMATION_SPEED;
            // Wraps to 0 after passing 1, so the motion restarts rather than growing without
            // bound.
            if (1f < _CurrentAnimationFrame)
            {
                _CurrentAnimationFrame = 0f;
            }
            // The square makes the rise speed up over the cycle: frame 0.5 gives (3*0.5)^2 = 2.25,
            // and frame 1 gives 9.
            var offsetY = Mathf.Pow(ANIMATION_SCALE * _CurrentAnimationFrame, 2);

            // Only y is offset from the stored base; z is forced to 0 here, even if Call set a
            // different z.
            gameObject.transform.localPosition = new Vector3(_Position.x, _Position.y + offsetY, 0f);
        }

        #endregion Unity

        #region TutorialHudHandIcon

        public void Setup()
        {
            gameObject.SetActive (false);
        }

        public void Call(Vector3 position)
        {
            _Position = position;
            gameObject.transform.localPosition = _Position;
            // A negative x scale mirrors the icon horizontally; y and z keep their current scale.
            gameObject.transform.localScale = new Vector3(-DEFAULT_SCALE_X, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
            gameObject.SetActive(true);
        }

        public void Reset()
        {
            gameObject.SetActive(false);
        }

        #endregion TutorialHudHandIcon
    }
}
