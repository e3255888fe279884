/*
 * Moves a monster forward and reacts to hero contacts. startRun, called by a trigger, looks up the
 * master and its MasterGameController, activates the monster at the given local position and
 * starts its walk animation. Update does nothing until those lookups succeed, and it pauses while
 * the controller is in the Crash state. Each hero contact uses up one of mKillTime: the last one
 * hides the monster and destroys its parent, while earlier ones make it run faster for
 * mSpeedupTime seconds. The monster also removes itself once it is more than 20 units behind the
 * master on z.
 */
using UnityEngine;

public class MoveMonster : MonoBehaviour
{
    public float mSpeed = 5;//速度
    /// <summary>
    /// Number of hero contacts needed to remove the monster; at 0, further contacts are ignored.
    /// </summary>
    public int mKillTime = 1;
    public double mSpeedupTime = 1.0;
    public float mAddSpeed = 5;

    private EMoveMonsterState mMonsterState;
    private Animator mAnimator = null;

    private Master mMaster = null;
    private MasterGameController mController = null;

    private double mPastSpeedupTime = 0;
    private Vector3 mDisplacement = new Vector3(0, 0, 0);


    public void startRun(Vector3 position)
    {
        mMaster = CharacterManager.Instance().GetMaster();
        if (mMaster != null)
        {
            mController = mMaster.gameObject.GetComponent<MasterGameController>();
        }

        gameObject.SetActive(true);
        transform.localPosition = position;
        if (null != mAnimator)
        {
            mAnimator.SetBool("Ogre4Walk", true);
        }
    }

    void OnTriggerEnter(Collider collisionInfo)
    {
        int layerIndex = collisionInfo.gameObject.layer;
		
        if (layerIndex == LayerMask.NameToLayer("Hero0")
         || layerIndex == LayerMask.NameToLayer("Hero1")
         || layerIndex == LayerMask.NameToLayer("Hero2")
         || layerIndex == LayerMask.NameToLayer("Hero3"))
        {
            if (mController == null || mController.m_MainState == MainState.Crash)
            {
                return;
            }
            // Keeps the counter from going below zero once the monster is already being removed.
            if (mKillTime == 0)
                return;
            mKillTime--;
            if (mKillTime == 0)
            {
                mMonsterState = EMoveMonsterState.MOVE_MONSTER_NOMAL;

                gameObject.SetActive(false);
                // Destroying the parent removes this object together with anything else under it.
                Destroy(transform.parent.gameObject);

                return;
            }
            // A contact that leaves kills remaining restarts the boost timer, so repeated hits
            // extend the speed-up.
            mPastSpeedupTime = 0;
            mMonsterState = EMoveMonsterState.MOVE_MONSTER_SPEEDUP;
        }
    }
    void Awake()
    {
        mAnimator = GetComponent<Animator>();
        if (null == mAnimator)
        {
            Debug.LogError("MoveMonster找不到动画控制器");
            return;
        }
    }

    void Update()
    {
        if (null == mMaster || mController == null)
        {
            return;
        }
		if(mController.m_MainState==MainState.Crash)
		{
			return;
		}
        switch (mMonsterState)
        {
            case EMoveMonsterState.MOVE_MONSTER_NOMAL:
                mDisplacement.z = mSpeed * Time.smoothDeltaTime;
                transform.Translate(mDisplacement);
                break;
            case EMoveMonsterState.MOVE_MONSTER_SPEEDUP:
                // The boost lasts mSpeedupTime seconds. The frame that ends it still moves at
                // boosted speed, then the walk flag is set again.
                mPastSpeedupTime += Time.deltaTime;
                if (mPastSpeedupTime >= mSpeedupTime)
                {
                    mPastSpeedupTime = 0;
                    mMonsterState = EMoveMonsterState.MOVE_MONSTER_NOMAL;
                    if (null != mAnimator)
                    {
                        mAnimator.SetBool("Ogre4Walk", true);
                    }
                }
                // Boosted movement runs along world +z, unlike normal walking along the monster's
                // own forward axis; the defaults give 10 units per second instead of 5.
                mDisplacement = (mSpeed + mAddSpeed) * Time.smoothDeltaTime * Vector3.forward;
                transform.Translate(mDisplacement, Space.World);
                break;
        }
        // Positive when the monster is behind the master. For example, master at z 130 and monster
        // at 105 gives 25, so the monster is removed.
        float z = mMaster.transform.position.z - transform.position.z;
        if (z > 20)
        {
            gameObject.SetActive(false);
            Destroy(transform.parent.gameObject);
            return;
        }
    }
}
