/*
 * Loads per-type, per-level equipment upgrade settings from cfg_itemupgrade.xml into a two-level
 * dictionary and answers queries from it. It also tracks which equipment is chosen for upgrading
 * and sends upgrade requests over SocketMessage. Start launches the load coroutine; until it
 * finishes, GetIsInitialized returns false and lookups find no rows. The single-level
 * GetEquipmentUpgradeCfg adds up bonus fields over every level up to the requested one. The range
 * overload sums only gold and rmb. SetUpgradeEquipment changes the selection and raises
 * OnUpgradeEquipmentSelectEvent, which list items use to clear their tags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;
using System.IO;

/// <summary>
/// One row of the upgrade table. GetEquipmentUpgradeCfg also uses it to hold summed values.
/// </summary>
public class EquipmentUpgradeCfg
{
	public int mType
    {
        get;
        set;
    }
	public byte mLevel 
    {
        get;
        set;
    }
	public int mGold 
    {
        get;
        set;
    }
	public int mRmb 
    {
        get;
        set;
    }

	public int mSpeedOneKillScore
    {
        get;
        set;
    }
	public int mMulItemExp
    {
        get;
        set;
    }
	public int mSpeedOneItemTime
    {
        get;
        set;
    }
	public int mSingleGold
    {
        get;
        set;
    }
	public int mSkillCD 
    {
        get;
        set;
    }
	public int mMulSpeed 
    {
        get;
        set;
    }
};

public class EquipmentUpgradeMgr : MonoBehaviour
{
    /// <summary>
    /// Filled by the first Instance() call through KernelManager and returned unchanged after that.
    /// </summary>
    private static EquipmentUpgradeMgr s_Instance = null;
    private bool m_bIsPrepared = false;                 // 武器信息配置表是否加载完毕

    public delegate void OnUpgradeEquipmentSelect( uint nEquipmentID );
    public event OnUpgradeEquipmentSelect OnUpgradeEquipmentSelectEvent;

    // 强化配置表（按装备类型、等级）
    private Dictionary<int, Dictionary<byte, EquipmentUpgradeCfg>> mEquipmentUpgradeCfgDictionarry = new Dictionary<int, Dictionary<byte, EquipmentUpgradeCfg>>();
    /// <summary>
    /// Upper bound used by both lookups and by GetCanUpgrade. Lookups return null above it.
    /// </summary>
    private byte nMaxUpgradeLevel = 100;
    /// <summary>
    /// 0 means nothing is selected; SetUpgradeEquipment raises no event when the selection becomes
    /// 0.
    /// </summary>
    private uint mCurUpgradeEquipmentID = 0;

    public static EquipmentUpgradeMgr Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = KernelManager.Instance().AddKernel<EquipmentUpgradeMgr>();
        }
        return s_Instance;
    }

    public bool GetIsInitialized()
    {
        return m_bIsPrepared;
    }



    public byte GetEquipmentMaxUpLv()
    {
        return nMaxUpgradeLevel;
    }

    /// <summary>
    /// Builds one display line per bonus field above 0, in fixed order, from the cumulative config
    /// for that level. An unknown type or level gives an empty list. Times are divided by 1000 and
    /// mMulSpeed by 100 before formatting; for example, mSkillCD 1500 shows as 1.5 and mMulSpeed 25
    /// as 0.25.
    /// </summary>
    public List<string> GetEquipMentAttributeDesc(EItemType equipmentType, byte level, uint nEQ)
    {
        List<string> descList = new List<string>();
        EquipmentUpgradeCfg cfg = GetEquipmentUpgradeCfg((int)equipmentType, level);
        if (cfg == null)
        {
            return descList;
        }

        if (cfg.mSpeedOneKillScore > 0)
        {
            string strDesc = StringManager.Instance().Get(3001);
            strDesc = string.Format(strDesc, cfg.mSpeedOneKillScore);
            descList.Add(strDesc);
        }


        if (cfg.mMulItemExp > 0)
        {
            string strDesc = StringManager.Instance().Get(3002);
            strDesc = string.Format(strDesc, cfg.mMulItemExp);
            descList.Add(strDesc);
        }

        if (cfg.mSpeedOneItemTime > 0)
        {
            string strDesc = StringManager.Instance().Get(3003);
            strDesc = string.Format(strDesc, (cfg.mSpeedOneItemTime / 1000.0f));
            descList.Add(strDesc);
        }

        if (cfg.mSingleGold > 0)
        {
            string strDesc = StringManager.Instance().Get(3004);
            strDesc = string.Format(strDesc, cfg.mSingleGold);
            descList.Add(strDesc);
        }

        if (cfg.mSkillCD > 0)
        {
            string strDesc = StringManager.Instance().Get(3005);
            strDesc = string.Format(strDesc, (cfg.mSkillCD / 1000.0f));
            descList.Add(strDesc);
        }

        if (cfg.mMulSpeed > 0)
        {
            string strDesc = StringManager.Instance().Get(3006);
            strDesc = string.Format(strDesc, cfg.mMulSpeed / 100.0f);
            descList.Add(strDesc);
        }

        // Weapons also get the boss attack lines from StageMgr for the same level, added after the
        // bonus lines.
        if (equipmentType == EItemType.IT_WEAPON)
        {
            List<string> mListBossAttackDesc = StageMgr.Instance().WeaponBossAttackDesc(level);
            descList.AddRange(mListBossAttackDesc);
        }


        return descList;
    }

    /// <summary>
    /// Thresholds step every 50 levels from 200: below 200 gives NULL, 200-249 BLUE, 250-299 GREEN,
    /// 300-349 GOLD, 350-399 ZISE, and 400 or more RED. Negative levels fall into NULL.
    /// </summary>
    public EQUIPLVEFFECT GetCurLevelEequipEffect(int nLevel)
    {
        EQUIPLVEFFECT lveffect = EQUIPLVEFFECT.EQUIP_LVEFFECT_NULL;

        if (nLevel < 200)
            lveffect = EQUIPLVEFFECT.EQUIP_LVEFFECT_NULL;
        else if (nLevel < 250)
            lveffect = EQUIPLVEFFECT.EQUIP_LVEFFECT_BLUE;
        else if (nLevel < 300)
            lveffect = EQUIPLVEFFECT.EQUIP_LVEFFECT_GREEN;
        else if (nLevel < 350)
            lveffect = EQUIPLVEFFECT.EQUIP_LVEFFECT_GOLD;
        else if (nLevel < 400)
            lveffect = EQUIPLVEFFECT.EQUIP_LVEFFECT_ZISE;
        else
            lveffect = EQUIPLVEFFECT.EQUIP_LVEFFECT_RED;
        return lveffect;
    }

    /// <summary>
    /// Returns false only when the ID is already the current selection; any other ID, including 0,
    /// is allowed.
    /// </summary>
    public bool CanSelectedTheEquipment(uint nEquipmentID)
    {
        if (nEquipmentID == mCurUpgradeEquipmentID)
        { 
            return false;
        }
        return true;
    }

    /// <summary>
    /// Selecting the current ID again is a no-op and raises no event. Passing 0 clears the
    /// selection without notifying listeners.
    /// </summary>
    public void SetUpgradeEquipment(uint nEquipmentID)
    {
        if (nEquipmentID == mCurUpgradeEquipmentID)
        {
            return;
        }

        mCurUpgradeEquipmentID = nEquipmentID;
        if ( mCurUpgradeEquipmentID != 0 && OnUpgradeEquipmentSelectEvent != null)
        {
            OnUpgradeEquipmentSelectEvent(mCurUpgradeEquipmentID);
        }
    }

    /// <summary>
    /// Returns true only for levels below the maximum: 99 can still be upgraded, 100 cannot.
    /// </summary>
    public bool GetCanUpgrade(byte bLevel)
    {
        if (bLevel < nMaxUpgradeLevel)
        { 
            return true;
        }
        return false;
    }

    // 获得武器的强化信息
    public EquipmentUpgradeCfg GetEquipmentUpgradeCfg(int nEquipType, byte bEquipmentLv)
    {
        // 初始化要返回的武器信息
        EquipmentUpgradeCfg data = new EquipmentUpgradeCfg();
        // A level above the maximum fails with a plain log. A type or level missing from the table
        // fails with an error log. Both cases return null.
        if (bEquipmentLv > nMaxUpgradeLevel)
        {
            Debug.Log( string.Format( "-----Get Upattr fail, EquipType[{0}] Lev[{1}]", nEquipType, bEquipmentLv ) );
            return null;
        }

        if (mEquipmentUpgradeCfgDictionarry.ContainsKey(nEquipType))
        {
            Dictionary<byte, EquipmentUpgradeCfg> typeCfg = mEquipmentUpgradeCfgDictionarry[nEquipType];
            if (typeCfg.ContainsKey(bEquipmentLv))
            {
                // Type, level, gold and rmb come from the exact row for the requested level.
                data.mType = typeCfg[bEquipmentLv].mType;
                data.mLevel = typeCfg[bEquipmentLv].mLevel;
                data.mGold = typeCfg[bEquipmentLv].mGold;
                data.mRmb = typeCfg[bEquipmentLv].mRmb;

                // Each bonus field is the sum of all rows at or below the requested level.
                // Example: rows at levels 1, 2 and 3 with mMulSpeed 5, 5 and 10, requested at
                // level 2, give mMulSpeed 10. Levels with no row add nothing.
                foreach( KeyValuePair<byte, EquipmentUpgradeCfg> pair in typeCfg)
                {
                    if (pair.Key <= bEquipmentLv)
                    {
                        data.mSpeedOneKillScore += pair.Value.mSpeedOneKillScore;
                        data.mMulItemExp += pair.Value.mMulItemExp;
                        data.mSpeedOneItemTime += pair.Value.mSpeedOneItemTime;
                        data.mSingleGold += pair.Value.mSingleGold;
                        data.mSkillCD += pair.Value.mSkillCD;
                        data.mMulSpeed += pair.Value.mMulSpeed;
                    }
                }

                return data;
            }
        }

        Debug.LogError(string.Format("-----Get Upattr fail, EquipType[{0}] Lev[{1}]", nEquipType, bEquipmentLv));
        return null;
    }

    //// 获得武器的强化信息
    public EquipmentUpgradeCfg GetEquipmentUpgradeCfg(int nEquipType, byte bUpMinLv, byte bUpMaxLv)
    {
        // 初始化要返回的武器信息
        EquipmentUpgradeCfg data = new EquipmentUpgradeCfg();
        // Sums only gold and rmb from bUpMinLv to bUpMaxLv inclusive, skipping levels with no row;
        // every other field stays 0. Example: min 3 and max 5 add the costs of rows 3, 4 and 5.
        // Returns null when bUpMaxLv exceeds the maximum or the type is unknown. A min above the
        // max returns zero costs, not null.
        if ( bUpMaxLv > nMaxUpgradeLevel)
        {
            Debug.Log(string.Format("-----Get Upattr fail, EquipType[{0}] Lev[{1}]-Lev[{2}]", nEquipType, bUpMinLv, bUpMaxLv));
            return null;
        }

        if (mEquipmentUpgradeCfgDictionarry.ContainsKey(nEquipType))
        {
            for (int bIndex = bUpMinLv; bIndex <= bUpMaxLv; bIndex++)
            {
                if (mEquipmentUpgradeCfgDictionarry[nEquipType].ContainsKey((byte)bIndex))
                {
                    data.mGold += mEquipmentUpgradeCfgDictionarry[nEquipType][(byte)bIndex].mGold;
                    data.mRmb += mEquipmentUpgradeCfgDictionarry[nEquipType][(byte)bIndex].mRmb;
                }
            }
        }
        else
        {
            return null;
        }

        return data;
    }

    // 发送装备强化请求
    public void CS_ITEM_UPGRADE(uint nAccid, uint nEquipmentID, byte bUplevel, byte bUpType )
    {
        // Values go out between SendBegin and SendEnd in this order: account ID, equipment ID,
        // then one byte each for level and type. Changing the order changes the message layout.
        SocketMessage.SendBegin("login", 20260);
        SocketMessage.SendUint(nAccid);                      // 账号ID
        SocketMessage.SendUint(nEquipmentID);               // 武器ID
        SocketMessage.SendByte(bUplevel);                   // 武器强化点
        SocketMessage.SendByte(bUpType);                    // Up类型
        SocketMessage.SendEnd();
        // The waiting UI is shown once the request is sent; this method does not hide it.
        SceneManager.Instance().ShowWaitingUI( true );

        Debug.Log(string.Format("-----CS_ITEM_UPGRADE Ac[{0}] EQ[{1}] LV[{2}]Type[{3}]", nAccid, nEquipmentID, bUplevel, bUpType));
    }

    // 加载强化配置
    void Start()
    {
        // Loading runs as a coroutine, so code in the same frame sees an empty table and
        // GetIsInitialized returning false.
        StartCoroutine(LoadEquipmentData());
    }

    IEnumerator LoadEquipmentData()
    {
        // Reset first, so a reload reports not-ready while the dictionary is cleared and rebuilt.
        m_bIsPrepared = false;

        // 清除缓存的数据
        mEquipmentUpgradeCfgDictionarry.Clear();

        // 读取XML文件
        string strPath = Utility.GetFilePath("cfg_itemupgrade.xml");
        string result = string.Empty;
        // A path containing "://" is fetched with WWW and awaited across frames. Any other path is
        // read synchronously from disk.
        if (strPath.Contains("://"))
        {
            WWW www = new WWW(strPath);
            yield return www;
            result = www.text;
        }
        else
        {
            result = File.ReadAllText(strPath);
        }

        XmlDocument xmlDoc = new XmlDocument();
        // A null XmlResolver stops LoadXml from resolving external resources referenced by the
        // document.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(result);

        // Each child of the RECORDS root is one row. A missing field node or a value that fails to
        // convert throws and ends the coroutine with m_bIsPrepared still false.
        XmlNodeList nodel = xmlDoc.SelectSingleNode("RECORDS").ChildNodes;
        foreach (XmlElement data in nodel)
        {
            // 生成武器信息结构
            EquipmentUpgradeCfg cfgData = new EquipmentUpgradeCfg();
            cfgData.mType = System.Convert.ToInt32(data.SelectSingleNode("cfg_Type").InnerText);
            cfgData.mLevel = System.Convert.ToByte(data.SelectSingleNode("cfg_Level").InnerText);
            cfgData.mGold = System.Convert.ToInt32(data.SelectSingleNode("cfg_gold").InnerText);
            cfgData.mRmb = System.Convert.ToInt32(data.SelectSingleNode("cfg_rmb").InnerText);

            cfgData.mSpeedOneKillScore = System.Convert.ToInt32(data.SelectSingleNode("cfg_SpeedOneKillScore").InnerText);
            cfgData.mMulItemExp = System.Convert.ToInt32(data.SelectSingleNode("cfg_MulItemExp").InnerText);
            cfgData.mSpeedOneItemTime = System.Convert.ToInt32(data.SelectSingleNode("cfg_SpeedOneItemTime").InnerText);
            cfgData.mSingleGold = System.Convert.ToInt32(data.SelectSingleNode("cfg_SingleGold").InnerText);
            cfgData.mSkillCD = System.Convert.ToInt32(data.SelectSingleNode("cfg_SkillCD").InnerText);
            cfgData.mMulSpeed = System.Convert.ToInt32(data.SelectSingleNode("cfg_MulSpeed").InnerText);

            // Rows are grouped by type and keyed by level. A repeated type/level pair makes Add
            // throw, which also stops the load.
            if (mEquipmentUpgradeCfgDictionarry.ContainsKey(cfgData.mType))
            {
                mEquipmentUpgradeCfgDictionarry[cfgData.mType].Add(cfgData.mLevel, cfgData);
            }
            else
            {
                Dictionary<byte, EquipmentUpgradeCfg> typeData = new Dictionary<byte, EquipmentUpgradeCfg>();
                typeData.Add(cfgData.mLevel, cfgData);
                mEquipmentUpgradeCfgDictionarry.Add(cfgData.mType, typeData);
            }
        }
        // Set only after every row has been stored, so GetIsInitialized becomes true only once the
        // table is complete.
        m_bIsPrepared = true;
    }
}
