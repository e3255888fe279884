/*
 * Drives the guide camera's Animator. The Animator is fetched once in Awake, and each public
 * setter writes one bool parameter, or the root-motion flag, so outside callers can move the
 * camera between animation states. Each setter skips quietly when no Animator was found.
 */
using UnityEngine;

public class GuideCamera : MonoBehaviour 
{
    private Animator m_animator;

	// Use this for initialization
	void Awake () 
    {
        m_animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Pressing C switches on the same "RunTogether" parameter that SetRunTogether controls.
        if (Input.GetKeyDown(KeyCode.C))
        {
            m_animator.SetBool("RunTogether", true);
        }
	}

    public void SetRunTogether(bool flag)
    {
        if (m_animator != null)
        {
            m_animator.SetBool("RunTogether", flag );
        }
    }

    public void SetGuideOnTheCar(bool flag)
    {
        if (m_animator != null)
        {
            m_animator.SetBool("GuideOnTheCar", flag);
        }
    }

    public void SetGuideFollowMe(bool flag)
    {
        if (m_animator != null)
        {
            m_animator.SetBool("GuideFollowMe", flag);
        }
    }

    public void SetGuideFollow(bool flag)
    {
        if (m_animator != null)
        {
            // The parameter written here is "CameraAni-Follow", which does not match the method's
            // name.
            m_animator.SetBool("CameraAni-Follow", flag);
        }
    }

    public void SetRunToBoss(bool flag)
    {
        if (m_animator != null)
        {
            m_animator.SetBool("RunToBoss", flag);
        }
    }

    public void SetGuideBossShow(bool flag)
    {
        if (m_animator != null)
        {
            m_animator.SetBool("GuideBossShow", flag);
        }
    }

    public void SetAnimatorRootMotion(bool flag)
    {
        if (m_animator != null)
        {
            m_animator.applyRootMotion = flag;
        }
    }
}
