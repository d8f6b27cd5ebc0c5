/*
 * Tweens a color from "from" to "to" and writes it to a UIInternalNode's nodeColor if one exists,
 * otherwise to the UIWidget's color. The component lookup happens lazily once in Initialize. Awake
 * and both accessors of currentColor call it, so it runs before first use whatever the call order.
 * Begin starts the tween from the object's present color.
 */
using UnityEngine;

/// <summary>
/// Tween the object's color.
/// </summary>
public class TweenNodeColor : UITweener
{
    private bool isInitialized = false;
    private UIInternalNode uiInternalNode;
    private UIWidget uiWidget;
    public Color from = Color.white;
    public Color to = Color.white;
    private TweenNodeColor() { }
    private void Initialize()
    {
        if(isInitialized) return;
        // Set before the lookup, so an object with neither component logs its warning once and is
        // not searched again.
        isInitialized=true;
        uiInternalNode = GetComponent<UIInternalNode>();
        uiWidget = GetComponent<UIWidget>();
        if(uiInternalNode==null && uiWidget==null)
        {
            DebugTool.LogWarning("UIWidget,UIInternalNodeどちらもみつかりません");
        }
    }
    void Awake()
    {
        Initialize();
    }
    /// <summary>
    /// Tween's current value.
    /// </summary>
    public Color currentColor
    {
        get
        {
            Initialize();
            if(uiInternalNode!=null) return uiInternalNode.nodeColor;
            if(uiWidget!=null) return uiWidget.color;
            // Returns white when neither component exists, and the setter then does nothing.
            return Color.white;
        }

        set
        {
            Initialize();
            if(uiInternalNode!=null)
            {
                uiInternalNode.nodeColor = value;
                return;
            }
            if(uiWidget!=null)
            {
                uiWidget.color = value;
                return;
            }
        }
    }

    /// <summary>
    /// For example, a factor of 0.5 from black to white yields (0.5,0.5,0.5,1).
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished) { currentColor = Color.Lerp(from, to, factor); }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>
    static public TweenNodeColor Begin (GameObject go, float duration, Color color)
    {
        TweenNodeColor comp = UITweener.Begin<TweenNodeColor>(go, duration);
        // Capturing the current color makes the tween start from how the object looks now.
        comp.from = comp.currentColor;
        comp.to = color;

        // A zero or negative duration jumps straight to the target color and disables the tweener.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
