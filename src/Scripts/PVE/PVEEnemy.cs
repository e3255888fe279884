/*
 * Copies a parent's position and rotation, then moves along world -z at the given speed. After 3
 * seconds it parks at PVEEnemyManager's stackPosition and disables itself.
 */
using UnityEngine;

public class PVEEnemy : MonoBehaviour
{
    Vector3 m_velocity;
	float m_Timer;
    float m_LifeTime = 3;
    public void  Initialize(Transform parent, float speed)
	{
		base.transform.position = parent.position;
		base.transform.rotation = parent.rotation;
        m_velocity = Vector3.back * speed;
		m_Timer = 0;
		base.enabled = true;
		
    }
    void Update()
    {
        base.transform.position += m_velocity * Time.smoothDeltaTime;
        m_Timer += Time.smoothDeltaTime;
        if(m_Timer > m_LifeTime)
        {
            base.transform.position = PVEEnemyManager.Instance().stackPosition;
            base.enabled = false;
        }
        
    }
}
