/*
 * Makes an NGUI grid scrolled by a draggable camera wrap around endlessly. Each child is shifted
 * along x by whole multiples of the grid's total width so it stays within half that width of the
 * camera, given a depth that grows with its x, and switched off when it falls outside the camera's
 * enlarged view. Awake finds the camera, grid and draggable camera under this object, and
 * ResetGridItem snapshots the children and attaches CenterOnChildCamera. Every camera move sets a
 * flag that Update turns into a single UpdateItemPosition call.
 */
using UnityEngine;
using System.Collections.Generic;

public class DraggableLoopGrid : MonoBehaviour
{
    public System.Action onCentered;

    /// <summary>
    /// Depth range for wrapped items: x at clipLeftX maps to layoutZMin, and x one layout width to
    /// its right maps to layoutZMax.
    /// </summary>
    public float layoutZMax;
    public float layoutZMin = -1;
    public Vector2 cameraCenterOffset;
    public bool loopGridItem = true;
    /// <summary>
    /// Fraction of the view's own size added to the visibility bounds; a value of 1 doubles each
    /// dimension.
    /// </summary>
    public float viewWidthExpandScale = 1;
    public bool resetGridItemForDebug = false;

    UIDraggableCamera uiDraggableCamera;
    Camera viewCamera;
    UIGrid uiGrid;
    CenterOnChildCamera uiCenterOnChild;
    Bounds gridItemBounds;
    float gridItemLayoutWidth;
    float gridClippingWidth;
    GameObject[] gridChildren;
    /// <summary>
    /// Local positions captured in ResetGridItem. UpdateItemPosition always offsets from these, so
    /// repeated updates never accumulate.
    /// </summary>
    Dictionary<GameObject, Vector3> gridChildrenPosition;
    /// <summary>
    /// Set by camera moves and by ResetGridItem. Update clears it and runs UpdateItemPosition once,
    /// however many moves arrived that frame.
    /// </summary>
    bool updateItemPositionFlg = false;
    
    void Awake()
    {
        DebugTool.Log(string.Empty);
        uiDraggableCamera = Util.GetComponentInChildren<UIDraggableCamera>(gameObject);
        uiDraggableCamera.onUpdatedCameraPosition = OnUpdatedCameraPositionFromDraggableCamera;
        viewCamera = Util.GetComponentInChildren<Camera>(gameObject);
        uiGrid = Util.GetComponentInChildren<UIGrid>(gameObject);
    }
    void Start()
    {
        DebugTool.Log(string.Empty);
        ResetGridItem();
    }
    void Update()
    {
        if (resetGridItemForDebug)
        {
            resetGridItemForDebug = false;
            ResetGridItem();
        }
        if (updateItemPositionFlg)
        {
            updateItemPositionFlg = false;
            UpdateItemPosition();
        }
    }

    void OnFinishedFromCenterOnChild(SpringPosition spring)
    {
        DebugTool.Log(string.Empty);
        if (onCentered != null)
        {
            onCentered();
        }
    }
    /// <summary>
    /// Usable only after ResetGridItem has created uiCenterOnChild.
    /// </summary>
    public GameObject centeredObject
    {
        get
        {
            return uiCenterOnChild.centeredObject;
        }
    }
    public GameObject closestObject
    {
        get
        {
            return uiCenterOnChild.closestObject;
        }
    }
    public void MoveCamera(GameObject obj)
    {
        if (uiCenterOnChild == null)
        {
            return;
        }
        uiCenterOnChild.MoveCamera(obj);
    }
    public void ResetGridItem()
    {
        if (uiGrid == null)
        {
            DebugTool.LogWarning("UIGrid Is Null");
            return;
        }
        uiCenterOnChild = Util.AddComponentIfNotExist<CenterOnChildCamera>(uiDraggableCamera.gameObject);
        uiCenterOnChild.onFinished = OnFinishedFromCenterOnChild;
        uiCenterOnChild.centerObjectOffset = cameraCenterOffset;
        uiCenterOnChild.closeTargetParent = uiGrid.gameObject;
        uiCenterOnChild.Recenter();

        // The camera may be dragged past the grid's content, since the wrapped items keep
        // following it.
        uiDraggableCamera.restrictWithinBounds = false;

        uiGrid.sorted = true;
        uiGrid.hideInactive = false;

        gridChildren = Util.GetAllChild(uiGrid.gameObject);
        gridChildrenPosition = new Dictionary<GameObject, Vector3>();
        foreach (GameObject item in gridChildren)
        {
            gridChildrenPosition[item] = item.transform.localPosition;
        }

        gridItemBounds = NGUIMath.CalculateRelativeWidgetBounds(uiGrid.transform, uiGrid.transform);
        // Width of one full cycle of items: for example, 5 children with cellWidth 100 give 500.
        gridItemLayoutWidth = uiGrid.cellWidth * gridChildren.Length;
        gridClippingWidth = CalcGridClippingWidth();
        updateItemPositionFlg = true;
    }

    void UpdateItemPosition()
    {
        if (uiGrid == null)
        {
            return;
        }
        if (!loopGridItem)
        {
            return;
        }

        Bounds viewBounds = CalcGridClippingBoundsWorld();
        viewBounds.Expand(viewBounds.size * viewWidthExpandScale);
        float gridCameraPosX = CalcGridCameraPosition().x;
        float viewWidth = gridClippingWidth;
        float layoutWidth = gridItemLayoutWidth;
        // Reference x for depth. With the camera at 0, a view width of 300 and a layout width of
        // 500, it is 0 + (300 - 500) / 2 = -100.
        float clipLeftX = gridCameraPosX + (viewWidth - layoutWidth) / 2;

        foreach (GameObject item in gridChildren)
        {
            Vector3 childPos = gridChildrenPosition[item];
            float childX = childPos.x;
            // The offset, division and ceiling pick the whole number of layout widths that moves
            // the child into [camera - L/2, camera + L/2). Example with camera 0, L 500 and a
            // child at 400: (0 - 400) * 2 - 500 = -1300, / 1000 = -1.3, ceiling -1, so posX = 400
            // - 500 = -100.
            float offset = (gridCameraPosX - childX) * 2 - layoutWidth;
            float offsetGridPitch = offset / (2 * layoutWidth);
            float gridCount = Mathf.Ceil(offsetGridPitch);
            float gridPitch = layoutWidth * gridCount;
            float posX = gridPitch + childX;
            float gridLayout = (posX - clipLeftX) / layoutWidth;
            // Depth is linear in posX. Continuing with clipLeftX -100, layoutZMin -1 and
            // layoutZMax 0: posX -100 gets z -1, and posX 150 gets (250 / 500) * 1 - 1 = -0.5.
            float posZ = gridLayout * (layoutZMax - layoutZMin) + layoutZMin;

            item.transform.localPosition = new Vector3(posX, childPos.y, posZ);

            Bounds childBounds = Util.CalculateAbsoluteWidgetBounds(item.transform, true);
            if (childBounds.Intersects(viewBounds))
            {
                item.SetActive(true);
            }
            else
            {
                item.SetActive(false);
            }
        }
    }

    private float CalcGridClippingWidth()
    {
        Bounds viewBounds = CalcGridClippingBoundsWorld();
        // MultiplyVector ignores translation, so only the grid's rotation and scale convert the
        // world size.
        Vector3 viewBoundsSizeLocal = uiGrid.transform.worldToLocalMatrix.MultiplyVector(viewBounds.size);

        return viewBoundsSizeLocal.x;
    }
    private Bounds CalcGridClippingBoundsWorld()
    {
        // Camera.rect is in viewport fractions, so multiplying by the screen size gives the pixel
        // corners of the camera's area.
        Vector3 min = new Vector3(viewCamera.rect.xMin * Screen.width, viewCamera.rect.yMin * Screen.height, 0);
        Vector3 max = new Vector3(viewCamera.rect.xMax * Screen.width, viewCamera.rect.yMax * Screen.height, 0);
        Vector3 minWorldPos = viewCamera.ScreenToWorldPoint(min);
        Vector3 maxWorldPos = viewCamera.ScreenToWorldPoint(max);
        // Setting z to 100 and -100 gives the box a depth of 200. The intersection test therefore
        // depends on x and y for any item whose world z lies inside that span.
        minWorldPos.z = 100;
        maxWorldPos.z = -100;
        Bounds viewBounds = new Bounds();
        viewBounds.center = minWorldPos;
        viewBounds.Encapsulate(maxWorldPos);

        return viewBounds;
    }
    private Vector3 CalcGridCameraPosition()
    {
        return uiGrid.transform.InverseTransformPoint(viewCamera.transform.position);
    }

    void OnUpdatedCameraPositionFromDraggableCamera()
    {
        updateItemPositionFlg = true;
    }
}
