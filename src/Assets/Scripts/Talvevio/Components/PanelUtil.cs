/*
 * Folds the widgets of a subtree into the panel found from maintree by renumbering depths. The
 * subtree's widgets get a contiguous block starting at new_subtree_depth, and main-panel widgets
 * at or above that depth are pushed past the block. The widgets are then removed from any other
 * panel, and the subtree's own UIPanel is destroyed. The two list helpers read the static fields
 * subTree and panelMyself, so Merge sets them first and clears them at the end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PanelUtil
{
    /// <summary>
    /// Passing MAX_DEPTH or MIN_DEPTH as new_subtree_depth means above or below every widget in the
    /// main panel.
    /// </summary>
    public static readonly int MAX_DEPTH = 65535;
    public static readonly int MIN_DEPTH = -65535;

    private static GameObject subTree;
    private static UIPanel panelMyself;

    public static void Merge(GameObject maintree, GameObject subtree, int new_subtree_depth)
    {
        subTree = subtree;
        panelMyself = UIPanel.Find(maintree.transform, false);
        DebugTool.Assert(panelMyself != null, "maintreeにパネルがみつからない");

        //すべてのwidget結合
        List<UIWidget> mainPanelChildren = GetPanelWidgetList();
        List<UIWidget> subTreeChildren = GetSubTreeWidgetList();

        //depthそろえる
        if (new_subtree_depth == MAX_DEPTH)
        {
            // LINQ Max and Min throw InvalidOperationException on an empty sequence, so these
            // sentinels need at least one main-panel widget.
            new_subtree_depth = mainPanelChildren.Select(w => w.depth).Max() + 1;
        }else if (new_subtree_depth == MIN_DEPTH)
        {
            new_subtree_depth = mainPanelChildren.Select(w => w.depth).Min() - 1;
        }

        int subTreeMinDepth = subTreeChildren.Select(w => w.depth).Min();
        foreach (var w in subTreeChildren)
        {
            // Shifts the subtree's depths while keeping their spacing. For example, depths 3 and 5
            // with new depth 10 become 10 and 12.
            w.depth = w.depth - subTreeMinDepth + new_subtree_depth;
        }

        // Continuing the example, this gives 13. A main widget at 10 moves to 13 and one at 15
        // moves to 18, so their order is kept above the block.
        int subTreeMaxDepth = subTreeChildren.Select(w => w.depth).Max() + 1;
        foreach (var w in mainPanelChildren)
        {
            if (w.depth >= new_subtree_depth)
            {
                w.depth = w.depth - new_subtree_depth + subTreeMaxDepth;
            }
        }

        foreach (var w in subTreeChildren)
        {
            // Detaches each widget from a different panel it was registered with. Widgets already
            // on the main panel are left alone.
            if (w.panel != null && w.panel!=panelMyself)
                w.panel.RemoveWidget(w);
        }

        if (subtree.GetComponent<UIPanel>()!=null)
        {
            GameObject.DestroyImmediate(subtree.GetComponent<UIPanel>());
        }

        subTree = null;
        panelMyself = null;
    }
    private static List<UIWidget> GetPanelWidgetList()
    {
        var widgetList = new List<UIWidget>();
        var ge = new GameObjectEnumrate();
        ge.Preorder(panelMyself.gameObject, false, (obj) =>
        {
            // Stops descending at the subtree root and at nested panels, so their widgets are not
            // counted as main-panel widgets.
            if (obj == subTree || obj.GetComponent<UIPanel>() != null)
            {
                return GameObjectEnumrate.Status.NoPush;
            }
            if (obj.GetComponent<UIWidget>() != null)
            {
                widgetList.Add(obj.GetComponent<UIWidget>());
            }
            return GameObjectEnumrate.Status.Push;
        });
        return widgetList;
    }
    private static List<UIWidget> GetSubTreeWidgetList()
    {
        var widgetList = new List<UIWidget>();
        var ge = new GameObjectEnumrate();
        ge.Preorder(subTree, true, (obj) =>
        {
            // The subtree root is still visited even if it has a UIPanel. Only deeper panels are
            // cut off.
            if (obj != subTree && obj.GetComponent<UIPanel>() != null)
            {
                return GameObjectEnumrate.Status.NoPush;
            }
            if (obj.GetComponent<UIWidget>() != null)
            {
                widgetList.Add(obj.GetComponent<UIWidget>());
            }
            return GameObjectEnumrate.Status.Push;
        });
        return widgetList;
    }
}
