/*
 * Runs a collapse animation through two animator flags. Enabling the object sets Ani1, startRun
 * switches to Ani2, and disabling clears both so the next enable starts again from Ani1.
 */
using UnityEngine;

public class TrapCollapse : MonoBehaviour 
{
    private Animator mAnimator;

    public void startRun()
    {
        // Activating an inactive object runs OnEnable, which sets Ani1, before the switch to Ani2
        // below.
        gameObject.SetActive(true);        
        if (null != mAnimator)
        {
            mAnimator.SetBool("Ani1", false);
            mAnimator.SetBool("Ani2", true);
        }       
    }

    void OnEnable()
    {
        if(mAnimator != null) 
        {
            mAnimator.SetBool("Ani1", true);
            mAnimator.SetBool("Ani2", false);
        }
    }

    void OnDisable()
    {
        if(mAnimator != null) 
        {
            mAnimator.SetBool("Ani1", false);
            mAnimator.SetBool("Ani2", false); 
        }
    }
    
	// Use this for initialization
	void Awake () 
    {
        mAnimator = gameObject.GetComponent<Animator>();
        if (mAnimator == null)
        {
            Debug.LogError("-----TrapNail-----找不到动画控制器");
            return;
        }
	}
    
	// Update is called once per frame
	void Update () 
    {
        if (null == mAnimator)
        {
            return;
        }
        
	}
}
