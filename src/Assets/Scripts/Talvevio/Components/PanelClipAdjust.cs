/*
 * Keeps this object's UIPanel clip range inside the clip area of a clipping ancestor panel, and
 * recomputes it every frame. Awake stores the panel's starting clip as a corner-and-size Rect in
 * clipRect, unless clipRect was set in the inspector. Start searches upward from the parent object
 * for a UIPanel and adopts it as parentPanel only if that panel clips. Each LateUpdate maps the
 * parent's clip area into this object's local space, intersects it with clipRect, and writes the
 * result back to clipRange. A clipRange is a Vector4 of (center x, center y, width, height), and
 * the two private converters translate between that and a Rect.
 */
using UnityEngine;

[AddComponentMenu("Talvevio/PanelClipAdjust")]
[RequireComponent(typeof(UIPanel))]
public class PanelClipAdjust : MonoBehaviour {
    //親panel指定省略時は一つ上の階層にある親panelを親panelと見なす。
    //見つからないときは何もしない。
    public UIPanel parentPanel;
    //指定なしならUIPanelから計算する
    public Rect clipRect;   //指定したRectでクリッピングをする。

    private UIPanel selfPanel;
    /// <summary>
    /// Ensures each warning is logged only once, until a later frame succeeds and clears the flag.
    /// </summary>
    private bool showWarning;

    private void Awake()
    {
        showWarning = false;
        selfPanel = gameObject.GetComponent<UIPanel>(true);
        // An all-zero clipRect counts as unset. For example, a clipRange of (0,0,200,100) becomes
        // a Rect with x=-100, y=-50, width 200 and height 100.
        if (clipRect == default(Rect)) clipRect = RangeToRect(selfPanel.clipRange);
    }
    void Start()
    {
        //自分の親の直下にあるUIPanelを親として扱う。
        if (parentPanel == null)
        {
            var p = gameObject.transform.parent.gameObject.FindInParents<UIPanel>(false);
            if (p != null)
            {
                // A non-clipping panel is ignored, so parentPanel stays null and LateUpdate only
                // logs a warning.
                if (p.clipping != UIDrawCall.Clipping.None)
                    parentPanel = p;
            }
        }
    }
    private void LateUpdate()
    {
        if (parentPanel==null)
        {
            if (!showWarning)
            {
                DebugTool.Log(string.Format("親パネルが指定されていません。hierarchy:{0}", gameObject.GetHierarchyPath()));
            }
            showWarning = true;
            return;
        }
        if (parentPanel.clipping == UIDrawCall.Clipping.None)
        {
            if (!showWarning)
            {
                DebugTool.Log(string.Format("親パネルにクリッピング領域が指定されていません。hierarchy:{0}", gameObject.GetHierarchyPath()));
            }
            showWarning = true;
            return;
        }
        // Clearing the flag here lets a later failure log its warning again.
        showWarning = false;
        Rect parent = CalcParentRect();
        Rect intersect;
        // The intersection is taken against clipRect, not against the current clipRange, so
        // shrinking in one frame does not carry over into the next.
        if (RectIntersect(parent, clipRect, out intersect))
        {
            selfPanel.clipRange = RectToRange(intersect);
        }
        else
        {
            //1以下のサイズにはできない。交差なしは0.1以下でかきことで、ごまかす。
            selfPanel.clipRange = new Vector4(0, 0, 0.1f, 0.1f);
        }
    }
    //親パネルのクリップ範囲を自分の座標系に変換する
    private Rect CalcParentRect()
    {
        //親パネルのクリッピング範囲を得る。
        Vector3 p1,p2;
        // Converts the center-and-size range into two corners. For example, (10,20,100,60) gives
        // p1=(-40,-10) and p2=(60,50).
        p1.x = parentPanel.clipRange.x - parentPanel.clipRange.z / 2;
        p1.y = parentPanel.clipRange.y - parentPanel.clipRange.w / 2;
        p1.z = 0;
        p2.x = parentPanel.clipRange.x + parentPanel.clipRange.z / 2;
        p2.y = parentPanel.clipRange.y + parentPanel.clipRange.w / 2;
        p2.z = 0;
        //親パネルのローカル座標で得られるので、ワールド座標に変換して自分のローカル座標にする
        var tmp1 = Util.LocalToLocal(parentPanel.transform, p1, transform);
        var tmp2 = Util.LocalToLocal(parentPanel.transform, p2, transform);
        // Width and height use absolute differences, so they stay positive even if the transform
        // flips an axis. The origin is the transformed first corner.
        return new Rect()
        {
            x = tmp1.x,
            y = tmp1.y,
            width = Mathf.Abs(tmp2.x - tmp1.x),
            height = Mathf.Abs(tmp2.y - tmp1.y),
        };
    }

    //2つのRect型が交差しているかチェック。交差している場合、その領域を返す
    private bool RectIntersect(Rect r1, Rect r2, out Rect intersect)
    {
        // The comparisons are strict, so rectangles that only touch at an edge count as not
        // intersecting. For example, (0,0,10,10) and (5,5,10,10) give (5,5,5,5).
        if ((r1.xMin < r2.xMax) && (r1.yMin < r2.yMax) &&
            (r2.xMin < r1.xMax) && (r2.yMin < r1.yMax))
        {
            float xMin = System.Math.Max(r1.xMin, r2.xMin);
            float xMax = System.Math.Min(r1.xMax, r2.xMax);
            float yMin = System.Math.Max(r1.yMin, r2.yMin);
            float yMax = System.Math.Min(r1.yMax, r2.yMax);

            intersect = new Rect();
            intersect.x = xMin;
            intersect.y = yMin;
            intersect.width = xMax-xMin;
            intersect.height = yMax-yMin;
            return true;
        }
        intersect = new Rect();
        return false;
    }
    /// <summary>
    /// LateUpdate never changes clipRect, so this returns the starting (or inspector) width, not
    /// the current clip width.
    /// </summary>
    public float initialClipWidth { get { return clipRect.width; } }
    public float initialClipHeight { get { return clipRect.height; } }

    private Vector4 RectToRange(Rect rect)
    {
        return new Vector4()
        {
            x = rect.x + rect.width/2,
            y = rect.y + rect.height/2,
            z = rect.width,
            w = rect.height,
        };
    }
    private Rect RangeToRect(Vector4 v)
    {
        return new Rect()
        {
            x = v.x - v.z / 2,
            y = v.y - v.w / 2,
            width = v.z,
            height = v.w,
        };
    }
}
