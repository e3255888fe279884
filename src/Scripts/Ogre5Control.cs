/*
 * Drives the boss's reactions to knife slashes. Awake caches the Animator, the Knife on the
 * GameCamera object, four animator bool ids (die and three hits), the master's
 * MasterGameController, the first child renderer's shared material colour and the Effect02 child.
 * While enabled it listens to the knife's onKnifHit and the controller's onMainStateChange. Every
 * 5th slash plays a hit animation, every 11th flashes the material, and every 7th moves the effect
 * and spawns effect 40. Entering FinalBoss plays the die animation after a delay.
 */
using UnityEngine;
using System.Collections;

public class Ogre5Control : MonoBehaviour {
    private Animator m_animator;
    /// <summary>
    /// Index 0 holds the die bool; indices 1 to 3 hold the hit bools.
    /// </summary>
    int[] m_AnimIds = new int[4];

    private Knife m_Knife;
    private MasterGameController m_rc;
    private bool m_bIsPlaying;
    private int m_currentId;

    private const float m_fHitColorA = 0.4f;

    private Material m_material;
    private Transform m_EffectTrans;
    private Color m_srcColor = new Color(1, 1, 1, 1);
    private Color m_curColor = new Color(1, 1, 1, 1);
    void Awake()
    {
        m_animator = GetComponent<Animator>();

        GameObject CameraObj = GameObject.Find("GameCamera");
        if (CameraObj != null)
        {
            m_Knife = CameraObj.GetComponent<Knife>();
        }
        else
        {
            Debug.LogError("Ogre5Control can't find GameCamera");
        }

        m_AnimIds[0] = HashIDs.Instance().DieBool;
        m_AnimIds[1] = HashIDs.Instance().Hit1Bool;
        m_AnimIds[2] = HashIDs.Instance().Hit2Bool;
        m_AnimIds[3] = HashIDs.Instance().Hit3Bool;

        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
            m_rc = master.gameObject.GetComponent<MasterGameController>();
        }
        else
        {
            Debug.LogError("master null");
        }

        Renderer ren = transform.GetComponentInChildren<Renderer>();
        if (ren != null)
        {
            m_material = ren.sharedMaterial;

            Color tmp = m_material.GetColor("_Color");

            m_srcColor.r = tmp.r;
            m_srcColor.g = tmp.g;
            m_srcColor.b = tmp.b;
            m_srcColor.a = tmp.a;
        }

        m_EffectTrans = transform.FindChild("Effect02");
        if (m_EffectTrans == null)
        {
            Debug.LogError("Ogre5Control5Control Effect02 null");
        }
    }

    void OnEnable()
    {
        if (m_Knife != null)
        {
            m_Knife.onKnifHit += onKnifHit;
        }
        if (m_rc != null)
        {
            m_rc.onMainStateChange += onMasterMainStateChange;
        }
    }

    void OnDisable()
    {
        if (m_Knife != null)
        {
            m_Knife.onKnifHit -= onKnifHit;
        }
        if (m_rc != null)
        {
            m_rc.onMainStateChange -= onMasterMainStateChange;
        }
    }

    private void onKnifHit(int hits, Vector2 pos,Vector2 direction, Vector3 knifePos)
    {
		// The tests are independent. For example, hit 35 both animates (35 % 5) and spawns the
		// effect (35 % 7), and hit 55 animates and flashes.
		if (hits % 5 == 0)
		{
            StartCoroutine(SetAnim());
		}
		if (hits % 11 == 0)
		{
            OnHit();
		}
        if (hits % 7 == 0)
        {
            m_EffectTrans.position = knifePos;
            MonsterEffect.Instance().NewEffect(40, transform);
        }
    }

    private void onMasterMainStateChange(MainState state)
    {
        if (state == MainState.FinalBoss)
        {
            // A trigger collider stops blocking during the death sequence; playDie makes it solid
            // again afterwards.
            collider.isTrigger = true;
            StartCoroutine(playDie());
        }
    }

    private IEnumerator SetAnim()
    {
        if (!m_bIsPlaying)
        {
            // Cycles through hit indices 2, 1, 3, 2… starting from 0, so it always stays in 1 to 3
            // and never picks the die bool.
            m_currentId = (m_currentId + 1) % 3 + 1;

            m_bIsPlaying = true;
            // The bool is held for one frame so the animator sees a single pulse. m_bIsPlaying
            // then blocks new hit animations for 0.2 s more, and calls in that window are dropped.
            m_animator.SetBool(m_AnimIds[m_currentId], true);
            yield return null;
            m_animator.SetBool(m_AnimIds[m_currentId], false);

            yield return new WaitForSeconds(0.2f);
            m_bIsPlaying = false;
        }
        yield break;
    }

    IEnumerator playDie()
    {
        yield return new WaitForSeconds(1.2f);
        // The same one-frame pulse, fired 1.2 s after the call; 2 s later the collider is made
        // solid again.
        m_animator.SetBool(m_AnimIds[0], true);
        yield return null;
        m_animator.SetBool(m_AnimIds[0], false);

		yield return new WaitForSeconds(2);
        collider.isTrigger = false;
    }

    public void PlayDieImmediately()
    {
        StartCoroutine(playDie());
    }

    private void OnHit()
    {
        // Skipped when Awake found no renderer.
        if (m_material != null)
        {
            StartCoroutine(HitColor());
        }
    }

    IEnumerator HitColor()
    {
        // Lowers alpha by 0.4 for 0.1 s, for example from 1.0 to 0.6, then restores the colour
        // read in Awake. Because the material is shared, every renderer using it flashes too.
        m_curColor = m_srcColor;
        m_curColor.a -= m_fHitColorA;
        m_material.SetColor("_Color", m_curColor);

        yield return new WaitForSeconds(0.1f);
        m_material.SetColor("_Color", m_srcColor);

        yield break;
    }
}
