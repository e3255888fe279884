using UnityEngine;

public class ObjectRotate : MonoBehaviour {

    public float StartRotateDegree = 10;
    public float RotateDegreePerSecond = 100.0f;

    /// <summary>
    /// Shared by all instances. Each enable adds StartRotateDegree, so successive objects start 10
    /// degrees apart with the defaults.
    /// </summary>
    static private float m_fStartRotate = 0;
	// Use this for initialization
	void OnEnable () 
    {
        transform.Rotate(Vector3.up, m_fStartRotate, Space.World);
        m_fStartRotate += StartRotateDegree;
	}
	
	// Update is called once per frame
	void Update () 
    {
        transform.Rotate(Vector3.up, Time.smoothDeltaTime * RotateDegreePerSecond, Space.World);
	}
}
