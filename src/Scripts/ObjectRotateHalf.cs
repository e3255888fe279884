/*
 * Swings an object back and forth about world up. After a static 120-degree turn on each enable,
 * it rotates 100 degrees per second and reverses direction each time another 120 degrees have
 * built up.
 */
using UnityEngine;

public class ObjectRotateHalf : MonoBehaviour
{
    float TotalDegree = 0;
    float RotateDegreePerSecond = 100.0f;
    float MaxDegree = 120;
    int OnOff = 1;

    private static float m_fStartRotate = 120;
    void OnEnable()
    {
        transform.Rotate(Vector3.up, m_fStartRotate, Space.World);
    }

    void Update()
    {
        TotalDegree += Time.smoothDeltaTime * RotateDegreePerSecond;

        if (TotalDegree >= MaxDegree && OnOff == 1)
        {
            OnOff = -1;
            TotalDegree = 0; 
        }

        // This check cannot fire in the same frame as the first one, because that one resets
        // TotalDegree to zero.
        if (TotalDegree >= MaxDegree && OnOff == -1)
        {
            OnOff = 1;
            TotalDegree = 0;
        }

        transform.Rotate(Vector3.up, OnOff * Time.smoothDeltaTime * RotateDegreePerSecond, Space.World);
    }
}
