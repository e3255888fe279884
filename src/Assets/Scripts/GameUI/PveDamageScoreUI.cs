/*
 * Pop-up damage number for a boss hit. SetBosshit writes the negated value on either the critical
 * or the normal label and hides the other one. It then activates the object and replays every
 * tweener under it by broadcasting Reset and Play(true). OnTweenEnd only hides the object again.
 */
using UnityEngine;

public class DamageScoreItem : MonoBehaviour
{
    public UILabel m_NormalHit;
    public UILabel m_CriticalHit;

    public void OnTweenEnd()
    {
        gameObject.SetActive(false);
    }

    public void SetBosshit(int hit, bool bCritial)
    {
        // Both labels are needed, because each branch toggles both.
        if (!m_NormalHit || !m_CriticalHit)
        {
            return;
        }
        // Hits arrive positive and are shown negative: 250 becomes "-250".
        int mHit = -1 * hit;
        string mShow = mHit.ToString();

        if (bCritial)
        {
            // Visibility is swapped only when the wanted label is inactive, so repeated hits of
            // the same kind skip the SetActive calls.
            if (m_CriticalHit.gameObject.activeSelf == false)
            {
                m_CriticalHit.gameObject.SetActive(true);
                m_NormalHit.gameObject.SetActive(false);
            }
            m_CriticalHit.text = mShow;
        }
        else
        {
            if (m_NormalHit.gameObject.activeSelf == false)
            {
                m_NormalHit.gameObject.SetActive(true);
                m_CriticalHit.gameObject.SetActive(false);
            }
            m_NormalHit.text = mShow;
        }
        

        gameObject.SetActive(true);
        gameObject.BroadcastMessage("Reset", SendMessageOptions.DontRequireReceiver);
        gameObject.BroadcastMessage("Play", true, SendMessageOptions.DontRequireReceiver);
    }

}
