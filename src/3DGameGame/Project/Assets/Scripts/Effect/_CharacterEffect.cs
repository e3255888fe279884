/*
 * Attaches configured visual effects to one character. StartEffect looks an ID up in
 * EffectConfigLoader, waits a frame, instantiates the prefab and parents it to a bone, the
 * character root or the main camera. Later calls for the same ID reuse that object by toggling it.
 * A separate cloth-effect slot is set through SetClothEffect, which only records the equipment
 * level and destroys the old effect. Update builds the new cloth effect once the object is active
 * and the loader has finished both of its load passes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectInfo
{
    public Transform ParentTransform = null;
    public GameObject EffectObject = null;
}

public class CharacterEffect : MonoBehaviour 
{
    private Transform m_EntityTransform = null;
    /// <summary>
    /// Holds one tracked instance per effect ID, and entries are removed only by ClearEffect. An
    /// entry whose spawn failed keeps a null EffectObject, so the next StartEffect for that ID runs
    /// the full lookup again.
    /// </summary>
    private Dictionary<uint, EffectInfo> m_EffectInfos = new Dictionary<uint, EffectInfo>();

    private EffectInfo m_ClothEffect = null;
    private EQUIPLVEFFECT m_lvEffect;
    /// <summary>
    /// Changed means a new level is waiting for Update to build it; Loaded means the build was
    /// started, whether or not it succeeded.
    /// </summary>
    private ClothEffectLoadState m_LoadState = ClothEffectLoadState.NotLoad;
    enum ClothEffectLoadState
    {
        NotLoad,
        Changed,
        Loaded,
    }

    void Start() 
    {
        m_EntityTransform = gameObject.transform;
        EffectConfigLoader.Instance();
    }

    public void ClearEffect()
    {
        foreach( uint key in m_EffectInfos.Keys )
        {
            GameObject.DestroyImmediate( m_EffectInfos[key].EffectObject );
        }
        m_EffectInfos.Clear();
    }

    public void StartEffect( uint nEffectID )
    {
        StartCoroutine( NewEffect( nEffectID ) );
    }

    IEnumerator NewEffect( uint nEffectID )
    {
        EffectConfig config = EffectConfigLoader.Instance().GetEffectConfig( nEffectID );
        if( config == null )
        {
            yield break;
        }

        if( !m_EffectInfos.ContainsKey( nEffectID ) )
        {
            m_EffectInfos.Add( nEffectID, new EffectInfo() );
        }

        // An existing instance is restarted by switching it off and on, so its components run
        // their disable and enable handlers again instead of a second copy being spawned.
        if( m_EffectInfos[nEffectID].EffectObject != null )
        {
            m_EffectInfos[nEffectID].EffectObject.SetActive( false );
            m_EffectInfos[nEffectID].EffectObject.SetActive( true );
            yield break;
        }

        yield return (int)0;

        // The config's Joint text picks the parent: "Null" means the character root, "MainCamera"
        // the main camera, and anything else a child found by that name under the root.
        if( config.strBoneName.Equals( "Null" ) )
        {
            m_EffectInfos[nEffectID].ParentTransform = m_EntityTransform;
        } 
        else if( config.strBoneName.Equals( "MainCamera" ) )
        {
            m_EffectInfos[nEffectID].ParentTransform = Camera.mainCamera.transform;
            if( m_EffectInfos[nEffectID].ParentTransform == null )
            {
                Debug.LogError( "Don't find main camera when add effect on it!" );
                yield break;
            }
        }
        else
        {
            m_EffectInfos[nEffectID].ParentTransform = Utility.FindChildFromRoot( m_EntityTransform, config.strBoneName );

            if( m_EffectInfos[nEffectID].ParentTransform == null )
            {
                Debug.LogError( "Entity don't have name[" + config.strBoneName + "] bone!" );
                yield break;
            }
        }

        m_EffectInfos[nEffectID].EffectObject = GameObject.Instantiate( config.obj ) as GameObject;
        if( m_EffectInfos[nEffectID].EffectObject == null )
        {
            yield break;
        }

        // The effect copies the parent's layer so camera culling treats it like its parent. Its
        // local transform is then reset so it sits at the parent's origin with the parent's
        // rotation and unit local scale.
        Utility.SetGameObjectLayer( m_EffectInfos[nEffectID].EffectObject, LayerMask.LayerToName( m_EffectInfos[nEffectID].ParentTransform.gameObject.layer ) );
        m_EffectInfos[nEffectID].EffectObject.transform.parent = m_EffectInfos[nEffectID].ParentTransform;
        m_EffectInfos[nEffectID].EffectObject.transform.localPosition = Vector3.zero;
        m_EffectInfos[nEffectID].EffectObject.transform.localRotation = Quaternion.identity;
        m_EffectInfos[nEffectID].EffectObject.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Only deactivates the instance; it stays tracked, so the next StartEffect reactivates it.
    /// Unknown IDs are ignored.
    /// </summary>
    public void EndEffect( uint nEffectID )
    {
        if( !m_EffectInfos.ContainsKey( nEffectID ) )
        {
            return;
        }
        if( m_EffectInfos[nEffectID].EffectObject != null )
        {
            m_EffectInfos[nEffectID].EffectObject.SetActive( false );
        }
    }

    /// <summary>
    /// Spawns nothing itself, so it can be called while the object is inactive or before configs
    /// finish loading; Update does the build later.
    /// </summary>
    public void SetClothEffect( EQUIPLVEFFECT lvEffect)
    {
        m_lvEffect = lvEffect;
        ClearClothEffect();
        m_LoadState = ClothEffectLoadState.Changed;
    }
    
    void Update()
    {
        // GetEffectConfig returns null for IDs not loaded yet, so the build waits until the loader
        // reports every record loaded.
        if (m_LoadState == ClothEffectLoadState.Changed
            && gameObject.activeSelf
            && EffectConfigLoader.Instance().GetIsInitialized())
        {
            StartClothEffect();
        }

    }

    private void StartClothEffect()
    {
        if (!gameObject.activeSelf
            || !EffectConfigLoader.Instance().GetIsInitialized())
        {
            return;
        }
        // Equipment level maps to a fixed config ID: BLUE 1000, GREEN 1001, GOLD 1002, ZISE 1003,
        // RED 1004. EQUIP_LVEFFECT_NULL starts nothing.
        switch (m_lvEffect)
        {
            case EQUIPLVEFFECT.EQUIP_LVEFFECT_NULL:
                break;
            case EQUIPLVEFFECT.EQUIP_LVEFFECT_BLUE:
                StartCoroutine(NewClothEffect(1000));
                break;
            case EQUIPLVEFFECT.EQUIP_LVEFFECT_GREEN:
                StartCoroutine(NewClothEffect(1001));
                break;
            case EQUIPLVEFFECT.EQUIP_LVEFFECT_GOLD:
                StartCoroutine(NewClothEffect(1002));
                break;
            case EQUIPLVEFFECT.EQUIP_LVEFFECT_ZISE:
                StartCoroutine(NewClothEffect(1003));
                break;
            case EQUIPLVEFFECT.EQUIP_LVEFFECT_RED:
                StartCoroutine(NewClothEffect(1004));
                break;
        }
        // This is set even if no coroutine started or the coroutine fails later, so a failed cloth
        // effect is not retried until SetClothEffect runs again.
        m_LoadState = ClothEffectLoadState.Loaded;
    }

    IEnumerator NewClothEffect(uint nEffectID)
    {
        EffectConfig config = EffectConfigLoader.Instance().GetEffectConfig(nEffectID);
        if (config == null)
        {
            yield break;
        }

        if (m_ClothEffect == null)
        {
            m_ClothEffect = new EffectInfo();
        }

        if (m_ClothEffect.EffectObject != null)
        {
            m_ClothEffect.EffectObject.SetActive(false);
            m_ClothEffect.EffectObject.SetActive(true);
            yield break;
        }

        yield return (int)0;

        if (config.strBoneName.Equals("Null"))
        {
            m_ClothEffect.ParentTransform = m_EntityTransform;
        }
        else if (config.strBoneName.Equals("MainCamera"))
        {
            m_ClothEffect.ParentTransform = Camera.mainCamera.transform;
            if (m_ClothEffect.ParentTransform == null)
            {
                Debug.LogError("Don't find main camera when add effect on it!");
                yield break;
            }
        }
        else
        {
            m_ClothEffect.ParentTransform = Utility.FindChildFromRoot(m_EntityTransform, config.strBoneName);

            if (m_ClothEffect.ParentTransform == null)
            {
                Debug.LogError("Entity don't have name[" + config.strBoneName + "] bone!");
                yield break;
            }
        }

        m_ClothEffect.EffectObject = GameObject.Instantiate(config.obj) as GameObject;
        if (m_ClothEffect.EffectObject == null)
        {
            yield break;
        }

        Utility.SetGameObjectLayer(m_ClothEffect.EffectObject, LayerMask.LayerToName(m_ClothEffect.ParentTransform.gameObject.layer));
        m_ClothEffect.EffectObject.transform.parent = m_ClothEffect.ParentTransform;
        m_ClothEffect.EffectObject.transform.localPosition = Vector3.zero;
        m_ClothEffect.EffectObject.transform.localRotation = Quaternion.identity;
        m_ClothEffect.EffectObject.transform.localScale = Vector3.one;

    }

    /// <summary>
    /// Uses deferred Destroy, unlike ClearEffect's DestroyImmediate. Nulling the slot makes the
    /// next NewClothEffect start from a new EffectInfo.
    /// </summary>
    private void ClearClothEffect()
    {
        if (m_ClothEffect == null)
        {
            return;
        }

        if (m_ClothEffect.EffectObject != null)
        {
            Destroy(m_ClothEffect.EffectObject);
        }

        m_ClothEffect = null;
    }

}
