/*
 * Pooled enemy that drops from above a spawn anchor onto the terrain, pauses, then runs forward
 * until its lifetime expires. Initialize positions it, resets its state and finds the landing
 * point with a downward raycast. Update counts down the lifetime and steps through three phases:
 * falling, waiting and moving. On expiry it disables and deactivates itself, which is how
 * PVEEnemyManager recognises it as free.
 */
using UnityEngine;

public class PVEFallDownEnemy : MonoBehaviour
{
	/// <summary>
	/// Fall speed in units per second; with terrain at the anchor's height, the default 30-unit
	/// drop takes about 0.3 s.
	/// </summary>
	public float mSpeedDownY = 100;
    public float mOriHeight = 30.0f;
	public float mSpeedZ = 3;
	public float mDownWaitTime = 0.3f;
	
	float m_totalTime;
	//移动方向
	EPVEFallEnemyState mDirection;
	private Animator mAnimator;

	/// <summary>
	/// Per-frame step reused by every phase; Initialize clears it so a leftover z step does not
	/// carry into the next fall.
	/// </summary>
	private Vector3 mDisplacement;
	private float mDownWaitPast;
    public float m_LifeTime = 5;
    private Vector3 m_hitPoint;
    void Awake()
    {
        mAnimator = GetComponent<Animator>();
        if (mAnimator == null)
        {
            Debug.LogError("PVEFallDownEnemy GetComponent<Animator>() return is null");
        }
        mDisplacement = new Vector3(0f, 0f, 0f);
        // Starts disabled and inactive, so fresh pool instances are hidden and count as free until
        // Initialize.
        base.enabled = false;
        gameObject.SetActive(false);
    }

    public void  Initialize(Transform parent, float speed, int distanceZ)
	{
        // Spawns mOriHeight above the anchor and 5 + distanceZ ahead of it on z; for example,
        // distanceZ 5 gives 10.
        base.transform.position = new Vector3(parent.position.x, parent.position.y + mOriHeight, parent.position.z + 5 + distanceZ);
		base.transform.rotation = parent.rotation;
        m_totalTime = m_LifeTime;
		base.enabled = true;

        mDisplacement.x = 0;
        mDisplacement.y = 0;
        mDisplacement.z = 0;
        mDownWaitPast = 0;
        mAnimator.SetBool("Run2", false);
        gameObject.SetActive(true);

        RaycastHit vHit;
        // Casts 50 units down against the Terrain layer; on a miss, the landing point is 4 units
        // below the spawn.
        if (Physics.Raycast(base.transform.position, Vector3.down, out vHit, 50, 1 << LayerMask.NameToLayer("Terrain")))
        {
            m_hitPoint = vHit.point;
        }
        else
        {
            m_hitPoint = base.transform.position + 4*Vector3.down;
        }
		mDirection = EPVEFallEnemyState.PVE_ENEMY_MOVE_DIRECTION_DOWN;
		
    }
    void Update()
    {
        // The lifetime counts from Initialize across all phases, so a long fall or wait shortens
        // the run.
        m_totalTime -= Time.deltaTime;
        if (m_totalTime <= 0)
	    {
		    mDirection = EPVEFallEnemyState.PVE_ENEMY_MOVE_DIRECTION_STOP;
		    base.enabled = false;
		    mDisplacement.x = 0;
		    mDisplacement.y = 0;
		    mDisplacement.z = 0;
		    mDownWaitPast = 0;
		    mAnimator.SetBool("Run2", false);
            gameObject.SetActive(false);
            return;
	    }
        switch (mDirection)
        {
            case EPVEFallEnemyState.PVE_ENEMY_MOVE_DIRECTION_DOWN:
                mDisplacement.y = -mSpeedDownY * Time.smoothDeltaTime;
                // Snaps to the landing point when the next step would pass it, so the enemy never
                // sinks below it; the landing effect and camera shake run once, on that frame.
                if (base.transform.position.y + mDisplacement.y <= m_hitPoint.y)
                {
                    base.transform.position = m_hitPoint;
                    mDirection = EPVEFallEnemyState.PVE_ENEMY_MOVE_DIRECTION_DOWN_WAIT;
                    mDisplacement.y = 0;
                    MonsterEffect.Instance().NewEffect(41, base.transform);
                    BaseCameraManager.Instance().CrashShake();
                }
                else
                {
                    base.transform.Translate(mDisplacement);
                }
                break;
            case EPVEFallEnemyState.PVE_ENEMY_MOVE_DIRECTION_DOWN_WAIT:
                if (mDownWaitPast >= mDownWaitTime)
                {
                    mDownWaitPast = 0;
                    mDirection = EPVEFallEnemyState.PVE_ENEMY_MOVE_DIRECTION_MOVE;
                }
                else
                {
                    mDownWaitPast += Time.deltaTime;
                }
                break;
            case EPVEFallEnemyState.PVE_ENEMY_MOVE_DIRECTION_MOVE:
                mAnimator.SetBool("Run2", true);
                // Translate uses local space by default, so the run follows the rotation copied
                // from the anchor.
                mDisplacement.z = mSpeedZ*Time.smoothDeltaTime;
                base.transform.Translate(mDisplacement);
                break;
            default:
                break;
        }
    }
}
