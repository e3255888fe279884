/*
 * Runs a nail trap as a small state machine. startRun activates the object, starts the Jump
 * animation, disables the blocking collider and enters TRAPNAIL_JUMP. After fJumpMaxTime seconds,
 * Update switches to TRAPNAIL_STAND2 with the Stand2 animation and then holds. Enabling or
 * disabling clears both animator flags and turns the collider back on.
 */
using UnityEngine;

public class TrapNail : MonoBehaviour 
{
    public BoxCollider mCollider;
    private Animator mAnimator;
    
    private ETrapNailState  mNailState;
    private float fJumpTime = 0.0f;
    private float fJumpMaxTime = 1.3f;    //状态跳转时间

    public void startRun()
    {
        Debug.Log(string.Format("-----Time[{0}]-----", Time.time));
        // If the object was inactive, this runs Awake and OnEnable first, so their flag resets
        // happen before Jump is set below.
        gameObject.SetActive(true);
        if (null != mAnimator)
        {
            mAnimator.SetBool("Jump", true);
            mAnimator.SetBool("Stand2", false);
        }
        
        mNailState = ETrapNailState.TRAPNAIL_JUMP;
        fJumpTime = 0.0f;
        
        if (mCollider != null)
        {
            mCollider.enabled = false;
        }
    }
    void OnEnable()
    {
        if (mAnimator != null)
        {
            mAnimator.SetBool("Jump", false);
            mAnimator.SetBool("Stand2", false);
        }
        if (mCollider != null)
        {
            mCollider.enabled = true;
        }
    }

    /// <summary>
    /// Neither this nor OnEnable touches mNailState, so a re-enabled nail stays in its last state
    /// until startRun is called again.
    /// </summary>
    void OnDisable()
    {
        if (mAnimator != null)
        {
            mAnimator.SetBool("Jump", false);
            mAnimator.SetBool("Stand2", false);
        }
        if (mCollider != null)
        {
            mCollider.enabled = true;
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
        // Without an Animator the state never advances.
        if (null == mAnimator)
        {
            return;
        }
        
        switch(mNailState)
        {
        case ETrapNailState.TRAPNAIL_STAND1:
            {
                mAnimator.SetBool("Jump", false);
                mAnimator.SetBool("Stand2", false);
                
                break;
            }
        case ETrapNailState.TRAPNAIL_JUMP:
            {
                // Example: at 60 frames per second, about 78 frames pass before fJumpTime exceeds
                // 1.3 s and the state moves on.
                fJumpTime += Time.deltaTime;
                if (fJumpTime > fJumpMaxTime)
                {
                    fJumpTime = 0.0f;
                    mNailState = ETrapNailState.TRAPNAIL_STAND2;
                    mAnimator.SetBool("Jump", false);
                    mAnimator.SetBool("Stand2", true);
                }
                break;
            }
        case ETrapNailState.TRAPNAIL_STAND2:
            {
                break;
            }
        default:
            break;
        }
	}
}
