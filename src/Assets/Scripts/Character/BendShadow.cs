/*
 * Each frame shifts the object toward negative camera X and Y by (-4,-4,0) times the square of its
 * camera-space depth divided by 40. For example, depth 40 gives (-4,-4,0) and depth 20 gives
 * (-1,-1,0).
 */
using UnityEngine;

public class BendShadow : MonoBehaviour
{
    Vector3 m_DefaultPos;

    Vector3 m_QOffset = new Vector3(-4.0f, -4.0f, 0.0f);
    float m_Dist = 40.0f;

    // Use this for initialization
    void Start()
    {
        m_DefaultPos = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        // Restarting from the original local position keeps the offsets from accumulating across
        // frames.
        transform.localPosition = m_DefaultPos;

        if (Camera.main == null)
        {
            return;
        }

        Vector3 local_point = Camera.main.transform.InverseTransformPoint(transform.position);
        float offset = local_point.z / m_Dist;
        local_point += m_QOffset * offset * offset;
        Vector3 pos3 = Camera.main.transform.TransformPoint(local_point);

        transform.position = pos3;
    }
}
