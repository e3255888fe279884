/*
 * Drives a bridge trap's animator and blocking collider. startRun switches the animation to
 * DuanQiao and turns the collider off. Enabling or disabling the object restores DuanQiao2 and
 * turns the collider back on.
 */
using UnityEngine;

public class TrapBridge : MonoBehaviour 
{
    public BoxCollider mCollider;
    private Animator mAnimator;

    public void startRun()
    {
        // If the object was inactive, this activation runs OnEnable first, which sets the restored
        // state; the SetBool calls below then override it.
        gameObject.SetActive(true);
        if (null != mAnimator)
        {
            mAnimator.SetBool("DuanQiao", true);
            mAnimator.SetBool("DuanQiao2", false);
        }
        else
        {
            // Retries GetComponent when no Animator is cached yet, then applies the same flags.
            mAnimator = GetComponent<Animator>();
            if (mAnimator != null)
            {
                mAnimator.SetBool("DuanQiao", true);
                mAnimator.SetBool("DuanQiao2", false);
            }
        }
        if (mCollider != null)
        {
            mCollider.enabled = false;
        }
    }
    void OnEnable()
    {
        if (mAnimator != null)
        {
            mAnimator.SetBool("DuanQiao2", true);
            mAnimator.SetBool("DuanQiao", false);
        }
        if (mCollider != null)
        {
            mCollider.enabled = true;
        }
    }
    void OnDisable()
    {
        if (mAnimator != null)
        {
            mAnimator.SetBool("DuanQiao2", true);
            mAnimator.SetBool("DuanQiao", false);
        }
        if (mCollider != null)
        {
            mCollider.enabled = true;
        }
    }
    
	// Use this for initialization
	void Awake () 
    {
        mAnimator = GetComponent<Animator>();
        if (mAnimator == null)
        {
            Debug.LogError("-----TrapBridge-----找不到动画控制器");
            return;
        }
	}
}
