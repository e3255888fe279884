/*
 * Drives a monster through one drop-and-return cycle. It falls from its start point onto the
 * terrain below, pauses, runs forward along its own z axis, pauses again, rises to its start
 * height, then hides itself and re-enables the trigger that released it. Update runs this cycle as
 * a state machine on mDirection. OnEnable finds the landing point and restarts the cycle at the
 * falling state. While the master is stopped in guide mode, Update does nothing, so the monster
 * freezes mid-cycle.
 */
using UnityEngine;

public class FallMonster : MonoBehaviour 
{
	public GameObject		mTrigger;

	/// <summary>
	/// Speeds are per second; each frame moves by speed times Time.smoothDeltaTime.
	/// </summary>
	public float			mSpeedDownY = 200.0F;
	public float			mSpeedUpY = 20.0F;
	public float			mSpeedZ = 2.0F;

	public float			mMoveDistanceZ = 10.0F;
	public double			mDownWaitTime = 0.5;
	public double			mUpWaitTime = 0.5;

	private EMoveDirection	mDirection = EMoveDirection.MOVE_DIRECTION_DOWN;
	private Animator		mAnimator;

	private float			mDownWaitPast = 0.0F;
	private float			mUpWaitPast = 0.0F;

	/// <summary>
	/// Distance covered along z in the current cycle, checked against mMoveDistanceZ.
	/// </summary>
	private float			ranDistanceZ;
	
	private Vector3			oriPosition;
	private Vector3			mDisplacement;

	private Vector3			m_hitPoint;

    private MasterGameController    m_rc;

    private byte m_nGameMode;

	void Awake() 
	{
		mAnimator = GetComponent<Animator>();
        Master tmp = CharacterManager.Instance().GetMaster();
        if (tmp != null)
        {
            m_rc = tmp.gameObject.GetComponent<MasterGameController>();
            m_nGameMode = tmp.nGameMode;
        }
        else
        {
            Debug.LogError("master null");
        }
	}

	void Start () 
	{
		ranDistanceZ = 0.0F;

		oriPosition = transform.localPosition;
		mDisplacement = new Vector3(0, 0, 0);
	}

	public void SetMoveDirection(EMoveDirection direction)
	{
		mDirection = direction;
	}

	void OnEnable()
	{
		ranDistanceZ = 0.0F;
		RaycastHit hitInfo;
		// Searches up to 50 units straight down, against the Terrain layer only. With no hit, the
		// monster lands 4 units below where it was enabled.
		if (Physics.Raycast(transform.position, Vector3.down, out hitInfo, 50.0f, 1 << LayerMask.NameToLayer("Terrain")))
		{
			m_hitPoint = hitInfo.point;
		}
		else
		{
			m_hitPoint = transform.position + 4.0F * Vector3.down;
		}

		// 开启时从上到下
		mDirection = EMoveDirection.MOVE_DIRECTION_DOWN;
	}

	void OnDisable()
	{
		// 置为初始位置
		transform.localPosition = oriPosition;
		if (mAnimator != null)
		{
			mAnimator.SetBool("Run2", false);
			mAnimator.SetBool("Run3", false);
		}

		gameObject.SetActive(false);
		mTrigger.SetActive(true);
		ranDistanceZ = 0.0F;
	}

	/// <summary>
	/// True only in guide mode while the master controller reports GuideMasterStop.
	/// </summary>
	private bool GuideTest()
	{
		if (m_nGameMode == ((byte)GameMode.GAME_MODE_GUIDE))
		{
			if (m_rc != null)
			{
				return m_rc.m_MainState == MainState.GuideMasterStop;
			}
			
			return false;
		}
		
		return false;
	}

	void Update () 
	{
        if (GuideTest())
        {
            return;
        }

		switch (mDirection)
		{
			case EMoveDirection.MOVE_DIRECTION_DOWN:
			{
				mDisplacement.y = -mSpeedDownY * Time.smoothDeltaTime;

				// Snaps onto the landing point rather than overshooting it. At speed 200 and 0.016
				// s a frame, a step is 3.2 units, so the last step is clipped. Landing fires the
				// effect, sound and shake once, and zeroing y keeps the later z moves level.
				if (transform.position.y + mDisplacement.y <= m_hitPoint.y)
				{
					transform.position = m_hitPoint;
					mDirection = EMoveDirection.MOVE_DIRECTION_DOWN_WAIT;
					mDisplacement.y = 0.0F;
					MonsterEffect.Instance().NewEffect((uint)MonsterType.MONSTER_FALL, transform);
					AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_MONSTER_DOWN);
                    BaseCameraManager.Instance().MonsterShake();
				}
				else
				{
					transform.Translate(mDisplacement);
				}
			}
			break;
			case EMoveDirection.MOVE_DIRECTION_DOWN_WAIT:
			{
				// Wait timers add deltaTime and reset when they expire, so the next cycle starts
				// from zero.
				if (mDownWaitPast >= mDownWaitTime)
				{
					mDownWaitPast = 0.0F;
					mDirection = EMoveDirection.MOVE_DIRECTION_BACK;
					mAnimator.SetBool("Run2", true);
				}
				else
				{
					mDownWaitPast += Time.deltaTime;
				}
			}
			break;
			case EMoveDirection.MOVE_DIRECTION_BACK:
			{
				mDisplacement.z = mSpeedZ * Time.smoothDeltaTime;
				transform.Translate(mDisplacement);
				ranDistanceZ += mDisplacement.z;
				// With the defaults, 10 units at 2 per second takes about five seconds before the
				// Run3 pose and the second wait.
				if (ranDistanceZ >= mMoveDistanceZ)
				{
					mAnimator.SetBool("Run3", true);
					mDirection = EMoveDirection.MOVE_DIRECTION_UP_WAIT;
					mDisplacement.z = 0.0F;
				}
			}
			break;
			case EMoveDirection.MOVE_DIRECTION_UP_WAIT:
			{
				if (mUpWaitPast >= mUpWaitTime)
				{
					mUpWaitPast = 0.0F;
					mDirection = EMoveDirection.MOVE_DIRECTION_UP;
				}
				else
				{
					mUpWaitPast += Time.deltaTime;
				}

			}
			break;
			case EMoveDirection.MOVE_DIRECTION_UP:
			{
				mDisplacement.y = mSpeedUpY * Time.smoothDeltaTime;
				transform.Translate(mDisplacement);
				if (transform.position.y >= oriPosition.y)
				{
					mDirection = EMoveDirection.MOVE_DIRECTION_STOP;
					mDisplacement.y = 0.0F;
				}
			}
			break;
			case EMoveDirection.MOVE_DIRECTION_STOP:
			{
				// 置为初始位置
				transform.localPosition = oriPosition;
				if (mAnimator != null)
				{
					mAnimator.SetBool("Run2", false);
					mAnimator.SetBool("Run3", false);
				}
				gameObject.SetActive(false);
				mTrigger.SetActive(true);
				ranDistanceZ = 0.0F;
			}
			break;

		}
	}
}
