/*
 * Builds, places and discards the chain of road segments a run is played on, plus a separate chain
 * of prize roads. Start launches a coroutine that reads MapGenerate.xml into two lists of raw
 * comma-separated entries. GenerateSingleMatchRoadIDs turns these into per-road ids, item ids,
 * speed bonuses and born-rule flags, and it also refills the prize-road ids. LoadRoad and
 * LoadPriseRoad then create one placeholder hierarchy per id, snap it to the previous segment's
 * NextAnchor and enqueue it. The SetCharacterRoad* methods load the segment ahead as players
 * advance and destroy the oldest ones from the front of the queue.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class RoadManager : MonoBehaviour
{
    /// <summary>
    /// Raw entries from the XML List node, one per comma-separated piece, still holding the '/',
    /// '%' and '*' markers that GenerateSingleMatchRoadIDs parses.
    /// </summary>
    private List<string> m_SingleMatchRoads;
    /// <summary>
    /// Raw entries from the PriseList node, parsed by GenerateSingleMatchPriseRoadIDs.
    /// </summary>
    private List<string> m_SingleMatchPriseRoads;
    
    private static RoadManager s_Instance;
    private Transform m_nextAnchor;
    private Transform m_nextPriseRoadAnchor;
    /// <summary>
    /// Default ids, used until GenerateSingleMatchRoadIDs, SetRoadIDs or SetGuidIDs replaces or
    /// clears them.
    /// </summary>
    private List<uint> m_RoadIds = new List<uint>() {
        1100,
        1101,
        1104,
        1199
    };
    private List<uint> m_GuideIds = new List<uint>() {
        9900,
        9901,
        9903,
        9904,
        9905
    };
    /// <summary>
    /// Item id per road position, read through GetRandItemID; generation stores 0 when an entry has
    /// no '%' part.
    /// </summary>
    private List<uint> ItemIds = new List<uint>() {
        0
    };

    /// <summary>
    /// Speed bonus per road position from an entry's '*' suffix, added to m_SingleRoadSpeedUp when
    /// SetCharacterRoadSingle reaches that road.
    /// </summary>
    private List<int> m_AddSpeeds = new List<int>() {
        0
    };
    /// <summary>
    /// Per-road flag from IsGenerateRule, built one entry at a time so that each new flag can look
    /// back at the earlier ones.
    /// </summary>
    private List<bool> m_BornRules = new List<bool>();
    private List<uint> m_PriseRosdIds = new List<uint>() {
        4000,
        4000,
        4000
    };
    private GameSceneStyle m_GameSceneStyle = GameSceneStyle.SEASTRAND;
    private GameObject m_roadStart;
    private GameObject m_roadEnd;
    public GameObject m_PriseRoadStart { get; set; }

    /// <summary>
    /// Loaded main segments, oldest first; every removal dequeues from the front, so segments must
    /// be loaded in road order.
    /// </summary>
    private Queue<GameObject> m_RoadQueue = new Queue<GameObject>();
    private Queue<GameObject> m_PriseRoadQueue = new Queue<GameObject>();

    /// <summary>
    /// Highest road index reached by any tracked player; the segment after it is the one kept
    /// loaded ahead.
    /// </summary>
    private int m_maxIndex;
    /// <summary>
    /// Lowest road index still kept loaded for tracked players.
    /// </summary>
    private int m_minIndex;
    /// <summary>
    /// Maps an account id to that player's current road index.
    /// </summary>
    private Dictionary<uint, int> characterRoadIdDic;
    /// <summary>
    /// Fly height per road index, written by SetFlyHeight and read by GetCharacterRoadFlyHeight.
    /// </summary>
    private Dictionary<int, float> m_RoadFlyHeightDic;
    public uint m_masterLastRoadId { get; set; }
    public uint m_masterLastPriseRoadId { get; set; }
    public GameSceneStyle m_nextRoadStyle { get; set; }

    public int m_SingleRoadSpeedUp { get; set; }

    public RoadManager()
    {
        characterRoadIdDic = new Dictionary<uint, int>();
        m_RoadFlyHeightDic = new Dictionary<int, float>();
        m_SingleMatchRoads = new List<string>();
        m_SingleMatchPriseRoads = new List<string>();
    }

    //判断是否读表成功
    public bool GetIsXmlLoaded()
    {
        // Becomes true once the load coroutine has added at least one List entry, so it stays
        // false if the List node was empty.
        if (m_SingleMatchRoads.Count > 0)
            return true;

        return false;
    }

    //单机模式的生成规则
    public void GenerateSingleMatchRoadIDs()
    {
        if (m_SingleMatchRoads.Count <= 0) 
        {
            Debug.LogError("Error - GenerateRoadIDs() proc");
            return;
        }

        // The lists are cleared so that each call rebuilds them from scratch instead of appending
        // to the defaults or to a previous run.
        m_RoadIds.Clear();
        ItemIds.Clear();
        m_AddSpeeds.Clear();
        m_BornRules.Clear();

        List<string> roadSplit = new List<string>();
        string strTemp = string.Empty;
        for (int i = 0; i < m_SingleMatchRoads.Count; i++) 
        { 
            strTemp = m_SingleMatchRoads[i];

            // LastIndexOf takes only the text after the last '*' as the speed; text that is not a
            // number makes Convert.ToInt32 throw a FormatException.
            int last = strTemp.LastIndexOf("*");
            if (last == -1)
            {
                m_AddSpeeds.Add(0);
            }
            else
            {
                m_AddSpeeds.Add(Convert.ToInt32(strTemp.Substring(last+1)));
                strTemp = strTemp.Substring(0, last);
                
            }

            // Splits the remaining text on '/' into alternatives; roadSplit is reused for every
            // entry and emptied at the end of each pass.
            int index = strTemp.IndexOf("/");
            while (index != -1)
            {
                roadSplit.Add(strTemp.Substring(0, index));
                strTemp = strTemp.Remove(0, index + 1);
                index = strTemp.IndexOf("/");
            }
            roadSplit.Add(strTemp);

            if (roadSplit.Count == 1)
            {

                // '%' separates the road id from the item id. An entry that begins with '%' only
                // logs an error, and that entry adds no road or item id.
                int nItemStartIndex = roadSplit[0].IndexOf("%");
                if (nItemStartIndex == -1)
                {
                    m_RoadIds.Add(Convert.ToUInt32(roadSplit[0]));
                    ItemIds.Add(0);
                }
                else if (nItemStartIndex > 0)
                {
                    m_RoadIds.Add(Convert.ToUInt32(roadSplit[0].Substring(0, nItemStartIndex)));
                    if (i == 0 || i == 1)
                    {
                        ItemIds.Add(0);
                        Debug.LogError("First and second road should not have item!");
                    }
                    else
                    {
                        ItemIds.Add(Convert.ToUInt32(roadSplit[0].Substring(nItemStartIndex + 1)));
                    }
                }
                else
                {
                    Debug.LogError("Error - '%' in 'MapGenerate.xml' has a error");
                }
            }
            else
            {
                // Random.Range with int bounds excludes the upper bound, so each alternative has
                // an equal chance.
                int nSelect = UnityEngine.Random.Range(0, roadSplit.Count);

                int nItemStartIndex = roadSplit[nSelect].IndexOf("%");
                if (nItemStartIndex == -1)
                {
                    m_RoadIds.Add(Convert.ToUInt32(roadSplit[nSelect]));
                    ItemIds.Add(0);
                }
                else if (nItemStartIndex > 0)
                {
                    m_RoadIds.Add(Convert.ToUInt32(roadSplit[nSelect].Substring(0, nItemStartIndex)));
                    if (i == 0 || i == 1)
                    {
                        ItemIds.Add(0);
                        Debug.LogError("First and second road should not have item!");
                    }
                    else
                    {
                        ItemIds.Add(Convert.ToUInt32(roadSplit[nSelect].Substring(nItemStartIndex + 1)));
                    }
                }
                else
                {
                    Debug.LogError("Error - '%' in 'MapGenerate.xml' has a error");
                }
            }

            roadSplit.Clear();


            // At this point m_BornRules holds flags 0..i-1, so IsGenerateRule sees index equal to
            // its Count.
            m_BornRules.Add(IsGenerateRule(i));

        }

        // The style is the thousands digit of the first road id; for example 1100 / 1000 = 1, and
        // 1 % 10 = 1.
        m_GameSceneStyle = (GameSceneStyle)((m_RoadIds[0] / 1000) % 10);
        GenerateSingleMatchPriseRoadIDs();

    }

    /// <summary>
    /// Uses the same '/' random pick as the main roads but has no '*' or '%' handling; any other
    /// text in an alternative makes Convert.ToUInt32 throw.
    /// </summary>
    public void GenerateSingleMatchPriseRoadIDs()
    {
        List<string> roadSplit = new List<string>();
        string strTemp = string.Empty;
        m_PriseRosdIds.Clear();
        for (int i = 0; i < m_SingleMatchPriseRoads.Count; i++)
        {
            strTemp = m_SingleMatchPriseRoads[i];
            int index = strTemp.IndexOf("/");
            while (index != -1)
            {
                roadSplit.Add(strTemp.Substring(0,index));
                strTemp = strTemp.Remove(0, index + 1);
                index = strTemp.IndexOf("/");
            }
            roadSplit.Add(strTemp);

            if (roadSplit.Count == 1)
            {
                m_PriseRosdIds.Add(Convert.ToUInt32(roadSplit[0]));
            }
            else
            {
                int nSelect = UnityEngine.Random.Range(0, roadSplit.Count);
                m_PriseRosdIds.Add(Convert.ToUInt32(roadSplit[nSelect]));
            }
            roadSplit.Clear();
        }
    }

    /// <summary>
    /// The first 9 roads never get the flag. After that, a road rolls a 5 in 100 chance (Range(1,
    /// 101) yields 1..100). A roll is cancelled if any of the previous 15 is flagged, and a flag is
    /// forced when none of the previous 20 is. Example: if the last flag was at 12, then road 30
    /// keeps its roll and road 33 is forced true.
    /// </summary>
    private bool IsGenerateRule(int index)
    {
        // Between the 9th and 15th roads only the random roll applies, with no spacing checks.
        if (m_BornRules.Count < 9)
            return false;

        bool result = false;

        //当前生成5%
        int n1 = UnityEngine.Random.Range(1, 101);
        if (n1 <= 5)
            result = true;

        //当最近15个地面中如果已有砖石，则当前生成的砖石不会出现; 若当前生成的地面在第一的15内则无此限制
        if (index >= 15)
        {
            bool Near15Rule = false;
            // Reads m_BornRules[index - i], which is valid only because the caller passes index
            // equal to Count.
            for (int i = 1; i <= 15; i++)
                Near15Rule |= m_BornRules[index - i];

            if (Near15Rule)
                result = false;
        }

        //如果在最近20个地面中一个砖石都没有出现过，那当前生成的地块100%有砖石

        if (index >= 20)
        {
            bool Near20Rule = false;
            for (int i = 1; i <= 20; i++)
                Near20Rule |= m_BornRules[index - i];

            if (!Near20Rule)
                result = true;
        }

        return result;
    }

    /// <summary>
    /// Returns false for any index outside the generated flags, including when no generation has
    /// run.
    /// </summary>
    private bool GetBornRule(int i)
    {
        if (m_BornRules.Count > 0 && i >= 0 && i < m_BornRules.Count)
            return m_BornRules[i];

        return false;
    }

    /// <summary>
    /// The config loads asynchronously, so callers should check GetIsXmlLoaded before generating
    /// roads.
    /// </summary>
    void Start()
    {
        StartCoroutine(LoadMapGenerateConfig());
    }

    #region mono 
    private IEnumerator LoadMapGenerateConfig()
    {
        string strFullPathName = Utility.GetFilePath("MapGenerate.xml");

        string strResult = string.Empty;
        // Paths containing "://" are fetched through WWW and yielded on until the download ends;
        // other paths are read synchronously, and File.ReadAllText throws if the file is missing.
        if (strFullPathName.Contains("://") == true)
        {
            WWW www = new WWW(strFullPathName);

            yield return www;

            strResult = www.text;
        }
        else
        {
            strResult = File.ReadAllText(strFullPathName);
        }

        // Empty text stops loading without logging, which leaves both raw lists empty.
        if (string.IsNullOrEmpty(strResult))
            yield break;

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(strResult);

        XmlNode xmlRoot = xmlDoc.SelectSingleNode("RECORDS");
        if (null == xmlRoot)
        {
            Debug.LogError("MapGenerate.xml has a error!");
            yield break;
        }

        XmlNode xmlGenerate = xmlRoot.SelectSingleNode("Generate");
        if (null == xmlGenerate)
        {
            Debug.LogError("MapGenerate.xml has a error!");
            yield break;
        }

        // Empty pieces are dropped, so "1100,,1101," yields the two entries "1100" and "1101".
        string strRoads = xmlGenerate.SelectSingleNode("List").InnerText;
        int index = strRoads.IndexOf(",");
        while (index != -1)
        {
            string strTemp = strRoads.Substring(0, index);
            if (!string.IsNullOrEmpty(strTemp))
                m_SingleMatchRoads.Add(strTemp);

            strRoads = strRoads.Remove(0, index + 1);
            index = strRoads.IndexOf(",");
        }
        // Adds the text after the last comma, or the whole string when it has no comma.
        if (!string.IsNullOrEmpty(strRoads))
        {
            m_SingleMatchRoads.Add(strRoads);
        }
       
        // Same comma splitting as the List node. Both lists are only appended to here, and this
        // runs once from Start.
        string strPriseRoads = xmlGenerate.SelectSingleNode("PriseList").InnerText;
        int PriseIndex = strPriseRoads.IndexOf(",");
        while (PriseIndex != -1)
        {
            string strTemp = strPriseRoads.Substring(0, PriseIndex);
            if (!string.IsNullOrEmpty(strTemp))
                m_SingleMatchPriseRoads.Add(strTemp);

            strPriseRoads = strPriseRoads.Remove(0, PriseIndex + 1);
            PriseIndex = strPriseRoads.IndexOf(",");
        }
        if (!string.IsNullOrEmpty(strPriseRoads))
        {
            m_SingleMatchPriseRoads.Add(strPriseRoads);
        }
    }
    #endregion

    /// <summary>
    /// Creates the component through KernelManager on first use and caches it in s_Instance for
    /// later calls.
    /// </summary>
    public static RoadManager Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = KernelManager.Instance().AddKernel<RoadManager>();
        }
        return s_Instance;
    }

    //为masterRoadManager新加担隐藏的设置
    public void SetCharacterRoad(uint accountid, int roadnum)
    {
        characterRoadIdDic[accountid] = roadnum;

        if (roadnum > m_maxIndex)
        {
            m_maxIndex = roadnum;
            // Keeps one segment loaded beyond the leading player.
            LoadRoad(m_maxIndex + 1);
        }

        // Starts from roadnum, so the minimum is never above the reporting player's index.
        int minIndex = roadnum;
        foreach (uint accountId in characterRoadIdDic.Keys)
        {
            if (characterRoadIdDic[accountId] < minIndex)
            {
                minIndex = characterRoadIdDic[accountId];
            }
        }

        if (minIndex > m_minIndex)
        {
            StartCoroutine(RemoveRoad(m_minIndex));
            m_minIndex = minIndex;
        }
    }

    /// <summary>
    /// Starts the minimum at m_maxIndex, so when no players remain everything up to the leader's
    /// index counts as passed. The segments between the departing player's index and the new
    /// minimum are destroyed at once, without the two-second delay; for example, leaving at 2 with
    /// the others at 5 destroys three.
    /// </summary>
    public void PlayerDisconnectRemoveMap(uint accountid, int roadnum)
    {
        if (!characterRoadIdDic.ContainsKey(accountid))
        {
            return;
        }

        characterRoadIdDic.Remove(accountid);

        int minIndex = m_maxIndex;
        foreach (uint accountId in characterRoadIdDic.Keys)
        {
            if (characterRoadIdDic[accountId] < minIndex)
            {
                minIndex = characterRoadIdDic[accountId];
            }
        }

        if (minIndex <= roadnum)
        {
            return;
        }

        m_minIndex = minIndex;
        for (int i = roadnum; i < m_minIndex; ++i)
        {
            GameObject road = m_RoadQueue.Dequeue();
            UnityEngine.Object.Destroy(road);
        }		
    }

    /// <summary>
    /// Needs 1 &lt;= index &lt; Count. It records the previous road's id, and it updates the
    /// upcoming style only when a road after this one exists.
    /// </summary>
    public void CheckGameSceneStyle(int index)
    {
        //临时添加下
        if (m_RoadIds.Count <= 0 || index - 1 < 0 || index >= m_RoadIds.Count)
            return;

        m_masterLastRoadId = m_RoadIds[index - 1];
        if (index + 1 < m_RoadIds.Count)
            m_nextRoadStyle = (GameSceneStyle)((m_RoadIds[index + 1] / 1000) % 10);
    }

    /// <summary>
    /// Unlike CheckGameSceneStyle, it accepts index == Count, so passing the end of the last prize
    /// road still records its id.
    /// </summary>
    public void OnPassPriseRoadEnd(int index)
    {
        if (m_PriseRosdIds.Count <= 0 || index - 1 < 0 || index > m_PriseRosdIds.Count)
            return;

        m_masterLastPriseRoadId = m_PriseRosdIds[index - 1];
    }

    /// <summary>
    /// Loads one segment ahead and schedules the oldest for removal. Bonuses accumulate until
    /// Clear; for example, if m_AddSpeeds[4] is 2, each call with roadnum 4 raises
    /// m_SingleRoadSpeedUp by 2.
    /// </summary>
    public void SetCharacterRoadSingle(int roadnum)
    {
        LoadRoad(roadnum + 1);
        StartCoroutine(RemoveRoad(roadnum - 1));

        //连续快速滑是否改变速度
        if (m_AddSpeeds.Count <= 0 || roadnum < 0 || roadnum >= m_AddSpeeds.Count)
            return;

        if (m_AddSpeeds[roadnum] != 0)
        {
            m_SingleRoadSpeedUp += m_AddSpeeds[roadnum];
        }
    }

    //为PVE模式新加一个逻辑
    public void SetCharacterRoadPVE(int roadnum)
    {
        LoadRoad(roadnum + 1);
        StartCoroutine(RemoveRoad(roadnum - 1));
    }

    public GameSceneStyle GetGameSceneStyle()
    {
        return m_GameSceneStyle;
    }

    /// <summary>
    /// Stores the caller's list references directly, so later changes the caller makes to them show
    /// up here. m_BornRules and m_AddSpeeds keep their previous contents. An empty nIDs throws when
    /// the style is read.
    /// </summary>
    public void SetRoadIDs(List<uint> nIDs, List<uint> nItemIDs)
    {
        m_RoadIds = nIDs;
        ItemIds = nItemIDs;
        m_GameSceneStyle = (GameSceneStyle)((m_RoadIds[0] / 1000) % 10);
    }

    /// <summary>
    /// Uses the guide ids from the step's index to the end. Here the style is id / 1000 with no %
    /// 10, so 9900 gives 9. ItemIds is left unchanged.
    /// </summary>
    public void SetGuidIDs(string step)
    {
        int index = GuideManager.Instance().GetMapIndex(step);
        if (index >= 0 && index < m_GuideIds.Count)
        {
            m_RoadIds = m_GuideIds.GetRange(index, m_GuideIds.Count - index);
            m_GameSceneStyle = (GameSceneStyle)(m_RoadIds[0] / 1000);
        }
    }

    public void AppendRoad(uint[] nIDs, uint[] nItemIDs)
    {
        m_RoadIds.AddRange(nIDs);
        ItemIds.AddRange(nItemIDs);
    }

    public GameObject GetFirstRoad()
    {
        return m_roadStart;
    }

    /// <summary>
    /// Never returns null. It builds an empty hierarchy: a root named after the id, a NextAnchor 50
    /// units ahead on local z, and a Map node at z 25 with empty child containers. It then attaches
    /// a RoadLoader that carries the id.
    /// </summary>
    private GameObject GetRoadRes(uint roadID)
    {
        GameObject roadPrefab = new GameObject(Convert.ToString(roadID));

        GameObject nextAnchor = new GameObject("NextAnchor");
        nextAnchor.transform.parent = roadPrefab.transform;
        nextAnchor.transform.localPosition = new Vector3(0, 0, 50f);
        nextAnchor.transform.localRotation = Quaternion.identity;
        nextAnchor.transform.localScale = Vector3.one;

        GameObject map = new GameObject("Map");
        map.transform.parent = roadPrefab.transform;
        map.transform.localPosition = new Vector3(0, 0, 25f);
        map.transform.localRotation = Quaternion.identity;
        map.transform.localScale = Vector3.one;

        GameObject node = new GameObject("Node");
        node.transform.parent = map.transform;
        node.transform.localPosition = Vector3.zero;
        node.transform.localRotation = Quaternion.identity;
        node.transform.localScale = Vector3.one;

        GameObject block = new GameObject("Block");
        block.transform.parent = map.transform;
        block.transform.localPosition = Vector3.zero;
        block.transform.localRotation = Quaternion.identity;
        block.transform.localScale = Vector3.one;

        GameObject build = new GameObject("Build");
        build.transform.parent = map.transform;
        build.transform.localPosition = Vector3.zero;
        build.transform.localRotation = Quaternion.identity;
        build.transform.localScale = Vector3.one;

        GameObject enermy = new GameObject("Enermy");
        enermy.transform.parent = map.transform;
        enermy.transform.localPosition = Vector3.zero;
        enermy.transform.localRotation = Quaternion.identity;
        enermy.transform.localScale = Vector3.one;

        GameObject item = new GameObject("Item");
        item.transform.parent = map.transform;
        item.transform.localPosition = Vector3.zero; 
        item.transform.localRotation = Quaternion.identity;
        item.transform.localScale = Vector3.one;

        GameObject trigger = new GameObject("Trigger");
        trigger.transform.parent = map.transform;
        trigger.transform.localPosition = Vector3.zero;
        trigger.transform.localRotation = Quaternion.identity;
        trigger.transform.localScale = Vector3.one;

        // The root has no parent yet, so these local values are also world values until AddRoad
        // positions it.
        roadPrefab.transform.localPosition = Vector3.zero;
        roadPrefab.transform.localRotation = Quaternion.identity;
        roadPrefab.transform.localScale = Vector3.one;

        RoadLoader roadLoader = roadPrefab.AddComponent<RoadLoader>();
        roadLoader.m_RoadID = (int)roadID;

        return roadPrefab;
    }

    /// <summary>
    /// Returns 0 for a null or empty list or an index out of range.
    /// </summary>
    private uint GetRandItemID(int index)
    {
        if(ItemIds == null || ItemIds.Count <= 0 || index < 0 || index >= ItemIds.Count)
        {
            return 0;
        }

        return ItemIds[index];
    }

    public int GetRoadCount()
    {
        return m_RoadIds.Count;
    }

    public int GetPriseRoadCount()
    {
        return m_PriseRosdIds.Count;
    }

    /// <summary>
    /// The start and end segments are cached and returned without creating a new object. Any other
    /// index is not cached, so each call creates and enqueues another segment.
    /// </summary>
    public GameObject LoadRoad(int index)
    {
        if ((index == 0) && (m_roadStart != null))
        {
            return m_roadStart;
        }

        if ((index == m_RoadIds.Count - 1) && (m_roadEnd != null))
        {
            return m_roadEnd;
        }

        if (m_RoadIds.Count <= 0 || index < 0 || index >= m_RoadIds.Count)
            return null;

        GameObject roadPb=GetRoadRes(m_RoadIds[index]);
        if (roadPb == null)
        {
            return null;
        }

        RoadLoader roadLoader = roadPb.GetComponent<RoadLoader>();
        if (roadLoader != null)
        {
            roadLoader.m_nRandomItemID = GetRandItemID(index);
            roadLoader.m_bIsBornRule = GetBornRule(index);
        }

        // World placement happens later in AddRoad, so reparenting here does not change where the
        // segment ends up.
        Scene curScene = SceneManager.Instance().GetCurScene();
        if (curScene != null && curScene.GetSceneTransform() != null)
        {
            roadPb.transform.parent = curScene.GetSceneTransform();
        }

        if (index == 0) 
        {
            m_roadStart = roadPb;
            m_masterLastRoadId = m_RoadIds[0];
            if(roadLoader != null && curScene != null)
            {
                // Only the start segment reports its load completion to the current scene.
                roadLoader.RoadLoadCompletedEvent += new ObjectLoaded(curScene.OnObjectLoadCompleted);
            }
        }
        else if (index == m_RoadIds.Count - 1)
        {
            m_roadEnd = roadPb;
        }

        AddRoad(index, roadPb);

        return roadPb;
    }

    /// <summary>
    /// Destroys the oldest queued segment after two seconds, whichever index was passed.
    /// </summary>
    private IEnumerator RemoveRoad(int index)
    {
        yield return new WaitForSeconds(2f);
        GameObject road = m_RoadQueue.Dequeue();
        UnityEngine.Object.Destroy(road);
    }

    public GameObject LoadLastRoad()
    {
        if (m_roadEnd != null)
            return m_roadEnd;

        return LoadRoad(m_RoadIds.Count - 1);
    }

    /// <summary>
    /// Counts 50 units for each gap between segment starts; for example, 5 ids give 200. Two or
    /// fewer ids give 50.
    /// </summary>
    public float GetRoadLength()
    {
        float fLength = 50/*Road Unit Length*/;
        if (m_RoadIds.Count > 2)
        {
            fLength = 50 * (m_RoadIds.Count - 1); 
        }

        return fLength;
    }

    /// <summary>
    /// The first segment goes to the origin and each later one to the previous NextAnchor. With no
    /// rotation, segment 1 therefore sits at z 50 and segment 2 at z 100.
    /// </summary>
    private void AddRoad(int index, GameObject road)
    {
        if (road != null)
        {
            if (m_nextAnchor != null)
            {
                road.transform.position = m_nextAnchor.position;
                road.transform.rotation = m_nextAnchor.rotation;
            }
            else
            {
                road.transform.position = Vector3.zero;
                road.transform.rotation = Quaternion.identity;
            }

            m_RoadQueue.Enqueue(road);

            // Find succeeds because GetRoadRes always creates a child with this name.
            m_nextAnchor = road.transform.Find("NextAnchor");
        }
        else
        {
            Debug.LogError("road object null");
        }
    }

    /// <summary>
    /// Returns the larger of the current road's and the next road's heights, with 3.1 for any unset
    /// entry. For example, an unset current road and a next road of 5 give 5; an unknown account
    /// gives 3.1.
    /// </summary>
    public float GetCharacterRoadFlyHeight(uint accountid)
    {
        if (characterRoadIdDic.ContainsKey(accountid))
        {
            int roadIndex = characterRoadIdDic[accountid];
            float fRoadCurveHeight = 3.1f;
            float fNextRoadCurveHeight = 3.1f;
            if (m_RoadFlyHeightDic.ContainsKey(roadIndex))
            {
                fRoadCurveHeight = m_RoadFlyHeightDic[roadIndex];
            }

            if (m_RoadFlyHeightDic.ContainsKey(roadIndex + 1))
            {
                fNextRoadCurveHeight = m_RoadFlyHeightDic[roadIndex + 1];
            }

            return Mathf.Max(fRoadCurveHeight, fNextRoadCurveHeight);
        }
        return 3.1f;
    }

    /// <summary>
    /// Empties the queue without destroying the objects in it. m_AddSpeeds, m_BornRules and all
    /// prize-road state are left as they are. Nulling m_roadStart and m_roadEnd makes the next
    /// LoadRoad create fresh ones.
    /// </summary>
    public void Clear()
    {
        m_nextAnchor = null;
        m_GameSceneStyle = GameSceneStyle.SEASTRAND;

        m_RoadQueue.Clear();
        m_maxIndex = 0;
        m_minIndex = 0;

        m_RoadIds.Clear();
        ItemIds.Clear();
        characterRoadIdDic.Clear();

        if (m_roadStart != null)
        {
            m_roadStart = null;
        }

        if (m_roadEnd != null)
        {
            m_roadEnd = null;
        }
        
        m_RoadFlyHeightDic.Clear();

        m_SingleRoadSpeedUp = 0;

        m_masterLastRoadId = 0;
    }

    public void PriseRoadClear()
    {
        //清空路面处理
        m_nextPriseRoadAnchor = null;

        // Prize segments are destroyed immediately here, unlike the delayed removal used while
        // running.
        while (m_PriseRoadQueue.Count > 0)
        {
            GameObject road = m_PriseRoadQueue.Dequeue();
            UnityEngine.Object.Destroy(road);
        }

        if (m_PriseRoadStart != null)
        {
            m_PriseRoadStart = null;
        }

        //初始化随机路线
        GenerateSingleMatchPriseRoadIDs();

        //清除roadId
        m_masterLastPriseRoadId = 0;

        //重新生成两块平板路面
        LoadPriseRoad(0);
        LoadPriseRoad(1);
    }

    //将输入的id转换为数组字符串
    private string formatRoadString(uint id)
    {
        // Formats the id as plain decimal text.
        return string.Format("{0}", id);
    }

    /// <summary>
    /// From index 2 on, each load also schedules the oldest prize segment for destruction after two
    /// seconds. This keeps the prize chain short instead of growing with every load.
    /// </summary>
    public GameObject LoadPriseRoad(int index)
    {
        if ((index == 0) && (m_PriseRoadStart != null))
        {
            return m_PriseRoadStart;
        }
        if (m_PriseRosdIds.Count <= 0 || index < 0 || index >= m_PriseRosdIds.Count)
            return null;

        GameObject roadPb = GetRoadRes(m_PriseRosdIds[index]);
        if (roadPb == null)
        {
            return null;
        }

        Scene curScene = SceneManager.Instance().GetCurScene();
        if (curScene != null && curScene.GetSceneTransform() != null)
        {
            roadPb.transform.parent = curScene.GetSceneTransform();
        }

        if (index == 0)
        {
            m_PriseRoadStart = roadPb;
            m_masterLastPriseRoadId = m_PriseRosdIds[0];
        }
            
        AddPriseRoad(index, roadPb);

        if (index > 1)
        {
            StartCoroutine(RemovePriseRoad());
        }

        return roadPb;
    }

    private void AddPriseRoad(int index, GameObject road)
    {
        if (road != null)
        {
            if (m_nextPriseRoadAnchor != null)
            {
                road.transform.position = m_nextPriseRoadAnchor.position;
                road.transform.rotation = m_nextPriseRoadAnchor.rotation;
            }
            else
            {
                // Prize roads start 100 units above the origin, apart from the main chain that
                // starts at the origin.
                road.transform.position = 100 * Vector3.up;
                road.transform.rotation = Quaternion.identity;
            }

            m_PriseRoadQueue.Enqueue(road);

            m_nextPriseRoadAnchor = road.transform.Find("NextAnchor");
        }
        else
        {
            Debug.LogError("road object null");
        }
    }

    private IEnumerator RemovePriseRoad()
    {
        yield return new WaitForSeconds(2f);
        GameObject road = m_PriseRoadQueue.Dequeue();
        UnityEngine.Object.Destroy(road);
    }

    /// <summary>
    /// Records the height for the segment after the leader (m_maxIndex + 1), and is ignored when
    /// that index is past the last road.
    /// </summary>
    public void SetFlyHeight(float height)
    {
        if (m_maxIndex + 1 < m_RoadIds.Count)
        {
            m_RoadFlyHeightDic[m_maxIndex + 1] = height;
        }
    }
}
