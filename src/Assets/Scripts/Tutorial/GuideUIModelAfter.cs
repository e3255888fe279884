/*
 * Routes tutorial step changes to the GuideMaskStep components under GuidePanel. Awake keys each
 * component by its child's name minus the first four characters and caches the GuideManager.
 * OnEnable and OnDisable subscribe and unsubscribe OnStepChange. A shown, known step gets
 * ShowMaskStep while every other step only hides its tip; hiding, or an unknown step, closes the
 * tips and masks of all steps.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuideUIModelAfter : MonoBehaviour
{
    private Dictionary<string, GuideMaskStep> m_Steps = new Dictionary<string, GuideMaskStep>();
    
    private GuideManager m_GuideManager;
    private string m_step;

    void Awake()
    {
        Transform guidePanel = transform.FindChild("GuidePanel");
        if (!guidePanel)
        {
            Debug.LogError("GuidePanel null");
            return;
        }

        {
            GameObject stepPanel;
            for (int i = 0; i < guidePanel.childCount; ++i)
            {
                stepPanel = guidePanel.GetChild(i).gameObject;
                if (stepPanel != null)
                {
                    GuideMaskStep gm = stepPanel.GetComponent<GuideMaskStep>();
                    // A child without a GuideMaskStep is logged and left out of the table.
                    if (gm != null)
                    {
                        string stepNum = stepPanel.name.Substring(4);
                        m_Steps[stepNum] = gm;
                    }
                    else
                    {
                        Debug.LogError("Step index " + i + " error GuideMaskStep null");
                    }
                }
                else
                {
                    Debug.LogError("Step index " + i + " error");
                }
            }
        }

        m_GuideManager = GuideManager.Instance();
        m_step = m_GuideManager.m_CurrentStep;
    }

    void OnEnable()
    {
        if (m_GuideManager)
            m_GuideManager.OnStepChange += OnStepChange;
    }

    void OnDisable()
    {
        if (m_GuideManager)
            m_GuideManager.OnStepChange -= OnStepChange;
    }

    public void SetStepUI(string step, bool show)
    {
        // The other steps keep their mask centers active here, because CloseStep hides only the
        // tip.
        if (show && m_Steps.ContainsKey(step))
        {
            foreach (string key in m_Steps.Keys)
            {
                if (key == step)
                {
                    m_Steps[step].ShowMaskStep();
                }
                else
                {
                    m_Steps[key].CloseStep();
                }
            }
        }
        else
        {
            foreach (string key in m_Steps.Keys)
            {
                m_Steps[key].CloseMaskStep();
            }
        }

        Debug.Log("SetStepUI " + step + " " + show);       
    }

    public void OnStepChange(string step, bool flag)
    {
        m_step = step;
        SetStepUI(step, flag);

        Debug.Log("OnStepChange SetStepUI " + step + " " + flag);  
    }

    public void OnGuideFinishPress()
    {
        // Marks the tutorial as ended by writing this step name to the manager.
        GuideManager.Instance().m_CurrentStep = "22_1_GuideEnd";
    }

    public void CloseOneVOnePrepareTip()
    {
        // Does nothing if no child produced this key; otherwise hides that step's tip children
        // apart from its target widget.
        if (m_Steps.ContainsKey("11_3_OneVOnePrepare"))
        {
            m_Steps["11_3_OneVOnePrepare"].CloseTip();
        }
    }
}
