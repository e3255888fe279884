/*
 * Moves a cask along its local forward axis after startRun places it. Movement pauses while the
 * master's controller is in the Crash state, and the cask's parent is destroyed once the master is
 * more than 20 units past it along world z.
 */
using UnityEngine;

public class TrapCask : MonoBehaviour 
{
    public float mSpeed = 10f;

    private Master  mMaster;
    private Vector3 mDisplacement = new Vector3(0, 0, 0);
    private MasterGameController mController;


    public void startRun(Vector3 position)
    {
        mMaster = CharacterManager.Instance().GetMaster();
        if (mMaster != null)
        {
            mController = mMaster.gameObject.GetComponent<MasterGameController>();
        }
        gameObject.SetActive(true);
        transform.localPosition = position;
    }
    
	// Update is called once per frame
	void Update () 
    {
        // Until startRun has found a master and its controller, the cask stays still.
        if (null == mMaster || mController == null)
        {
            return;
        }
        if (mController.m_MainState == MainState.Crash) 
        {
            return;
        }

        // mSpeed is in units per second: at 10 and a 0.02 s frame this moves 0.2 units, in local
        // space, since Translate defaults to Space.Self.
        mDisplacement = mSpeed * Time.smoothDeltaTime * Vector3.forward;
        transform.Translate(mDisplacement);

        float nDistance = mMaster.transform.position.z - transform.position.z;
        if (nDistance > 20)
        {
            ///要把障碍物删除
            gameObject.SetActive(false);
            Destroy(transform.parent.gameObject);
        }
        
	}
}
