/*
 * Starts the TrapNail on mTrapobj whenever a hero-layer collider enters. This trigger never
 * disables its own collider, so each entry restarts the nail's jump timer.
 */
using UnityEngine;

public class TrapNailTrigger : MonoBehaviour 
{
    public GameObject mTrapobj;
    
    void OnTriggerEnter(Collider collisionInfo)
    {
        int nTriggerLayer = collisionInfo.gameObject.layer;
        if (nTriggerLayer == LayerMask.NameToLayer("Hero0")
            || nTriggerLayer == LayerMask.NameToLayer("Hero1")
            || nTriggerLayer == LayerMask.NameToLayer("Hero2")
            || nTriggerLayer == LayerMask.NameToLayer("Hero3"))    //碰撞到主角
        {
            TrapNail tmpTrap = mTrapobj.GetComponent<TrapNail>();
            if (null != tmpTrap)
            {
                tmpTrap.startRun();
            }
            else
            {
                Debug.LogError("-----触发桥面陷阱时，找不到TrapBridge脚本");
            }
        }
    }
}
