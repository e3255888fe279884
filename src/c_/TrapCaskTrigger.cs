/*
 * When a hero-layer collider enters, places the linked cask ahead of this trigger and starts it
 * through TrapCask.startRun, then turns off this trigger's collider so it fires once. OnEnable
 * re-arms the collider and hides the cask until the next trigger.
 */
using UnityEngine;

public class TrapCaskTrigger : MonoBehaviour 
{
    public GameObject  mMonster;
    public float mDistance = 0.0f;
    private Master mMaster;
    
    void OnTriggerEnter(Collider collisionInfo)
    {
        int nTriggerLayer = collisionInfo.gameObject.layer;
        if (nTriggerLayer == LayerMask.NameToLayer("Hero0")
            || nTriggerLayer == LayerMask.NameToLayer("Hero1")
            || nTriggerLayer == LayerMask.NameToLayer("Hero2")
            || nTriggerLayer == LayerMask.NameToLayer("Hero3"))    //碰撞到主角
           {                
               Vector3 position = transform.localPosition;
               // The trigger's own local position, shifted by mDistance along z, becomes the
               // cask's local position; for example (1, 0, 50) with mDistance 30 gives (1, 0, 80).
               Vector3 myPosition = new Vector3(position.x, position.y, position.z + mDistance);
               
               if (mMonster != null)
               {              
                   // The collider is disabled only when mMonster is set, so without a cask the
                   // trigger keeps firing.
                   if (null != collider)
                   {
                       collider.enabled = false;
                   }
                   
                   TrapCask tmpCask = mMonster.GetComponent<TrapCask>();
                   if (null != tmpCask)
                   {           
                                          
                       tmpCask.startRun(myPosition);
                   }
                   else
                   {
                       Debug.LogError("触发圆筒陷阱时，找不到TrapCask脚本");
                   }      
               }
           }
    }

    void Awake()
    {
        // Only logs when no master exists yet; OnTriggerEnter does not read mMaster.
        mMaster = CharacterManager.Instance().GetMaster();
        if (mMaster == null)
        {
            Debug.LogError("-----Master-----找不到主角");
            return;
        }
    }

    void OnEnable()
    {
        if (null != collider)
        {
            collider.enabled = true;
        }
        if (null != mMonster)
        {
            mMonster.SetActive(false);  
        }
    }
}
