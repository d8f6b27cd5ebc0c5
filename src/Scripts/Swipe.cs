/*
 * Detects swipes between a press and a release on this object or on registered content objects.
 * TouchStart records the start point only when a ray from the mouse hits a registered collider.
 * TouchEnd turns the movement into direction bits that stay set until ResetDirection. Callers are
 * expected to call TouchStart, then TouchEnd, then TouchReset.
 */
using UnityEngine;
using System.Collections.Generic;

public class Swipe : MonoBehaviour
{
	//--[1]published field--------------------
	public float minDirection = 15;
	//--[2]not published field----------------
	enum DIR {
		NON = 0,
		UP	= 0x01,
		DOWN = 0x02,
		LEFT = 0x04,
		RIGHT = 0x08,
	}
	/// <summary>
	/// Holds bit flags, so one swipe can combine a horizontal and a vertical direction.
	/// </summary>
	DIR direction;
	public bool isTouch = false;
	Vector2 startPos = Vector2.zero;
	Vector2 endPos = Vector2.zero;

    List<GameObject> swipeContents;

	//--[3]using MonoBehavior function--------

	//--[4]using Unity Events -----------------

	void Start()
	{
		ResetDirection();
        TouchReset();
        // The list always starts with this object itself; AddSwipeContent may have built it
        // already, so it is created here only when still null.
        if (swipeContents == null) {
            swipeContents = new List<GameObject>();
            swipeContents.Add(gameObject);
        }
	}

    public void TouchStart(){
        Vector2 touchPos = (Vector2)Input.mousePosition;
        Camera cam = Util.GetComponentFromParent<Camera>(gameObject, false);
        Ray ray = cam.ScreenPointToRay(touchPos);
        RaycastHit hit;
        // The ray reaches as far as the camera's clip depth, and the start is accepted only if the
        // collider hit is registered content.
        if (Physics.Raycast(ray, out hit, (cam.farClipPlane - cam.nearClipPlane))
            && swipeContents.Contains(hit.collider.gameObject)) {
            startPos = touchPos;
            isTouch = true;
            direction = DIR.NON;
        }
    }
    public void TouchEnd() {
        if (!isTouch) return;
        direction = DIR.NON;
        endPos = (Vector2)Input.mousePosition;

        // Each axis is tested separately against minDirection. With 15, a move of (40, -20) sets
        // RIGHT and DOWN, (40, -5) sets only RIGHT, and a move within 15 on both axes leaves NON.
        float distanceX = endPos.x - startPos.x;
        float distanceY = endPos.y - startPos.y;

        //出発点より右If right
        if (distanceX > minDirection) {
            direction |= DIR.RIGHT;

            //出発点より左If left
        } else if (distanceX < -minDirection) {
            direction |= DIR.LEFT;

        }

        //出発点より上If above
        if (distanceY > minDirection) {
            direction |= DIR.UP;
        //出発点より下If below
        } else if (distanceY < -minDirection) {
            direction |= DIR.DOWN;
        }
    }

    public void TouchReset() {
        isTouch = false;
        startPos = Vector2.zero;
        endPos = Vector2.zero;
    }

    void Update() {}

    public bool isSwipe() {
        return (direction != DIR.NON);
    }
    public bool isSwipeUp() {
        return (direction & DIR.UP) == DIR.UP;
    }
    public bool isSwipeDown() {
        return (direction & DIR.DOWN) == DIR.DOWN;
    }
    public bool isSwipeLeft() {
        return (direction & DIR.LEFT) == DIR.LEFT;
    }
    public bool isSwipeRight() {
        return (direction & DIR.RIGHT) == DIR.RIGHT;
    }

    public void ResetDirection() {
        direction = DIR.NON;
    }

    public void AddSwipeContent(GameObject content) {
        if (swipeContents == null) {
            swipeContents = new List<GameObject>();
            swipeContents.Add(gameObject);
        }
        swipeContents.Add(content);
    }
}
