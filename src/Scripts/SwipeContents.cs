/*
 * Lets an object feed touches to the nearest parent Swipe. It registers itself as swipe content
 * and makes sure it has a collider the swipe raycast can hit. It then turns NGUI press and release
 * into TouchStart, followed by TouchEnd and TouchReset.
 */
using UnityEngine;

public class SwipeContents : MonoBehaviour {
    public Swipe swipe;

    void Start() {
        if (swipe == null) {
            swipe = Util.FindInParents<Swipe>(gameObject, false);
        }
        if (swipe == null) {
            enabled = false;
            return;
        }
        swipe.AddSwipeContent(gameObject);
        BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
        if (boxCollider == null) {
            boxCollider = NGUITools.AddWidgetCollider(gameObject);
            boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, 0);
        }
    }

    void OnPress(bool press) {
        if (swipe == null) return;
        // The isTouch checks stop a second press from restarting a swipe and a release from ending
        // one that never began.
        if (press && !swipe.isTouch) {
            swipe.TouchStart();
        } else if (!press && swipe.isTouch) {
            swipe.TouchEnd();
            swipe.TouchReset();
        }
    }
}
