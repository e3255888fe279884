/*
 * Drives a scripted car through a small state machine. startRun sets the first wheel animation
 * flag. Update waits mWheelWaitTime seconds, then sets the driving flag and moves the car along
 * its local z at mSpeed until it has covered mLineDistanceZ. Both flags are then cleared and the
 * car stops. SetCarState lets other code force any state.
 */
using UnityEngine;

public class MoveCar : MonoBehaviour
{
    public float mSpeed = 5;//速度
    public float mLineDistanceZ = 20;//直行距离
    public float mBrakeDistance = 10;//刹车距离
    public double mWheelWaitTime = 2.0d;//轮子转圈等待时间

    private Animator mAnimator = null;
    private EMoveCarState mState = EMoveCarState.MOVE_CAR_STOP;

    /// <summary>
    /// Seconds spent in the wheel state, reset to zero when straight driving takes over.
    /// </summary>
    private double mWheelWaitPass = 0;
    private Vector3 mDisplacement = new Vector3(0, 0, 0);

    float mPassDistanceZ = 0;
    float mPassBrakeDistance = 0;
    float mAcceleration = 0;
    void Awake()
    {
        mAnimator = GetComponent<Animator>();
        if (null == mAnimator)
        {
            Debug.LogError("MoveCar找不到动画控制器");
            return;
        }
        mState = EMoveCarState.MOVE_CAR_STOP;
        //位移s=(v^2-v0^2)/(2*a), (v0=0)
        mAcceleration = mSpeed * mSpeed / (2 * mBrakeDistance);
    }

    //开始移动
    public void startRun()
    {
        // Update picks this state up on the next frame and starts timing the wheel spin.
        mState = EMoveCarState.MOVE_CAR_WHEEL;
        mAnimator.SetBool("DoSmartAni1", true);
    }
    //设置状态
    public void SetCarState(EMoveCarState state)
    {
        mState = state;
    }

    void Update()
    {
        switch (mState)
        {
            //等待一圈转完
            case EMoveCarState.MOVE_CAR_WHEEL:
                mWheelWaitPass += Time.deltaTime;
                // With the default 2 seconds at 60 fps this switches after about 120 frames; any
                // overshoot is dropped when the timer resets.
                if (mWheelWaitPass >= mWheelWaitTime)
                {
                    mWheelWaitPass = 0;
                    mState = EMoveCarState.MOVE_CAR_LINE;
                    mAnimator.SetBool("DoSmartAni2", true);
                }
                break;
            //直行
            case EMoveCarState.MOVE_CAR_LINE:
                // A per-frame step in local space, so the car drives along its own forward axis at
                // 5 units per second by default.
                mDisplacement.z = mSpeed * Time.smoothDeltaTime;
                transform.Translate(mDisplacement);
                mPassDistanceZ += mDisplacement.z;
                // The defaults give 20 / 5 = 4 seconds of driving. The counter and step reset so
                // the next startRun drives the full distance again.
                if (mPassDistanceZ >= mLineDistanceZ)
                {
                    mState = EMoveCarState.MOVE_CAR_STOP;
                    mAnimator.SetBool("DoSmartAni2", false);
                    mAnimator.SetBool("DoSmartAni1", false);
                    mDisplacement.z = 0;
                    mPassDistanceZ = 0;
                }
                break;
            //刹车
            case EMoveCarState.MOVE_CAR_BRAKE:
            break;
        }
    }


}
