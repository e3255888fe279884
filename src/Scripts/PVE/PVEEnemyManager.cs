/*
 * Keeps a scene-wide pool of PVEFallDownEnemy instances. Start creates five at stackPosition, and
 * fire hands the first disabled instance a spawn anchor and a z offset, growing the pool when
 * every instance is busy. Instance looks the manager up in the scene on its first call and caches
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVEEnemyManager : MonoBehaviour
{
    private static PVEEnemyManager s_Instance = null;
    /// <summary>
    /// Serves as the search bound; CreateNew raises it so the search loop covers added instances.
    /// </summary>
    int m_MaxInstanceCount = 5;
    public GameObject m_prefab;
    List<PVEFallDownEnemy> m_EnemyList = new List<PVEFallDownEnemy>();

    public Vector3 stackPosition = new Vector3(0, 0, -20);


    public static PVEEnemyManager Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = FindObjectOfType(typeof(PVEEnemyManager)) as PVEEnemyManager;
        }
        return s_Instance;
    }
	// Use this for initialization
    void Start()
    {
        for (int i = 0; i < m_MaxInstanceCount; i++)
        {
            GameObject prefab = (GameObject)GameObject.Instantiate(m_prefab, stackPosition, Quaternion.identity);
            PVEFallDownEnemy item = prefab.GetComponent<PVEFallDownEnemy>();
            m_EnemyList.Add(item);
        }

    }
    /// <summary>
    /// Passes a speed of 5; distanceZ shifts the landing point further along z.
    /// </summary>
    public void fire(Transform trans, int distanceZ)
    {
        PVEFallDownEnemy enemy = GetNextAvailiableInstance();
        if(enemy != null)
        {
            enemy.Initialize(trans, 5, distanceZ);
        }
    }
    /// <summary>
    /// An instance counts as free while its component is disabled, which PVEFallDownEnemy does in
    /// Awake and when its lifetime ends.
    /// </summary>
    PVEFallDownEnemy GetNextAvailiableInstance()
    { 
        for(int i = 0; i<m_MaxInstanceCount; i++)
        {
            if(!m_EnemyList[i].enabled)
            {
                return m_EnemyList[i];
            }
        }
        PVEFallDownEnemy item = CreateNew();
        return item;
    }
    PVEFallDownEnemy CreateNew()
    {
        GameObject prefab = (GameObject)GameObject.Instantiate(m_prefab, stackPosition, Quaternion.identity);
        PVEFallDownEnemy item = prefab.GetComponent<PVEFallDownEnemy>();
        m_EnemyList.Add(item);
        m_MaxInstanceCount ++;
        return item;
    }

}
