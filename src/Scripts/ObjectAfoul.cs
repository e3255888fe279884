/*
 * Knocks an object flying when Excute is called. It saves the parent's local transform, picks a
 * random spin axis and a launch direction that points mostly forward and slightly up, and turns
 * off every collider under the parent. It then plays an impact sound and starts a two-second
 * timer. While active, Update spins and moves the parent each frame. When the timer ends or the
 * component is disabled, the colliders come back on, and the timer also hides the parent.
 */
using UnityEngine;
using System.Collections;

public class ObjectAfoul : MonoBehaviour
{
    public Transform m_parent;
    private Vector3 m_RotateAxis = Vector3.zero;
    private Vector3 m_TranslateDir = Vector3.zero;
    private bool m_bIsExcute;

    private Vector3 m_position;
    private Quaternion m_rotation;
    private Vector3 m_scale;
    private float m_fRotateSpeed = 8;
    private float m_fTranslateSpeed = 0.6f;
    private float m_fTranslateZRange = 3;

    private Collider[] m_colliders = null;
    public void Awake()
    {
        if (m_parent != null)
        {
            // Colliders are gathered once here, so only those present under the parent at Awake
            // are toggled later.
            m_colliders = m_parent.GetComponentsInChildren<Collider>();
        }
    }

    public void Excute()
    {
        m_bIsExcute = true;
        if (m_parent == null)
        {
            return;
        }
        m_position = m_parent.localPosition;
        m_rotation = m_parent.localRotation;
        m_scale = m_parent.localScale;

        // One float argument selects the float overload, so each axis component falls in -1 to 1
        // before normalising.
        m_RotateAxis.x = Random.Range(-1, 1.0f);
        m_RotateAxis.y = Random.Range(-1, 1.0f);
        m_RotateAxis.z = Random.Range(-1, 1.0f);
        m_RotateAxis.Normalize();

        m_TranslateDir.x = Random.Range(-5f, 5.0f);
        m_TranslateDir.y = Random.Range(1.0f, 2f);
        // z between 9 and 10 against x of at most ±5 keeps the launch mostly forward. For example,
        // (5, 1, 9) normalises to about (0.48, 0.10, 0.87).
        m_TranslateDir.z = Random.Range(9.0f, 10.0f);
        m_TranslateDir.Normalize();
        if (m_colliders != null)
        {
            for (int i = 0; i < m_colliders.Length; ++i)
            {
                m_colliders[i].enabled = false;
            }
        }
        AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_MOTO_IMPACT);
        StartCoroutine(StopExcute());
    }


    void Update()
    {
        if (!m_bIsExcute)
        {
            return;
        }
        if (null == m_parent)
        {
            return;
        }

        // Steps are per frame rather than per second: 8 degrees and 0.6 units on every Update.
        m_parent.Rotate(m_RotateAxis, m_fRotateSpeed, Space.Self);
        m_parent.Translate(m_TranslateDir * m_fTranslateSpeed, Space.World);
    }

    IEnumerator StopExcute()
    {
		// wait 2.0 seconds
		yield return new WaitForSeconds(2.0f);
        m_bIsExcute = false;
        if (m_colliders != null)
        {
            for (int i = 0; i < m_colliders.Length; ++i)
            {
                m_colliders[i].enabled = true;
            }
        }
        if (null != m_parent && m_parent.gameObject.activeSelf)
            m_parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs whenever the component or its object is disabled, possibly before the timer ends, so
    /// colliders are restored here too; null entries are skipped for colliders destroyed in the
    /// meantime.
    /// </summary>
    void OnDisable()
    {
        m_bIsExcute = false;
        if (m_colliders != null)
        {
            for (int i = 0; i < m_colliders.Length; ++i)
            {
                if (null != m_colliders[i])
                    m_colliders[i].enabled = true;
            }
        }
    }
}
