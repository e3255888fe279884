/*
 * Loads skill, event and experience tables from XML at startup and serves them as lookups. It also
 * tracks the player's current skill per type, the equipped skill type and two leaderboard lists.
 * Start launches InitSkillData, which chains InitEventData and then InitExpData. Event parsing
 * reads SkillDic, so skills must load first, and GetIsInitialized turns true only after the whole
 * chain finishes. Setters raise OnSkillChange, OnSkillEquip and OnRankChange so listeners can
 * refresh, and lookups on a missing key return 0 or a freshly constructed SkillConfig instead of
 * throwing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System;

public class SkillManager : MonoBehaviour
{
    /// <summary>
    /// Keyed by skill ID; holds every loaded record plus the placeholder entry at ID 0 added by
    /// SetZero.
    /// </summary>
    private Dictionary<ushort, SkillConfig> SkillDic = new Dictionary<ushort, SkillConfig>();
    private Dictionary<ushort, EventConfig> EventDic = new Dictionary<ushort, EventConfig>();
    private Dictionary<byte, uint> ExpDic = new Dictionary<byte, uint>();
    /// <summary>
    /// Maps a skill type to the event level of the EVENT_ADD_SKILL event whose value is a skill of
    /// that type.
    /// </summary>
    private Dictionary<byte, byte> SkillEventDic = new Dictionary<byte, byte>();
    /// <summary>
    /// One entry per skill type, holding the skill the player currently has in that slot; keys are
    /// cfg_Type values, not skill IDs.
    /// </summary>
    private Dictionary<byte, SkillConfig> CurrentSkillDic = new Dictionary<byte, SkillConfig>();
    private List<LeaderRankData> RankFriends = new List<LeaderRankData>();
    private List<LeaderRankData> RankWhole = new List<LeaderRankData>();

    private static SkillManager s_Instance = null;
    private bool m_bIsPrepared = false;

    public delegate void SkillChangeEvent(SkillConfig cfg);
    public event SkillChangeEvent OnSkillChange;

    public delegate void SkillEquipEvent(byte type);
    public event SkillEquipEvent OnSkillEquip;

    public delegate void RankChangeEvent(byte nType);
    public event RankChangeEvent OnRankChange;

    private byte _EquipSkill;

    /// <summary>
    /// Created lazily through KernelManager.AddKernel on the first call; later calls return the
    /// cached instance.
    /// </summary>
    public static SkillManager Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = KernelManager.Instance().AddKernel<SkillManager>();
        }
        return s_Instance;
    }
    public bool GetIsInitialized()
    {
        return m_bIsPrepared;
    }
    /// <summary>
    /// Unity calls this once after the component is added, so loading begins without an explicit
    /// call.
    /// </summary>
    void Start()
    {
        StartCoroutine(InitSkillData());
    }
    public byte EquipSkill
    {
        get 
        {
            return _EquipSkill; 
        }
        // Only the ID-based setters change this, and every assignment raises OnSkillEquip, even
        // when the value is unchanged.
        private set
        {
            _EquipSkill = value;
            if (OnSkillEquip != null)
            {
                OnSkillEquip(value);
            }
        }
    }
    /// <summary>
    /// Sets the equipped type before the loop, so OnSkillEquip fires before any OnSkillChange. The
    /// reverse loop writes the lowest index last, so it wins when two IDs share a type: IDs at
    /// index 0 and 2 with type 3 leave index 0's skill in slot 3. An out-of-range equipIndex or
    /// unknown ID skips equipping but the list is still applied.
    /// </summary>
    public void SetSkillIDs(ushort[] nIDs, int equipIndex)
    {
        if (equipIndex >= 0 && equipIndex < nIDs.Length
            && SkillDic.ContainsKey(nIDs[equipIndex]))
        {
            EquipSkill = SkillDic[nIDs[equipIndex]].cfg_Type;
        }
        for (int i = nIDs.Length - 1; i >= 0; --i)
        {
            SetCurrentSkillID(nIDs[i]);
        }
    }
    /// <summary>
    /// An unknown ID is ignored with no event raised.
    /// </summary>
    public void SetCurrentSkillID(ushort id)
    {
        if (SkillDic.ContainsKey(id))
        {
            SkillConfig cfg = SkillDic[id];
            CurrentSkillDic[cfg.cfg_Type] = cfg;
            if (OnSkillChange != null)
            {
                OnSkillChange(cfg);
            }
        }
    }
    /// <summary>
    /// Type 0 replaces the friends list and 1 the global list; any other type changes nothing yet
    /// still raises OnRankChange.
    /// </summary>
    public void SetRankData(LeaderRankData[] datas, byte nType)
    {
        if(nType == 0)
        {
            RankFriends.Clear();
            RankFriends.AddRange(datas);
        }
        if (nType == 1)
        {
            RankWhole.Clear();
            RankWhole.AddRange(datas);
        }
        if(OnRankChange != null)
        {
            OnRankChange(nType);
        }
    }
    /// <summary>
    /// Returns the live list, so callers see later SetRankData replacements; an unrecognised type
    /// falls back to the friends list.
    /// </summary>
    public List<LeaderRankData> GetRankData(byte nType)
    {
        if (nType == 0)
        {
            return RankFriends;
        }
        if (nType == 1)
        {
            return RankWhole;
        }
        return RankFriends;
    }
    public void SetEquipSkillID(ushort id)
    {
        if (SkillDic.ContainsKey(id))
        {
            SkillConfig cfg = SkillDic[id];
            EquipSkill = cfg.cfg_Type;
        }
    }

    #region 初始化

    public IEnumerator InitSkillData()
    {
        // Waits one frame before reading any file.
        yield return 0;

        string filePath = Utility.GetFilePath("cfg_skill.xml");

        string result = string.Empty;
        // Paths containing a scheme are fetched with WWW and awaited; plain paths are read
        // synchronously from disk.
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
        // A null resolver stops the parser from fetching external entities or DTDs.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(result);

        XmlNodeList nodel = xmlDoc.SelectSingleNode("RECORDS").ChildNodes;

        // Clearing and then adding the ID 0 placeholder keeps ID 0 resolvable unless a record with
        // ID 0 overwrites it.
        SkillDic.Clear();
        SetZero();

        // Each record needs every child element: a missing one gives a null reference and
        // non-numeric text makes Convert throw, ending the coroutine with m_bIsPrepared still
        // false. Duplicate IDs keep the last record.
        foreach (XmlElement data in nodel)
        {
            SkillConfig skillCfg = new SkillConfig();
            skillCfg.cfg_SkillID = Convert.ToUInt16(data.SelectSingleNode("cfg_SkillID").InnerText);
            skillCfg.cfg_Name = data.SelectSingleNode("cfg_Name").InnerText;
            skillCfg.cfg_Level = Convert.ToByte(data.SelectSingleNode("cfg_Level").InnerText);
            skillCfg.cfg_Type = Convert.ToByte(data.SelectSingleNode("cfg_Type").InnerText);
            skillCfg.cfg_Duration = Convert.ToInt32(data.SelectSingleNode("cfg_Duration").InnerText);
            skillCfg.cfg_Value = Convert.ToInt32(data.SelectSingleNode("cfg_Value").InnerText);
            skillCfg.cfg_NeedSoul = Convert.ToUInt16(data.SelectSingleNode("cfg_NeedSoul").InnerText);
            skillCfg.cfg_NeedGold = Convert.ToUInt32(data.SelectSingleNode("cfg_NeedGold").InnerText);
            skillCfg.cfg_NeedRMB = Convert.ToUInt16(data.SelectSingleNode("cfg_NeedRMB").InnerText);
            skillCfg.cfg_Probability = Convert.ToInt32(data.SelectSingleNode("cfg_Probability").InnerText);
            skillCfg.cfg_NextSkillID = Convert.ToUInt16(data.SelectSingleNode("cfg_NextSkillID").InnerText);
            SkillDic[skillCfg.cfg_SkillID] = skillCfg;
        }

        // Waiting here means the flag below is set only after events and experience have also
        // loaded.
        yield return StartCoroutine(InitEventData());
        m_bIsPrepared = true;
    }
    
    public IEnumerator InitEventData()
    {
        string filePath = Utility.GetFilePath("cfg_event.xml");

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
        SkillEventDic.Clear();
        foreach (XmlElement data in nodel)
        {
            EventConfig eventCfg = new EventConfig();

            eventCfg.cfg_EventID = Convert.ToByte(data.SelectSingleNode("cfg_EventID").InnerText);
            eventCfg.cfg_Level = Convert.ToByte(data.SelectSingleNode("cfg_Level").InnerText);
            eventCfg.cfg_EventType = Convert.ToByte(data.SelectSingleNode("cfg_EventType").InnerText);
            eventCfg.cfg_Value = Convert.ToInt32(data.SelectSingleNode("cfg_Value").InnerText);
            EventDic[eventCfg.cfg_EventID] = eventCfg;
            // An add-skill event's value is a skill ID, and that skill's type keys SkillEventDic;
            // the indexer throws if the ID is not in SkillDic.
            if (eventCfg.cfg_EventType == (byte)EvenType.EVENT_ADD_SKILL)
            {
                SkillConfig scfg = SkillDic[(ushort)eventCfg.cfg_Value];
                byte type = scfg.cfg_Type;
                SkillEventDic[type] = eventCfg.cfg_Level;
            }
        }
        yield return StartCoroutine(InitExpData());
    }
    public IEnumerator InitExpData()
    {
        string filePath = Utility.GetFilePath("cfg_exp.xml");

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
        ExpDic.Clear();
        foreach (XmlElement data in nodel)
        {
            ExpConfig expCfg = new ExpConfig();
            expCfg.cfg_Level = Convert.ToByte(data.SelectSingleNode("cfg_Level").InnerText);
            expCfg.cfg_Exp = Convert.ToUInt32(data.SelectSingleNode("cfg_Exp").InnerText);
            // Duplicate levels keep the last record's experience.
            ExpDic[expCfg.cfg_Level] = expCfg.cfg_Exp;
        }
    }
    /// <summary>
    /// Returns the experience value stored for that level, or 0 for a level not in the table.
    /// </summary>
    public uint MaxExp(byte level)
    {
        if (ExpDic.ContainsKey(level))
        {
            return ExpDic[level];
        }
        return 0;
    }
    /// <summary>
    /// Never returns less than 120: with levels 1–150 it returns 150, and with levels 1–100 it
    /// still returns 120.
    /// </summary>
    public byte MaxExpLevel()
    {
        byte result = 120;
        foreach( byte level in ExpDic.Keys)
        {
            if (level > result)
            {
                result = level;
            }
        }
        return result;
    }
    public Dictionary<ushort, SkillConfig> Get()
    {
        return SkillDic;
    }
    public SkillConfig GetConfig(ushort skillid)
    {
        if (SkillDic.ContainsKey(skillid))
        {
            return SkillDic[skillid];
        }
        return new SkillConfig();
    }
    public Dictionary<byte, SkillConfig> GetCurrentSkillDic()
    {
        return CurrentSkillDic;
    }
    /// <summary>
    /// EquipSkill holds a type, so the equipped skill is looked up in the per-type dictionary.
    /// </summary>
    public SkillConfig GetEquipSkill()
    {
        if (CurrentSkillDic.ContainsKey(EquipSkill))
        {
            return CurrentSkillDic[EquipSkill];
        }
        return new SkillConfig();

    }
    public SkillConfig GetCurrentSkill(byte type)
    {
        if(CurrentSkillDic.ContainsKey(type))
        {
            return CurrentSkillDic[type];
        }
        return new SkillConfig();
    }
    public int GetCurrentSkillValue(byte type)
    {
        int nResult = 0;
        if(CurrentSkillDic.ContainsKey(type))
        {
            nResult = CurrentSkillDic[type].cfg_Value;
        }

        return nResult;
    }
    public byte GetSkillEventLevel(SkillType type)
    {
        if(SkillEventDic.ContainsKey((byte)type))
        {
            return SkillEventDic[(byte)type];
        }
        return 0;
    }
    /// <summary>
    /// Scans every event; when several share the type, the level of the matching entry visited last
    /// is returned, and 0 when none match.
    /// </summary>
    public byte GetEventLevel(EvenType type)
    {
        byte eventlevel = 0;
        foreach (ushort key in EventDic.Keys)
        {
            if (EventDic[key].cfg_EventType == (byte)type)
            {
                eventlevel = EventDic[key].cfg_Level;
            }
        }
        return eventlevel;
    }
    private void SetZero()
    {
        SkillDic[0] = new SkillConfig();
    }
    /// <summary>
    /// Steps to the type after the equipped one, wrapping within 1..N where N is WangluoType's
    /// value. With EquipSkill N-1 the modulo gives 0, which is replaced by N; with EquipSkill N it
    /// gives 1. Returns the ID of the current skill in that slot, or the default config's ID if the
    /// slot is empty.
    /// </summary>
    public ushort GetNextSkillType()
    {
        byte next = (byte)((EquipSkill + 1) % (byte)SkillType.WangluoType);
        if (next == 0)
        {
            next = (byte)((byte)SkillType.WangluoType);
        }
        return GetCurrentSkill(next).cfg_SkillID;
    }

    #endregion
}
