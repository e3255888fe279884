/*
 * Starts a linked car once per enable when a hero crosses this trigger. OnEnable re-arms the
 * collider and puts the car back at its local origin. OnTriggerEnter reacts only to layers Hero0
 * to Hero3. It disables its own collider so later contacts are ignored, then calls startRun on the
 * car's MoveCar.
 */
using UnityEngine;

public class MoveCarTrigger : MonoBehaviour {

    public GameObject mCar = null;
    void OnEnable()
    {
        if (null == mCar)
        {
            Debug.LogError("MoveCarTrigger -> mCar is null");
            return;
        }
        collider.enabled = true;
        mCar.transform.localPosition = Vector3.zero;
    }
    void OnTriggerEnter(Collider collisionInfo)
    {
        int layerIndex = collisionInfo.gameObject.layer;

        if (layerIndex == LayerMask.NameToLayer("Hero0")
         || layerIndex == LayerMask.NameToLayer("Hero1")
         || layerIndex == LayerMask.NameToLayer("Hero2")
         || layerIndex == LayerMask.NameToLayer("Hero3"))
        {
            if (mCar != null)
            {
                // Turned off before starting the car, so further hero contacts in the same pass
                // cannot restart it.
                collider.enabled = false;
                MoveCar moveCar = mCar.GetComponent<MoveCar>();
                if (moveCar)
                {
                    moveCar.startRun();
                }
                else
                {
                    Debug.LogError("触发运动汽车时，找不到汽车的脚本");
                }
            }
        }

    }
}
