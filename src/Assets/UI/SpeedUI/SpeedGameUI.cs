/*
 * Runs the race HUD: once OnInitData receives the scene and race settings, the script finds and
 * checks every child widget, builds the head column, picture-in-picture slots and item icon, and
 * subscribes to scene, player, game-state and controller events. Game-state changes then set the
 * pace: STARTGO plays Ready/Go, GAMING starts polling coroutines that redraw rank order, gaps, the
 * timer and the arrow toward the next player, PASSFINAL hides the timer, and ELIMINATION shows the
 * fail banner and exit button. The account-to-head dictionary, nCurAccount (the account being
 * viewed) and bCountdown10Seconds are shared by these paths, and OnDisable removes the handlers
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpeedGameUI : MonoBehaviour
{
    /// <summary>
    /// Parent of the head widgets; InitUIObj expects children named Player0 to Player3, with
    /// Player0 as the master's head.
    /// </summary>
    public GameObject mPlayers;//玩家头像
	GameObject mMasterHead;
	UILabel mMsaterDistance;
	/// <summary>
	/// Filled from Player1..Player3 in that order; InitUIObj fails unless exactly three are found.
	/// </summary>
	List<GameObject> mOtherPlayerHeadList = new List<GameObject>();
    /// <summary>
    /// Local position of Player0 captured at init; UpdateShowPlayerHeadByRank puts the first-ranked
    /// head here and stacks the rest below it.
    /// </summary>
    Vector3 mHeadStartPoint = Vector3.zero;

    public GameObject mPIPs;//pinp头像
	/// <summary>
	/// PinP1..PinP3 slots; InitUIObj requires all three.
	/// </summary>
	List<GameObject> mPIPList = new List<GameObject>();

	public UILabel mGoldText;//金币数量

    public GameObject mItemIcon;//神宠石

	UIButton mItemUIBtn;
	UISprite mUSIcon;
	UILabel mULIconText;
	UISprite mUSIconBack;
	
	TweenAlpha mTweenAlpha;
	TweenScale mTweenScale;

	/// <summary>
	/// Rank badge sprite names for the master head, chosen by rank index 0 to 3 in
	/// UpdatePlayerHeadShowRankNameAndOnline.
	/// </summary>
	string s_str1_1 = "YX-1st-1";
	string s_str2_1 = "YX-2nd-1";
	string s_str3_1 = "YX-3rd-1";
	string s_str4_1 = "YX-4TH-1";

    public GameObject mArrowObj;//角色距离
	GameObject mArrow0;
	UILabel mArrowNameText;
	UILabel mArrowDistance;
	/// <summary>
	/// Local positions of Point0..Point2, picked by the sign of the next player's m_XPos: negative,
	/// zero or positive.
	/// </summary>
	List<Vector3> mArrowPointList = new List<Vector3>();
	
	public GameObject mComboObj;//连击加速
	GameObject mZhangAi;
	UILabel mZhangAiText;
	
	public GameObject mSpeedObj;//加速
	GameObject mSpeedBack;
	UISprite mSpeedBackUS;
	GameObject mSpeedupPic1;
	GameObject mSpeedupPic2;
	UILabel mSpeedupText;
	
	public GameObject mReadyObj;
	UISprite mReady;
	UISprite mGo;

	public GameObject m5Seconds;
	UILabel m5SecondsText;
	
	public GameObject mSkillAniObj;
	List<GameObject> mSkillListObj = new List<GameObject>();
	UILabel m10SecondsText;

    public GameObject mTime;
	UISprite mUSTaoTai;
	UILabel mDistance;
	UISprite mUSTime;
	UILabel mTimeText;

    public GameObject mTips;
    public GameObject mExitBtn;

    public GameObject mFailTips;
	List<GameObject> mFailTipsList= new List<GameObject>(); 

	public GameObject mEliminated;
	public GameObject mStartTips;

	/// <summary>
	/// Shown as the right-hand figure of the gap text in UpdateBehandFirstDistance.
	/// </summary>
	int nTaoTaiDistance;
	/// <summary>
	/// Starting value that DelayShowCountDown counts down from.
	/// </summary>
	int nTaoTaiTime;
	/// <summary>
	/// Speed value that switches the combo background sprite and triggers the speed voice.
	/// </summary>
	int nMaxSpeed;
	
	CharacterManager mCharacterMgr;
	Master mMaster;

	RaceGameScene mSpeedGameScene;
	
	BaseStateManager m_GameStateManager;
	GameState m_GameState;
	MasterGameController mMasterGC;
	bool mIsGameStart;
	/// <summary>
	/// Time.time deadline set by ComboAddSpeedShow; Update hides the speed background once it
	/// passes.
	/// </summary>
	float mfbackShowTime;

	uint nItemOnlyID;
	/// <summary>
	/// Starts as the master's account and is replaced by ViewPlayerChangeEvent; it picks which name
	/// turns red and whose row the distance readouts measure from.
	/// </summary>
	uint nCurAccount;
	bool bShenMiShiEnough;
	bool bSelfIsElimination;
    /// <summary>
    /// True while DelayShowCountDown runs; UpdateGameTimeShow stays silent then so the two
    /// countdowns do not tick together.
    /// </summary>
    bool bCountdown10Seconds;
	/// <summary>
	/// Last speed passed to ShowAddSpeed, so the max-speed voice plays only when the speed changes
	/// to the maximum, not on every repeat.
	/// </summary>
	int nOldSpeed;
	
	//加载数据皮肤 
	public void OnInitData(RaceGameScene speedScene, uint nItemID, bool bShenmiEnough, int nDistance, int nCountdownTime,int nmaxSpeed)
	{
        // Fields are stored before any check, because InitUIObj reads bShenMiShiEnough to set the
        // item button state.
        nOldSpeed = 0;
		mSpeedGameScene = speedScene;
		nItemOnlyID = nItemID;
		bShenMiShiEnough = bShenmiEnough;
		nTaoTaiDistance = nDistance;
		nTaoTaiTime = nCountdownTime;
		nMaxSpeed = nmaxSpeed;

		// mMaster is used right away, so a master must exist before this is called.
		mCharacterMgr = CharacterManager.Instance();
		mMaster = mCharacterMgr.GetMaster();
		nCurAccount = mMaster.GetAccountID();

		// Returning here or after a failed InitUIObj leaves no scene, player or state handlers
		// attached.
		if(mSpeedGameScene == null)
		{
			UnityEngine.Debug.LogError(string.Format("----- RaceGameScene is null"));
			return;
		}

		if(!InitUIObj())
		{
			return;
		}

		ItemTemplate TItemTemplate = ItemTemplateMgr.Instance().GetItemData(nItemID);
		// Falls back to image 1 when the item has no template; an image ID of 7 loads
		// "UI/Textures/Icon128/item_7" and uses sprite name "item_7".
		int nImageID = 1;
		if(TItemTemplate != null)
		{
			nImageID = TItemTemplate.GetImageID();
		}
		
		string strUIAtlasFolder = "UI/Textures/Icon128/";
		string strUIAtlasName = "item_" + nImageID;
		
		// When no atlas can be built the icon keeps whatever sprite it already had.
		UIAtlas redtmpAtlas = Utility.CreateUIAtlasFromTextures(strUIAtlasFolder + strUIAtlasName);
		if (redtmpAtlas != null)
		{
			mUSIcon.atlas = redtmpAtlas;
			mUSIcon.spriteName = strUIAtlasName;
		}

		// The head dictionary must be filled before InitPlayerLoad, which looks heads up by
		// account.
		InitPlayerHeadList();
		InitPlayerPinPList();
		
		InitMasterDataEvent();
		
		InitPlayerLoad();

		// Scene events are attached last, after every widget exists; OnDisable detaches the same
		// four.
		mSpeedGameScene.ShowAddSpeed += ShowAddSpeed;
		mSpeedGameScene.ShowEliminationCountDown += ShowEliminationCountDown;
		mSpeedGameScene.ViewPlayerChange += ViewPlayerChangeEvent;
		mSpeedGameScene.Playerelimination +=PlayerElimination;
	}
	
	/// <summary>
	/// Two-stage lookup: first the public roots, then every child widget; either stage failing
	/// destroys this UI object, clears memory and returns false.
	/// </summary>
	bool InitUIObj()
	{
		if(mPlayers == null || mPIPs == null || mItemIcon == null || mArrowObj == null 
			  || mComboObj == null || mSpeedObj == null || mReadyObj == null || mSkillAniObj == null 
			  || m5Seconds == null || mTime == null || mTips == null || mExitBtn == null || mFailTips == null || mEliminated == null || mStartTips == null)
		{
			DestroyImmediate(gameObject, true);
			Utility.ClearMemory();
			UnityEngine.Debug.LogError(string.Format("---1--SpeedGameUI InitUIObj fail,obj is null"));
			
			return false;
		}
		mEliminated.SetActive(false);
		mStartTips.SetActive(false);
		// Player0 is the master's head; its Mask, Icon, Soul and Distance children become the
		// skill cooldown fill, skill icon, ready flash and own-distance label.
		Transform TTransform = mPlayers.transform.FindChild("Player0");
		if(TTransform != null)
		{
			mMasterHead = TTransform.gameObject;
            mHeadStartPoint = mMasterHead.transform.localPosition;
            TTransform = mMasterHead.transform.FindChild("Mask");
            if (TTransform != null)
            {
                m_SkillCDSlider = TTransform.GetComponent<UISprite>();
            }
            TTransform = mMasterHead.transform.FindChild("Icon");
            if (TTransform != null)
            {
                m_SkillIcon = TTransform.GetComponent<UISprite>();
            }
            TTransform = mMasterHead.transform.FindChild("Soul");
            if (TTransform != null)
            {
                m_SkillFlashLight = TTransform.gameObject;
            }
            TTransform = mMasterHead.transform.FindChild("Distance");
            if (TTransform != null)
            {
                mMsaterDistance = TTransform.GetComponent<UILabel>();
            }
		}
		// Missing children are simply not added; the count check further down is what enforces all
		// three.
		for(int i=1; i<=3; ++i)
		{
			TTransform = mPlayers.transform.FindChild("Player" + i);
			if(TTransform != null)
			{
				mOtherPlayerHeadList.Add(TTransform.gameObject);
			}
		}
		
		for(int i=1; i<=3; ++i)
		{
			TTransform = mPIPs.transform.FindChild("PinP" + i);
			if(TTransform != null)
			{
				mPIPList.Add(TTransform.gameObject);
			}
		}
		
		TTransform = mItemIcon.transform;
		if(TTransform != null)
		{
			mItemUIBtn = TTransform.GetComponent<UIButton>();
		}
		TTransform = mItemIcon.transform.FindChild("Icon");
		if(TTransform != null)
		{
			mUSIcon = TTransform.GetComponent<UISprite>();
			mTweenAlpha = TTransform.GetComponent<TweenAlpha>();
			mTweenScale = TTransform.GetComponent<TweenScale>();
		}
		TTransform = mItemIcon.transform.FindChild("Background");
		if(TTransform != null)
		{
			mUSIconBack = TTransform.GetComponent<UISprite>();
		}
		TTransform = mItemIcon.transform.FindChild("Label");
		if(TTransform != null)
		{
			mULIconText = TTransform.GetComponent<UILabel>();
		}
		
		TTransform = mArrowObj.transform.FindChild("Arrow0");
		if(TTransform != null)
		{
			mArrow0 = TTransform.gameObject; 
		}
		// Paths are relative to mArrowObj, so ArrowName and ArrowText must sit under Arrow0.
		TTransform = mArrowObj.transform.FindChild("Arrow0/ArrowName");
		if(TTransform != null)
		{
			mArrowNameText = TTransform.GetComponent<UILabel>();
		}
		TTransform = mArrowObj.transform.FindChild("Arrow0/ArrowText");
		if(TTransform != null)
		{
			mArrowDistance = TTransform.GetComponent<UILabel>();
		}
		for(int i=0; i<3; ++i)
		{
			TTransform = mArrowObj.transform.FindChild("Point"+i);
			if(TTransform != null)
			{
				mArrowPointList.Add(TTransform.localPosition);
			}
		}
		
		TTransform = mComboObj.transform.FindChild("SpeedupPic2");
		if(TTransform != null)
		{
			mZhangAi = TTransform.gameObject; 
		}
		TTransform = mComboObj.transform.FindChild("ComboNum");
		if(TTransform != null)
		{
			mZhangAiText = TTransform.GetComponent<UILabel>();
		}
		
		TTransform = mSpeedObj.transform.FindChild("Background");
		if(TTransform != null)
		{
			mSpeedBack = TTransform.gameObject;
			mSpeedBackUS = TTransform.GetComponent<UISprite>();
		}
		TTransform = mSpeedObj.transform.FindChild("SpeedupPic1");
		if(TTransform != null)
		{
			mSpeedupPic1 = TTransform.gameObject; 
		}
		TTransform = mSpeedObj.transform.FindChild("SpeedupPic2");
		if(TTransform != null)
		{
			mSpeedupPic2 = TTransform.gameObject; 
		}
		TTransform = mSpeedObj.transform.FindChild("SpeedupNum");
		if(TTransform != null)
		{
			mSpeedupText = TTransform.GetComponent<UILabel>();
		}
		
		TTransform = mReadyObj.transform.FindChild("Ready");
		if(TTransform != null)
		{
			mReady = TTransform.GetComponent<UISprite>();
		}
		TTransform = mReadyObj.transform.FindChild("GO");
		if(TTransform != null)
		{
			mGo = TTransform.GetComponent<UISprite>();
		}
		
		TTransform = m5Seconds.transform.FindChild("5Number");
		if(TTransform != null)
		{
			m5SecondsText = TTransform.GetComponent<UILabel>();
		}
		TTransform = mSkillAniObj.transform.FindChild("10SecondCountDown");
		if (TTransform != null)
		{
			m10SecondsText = TTransform.GetComponent<UILabel>();
		}
		
		for(int i=0; i<3; ++i)
		{
			TTransform = mSkillAniObj.transform.FindChild("Skill"+i);
			if(TTransform != null)
			{
				mSkillListObj.Add(TTransform.gameObject);
			}
		}
		
		TTransform = mTime.transform.FindChild("USTaoTai");
		if(TTransform != null)
		{
			mUSTaoTai = TTransform.GetComponent<UISprite>();
		}
		TTransform = mTime.transform.FindChild("USTime");
		if(TTransform != null)
		{
			mUSTime = TTransform.GetComponent<UISprite>();
		}
		TTransform = mTime.transform.FindChild("Distance");
		if(TTransform != null)
		{
			mDistance = TTransform.GetComponent<UILabel>();
		}
		TTransform = mTime.transform.FindChild("Time");
		if(TTransform != null)
		{
			mTimeText = TTransform.GetComponent<UILabel>();
		}
		
		
		for(int i=1; i<=3; ++i)
		{
			TTransform = mFailTips.transform.FindChild("FailText"+i);
			if(TTransform != null)
			{
				mFailTipsList.Add(TTransform.gameObject);
			}
		}
		
		// Second stage: every widget found above must exist and each list must hold exactly three
		// entries.
		if(mMasterHead == null || mOtherPlayerHeadList.Count != 3 
			|| mPIPList.Count != 3 || mUSIcon == null || mULIconText == null
			|| mArrow0 == null ||  mArrowNameText == null || mArrowDistance == null || mArrowPointList.Count != 3 
			|| mZhangAi == null || null == m_SkillCDSlider || null == m_SkillFlashLight || null == m_SkillIcon
			|| mZhangAiText == null || mSpeedBack == null || mSpeedupPic1 == null
			|| mSpeedupPic2 == null || mSpeedupText == null || mReady == null || mGo == null
			|| m5SecondsText == null || m10SecondsText == null || mSkillListObj.Count != 3
			|| mUSTaoTai == null || mUSTime == null || mDistance == null || mTimeText == null || mItemUIBtn == null 
				|| mTweenAlpha == null || mTweenScale == null || mMsaterDistance == null
			|| mFailTipsList.Count != 3 || mSpeedBackUS == null || mUSIconBack == null)
		{
			DestroyImmediate(gameObject, true);
			Utility.ClearMemory();
			UnityEngine.Debug.LogError(string.Format("---2--SpeedGameUI InitUIObj fail,obj is null"));
			
			return false;
		}
		// Initial state: distance, arrow, timers and combo widgets stay hidden until game events
		// show them; the item icon waits for ShowEliminationCountDown.
		mMsaterDistance.gameObject.SetActive(false);
		mArrow0.SetActive(false);
		m10SecondsText.gameObject.SetActive(false);
		mUSTime.gameObject.SetActive(false);
		mUSTaoTai.gameObject.SetActive(false);
		mDistance.gameObject.SetActive(false);
		mTimeText.gameObject.SetActive(false);
		mZhangAi.SetActive(false);
		mZhangAiText.gameObject.SetActive(false);
		mSpeedBack.SetActive(false);
		mSpeedupPic1.SetActive(false);
		mSpeedupPic2.SetActive(false);
		mSpeedupText.gameObject.SetActive(false);
		// The item button is clickable only with enough stones; otherwise its label is shown
		// instead.
		mItemUIBtn.isEnabled = bShenMiShiEnough;
		mULIconText.gameObject.SetActive(!bShenMiShiEnough);
		mItemIcon.SetActive(false);
		mTips.SetActive(false);
		mExitBtn.SetActive(false);
		UIEventListener.Get(mItemIcon).onClick += OnItemClick;
		UIEventListener.Get(mExitBtn).onClick += OnExitBtnClick;
		
		// Indexing 0..2 is within range because the count was checked above; clicks on these heads
		// ask the scene to move the camera.
		UIEventListener.Get(mOtherPlayerHeadList[0]).onClick += OnPlayerHeadClick;
		UIEventListener.Get(mOtherPlayerHeadList[1]).onClick += OnPlayerHeadClick;
		UIEventListener.Get(mOtherPlayerHeadList[2]).onClick += OnPlayerHeadClick;
		
		// With a rendered photo of the master, it goes into the Texture child and the Head sprite
		// is hidden; without one, the Head sprite is set by the master's sex.
		RenderTexture TRenderTexture = HeadPhotoMgr.Instance().GetPlayerTexture(mMaster.GetAccountID());
        Texture TTexture = (Texture)TRenderTexture;
		if(null != TTexture)
		{
			TTransform = mMasterHead.transform.FindChild("Texture");
			if(TTransform != null)
			{
				UITexture TUITexture = TTransform.GetComponent<UITexture>();
				if(null != TUITexture)
				{
					TUITexture.mainTexture = TTexture;
					TUITexture.gameObject.SetActive(true);
					if(mMasterHead.transform.FindChild("Head") != null)
					{
						GameObject THeadObj = mMasterHead.transform.FindChild("Head").gameObject;
						THeadObj.SetActive(false);
					}
				}
			}
		}
		else
		{
			TTransform = mMasterHead.transform.FindChild("Head");
			if(TTransform != null)
			{
				UISprite TUISprite = TTransform.GetComponent<UISprite>();
				if(TUISprite != null)
				{
					byte nSex = mMaster.GetSex();
					if(nSex == (byte)SEX.FEMALE)
					{
						TUISprite.spriteName = "nvtouxiang";
						TUISprite.MarkAsChanged();
					}
					else
					{
						TUISprite.spriteName = "nantouxiang";
						TUISprite.MarkAsChanged();
					}
				}
			}
		}
		
		// Started by name, so it could also be stopped by name.
		StartCoroutine("MasterTakePhotos");

        // Cooldown length in seconds: the int cast applies to the difference, then it is divided
        // by 1000, so 5000 minus 1000 gives 4.0 seconds.
        SkillConfig TSkill = SkillManager.Instance().GetEquipSkill();
        byte nSkillType = TSkill.cfg_Type;
        m_SkillIcon.spriteName = string.Format("skill_{0}", nSkillType);
        Master TMaster = CharacterManager.Instance().GetMaster();
        m_SkillCDTime = (int)(TSkill.cfg_NeedSoul - TMaster.nSkillCD) / 1000.0f;
		return true;
	}
	
	
	/// <summary>
	/// Does nothing without enough stones; after a successful request the icon is hidden so it
	/// cannot be used twice.
	/// </summary>
	void OnItemClick(UnityEngine.GameObject obj)
	{
		if(bShenMiShiEnough)
		{
			mSpeedGameScene.OnUserSuperAddSpeed();
			mItemIcon.SetActive(false);
		}
	}
	
	/// <summary>
	/// Deactivating this object runs OnDisable, which removes this UI's event handlers.
	/// </summary>
	void OnExitBtnClick(GameObject obj)
	{
		
        mSpeedGameScene.OnMasterExitGame();
        gameObject.SetActive(false);
        
	}
	
	/// <summary>
	/// Rebuilt from the scene's rank list on every UpdatePlayerRank call.
	/// </summary>
	List<PlayerInfo> mPlayerRankInfoList = new List<PlayerInfo>();
	
	
	/// <summary>
	/// Reverse lookup from the clicked head to its account; an account of 0 is treated as not
	/// found.
	/// </summary>
	void OnPlayerHeadClick(GameObject obj)
	{
		if(mPlayerHeadList.ContainsValue(obj))
		{
			uint nAccount = 0;
			foreach(KeyValuePair<uint, GameObject> item in mPlayerHeadList)
			{
				if(item.Value == obj)
				{
					nAccount = item.Key;
					break;
				}
			}
			if(nAccount != 0)
			{
				SendViewPlayerChange(nAccount);
			}
		}
	}
	
	/// <summary>
	/// Account to head object: other players map to Player1..Player3 in dictionary enumeration
	/// order, and the master maps to Player0.
	/// </summary>
	Dictionary<uint, GameObject> mPlayerHeadList = new Dictionary<uint, GameObject>();
	void InitPlayerHeadList()
	{
		if(mCharacterMgr == null)
		{
			UnityEngine.Debug.LogError("----- CharacterManager is null");
			return;
		}
		
		Dictionary<uint, Player> list = CharacterManager.Instance().GetPlayers();
		
		foreach(KeyValuePair<uint, Player> item in list)
		{
			// Clears ready state and overhead names for everyone before the race UI takes over.
			item.Value.SetPlayerReadyGame(0);
			item.Value.ShowHeadName(false);
		}
		
		mMaster.SetPlayerReadyGame(0);
		mMaster.ShowHeadName(false);
		
		List<PlayerInfo> TData = new List<PlayerInfo>();
		List<uint>       TList = new List<uint>();
		
		foreach(KeyValuePair<uint, Player> item in list)
		{
			TList.Add(item.Key);
			
			Player TPlayer = item.Value;
			
			PlayerInfo TInfo = new PlayerInfo();
			TInfo.bRank 	 = TPlayer.GetPlayerRank();
			TInfo.strName 	 = TPlayer.GetName();
			TInfo.bISMaster  = false;
			TInfo.nAccountID = TPlayer.GetAccountID();
			TInfo.bIsOnline  = true;
			TData.Add(TInfo);
		}
		// With more than three other players the extras get no head and no entry.
		for(int i=0; i<TList.Count && i<mOtherPlayerHeadList.Count; ++i)
		{
			mPlayerHeadList.Add(TList[i], mOtherPlayerHeadList[i]);
		}
		
		foreach(KeyValuePair<uint, GameObject> item in mPlayerHeadList)
		{
			// Head buttons start disabled; DelayShowWait3Seconds re-enables some once the master
			// is eliminated.
			UIButton TUIBtn = item.Value.GetComponent<UIButton>();
			if(TUIBtn != null)
			{
				TUIBtn.isEnabled = false;
			}
		}
		
		// Count includes the master: two other players give 3, which shows Player0, Player1 and
		// Player2; any count above 4 falls to default and leaves every head hidden.
		int nCount = TList.Count + 1;
		
		mMasterHead.SetActive(false);
		mOtherPlayerHeadList[0].SetActive(false);
		mOtherPlayerHeadList[1].SetActive(false);
		mOtherPlayerHeadList[2].SetActive(false);
		switch(nCount)
		{
		case 1:
			{
				//只有自己
				mMasterHead.SetActive(true);
			}
			break;
		case 2:
			{
				//两个人
				mMasterHead.SetActive(true);
				mOtherPlayerHeadList[0].SetActive(true);
			}
			break;
		case 3:
			{
				mMasterHead.SetActive(true);
				mOtherPlayerHeadList[0].SetActive(true);
				mOtherPlayerHeadList[1].SetActive(true);
			}
			break;
		case 4:
			{
				mMasterHead.SetActive(true);
				mOtherPlayerHeadList[0].SetActive(true);
				mOtherPlayerHeadList[1].SetActive(true);
				mOtherPlayerHeadList[2].SetActive(true);
			}
			break;
		default:
			break;
		}
		if(mMaster == null)
		{
			return;
		}
		
		PlayerInfo TMasterInfo = new PlayerInfo();
		TMasterInfo.bRank 	 = mMaster.GetPlayerRank();
		TMasterInfo.strName 	 = mMaster.GetName();
		TMasterInfo.bISMaster  = true;
		TMasterInfo.nAccountID = mMaster.GetAccountID();
		TMasterInfo.bIsOnline  = true;
		TData.Add(TMasterInfo);
		
		// The master's head is added after the others so the dictionary holds everyone for the
		// layout below.
		mPlayerHeadList.Add(mMaster.GetAccountID(), mMasterHead);
		
		// The first layout uses each character's stored rank and a master distance of 0, so no
		// gaps are shown yet.
		SortRankByPlayerInfo(ref TData);
		
		UpdateShowPlayerHeadByRank(TData, 0);
	}
	
	/// <summary>
	/// Bubble sort ascending by bRank over Count-1 passes; strict comparison keeps equal ranks in
	/// their current order. Ranks 2,0,1 become 0,1,2 after the first pass.
	/// </summary>
	void SortRankByPlayerInfo(ref List<PlayerInfo> data)
	{
		if(data.Count >= 2)
		{
			for(int j=1; j<data.Count; ++j)
			{
				for(int i=0; i<data.Count-1; ++i)
				{
					if(data[i].bRank > data[i+1].bRank)
					{
						PlayerInfo TInfo = data[i];
						data[i] = data[i+1];
						data[i+1] = TInfo;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Two passes: first the distance labels of other players' heads, then the vertical stacking
	/// and rank or name text of every head.
	/// </summary>
	void UpdateShowPlayerHeadByRank(List<PlayerInfo> data, float fMasterDistance)
	{
		for(int i=0; i<data.Count; ++i)
		{
			if(data[i].nAccountID == mMaster.GetAccountID())
			{
				continue;
			}
			
			if(bSelfIsElimination)
			{
				UpdateBeforePlayerDistance(data[i].nAccountID, false, 0);
			}
			else
			{
				// Only players ahead of the master show a gap: 130.2 against 100 passes 30.2,
				// shown as 31M.
				if(data[i].fDistance > fMasterDistance)
				{
					UpdateBeforePlayerDistance(data[i].nAccountID, true, data[i].fDistance-fMasterDistance);
				}
				else
				{
					UpdateBeforePlayerDistance(data[i].nAccountID, false, 0);
				}
			}
		}
		// Each next head goes below the previous one by that head's tallest sprite plus 12; a head
		// at y 200 with an 80-high sprite puts the next head at y 108.
		Vector3 startPoint = new Vector3(0, 0, 0);
		for(int i=0; i<data.Count; ++i)
		{
			GameObject obj = GetHeadObjByPlayerAccountID(data[i].nAccountID);
			if(obj != null)
			{
                if (i == 0)
                {
                    obj.transform.localPosition = mHeadStartPoint;
                    startPoint = new Vector3(mHeadStartPoint.x, mHeadStartPoint.y - (GetHeight(obj) + 12.0f), mHeadStartPoint.z);
                }
                else
                {
                    obj.transform.localPosition = startPoint;
                    startPoint = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y - (GetHeight(obj) + 12.0f), obj.transform.localPosition.z);
                }
				// The rank passed is the position in the sorted list, not the stored bRank.
				UpdatePlayerHeadShowRankNameAndOnline(obj, (byte)i, data[i].strName, data[i].bIsOnline, data[i].isElimination,data[i].nAccountID);
			}
		}
	}
	
	GameObject GetHeadObjByPlayerAccountID(uint nAccount)
	{
		if(mPlayerHeadList.ContainsKey(nAccount))
		{
			return mPlayerHeadList[nAccount];
		}
		return null;
	}
	
	void UpdatePlayerHeadShowRankNameAndOnline(GameObject headobj, byte bRank, string strName, bool bISOnline, bool bTaotai,uint nAccount)
	{
		if(headobj == null)
		{
			return;
		}
		
		// The head tagged Master only gets its rank badge; other heads get name, online and
		// elimination marks.
		if(headobj.CompareTag("Master"))
		{
			Transform TTransform = headobj.transform.FindChild("Rank1");
			if(TTransform != null)
			{
				UISprite TUISprite = TTransform.GetComponent<UISprite>();
				if(TUISprite == null)
				{
					return;
				}
				TUISprite.gameObject.SetActive(true);
				// Ranks above 3 leave the badge sprite as it was.
				switch(bRank)
				{
				case 0:
					TUISprite.spriteName = s_str1_1;
					break;
				case 1:
					TUISprite.spriteName = s_str2_1;
					break;
				case 2:
					TUISprite.spriteName = s_str3_1;
					break;
				case 3:
					TUISprite.spriteName = s_str4_1;
					break;
				default:
					break;
				}
			}
		}
		else
		{
			Transform TTransform = headobj.transform.FindChild("Name");
			if(TTransform != null)
			{
				UILabel TUILabel = TTransform.GetComponent<UILabel>();
				if(TUILabel != null)
				{
					TUILabel.text = strName;
					
					// The viewed account's name is drawn in NGUI red at size 24, everyone else in
					// green at size 20.
					if(nAccount == nCurAccount)
					{
						string strPrefix = TUILabel.text;
						TUILabel.text = "[FF0000]"+strName;
						TUILabel.fontSize = 24;
					}
					else
					{
						string strPrefix = TUILabel.text;
						TUILabel.text = "[00FF00]"+strName;
						TUILabel.fontSize = 20;
					}
				}
			}
			
			Transform TOfflineTransform = headobj.transform.FindChild("Offline");
			Transform TDistanceTransform = headobj.transform.FindChild("Distance");
			Transform TEliminateTransform = headobj.transform.FindChild("Eliminate");
			
			// All three child markers must exist; otherwise only the name is updated.
			if(TOfflineTransform != null && TDistanceTransform != null && TEliminateTransform != null)
			{
				UISprite TUISprite = TOfflineTransform.GetComponent<UISprite>();
				if(null != TUISprite)
				{
					//在线并且未淘汰
					if(bISOnline && !bTaotai)
					{
						TEliminateTransform.gameObject.SetActive(false);
						TUISprite.gameObject.SetActive(false);
					}
					else 
					//在线并且已淘汰
					if(bISOnline && bTaotai)
					{
						TEliminateTransform.gameObject.SetActive(true);
						TUISprite.gameObject.SetActive(false);
					}
					else
					//不在线没有淘汰
					if(!bISOnline && !bTaotai)
					{
						TEliminateTransform.gameObject.SetActive(false);
						TUISprite.gameObject.SetActive(true);
					}
					else
					{
						// Offline and eliminated shows the elimination mark rather than the
						// offline mark.
						TEliminateTransform.gameObject.SetActive(true);
						TUISprite.gameObject.SetActive(false);
					}
					
					//不在线或已经淘汰不显示距离
					if(!bISOnline || bTaotai)
					{
						// This runs after UpdateBeforePlayerDistance in the same layout call, so
						// the active state set here is the one that remains.
						TDistanceTransform.gameObject.SetActive(false);
					}
					else
					{
						TDistanceTransform.gameObject.SetActive(true);
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Hooks each player's skid event and assigns PinP slots in dictionary order; with more players
	/// than slots it logs and maps none.
	/// </summary>
	void InitPlayerPinPList()
	{
		Dictionary<uint, Player> list = mCharacterMgr.GetPlayers();
		
		List<uint> TList = new List<uint>();
		
		foreach(KeyValuePair<uint, Player> item in list)
		{
			TList.Add(item.Key);
			item.Value.OnCharacterSkidChange += OnCharacterSkidChange;
		}
		if(TList.Count > mPIPList.Count)
		{
			UnityEngine.Debug.LogError(string.Format("----InitPlayerPinPList fail, obj num err"));
			return;
		}
		for(int i=0; i<TList.Count; ++i)
		{
			mPinPList.Add(TList[i], mPIPList[i]);
		}
		
		foreach(KeyValuePair<uint, Player> item in list)
		{
			item.Value.OnCharacterSkidChange += OnCharacterSkidChange;
		}
	}
	
	/// <summary>
	/// Account to PinP slot; accounts without a slot are ignored by OnCharacterSkidChange.
	/// </summary>
	Dictionary<uint, GameObject> mPinPList = new Dictionary<uint, GameObject>();
	/// <summary>
	/// Shows or hides the account's slot and, when showing, puts that player's skid render texture
	/// into it if one exists.
	/// </summary>
	void OnCharacterSkidChange(bool bShow, uint nAccount)
	{
		if(null == gameObject)
		{
			return;
		}
		if(!mPinPList.ContainsKey(nAccount))
		{
			return;
		}
		
		mPinPList[nAccount].SetActive(bShow);
		if(bShow)
		{
			GameObject TGameObj0 = mPinPList[nAccount];
			UITexture TUITexture = (UITexture)TGameObj0.transform.FindChild("Texture").GetComponent<UITexture>();
			if(TUITexture != null)
			{
				RenderTexture TRenderTexture = HeadPhotoMgr.Instance().GetPlayerSkidTexture(nAccount);
				Texture TTexture = (Texture)TRenderTexture;
				if(TTexture != null)
				{
					TUITexture.mainTexture = TTexture;
				}
			}
		}
	}
	
	/// <summary>
	/// Rebuilds rank rows from the scene list, where each row's bRank is its index, so sorting
	/// keeps the scene's order; the master's distance becomes the reference for gaps. Entries that
	/// are not Player characters are skipped.
	/// </summary>
	public void UpdatePlayerRank()
	{
		List<PlayerRankNode> TList = mSpeedGameScene.GetRankList();
		if(TList == null)
		{
			return;
		}
		
		mPlayerRankInfoList.Clear();
		
		float fDistance = 0;
		for(int i=0; i<TList.Count; ++i)
		{
			if(mCharacterMgr != null)
			{
				Player TPlayer = mCharacterMgr.GetCharacter(TList[i].AccountID) as Player;
				if(TPlayer != null)
				{
					PlayerInfo TInfo = new PlayerInfo();
					TInfo.bRank = (byte)i;
					TInfo.strName = TPlayer.GetName();
					
					if(TList[i].AccountID == mMaster.GetAccountID())
					{
						TInfo.bISMaster = true;
						fDistance = TList[i].fDistance;
					}
					else
					{
						TInfo.bISMaster = true;
					}
					TInfo.nAccountID = TList[i].AccountID;
					// A positive DisConnectIndex marks the player offline.
					if(TList[i].DisConnectIndex > 0)
					{
						TInfo.bIsOnline = false;
					}
					else
					{
						TInfo.bIsOnline = true;
					}
					TInfo.fDistance = TList[i].fDistance;
					TInfo.isElimination = TList[i].isElimination;
					mPlayerRankInfoList.Add(TInfo);
				}
			}
		}
		
		SortRankByPlayerInfo(ref mPlayerRankInfoList);
		
		UpdateShowPlayerHeadByRank(mPlayerRankInfoList, fDistance);
	}
	
	/// <summary>
	/// Text is the ceiling of the gap with an M suffix; the visibility ends up decided by that
	/// number alone, so 0.3 shows 1M while 0 or less hides and clears the label.
	/// </summary>
	void UpdateBeforePlayerDistance(uint nAccount, bool bShow, float fDistance)
	{
		GameObject TObj = GetHeadObjByPlayerAccountID(nAccount);
		if(TObj == null)
		{
			return;
		}
		
		Transform TTransform = TObj.transform.FindChild("Distance");
		if(TTransform != null)
		{
			UILabel TDistanceLabel = TTransform.GetComponent<UILabel>();
			if(null == TDistanceLabel)
			{
				return;
			}
			TDistanceLabel.gameObject.SetActive(bShow);
			
			int nDistance = Mathf.CeilToInt(fDistance);
			TDistanceLabel.text = nDistance.ToString() + "M";
			TDistanceLabel.gameObject.SetActive(true);
			if(nDistance <= 0)
			{
				TDistanceLabel.gameObject.SetActive(false);
				TDistanceLabel.text = string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Height is the largest localSize.y among UISprites under the object; a null object or one
	/// without sprites gives 0.
	/// </summary>
	float GetHeight(GameObject obj)
	{
		float fHeight = 0;
		if(obj)
		{
			UISprite[] spList = obj.transform.GetComponentsInChildren<UISprite>();
			for(int i=0; i<spList.Length; ++i)
			{
				Vector2 TSize = spList[i].localSize;
				if(fHeight < TSize.y)
				{
					fHeight = TSize.y;
				}
			}
		}
		
		return fHeight;
	}
	
	/// <summary>
	/// Resets the gold text to 0 and attaches to the state manager singleton, which OnDisable later
	/// detaches.
	/// </summary>
	void InitMasterDataEvent()
	{
		UpdateGold(0);
		if(m_GameStateManager != null)
		{
			m_GameStateManager.onGameStateChange += onGameStateChange;
		}
		else
		{
			m_GameStateManager = BaseStateManager.Instance();
			if(m_GameStateManager != null)
			{
				m_GameStateManager.onGameStateChange += onGameStateChange;
			}
		}
	}
	
	void UpdateGold(int nGold)
	{
		if(mGoldText == null)
		{
			return;
		}
		mGoldText.text = nGold.ToString();
	}

	/// <summary>
	/// On restarts every tween in the hierarchy by broadcasting Reset and then Play(true) after
	/// activating it; off only deactivates.
	/// </summary>
	private void updateTweener(GameObject tween, bool isOn)
	{
        if (tween == null)
        {
            return;
        }

        if (isOn)
        {
            tween.gameObject.SetActive(true);
            tween.gameObject.BroadcastMessage("Reset", SendMessageOptions.DontRequireReceiver);
			tween.gameObject.BroadcastMessage("Play", true, SendMessageOptions.DontRequireReceiver);
		}
        else
        {
            tween.gameObject.SetActive(false);
        }
	}

    /// <summary>
    /// m_SkillCDTime is the full cooldown in seconds, m_SkillCDTiming the time elapsed,
    /// m_SkillUsingTiming accumulates toward the 0.1 second flash toggle.
    /// </summary>
    private UISprite m_SkillCDSlider;//技能cd
    private GameObject m_SkillFlashLight;//技能闪烁
    private UISprite m_SkillIcon;//技能icon
    private float m_SkillCDTime;
    private float m_SkillCDTiming;
    private bool m_IsSkillUsing;
    private float m_SkillUsingFlashTime = 0.1f;
    private float m_SkillUsingTiming;
    /// <summary>
    /// On: plays the skill sound, marks the cooldown as complete and empties the fill so no
    /// cooldown shows while the skill runs. Off: restarts the cooldown from 0 and hides the flash.
    /// </summary>
    private void updateSkillCD(BufferType skilltype, bool isOn)
	{
		if (isOn)
		{
			//播放音效
			AudioMgr.Instance().PlaySkillEffectMusic(skilltype);			
			//显示cd
			m_SkillCDTiming = m_SkillCDTime;
			m_SkillCDSlider.fillAmount = 0.0f;
		}
		else
		{
			m_SkillCDTiming = 0.0f;
			m_SkillFlashLight.SetActive(false);
		}

		m_IsSkillUsing = isOn;
	}

	/// <summary>
	/// Slot 2 of mSkillListObj is this skill's animation, slot 0 the one below, slot 1 the income
	/// skill.
	/// </summary>
	void UpdatSkillSpeedUp(bool isOn)
	{
		updateTweener(mSkillListObj[2], isOn);
        updateSkillCD(BufferType.BUF_SKILL_LINGHUNJUEXING, isOn);
    }

	void UpdateSkillQumoAoyi(bool isOn)
	{
		updateTweener(mSkillListObj[0], isOn);
        updateSkillCD(BufferType.BUF_SKILL_QUMOAOYI, isOn);
		// The combo number uses the ComboNum1 font while this skill is on and ComboNum after.
		if(isOn)
		{
			UIFont TUIFont = Resources.Load("UI/FontTextures/ComboNum1", typeof(UIFont)) as UIFont;
			if(TUIFont != null)
			{
				mZhangAiText.bitmapFont = TUIFont;
			}
		}
		else
		{
			UIFont TUIFont = Resources.Load("UI/FontTextures/ComboNum", typeof(UIFont)) as UIFont;
			if(TUIFont != null)
			{
				mZhangAiText.bitmapFont = TUIFont;
			}
		}
	}

	void UpdateSkillIncomeDouble(bool isOn)
	{
		updateTweener(mSkillListObj[1], isOn);
        updateSkillCD(BufferType.BUF_SKILL_TANLANZHIXIN, isOn);
	}
	
	/// <summary>
	/// Shows the name and gap of the player ranked right after the viewed account, and hides the
	/// arrow when that account is last. Followed at 250.4 and next at 240 gives 11M.
	/// </summary>
	void ShowPlayerDistanceChangeAfterMaster()
	{
		if(mArrow0 == null || mArrowNameText == null || mArrowDistance == null)
		{
			return;
		}
		
		List<PlayerRankNode> TList = mSpeedGameScene.GetRankList();
		if(TList == null)
		{
			return;
		}
		PlayerRankNode TMasterNode = null;
		// One past the viewed account's index, which is the index of the player behind.
		int nIndex = 0;
		for(int i=0; i<TList.Count; ++i)
		{
			if(TList[i].AccountID == nCurAccount)
			{
				TMasterNode = TList[i];
				nIndex = i + 1;
				break;
			}
		}
		if(TMasterNode == null)
		{
			return;
		}
		
		if(nIndex == TList.Count)
		{
			mArrow0.SetActive(false);
			return;
		}
		Player TNextPlayer = mCharacterMgr.GetCharacter(TList[nIndex].AccountID) as Player;
		
		if(TNextPlayer != null)
		{
            int nDistance = Mathf.CeilToInt(TMasterNode.fDistance - TList[nIndex].fDistance);
			string strNextName = TNextPlayer.GetName();
			
			mArrowNameText.text = strNextName;
			mArrowDistance.text = nDistance.ToString() + "M";
			
			CharGameController TCharGC = TNextPlayer.transform.GetComponent<CharGameController>();
			if(TCharGC == null)
			{
				return;
			}
			// The arrow side follows the next player's lane sign.
			if(TCharGC.m_XPos < 0)
			{
				SetPlayerArrowObjToPosition(mArrow0, mArrowPointList[0]);
			}
			else
			if(TCharGC.m_XPos == 0)
			{
				SetPlayerArrowObjToPosition(mArrow0, mArrowPointList[1]);
			}
			else
			if(TCharGC.m_XPos > 0)
			{
				SetPlayerArrowObjToPosition(mArrow0, mArrowPointList[2]);
			}
		}
	}
	
	void SetPlayerArrowObjToPosition(GameObject arrowObj, Vector3 position)
	{
		if(arrowObj == null)
		{
			return;
		}
		arrowObj.transform.localPosition = position;
		arrowObj.SetActive(true);
	}
	
	/// <summary>
	/// Shows how far the viewed account trails first place against the elimination distance; the
	/// leader gets text 217 and no elimination sprite.
	/// </summary>
	void UpdateBehandFirstDistance()
	{
		if(mUSTaoTai == null || mDistance == null)
		{
			return;
		}
		List<PlayerRankNode> TList = mSpeedGameScene.GetRankList();
		if(TList == null)
		{
			return;
		}
		PlayerRankNode TMasterNode = null;
		int nIndex = 0;
		for(int i=0; i<TList.Count; ++i)
		{
			if(TList[i].AccountID == nCurAccount)
			{
				TMasterNode = TList[i];
				nIndex = i + 1;
				break;
			}
		}
		if(TMasterNode == null)
		{
			return;
		}
		
		mUSTaoTai.gameObject.SetActive(true);
		mDistance.gameObject.SetActive(true);
		if(nIndex == 1)
		{
			mUSTaoTai.gameObject.SetActive(false);
            mDistance.text = StringManager.Instance().Get(217);
		}
		else
		{
			float fDistance = TList[0].fDistance;
			float fInDistance = TList[nIndex-1].fDistance;
			
			float fResultDistance = fDistance - fInDistance;
			string strResultDistance = string.Empty;
			
			//精度 10cm,在精度误差内，显示整数
			int nDistance = 0;
			nDistance = Mathf.FloorToInt(fResultDistance);
            int nCeilDistance = Mathf.CeilToInt(fResultDistance);
			// A fraction over 0.1 keeps one decimal, 12.46 giving "12.5m"; a gap of 0 to 0.1
			// rounds up, 0.05 giving "1m"; otherwise the floor, 12.05 giving "12m".
			if(fResultDistance - nDistance*1.0f > 0.1)
			{
				//保留一位小数
				strResultDistance = string.Format("{0:0.0}m"+"/"+"{1}m", fResultDistance, nTaoTaiDistance);
			}
			else
			if(nDistance == 0)
			{
				//少于1m
				strResultDistance = string.Format("{0}m"+"/"+"{1}m", nCeilDistance, nTaoTaiDistance);
			}
			else
			{
				//不保留小数
				strResultDistance = string.Format("{0}m"+"/"+"{1}m", nDistance, nTaoTaiDistance);
			}
			
			mDistance.text = strResultDistance;
		}
	}
	
	/// <summary>
	/// Runs every frame: hides expired combo backgrounds and advances the skill cooldown display.
	/// </summary>
	void Update()
	{
		UpdateComboBackGroundShow();
        UpdateSkillCDProcess();
	}

    /// <summary>
    /// Active only in GAMING. While no skill runs the fill shows the remaining fraction, 1 second
    /// into a 4 second cooldown giving 0.75; once full or during a skill the flash toggles every
    /// 0.1 seconds.
    /// </summary>
    void UpdateSkillCDProcess()
    {
        if (m_GameState != GameState.GAMING)
            return;

        if (!m_IsSkillUsing && m_SkillCDTiming < m_SkillCDTime)
        {
            m_SkillCDTiming += Time.smoothDeltaTime;
            // Clamped so the equality test below becomes exactly true when the cooldown ends.
            if (m_SkillCDTiming > m_SkillCDTime)
            {
                m_SkillCDTiming = m_SkillCDTime;
            }
            m_SkillCDSlider.fillAmount = (m_SkillCDTime - m_SkillCDTiming) / m_SkillCDTime;
        }

        if (m_IsSkillUsing || m_SkillCDTiming == m_SkillCDTime)
        {
            if (m_SkillUsingTiming < m_SkillUsingFlashTime)
            {
                m_SkillUsingTiming += Time.smoothDeltaTime;
            }
            else
            {
                m_SkillUsingTiming = 0.0f;
                m_SkillFlashLight.SetActive(!m_SkillFlashLight.activeSelf);
            }
        }
    }
	
	/// <summary>
	/// The voice plays only when the speed hits the maximum from a different value; the popup
	/// always runs for 1.5 seconds.
	/// </summary>
	void ShowAddSpeed(int nZhangAi, int nSpeed)
	{
		int TnZhangAi = nZhangAi;
		int TnSpeed = nSpeed;
		if(nSpeed == nMaxSpeed)
		{
			UnityEngine.Debug.Log(string.Format("-----ShowAddSpeed Zhang[{0}] Speed[{1}]", nZhangAi, nSpeed));
			if(nOldSpeed != nSpeed)
			{
				AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_GAME_ZHANGAI_SPEED,(SEX)mMaster.GetSex());
			}
		}
        nOldSpeed = nSpeed;
        StartCoroutine(ComboAddSpeedShow(1.5f, TnZhangAi, TnSpeed));
	}
	
	void UpdateComboBackGroundShow()
	{
		if(mSpeedBack == null)
		{
			return;
		}
		// The deadline was set to the popup start plus its duration, so the background hides once
		// the fade should be over.
		if(Time.time - mfbackShowTime > 0)
		{
			mSpeedBack.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shows the item icon with its pulse unless the item was already used; without enough stones
	/// the pulse stops and the background depth is set to 5. bShowTime starts the named countdown,
	/// false stops it and hides the icon.
	/// </summary>
	void ShowEliminationCountDown(bool bShowTime, bool bUsedItem)
    {
        if (null == m10SecondsText || null == mItemUIBtn || null == mItemIcon
			|| null == mTweenAlpha || null == mTweenScale)
		{
			return;
		}
		mItemIcon.SetActive(!bUsedItem);
		mTweenAlpha.enabled = !bUsedItem;
		mTweenScale.enabled = !bUsedItem;
		mItemUIBtn.isEnabled = bShenMiShiEnough;
		if(!bShenMiShiEnough)
		{
			//保存为整个gameobject的depth，不然会显示到骗骗格子上
			mTweenAlpha.enabled = false;
			mTweenScale.enabled = false;
			mUSIconBack.depth = 5;
		}
		if(bShowTime)
		{
            bCountdown10Seconds = true;
			//显示倒计时
			StartCoroutine("DelayShowCountDown");
		}
		else
		{
            bCountdown10Seconds = false;
			StopCoroutine("DelayShowCountDown");
			mItemIcon.SetActive(false);
		}
		m10SecondsText.gameObject.SetActive(bShowTime);
	}
	
	/// <summary>
	/// Re-colors other players' names around the new viewed account; the master's head has no Name
	/// label and is skipped. The color tag is put before the label's current text.
	/// </summary>
	void ViewPlayerChangeEvent(uint nAccount)
	{
		nCurAccount = nAccount;
		foreach(KeyValuePair<uint, GameObject> item in mPlayerHeadList)
		{
			if(item.Key == mMaster.GetAccountID())
			{
				continue;
			}
			bool bEqual = false;
			if(item.Key == nCurAccount)
			{	
				bEqual = true;	
			}
			else
			{
				bEqual = false;
			}
			Transform TTransform = item.Value.transform.FindChild("Name");
			if(TTransform != null)
			{
				UILabel TUILabel = TTransform.GetComponent<UILabel>();
				if(TUILabel == null)
				{
					continue;
				}
				if(bEqual)
				{
					string strPrefix = TUILabel.text;
					TUILabel.text = "[FF0000]"+strPrefix;
					TUILabel.fontSize = 24;
				}
				else
				{
					string strPrefix = TUILabel.text;
					TUILabel.text = "[00FF00]"+strPrefix;
					TUILabel.fontSize = 20;
				}
			}
		}
        UnityEngine.Debug.Log(string.Format("-----ViewPlayerChangeEvent--Acc[{0}]", nCurAccount));
	}
	
	/// <summary>
	/// Asks the scene to view another account only if it differs from the current one and is not
	/// offline; an account missing from the rank list is still sent.
	/// </summary>
	void SendViewPlayerChange(uint nAccount)
	{
		//如果当前镜头跟随玩家与点击的玩家不相同才发送消息
		
		if(nAccount != nCurAccount)
		{
			List<PlayerRankNode> TList = mSpeedGameScene.GetRankList();
			if(TList == null)
			{
				return;
			}
			for(int i=0; i<TList.Count; ++i)
			{
				if(TList[i].AccountID == nAccount)
				{
					if(TList[i].DisConnectIndex > 0)
					{
						//不在线配置
						return;
					}
					break;
				}
			}
			if(mSpeedGameScene != null)
			{
				mSpeedGameScene.OnChangeViewObject(nAccount);
                UnityEngine.Debug.Log(string.Format("-----SendViewPlayerChange Acc[{0}]", nAccount));
			}
		}
	}
	
	/// <summary>
	/// Applies each player's current load state, then follows later changes through
	/// PlayerLoadOkEvent, which OnDisable removes.
	/// </summary>
	void InitPlayerLoad()
	{
		if(mCharacterMgr == null)
		{
			UnityEngine.Debug.LogError("----- CharacterManager is null");
			return;
		}
		
		Dictionary<uint, Player> list = CharacterManager.Instance().GetPlayers();
		
		foreach(KeyValuePair<uint, Player> item in list)
		{
			//初始化其他玩家Load状态
			UpdatePlayerLoad(item.Key, item.Value.GetPlayerLoadState());
			
			item.Value.PlayerLoadOkEvent += UpdatePlayerLoad;
		}
	}
	
	/// <summary>
	/// Accounts below 1000000 and loaded players get an empty distance label; others get text 209.
	/// The label is made active in every case.
	/// </summary>
	public void UpdatePlayerLoad(uint nAcc, bool bLoad)
	{
		GameObject TObj = GetHeadObjByPlayerAccountID(nAcc);
		Player TPlayer = mCharacterMgr.GetCharacter(nAcc) as Player;
		if(null != TObj && TPlayer != null)
		{
			UILabel TDistanceLabel = null;
			Transform TTransform = TObj.transform.FindChild("Distance");
			if(TTransform != null)
			{
				TDistanceLabel = TTransform.GetComponent<UILabel>();
				if(TDistanceLabel != null)
				{
					if(nAcc < 1000000)
					{
						TDistanceLabel.text = string.Empty;
						TDistanceLabel.gameObject.SetActive(true);
					}
					else
					if(bLoad)
					{
						TDistanceLabel.text = string.Empty;
						TDistanceLabel.gameObject.SetActive(true);
					}
					else
					{
						TDistanceLabel.text = StringManager.Instance().Get(209);
						TDistanceLabel.gameObject.SetActive(true);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Turns on the master's photo camera and off every other player's, then turns the master's off
	/// after one second.
	/// </summary>
	IEnumerator MasterTakePhotos()
	{
		if(mMaster == null)
		{
			yield break;
		}
        // master显示渲染头像
        mMaster.ShowCharacterPhotoCamera(true);
		Dictionary<uint, Player> other = mCharacterMgr.GetPlayers();
		foreach(KeyValuePair<uint, Player> element in other)
		{
            element.Value.ShowCharacterPhotoCamera(false);
		}
		
		yield return new WaitForSeconds(1);
		mMaster.ShowCharacterPhotoCamera(false);

    }
	
	/// <summary>
	/// Normally waits 2 seconds; if the server clock shows 0 to 1 second elapsed since the start,
	/// waits the rest of that second, so 300 ms elapsed gives a 0.7 second wait.
	/// </summary>
	IEnumerator DelayShowReadyGo()
	{	
		float fWaitTime = 2;
        uint ntransferTime = TimeManager.Instance().LocalTime2ServerTime() - TimeManager.Instance().m_StartTime;
		float fTransferTime = ntransferTime*1.0f/1000;
		if(fTransferTime < 1.0f && fTransferTime > 0)
		{
			fWaitTime = 1.0f - fTransferTime;
		}
		yield return new WaitForSeconds(fWaitTime);
		AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_READY_GO);
		mReady.gameObject.SetActive(false);
		mGo.gameObject.SetActive(true);
		
		// The zero-duration calls set the size at once to 568 by 342, then it shrinks to 284 by
		// 171 over 0.1 seconds.
		TweenWidth.Begin(mGo, 0f, 568);
		TweenHeight.Begin(mGo, 0f, 342);
		TweenWidth.Begin(mGo, 0.1f, 284);
		TweenHeight.Begin(mGo, 0.1f, 171);

		yield return new WaitForSeconds(1);
		mReady.gameObject.SetActive(false);
		mGo.gameObject.SetActive(false);
	}
	
    /// <summary>
    /// Shows the start tips for five seconds.
    /// </summary>
    IEnumerator DelayShowStartTips()
	{
		if(mStartTips != null)
		{
			mStartTips.SetActive(true);
		}
		yield return new WaitForSeconds(5);
		if(mStartTips != null)
		{
			mStartTips.SetActive(false);
		}
	}
	
	/// <summary>
	/// Refreshes the head layout every second once the game has started.
	/// </summary>
	IEnumerator UpdatePlayerRankInfo()
	{
		while(true)
		{
			if(mIsGameStart)
			{
				UpdatePlayerRank();
				yield return new WaitForSeconds(1.0f);
			}
		}
	}
	/// <summary>
	/// Refreshes the arrow to the next player every half second once the game has started.
	/// </summary>
	IEnumerator UpdateBehandPlayerDistance()
	{
		while(true)
		{
			if(mIsGameStart)
			{
				ShowPlayerDistanceChangeAfterMaster();
				yield return new WaitForSeconds(0.5f);
			}
		}
	}
	
	/// <summary>
	/// Counts down from nTaoTaiTime minus one: with 10 it shows 9 through 1 once a second with a
	/// tick each, then two ticks 0.1 seconds apart before hiding. A start of 1 gives only the two
	/// ticks.
	/// </summary>
	IEnumerator DelayShowCountDown()
	{
		int nTime = nTaoTaiTime;
		while(nTime > 1)
		{
			nTime--;
            if (bCountdown10Seconds)
            {
				AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_5SECONDS1);
            }
			m10SecondsText.text = nTime.ToString();
			yield return new WaitForSeconds(1);
		}
		if(nTime == 1 && bCountdown10Seconds)
        {
			AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_5SECONDS1);
			yield return new WaitForSeconds(0.1f);
			AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_5SECONDS1);
		}
		bCountdown10Seconds = false;
		m10SecondsText.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Refreshes the gap to first place every 0.2 seconds; it is started only from StartGame.
	/// </summary>
	IEnumerator UpdateCurPlyerBehandFirstPlayerDistance()
	{
		while(true)
		{
			UpdateBehandFirstDistance();
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	/// <summary>
	/// Reads the remaining game time each second, 75.2 seconds showing as 01:16, and ticks in the
	/// last 10 seconds unless the elimination countdown is running. Without a scene it counts down
	/// from 10 locally.
	/// </summary>
	IEnumerator UpdateGameTimeShow()
	{
		int nMax = 10;
		if(mTimeText == null || mUSTime == null)
		{
			yield break;
		}
		mTimeText.gameObject.SetActive(true);
		mUSTime.gameObject.SetActive(true);
		while(nMax > 0)
		{
			if(mSpeedGameScene != null)
			{
				nMax = Mathf.CeilToInt(mSpeedGameScene.GetGameTime());
			}
			System.TimeSpan time = System.TimeSpan.FromSeconds(nMax);
			mTimeText.text = System.String.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
			
			if(nMax <= 10 && !bCountdown10Seconds)
			{
				AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_5SECONDS1);
			}
			yield return new WaitForSeconds(1.0f);
			nMax--;
		}
		if(!bCountdown10Seconds)
        {
			AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_5SECONDS1);
		}
		yield return new WaitForSeconds(0.2f);
		if(!bCountdown10Seconds)
        {
			AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_5SECONDS1);
		}
		
		mTimeText.gameObject.SetActive(false);
		mUSTime.gameObject.SetActive(false);
	}
	
	 
	/// <summary>
	/// The hide deadline is set before the widget check. The combo number pops from 2.2 to 1.0
	/// scale, speed parts are shown only for a positive speedup, and after one frame everything
	/// fades to 0 over fTime.
	/// </summary>
	IEnumerator ComboAddSpeedShow(float fTime, int nCombo, int bSpeedup)
	{
		mfbackShowTime = Time.time+fTime;
		
		if(mZhangAi == null || mZhangAiText == null || mSpeedBack == null || mSpeedupPic1 == null
		   || mSpeedupPic2 == null || mSpeedupText == null || mSpeedBackUS == null)
		{
			yield break;
		}
		
		
		if(bSpeedup == nMaxSpeed)
		{
			mSpeedBackUS.spriteName = "YX-moji-1";
		}
		else
		{
			mSpeedBackUS.spriteName = "YX-moji";
		}
		
		mZhangAi.SetActive(true);
		mZhangAiText.gameObject.SetActive(true);
		
		mSpeedBack.SetActive(true);
		mSpeedupPic1.SetActive(true);
		mSpeedupPic2.SetActive(true);
		mSpeedupText.gameObject.SetActive(true);
		
		TweenScale.Begin(mZhangAiText.gameObject, 0, new Vector3(2.2f, 2.2f, 1));
		mZhangAiText.text = nCombo.ToString();
		TweenScale.Begin(mZhangAiText.gameObject, 0.1f, new Vector3(1.0f, 1.0f, 1));
		
		mSpeedupText.text = bSpeedup.ToString();
		TweenAlpha.Begin(mZhangAiText.gameObject, 0, 1);
		TweenAlpha.Begin(mZhangAi, 0, 1);
		if(bSpeedup > 0)
		{
			TweenAlpha.Begin(mSpeedupText.gameObject, 0, 1);
			TweenAlpha.Begin(mSpeedupPic1, 0, 1);
			TweenAlpha.Begin(mSpeedupPic2, 0, 1);
		}
		else
		{
			TweenAlpha.Begin(mSpeedupText.gameObject, 0, 0);
			TweenAlpha.Begin(mSpeedupPic1, 0, 0);
			TweenAlpha.Begin(mSpeedupPic2, 0, 0);
		}
		yield return new WaitForSeconds(0);
		TweenAlpha.Begin(mZhangAiText.gameObject, fTime, 0);
		TweenAlpha.Begin(mZhangAi, fTime, 0);
		TweenAlpha.Begin(mSpeedupText.gameObject, fTime, 0);
		TweenAlpha.Begin(mSpeedupPic1, fTime, 0);
		TweenAlpha.Begin(mSpeedupPic2, fTime, 0);
	}

	
	 
	/// <summary>
	/// Disables the other heads at once; after 3 seconds an eliminated master gets back the heads
	/// of players who are online and not eliminated, so they can be clicked to view.
	/// </summary>
	IEnumerator DelayShowWait3Seconds()
	{
		for(int i=0; i<mOtherPlayerHeadList.Count; ++i)
		{
			UIButton TUIBtn = mOtherPlayerHeadList[i].GetComponent<UIButton>();
			if(TUIBtn != null)
			{
				TUIBtn.isEnabled = false;
			}
		}
		yield return new WaitForSeconds(3);
		if(bSelfIsElimination)
		{
			List<PlayerRankNode> TList = mSpeedGameScene.GetRankList();
			if(TList == null)
			{
				yield break;
			}
			foreach(KeyValuePair<uint, GameObject> TValue in mPlayerHeadList)
			{
				for(int i=0; i<TList.Count; ++i)
				{
					if(TValue.Key == TList[i].AccountID)
					{
						UIButton TUIBtn = TValue.Value.GetComponent<UIButton>();
						if(TUIBtn != null)
						{
							if(TList[i].DisConnectIndex > 0 || TList[i].isElimination)
							{
								TUIBtn.isEnabled = false;
							}
							else
							{
								TUIBtn.isEnabled = true;
							}
						}
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Replays the banner's position tween from the start and hides it after 3 seconds; without a
	/// TweenPosition the banner stays shown.
	/// </summary>
	IEnumerator DelayShowFailTips3Seconds()
	{
		mEliminated.SetActive(true);
		TweenPosition TWP = mEliminated.GetComponent<TweenPosition>();
		if(TWP == null)
		{
			yield break;
		}
		TWP.Reset();
		TWP.enabled = true;
		yield return new WaitForSeconds(3.0f);
		mEliminated.SetActive(false);
	}
	
	/// <summary>
	/// Every 0.1 seconds shows the master's world z rounded up as NM, hiding it while that is 0 or
	/// less.
	/// </summary>
	IEnumerator UpdateMasterDistance()
	{
		while(true)
		{
			if(mMsaterDistance != null)
			{
				if(mMaster != null)
				{
					string strDistance = "{0}M";
		            float fDistance = mMaster.transform.position.z;
					int nDistance = Mathf.CeilToInt(fDistance);
					strDistance = string.Format(strDistance, nDistance);
					if(nDistance > 0)
					{
						mMsaterDistance.text = strDistance;
						mMsaterDistance.gameObject.SetActive(true);
					}
					else
					{
						mMsaterDistance.gameObject.SetActive(false);
					}
				}
				else
				{
					UnityEngine.Debug.LogError("----- Master is null");
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	/// <summary>
	/// The tips and exit button appear 3 seconds after the master is eliminated.
	/// </summary>
	IEnumerator DelayShowTipsAndExitBtn()
	{
		yield return new WaitForSeconds(3.0f);
		mTips.SetActive(true);
		mExitBtn.SetActive(true);
	}
	
	/// <summary>
	/// Ready grows to 708 by 290 over 1 second while fading over 0.9 seconds; the Go swap and start
	/// tips run as separate coroutines.
	/// </summary>
	void ShowReadyGo()
	{
		//自己排名
		if(mReady == null || mGo == null)
		{
			UnityEngine.Debug.LogError("mReady or mGo is null");
			return;
		}
		mReady.gameObject.SetActive(true);
		mGo.gameObject.SetActive(false);
		AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_READY);
        TweenWidth.Begin(mReady, 1.0f, 708);
        TweenHeight.Begin(mReady, 1.0f, 290);
        TweenAlpha.Begin(mReady.gameObject, 0.9f, 0.0f);
        StartCoroutine(DelayShowReadyGo());
        
		StartCoroutine(DelayShowStartTips());
	}

	/// <summary>
	/// Each call starts a fresh set of the five polling coroutines; three are started by name so
	/// they can be stopped by name.
	/// </summary>
	public void StartGame()
	{
		mIsGameStart = true;

		//开启更新协程
		StartCoroutine(UpdatePlayerRankInfo());
		StartCoroutine("UpdateBehandPlayerDistance");
		StartCoroutine("UpdateGameTimeShow");
		StartCoroutine("UpdateCurPlyerBehandFirstPlayerDistance");
		StartCoroutine(UpdateMasterDistance());
	}
	
	/// <summary>
	/// Stops the elimination countdown; the timer, countdown and exit button are hidden only when
	/// all four references exist.
	/// </summary>
	void StopGame()
	{
		StopCoroutine("DelayShowCountDown");
		if(mTimeText != null && mUSTime != null && m10SecondsText != null && mExitBtn != null)
		{
			mTimeText.gameObject.SetActive(false);
			mUSTime.gameObject.SetActive(false);
			m10SecondsText.gameObject.SetActive(false);
			mExitBtn.SetActive(false);
		}
	}
	
	/// <summary>
	/// The master is marked eliminated only while the viewed account is still the master; head
	/// buttons and the fail banner update in every case.
	/// </summary>
	void Elimination()
	{
		if(nCurAccount == mMaster.GetAccountID())
		{
			//显示Master掉落提示
			bSelfIsElimination = true;
			StartCoroutine(DelayShowTipsAndExitBtn());
			UnityEngine.Debug.Log(string.Format("-----Master Is Elimination-----"));
		}
        UnityEngine.Debug.Log(string.Format("-----Elimination-----Time[{0}]", Time.time));
		StartCoroutine(DelayShowWait3Seconds());
		
		StartCoroutine(DelayShowFailTips3Seconds());
	}
	
    /// <summary>
    /// Only reacts when the viewed account is first in the rank list.
    /// </summary>
    void PlayerElimination(uint nAccount)
	{
		UnityEngine.Debug.Log(string.Format("-----PlayerElimination Acc[{0}]", nAccount));
		if(mSpeedGameScene == null)
		{
			return;
		}
		List<PlayerRankNode> TList = mSpeedGameScene.GetRankList();
		if(TList == null)
		{
			return;
		}
		if(TList[0].AccountID == nCurAccount)
		{
			Player TPlayer = mCharacterMgr.GetCharacter(nAccount) as Player;
			if(TPlayer != null)
			{
				StartCoroutine(DelayPlayerEliminationShow(2.0f, TPlayer.GetName()));
			}
		}
	}
	IEnumerator DelayPlayerEliminationShow(float fTime, string name)
	{
		yield break;
	}
	
	/// <summary>
	/// The state is stored first so UpdateSkillCDProcess sees GAMING; states not listed only update
	/// the stored value.
	/// </summary>
	void onGameStateChange(GameState gameState)
	{
		m_GameState = gameState;

        switch(gameState)
		{
		case GameState.STARTGO:
			ShowReadyGo();
			break;
		case GameState.GAMING:
			StartGame();
			break;
		case GameState.PASSFINAL:
			StopGame();
			break;
		case GameState.ELIMINATION:
			Elimination();
			break;
		default:
			break;
		}
	}
	
	
	
	/// <summary>
	/// Binds gold and the three skill events from the master's controller, which is kept for
	/// OnDisable.
	/// </summary>
	void OnEnable()
	{
		Master TMaster = CharacterManager.Instance().GetMaster();

		if(null == TMaster)
		{
			return;	
		}
		mMasterGC = TMaster.GetController() as MasterGameController;

		if(null == mMasterGC)
		{
			UnityEngine.Debug.LogError("-----MasterGameController is null");
			return ;
		}
		mMasterGC.onGoldUpdate += UpdateGold;
		mMasterGC.onQumoAoYi += UpdateSkillQumoAoyi;
		mMasterGC.onLinHunJueXing += UpdatSkillSpeedUp;
		mMasterGC.onTanLanZhiXin += UpdateSkillIncomeDouble;
	}
	
	/// <summary>
	/// Removes every handler attached during init and OnEnable; a null controller returns before
	/// any of them are removed.
	/// </summary>
	void OnDisable()
	{
		if(null == mMasterGC)
		{
			return ;	
		}	
		mMasterGC.onGoldUpdate -= UpdateGold;	
		mMasterGC.onQumoAoYi -= UpdateSkillQumoAoyi;
		mMasterGC.onLinHunJueXing -= UpdatSkillSpeedUp;
		mMasterGC.onTanLanZhiXin -= UpdateSkillIncomeDouble;
		
		if(m_GameStateManager != null)
		{
			m_GameStateManager.onGameStateChange -= onGameStateChange;
		}
		
		if(mSpeedGameScene != null)
		{
			mSpeedGameScene.ShowAddSpeed -= ShowAddSpeed;
			mSpeedGameScene.ShowEliminationCountDown -= ShowEliminationCountDown;
			mSpeedGameScene.ViewPlayerChange -= ViewPlayerChangeEvent;
			mSpeedGameScene.Playerelimination -= PlayerElimination;
		}
		
		if(mCharacterMgr != null)
		{
			Dictionary<uint, Player> list = mCharacterMgr.GetPlayers();
			foreach(KeyValuePair<uint, Player> item in list)
			{
				item.Value.PlayerLoadOkEvent -= UpdatePlayerLoad;
			}
		}
	}
}
