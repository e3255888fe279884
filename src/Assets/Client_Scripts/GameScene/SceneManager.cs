/*
 * Keeps the one Scene object that matches the loaded Unity level and drives it. It builds the
 * right Scene subclass at startup and again after each level load, destroying the old one first,
 * and forwards Update to it. It also owns two UI roots kept across loads, the loading screen and
 * the waiting indicator. Fog and ambient light settings per map are read once from FogConfig.xml
 * into a dictionary keyed by map style. SwitchScene records the current level name and starts the
 * load; Unity then calls OnLevelWasLoaded, which swaps in the new Scene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class SceneManager : MonoBehaviour
{
    /// <summary>
    /// Cached by Instance(), which gets the component through KernelManager.AddKernel on first use.
    /// </summary>
    static SceneManager s_Instance = null;

    AsyncOperation m_Async = null;

    string m_strLastSceneName = string.Empty;

    Scene m_CurScene = null;

    private GameObject mLoadingUI = null;
    private GameObject mWaitingUI = null;

    public static SceneManager Instance()
    {
        if (s_Instance == null)
            s_Instance = KernelManager.Instance().AddKernel<SceneManager>();

        return s_Instance;
    }

    public void ShowLoadingUI(bool bShow)
    {
        if (mLoadingUI != null)    
            mLoadingUI.SetActive(bShow);        
    }

    public void ShowWaitingUI(bool bShow)
    {
        if (mWaitingUI != null)        
            mWaitingUI.SetActive(bShow);        
    }

    /// <summary>
    /// Hides the loading UI only after both the road loader and the effect config loader report
    /// that they are initialised, polling every 0.2 seconds; until then the loading UI stays as it
    /// was.
    /// </summary>
    public void UnShowLoadingUIWhenAssetBundleLoaded()
    {
        StartCoroutine(DisableLoadingUI());
    }

    IEnumerator DisableLoadingUI()
    {
        bool isRoadInitialized = RoadLoaderManager.Instance().GetIsInitialized();
        bool isEffectInit = EffectConfigLoader.Instance().GetIsInitialized();

        while (!isRoadInitialized || !isEffectInit)
        {
            yield return new WaitForSeconds(0.2f);
            isRoadInitialized = RoadLoaderManager.Instance().GetIsInitialized();
            isEffectInit = EffectConfigLoader.Instance().GetIsInitialized();
        }
        Instance().ShowLoadingUI(false);
    }

    public bool GetWaitingUIShow()
    {
        if (mWaitingUI != null)        
            return mWaitingUI.activeSelf;
                
        return false;
    }

    public void Start()
    {
        // CreateStartUI and CreateWaitingUI yield nothing before their work, so both UI roots
        // exist when StartCoroutine returns; LoadFogConfig waits a frame before it reads the file.
        StartCoroutine(CreateStartUI());
        StartCoroutine(CreateWaitingUI());
        StartCoroutine(LoadFogConfig());

        // Covers only the level the app starts in; later levels are handled by OnLevelWasLoaded.
        // Starting in a level not named here leaves m_CurScene null until the next load.
        if (m_CurScene == null)
        {
            if (Application.loadedLevelName == "Login")
            {
                m_CurScene = new LoginScene();
                m_CurScene.Create();
            }
            else if (Application.loadedLevelName == "Hall")
            {
                m_CurScene = new HallScene();
                m_CurScene.Create();
            }
            else if (Application.loadedLevelName == "Room")
            {
                m_CurScene = new RoomScene();
                m_CurScene.Create();
            }
            else if (Application.loadedLevelName == "Game")
            {
                m_CurScene = new GameScene();
                m_CurScene.Create();
            }
        }
    }    

    /// <summary>
    /// Filled once by LoadFogConfig and keyed by each record's ID, which is used as the map style.
    /// </summary>
    Dictionary<int, FogConfig> m_FogConfigs = new Dictionary<int, FogConfig>();

    public FogConfig GetFogConfig(int iMapStyle)
    {
        // A style with no record gets a fresh default that is not stored: fog off, white fog
        // colour, zero density and range, linear mode, and full white ambient light.
        if (m_FogConfigs.ContainsKey(iMapStyle))
        {
            return m_FogConfigs[iMapStyle];
        }

        FogConfig config = new FogConfig();
        config.style = iMapStyle;
        config.fogSwitch = false;
        config.fogColorA = 1.0f;
        config.fogColorR = 1.0f;
        config.fogColorG = 1.0f;
        config.fogColorB = 1.0f;
        config.fogDensity = 0;
        config.fogStart = 0;
        config.fogEnd = 0;
        config.fogMode = "Linear";
        config.ambientLightA = 1.0f;
        config.ambientLightR = 1.0f;
        config.ambientLightG = 1.0f;
        config.ambientLightB = 1.0f;
        return config;
    }

    IEnumerator LoadFogConfig()
    {
        // Waits one frame; if configs were already loaded, nothing more is read.
        yield return 0;

        if (m_FogConfigs.Count > 0)
            yield break;

        string strPath = Utility.GetFilePath("FogConfig.xml");

        string text = string.Empty;
        // Paths with a scheme, such as packaged or remote files, are read through WWW; plain file
        // paths are read straight from disk.
        if (strPath.Contains("://")) 
        {
            WWW www = new WWW(strPath);
            yield return www;
            text = www.text;
        }
        else
        {
            text = File.ReadAllText(strPath);
        }

        if (string.IsNullOrEmpty(text))
            yield break;

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(text);

        // Each child of RECORDS is one record, and all fourteen of its fields must be present. A
        // missing field logs an error and skips that whole record.
        XmlNodeList nodes = xmlDoc.SelectSingleNode("RECORDS").ChildNodes;

        XmlNode theData = null;

        foreach (XmlNode node in nodes)
        {
            FogConfig config = new FogConfig();

            theData = node.SelectSingleNode("ID");

            if (theData == null)
            {
                Debug.LogError("FogConfig.xml has error!");
                continue;
            }
            else            
                config.style = Convert.ToInt32(theData.InnerText);
            
            theData = node.SelectSingleNode("FogSwitch");

            if (theData == null)
            {
                Debug.LogError("FogConfig.xml has error!");
                continue;
            }
            else
                config.fogSwitch = Convert.ToBoolean(theData.InnerText);
            
            theData = node.SelectSingleNode("FogColorA");

            if (theData == null)
            {
                Debug.LogError("FogConfig.xml has error!");
                continue;
            }
            else
                config.fogColorA = Convert.ToByte(theData.InnerText) / 255.0f;
            
            theData = node.SelectSingleNode("FogColorR");

            if (theData == null)
            {
                Debug.LogError("FogConfig.xml has error!");
                continue;
            }
            else
                config.fogColorR = Convert.ToByte(theData.InnerText) / 255.0f;
            
            theData = node.SelectSingleNode("FogColorG");

            if (theData == null)
            {
                Debug.LogError("FogConfig.xml has error!");
                continue;
            }
            else
                config.fogColorG = Convert.ToByte(theData.InnerText) / 255.0f;
            
            theData = node.SelectSingleNode("FogColorB");

            if (theData == null)
            {
                Debug.LogError("FogConfig.xml has error!");
                continue;
            }
            else
                config.fogColorB = Convert.ToByte(theData.InnerText) / 255.0f;
            
            theData = node.SelectSingleNode("FogMode");

            if (theData == null)
            {
                Debug.LogError("FogConfig.xml has error!");
                continue;
            }
            else
                config.fogMode = theData.InnerText;
            
            theData = node.SelectSingleNode("FogDensity");

            if (theData == null)
            {
                Debug.LogError("FogConfig.xml has error!");
                continue;
            }
            else
                config.fogDensity = Convert.ToSingle(theData.InnerText);
            
            theData = node.SelectSingleNode("FogStart");

            if (theData == null)
            {
                Debug.LogError("FogConfig.xml has error!");
                continue;
            }
            else
                config.fogStart = Convert.ToSingle(theData.InnerText);
            
            theData = node.SelectSingleNode("FogEnd");

            if (theData == null)
            {
                Debug.LogError("FogConfig.xml has error!");
                continue;
            }
            else
                config.fogEnd = Convert.ToSingle(theData.InnerText);

            theData = node.SelectSingleNode("AmbientLightA");

            if (theData == null)
            {
                Debug.LogError("FogConfig.xml has error!");
                continue;
            }
            else
                config.ambientLightA = Convert.ToByte(theData.InnerText) / 255.0f;
            
            theData = node.SelectSingleNode("AmbientLightR");

            if (theData == null)
            {
                Debug.LogError("FogConfig.xml has error!");
                continue;
            }
            else
                config.ambientLightR = Convert.ToByte(theData.InnerText) / 255.0f;
            
            theData = node.SelectSingleNode("AmbientLightG");

            if (theData == null)
            {
                Debug.LogError("FogConfig.xml has error!");
                continue;
            }
            else
                config.ambientLightG = Convert.ToByte(theData.InnerText) / 255.0f;
            
            theData = node.SelectSingleNode("AmbientLightB");

            if (theData == null)
            {
                Debug.LogError("FogConfig.xml has error!");
                continue;
            }
            else
                config.ambientLightB = Convert.ToByte(theData.InnerText) / 255.0f;

            // Add throws on a repeated ID, which stops the coroutine and leaves later records
            // unread.
            m_FogConfigs.Add(config.style, config);
        }
    }

    public void Update()
    {                   
        // Forwards the per-frame tick to the current scene. A null scene, as after an unrecognised
        // level, is skipped.
        if (m_CurScene != null)        
            m_CurScene.Update();
    }

    public Scene GetCurScene()
    {
        return m_CurScene;
    }

    public void OnLevelWasLoaded()
    {
        if (m_CurScene != null)        
            m_CurScene.Destroy();
        
        // Six level names map to Scene subclasses; any other name leaves m_CurScene null.
        if (Application.loadedLevelName == "Login")
        {
            m_CurScene = new LoginScene();
            m_CurScene.Create();
        }
        else if (Application.loadedLevelName == "Hall")
        {
            m_CurScene = new HallScene();
            m_CurScene.Create();            
        }
        else if (Application.loadedLevelName == "Game")
        {
            m_CurScene = new GameScene();
            m_CurScene.Create();
        }
        else if (Application.loadedLevelName == "Room")
        {
            m_CurScene = new RoomScene();
            m_CurScene.Create();
        }
        else if (Application.loadedLevelName == "PVEGame")
        {
            m_CurScene = new PVEGameScene();
            m_CurScene.Create();
        }
        else if (Application.loadedLevelName == "RaceGame")
        {
            m_CurScene = new RaceGameScene();
            m_CurScene.Create();
		}
		else
        {
            m_CurScene = null;
        }

        Utility.ClearMemory();
    }

    public void SwitchScene(string strNewSceneName)
    {
        // The current name is saved before loading, so GetLastSceneName can report which level the
        // player came from.
        m_strLastSceneName = Application.loadedLevelName;

        Application.LoadLevel(strNewSceneName);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public string GetLastSceneName()
    {
        return m_strLastSceneName;
    }

    IEnumerator CreateStartUI()
    {
        mLoadingUI = GameObject.Find("LoadingUI");
        // An existing LoadingUI object, kept across loads by DontDestroyOnLoad, is reused, so a
        // later run does not create another copy.
        if (mLoadingUI == null)
        {
            mLoadingUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/StartUI");

            if (mLoadingUI == null)
            {
                Debug.LogError("Create StartUI fail");
                yield break;
            }

            // Renamed so the Find above can locate it next time.
            mLoadingUI.name = "LoadingUI";

            DontDestroyOnLoad(mLoadingUI);
        }
    }

    IEnumerator CreateWaitingUI()
    {
        mWaitingUI = GameObject.Find("WaitingUI");
        if (mWaitingUI == null)
        {
            mWaitingUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Waiting");

            if(mWaitingUI == null)
            {
                Debug.LogError("Create StartUI fail");
                yield break;
            }

            mWaitingUI.name = "WaitingUI";

            DontDestroyOnLoad(mWaitingUI);
        }

        // The waiting UI starts hidden, whether it was reused or newly made.
        ShowWaitingUI(false);
    }
}
