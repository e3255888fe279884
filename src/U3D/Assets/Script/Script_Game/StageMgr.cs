/*
 * Loads stage, boss, stage-buff and weapon tables from XML when the component starts, one
 * coroutine after another, and keeps them beside per-stage data handed in from outside, the
 * current stage id and the active buff bitmask. Accessors read these tables, and
 * AddOrDeleteOneStageBuff edits the bitmask, then recomputes the total buff price and raises
 * BuffPriceChangeEvent. UpdateCurStageInfo stores the best and top-three scores, derives a rank
 * for the stage and opens the stage info panel. The Open methods build UI prefabs and pass data to
 * their components. The CS_ methods write outgoing requests through SocketMessage, and star
 * ratings are derived from each stage's list of score thresholds.
 */
using System.IO;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class StageMgr : MonoBehaviour
{
    /// <summary>
    /// Lazily filled by Instance(), which obtains the component from
    /// KernelManager.Instance().AddKernel.
    /// </summary>
    private static StageMgr s_Instance = null;

    public delegate void BuffPriceChange(int pricce);

    /// <summary>
    /// Raised by UpdateBuffListPrice with the summed price of every active buff.
    /// </summary>
    public event BuffPriceChange BuffPriceChangeEvent;

    public delegate void StageInfoChange(ushort nStageID);

    /// <summary>
    /// Raised by UpdateCurStageInfo only when the best score matches one of the three world
    /// records.
    /// </summary>
    public event StageInfoChange StageInfoChangeEvent;

    /// <summary>
    /// Stage configuration keyed by stage id, rebuilt from cfg_checkpoint.xml. Its size is
    /// GetStageTotalCount.
    /// </summary>
    private Dictionary<ushort, StageCfg> mStageCfgList = new Dictionary<ushort, StageCfg>();

    /// <summary>
    /// Boss configuration keyed by boss id. File fields are loaded once, and UpdateBossData later
    /// overwrites the combat fields.
    /// </summary>
    private Dictionary<uint, StageBoosInfo> mBoosInfoList = new Dictionary<uint, StageBoosInfo>();

    /// <summary>
    /// Buff configuration kept in file order. UpdateBuffListPrice and GetBuffPrice read it by
    /// position 0 to 4, so the file must list the five buffs in that order, with at least five
    /// records.
    /// </summary>
    private List<StageBuffCfg> mStageBuffList = new List<StageBuffCfg>();

    /// <summary>
    /// Weapon configuration keyed by cfg_AttEffectID. A duplicate id in the file replaces the
    /// earlier record.
    /// </summary>
    private Dictionary<Int32, WeaponCfg> m_WeaponCfgDic = new Dictionary<Int32, WeaponCfg>();

    /// <summary>
    /// Per-stage data supplied through InitStageData and UpdateStageData. It is separate from the
    /// configuration, and its count is GetCurStageAllCount.
    /// </summary>
    private Dictionary<ushort, StageData> mSatgeDataList = new Dictionary<ushort, StageData>();

    /// <summary>
    /// Set at the end of LoadStageBuffInfo, so it turns true before LoadWeaponData has run.
    /// </summary>
    bool m_bIsPrepared = false;

    GameObject mStageListUI;

    GameObject mStageAwardUI;

    /// <summary>
    /// Star count and reward amount passed to the award panel by OpenStageAwardUI and
    /// UpdateStageAwardUI.
    /// </summary>
    ushort nNeedStars;

    UInt32 nStageRewardRmb;

    GameObject mStageInfoUI;

    GameObject mStageBuffListUI;

    GameObject mStageWinUI;

    ushort nStageID;

    /// <summary>
    /// The best score from the last UpdateCurStageInfo, compared with the three world records to
    /// derive the rank.
    /// </summary>
    UInt32 nBestRecord;

    public string strWorldName1 { get; set; }

    public UInt32 nWorldRecord1;

    public string strWorldName2;

    public UInt32 nWorldRecord2;

    public string strWorldName3;

    public UInt32 nWorldRecord3;

    /// <summary>
    /// Bitmask of active stage buffs. It is set from the server value in UpdateCurEnterStage,
    /// edited by AddOrDeleteOneStageBuff, reset after loading and sent by CS_START_CHECKPOINT_GAME.
    /// </summary>
    POINT_BUFF mBuffList;

    public ushort mCurAskStageID;

    /// <summary>
    /// Returns the single instance, creating it through KernelManager on the first call.
    /// </summary>
    public static StageMgr Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = KernelManager.Instance().AddKernel<StageMgr>();
        }

        return s_Instance;
    }

    /// <summary>
    /// GetNextChangeID
    /// </summary>
    public ushort GetNextChangeID()
    {
        // Scans the configs for the stage whose nPrvID equals the current stage. The first match
        // in enumeration order wins, and 0 is returned when no stage follows.
        ushort nStageID = 0;

        foreach (var item in mStageCfgList)
        {
            if (item.Value.nPrvID == this.nStageID)
            {
                nStageID = item.Value.nStageID;
                break;
            }
        }

        return nStageID;
    }

    /// <summary>
    /// GetCurStageID
    /// </summary>
    public ushort GetCurStageID()
    {
        return this.nStageID;
    }

    public POINT_BUFF GetPOINTBUFF()
    {
        return this.mBuffList;
    }

    /// <summary>
    /// UpdateCurEnterStage
    /// </summary>
    public void UpdateCurEnterStage(ushort nstageID, UInt32 nBufList)
    {
        // Both values replace the previous state outright. The raw uint is reinterpreted as the
        // buff flag set.
        this.nStageID = nstageID;
        this.mBuffList = (POINT_BUFF)nBufList;
    }

    public void AddOrDeleteOneStageBuff(POINT_BUFF buff, bool bAddOrDel)
    {
        if (bAddOrDel)
        {
            // OR sets the given bits and leaves the other active buffs unchanged.
            this.mBuffList |= (POINT_BUFF)buff;
        }
        else
        {
            // XOR flips the given bits, which clears a buff that is currently set.
            this.mBuffList ^= (POINT_BUFF)buff;
        }

        // Recomputing here keeps listeners of BuffPriceChangeEvent in step with every add or
        // remove.
        UpdateBuffListPrice();
    }

    /// <summary>
    /// UpdateBuffListPrice
    /// </summary>
    public void UpdateBuffListPrice()
    {
        // Sums the prices of every set flag, reading each price by list position. For example,
        // with FIRATT priced 10 and CO priced 30 both set, the event receives 40.
        int price = 0;
        if ((this.mBuffList & POINT_BUFF.POINT_BUFF_FIRATT) == POINT_BUFF.POINT_BUFF_FIRATT)
        {
            price += mStageBuffList[0].nBuffPrice;
        }

        if ((this.mBuffList & POINT_BUFF.POINT_BUFF_WINDATT) == POINT_BUFF.POINT_BUFF_WINDATT)
        {
            price += mStageBuffList[1].nBuffPrice;
        }

        if ((this.mBuffList & POINT_BUFF.POINT_BUFF_MINEATT) == POINT_BUFF.POINT_BUFF_MINEATT)
        {
            price += mStageBuffList[2].nBuffPrice;
        }

        if ((this.mBuffList & POINT_BUFF.POINT_BUFF_CO) == POINT_BUFF.POINT_BUFF_CO)
        {
            price += mStageBuffList[3].nBuffPrice;
        }

        if ((this.mBuffList & POINT_BUFF.POINT_BUFF_BNA) == POINT_BUFF.POINT_BUFF_BNA)
        {
            price += mStageBuffList[4].nBuffPrice;
        }

        if (BuffPriceChangeEvent != null)
        {
            BuffPriceChangeEvent(price);
        }
    }

    /// <summary>
    /// GetBuffPrice
    /// </summary>
    public int GetBuffPrice(POINT_BUFF buff)
    {
        // Checks the flags in a fixed order and returns the first match only. A mask holding both
        // FIRATT and CO therefore returns just the FIRATT price, and a mask with none of them
        // returns 0.
        if ((buff & POINT_BUFF.POINT_BUFF_FIRATT) == POINT_BUFF.POINT_BUFF_FIRATT)
        {
            return mStageBuffList[0].nBuffPrice;
        }

        if ((buff & POINT_BUFF.POINT_BUFF_WINDATT) == POINT_BUFF.POINT_BUFF_WINDATT)
        {
            return mStageBuffList[1].nBuffPrice;
        }

        if ((buff & POINT_BUFF.POINT_BUFF_MINEATT) == POINT_BUFF.POINT_BUFF_MINEATT)
        {
            return mStageBuffList[2].nBuffPrice;
        }

        if ((buff & POINT_BUFF.POINT_BUFF_CO) == POINT_BUFF.POINT_BUFF_CO)
        {
            return mStageBuffList[3].nBuffPrice;
        }

        if ((buff & POINT_BUFF.POINT_BUFF_BNA) == POINT_BUFF.POINT_BUFF_BNA)
        {
            return mStageBuffList[4].nBuffPrice;
        }

        return 0;
    }

    /// <summary>
    /// GetBuffDamage
    /// </summary>
    public int GetBuffDamage(int itype)
    {
        // The int is reinterpreted as a buff flag value.
        POINT_BUFF buff = (POINT_BUFF)itype;

        int Damage = 0;
        // Every bit of the requested flag must be active. The damage then comes from the config
        // record whose id equals the flag exactly, and is 0 when no record matches.
        if ((this.mBuffList & buff) == buff)
        {
            StageBuffCfg cfg = GetStageBuffData(buff);
            if (cfg != null)
            {
                Damage = (int)(cfg.nPublicValue1);
            }
        }

        return Damage;
    }

    public bool GetIsHaveTheBuff(POINT_BUFF buff)
    {
        // Intersects the request with the active mask.
        POINT_BUFF cur = this.mBuffList & buff;

        bool Isuse = false;

        // Returns true only when the intersection equals one of the five named values exactly. Any
        // other value falls to the default and yields false.
        switch (cur)
        {
            case POINT_BUFF.POINT_BUFF_FIRATT:
                Isuse = true;
                break;
            case POINT_BUFF.POINT_BUFF_WINDATT:
                Isuse = true;
                break;
            case POINT_BUFF.POINT_BUFF_MINEATT:
                Isuse = true;
                break;
            case POINT_BUFF.POINT_BUFF_CO:
                Isuse = true;
                break;
            case POINT_BUFF.POINT_BUFF_BNA:
                Isuse = true;
                break;
            default:
                Isuse = false;
                break;
        }
        return Isuse;
    }

    /// <summary>
    /// GetStageBuffList
    /// </summary>
    public List<StageBuffCfg> GetStageBuffList()
    {
        return this.mStageBuffList;
    }

    /// <summary>
    /// GetStageBuffData
    /// </summary>
    public StageBuffCfg GetStageBuffData(POINT_BUFF buff)
    {
        // Linear search by exact buff id. It returns null when no record matches, and callers such
        // as GetBuffDamage check for that.
        for (int i = 0; i < mStageBuffList.Count; i++)
        {
            if (mStageBuffList[i].mStageBuffID == buff)
            {
                return mStageBuffList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// UpdateCurStageInfo
    /// </summary>
    public void UpdateCurStageInfo(ushort nStageid, UInt32 nBestScore, string strWorld1, UInt32 nScore1, string strWorld2, UInt32 nScore2, string strWorld3, UInt32 nScore3)
    {
        string str = string.Format("ID[{0}] BScore[{1}] OneNA[{2}] OneSc[{3}] TwoNA[{4}] TwpSc[{5}] ThreeNA[{6}] ThreeSc[{7}]", nStageid, nBestScore, strWorld1, nScore1, strWorld2, nScore2, strWorld3, nScore3);
        Debug.Log(str);

        this.nStageID = nStageid;
        this.nBestRecord = nBestScore;
        this.strWorldName1 = strWorld1;
        this.nWorldRecord1 = nScore1;
        this.strWorldName2 = strWorld2;
        this.nWorldRecord2 = nScore2;
        this.strWorldName3 = strWorld3;
        this.nWorldRecord3 = nScore3;

        // The rank is derived only for stages that already have per-stage data and a nonzero best
        // score. The fields above and the UI update below run in every case.
        if (mSatgeDataList.ContainsKey(nStageID))
        {
            if (nBestScore > 0)
            {
                bool bBreakRankRecord = false;
                // Exact equality with the world records, tested in order. When the records tie,
                // the lower rank number is chosen. For example, a best of 500 against records 800,
                // 500, 300 gives rank 2 and raises the event.
                if (nBestRecord == nWorldRecord1)
                {
                    bBreakRankRecord = true;
                    mSatgeDataList[nStageID].nStageRank = 1;
                }
                else if (nBestRecord == nWorldRecord2)
                {
                    bBreakRankRecord = true;
                    mSatgeDataList[nStageID].nStageRank = 2;
                }
                else if (nBestRecord == nWorldRecord3)
                {
                    bBreakRankRecord = true;
                    mSatgeDataList[nStageID].nStageRank = 3;
                }
                else
                {
                    mSatgeDataList[nStageID].nStageRank = 0;
                }

                // Rank 0 is stored for a best score outside the top three, but the event is not
                // raised.
                if (bBreakRankRecord && StageInfoChangeEvent != null)
                {
                    StageInfoChangeEvent(nStageID);
                }
            }
        }

        // Opens or refreshes the info panel with the values just stored. This also hides the
        // waiting UI that CS_GET_CURSTAGEINFO showed.
        OpenStageInfoUI(nStageID, nBestRecord, strWorldName1, nWorldRecord1, strWorldName2, nWorldRecord2, strWorldName3, nWorldRecord3);
    }

    /// <summary>
    /// GetBoosInfoByStageID
    /// </summary>
    public StageBoosInfo GetBoosInfoByStageID(ushort nStageID)
    {
        // The stage must have per-stage data. The boss id is then read from the stage's config
        // entry. A stage without data yields null silently, while a missing boss logs an error.
        if (mSatgeDataList.ContainsKey(nStageID))
        {
            if (mBoosInfoList.ContainsKey((uint)mStageCfgList[nStageID].nBoosID))
            {
                return mBoosInfoList[(uint)mStageCfgList[nStageID].nBoosID];
            }
            else
            {
                Debug.LogError(string.Format("GetBoosInfoByStageID [{0}] fail", nStageID));
            }
        }

        return null;
    }

    /// <summary>
    /// GetStageDataByStageID
    /// </summary>
    public StageData GetStageDataByStageID(ushort nStageID)
    {
        if (mSatgeDataList.ContainsKey(nStageID))
        {
            return mSatgeDataList[nStageID];
        }

        return null;
    }

    /// <summary>
    /// GetStageCfgDataByStageID
    /// </summary>
    public StageCfg GetStageCfgDataByStageID(ushort nStageID)
    {
        if (mStageCfgList.ContainsKey(nStageID))
        {
            return mStageCfgList[nStageID];
        }
        else
        {
            // Logs the miss and returns null, so callers must check for null.
            Debug.LogError(string.Format("GetStageCfgDataByStageID [{0}] fail", nStageID));
            return null;
        }
    }

    /// <summary>
    /// GetStageCfgDataList
    /// </summary>
    public Dictionary<ushort, StageCfg> GetStageCfgDataList()
    {
        return this.mStageCfgList;
    }

    /// <summary>
    /// GetStageTotalCount
    /// </summary>
    public int GetStageTotalCount()
    {
        return mStageCfgList.Count;
    }

    /// <summary>
    /// GetCurStageAllCount
    /// </summary>
    public int GetCurStageAllCount()
    {
        return mSatgeDataList.Count;
    }

    /// <summary>
    /// GetStageAllStars
    /// </summary>
    public int GetStageAllStars()
    {
        int nAllStars = 0;
        // Sums the stars over every stage with data. An empty table gives 0.
        foreach (var item in mSatgeDataList)
        {
            nAllStars += item.Value.nStageStars;
        }
        return nAllStars;
    }

    public void InitStageData(Dictionary<ushort, StageData> data)
    {
        // Stores the caller's dictionary itself, so later UpdateStageData and
        // DestoryAllStageGameData calls change that same dictionary.
        this.mSatgeDataList = data;
    }

    public void UpdateStageData(StageData data)
    {
        // Inserts or replaces by data.nStageID, so the latest data for a stage always wins.
        if (mSatgeDataList.ContainsKey(data.nStageID))
        {
            mSatgeDataList[data.nStageID] = data;
        }
        else
        {
            mSatgeDataList.Add(data.nStageID, data);
        }
    }

    #region 解析配置文件数据

    //开始加载数据 
    void Start()
    {
        // Unity calls Start once before the first frame. The tables stay empty until the coroutine
        // below has finished.
        StartCoroutine(LoadStageData());
    }

    /// <summary>
    /// LoadStageData
    /// </summary>
    IEnumerator LoadStageData()
    {
        // Each loader is awaited before the next one starts, so the tables fill in this order.
        yield return StartCoroutine(InitStageCfg());

        yield return StartCoroutine(LoadStageBoosInfo());

        yield return StartCoroutine(LoadStageBuffInfo());

        yield return StartCoroutine(LoadWeaponData());

        // Clears any active buffs once every table has loaded.
        mBuffList = POINT_BUFF.POINT_BUFF_NULL;
    }
    /// <summary>
    /// InitStageCfg
    /// </summary>
    IEnumerator InitStageCfg()
    {
        //装载 cfg_checkpoint信息
        mStageCfgList.Clear();

        string filePath = Utility.GetFilePath("cfg_checkpoint.xml");

        string result = string.Empty;

        // A path with a URL scheme is downloaded through WWW, and the coroutine waits for it. Any
        // other path is read synchronously from disk.
        if (filePath.Contains("://"))
        {
            WWW www = new WWW(filePath);
            yield return www;
            result = www.text;
        }
        else
        {
            result = File.ReadAllText(filePath);
        }

        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver stops the parser from fetching external DTDs or entities.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(result);

        // Each child of the RECORDS root is one record. A record missing any element listed below
        // makes SelectSingleNode return null, which throws on InnerText.
        XmlNodeList nodel = xmlDoc.SelectSingleNode("RECORDS").ChildNodes;

        foreach (XmlElement data in nodel)
        {
            StageCfg TData = new StageCfg();

            TData.nStageID = Convert.ToUInt16(data.SelectSingleNode("cfg_CheckPointID").InnerText);
            TData.nPrvID = Convert.ToUInt16(data.SelectSingleNode("cfg_PrvID").InnerText);
            TData.strStageDesc = data.SelectSingleNode("cfg_Desc").InnerText;
            TData.mScoreList = GetScore(data.SelectSingleNode("cfg_Score").InnerText);
            TData.nAdviceLevel = Convert.ToByte(data.SelectSingleNode("cfg_Level").InnerText);
            TData.nBoosID = Convert.ToUInt16(data.SelectSingleNode("cfg_BossID").InnerText);
            // Add throws on a duplicate stage id, which stops loading.
            mStageCfgList.Add(TData.nStageID, TData);
        }
    }

    /// <summary>
    /// LoadStageBoosInfo
    /// </summary>
    IEnumerator LoadStageBoosInfo()
    {
        //装载 cfg_checkpointboos 信息

        mBoosInfoList.Clear();

        string filePath = Utility.GetFilePath("cfg_checkpointboos.xml");

        string result = string.Empty;

        if (filePath.Contains("://"))
        {
            WWW www = new WWW(filePath);
            yield return www;
            result = www.text;
        }
        else
        {
            result = File.ReadAllText(filePath);
        }

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(result);

        XmlNodeList nodel = xmlDoc.SelectSingleNode("RECORDS").ChildNodes;

        foreach (XmlElement data in nodel)
        {
            StageBoosInfo TData = new StageBoosInfo();

            TData.nBoosID = Convert.ToUInt16(data.SelectSingleNode("cfg_BoosID").InnerText);

            //插 入 设 置 的 BOSS 刷 新 血 量 值
            TData.nBoosBloodCount = Convert.ToByte(data.SelectSingleNode("cfg_BoosBloodCount").InnerText);
            TData.strBoosModelID = data.SelectSingleNode("cfg_BoosModelID").InnerText;
            TData.strBoosImgID = data.SelectSingleNode("cfg_BoosImgID").InnerText;
            TData.strBoosName = data.SelectSingleNode("cfg_BoosName").InnerText;
            TData.strBoosDesc = data.SelectSingleNode("cfg_BoosDesc").InnerText;
            TData.nBoosSize = Convert.ToUInt32(data.SelectSingleNode("cfg_BoosModelSize").InnerText);

            // Add throws on a duplicate boss id.
            mBoosInfoList.Add((uint)TData.nBoosID, TData);
        }
    }
    /// <summary>
    /// LoadStageBuffInfo
    /// </summary>
    IEnumerator LoadStageBuffInfo()
    {
        //装载 cfg_cpbuff 信息
        mStageBuffList.Clear();
        string filePath = Utility.GetFilePath("cfg_cpbuff.xml");

        string result = string.Empty;

        if (filePath.Contains("://"))
        {
            WWW www = new WWW(filePath);
            yield return www;
            result = www.text;
        }
        else
        {
            result = File.ReadAllText(filePath);
        }

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(result);

        XmlNodeList nodel = xmlDoc.SelectSingleNode("RECORDS").ChildNodes;

        foreach (XmlElement data in nodel)
        {
            StageBuffCfg TData = new StageBuffCfg();

            // The numeric type is parsed as UInt16 and reinterpreted as the buff flag that
            // GetStageBuffData matches against.
            TData.mStageBuffID = (POINT_BUFF)Convert.ToUInt16(data.SelectSingleNode("cfg_Type").InnerText);
            TData.nPublicValue1 = Convert.ToInt32(data.SelectSingleNode("cfg_Param1").InnerText);
            TData.nBuffPrice = Convert.ToInt32(data.SelectSingleNode("cfg_RMB").InnerText);
            TData.nBuffDesc = data.SelectSingleNode("cfg_BuffDesc").InnerText;
            TData.strBuffImgID = data.SelectSingleNode("cfg_BuffImgID").InnerText;

            // The list keeps file order, and the positional price lookups rely on that order.
            mStageBuffList.Add(TData);
        }

        m_bIsPrepared = true;
    }

    /// <summary>
    /// LoadWeaponData
    /// </summary>
    IEnumerator LoadWeaponData()
    {
        //装载 cfg_checkpointbossatteffect 信息
        m_WeaponCfgDic.Clear();
        string filePath = Utility.GetFilePath("cfg_checkpointbossatteffect.xml");

        string result = string.Empty;

        if (filePath.Contains("://"))
        {
            WWW www = new WWW(filePath);
            yield return www;
            result = www.text;
        }
        else
        {
            result = File.ReadAllText(filePath);
        }

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(result);

        XmlNodeList nodel = xmlDoc.SelectSingleNode("RECORDS").ChildNodes;

        foreach (XmlElement data in nodel)
        {
            WeaponCfg TData = new WeaponCfg();

            TData.cfg_AttEffectID           = Convert.ToInt32(data.SelectSingleNode("cfg_AttEffectID").InnerText);
            TData.cfg_TemplateID            = Convert.ToInt32(data.SelectSingleNode("cfg_TemplateID").InnerText);
            TData.cfg_AttEffectBuff         = Convert.ToInt32(data.SelectSingleNode("cfg_AttEffectBuff").InnerText);
            TData.cfg_BaseDamage            = Convert.ToInt32(data.SelectSingleNode("cfg_BaseDamage").InnerText);
            TData.cfg_BaseWeaponDamage      = Convert.ToInt32(data.SelectSingleNode("cfg_BaseWeaponDamage").InnerText);
            TData.cfg_DamageUpgradeLvMod    = Convert.ToInt32(data.SelectSingleNode("cfg_DamageUpgradeLvMod").InnerText);
            TData.cfg_CritRatioLvMod        = Convert.ToInt32(data.SelectSingleNode("cfg_CritRatioLvMod").InnerText);
            TData.cfg_CritDamageMod         = Convert.ToInt32(data.SelectSingleNode("cfg_CritDamageMod").InnerText);
            TData.cfg_CritDamageLvMod       = Convert.ToInt32(data.SelectSingleNode("cfg_CritDamageLvMod").InnerText);
            TData.cfg_StartPoint            = data.SelectSingleNode("cfg_StartPoint").InnerText;
            TData.cfg_TargetPoint           = data.SelectSingleNode("cfg_TargetPoint").InnerText;
            TData.cfg_FireEffect            = Convert.ToInt32(data.SelectSingleNode("cfg_FireEffect").InnerText);
            TData.cfg_HitBossEffect         = Convert.ToInt32(data.SelectSingleNode("cfg_HitBossEffect").InnerText);
            TData.cfg_BulletResource        = data.SelectSingleNode("cfg_BulletResource").InnerText;
            TData.cfg_Flyspeed              = Convert.ToInt32(data.SelectSingleNode("cfg_Flyspeed").InnerText);
            TData.cfg_FireInterval          = Convert.ToInt32(data.SelectSingleNode("cfg_FireInterval").InnerText);

            // The indexer is used instead of Add, so a repeated id overwrites instead of throwing.
            m_WeaponCfgDic[TData.cfg_AttEffectID] = TData;
        }
    }

    public Dictionary<Int32, WeaponCfg> GetWeaponCfgDic()
    {
        return m_WeaponCfgDic; 
    }


    /// <summary>
    /// GetScore
    /// </summary>
    public List<int> GetScore(string strScore)
    {
        List<int> mScoreList = new List<int>();

        // Splits on commas and parses each part. For example, "1000,800,600" gives [1000, 800,
        // 600]. An empty or non-numeric part makes Convert.ToInt32 throw FormatException.
        string[] strArray = strScore.Split(',');

        for (int i = 0; i < strArray.Length; i++)
        {
            int nScore = Convert.ToInt32(strArray[i]);
            mScoreList.Add(nScore);
        }
        return mScoreList;
    }


    /// <summary>
    /// 通过当前的通关成绩，查表计算出该获得几颗星星
    /// </summary>
    public byte GetTheScoreStars(ushort nStageID, uint nScore)
    {
        byte bStars = 0;
        uint curScore = nScore;

        if (mStageCfgList.ContainsKey(nStageID))
        {
            // Reads the first five thresholds, so every stage's score list needs at least five
            // entries. A stage missing from the configuration gives 0 stars.
            for (int i = 1; i <= 5; i++)
            {
                int nScoreV = mStageCfgList[nStageID].mScoreList[i - 1];

                Debug.Log(string.Format("[{0}][{1}]", i, nScoreV));

                // Lower scores are better here, and the last i whose threshold is at least the
                // score wins. With thresholds [1000, 800, 600, 400, 200], a score of 500 passes i
                // = 1 to 3 and fails i = 4 and 5, so it earns 3 stars. A score above 1000 earns 0.
                if (curScore <= nScoreV)
                {
                    bStars = (byte)i;
                }
            }
        }

        return bStars;
    }

    /// <summary>
    /// 通过当前的通关成绩，获取是哪个星的区域里，并且计算出百分比
    /// </summary>
    public void GetTheStageStarsAndPercent(ushort nStageID, uint nScore, ref byte bStars, ref float percent)
    {
        byte bTheStar = 0;
        uint curScore = nScore;

        if (mStageCfgList.ContainsKey(nStageID))
        {
            for (int i = 1; i <= 5; i++)
            {
                int nScoreV = mStageCfgList[nStageID].mScoreList[i - 1];

                if (curScore <= nScoreV)
                {
                    bTheStar = (byte)i;
                }
            }
        }

        bStars = bTheStar;

        // At 5 stars, percent is the share of the fifth threshold still left below it. With a
        // threshold of 200 and a score of 150, (200 - 150) / 200 gives 0.25.
        if (bStars == 5)
        {
            percent = (float)(mStageCfgList[nStageID].mScoreList[bStars - 1] - curScore) / (float)(mStageCfgList[nStageID].mScoreList[bStars - 1]);
        }

        if (bStars > 0 && bStars < 5)
        {
            // For 1 to 4 stars, percent is the position within the band between this star's
            // threshold and the next one. With 600 and 400 and a score of 500, (600 - 500) / (600
            // - 400) gives 0.5. At 0 stars, percent keeps the caller's value.
            percent = (float)(mStageCfgList[nStageID].mScoreList[bStars - 1] - curScore) / ((float)(mStageCfgList[nStageID].mScoreList[bStars - 1] - mStageCfgList[nStageID].mScoreList[bStars]));
        }
    }
    #endregion

    public bool GetIsInitialized()
    {
        return m_bIsPrepared;
    }

    /// <summary>
    /// DestoryAllStageGameData
    /// </summary>
    public void DestoryAllStageGameData()
    {
        // When the dictionary came from InitStageData, this also empties the caller's dictionary.
        mSatgeDataList.Clear();
    }

    /// <summary>
    /// InitStageStarsRewardData
    /// </summary>
    public void InitStageStarsRewardData(ushort needStars, uint nAward)
    {
        this.nNeedStars = needStars;
        this.nStageRewardRmb = nAward;
        // Stores the values, then creates the award panel or refreshes it.
        OpenStageAwardUI();
    }

    public void UpdateStageRewardData(ushort needStars, uint nAward)
    {
        this.nNeedStars = needStars;
        this.nStageRewardRmb = nAward;
        // Unlike InitStageStarsRewardData, this only refreshes a panel that already exists. It
        // never creates one.
        UpdateStageAwardUI();
    }

    /// <summary>
    /// OpenStageAwardUI
    /// </summary>
    public void OpenStageAwardUI()
    {
        // Unity's overloaded null check also treats a destroyed panel as null, so a closed panel
        // is rebuilt here instead of updated.
        if (mStageAwardUI == null)
        {
            mStageAwardUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/PVE/GetAward");
            if (mStageAwardUI != null)
            {
                StageAward cur = mStageAwardUI.GetComponent<StageAward>();
                if (cur != null)
                {
                    // Passes mStageListUI as it stands. It stays null unless OpenStageListUI was
                    // called first.
                    cur.InitData(mStageListUI, nNeedStars, nStageRewardRmb);
                }
            }
        }
        else
        {
            StageAward cur = mStageAwardUI.GetComponent<StageAward>();
            if (cur != null)
            {
                cur.UpdateStarsAward(nNeedStars, nStageRewardRmb);
            }
        }
    }

    /// <summary>
    /// UpdateStageAwardUI
    /// </summary>
    void UpdateStageAwardUI()
    {
        if (mStageAwardUI != null)
        {
            StageAward cur = mStageAwardUI.GetComponent<StageAward>();
            if (cur != null)
            {
                cur.UpdateStarsAward(nNeedStars, nStageRewardRmb);
            }
        }
    }

    /// <summary>
    /// OpenStageListUI
    /// </summary>
    public void OpenStageListUI()
    {
        // Creates a new instance on every call and replaces the stored reference.
        mStageListUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/PVE/StageList");
    }

    /// <summary>
    /// OpenStageInfoUI
    /// </summary>
    public void OpenStageInfoUI(ushort nStageid, UInt32 nBestScore, string strWorld1, UInt32 nScore1, string strWorld2, UInt32 nScore2, string strWorld3, UInt32 nScore3)
    {
        // Hides the waiting indicator shown by CS_GET_CURSTAGEINFO.
        SceneManager.Instance().ShowWaitingUI(false);

        // Builds the panel once and initialises it. Later calls update the existing component
        // instead.
        if (mStageInfoUI == null)
        {
            mStageInfoUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/PVE/StageInfo");
            if (mStageInfoUI != null)
            {
                StageInfo cur = mStageInfoUI.GetComponent<StageInfo>();
                if (cur != null)
                {
                    cur.InitData(mStageListUI, nStageid, nBestScore, strWorld1, nScore1, strWorld2, nScore2, strWorld3, nScore3);
                }
            }
        }
        else
        {
            StageInfo cur = mStageInfoUI.GetComponent<StageInfo>();
            if (cur != null)
            {
                cur.UpdateData(nStageid, nBestScore, strWorld1, nScore1, strWorld2, nScore2, strWorld3, nScore3);
            }
        }
    }

    /// <summary>
    /// OpenStageBuffListUI
    /// </summary>
    public void OpenStageBuffListUI(GameObject otherui)
    {
        // Creates the buff list only when none exists. Otherwise the call does nothing, and
        // otherui is ignored.
        if (mStageBuffListUI == null)
        {
            mStageBuffListUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/PVE/BuffList");
            if (mStageBuffListUI != null)
            {
                BuffList cur = mStageBuffListUI.GetComponent<BuffList>();
                if (cur != null)
                {
                    cur.InitData(otherui);
                }
            }
        }
    }

    public void UpdateStageResult( UInt32 nTime,byte nStar,byte bResult,ushort nStageID,UInt32 nBuffList,UInt32 nGold,byte bRecond,byte bHistoryStar,uint nBlood)
    {
        // Instantiates a new result panel on every call and passes all of the result values to its
        // component.
        mStageWinUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/PVE/Win");
        if (mStageWinUI != null)
        {
            StageWin cur = mStageWinUI.GetComponent<StageWin>();
            if (cur != null)
            {
                cur.InitData(nTime,  nStar,  bResult, nStageID,  nBuffList, nGold, bRecond, bHistoryStar,nBlood);
            }
        }
    }

    /// <summary>
    /// Send CS_ASK_STAGE_AWARD_INFO
    /// </summary>
    public void CS_ASK_STAGE_AWARD_INFO(UInt32 nAccID)
    {
        // Opens the "login" channel with the request's message code, writes the account id as a
        // uint, and ends the message.
        SocketMessage.SendBegin("login", 20160);
        SocketMessage.SendUint(nAccID);
        SocketMessage.SendEnd();
    }

    /// <summary>
    /// Send CS_GET_STAGEAWARD
    /// </summary>
    public void CS_GET_STAGEAWARD(UInt32 nAccID)
    {
        SocketMessage.SendBegin("login", 20162);
        SocketMessage.SendUint(nAccID);
        SocketMessage.SendEnd();
    }

    /// <summary>
    /// Send CS_GET_CURSTAGEINFO
    /// </summary>
    public void CS_GET_CURSTAGEINFO(UInt32 nAccID, ushort nStageID)
    {
        SocketMessage.SendBegin("login", 20168);
        SocketMessage.SendUint(nAccID);
        // The ushort id is sent as a short. The cast keeps the same 16 bits.
        SocketMessage.SendShort((short)nStageID);
        SocketMessage.SendEnd();

        // The waiting UI stays up until OpenStageInfoUI hides it.
        SceneManager.Instance().ShowWaitingUI(true);
    }

    /// <summary>
    /// Send CS_START_CHECKPOINT_GAME
    /// </summary>
    public void CS_START_CHECKPOINT_GAME(UInt32 nAccID, ushort nStageID)
    {
        // Nothing is sent when either id is 0, though the log line below still runs.
        if (nAccID > 0 && nStageID > 0)
        {
            SocketMessage.SendBegin("login", 20164);
            SocketMessage.SendUint(nAccID);
            SocketMessage.SendShort((short)nStageID);
            // Sends the buff bitmask built with AddOrDeleteOneStageBuff.
            SocketMessage.SendUint((UInt32)this.mBuffList);
            SocketMessage.SendEnd();
        }

        Debug.Log(string.Format("CS_START_CHECKPOINT_GAME --ID[{0}] Stage[{1}]", nAccID, nStageID));
    }

    public void UpdateBossData(UInt32 nBoosID, StageBoosInfo TData)
    {
        // Overwrites only the listed combat fields on an existing boss entry. An unknown id is
        // ignored, and fields loaded from XML, such as name and model, are kept.
        if (mBoosInfoList.ContainsKey(nBoosID))
        {
            mBoosInfoList[nBoosID].nBoosLife = TData.nBoosLife;
            mBoosInfoList[nBoosID].nBoosMove = TData.nBoosMove;
            mBoosInfoList[nBoosID].nBoosDodgeAttack = TData.nBoosDodgeAttack;
            mBoosInfoList[nBoosID].nBoosAttackTime = TData.nBoosAttackTime;
            mBoosInfoList[nBoosID].nBoosOneAttackCount = TData.nBoosOneAttackCount;
            mBoosInfoList[nBoosID].nBoosOneAttackInterval = TData.nBoosOneAttackInterval;
            mBoosInfoList[nBoosID].nBoosThrowItem = TData.nBoosThrowItem;
            mBoosInfoList[nBoosID].nBoosThrowID1 = TData.nBoosThrowID1;
            mBoosInfoList[nBoosID].nBoosThrowID2 = TData.nBoosThrowID2;
            mBoosInfoList[nBoosID].nBoosSecindKillID = TData.nBoosSecindKillID;
        }
    }

    public void UpdateWeaponCfg(Int32 nID, WeaponCfg TData)
    {
        // Copies the damage and crit modifiers onto an existing weapon entry. An unknown id is
        // ignored, and the other fields are kept.
        if (m_WeaponCfgDic.ContainsKey(nID))
        {
            m_WeaponCfgDic[nID].cfg_BaseDamage = TData.cfg_BaseDamage;
            m_WeaponCfgDic[nID].cfg_DamageUpgradeLvMod = TData.cfg_DamageUpgradeLvMod;
            m_WeaponCfgDic[nID].cfg_CritRatioLvMod = TData.cfg_CritRatioLvMod;
            m_WeaponCfgDic[nID].cfg_CritDamageMod = TData.cfg_CritDamageMod;
            m_WeaponCfgDic[nID].cfg_CritDamageLvMod = TData.cfg_CritDamageLvMod;
        }
    }

    public List<string> WeaponBossAttackDesc(byte level)
    {
        List<string> tData = new List<string>();

        foreach (var item in m_WeaponCfgDic)
        {
            int nValue = 0;
            string str = string.Empty;

            nValue += item.Value.cfg_BaseWeaponDamage;
            // The value grows linearly with level. For example, a base of 50 with a modifier of 5
            // at level 3 gives 65.
            nValue += item.Value.cfg_DamageUpgradeLvMod * level;

            // Weapon keys 1 and 2 each get their own text template, and every other key shares the
            // third. Output follows Dictionary enumeration order.
            if (item.Key == 1)
            {
                str = StringManager.Instance().Get(270);

            }
            else if (item.Key == 2)
            {
                str = StringManager.Instance().Get(271);
            }
            else
            {
                str = StringManager.Instance().Get(272);
            }
            // The template's {0} placeholder receives the computed value.
            str = string.Format(str, nValue);

            tData.Add(str);
        }

        return tData;
    }

    public List<string> WeaponBossAttackValue(byte level)
    {
        List<string> tData = new List<string>();

        foreach (var item in m_WeaponCfgDic)
        {
            int nValue = 0;
            // Same formula as WeaponBossAttackDesc, returned as plain numbers in the same
            // enumeration order.
            nValue += item.Value.cfg_BaseWeaponDamage;
            nValue += item.Value.cfg_DamageUpgradeLvMod * level;

            tData.Add(nValue.ToString());
        }

        return tData;
    }
}
