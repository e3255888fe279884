/*
 * Runs one tutorial step: ShowMaskStep shows the tip, moves it to a position queued on the
 * GuideManager singleton, then clears it, and points the mask at the target widget. CloseMaskStep
 * also hides the mask's center, while CloseStep hides only the tip.
 */
using UnityEngine;

public class GuideMaskStep : MonoBehaviour
{
    public UIWidget m_targetWidget;

    public GuideMask m_GuideMask;

    public GameObject m_GuideTip;

    public void ShowMaskStep()
    {
        if (m_GuideTip != null)
        {
            m_GuideTip.SetActive(true);

            if (GuideManager.Instance().m_GuideTipPos != Vector3.zero)
            {
                Vector3 NewPos = GuideManager.Instance().m_GuideTipPos;
                // A zero vector means nothing is queued, so clearing it keeps later steps at their
                // own authored tip positions.
                GuideManager.Instance().m_GuideTipPos = Vector3.zero;

                m_GuideTip.transform.localPosition = NewPos;
                Debug.Log("ShowMaskStep set Guide tip  " + m_GuideTip.transform.localPosition);
            }
        }

        if (m_GuideMask != null && m_targetWidget != null)
        {
            m_GuideMask.InitMaskWithWidget(m_targetWidget);
        }
    }

    public void CloseMaskStep()
    {
        CloseStep();

        if (m_GuideMask != null)
        {
            m_GuideMask.CloseMask();
        }
    }

    public void CloseStep()
    {
        if (m_GuideTip != null)
        {
            m_GuideTip.SetActive(false);
        }
    }

    public void CloseTip()
    {
        if (m_GuideTip != null && m_targetWidget != null)
        {
            for (int i = 0; i < m_GuideTip.transform.childCount; i++)
            {
                Transform childTrans = m_GuideTip.transform.GetChild(i);
                // Only a direct child that is the target widget itself stays active.
                if (childTrans != m_targetWidget.transform)
                {
                    childTrans.gameObject.SetActive(false);
                }
            }
        }
    }
}
