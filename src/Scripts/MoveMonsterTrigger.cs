/*
 * Releases a monster when a hero enters this trigger and cleans itself up once passed. On contact
 * from layers Hero0 to Hero3 it deactivates itself. It then calls startRun on the monster with its
 * own local position pushed mDistance further along z. Update destroys its parent once the master,
 * found in Awake, is more than 10 units past it on z.
 */
using UnityEngine;

public class MoveMonsterTrigger : MonoBehaviour {

	public GameObject mMonster = null;//要移动的对象
	public float mDistance = 0;//移动的距离
    private Master mMaster = null;

	void OnTriggerEnter(Collider collisionInfo)
	{
		int layerIndex = collisionInfo.gameObject.layer;

		if (layerIndex == LayerMask.NameToLayer("Hero0")
         || layerIndex == LayerMask.NameToLayer("Hero1")
         || layerIndex == LayerMask.NameToLayer("Hero2")
         || layerIndex == LayerMask.NameToLayer("Hero3"))
        {
			// The trigger's local position becomes the monster's localPosition. For example, a
			// trigger at z 50 with mDistance 15 places the monster at z 65.
			Vector3 v = transform.localPosition;
			Vector3 newPos = new Vector3(v.x, v.y, v.z + mDistance);

			if (mMonster != null)
			{
                // Deactivating first keeps further contacts and this Update from running on the
                // trigger.
                gameObject.SetActive(false);
				MoveMonster moveMonster = mMonster.GetComponent<MoveMonster>();
				if (null != moveMonster)
				{
					moveMonster.startRun(newPos);
				}
				else
				{
					Debug.LogError("触发运动汽车时，找不到汽车的脚本");
				}
			}
        }
	}

    void Awake()
    {
        mMaster = CharacterManager.Instance().GetMaster();
        if (mMaster == null)
        {
            Debug.LogError("-----Master-----找不到主角");
            return;
        }
    }

    void Update()
    {
        if (mMaster != null)
        {
            float z = mMaster.transform.position.z - transform.position.z;
            if (z > 10)
            {
                gameObject.SetActive(false);
                Destroy(transform.parent.gameObject);
                return;
            }
        }
    }
}
