/*
 * Turns press and release on this object into a single touch or a long touch, each sent by
 * SendMessage to a configurable target and method. Start replaces any UIButtonMessage on the
 * object with two that call OnTouch on press and OnRelease on release. Update times the press and
 * fires OnLongTouch once longTouchDuration passes. Either result needs the pointer to stay within
 * touchDistance pixels of where the press began.
 */
using UnityEngine;

public class TouchEvent : MonoBehaviour
{
    public float longTouchDuration = 0.5f;          // ロングタッチとする秒数
    public string SingleTouchFunctionName = string.Empty;       // シングルタッチしたときにコールする関数名
    public string LongTouchFunctionName = string.Empty;         // ロングタッチしたときにコールする関数名
    public float touchDistance = 20.0f;             // タッチ移動の許容幅

    float touchTime;
    bool touchFlag;
    public GameObject SingleTouchTarget;
    public GameObject LongTouchTarget;
    UIButtonMessage touchStart;
    UIButtonMessage touchRelease;
    Vector2 touchPosition;

    // Use this for initialization
    void Start()
    {
        var dels = gameObject.GetComponents<UIButtonMessage>();
        foreach(var del in dels) {
            Destroy(del);
        }
        touchStart = gameObject.AddComponent<UIButtonMessage>();
        touchStart.trigger = UIButtonMessage.Trigger.OnPress;
        touchStart.target = gameObject;
        touchStart.functionName = "OnTouch";

        touchRelease = gameObject.AddComponent<UIButtonMessage>();
        touchRelease.trigger = UIButtonMessage.Trigger.OnRelease;
        touchRelease.target = gameObject;
        touchRelease.functionName = "OnRelease";

        BoxCollider col = gameObject.collider as BoxCollider;
        if(col == null) {
            col = NGUITools.AddWidgetCollider(gameObject);
            col.center = new Vector3(col.center.x, col.center.y, -10);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (touchFlag) {
            touchTime += Time.deltaTime;

            // OnLongTouch clears touchFlag, so it fires at most once per press and the later
            // release sends no single touch.
            if (touchTime >= longTouchDuration) {
                OnLongTouch();
            }
        }
    }

    public void SetActionSingleTouch(GameObject target, string functionName) {
        if (target == null) target = gameObject;
        SingleTouchTarget = target;
        SingleTouchFunctionName = functionName;
    }

    public void SetActionLongTouch(GameObject target, string functionName) {
        if (target == null) target = gameObject;
        LongTouchTarget = target;
        LongTouchFunctionName = functionName;
    }

    void OnTouch()
    {
        print("タッチ開始");
        touchFlag = true;
        touchTime = 0;
        touchPosition = (Vector2)Input.mousePosition;
    }

    void OnRelease()
    {
        // With the defaults, a release after 0.3 s and 10 px of movement sends the single touch,
        // while one after 25 px sends nothing.
        if (touchFlag
            && Vector2.Distance(touchPosition, (Vector2)Input.mousePosition) <= touchDistance)
        {
            print("タッチ終了");
            if (SingleTouchTarget != null && !string.IsNullOrEmpty(SingleTouchFunctionName)) {
                SingleTouchTarget.SendMessage(SingleTouchFunctionName);
            }
        }

        touchFlag = false;
        touchTime = 0;
    }

    void OnLongTouch()
    {
        // If the pointer has moved too far when the time runs out, the flag is still cleared, so
        // that press yields neither touch.
        if (touchFlag
            && Vector2.Distance(touchPosition, (Vector2)Input.mousePosition) <= touchDistance)
        {
            print("ロングタッチ");
            if (LongTouchTarget != null && !string.IsNullOrEmpty(LongTouchFunctionName)) {
                LongTouchTarget.SendMessage(LongTouchFunctionName);
            }
        }

        touchFlag = false;
    }
}
