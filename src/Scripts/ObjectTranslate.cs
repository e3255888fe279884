/*
 * Bobs an object up and down on its local y between 0 and 0.5. OnEnable sets its starting height
 * from a shared static counter, |sin(t)|/2 with t rising by 0.2 per enable, so successive
 * instances start out of step. Update flips the speed sign at either bound and moves by that speed
 * plus a gravity term each frame.
 */
using UnityEngine;

public class ObjectTranslate : MonoBehaviour {
    public float MaxOffset = 0.5f;
    float DownOffset = 0;
    float UpOffset = 0.5f;
    float Speed = 0.5f;
    float Gravity = -10;
    Vector3 m_pos = new Vector3(0, 0, 0);
    private static float m_iTime = 0;
	// Use this for initialization
	void OnEnable () 
    {
        float speed = Mathf.Abs(Mathf.Sin(m_iTime)) / 2;
        m_iTime += 0.2f;
        m_pos = transform.localPosition;
        m_pos.y = speed;
        transform.localPosition = m_pos;

        Speed = Mathf.Abs(Speed);
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (transform.localPosition.y > UpOffset)
        {
            Speed = -Mathf.Abs(Speed);
            m_pos.y = UpOffset;
            transform.localPosition = m_pos;
        }
        else if (transform.localPosition.y < DownOffset)
        {
            Speed = Mathf.Abs(Speed);
            m_pos.y = DownOffset;
            transform.localPosition = m_pos;
        }
        // For example, rising at 60 fps gives v = 0.5 − 10/60 ≈ 0.33, so the step is about 0.0056.
        float v = Speed + Gravity * Time.smoothDeltaTime;

        float s = v * Time.smoothDeltaTime;
        transform.Translate(0, s, 0);
	}
}
