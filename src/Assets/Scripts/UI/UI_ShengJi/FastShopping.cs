/*
 * Picks one random "fast shopping" suggestion for the current game mode and then builds the
 * concrete item for it. RandomFCMGTYPEByGameModel caches the local master from CharacterManager
 * and runs six checks. Each check adds its FCMGTYPE to mRandomTypeList when the player's
 * equipment, skills or mystic stones allow that kind of purchase or upgrade. One type is then
 * drawn at random. The matching RandomFCMGTYPE_* method returns the shop item, equipment, skill,
 * id or buff to show. Those pickers rely on mTmaster, which is only assigned by
 * RandomFCMGTYPEByGameModel, so that method has to run first.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class FastShopping : MonoBehaviour
{
    /// <summary>
    /// Refreshed on each RandomFCMGTYPEByGameModel call. While it is null, the equipment checks and
    /// pickers add nothing or return null.
    /// </summary>
    Master mTmaster;
    GameMode mCurGameModel;

    /// <summary>
    /// Candidate types gathered by the checks in one call. It is cleared at the start of every
    /// call, so no type carries over between draws.
    /// </summary>
    List<FCMGTYPE> mRandomTypeList = new List<FCMGTYPE>();
    /// <summary>
    /// Last drawn type. FCMGTYPE_MAX means no check added anything.
    /// </summary>
    FCMGTYPE mFCMGTYPE = FCMGTYPE.FCMGTYPE_MAX;

    /// <summary>
    /// Returns one of the types the six checks found available for modelType, or FCMGTYPE_MAX when
    /// none qualified.
    /// </summary>
    public FCMGTYPE RandomFCMGTYPEByGameModel(GameMode modelType)
    {
        mTmaster = CharacterManager.Instance().GetMaster();
        mRandomTypeList.Clear();

        mCurGameModel = modelType;
        // The call order fixes each type's index in mRandomTypeList. With the modulo pick below,
        // that order decides which index each random value maps to.
        HaveFCMGTYPE_BUY(mCurGameModel);
        HaveFCMGTYPE_UPLV(mCurGameModel);
        HaveFCMGTYPE_UPSKILL(mCurGameModel);
        HaveFCMGTYPE_UPFUWEN(mCurGameModel);
        HaveFCMGTYPE_DIKANG(mCurGameModel);
        HaveFCMGTYPE_BUYBUFF(mCurGameModel);
 
        // With no candidates, the modulo below would divide by zero, so this branch returns the
        // sentinel instead.
        if(mRandomTypeList.Count == 0)
        {
            mFCMGTYPE = FCMGTYPE.FCMGTYPE_MAX;
        }
        else
        {
            // Range(0, 100) gives 0..99 and the remainder picks the index. For example, with three
            // candidates and a roll of 47, 47 % 3 = 2 selects the third type added.
            int nRandom = UnityEngine.Random.Range(0, 100);
            int nIndex = nRandom % mRandomTypeList.Count;
            mFCMGTYPE = mRandomTypeList[nIndex];
        }

        return mFCMGTYPE;
    }

    #region 是否含有指定类型
    /// <summary>
    /// Offers FCMGTYPE_BUY when the player has an empty equipment slot for this mode and owns fewer
    /// permanent items of those kinds than the shop sells for the master's sex.
    /// </summary>
    void HaveFCMGTYPE_BUY(GameMode modelType)
    {
        if(null == mTmaster)
        {
            return;
        }

        bool bHave = false;
        List<uint> haveEquipList = new List<uint>();
        List<uint> canEquipList = new List<uint>();
        PlayerData data = mTmaster.GetPlayerData();
        switch (modelType)
        {
            case GameMode.GAME_MODE_SPEED_ONE:
                // In SPEED_ONE an equipped suit rules out buying. Otherwise the three kinds are
                // counted only if at least one of cloth, face or weapon is empty. All three kinds
                // are counted together, not just the empty ones.
                if (data.mSuitID == 0)
                {
                    if (data.mClothID == 0 || data.mFaceID == 0 || data.mWeaponID == 0)
                    { 
                        // 有的装备
                        haveEquipList.AddRange(mTmaster.GetForeverEquipmnetList(EItemType.IT_CLOTH)); 
                        haveEquipList.AddRange(mTmaster.GetForeverEquipmnetList(EItemType.IT_FACE)); 
                        haveEquipList.AddRange(mTmaster.GetForeverEquipmnetList(EItemType.IT_WEAPON)); 

                        // 商店能购买的装备
                        canEquipList.AddRange(ShopManager.Instance().GetShopUIDList(EItemType.IT_CLOTH, mTmaster.GetSex())); 
                        canEquipList.AddRange(ShopManager.Instance().GetShopUIDList(EItemType.IT_FACE, mTmaster.GetSex())); 
                        canEquipList.AddRange(ShopManager.Instance().GetShopUIDList(EItemType.IT_WEAPON, mTmaster.GetSex())); 

                        // Only list sizes are compared, not which ids match. For example, owning 4
                        // items against 6 shop entries makes the purchase available.
                        if(haveEquipList.Count < canEquipList.Count)
                        {
                            bHave = true;
                        }
                    }
                }
                else
                { 
                    bHave = false;
                }
                break;
            case GameMode.GAME_MODE_SPEED_MULTI:
            case GameMode.GAME_MODE_ITEM_MULTI:
                // In the multi modes, an empty wing or weapon slot triggers the count over both
                // kinds.
                if(data.mWingID ==0 || data.mWeaponID == 0) 
                {
                    // 有的装备
                    haveEquipList.AddRange(mTmaster.GetForeverEquipmnetList(EItemType.IT_WEAPON)); 
                    haveEquipList.AddRange(mTmaster.GetForeverEquipmnetList(EItemType.IT_WING)); 
             
                    // 商店能购买的装备
                    canEquipList.AddRange(ShopManager.Instance().GetShopUIDList(EItemType.IT_WEAPON, mTmaster.GetSex())); 
                    canEquipList.AddRange(ShopManager.Instance().GetShopUIDList(EItemType.IT_WING, mTmaster.GetSex()));  
                   
                    if (haveEquipList.Count < canEquipList.Count)
                    {
                        bHave = true;
                    }
                }
                break;
            case GameMode.GAME_MODE_PVE_ONE:
                // PVE_ONE considers only the weapon slot.
                if (data.mWeaponID == 0)
                {
                    // 有的装备
                    haveEquipList.AddRange(mTmaster.GetForeverEquipmnetList(EItemType.IT_WEAPON));

                    // 商店能购买的装备
                    canEquipList.AddRange(ShopManager.Instance().GetShopUIDList(EItemType.IT_WEAPON, mTmaster.GetSex()));
 
                    if (haveEquipList.Count < canEquipList.Count)
                    {
                        bHave = true;
                    }
                }
                break;
            default:
                break;
        }

        if(bHave)
        {
            mRandomTypeList.Add(FCMGTYPE.FCMGTYPE_BUY);
        }
    }

    /// <summary>
    /// Offers FCMGTYPE_UPLV when at least one piece worn for this mode has an upgrade level below
    /// the global maximum. Pieces that GetEquipMentDataByEquipID returns as null are skipped.
    /// </summary>
    void HaveFCMGTYPE_UPLV(GameMode modelType)
    {
        if (null == mTmaster)
        {
            return;
        }

        PlayerData data = mTmaster.GetPlayerData();
        bool bHave = false;
        // One maximum applies to every piece checked below.
        byte level = EquipmentUpgradeMgr.Instance().GetEquipmentMaxUpLv();
        switch (modelType)
        {
            case GameMode.GAME_MODE_SPEED_ONE:
                // In SPEED_ONE a worn suit is checked alone; otherwise cloth, face and weapon are
                // each checked. Any single piece under the cap is enough.
                if (data.mSuitID > 0)
                {
                    EquipMent equipMent = mTmaster.GetEquipMentDataByEquipID(data.mSuitID);
                    if (equipMent != null)
                    {
                        if (equipMent.GetUpLevel() < level)
                        {
                            bHave = true;
                        }
                    }
                }
                else
                {
                    List<uint> equipList = new List<uint>()
                    {
                         data.mClothID, data.mFaceID, data.mWeaponID
                    };

                    for (int i = 0; i < equipList.Count; i++)
                    {
                        EquipMent equipMent = mTmaster.GetEquipMentDataByEquipID(equipList[i]);
                        if (equipMent != null)
                        {
                            if (equipMent.GetUpLevel() < level)
                            {
                                bHave = true;
                            }
                        }
                    }
                }
                break;
            // The multi modes check the wing and the weapon.
            case GameMode.GAME_MODE_SPEED_MULTI:
            case GameMode.GAME_MODE_ITEM_MULTI:
                {
                    List<uint> equipList = new List<uint>()
                    {
                        data.mWingID, data.mWeaponID
                    };

                    for (int i = 0; i < equipList.Count; i++)
                    {
                        EquipMent equipMent = mTmaster.GetEquipMentDataByEquipID(equipList[i]);
                        if (equipMent != null)
                        {
                            if (equipMent.GetUpLevel() < level)
                            {
                                bHave = true;
                            }
                        }
                    }
                }
                break;
            case GameMode.GAME_MODE_PVE_ONE:
                // PVE_ONE checks only the weapon.
                EquipMent equipMent1 = mTmaster.GetEquipMentDataByEquipID(data.mWeaponID);
                if (equipMent1 != null)
                {
                    if (equipMent1.GetUpLevel() < level)
                    {
                        bHave = true;
                    }
                }
                break;
            default:
                break;
        }

        if (bHave)
        {
            mRandomTypeList.Add(FCMGTYPE.FCMGTYPE_UPLV);
        }
    }

    /// <summary>
    /// Offers FCMGTYPE_UPSKILL when the current skill in the mode's slot (1 for SPEED_ONE, 2 for
    /// the multi modes) has an id and a next id. A next id of 0 means the skill cannot go further.
    /// PVE_ONE never qualifies.
    /// </summary>
    void HaveFCMGTYPE_UPSKILL(GameMode modelType)
    {
        bool bHave = false;
        switch (modelType)
        {
            case GameMode.GAME_MODE_SPEED_ONE:
                SkillConfig skillCfg0 = SkillManager.Instance().GetCurrentSkill(1);
                if (skillCfg0.cfg_SkillID != 0 && skillCfg0.cfg_NextSkillID != 0)
                {
                    bHave = true;
                }
                break;
            case GameMode.GAME_MODE_SPEED_MULTI:
            case GameMode.GAME_MODE_ITEM_MULTI:
                SkillConfig skillCfg = SkillManager.Instance().GetCurrentSkill(2); 
                if (skillCfg.cfg_SkillID != 0 && skillCfg.cfg_NextSkillID != 0)
                {
                    bHave = true;
                }
                break;
            case GameMode.GAME_MODE_PVE_ONE:
                break;
            default:
                break;
        }

        if (bHave)
        {
            mRandomTypeList.Add(FCMGTYPE.FCMGTYPE_UPSKILL);
        }
    }

    /// <summary>
    /// Same test as the skill check, on slots 101 (SPEED_ONE) and 100 (multi modes), adding
    /// FCMGTYPE_UPFUWEN.
    /// </summary>
    void HaveFCMGTYPE_UPFUWEN(GameMode modelType)
    {
        bool bHave = false;
        switch (modelType)
        {
            case GameMode.GAME_MODE_SPEED_ONE:
                SkillConfig skillCfg0 = SkillManager.Instance().GetCurrentSkill(101);
                if (skillCfg0.cfg_SkillID != 0 && skillCfg0.cfg_NextSkillID != 0)
                {
                    bHave = true;
                }
                break;
            case GameMode.GAME_MODE_SPEED_MULTI:
            case GameMode.GAME_MODE_ITEM_MULTI:
                SkillConfig skillCfg = SkillManager.Instance().GetCurrentSkill(100); 
                if (skillCfg.cfg_SkillID != 0 && skillCfg.cfg_NextSkillID != 0)
                {
                    bHave = true;
                }
                break;
            case GameMode.GAME_MODE_PVE_ONE:
                break;
            default:
                break;
        }

        if (bHave)
        {
            mRandomTypeList.Add(FCMGTYPE.FCMGTYPE_UPFUWEN);
        }
    }

    /// <summary>
    /// Only the multi modes can qualify. They qualify when neither mystic stone slot holds an item
    /// whose template type is IT_ITEM_ROLLBACK.
    /// </summary>
    void HaveFCMGTYPE_DIKANG(GameMode modelType)
    {
        if (null == mTmaster)
        {
            return;
        }

        bool bHave = false;
        switch (modelType)
        {
            case GameMode.GAME_MODE_SPEED_ONE:
                break;
            case GameMode.GAME_MODE_SPEED_MULTI:
            case GameMode.GAME_MODE_ITEM_MULTI:
                {
                    bool bMysticStone1 = false;
                    bool bMysticStone2 = false;
                    // 秘藏1
                    if(mTmaster.nMysticStone1 > 0)
                    {
                        ItemTemplate template = ItemTemplateMgr.Instance().GetItemData((uint)mTmaster.nMysticStone1);
                        if(template != null)
                        {
                            EItemType type = template.GetItemType();
                            if(type == EItemType.IT_ITEM_ROLLBACK)
                            {
                                bMysticStone1 = true;
                            }
                        }
                    }
                    //  秘藏2
                     if(mTmaster.nMysticStone2 > 0)
                    {
                        ItemTemplate template = ItemTemplateMgr.Instance().GetItemData((uint)mTmaster.nMysticStone2);
                        if(template != null)
                        {
                            EItemType type = template.GetItemType();
                            if(type == EItemType.IT_ITEM_ROLLBACK)
                            {
                                bMysticStone2 = true;
                            }
                        }
                    }

                    if(bMysticStone1 == false && bMysticStone2 == false)
                    {
                        bHave = true;
                    }
                }
                break;
            case GameMode.GAME_MODE_PVE_ONE:
                break;
            default:
                break;
        } 

        if (bHave)
        {
            mRandomTypeList.Add(FCMGTYPE.FCMGTYPE_DIKANG);
        }
    }

    /// <summary>
    /// The buff purchase is offered unconditionally in PVE_ONE and never in the other modes.
    /// </summary>
    void HaveFCMGTYPE_BUYBUFF(GameMode modelType)
    {
        bool bHave = false;
        switch (modelType)
        {
            case GameMode.GAME_MODE_SPEED_ONE:
                break;
            case GameMode.GAME_MODE_SPEED_MULTI:
            case GameMode.GAME_MODE_ITEM_MULTI:
                break;
            case GameMode.GAME_MODE_PVE_ONE:
                bHave = true;
                break;
            default:
                break;
        }

        if (bHave)
        {
            mRandomTypeList.Add(FCMGTYPE.FCMGTYPE_BUYBUFF);
        }
    }
    #endregion

    #region 抽取走马灯信息
    /// <summary>
    /// Picks one shop item the player does not own yet for the mode's empty slots, or returns null
    /// when nothing is left to buy.
    /// </summary>
    public ShopItem RandomFCMGTYPE_BUY(GameMode modelType)
    {
        if(null == mTmaster)
        {
            return null;
        }

        PlayerData data = mTmaster.GetPlayerData();
        List<uint> haveEquipList = new List<uint>();
        List<uint> canEquipList = new List<uint>();
        switch (modelType)
        {
            case GameMode.GAME_MODE_SPEED_ONE:
                //  装备
                if (data.mSuitID == 0)
                {
                    haveEquipList.AddRange(mTmaster.GetForeverEquipmnetList(EItemType.IT_WHOLEDRESS)); 
                    canEquipList.AddRange(ShopManager.Instance().GetShopUIDList(EItemType.IT_WHOLEDRESS, mTmaster.GetSex())); 
                }
                
                if(data.mClothID == 0)
                {
                    haveEquipList.AddRange(mTmaster.GetForeverEquipmnetList(EItemType.IT_CLOTH));
                    canEquipList.AddRange(ShopManager.Instance().GetShopUIDList(EItemType.IT_CLOTH, mTmaster.GetSex()));
                } 
                
                if(data.mFaceID == 0)
                {
                    haveEquipList.AddRange(mTmaster.GetForeverEquipmnetList(EItemType.IT_FACE)); 
                    canEquipList.AddRange(ShopManager.Instance().GetShopUIDList(EItemType.IT_FACE, mTmaster.GetSex()));
                }
               
                if(data.mWeaponID == 0)
                {
                    haveEquipList.AddRange(mTmaster.GetForeverEquipmnetList(EItemType.IT_WEAPON));
                    canEquipList.AddRange(ShopManager.Instance().GetShopUIDList(EItemType.IT_WEAPON, mTmaster.GetSex()));
                }
                break;
            case GameMode.GAME_MODE_SPEED_MULTI:
            case GameMode.GAME_MODE_ITEM_MULTI:
                // 装备
                if(data.mWingID ==0)
                {
                    haveEquipList.AddRange(mTmaster.GetForeverEquipmnetList(EItemType.IT_WING)); 
                    canEquipList.AddRange(ShopManager.Instance().GetShopUIDList(EItemType.IT_WING, mTmaster.GetSex())); 
                    
                }
                if (data.mWeaponID == 0)
                {
                    haveEquipList.AddRange(mTmaster.GetForeverEquipmnetList(EItemType.IT_WEAPON));
                    canEquipList.AddRange(ShopManager.Instance().GetShopUIDList(EItemType.IT_WEAPON, mTmaster.GetSex())); 
                }
                break;
            case GameMode.GAME_MODE_PVE_ONE:
                // 装备
                if (data.mWeaponID == 0)
                {
                    // 有的装备
                    haveEquipList.AddRange(mTmaster.GetForeverEquipmnetList(EItemType.IT_WEAPON));
                    // 商店能购买的装备
                    canEquipList.AddRange(ShopManager.Instance().GetShopUIDList(EItemType.IT_WEAPON, mTmaster.GetSex()));
                }
                break;
            default:
                break;
        }
        
        // 去除已拥有的装备
        for(int i = 0; i < haveEquipList.Count; i++)
        {
            // Each owned id removes at most the first equal entry in the shop list. Values are
            // compared directly, so an owned id with no shop match removes nothing.
            for (int j = 0; j < canEquipList.Count; j++)
            {
                if(canEquipList[j] == haveEquipList[i])
                {
                    canEquipList.RemoveAt(j);
                    break;
                }
            }
        }

        // 随机选择一个装备
        int nRandomCount = canEquipList.Count;
        // An empty list can occur when no slot is empty or everything is owned. That case falls
        // through to the null return.
        if(nRandomCount > 0)
        {
            // The integer overload excludes the upper bound, so the index is always in
            // 0..nRandomCount-1.
            int Random = UnityEngine.Random.Range(0, nRandomCount);
            return ShopManager.Instance().GetShopDataByShopID(canEquipList[Random]);
        }

        return null;// 没有随机道可以购买的装备
    }

    /// <summary>
    /// Returns the equipment to suggest upgrading for this mode, following the same slot rules as
    /// HaveFCMGTYPE_UPLV.
    /// </summary>
    public EquipMent RandomFCMGTYPE_UPLV(GameMode modelType)
    {
        if (null == mTmaster)
        {
            return null;
        }

        uint nEquipID = 0;
        PlayerData data = mTmaster.GetPlayerData();
        byte level = EquipmentUpgradeMgr.Instance().GetEquipmentMaxUpLv();
        switch (modelType)
        {
            case GameMode.GAME_MODE_SPEED_ONE:
                // A worn suit is returned without the level check that the availability test
                // applies to it.
                if (data.mSuitID > 0)
                {
                    nEquipID = data.mSuitID;
                }
                else
                {
                    List<uint> equipList = new List<uint>()
                    {
                         data.mClothID, data.mFaceID, data.mWeaponID
                    };
                    List<uint> resultList = new List<uint>();

                    for (int i = 0; i < equipList.Count; i++)
                    {
                        EquipMent equipMent = mTmaster.GetEquipMentDataByEquipID(equipList[i]);
                        if (equipMent != null )
                        {
                            if(equipMent.GetUpLevel()< level)
                            { 
                                resultList.Add(equipList[i]);
                            }
                        }
                    }

                    // Same modulo pick as for the type. For example, with two pieces below the cap
                    // and a roll of 71, 71 % 2 = 1 picks the second in cloth, face, weapon order.
                    int nRandom = UnityEngine.Random.Range(0, 100);
                    if (resultList.Count > 0)
                    {
                        int nIndex = nRandom % resultList.Count;
                        nEquipID = resultList[nIndex];
                    }
                } 
                break;
            case GameMode.GAME_MODE_SPEED_MULTI:
            case GameMode.GAME_MODE_ITEM_MULTI:
                {
                    List<uint> equipList = new List<uint>()
                    {
                        data.mWingID, data.mWeaponID
                    };

                    // No random choice is made here. Each qualifying piece overwrites nEquipID, so
                    // the weapon wins over the wing when both are below the cap.
                    for (int i = 0; i < equipList.Count; i++)
                    {
                        EquipMent equipMent = mTmaster.GetEquipMentDataByEquipID(equipList[i]);
                        if (equipMent != null)
                        {
                            if (equipMent.GetUpLevel() < level)
                            {
                                nEquipID = equipList[i];
                            }
                        }
                    }
                }
                break;
            case GameMode.GAME_MODE_PVE_ONE:
                EquipMent equipMent1 = mTmaster.GetEquipMentDataByEquipID(data.mWeaponID);
                if (equipMent1 != null)
                {
                    if (equipMent1.GetUpLevel() < level)
                    {
                        nEquipID = data.mWeaponID;
                    }
                }
                break;
            default:
                break;
        }
        // When no branch set an id, this looks up id 0, and the caller receives whatever the
        // master returns for that.
        EquipMent equipment = mTmaster.GetEquipMentDataByEquipID(nEquipID);
        return equipment;
    }

    /// <summary>
    /// Returns the current skill from the same slot the availability check tested. PVE_ONE and
    /// unknown modes get a new default SkillConfig.
    /// </summary>
    public SkillConfig RandomFCMGTYPE_UPSKILL(GameMode modelType)
    {
        switch (modelType)
        {
            case GameMode.GAME_MODE_SPEED_ONE:
                return SkillManager.Instance().GetCurrentSkill(1);
            case GameMode.GAME_MODE_SPEED_MULTI:
            case GameMode.GAME_MODE_ITEM_MULTI:
                return SkillManager.Instance().GetCurrentSkill(2);
            case GameMode.GAME_MODE_PVE_ONE:
                break;
            default:
                break;
        }

        return new SkillConfig();
    }

    /// <summary>
    /// Mirrors RandomFCMGTYPE_UPSKILL with slots 101 and 100.
    /// </summary>
    public SkillConfig RandomFCMGTYPE_UPFUWEN(GameMode modelType)
    {
        switch (modelType)
        {
            case GameMode.GAME_MODE_SPEED_ONE:
                return SkillManager.Instance().GetCurrentSkill(101);
            case GameMode.GAME_MODE_SPEED_MULTI:
            case GameMode.GAME_MODE_ITEM_MULTI:
                return SkillManager.Instance().GetCurrentSkill(100);
            case GameMode.GAME_MODE_PVE_ONE:
                break;
            default:
                break;
        }

        return new SkillConfig();
    }

    /// <summary>
    /// Returns 1 for the multi modes and 0 otherwise, matching the modes in which
    /// HaveFCMGTYPE_DIKANG can qualify.
    /// </summary>
    public uint RandomFCMGTYPE_DIKANG(GameMode modelType)
    {
        uint nSkillID = 0;
        switch (modelType)
        {
            case GameMode.GAME_MODE_SPEED_ONE:
                break;
            case GameMode.GAME_MODE_SPEED_MULTI:
            case GameMode.GAME_MODE_ITEM_MULTI:
                nSkillID = 1;
                break;
            case GameMode.GAME_MODE_PVE_ONE:
                break;
            default:
                break;
        }
        return nSkillID;
    }
    
     /// <summary>
     /// Only PVE_ONE yields a buff. Every other mode returns POINT_BUFF_NULL.
     /// </summary>
     public POINT_BUFF RandomFCMGTYPE_BUYBUFF(GameMode modelType)
    {
        POINT_BUFF ePointBuff = POINT_BUFF.POINT_BUFF_NULL;
        switch (modelType)
        {
            case GameMode.GAME_MODE_SPEED_ONE:
                break;
            case GameMode.GAME_MODE_SPEED_MULTI:
            case GameMode.GAME_MODE_ITEM_MULTI:
               break;
            case GameMode.GAME_MODE_PVE_ONE:
                 int nRandom = UnityEngine.Random.Range(0, 100);
                 // An even roll picks POINT_BUFF_CO and an odd roll picks POINT_BUFF_BNA. For
                 // example, 37 % 2 = 1 gives BNA.
                 int nIndex = nRandom % 2;
                 if(nIndex == 0)
                 {
                     ePointBuff =  POINT_BUFF.POINT_BUFF_CO;
                 }
                 else
                 {
                     ePointBuff = POINT_BUFF.POINT_BUFF_BNA;
                 }
                break;
            default:
                break;
        }
        return ePointBuff;
    }

    #endregion

    void Update()
    {

    }

}
