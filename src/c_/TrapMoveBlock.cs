/*
 * Slides the object along mDirection for mRunTime seconds after startRun, and puts it back at its
 * Awake position whenever it is disabled.
 */
using UnityEngine;

public class TrapMoveBlock : MonoBehaviour 
{
    public float mSpeed = 10f;
    public float mRunTime = 1.0f;
    public Vector3 mDirection = Vector3.zero;
    
    private bool  bStartRun = false;
    private float fBeginTime = 0.0f;
    private Vector3 mOldPos;

    public void startRun()
    {
        // Calling startRun again restarts the timer from wherever the block currently is.
        bStartRun = true;
        fBeginTime = Time.time;
    }

	// Use this for initialization
	void Awake () 
    {
        mOldPos = transform.localPosition;
	}
    
	// Update is called once per frame
	void Update () 
    {
        if (!bStartRun)
        {
            return;
        }
        
        if (Time.time - fBeginTime > mRunTime)
        {
            return;
        }
        
        // Example: mSpeed 10, mDirection (1, 0, 0) and mRunTime 1 move it about 10 local units in
        // total.
        Vector3 direction = mSpeed * Time.smoothDeltaTime * mDirection;
        transform.Translate(direction);
	}

    void OnDisable()
    {
        bStartRun = false;
        transform.localPosition = mOldPos;
    }
}
