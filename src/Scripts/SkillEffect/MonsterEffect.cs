/*
 * Spawns monster effects from pooled instances. For each effect ID, a singleton kernel keeps every
 * instance it has made and reuses the first one that is inactive; otherwise it instantiates a new
 * one. Instances are placed at the monster or at a named child in world space but are not
 * parented, so they stay where they were spawned. An instance becomes reusable only after
 * something deactivates it, which this class never does.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterEffect : MonoBehaviour 
{
    private static MonsterEffect s_Instance = null;

    /// <summary>
    /// Destroyed instances compare equal to null in Unity and stay in the list; the reuse loop
    /// skips them.
    /// </summary>
    private Dictionary<uint, List<EffectInfo>> m_EffectInfos = new Dictionary<uint, List<EffectInfo>>();

    public static MonsterEffect Instance()
    {
        if( s_Instance == null )
        {
            s_Instance = KernelManager.Instance().AddKernel<MonsterEffect>();
        }
        return s_Instance;
    }

    void Start()
    {
        EffectConfigLoader.Instance();
    }

    public void NewEffect( uint nEffectID, Transform monster )
    {
        StartCoroutine( CreateEffect( nEffectID, monster ) );
    }

    IEnumerator CreateEffect( uint nEffectID, Transform monster )
    {
        EffectConfig config = EffectConfigLoader.Instance().GetEffectConfig( nEffectID );
        if( config == null )
        {
            yield break;
        }

        if( !m_EffectInfos.ContainsKey( nEffectID ) )
        {
            m_EffectInfos.Add( nEffectID, new List<EffectInfo>() );
        }

        bool bOK = false;
        for( int i=0; i<m_EffectInfos[nEffectID].Count; ++i )
        {
            if( m_EffectInfos[nEffectID][i].EffectObject != null
                && !m_EffectInfos[nEffectID][i].EffectObject.activeSelf )
            {
                // "MainCamera" is not special here; any value other than "Null" is looked up as a
                // child name.
                if( config.strBoneName == "Null" )
                {
                    m_EffectInfos[nEffectID][i].ParentTransform = monster;
                }
                else
                {
                    m_EffectInfos[nEffectID][i].ParentTransform = Utility.FindChildFromRoot( monster, config.strBoneName );
                    // On reuse, a missing joint falls back to the monster root, while a new spawn
                    // below gives up instead.
                    if( m_EffectInfos[nEffectID][i].ParentTransform == null )
                    {
                        Debug.LogError( monster.gameObject.name + " don't have name[" + config.strBoneName + "] joint!" );
                        m_EffectInfos[nEffectID][i].ParentTransform = monster;
                    }
                }
                m_EffectInfos[nEffectID][i].EffectObject.transform.position = m_EffectInfos[nEffectID][i].ParentTransform.position;
                m_EffectInfos[nEffectID][i].EffectObject.transform.rotation = m_EffectInfos[nEffectID][i].ParentTransform.rotation;
                // With no parent set, this resets the instance's world scale to 1, whatever scale
                // it had from earlier use.
                m_EffectInfos[nEffectID][i].EffectObject.transform.localScale = Vector3.one;
                m_EffectInfos[nEffectID][i].EffectObject.SetActive( true );
                bOK = true;
                yield break;
            }
        }

        if( !bOK )
        {
            EffectInfo info = new EffectInfo();

            if( config.strBoneName == "Null" )
            {
                info.ParentTransform = monster;
            }
            else
            {
                info.ParentTransform = Utility.FindChildFromRoot( monster, config.strBoneName );
                if( info.ParentTransform == null )
                {
                    Debug.LogError( monster.gameObject.name + " don't have name[" + config.strBoneName + "] joint!" );
                    yield break;
                }
            }
            // A new instance keeps the prefab's active state and joins the pool only after it has
            // been placed.
            info.EffectObject = GameObject.Instantiate( config.obj ) as GameObject;
            if( info.EffectObject == null )
            {
                yield break;
            }

            info.EffectObject.transform.position = info.ParentTransform.position;
            info.EffectObject.transform.rotation = info.ParentTransform.rotation;
            info.EffectObject.transform.localScale = Vector3.one;

            m_EffectInfos[nEffectID].Add( info );
        }
    }
}
