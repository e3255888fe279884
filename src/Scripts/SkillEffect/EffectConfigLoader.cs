/*
 * Loads effect definitions through a singleton kernel, which reads prefabs from the effect asset
 * bundle and their records from EffectConfig.xml, then serves them by ID through GetEffectConfig.
 * Loading is one coroutine started from Start and runs in two passes. Records under IMMEDIATELY
 * load first, after which GetIsLoadImmedialy turns true; records under DELAY load next, after
 * which GetIsInitialized turns true. Until a record's pass finishes, looking up its ID returns
 * null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Xml;

public class EffectConfig
{
    public uint nID = 0;
    public string strPrefab = string.Empty;
    public UnityEngine.Object obj = null;
    public string strBoneName = string.Empty;
}

public class EffectConfigLoader : MonoBehaviour
{
    private static EffectConfigLoader s_Instance = null;
    private bool m_bIsLoadImmedialy = false;
    private bool m_bIsLoadAll = false;

    private Dictionary<uint, EffectConfig> m_EffectConfigs = new Dictionary<uint, EffectConfig>();

    /// <summary>
    /// Created on first call through KernelManager; Unity then runs Start on the new component,
    /// which begins loading, so callers touch Instance() early.
    /// </summary>
    public static EffectConfigLoader Instance()
    {
        if( s_Instance == null )
        {
            s_Instance = KernelManager.Instance().AddKernel<EffectConfigLoader>();
        }
        return s_Instance;
    }

    public bool GetIsInitialized()
    {
        return m_bIsLoadAll;
    }

    public bool GetIsLoadImmedialy()
    {
        return m_bIsLoadImmedialy;
    }

    void Start()
    {
        StartCoroutine( InitEffectConfig() );
    }

    /// <summary>
    /// Logs and returns null for any ID that is not loaded yet, was skipped for bad data, or is
    /// absent from the file.
    /// </summary>
    public EffectConfig GetEffectConfig( uint nEffectID )
    {
        if( m_EffectConfigs.ContainsKey( nEffectID ) )
        {
            return m_EffectConfigs[nEffectID];
        }
        Debug.LogError( "Effect config don't have id[" + nEffectID + "] effect!" );
        return null;
    }

    IEnumerator InitEffectConfig()
    {
        m_EffectConfigs.Clear();

        string filePath = Utility.GetFilePath( "AssetBundles/effect.unity3d" );

        WWW wwwBundle = new WWW( filePath );
        yield return wwwBundle;

        // If the bundle fails, neither flag is ever set, so code polling GetIsInitialized keeps
        // waiting.
        if( wwwBundle.error != null )
        {
            Debug.LogError( wwwBundle.error );
            yield break;
        }

        AssetBundle ab = wwwBundle.assetBundle;

        filePath = Utility.GetFilePath( "EffectConfig.xml" );

        string result = string.Empty;
        // Paths written as URLs are fetched with WWW; plain paths are read straight from disk
        // after a one-frame wait.
        if( filePath.Contains( "://" ) )
        {
            WWW www = new WWW( filePath );
            yield return www;

            result = www.text;
        }
        else
        {
            yield return (int)0;
            result = File.ReadAllText( filePath );
        }

        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver keeps the parser from fetching any external DTD or entity the XML refers
        // to.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml( result );

        // Expected layout: RECORDS holds IMMEDIATELY and DELAY, and each record under them has ID,
        // Prefab and Joint children.
        XmlNode root = xmlDoc.SelectSingleNode( "RECORDS" );

        XmlNodeList immedialy = root.SelectSingleNode( "IMMEDIATELY" ).ChildNodes;
        XmlNode data = null;
        foreach( XmlNode node in immedialy )
        {
            EffectConfig config = new EffectConfig();

            // A missing child logs and skips the record, and an empty Prefab skips it silently.
            // Non-numeric ID text makes Convert.ToUInt32 throw, and an ID repeated in either
            // section makes Add throw; either one ends loading.
            data = node.SelectSingleNode( "ID" );
            if( data == null )
            {
                Debug.LogError( "EffectConfig.xml has error!" );
                continue;
            }
            config.nID = Convert.ToUInt32( data.InnerText );

            data = node.SelectSingleNode( "Prefab" );
            if( data == null )
            {
                Debug.LogError( "EffectConfig.xml has error!" );
                continue;
            }
            config.strPrefab = data.InnerText;
            if( string.IsNullOrEmpty( config.strPrefab ) )
            {
                continue;
            }

            data = node.SelectSingleNode( "Joint" );
            if( data == null )
            {
                Debug.LogError( "EffectConfig.xml has error!" );
                continue;
            }
            config.strBoneName = data.InnerText;
            
            // Prefabs load one at a time, each waiting for its async request.
            AssetBundleRequest abr = ab.LoadAsync( config.strPrefab, typeof( GameObject ) );
            yield return abr;
            config.obj = abr.asset;

            m_EffectConfigs.Add( config.nID, config );
        }

        m_bIsLoadImmedialy = true;
        yield return (int)0;

        XmlNodeList delay = root.SelectSingleNode( "DELAY" ).ChildNodes;
        foreach( XmlNode node in delay )
        {
            EffectConfig config = new EffectConfig();

            data = node.SelectSingleNode( "ID" );
            if( data == null )
            {
                Debug.LogError( "EffectConfig.xml has error!" );
                continue;
            }
            config.nID = Convert.ToUInt32( data.InnerText );

            data = node.SelectSingleNode( "Prefab" );
            if( data == null )
            {
                Debug.LogError( "EffectConfig.xml has error!" );
                continue;
            }
            config.strPrefab = data.InnerText;
            if( string.IsNullOrEmpty( config.strPrefab ) )
            {
                continue;
            }
 
            data = node.SelectSingleNode( "Joint" );
            if( data == null )
            {
                Debug.LogError( "EffectConfig.xml has error!" );
                continue;
            }
            config.strBoneName = data.InnerText;

            AssetBundleRequest abr = ab.LoadAsync( config.strPrefab, typeof( GameObject ) );
            yield return abr;
            config.obj = abr.asset;

            m_EffectConfigs.Add( config.nID, config );
        }

        // Unloading with false frees the bundle but keeps the assets already loaded, so every
        // stored obj stays usable.
        ab.Unload( false );
        m_bIsLoadAll = true;
    }
}
