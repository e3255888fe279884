/*
 * When a collider on any of the Hero0 to Hero3 layers enters, starts the TrapBridge on
 * mTrapBridgeobj and turns off this trigger's own collider so it fires once. OnEnable turns the
 * collider back on so a reused object can fire again.
 */
using UnityEngine;

public class TrapBridgeTrigger : MonoBehaviour 
{
    public GameObject mTrapBridgeobj;
    
    void OnTriggerEnter(Collider collisionInfo)
    {
        int nTriggerLayer = collisionInfo.gameObject.layer;
        if (nTriggerLayer == LayerMask.NameToLayer("Hero0")
                   || nTriggerLayer == LayerMask.NameToLayer("Hero1")
                   || nTriggerLayer == LayerMask.NameToLayer("Hero2")
                   || nTriggerLayer == LayerMask.NameToLayer("Hero3"))    //碰撞到主角
        {
            if (null != collider)  //碰撞过一次即再也不会触发
            {
                collider.enabled = false;
            }
            // Only a missing TrapBridge component is logged; mTrapBridgeobj itself is used without
            // a check.
            TrapBridge tmpBridge = mTrapBridgeobj.GetComponent<TrapBridge>();
            if (null != tmpBridge)
            {
                tmpBridge.startRun();
            }
            else
            {
                Debug.LogError("-----触发桥面陷阱时，找不到TrapBridge脚本");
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
