/*
 * Holds the local player's client-side state: gold, premium currency, experience, power and
 * recharge values, owned equipment keyed by template ID, the friend list and cached personal-info
 * records. Most setters store the value and then raise a matching event, so listening screens can
 * refresh. Equipment arrives from the network through InitEquipList and AddEquipItem. Dressing and
 * taking off items update two things: the slot IDs in the character's PlayerData and the in-use
 * flags on owned items. Both then recompute the summed upgrade level that selects the costume
 * effect. Personal-info requests are tracked by name, and the info panel opens once no requested
 * name is still pending.
 */
using UnityEngine;
using System.Collections.Generic;

public class Master : Player
{
    private uint m_nGold;             //金币
    private uint m_nRMB;              //元宝
    private uint m_nCurExp;          //当前经验
    private uint m_CurRoomID;
    /// <summary>
    /// Backing field for nPower; the class assigns it only inside that property's setter, so
    /// OnPowerChange is raised on each write.
    /// </summary>
    private byte _nPower;

    /// <summary>
    /// Instantiated on the first OpenPersonalUI call and reused afterwards, rather than
    /// instantiating the prefab again.
    /// </summary>
    private GameObject mPersonalInfoUI;                                     // 个人信息界面
    //
    // 属性值改变时通知相关类，如商城、主界面等
    // 
    public delegate void MasterFriendChange();
    public delegate void MasterLookPlayerInfo();
    public delegate void EquipmentUpgradeSuccess(uint nEquipmentID, byte level);
    /// <summary>
    /// Each value event below is raised by its setter after the field is stored, with the new value
    /// as the argument; a null event means no subscribers, and the setters check for that before
    /// invoking.
    /// </summary>
    public event MasterValueChange<uint> OnGoldChange;
    public event MasterValueChange<uint> OnRmbChange;
    public event MasterValueChange<uint> OnExpChange;
    public event MasterValueChange<byte> OnLevelChange;
    public event MasterPowerChange OnPowerChange;
    public event MasterValueChange<uint> OnRmbRechargeChange;

    public event MasterValueChange<uint> OnRmbRechargeUpdate;
    public event MasterValueChange<byte> OnRmbRechargeGetOK;
    /// <summary>
    /// Cumulative recharge total; both SetRMBRecharge and UpdataRechargeReward write it, but only
    /// SetRMBRecharge raises OnRmbRechargeChange.
    /// </summary>
    private uint nRechargeRMB;
    public uint nRewardRmb;
    public byte misXiaomiActive = 0;
    public bool isFristMutiPeopleGame;

    public event MasterValueChange<byte> OnEquipmentUpgradeFail;
    public event MasterValueChange<byte> OnFastShoppingFail;
    public event EquipmentUpgradeSuccess EquipmentUpgradeSuccessEvent;
    public event MasterValueChange<byte> OnMasterDressEvent;
    public event MasterFriendChange FriendChangeEvent;
    public event MasterLookPlayerInfo MasterLookPlayerInfoEvent;
    /// <summary>
    /// Owned equipment keyed by template ID, so there is at most one EquipMent per template; a
    /// repeat grant is merged into the existing entry by AddEquipItem.
    /// </summary>
    private Dictionary<uint, EquipMent> mEquipDataDictionary = new Dictionary<uint, EquipMent>();         //玩家全部装备资料
    /// <summary>
    /// Scratch list that UpdateEquipmentAllUpgradeLevel clears and refills with the slot IDs that
    /// count toward the summed upgrade level.
    /// </summary>
    private List<uint> mCurDressList = new List<uint>();
	public bool m_bTagAskforEquip{get;set;}
    
	//神秘商店道具1  
	public  int nMysticStone1 { get; set; }//醒酒石}
    public int nMysticStone2 { get; set; }
	public ushort nMysticStoneUseNum{ get; set; }
    public uint nPowerTime { get; set; }

    private bool m_bFirstEnterRoom = true;                                  //玩家首次进入房间

    public bool GetMasterIsFirstEnterRoom()
    {
        return m_bFirstEnterRoom;
    }
    public byte nPower
    {
        get
        {
            return _nPower;
        }
        // Raises OnPowerChange on every assignment, even when the value is unchanged; the handler
        // receives no argument and must read nPower itself.
        set
        {
            _nPower = value;
            if (OnPowerChange != null)
            {
                OnPowerChange();
            }
        }
    }
    public bool bGetOutGame { get; set; }
    public ushort nEnergyBuyNum { get; set; }	//购买的能量次数
    
    public byte nGameMode { get; set; }                 //当前游戏模式
    public byte nTrackIndex { get; set; }               //赛道号
    public byte nStartRunPos { get; set; }              //起跑位置
    public byte nSingleRelive { get; set; }             //世界赛单机复活
    public byte bFirstRechargeGive { get; set; }        //元宝首充赠送
    //
    //  运营统计类参数
    // 
    public uint RechargeRmbTag { get; set; }                    // 累充元宝活动的目标
    public int nRequestRechargeRmbAwardCount { get; set; }      // 进入游戏时请求领取的累充红包个数
    //
    // 装备升级失败事件
    // 
    public void OnEquipmentUpgradeFailEvent(byte bResult)
    {
        if (OnEquipmentUpgradeFail != null)
        {
            OnEquipmentUpgradeFail.Invoke(bResult);
        }
    }
    public void OnFastShoppingFailEvent(byte bResult)
    {
        if (OnFastShoppingFail != null)
        {
            OnFastShoppingFail.Invoke(bResult);
        }
    }
    public void UpdateRmbRechargeGetOK(byte bResult)
    {
        if (OnRmbRechargeGetOK != null)
        {
            OnRmbRechargeGetOK.Invoke(bResult);
        }
    }
    /// <summary>
    /// Stores the recharge total, the target for the next cumulative reward and the reward amount
    /// together, then raises OnRmbRechargeUpdate with the total; OnRmbRechargeChange is not raised
    /// here.
    /// </summary>
    public void UpdataRechargeReward(uint nRmb,uint nNeedRmb,uint nAward)
    {
        nRechargeRMB = nRmb;
        RechargeRmbTag = nNeedRmb;
        nRewardRmb = nAward;

        if (OnRmbRechargeUpdate != null)
        {
            OnRmbRechargeUpdate.Invoke(nRmb);
        }
    }
    
    /// <summary>
    /// Keyed by friend name, so adding a friend under a name that is already present replaces the
    /// stored entry.
    /// </summary>
    private Dictionary<string, Friend> m_FriendList = new Dictionary<string, Friend>();     //好友
    /// <summary>
    /// Personal-info records keyed by account ID; the record for the master's own account is found
    /// through GetAccountID.
    /// </summary>
    private Dictionary<uint, PersonalInfo> mPersonalInfo = new Dictionary<uint, PersonalInfo>();
    /// <summary>
    /// Names whose info was requested and has not yet arrived; the byte value is only a marker and
    /// is always 0x01.
    /// </summary>
    private Dictionary<string, byte> mPersonalInfoList = new Dictionary<string, byte>();  //记录不可见
    private List<FirstAward> mFirstAwardList = new List<FirstAward>();                  //第一名荣誉奖励
    private List<GoldData> mGoldCfgData = new List<GoldData>();                              //金币商城

    /// <summary>
    /// -2 means not set; SetPlayerLevel refreshes the hall scene's level-gift button only once this
    /// is 0 or more.
    /// </summary>
    public int getGiftNeedLevel = -2;
    public void UpdateGoldCfgData(List<GoldData> data)
    {
        // Keeps the caller's list object itself, so later changes the caller makes to that list
        // are seen through GetGoldCfgData.
        mGoldCfgData = data;
    }

    public List<GoldData> GetGoldCfgData() { return mGoldCfgData; }

	void Start ()
    {
        // Unity calls Start before the first frame the component is enabled, which puts the field
        // back to its not-set value of -2.
        getGiftNeedLevel = -2;
    }    

    public uint GetRMBRecharge()
    {
        return nRechargeRMB;
    }
    public void SetRMBRecharge(uint nValue)
    {
        nRechargeRMB = nValue;
        if (OnRmbRechargeChange != null)
        {
            OnRmbRechargeChange.Invoke(nRechargeRMB);
        }
    }
	//设置Layer
	public void SetMaterLayer(string layer){
		// Records the layer name first and then applies it to this game object through Utility.
		m_strLayer = layer;
		Utility.SetGameObjectLayer (gameObject, m_strLayer);
	}

    public void SetMasterFirstEnterRoom (bool bIsFirst){
        m_bFirstEnterRoom = bIsFirst;
    }

    public void SetMasterGold(uint nGold)
    {
        m_nGold = nGold;
        if (OnGoldChange != null)
        {
            OnGoldChange.Invoke(nGold);
        }
    }

    public void SetMasterRmb(uint nRmb)
    {
        m_nRMB = nRmb;
        if (OnRmbChange != null)
        {
            OnRmbChange.Invoke(nRmb);
        }
    }

    public void SetMasterExp(uint nExp)
    {
        m_nCurExp = nExp;
        if (OnExpChange != null)
        {
            OnExpChange.Invoke(nExp);
        }
    }

    public override void SetPlayerLevel(byte level)
    {
        // The base class stores the level first, so listeners of OnLevelChange see the new level.
        base.SetPlayerLevel(level);
        if (OnLevelChange != null)
        {
            OnLevelChange.Invoke(level);
        }
        if (getGiftNeedLevel>=0)
        {
            // The 'as' cast yields null when the current scene is not the hall scene, so the gift
            // button is refreshed only there.
            HallScene scene = SceneManager.Instance().GetCurScene() as HallScene;
            if (scene != null)
            {
                scene.OnSetLvGiftBtnAni();
            }
        }
    }

    public void SetCurRoomID(uint nRoomID)
    {
        m_CurRoomID = nRoomID;
    }

    public uint GetMasterCurRoomID()
    {
        return m_CurRoomID;
    }

    //获得玩家当前金币
    public uint GetMasterGold()
    {
        return m_nGold;
    }

    //获得玩家当前钻石
    public uint GetMasterRmb()
    {
        return m_nRMB;
    }

    //获得玩家当前经验
    public uint GetMasterExp()
    {
        return m_nCurExp;
    }

    public void SetBornPos(byte pos) {
        // The born position is written only when the character info is a PlayerData; for any other
        // type the call does nothing.
        PlayerData _detail = m_CharacterInfo as PlayerData;
        if (_detail != null) {
            _detail.byBornPos = pos;
        }
    }
	
	public override CharacterType GetCharaterType()
	{
		return CharacterType.MASTER;
	}
	
    public override bool Create(CharacterData info)
    {
        // Adds nothing beyond the base Create and returns its result unchanged.
        if (base.Create(info) == false)
            return false;

        return true;
    }

    public CharacterData GetMasterInfo()
    {
        return m_CharacterInfo;
    }

    public void InitEquipList(List<ItemNetData> data)
    {
        // An empty list returns before Clear, so the equipment already held is kept.
        if (data.Count == 0)
        {
            return;
        }
        mEquipDataDictionary.Clear();
        for (int i=0; i<data.Count; i++)
        {
            EquipMent _item = ItemTemplateMgr.Instance().ItemWithFile(data[i].nTemplateID) as EquipMent;
            // Templates that do not resolve to an EquipMent are logged and skipped, so the
            // dictionary can end up with fewer items than the list.
            if (null == _item)
            {
                Debug.LogError("Item null ID:" + data[i].nTemplateID);
                continue;
            }
            _item.SetItemNetData(data[i]);
            // A template ID that appears twice in the list makes Dictionary.Add throw.
            mEquipDataDictionary.Add(data[i].nTemplateID, _item);
        }
        foreach (KeyValuePair<uint, EquipMent> pair in mEquipDataDictionary)
        {
            int nTime = pair.Value.GetExpiryTime();
            // An expiry time of -1 is skipped here, so such items never count as expired.
            if (nTime != -1)
            {
                uint nCurTime = TimeManager.Instance().GetServerTime();
                if (nTime < nCurTime)
                {
                    EquipMent.CS_ITEM_EXPIRE(this.GetAccountID(), pair.Value.GetOnlyID());
                    // Only the first expired item found is reported through CS_ITEM_EXPIRE, so
                    // each call sends at most one expiry request.
                    break;
                }
            }
        }
    }
    public void AddEquipItem(ItemNetData data)
    {
        // A repeat grant of an owned template updates the existing entry instead of adding a
        // second one.
        if (WhetherHaveTheEquip(data.nTemplateID))
        {
            int nTime = mEquipDataDictionary[data.nTemplateID].GetExpiryTime();
            // An item whose expiry is -1 keeps it; a timed item takes the expiry time from the new
            // grant.
            if (nTime != -1)
            {
                mEquipDataDictionary[data.nTemplateID].SetExpiryTime(data.nExpiryTime);
            }
            int nNumber = mEquipDataDictionary[data.nTemplateID].GetLimitNumber() + data.nLimitNumber;
            // Counts are added together: 3 owned plus 5 granted stores 8. A sum of 127 or more
            // leaves the old count unchanged.
            if (nNumber < 127)
            {
                mEquipDataDictionary[data.nTemplateID].SetLimitNumber((byte)nNumber);
            }
            else
            {
            }
            mEquipDataDictionary[data.nTemplateID].SetBuyTime(data.nBuyTime);
            mEquipDataDictionary[data.nTemplateID].SetUsing((byte)data.nIsUsing);
            return;
        }
        // A new template is resolved and stored the same way InitEquipList does it.
        EquipMent _item = ItemTemplateMgr.Instance().ItemWithFile(data.nTemplateID) as EquipMent;
        if (null == _item)
        {
            Debug.LogError("Item null ID:" + data.nTemplateID);
            return;
        }
        _item.SetItemNetData(data);
        mEquipDataDictionary.Add(data.nTemplateID, _item);
    }

    public void UpdateEquipExpiry(uint nEquipID, int nTime, int nCount)
    {
        // Renewal writes the new expiry time and count and sets the disabled flag back to 0; IDs
        // that are not owned are ignored.
        if (mEquipDataDictionary.ContainsKey(nEquipID))
        {
            mEquipDataDictionary[nEquipID].SetExpiryTime(nTime);
            mEquipDataDictionary[nEquipID].SetLimitNumber(nCount);
            mEquipDataDictionary[nEquipID].SetISDisabled(0);
        }
    }
    public void DeleteEquipItem(uint nEquipID)
    {
        if (mEquipDataDictionary.ContainsKey(nEquipID))
        {
            mEquipDataDictionary.Remove(nEquipID);
        }
    }

    public void DisabledEquipItem(uint nEquipID)
    {
        // A disabled item stays in the dictionary with its flag set to 1; an unknown ID is only
        // logged.
        if (mEquipDataDictionary.ContainsKey(nEquipID))
        {
            EquipMent equip = mEquipDataDictionary[nEquipID];
            equip.SetISDisabled(1);
        }
        else
        {
            Debug.LogError(string.Format("-----ID[{0}] not exist", nEquipID));
        }
    }

    public bool WhetherHaveTheEquip(uint nEquipID)
    {
        bool bHave = false;
        if (mEquipDataDictionary.ContainsKey(nEquipID))
        {
            bHave = true;
        }
        return bHave;
    }

    public bool WhetherHasTheEqupForever(uint nEquipID)
    {
        bool bHave = false;
        if (mEquipDataDictionary.ContainsKey(nEquipID))
        {
            // -1 is the expiry value that InitEquipList's expiry check skips; an item that is not
            // owned returns false.
            if(mEquipDataDictionary[nEquipID].GetExpiryTime() == -1)
            {
                bHave = true;
            }
        }
        return bHave;
    }
    public EquipMent GetEquipMentDataByEquipID(uint nEquipID)
    {
        if (mEquipDataDictionary.ContainsKey(nEquipID))
        {
            return mEquipDataDictionary[nEquipID];
        }
        return null;
    }

    public List<uint> GetForeverEquipmnetList(EItemType type)
    {
        List<uint> ForeverList = new List<uint>();
        foreach (KeyValuePair<uint, EquipMent> pair in mEquipDataDictionary)
        {
            // Reads the item's own GetTypeItem, whereas the category getters below read the type
            // from the item template and skip items whose template is null.
            if (pair.Value != null && type == pair.Value.GetTypeItem())
            {
                if (pair.Value.GetExpiryTime() == -1)
                {
                    ForeverList.Add(pair.Key);
                }
            }
        }
        return ForeverList;
    }
    public List<EquipMent> GetEquipWHOLEDRESS()
    {
        // Each category getter scans the whole dictionary and returns a new list, ordered by
        // dictionary enumeration.
        List<EquipMent> mEquipDataList = new List<EquipMent>();
        foreach (KeyValuePair<uint, EquipMent> pair in mEquipDataDictionary)
        {
            ItemTemplate Tpdata = pair.Value.GetItemTpData();
            if(Tpdata != null && Tpdata.GetItemType() == EItemType.IT_WHOLEDRESS)
            {
                mEquipDataList.Add(pair.Value);
            }
        }
        return mEquipDataList;
    }
    public List<EquipMent> GetEquipTOPS()
    {
        List<EquipMent> mEquipDataList = new List<EquipMent>();
        foreach (KeyValuePair<uint, EquipMent> pair in mEquipDataDictionary)
        {
            ItemTemplate Tpdata = pair.Value.GetItemTpData();
            if (Tpdata != null && Tpdata.GetItemType() == EItemType.IT_CLOTH)
            {
                mEquipDataList.Add(pair.Value);
            }
        }
        return mEquipDataList;
    }
    public List<EquipMent> GetEquipBOTTOMS()
    {
        List<EquipMent> mEquipDataList = new List<EquipMent>();
        foreach (KeyValuePair<uint, EquipMent> pair in mEquipDataDictionary)
        {
            ItemTemplate Tpdata = pair.Value.GetItemTpData();
            if (Tpdata != null && Tpdata.GetItemType() == EItemType.IT_TROUSERS)
            {
                mEquipDataList.Add(pair.Value);
            }
        }
        return mEquipDataList;
    }
    public List<EquipMent> GetEquipHEADS()
    {
        List<EquipMent> mEquipDataList = new List<EquipMent>();
        foreach (KeyValuePair<uint, EquipMent> pair in mEquipDataDictionary)
        {
            ItemTemplate Tpdata = pair.Value.GetItemTpData();
            if (Tpdata != null)
            {
                // The head category combines hair and face items.
                if (Tpdata.GetItemType() == EItemType.IT_HAIR ||
                    Tpdata.GetItemType() == EItemType.IT_FACE)
                {
                    mEquipDataList.Add(pair.Value);
                }
            }
        }
        return mEquipDataList;
    }
    public List<EquipMent> GetEquipBEDECKS()
    {
        List<EquipMent> mEquipDataList = new List<EquipMent>();
        foreach (KeyValuePair<uint, EquipMent> pair in mEquipDataDictionary)
        {
            ItemTemplate Tpdata = pair.Value.GetItemTpData();
            if (Tpdata != null)
            {
                // The ornament category combines wing, tail and sprite items.
                if (Tpdata.GetItemType() == EItemType.IT_WING ||
                    Tpdata.GetItemType() == EItemType.IT_TAIL ||
                    Tpdata.GetItemType() == EItemType.IT_SPRITE)
                {
                    mEquipDataList.Add(pair.Value);
                }
            }
        }
        return mEquipDataList;
    }
    public List<EquipMent> GetEquipWEAPONS()
    {
        List<EquipMent> mEquipDataList = new List<EquipMent>();
        foreach (KeyValuePair<uint, EquipMent> pair in mEquipDataDictionary)
        {
            ItemTemplate Tpdata = pair.Value.GetItemTpData();
            if (Tpdata != null && Tpdata.GetItemType() == EItemType.IT_WEAPON)
            {
                mEquipDataList.Add(pair.Value);
            }
        }
        return mEquipDataList;
    }
    public List<EquipMent> GetEquipCards()
    {
        List<EquipMent> mEquipDataList = new List<EquipMent>();
        foreach (KeyValuePair<uint, EquipMent> pair in mEquipDataDictionary)
        {
            ItemTemplate Tpdata = pair.Value.GetItemTpData();
            if (Tpdata != null && Tpdata.GetItemType() == EItemType.IT_CARD_GOLD_EXP)
            {
                mEquipDataList.Add(pair.Value);
            }
        }
        return mEquipDataList;
    }

    public void OnMasterDress(CharacterElement type,uint dressID)
    {
        // m_CharacterInfo must be a PlayerData, because _detail is used directly in every case of
        // the switch.
        PlayerData _detail = m_CharacterInfo as PlayerData;
        switch (type)
        {
            case CharacterElement.CLOTH:
                // Cloth, trousers, hair and face are exclusive with a suit. Each clears its own
                // type's in-use flag and any whole dress, then sets mSuitID to 0.
                SetEquipNoUsing(EItemType.IT_CLOTH);
                SetEquipNoUsing(EItemType.IT_WHOLEDRESS);
                OnTakeoffSuit();
                _detail.mClothID = dressID;
                _detail.mSuitID = 0;
                break;
            case CharacterElement.TROUSERS:
                SetEquipNoUsing(EItemType.IT_TROUSERS);
                SetEquipNoUsing(EItemType.IT_WHOLEDRESS);
                OnTakeoffSuit();
                _detail.mTrousersID = dressID;
                _detail.mSuitID = 0;
                break;
            case CharacterElement.HAIR:
                SetEquipNoUsing(EItemType.IT_HAIR);
                SetEquipNoUsing(EItemType.IT_WHOLEDRESS);
                OnTakeoffSuit();
                _detail.mHairID = dressID;
                _detail.mSuitID = 0;
                break;
            case CharacterElement.FACE:
                SetEquipNoUsing(EItemType.IT_FACE);
                SetEquipNoUsing(EItemType.IT_WHOLEDRESS);
                OnTakeoffSuit();
                _detail.mFaceID = dressID;
                _detail.mSuitID = 0;
                break;
            // Wing, tail, weapon and sprite replace only their own slot and leave any suit in
            // place.
            case CharacterElement.WING:
                SetEquipNoUsing(EItemType.IT_WING);
                _detail.mWingID = dressID;
                break;
            case CharacterElement.TAIL:
                SetEquipNoUsing(EItemType.IT_TAIL);
                _detail.mTailID = dressID;
                break;
            case CharacterElement.WEAPON:
                SetEquipNoUsing(EItemType.IT_WEAPON);
                _detail.mWeaponID = dressID;
                break;
            case CharacterElement.SPRITE:
                SetEquipNoUsing(EItemType.IT_SPRITE);
                _detail.mSpriteID = dressID;
                break;
            case CharacterElement.SUIT:
                // A suit clears the four piece slots and their in-use flags, then takes mSuitID.
                SetEquipNoUsing(EItemType.IT_CLOTH);
                SetEquipNoUsing(EItemType.IT_TROUSERS);
                SetEquipNoUsing(EItemType.IT_HAIR);
                SetEquipNoUsing(EItemType.IT_FACE);
                SetEquipNoUsing(EItemType.IT_WHOLEDRESS);
                _detail.mClothID = 0;
                _detail.mFaceID = 0;
                _detail.mHairID = 0;
                _detail.mTrousersID = 0;
                _detail.mSuitID = dressID;
                break;
            default: break;
        }

        // The new item is flagged after the old item of its type was cleared above, so it ends up
        // as the in-use item; an ID that is not owned changes only the slot.
        if (mEquipDataDictionary.ContainsKey(dressID))
        {
            mEquipDataDictionary[dressID].SetUsing(1);
        }
        if (OnMasterDressEvent != null)
        {
            // Listeners always receive 1 from this call.
            OnMasterDressEvent.Invoke(1);
        }
        // The summed level is recomputed after every dress change, so the costume effect follows
        // the new outfit.
        UpdateEquipmentAllUpgradeLevel(false);
    }
    private void SetEquipNoUsing(EItemType eItemType)
    {
        // Clears the first in-use item of the given type it finds and then stops, which assumes at
        // most one in-use item per type.
        foreach (KeyValuePair<uint, EquipMent> pair in mEquipDataDictionary)
        {
            EItemType type = pair.Value.GetTypeItem();
            if (type == eItemType && pair.Value.GetIsUsing() == 1)
            {
                pair.Value.SetUsing(0);
                break;
            }
        }
    }
    private void OnTakeoffSuit()
    {
        foreach (KeyValuePair<uint, EquipMent> pair in mEquipDataDictionary)
        {
            EItemType type = pair.Value.GetTypeItem();
            if (type == EItemType.IT_WHOLEDRESS && pair.Value.GetIsUsing() == 1)
            {
                pair.Value.SetUsing(0);
                break;
            }
        }
    }

    public void OnMasterTakeoff(CharacterElement type, uint nDressID)
    {
        // Zeroes the slot. Cloth, trousers, hair and face also clear the in-use flag of their
        // type. Wing, tail, weapon and sprite depend on the final step that clears nDressID's own
        // flag.
        PlayerData _detail = m_CharacterInfo as PlayerData;
        switch (type)
        {
            case CharacterElement.CLOTH:
                _detail.mClothID = 0;
                 SetEquipNoUsing(EItemType.IT_CLOTH);
                break;
            case CharacterElement.TROUSERS:
                _detail.mTrousersID = 0;
                 SetEquipNoUsing(EItemType.IT_TROUSERS);
                break;
            case CharacterElement.HAIR:
                _detail.mHairID = 0;
                 SetEquipNoUsing(EItemType.IT_HAIR);
                break;
            case CharacterElement.FACE:
                _detail.mFaceID = 0;
                 SetEquipNoUsing(EItemType.IT_FACE);
                break;
            case CharacterElement.WING:
                _detail.mWingID = 0;
                break;
            case CharacterElement.TAIL:
                _detail.mTailID = 0;
                break;
            case CharacterElement.WEAPON:
                _detail.mWeaponID = 0;
                break;
            case CharacterElement.SPRITE:
                _detail.mSpriteID = 0;
                break;
            case CharacterElement.SUIT:
                // Taking off a suit zeroes the four piece slots and mSuitID, and clears the four
                // piece types' in-use flags.
                _detail.mSuitID = 0;
                 SetEquipNoUsing(EItemType.IT_CLOTH);
                 SetEquipNoUsing(EItemType.IT_TROUSERS);
                 SetEquipNoUsing(EItemType.IT_HAIR);
                 SetEquipNoUsing(EItemType.IT_FACE);
                _detail.mClothID = 0;
                _detail.mFaceID = 0;
                _detail.mHairID = 0;
                _detail.mTrousersID = 0;
                _detail.mSuitID = 0;
                break;
            default: break;
        }
        if (mEquipDataDictionary.ContainsKey(nDressID))
        {
            mEquipDataDictionary[nDressID].SetUsing(0);
        }
        UpdateEquipmentAllUpgradeLevel(false);
    }

    /// <summary>
    /// 获取装备升级最大等级
    /// </summary>
    /// <param name="equipmentType">装备类型</param>
    /// <returns></returns>
    public byte GetEquipmentUpgradeMaxLevel(EItemType equipmentType)
    {
        // Returns the highest upgrade level among owned items of the given template type, or 0
        // when there are none; items with a null template are skipped.
        byte byLevel = 0;
        foreach (KeyValuePair<uint, EquipMent> pair in mEquipDataDictionary)
        {
            byte nLevel = pair.Value.GetUpLevel();
            ItemTemplate _templateData = pair.Value.GetItemTpData();
            if (_templateData != null && _templateData.GetItemType() == equipmentType
                && byLevel < nLevel)
            {
                byLevel = nLevel;
            }
        }
        return byLevel;
    }

    public void UpdateEquipmentUpgradeSuccess(uint nID,byte level)
    {
        // An unknown ID is logged and returns before the level is stored or the event is raised.
        if (!mEquipDataDictionary.ContainsKey(nID))
        {
            Debug.LogError(string.Format("-----Not exist ID[{0}] Equipment", nID)); 
            return;
        }
        EquipMent mEquipData = mEquipDataDictionary[nID];
        mEquipData.SetUpLevel(level);
        if (EquipmentUpgradeSuccessEvent != null)
        {
            EquipmentUpgradeSuccessEvent(nID, level);
        }
        // The total is recomputed only for an item that is enabled (0) and worn (1), since only
        // worn items count toward it.
        if (mEquipData.GetISDisabled() == 0 && mEquipData.GetIsUsing() == 1)
        {
            UpdateEquipmentAllUpgradeLevel(true);
        }
    }

    public void UpdateEquipmentAllUpgradeLevel(bool bDetection)
    {
        int nEquipmentAllLevel = 0;
        mCurDressList.Clear();
        PlayerData _detail = m_CharacterInfo as PlayerData;
        // A worn suit's level counts four times, in place of cloth, trousers, hair and face. For
        // example, a suit at level 3, a wing at 2 and a weapon at 1 give 3*4 + 2 + 1 = 15.
        if (_detail.mSuitID > 0)
        {
            EquipMent mEquipData = GetEquipMentDataByEquipID(_detail.mSuitID);
            if (mEquipData != null)
            {
                nEquipmentAllLevel += mEquipData.GetUpLevel() * 4;
            }
        }
        else
        {
            // Without a suit, each of the four pieces adds its own level.
            mCurDressList.Add(_detail.mClothID);
            mCurDressList.Add(_detail.mTrousersID);
            mCurDressList.Add(_detail.mHairID);
            mCurDressList.Add(_detail.mFaceID);
        }
        mCurDressList.Add(_detail.mWingID);
        mCurDressList.Add(_detail.mTailID);
        mCurDressList.Add(_detail.mSpriteID);
        mCurDressList.Add(_detail.mWeaponID);
        for (int i=0; i<mCurDressList.Count; i++)
        {
            EquipMent mEquipData = GetEquipMentDataByEquipID(mCurDressList[i]);
            // IDs that are not in the owned dictionary add nothing, because the lookup returns
            // null.
            if (mEquipData != null)
            {
                nEquipmentAllLevel += mEquipData.GetUpLevel();
            }
        }
        // Passing false makes SetEquipmentAllLevel reapply the effect even when its tier is
        // unchanged.
        SetEquipmentAllLevel(nEquipmentAllLevel, false);
    }

    //设置彩装级别
    public void SetEquipmentAllLevel(int nLevel, bool bDetection)
    {
        // Both tiers are looked up before nEquipmentUpLevel is overwritten, because the old total
        // would be lost after the assignment.
        EQUIPLVEFFECT beforeEffect = EquipmentUpgradeMgr.Instance().GetCurLevelEequipEffect(nEquipmentUpLevel);

        EQUIPLVEFFECT curEffect = EquipmentUpgradeMgr.Instance().GetCurLevelEequipEffect(nLevel);

        nEquipmentUpLevel = nLevel;
        // When bDetection is set, the effect restarts only if the tier changes; when it is not
        // set, the effect restarts on every call.
        if (bDetection)
        {
            if (beforeEffect != curEffect)
            {
                UpdateHeroEquipmentLevelEffec(curEffect);
            }
        }
        else
        {
            UpdateHeroEquipmentLevelEffec(curEffect);
        }
    }

    //更新英雄彩装级别效果
    private void UpdateHeroEquipmentLevelEffec(EQUIPLVEFFECT lvEffect)
    {
        // Passes the tier straight to StartClothEffect.
        StartClothEffect(lvEffect);
    }
    #region Friend
    public int GetFriendNum()
    {
        return m_FriendList.Count;
    }
    public void AddFriend(string strName, Friend myFriend)
    {
        // Inserts a new name or replaces an existing one without raising an event; call
        // LoadFriendComplete once loading is done so listeners refresh.
        if (!m_FriendList.ContainsKey(strName))
        {
            m_FriendList.Add(strName, myFriend);
        }
        else
        {
            m_FriendList[strName] = myFriend;
        }
    }

    public void LoadFriendComplete()
    {
        if (FriendChangeEvent != null)
        {
            FriendChangeEvent();
        }
    }
    public void DeleteFriend(string strName)
    {
        if (m_FriendList.ContainsKey(strName))
        {
            m_FriendList.Remove(strName);
        }
    }
    public Dictionary<string, Friend> GetFriendList()
    {
        // Returns the live dictionary, so any change a caller makes to it changes this player's
        // friend list.
        return m_FriendList;
    }
    public Friend GetFriendData(string strName)
    {
        if (m_FriendList.ContainsKey(strName))
        {
            return m_FriendList[strName];
        }
        return null;
    }
    public bool GetISFriend(string strName)
    {
        bool bIs = false;
        if (m_FriendList.ContainsKey(strName))
        {
            bIs = true;
        }
        return bIs;
    }
    public void ResetFriendList()
    {
        // Clearing the list raises no FriendChangeEvent.
        m_FriendList.Clear();
    }
    #endregion Friend

    #region PersoninfoList
    /// <summary>
    /// 玩家个人信息
    /// </summary>
    /// <param name="nAccid">玩家Accid</param>
    /// <param name="data">数据</param>
    public void UpdatePersonalInfo(uint nAccid, PersonalInfo data)
    {
        // Stores the record by account ID, replacing any earlier one, and removes its name from
        // the pending set. The panel opens once the pending set is empty. That includes a name
        // that was never requested arriving while nothing is pending. With two names requested,
        // the first arrival leaves one pending and the second opens the panel.
        Debug.Log(string.Format("-----PersonInfo[{0}]", nAccid));
        if (mPersonalInfo.ContainsKey(nAccid))
        {
            mPersonalInfo[nAccid] = data;
        }
        else
        {
            mPersonalInfo.Add(nAccid, data);
        }

        if (mPersonalInfoList.ContainsKey(data.mstrName))
        {
            mPersonalInfoList.Remove(data.mstrName);
        }
        if (mPersonalInfoList.Count == 0)
        {
            OpenPersonalUI();
        }
    }

    public PersonalInfo GetMasterPersonInfo()
    {
        uint nAccid = GetAccountID();
        if (mPersonalInfo.ContainsKey(nAccid))
        {
            return mPersonalInfo[nAccid];
        }
        return null;
    }

    public PersonalInfo GetOtherPersonInfo()
    {
        // Returns the first cached record that is not the master's own, in dictionary enumeration
        // order, or null when only the master's record (or none) is cached.
        uint _id = GetAccountID();
        foreach (KeyValuePair<uint, PersonalInfo> pair in mPersonalInfo)
        {
            if (pair.Key != _id)
            {
                return pair.Value;
            }
        }
        return null;
    }

    public void AddNeedLookPersonInfo(string strName)
    {
        // A name that is already pending is not added again, so each name is waited on once.
        if (!mPersonalInfoList.ContainsKey(strName))
        {
            mPersonalInfoList.Add(strName, 0x01);
        }
    }

    public void ResetPersonInfo()
    {
        // With the pending set empty after this, the next UpdatePersonalInfo opens the panel
        // straight away.
        mPersonalInfo.Clear();
        mPersonalInfoList.Clear();
    }

    private void OpenPersonalUI()
    {
        if (mPersonalInfoUI == null)
        {
            mPersonalInfoUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/PlayerInfo/PlayerInfoUI");
            // If the prefab cannot be created, the field stays null and the next call tries again.
            if (mPersonalInfoUI != null)
            {
                PlayerInfoModel model = mPersonalInfoUI.GetComponent<PlayerInfoModel>();
                if (model != null)
                {
                    model.OpenInfoUI(this);
                }
            }
        }
        else
        {
            PlayerInfoModel model = mPersonalInfoUI.GetComponent<PlayerInfoModel>();
            if (model != null)
            {
                model.OpenInfoUI(this);
            }
        }
        // The waiting UI is hidden and MasterLookPlayerInfoEvent is raised even when the panel
        // could not be created.
        SceneManager.Instance().ShowWaitingUI(false);
        if (MasterLookPlayerInfoEvent != null)
        {
            MasterLookPlayerInfoEvent();
        }
    }
    #endregion PersonalInfoList

    #region FirstAward

    public void InitFirstAward(List<FirstAward> awardlist)
    {
        // Keeps the caller's list object itself rather than copying it.
        mFirstAwardList = awardlist;
    }

    public List<FirstAward> GetFirstAwardList() { return mFirstAwardList; }
    #endregion FirstAward
}
