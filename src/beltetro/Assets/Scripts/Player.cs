/*
 * Player extends Character with per-player match state (track index, rank, level, readiness, load
 * and disconnect flags) and derives stat totals from the items the player has equipped. Each of
 * GetPlayerUserCP and the four GetDress* methods reads the PlayerData held in the inherited
 * m_CharacterInfo. It looks up every slot ID above 0 in ItemTemplateMgr and sums one stat across
 * the nine slots. UpdatePlayerLoadState stores the load flag and passes it, with the account ID,
 * to PlayerLoadOkEvent subscribers. Each time the component is enabled, nEquipmentUpLevel is
 * turned into a cloth effect by EquipmentUpgradeMgr and handed to the inherited m_Effect.
 */
using UnityEngine;

public class Player : Character
{
    public byte  g_nTrackIndex;         // 境界轨道线ID
    private byte m_playerRank;			//玩家名次
    private byte m_playerLevel;			//玩家等级
    private byte mReadyGame;            // 团队玩家是否准备好

    public bool  bHomeownes { get; set; }
    public byte bRoomType{ get; set; }
    /// <summary>
    /// Private, so the flag changes only through UpdatePlayerLoadState, which also raises
    /// PlayerLoadOkEvent; GetPlayerLoadState is the only outside reader.
    /// </summary>
    private bool bLoaded{get;set;}
    /// <summary>
    /// SetPlayerLayer resets this to false; nothing in this class sets it to true.
    /// </summary>
    public bool  isDisConnect { get; set; }

    /// <summary>
    /// Upgrade level that OnEnable turns into a cloth effect. Changing it has no visible result
    /// until UpdateEquipmentLVEffect is called or the component is enabled again.
    /// </summary>
    public int nEquipmentUpLevel { set; get; }

    /// <summary>
    /// Handlers receive the player's account ID from GetAccountID and the load state just stored.
    /// </summary>
    public delegate void PlayerLoadOK(uint nAccount, bool bLoad);
    public event PlayerLoadOK PlayerLoadOkEvent;

    public Player()
    { 
    
     }

    void Start()
    {

    }

    /// <summary>
    /// Stores the name in the inherited m_strLayer before applying it to this game object through
    /// Utility. It also clears isDisConnect, so assigning a layer marks the player as connected
    /// again.
    /// </summary>
    public void SetPlayerLayer(string strLayer)
    {
        m_strLayer = strLayer;
        Utility.SetGameObjectLayer(this.gameObject, m_strLayer);
        isDisConnect = false;
    }

    public byte GetBornPos()
    {
        // The as-cast yields null when the character info is missing or is not a PlayerData; that
        // case returns 0, which callers cannot tell apart from a stored position of 0.
        PlayerData data = m_CharacterInfo as PlayerData;
        if (data != null) 
            return data.byBornPos;
        return 0;
    }

    public override CharacterType GetCharaterType()
    {
        return CharacterType.PLAYER;
    }

    /// <summary>
    /// Adds no setup of its own. The result is exactly what Character.Create returns, so a false
    /// from the base is passed straight back.
    /// </summary>
    public override bool Create(CharacterData info)
    {
        if (!base.Create(info))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Looks the component up on every call instead of caching it; Unity returns null when no
    /// PlayerController is attached to this game object.
    /// </summary>
    public PlayerController GetController()
    {
        return gameObject.GetComponent<PlayerController>();
    }

    /// <summary>
    /// Rank and level are only stored and returned here; nothing in this class computes them.
    /// </summary>
    public void SetPlayerRank(byte bRank) { m_playerRank = bRank; }

    public byte GetPlayerRank() { return m_playerRank; }

	public byte GetLevel() {
		return m_playerLevel;
	}

	/// <summary>
	/// Virtual; this version only stores the value that GetLevel returns.
	/// </summary>
	public virtual void SetPlayerLevel(byte level) {
		m_playerLevel = level;
	}

    /// <summary>
    /// Kept as a byte rather than a bool; this class gives no meaning to particular values.
    /// </summary>
    public void SetPlayerReadyGame( byte bReady ) { mReadyGame = bReady; }

    public byte GetPlayerReadyGame() { return mReadyGame; }

    /// <summary>
    /// Returns null when the character info is not a PlayerData, so callers must check before use.
    /// </summary>
    public PlayerData GetPlayerData()
    {
        PlayerData data = m_CharacterInfo as PlayerData;
        return data;                                                        //返回玩家数据。
    }

    /// <summary>
    /// Sums GetUserCP over nine slots: cloth, trousers, hair, face, wing, tail, weapon, sprite and
    /// suit. An ID of 0 or less counts as an empty slot, and an ID with no ItemTemplate adds
    /// nothing. Example: cloth worth 10, weapon worth 25 and every other slot empty gives 35.
    /// Requires m_CharacterInfo to be a PlayerData; otherwise the first slot read throws
    /// NullReferenceException.
    /// </summary>
    public int GetPlayerUserCP()
    {
        int totalCP = 0;
        PlayerData data = m_CharacterInfo as PlayerData;
        if(data.mClothID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mClothID);
            if(Itemdata != null)
                totalCP += Itemdata.GetUserCP();
        }

        if (data.mTrousersID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mTrousersID);
            if (Itemdata != null)
                totalCP += Itemdata.GetUserCP();
        }

        if (data.mHairID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mHairID);
            if (Itemdata != null)
                totalCP += Itemdata.GetUserCP();
        }

        if (data.mFaceID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mFaceID);
            if (Itemdata != null)
                totalCP += Itemdata.GetUserCP();
        }

        if (data.mWingID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mWingID);
            if (Itemdata != null)
                totalCP += Itemdata.GetUserCP();
        }

        if (data.mTailID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mTailID);
            if (Itemdata != null)
                totalCP += Itemdata.GetUserCP();
        }

        if (data.mWeaponID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mWeaponID);
            if (Itemdata != null)
                totalCP += Itemdata.GetUserCP();
        }

        if (data.mSpriteID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mSpriteID);
            if (Itemdata != null)
                totalCP += Itemdata.GetUserCP();
        }

        // The suit is added on top of the individual pieces, so a suit and a cloth item both count
        // toward the total.
        if (data.mSuitID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mSuitID);
            if (Itemdata != null)
                totalCP += Itemdata.GetUserCP();
        }

        return totalCP;
    }

    /// <summary>
    /// Walks the same nine slots as GetPlayerUserCP and sums GetAddSpeed instead. The same skip
    /// rules and PlayerData requirement apply.
    /// </summary>
    public int GetDressAddSpeed()
    {
        int totalSpeed = 0;
        PlayerData data = m_CharacterInfo as PlayerData;
        if (data.mClothID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mClothID);
            if (Itemdata != null)
                totalSpeed += Itemdata.GetAddSpeed();
        }

        if (data.mTrousersID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mTrousersID);
            if (Itemdata != null)
                totalSpeed += Itemdata.GetAddSpeed();
        }

        if (data.mHairID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mHairID);
            if (Itemdata != null)
                totalSpeed += Itemdata.GetAddSpeed();
        }

        if (data.mFaceID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mFaceID);
            if (Itemdata != null)
                totalSpeed += Itemdata.GetAddSpeed();
        }

        if (data.mWingID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mWingID);
            if (Itemdata != null)
                totalSpeed += Itemdata.GetAddSpeed();
        }

        if (data.mTailID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mTailID);
            if (Itemdata != null)
                totalSpeed += Itemdata.GetAddSpeed();
        }

        if (data.mWeaponID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mWeaponID);
            if (Itemdata != null)
                totalSpeed += Itemdata.GetAddSpeed();
        }

        if (data.mSpriteID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mSpriteID);
            if (Itemdata != null)
                totalSpeed += Itemdata.GetAddSpeed();
        }

        if (data.mSuitID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mSuitID);
            if (Itemdata != null)
                totalSpeed += Itemdata.GetAddSpeed();
        }

        return totalSpeed;
    }

    /// <summary>
    /// Same slot walk as GetPlayerUserCP, summing GetAddSoul; empty slots and unknown IDs add 0,
    /// and a non-PlayerData info throws.
    /// </summary>
    public int GetDressAddSoul()
    {
        int totalSoul = 0;
        PlayerData data = m_CharacterInfo as PlayerData;
        if (data.mClothID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mClothID);
            if (Itemdata != null)
                totalSoul += Itemdata.GetAddSoul();
        }

        if (data.mTrousersID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mTrousersID);
            if (Itemdata != null)
                totalSoul += Itemdata.GetAddSoul();
        }

        if (data.mHairID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mHairID);
            if (Itemdata != null)
                totalSoul += Itemdata.GetAddSoul();
        }

        if (data.mFaceID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mFaceID);
            if (Itemdata != null)
                totalSoul += Itemdata.GetAddSoul();
        }

        if (data.mWingID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mWingID);
            if (Itemdata != null)
                totalSoul += Itemdata.GetAddSoul();
        }

        if (data.mTailID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mTailID);
            if (Itemdata != null)
                totalSoul += Itemdata.GetAddSoul();
        }

        if (data.mWeaponID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mWeaponID);
            if (Itemdata != null)
                totalSoul += Itemdata.GetAddSoul();
        }

        if (data.mSpriteID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mSpriteID);
            if (Itemdata != null)
                totalSoul += Itemdata.GetAddSoul();
        }

        if (data.mSuitID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mSuitID);
            if (Itemdata != null)
                totalSoul += Itemdata.GetAddSoul();
        }

        return totalSoul;
    }

    /// <summary>
    /// Same slot walk as GetPlayerUserCP, summing GetAddGold; empty slots and unknown IDs add 0,
    /// and a non-PlayerData info throws.
    /// </summary>
    public int GetDressAddGold()
    {
        int totalGold = 0;
        PlayerData data = m_CharacterInfo as PlayerData;
        if (data.mClothID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mClothID);
            if (Itemdata != null)
                totalGold += Itemdata.GetAddGold();
        }

        if (data.mTrousersID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mTrousersID);
            if (Itemdata != null)
                totalGold += Itemdata.GetAddGold();
        }

        if (data.mHairID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mHairID);
            if (Itemdata != null)
                totalGold += Itemdata.GetAddGold();
        }

        if (data.mFaceID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mFaceID);
            if (Itemdata != null)
                totalGold += Itemdata.GetAddGold();
        }

        if (data.mWingID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mWingID);
            if (Itemdata != null)
                totalGold += Itemdata.GetAddGold();
        }

        if (data.mTailID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mTailID);
            if (Itemdata != null)
                totalGold += Itemdata.GetAddGold();
        }

        if (data.mWeaponID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mWeaponID);
            if (Itemdata != null)
                totalGold += Itemdata.GetAddGold();
        }

        if (data.mSpriteID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mSpriteID);
            if (Itemdata != null)
                totalGold += Itemdata.GetAddGold();
        }

        if (data.mSuitID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mSuitID);
            if (Itemdata != null)
                totalGold += Itemdata.GetAddGold();
        }

        return totalGold;
    }


    /// <summary>
    /// Same slot walk as GetPlayerUserCP, summing GetAddExp; empty slots and unknown IDs add 0, and
    /// a non-PlayerData info throws.
    /// </summary>
    public int GetDressAddExp()
    {
        int totalExp = 0;
        PlayerData data = m_CharacterInfo as PlayerData;
        if (data.mClothID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mClothID);
            if (Itemdata != null)
                totalExp += Itemdata.GetAddExp();
        }

        if (data.mTrousersID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mTrousersID);
            if (Itemdata != null)
                totalExp += Itemdata.GetAddExp();
        }

        if (data.mHairID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mHairID);
            if (Itemdata != null)
                totalExp += Itemdata.GetAddExp();
        }

        if (data.mFaceID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mFaceID);
            if (Itemdata != null)
                totalExp += Itemdata.GetAddExp();
        }

        if (data.mWingID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mWingID);
            if (Itemdata != null)
                totalExp += Itemdata.GetAddExp();
        }

        if (data.mTailID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mTailID);
            if (Itemdata != null)
                totalExp += Itemdata.GetAddExp();
        }

        if (data.mWeaponID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mWeaponID);
            if (Itemdata != null)
                totalExp += Itemdata.GetAddExp();
        }

        if (data.mSpriteID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mSpriteID);
            if (Itemdata != null)
                totalExp += Itemdata.GetAddExp();
        }

        if (data.mSuitID > 0)
        {
            ItemTemplate Itemdata = ItemTemplateMgr.Instance().GetItemData(data.mSuitID);
            if (Itemdata != null)
                totalExp += Itemdata.GetAddExp();
        }

        return totalExp;
    }

    public void UpdatePlayerLoadState(bool bLoadOK)
    {
        // The flag is stored before the event fires, so a handler that calls GetPlayerLoadState
        // already sees the new value.
        bLoaded = bLoadOK;

        // The event is raised on every call, even when the state is unchanged. The null check
        // skips it when there are no subscribers.
        if(PlayerLoadOkEvent != null)
        {
            PlayerLoadOkEvent(GetAccountID(),bLoaded);
        }
    }

    public bool GetPlayerLoadState()
    {
        return bLoaded;
    }


    #region Update Equipment

    /// <summary>
    /// Maps the level to an effect through EquipmentUpgradeMgr's thresholds and applies it. For
    /// example, 260 gives EQUIP_LVEFFECT_GREEN and anything below 200 gives EQUIP_LVEFFECT_NULL.
    /// The manager is created on first use if it does not exist yet.
    /// </summary>
    public void UpdateEquipmentLVEffect(uint equiplv)
    {
        EQUIPLVEFFECT lveffect = EquipmentUpgradeMgr.Instance().GetCurLevelEequipEffect((int)equiplv);
        StartClothEffect(lveffect);
    }

    protected void StartClothEffect(EQUIPLVEFFECT lvEffect)
    {
        // When m_Effect is null the effect is dropped, not stored, so a later call is needed once
        // the effect component exists.
        if (m_Effect != null)
        {
            m_Effect.SetClothEffect(lvEffect);
        }
    }

    /// <summary>
    /// Unity calls this each time the component is enabled, so the cloth effect is re-applied from
    /// the current nEquipmentUpLevel on every enable, not only the first.
    /// </summary>
    void OnEnable()
    {
        UpdateEquipmentLVEffect((uint)nEquipmentUpLevel);
    }

    #endregion Update Equipment
}
