/*
 * Keeps a spawned prefab instance in the main camera's world, 4 units deep, at the screen spot
 * where this UI element appears to the UI camera. The instance is created on first enable and
 * destroyed on disable.
 */
using UnityEngine;

public class KnifeTip : MonoBehaviour {

    private GameObject Knifed;
    public GameObject prefab;
    private Vector3 m_pos = 4.0f * Vector3.forward;
    public Camera m_UICamera;

    void Start()
    {
        Vector2 screenPos = m_UICamera.WorldToScreenPoint(transform.position);

        m_pos.x = screenPos.x;
        m_pos.y = screenPos.y;
        if (Knifed == null)
            Knifed = Instantiate(prefab, Camera.main.ScreenToWorldPoint(m_pos), Quaternion.identity) as GameObject;
    }

    void OnEnable()
    {
        // OnEnable runs before Unity's own Start, so this spawns the instance on first enable and
        // the null check in Start blocks a second one.
        if (Knifed == null)
            Start();
    }

    void OnDisable()
    {
        Destroy(Knifed);
        Knifed = null;
    }

    void Update()
    {
        Vector2 screenPos = m_UICamera.WorldToScreenPoint(transform.position);
        m_pos.x = screenPos.x;
        m_pos.y = screenPos.y;

        Vector3 WordPos = Camera.main.ScreenToWorldPoint(m_pos);

        Knifed.transform.position = WordPos;
    }
}
