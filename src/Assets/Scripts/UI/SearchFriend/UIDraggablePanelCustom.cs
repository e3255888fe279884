using UnityEngine;

//拖动面板(搜索好友列表用)
public class UIDraggablePanelCustom : MonoBehaviour
{
    Vector3 mStartPosition;
    bool mStartKnown = false;

    void Awake()
    {
        mStartPosition = transform.localPosition;
        mStartKnown = true;
    }

    //回到列表顶部
    public void ResetPosition()
    {
        if (!mStartKnown)
        {
            Awake();
        }
        SpringPanel spring = GetComponent<SpringPanel>();
        if (spring != null)
        {
            spring.enabled = false;
        }
        transform.localPosition = mStartPosition;
    }
}
