/*
 * Builds the hall scene: Create loads the hall map under the scene object, finds its spawn joints,
 * places and idles the master, opens the hall UI and any daily gift, and sends one batch of server
 * requests per master. The batch is guarded by the master's m_bTagAskforEquip flag. Public methods
 * later move characters to the other spawn joints, show warning, gift and message popups, and
 * forward UI actions to the HallUIModel. CharacterBorn relies on Create having set
 * m_BornTransform, so Create must run first.
 */
using UnityEngine;
using System;

/************************************************************************/
/* HallScene : class
 * brief : Manager Hall Scene
  1. load hall map
  2. born character
  3. set show char model
*/
/************************************************************************/

public class HallScene : Scene
{
 
    // String Configuration
    private string s_strBornJoint = "Start Location 01";
    /// <summary>
    /// The second born field is paired with joint "Start Location 03" and the third with "Start
    /// Location 02".
    /// </summary>
    private string s_strBornJoint2 = "Start Location 03";
    private string s_strBornJoint3 = "Start Location 02";

    //UI
    private GameObject mExpiredUI = null;

    private GameObject mAskOrGiveMsUI = null;
   

    // Preafab Configuration
	private string s_strMapPreafab = "Scene/Prefabs/HallMap";
    private string s_strHallUIPreafab = "UI/Prefabs/HallUI";

    private string s_strExpiredUIPrefabs = "UI/Prefabs/Shop/ExpiredWarning";

    private string s_strUIMessagePrefabs = "UI/Prefabs/MessageBoxUI2";

    // Map Object
    private GameObject			m_MapObject = null;

    /// <summary>
    /// Set by Create: the first is never null once the map has loaded, the second may stay null,
    /// and the third is never set; its joint is looked up on each call instead.
    /// </summary>
    private Transform			m_BornTransform = null;
    private Transform			m_BornTransform2 = null;
    private Transform			m_BornTransform3 = null;

    private GameObject			m_UIObject = null;

    public HallUIModel mHallUIModel = null;

    private GameObject mDailyUI = null;
   
	public override void Create()
	{
		base.Create ();

		// The map is parented under the scene object and must exist before the master is born,
		// since CharacterBorn reads m_BornTransform.
		m_MapObject = Utility.CreateGameObjectFromPrefab(s_strMapPreafab);
		if (m_MapObject != null)
		{
			m_MapObject.transform.parent = m_SceneObject.transform;
			Transform b_transform = m_MapObject.transform.FindChild(s_strBornJoint);
			if (null == b_transform)
			{
				b_transform = new GameObject(s_strBornJoint).transform;
				b_transform.parent = m_MapObject.transform;
				Debug.LogError("Can't find born object in hall map!");
			}
			m_BornTransform = b_transform;

            // Unlike the first joint, a missing second joint gets no placeholder, so
            // m_BornTransform2 can stay null.
            Transform b2_transform = m_MapObject.transform.FindChild(s_strBornJoint2);
            if (null == b2_transform)
            {
                Debug.LogError("Can't find born2 object in hall map!");
            }
            m_BornTransform2 = b2_transform;
		}
		// born master
		Master masterModel = CharacterManager.Instance().GetMaster();
        if (masterModel != null)
        {
            CharacterBorn(masterModel, 0);
            // Room ID 0 marks the master as being in the hall; SendLoadReady in the race scene
            // treats 0 as having no room.
            masterModel.SetCurRoomID(0);//for hall fake room id

            masterModel.Idle();

            HeadPhotoMgr.Instance().AddPlayerHeadPhoto(masterModel.GetAccountID());
            HeadPhotoMgr.Instance().AddPlayerSkidTexture(masterModel.GetAccountID());
            masterModel.ShowCharacterPhotoCamera(false);

            // Reward
            if (RandomRewardMgr.Instance().mCanGetDialyReward && masterModel.GetLevel() >= 3)
            {
                if (GuideManager.Instance().IsGuideFinish())
                {
                    GameObject temp = Utility.CreateGameObjectFromPrefab("UI/Prefabs/DailyGift/DailyGift");
                }
                else
                {
                    if (GuideManager.Instance().m_CurrentStep == "19_1_DailyGift")
                    {
                        GameObject temp = Utility.CreateGameObjectFromPrefab("UI/Prefabs/DailyGift/DailyGift");
                    }
                }
            }
        }
		
		m_UIObject = Utility.CreateGameObjectFromPrefab (s_strHallUIPreafab);
		if (m_UIObject != null)
		{
			mHallUIModel = m_UIObject.GetComponent<HallUIModel>();
			if (null != mHallUIModel)
			{
				// The hall UI gets the map object, which may be null if the map prefab failed to
				// load.
				mHallUIModel.UIIntialize(m_MapObject);
			}
			else
			{
				Debug.LogError(string.Format("HallUI init fail, mHallUIModel is null"));
			}
		}

        TimeManager.Instance().StopSync();
        // The request batch goes out only once per master object: the flag is set after the first
        // message and stays set on later hall visits.
        if (masterModel != null && false == masterModel.m_bTagAskforEquip)
        {
            SocketMessage.SendBegin("login", 20013u);
            SocketMessage.SendUint(masterModel.GetAccountID());
            SocketMessage.SendEnd();

            masterModel.m_bTagAskforEquip = true;

            //! get gift bags infomation 
            SocketMessage.SendBegin("login", 20107u);
            SocketMessage.SendUint(masterModel.GetAccountID());
            SocketMessage.SendString(BaseCfgMgr.Instance().mPlatfromId);
            SocketMessage.SendEnd();

            SocketMessage.SendBegin("login", 20048u);
            SocketMessage.SendUint(masterModel.GetAccountID());
            SocketMessage.SendEnd();

            TaskMgr.Instance().CS_APPLY_TASK(masterModel.GetAccountID());

            CS_REQUEST_SKILL(masterModel.GetAccountID());
            
            // The pay SDK is released and started again only for this one platform ID, and only
            // when a pay model exists.
            if (BaseCfgMgr.Instance().mPlatfromId == "103")
            {
                if (null != PayMgr.Instance().mPayModel)
                {
                    PayMgr.Instance().mPayModel.ReleaseSDK();
                    PayMgr.Instance().mPayModel.InitSDK();
                }
            }

            SocketMessage.SendBegin("login", 20157u);
            SocketMessage.SendUint(masterModel.GetAccountID());
            SocketMessage.SendEnd();

            // This request is sent only while the master's first-recharge field is 0.
            if (masterModel.bFirstRechargeGive == 0)
            {
                SocketMessage.SendBegin("login", 20181u);
                SocketMessage.SendUint(masterModel.GetAccountID());
                SocketMessage.SendEnd();
            }

            //receive khgift
            SocketMessage.SendBegin("login", 20185u);
            SocketMessage.SendUint(masterModel.GetAccountID());
            SocketMessage.SendEnd();

            if (PayMgr.Instance().mPayModel != null)
            {
                PayMgr.Instance().mPayModel.CanSendAppStorePaySuccess();
            }
            //up level gift
            SocketMessage.SendBegin("login", 20197u);
            SocketMessage.SendUint(masterModel.GetAccountID());
            SocketMessage.SendEnd();

            

            //get week gift
            SocketMessage.SendBegin("login", 20201u);
            SocketMessage.SendUint(masterModel.GetAccountID());
            SocketMessage.SendEnd();

            FriendMgr.Instance().CS_FRIEND_ONLINE(masterModel.GetAccountID());

            //set current game mode is fast match
            SocketMessage.SendBegin("login", 20075u);

            SocketMessage.SendUint(masterModel.GetAccountID());
            // The second value is 0, sent after the account ID, for the fast-match mode the
            // comment above names.
            SocketMessage.SendUint(0);

            SocketMessage.SendEnd();
        }
        // Runs whether or not a master exists, after the hall UI has been created.
        AskOrGiveMessage();
        InitAudio();
	}

    // Audio Play for Game Scene
    private void InitAudio()
    {
        AudioMgr.Instance().PlayBackGroundMusic(AudioType.AD_BACKGROUND);
        // Effect sounds are stopped only once the guide is finished; during the guide they keep
        // playing.
        if (GuideManager.Instance().IsGuideFinish())
            AudioMgr.Instance().StopAllEffectMusic();
    }

    // Destroy
	public override void Destroy ()
	{
		// DestroyImmediate removes the map at once, before the base teardown, not at the end of
		// the frame.
		if (null != m_MapObject)
		{
			GameObject.DestroyImmediate(m_MapObject);
		}

		base.Destroy ();
	}

    // Character born
	public override void CharacterBorn(Character character, byte nPos)
	{
		base.CharacterBorn (character, nPos);

        // Only the master is placed and shown; other character types get only the base behaviour.
        if (character == null || character.GetCharaterType() != CharacterType.MASTER)
            return;
			
		// Position, scale and rotation all come from the first spawn joint, so the master also
		// takes on that joint's local scale.
		Transform transform = character.gameObject.transform;
		if(null != transform)
		{
			// set position
			transform.position = m_BornTransform.transform.position;
		    transform.localScale = m_BornTransform.localScale;
			transform.rotation = m_BornTransform.rotation;
		
			//show character
			character.gameObject.SetActive(true);
		}
	}

    /// <summary>
    /// Same as CharacterBorn but uses the second joint, which Create leaves null when the map lacks
    /// it.
    /// </summary>
    public void SetMasterBorn2(Character character, byte nPos)
    {
        if (character == null || character.GetCharaterType() != CharacterType.MASTER)
            return;

        Transform transform = character.gameObject.transform;
        if (null != transform)
        {
            // set position
            transform.position = m_BornTransform2.transform.position;
            transform.localScale = m_BornTransform2.localScale;
            transform.rotation = m_BornTransform2.rotation;

            //show character
            character.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Looks the joint up on each call and accepts any character type; if the joint is missing it
    /// only logs an error and returns.
    /// </summary>
    public void SetPlayerBorn3InMallUI(Character character)
    {
        Transform bornTransform = m_MapObject.transform.FindChild(s_strBornJoint3);
        if (null == bornTransform)
        {
            Debug.LogError("Can't find born3 object in hall map!");
            return;
        }

        Transform transform = character.gameObject.transform;
        if (null != transform)
        {
            // set position
            transform.position = bornTransform.transform.position;
            transform.localScale = bornTransform.localScale;
            transform.rotation = bornTransform.rotation;

            //show character
            character.gameObject.SetActive(true);
        }
    }


    void CS_REQUEST_SKILL(uint accountId)
    {
        //发送请求技能数据
        SocketMessage.SendBegin("login", 20057u);

        SocketMessage.SendUint(accountId);

        SocketMessage.SendEnd();
    }
    /// <summary>
    /// Shows the expired-items warning at most once a day, as ShopManager records it, and never
    /// twice while the first is still open; the server time is recorded as the day it was shown.
    /// </summary>
    public void CreateExpiredUI()
    {
        if (ShopManager.Instance().GetTodayIsShowDisableDress())
            return;

        if (mExpiredUI != null)
            return;

        mExpiredUI = Utility.CreateGameObjectFromPrefab(s_strExpiredUIPrefabs);
        ShopManager.Instance().SetTodayShowDisableDressTime(TimeManager.Instance().GetServerTime());
    }

    public void OpenMessageBoxQuitRoom()
    {
        GameObject temp = Utility.CreateGameObjectFromPrefab(s_strUIMessagePrefabs);
        if (temp != null)
        {
            MessageBoxUI msg_model = temp.GetComponent<MessageBoxUI>();
            if (msg_model != null)
            {
                // The message text is entry 78 in the StringManager table.
                string s = StringManager.Instance().Get(78);
                msg_model.SetMessageBox(s);
            }
        }
    }

    /// <summary>
    /// No gift popup opens while the expired warning or an earlier gift popup exists. Otherwise the
    /// pending message from ChatManager, if any, is shown in a ReceiveGift popup, which is given
    /// its own object.
    /// </summary>
    public void AskOrGiveMessage()
    {
        if (mExpiredUI != null)
            return;

        if (mAskOrGiveMsUI != null)
            return;

        AskOrGiveMessage msg = ChatManager.Instance().GetAskOrGive();
        if (msg != null)
        {
            mAskOrGiveMsUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Shop/ReceiveGift");
            if (mAskOrGiveMsUI != null)
            {
                ReceiveGift giveModel = mAskOrGiveMsUI.GetComponent<ReceiveGift>();
                if (giveModel != null)
                    giveModel.OnInit(msg, mAskOrGiveMsUI);
            }
        }

      
    }

    public void ShowTaskUI(bool bShow)
    {
        // These forwarding methods do nothing when the hall UI model could not be found in Create.
        if (mHallUIModel == null)
            return;
        mHallUIModel.ShowTaskUI(bShow);
    }

    public void ShowHallUI(bool bShow)
    {
        if (m_UIObject != null)
            m_UIObject.SetActive(bShow);
    }
    public void UpdateFirstAwardGet(byte bResult)
    {
        if (mHallUIModel != null)
        {
            mHallUIModel.UpdateFirstAwardResult(bResult);
        }
    }

    public void OpenMallUI()
    {
        if (mHallUIModel != null)
        {
            mHallUIModel.CreateMallUI();
        }
    }

    public void OpenPackUI()
    {
        if (mHallUIModel != null)
        {
            // Passes null as the clicked object, opening the pack screen as if its button were
            // pressed.
            mHallUIModel.OnPackButtonClick(null);
        }
    }

    public void OnSetLvGiftBtnAni()
    {
        if (mHallUIModel != null)
        {
            mHallUIModel.OnSetLvGiftBtnAni();
        }
    }
}
