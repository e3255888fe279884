/*
 * Runs one timed step of the guide. Each time the object is enabled, a wait starts, and after it
 * the go-on object is shown and touches are accepted. A touch then swaps the description for the
 * operation panel, briefly shows the NPC line, and reports to GuideManager.
 */
using UnityEngine;
using System.Collections;

public class GuideGoOn : MonoBehaviour 
{
    public GameObject m_GoOn;
    public GameObject m_Operation;
    public GameObject m_Description;


    private bool m_allowTouch = false;
    public GameObject m_NPCSay;

    public float m_waitTime = 3f;
    public float m_waitNPCSayShowTime = 2f;

    private void OnEnable()
    {
        StartCoroutine(openGoOnLater());
        // Resetting after StartCoroutine is still in time, because the coroutine's first step only
        // yields. Re-enabling the object therefore restarts the delay with touches blocked.
        m_allowTouch = false;
    }

    IEnumerator openGoOnLater()
    {
        yield return new WaitForSeconds(m_waitTime);
        if (m_GoOn != null)
        {
            m_GoOn.SetActive(true);
        }
        m_allowTouch = true;
    }

    public void OnTouchCollider()
    {
        if (m_allowTouch)
        {
            if (m_Description != null)
            {
                m_Description.SetActive(false);
            }

            if (m_Operation != null)
            {
                m_Operation.SetActive(true);
                if (m_NPCSay != null)
                {
                    // This is reached only when m_Operation is set. The NPC line hides itself
                    // after m_waitNPCSayShowTime seconds (2 by default).
                    StartCoroutine(ShowNPCSay());
                }
            }
            GuideManager.Instance().OnGoOnTouchCollider();
        }
    }

    //the panel's collider sends its touch here (NGUI's button message in the prefab)
    void OnClick()
    {
        OnTouchCollider();
    }

    IEnumerator ShowNPCSay()
    {
        if (m_NPCSay == null)
        {
            yield break;
        }
        m_NPCSay.SetActive(true);
        yield return new WaitForSeconds(m_waitNPCSayShowTime);
        m_NPCSay.SetActive(false);
    }
}
