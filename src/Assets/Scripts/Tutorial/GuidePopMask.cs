/*
 * Builds a cut-out mask from eight sprites around a center widget, leaving a hole over a target
 * widget. InitMaskWithWidget shows the center and stores the target. Update then rebuilds the mask
 * whenever the outer widget's size changes or the center's world position differs from the
 * target's. UpdateMask sizes the center to the target's padded bounds, stretches the eight sprites
 * to fill the rest of the outer rectangle, and adds widget colliders to them. CloseMask only hides
 * the center, and the stored target stays in place.
 */
using UnityEngine;

public class GuideMask : MonoBehaviour
{
    public UISprite m_TopLeft;
    public UISprite m_Top;
    public UISprite m_TopRight;
    public UISprite m_Left;
    public UISprite m_Right;
    public UISprite m_BottomLeft;
    public UISprite m_Bottom;
    public UISprite m_BottomRight;

    public UIWidget m_Center;

    public UIWidget m_OutSide;

    //local max size
    private float m_OutWidth;
    private float m_OutHeight;

    /// <summary>
    /// A rectangle centered on the origin, rebuilt from m_OutSide's size; a 1280x720 outer widget
    /// gives xMin -640, xMax 640, yMin -360, yMax 360.
    /// </summary>
    private Rect mOutRect;

    private UIWidget m_targetWidget;

    //mask padding
    public Vector2 mBorderPadding = Vector2.zero;

    private Vector3 mCenterPoint = Vector3.zero;

    void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (m_OutSide != null && m_targetWidget != null)
        {
            // The position check also triggers a rebuild when the target moves, even if the outer
            // size is unchanged.
            if (m_OutHeight != m_OutSide.height || m_OutWidth != m_OutSide.width 
                || (m_targetWidget != null && m_Center.transform.position != m_targetWidget.transform.position))
            {
                m_OutHeight = m_OutSide.height;
                m_OutWidth = m_OutSide.width;
                mOutRect.xMin = -m_OutSide.width * 0.5f;
                mOutRect.yMin = -m_OutSide.height * 0.5f;
                mOutRect.xMax = -mOutRect.xMin;
                mOutRect.yMax = -mOutRect.yMin;
                UpdateMask();
            }
        }

    }

    public void CloseMask()
    {
        if (m_Center != null)
        {
            m_Center.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Update does nothing until a target is stored here. A null target logs an error and keeps any
    /// earlier target, though the center has already been shown.
    /// </summary>
    public void InitMaskWithWidget(UIWidget targetWidget)
    {
        if (m_Center != null)
        {
            m_Center.gameObject.SetActive(true);
        }
        if (targetWidget == null)
        {
            Debug.LogError("SetMaskWithWidget targetWidget == null");
            return;
        }
        m_targetWidget = targetWidget;
    }

    private void UpdateMask()
    {
        // Measures the target in the space of this mask's parent transform.
        Bounds bounds = m_targetWidget.CalculateBounds (transform.parent);

        Vector2 boundsMin = Vector2.zero;
        Vector2 boundsMax = Vector2.zero;

        boundsMin.x = bounds.min.x + mBorderPadding.x;
        boundsMin.y = bounds.min.y + mBorderPadding.y;
        boundsMax.x = bounds.max.x - mBorderPadding.x;
        boundsMax.y = bounds.max.y - mBorderPadding.y;

        // Rounds the center to whole units. For example, bounds x from -51 to 50 with zero padding
        // gives Round(-0.5), which is 0, because Mathf.Round sends halves to the even number.
        mCenterPoint.x = Mathf.Round((boundsMin.x + boundsMax.x) / 2);
        mCenterPoint.y = Mathf.Round((boundsMin.y + boundsMax.y) / 2);

        int centerWidth = Mathf.CeilToInt(Mathf.Abs(boundsMin.x - boundsMax.x));
        int centerHeight = Mathf.CeilToInt(Mathf.Abs(boundsMin.y - boundsMax.y));

        // A target under 5 units across gets a 10-unit hole instead.
        if (centerWidth < 5)
        {
            centerWidth = 10;
        }
        if (centerHeight < 5)
        {
            centerHeight = 10;
        }

        // An odd size is bumped by one, so 101 becomes 102; the 10 set above is already even.
        if (centerWidth % 2 != 0)
        {
            centerWidth++;
        }
        if (centerHeight % 2 != 0)
        {
            centerHeight++;
        }

        m_Center.width = centerWidth;
        m_Center.height = centerHeight;
        m_Center.transform.localPosition = mCenterPoint;

        // Each strip runs from the padded bounds out to the outer rectangle. An outer xMin of -640
        // and a boundsMin.x of -50 give leftWidth 590. The strips use the unadjusted bounds, not
        // the minimum or even-rounded center size.
        int leftWidth = Mathf.CeilToInt(boundsMin.x - mOutRect.xMin);
        int rightWidth = Mathf.CeilToInt(mOutRect.xMax - boundsMax.x);
        int bottomHeight = Mathf.CeilToInt(boundsMin.y - mOutRect.yMin);
        int topHeight = Mathf.CeilToInt(mOutRect.yMax - boundsMax.y);

        // Each corner takes its side's width and its top or bottom height. The top and bottom
        // strips share the center's width, and the left and right strips share its height.
        m_TopLeft.width = leftWidth;
        m_TopLeft.height = topHeight;
        m_Top.width = centerWidth;
        m_Top.height = topHeight;
        m_TopRight.width = rightWidth;
        m_TopRight.height = topHeight;
        m_BottomLeft.width = leftWidth;
        m_BottomLeft.height = bottomHeight;
        m_Bottom.width = centerWidth;
        m_Bottom.height = bottomHeight;
        m_BottomRight.width = rightWidth;
        m_BottomRight.height = bottomHeight;
        m_Left.width = leftWidth;
        m_Left.height = centerHeight;
        m_Right.width = rightWidth;
        m_Right.height = centerHeight;

        NGUITools.AddWidgetCollider(m_TopLeft.gameObject);
        NGUITools.AddWidgetCollider(m_Top.gameObject);
        NGUITools.AddWidgetCollider(m_TopRight.gameObject);
        NGUITools.AddWidgetCollider(m_Left.gameObject);
        NGUITools.AddWidgetCollider(m_Right.gameObject);
        NGUITools.AddWidgetCollider(m_BottomLeft.gameObject);
        NGUITools.AddWidgetCollider(m_Bottom.gameObject);
        NGUITools.AddWidgetCollider(m_BottomRight.gameObject);
    }
}
