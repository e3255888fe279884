/*
 * When a hero-layer collider enters, starts the TrapCollapse on mTrapobj and disables its own
 * collider so it fires once; OnEnable re-arms it for reuse.
 */
using UnityEngine;

public class TrapCollapseTriiger : MonoBehaviour 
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
            TrapCollapse tmpTrap = mTrapobj.GetComponent<TrapCollapse>();
            if (null != tmpTrap)
            {
                // The collider is turned off only after the TrapCollapse component is found, so a
                // missing component is logged again on every entry.
                if (null != collider)  //碰撞过一次即再也不会触发
                {
                    collider.enabled = false;
                }
                tmpTrap.startRun();
            }
            else
            {
                Debug.LogError("-----触发陷阱时，找不到TrapCollapse脚本");
            }
        }
    }

    void OnEnable()
    {
        if (null != collider)
        {
            collider.enabled = true;
        }
    }
}
