/*
 * Releases the paired FallMonster when a collider on any of the four Hero layers enters. It does
 * so only if the monster is inactive: the trigger hides itself, resets the monster to falling and
 * activates it.
 */
using UnityEngine;

public class FallMonsterTrigger : MonoBehaviour 
{
	public GameObject			mMonster;

	void OnEnable()
	{
		if (mMonster == null)
		{
			Debug.LogError("FallMonsterTrigger -> mMonster is null");
		}
	}

	void OnTriggerEnter(Collider collisionInfo)
	{
		int layer = collisionInfo.gameObject.layer;
		if (layer == LayerMask.NameToLayer("Hero0") || layer == LayerMask.NameToLayer("Hero1")
			|| layer == LayerMask.NameToLayer("Hero2") || layer == LayerMask.NameToLayer("Hero3")) 
		{
			// An active monster is mid-cycle, so further entries are ignored until it finishes.
			if (mMonster != null && mMonster.activeSelf == false)
			{
				// 隐藏触发器
				gameObject.SetActive(false);

				FallMonster fm = mMonster.GetComponent<FallMonster>();
				if (fm)
				{
					fm.SetMoveDirection(EMoveDirection.MOVE_DIRECTION_DOWN);

					// 激活怪物
					mMonster.SetActive(true);
				}
			}
		}
	}
}
