/*
 * Pages content horizontally by sliding this transform in steps of moveRange, driven by swipes
 * from a Swipe component, by arrow buttons or by public calls. SetNewPos clamps or wraps the
 * target page and starts a move. Update then runs MovePos each frame, interpolating from oldPos to
 * newPos over moveTime until EndMove snaps into place and fires the one-shot end action. Init runs
 * lazily from Start and from the public setters, and new page requests are refused while a move
 * runs.
 */
using UnityEngine;
using System;

public class ScrollPage : MonoBehaviour {

    //--[1]published field--------------------
    public Vector3 moveRange = new Vector3(300, 0, 0);  //移動させる距離
    public float moveTime = 0.2f;   //移動する時間

    //--[2]not published field----------------
    int bannerNum = 1;	//スクロールページの総数
    /// <summary>
    /// Zero-based index of the current page; page n sits at defaultPos - moveRange * n.
    /// </summary>
    [SerializeField]int nowPos = 0;            //現在いるページ
    //座標系
    Vector3 defaultPos;                 //1ページ目の座標
    Vector3 oldPos;                     //1つ前のページの座標
    Vector3 newPos;                     //今いるページの座標

    GameObject beforeArrow;
    GameObject nextArrow;

    Action OnSwipeBefore;
    Action OnSwipeNext;

    //移動判定
    public Swipe swipe { get; private set; }//スクロールページ右左へスワイプ検知
    bool isMove;                        //移動中かどうか（左右矢印ボタンの使用を制限）
    public bool isLoop = false;         //ループをするかどうか

    float totalTime;// 合計移動時間

    Action moveEndAction;
    bool initializeFlag;

    public bool IsMove { get { return isMove; } }

    void Start() {
        swipe = GetComponent<Swipe>();
        if (swipe == null) {
            swipe = gameObject.AddComponent<Swipe>();
        }
        Init();
    }

    // Update is called once per frame
    void Update () {
        //右左へスワイプされたら
        if (swipe.isSwipe()) {
            //移動中以外の時
            if (!isMove) {
                // A rightward swipe goes to the previous page and a leftward swipe to the next,
                // unless SetSwipeAction supplied a replacement action.
                if (swipe.isSwipeRight()) {
                    if (OnSwipeBefore != null) {
                        OnSwipeBefore();
                    } else {
                        SetNewPos(nowPos - 1);
                    }
                } else if (swipe.isSwipeLeft()) {
                    if (OnSwipeNext != null) {
                        OnSwipeNext();
                    } else {
                        SetNewPos(nowPos + 1);
                    }
                }
            }
            // The direction is cleared even while a move is running, so a swipe made mid-move is
            // dropped rather than queued.
            swipe.ResetDirection();
        }
        if (isMove) {
            MovePos();
        }
    }

    void Init() {
        // Runs only once, so a count set earlier by SetBannerNum, which calls Init first, is not
        // reset to 1 when Start runs later.
        if (!initializeFlag) {
            bannerNum = 1;
            nowPos = 0;
            GameObject panel = transform.parent.gameObject;
            UIPanel uipanel = panel.GetComponent<UIPanel>();
            if (uipanel != null) {
                // The parent panel's clip width becomes the step, so one page is one visible panel
                // width; a clip width of 640 puts page 2 at defaultPos.x - 1280.
                moveRange.x = uipanel.clipRange.z;
            }
            defaultPos = transform.localPosition;
            oldPos = transform.localPosition;
            newPos = transform.localPosition;
            totalTime = 0.0f;
            moveEndAction = null;
            initializeFlag = true;
        }
    }

    //--[3]public function--------------------

    //即座に（移動アニメーションなしでページを移動）
    public void SetPosSuddenly(int pos) {
        Init();
        // Clamps into 0..bannerNum-1 even when isLoop is set, and jumps without touching isMove or
        // the arrows.
        if (pos >= bannerNum) {
            pos = bannerNum - 1;
        } else if (pos < 0) {
            pos = 0;
        }
        nowPos = pos;
        transform.localPosition = defaultPos - moveRange * nowPos;
    }

    //ページ移動処理（座標）
    public bool SetNewPos(int pos, bool se = true) {
        Init();

        // Returns false only while a move is in progress; otherwise it returns true even when the
        // page does not change.
        if (isMove)
            return false;

        // With bannerNum 3, a request for page 3 becomes 0 with isLoop and 2 without, and a
        // request for -1 becomes 2 with isLoop and 0 without.
        if (pos >= bannerNum) {
			if (isLoop) {
				pos = 0;
			} else {
				pos = bannerNum - 1;
			}
		} else if (pos < 0) {
			if (isLoop) {
				pos = bannerNum - 1;
			} else {
				pos = 0;
			}
		}

        if (nowPos != pos) {
            nowPos = pos;
            oldPos = transform.localPosition;
            newPos = defaultPos - moveRange * nowPos;
            isMove = true;
        }

        if (beforeArrow != null) {
            beforeArrow.SetActive((isLoop || pos != 0));
        }
        if (nextArrow != null) {
            nextArrow.SetActive((isLoop || pos != (bannerNum - 1)));
        }

        if(se) AudioToolkitRequest.PlaySE("se_tap_06");
        return true;
    }
    public bool SetNextPosNoSE() {
        return SetNewPos(nowPos + 1, false);
    }
    public bool SetBeforePosNoSE() {
        return SetNewPos(nowPos - 1, false);
    }

    //NGUI用ページ移動処理
    public bool SetNextPos() {
        bool ret = SetNewPos(nowPos + 1);
        return ret;
    }
    public bool SetBeforePos() {
        bool ret = SetNewPos(nowPos - 1);
        return ret;
    }

    //移動終了処理
    void EndMove() {
        transform.localPosition = newPos;
        isMove = false;
        totalTime = 0.0f;

        if (moveEndAction != null) {
            moveEndAction();
            moveEndAction = null;
        }
    }
    //座標移動処理
    void MovePos() {
        //移動中でないなら終了
        if (!isMove)
            return;

        //合計移動時間に経過時間を足す
        totalTime += Time.deltaTime;

        //合計移動時間が移動時間を超えたら終了
        if (totalTime > moveTime) {
            // Ending here snaps to newPos, because the last interpolated frame stops short of t =
            // 1.
            EndMove();
            return;
        }

        //移動処理
        Vector3 nowPos = Vector3.Lerp(oldPos, newPos, totalTime / moveTime);
        // Interpolation uses t = totalTime / moveTime, so 0.1 s of a 0.2 s move places the page
        // halfway; z is pinned to the first page's depth.
        nowPos.z = defaultPos.z;
        transform.localPosition = nowPos;
    }

    //現在のページ数を返す
    public int GetPos() {
        return nowPos;
    }
    //スクロールページ数を指定
    public void SetBannerNum(int num) {
        Init();
        bannerNum = num;
    }

    public void SetMoveEndAction(Action act) {
        moveEndAction = act;
    }

    public void SetArrow(GameObject before, GameObject next) {
        beforeArrow = before;
        nextArrow = next;
        if (beforeArrow != null) {
            // Arrow clicks call SetBeforePos and SetNextPos on this object, which play the tap
            // sound.
            main.SetButtonMessage(beforeArrow, "SetBeforePos", gameObject);
            beforeArrow.SetActive((isLoop || nowPos != 0));
        }
        if (nextArrow != null) {
            main.SetButtonMessage(nextArrow, "SetNextPos", gameObject);
            nextArrow.SetActive((isLoop || nowPos != (bannerNum - 1)));
        }
    }

    public void SetSwipeAction(Action before, Action next) {
        OnSwipeBefore = before;
        OnSwipeNext = next;
    }
}
