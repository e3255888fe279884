/*
 * When a hero-layer collider enters, starts the TrapMoveBlock on mMonster and disables this
 * trigger's collider so it fires once. OnEnable re-arms the collider for reuse.
 */
using UnityEngine;

public class TrapMoveBlockTriger : MonoBehaviour 
{
    public GameObject  mMonster;
    
    void OnTriggerEnter(Collider collisionInfo)
    {
        int nTriggerLayer = collisionInfo.gameObject.layer;
        if (nTriggerLayer == LayerMask.NameToLayer("Hero0")
            || nTriggerLayer == LayerMask.NameToLayer("Hero1")
            || nTriggerLayer == LayerMask.NameToLayer("Hero2")
            || nTriggerLayer == LayerMask.NameToLayer("Hero3"))    //碰撞到主角
        {
            if (mMonster != null)
            {
                // The collider is turned off whenever mMonster is set, even when its TrapMoveBlock
                // is missing, so that error is logged only once per enable.
                if (null != collider)  //碰撞过一次即再也不会触发
                {
                    collider.enabled = false;
                }
                TrapMoveBlock tmpTrap = mMonster.GetComponent<TrapMoveBlock>();
                if (null != tmpTrap)
                {
                    tmpTrap.startRun();
                }
                else
                {
                    Debug.LogError("触发移动陷阱时，找不到TrapMoveBlock脚本");
                }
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
