/*
 * On start, this rotates the child named "Cube" from a 26.8° pitch to 18° over rotateMoveTime
 * seconds, then holds it there.
 */
using UnityEngine;

public class camdd : MonoBehaviour
{
    private GameObject cub;
     Quaternion m_QStart = Quaternion.Euler(26.8018f,0f,0f);
 Quaternion m_QTarget = Quaternion.Euler(26.8018f,0f,0f);
 Quaternion m_originRotation = Quaternion.Euler(26.8018f, 0f, 0f);
Quaternion m_HoleRotation = Quaternion.Euler(18, 0f, 0f);
 float m_QLerpT = 0f;
 private float rotateMoveTime = 1.0f;
    void Start()
    {
        cub = this.transform.Find("Cube").gameObject;
        m_QLerpT = 0f;
         m_QStart = m_originRotation;
        m_QTarget = m_HoleRotation;
    }

    void Update()
    {
         // The blend factor grows by smoothDeltaTime / 1.0 each frame and is clamped to 1. At 60
         // fps it reaches the target after about 60 frames and stays there.
         m_QLerpT = Mathf.Clamp01(m_QLerpT + Time.smoothDeltaTime / rotateMoveTime);
            cub.transform.rotation = Quaternion.Lerp(m_QStart, m_QTarget, m_QLerpT);
    }

}
