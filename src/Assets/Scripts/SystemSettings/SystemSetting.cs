/*
 * Drives the settings panel. Start runs OnInitUIObj, which checks that every inspector reference
 * is assigned and sets the sound and effect toggles from AudioMgr's off flags. It then hooks up
 * the button and toggle handlers and picks per-platform content from BaseCfgMgr.mPlatfromId. IDs
 * 102 and 168 get a user-center button with its own sprite, label and pay-model logout event. ID
 * 110 gets a different group number and a hidden forum button. Either logout event sends message
 * 20116 on the login channel with the master's account ID and then tears down game data. OnDestroy
 * removes whichever logout subscription setup chose.
 */
using UnityEngine;

public class SystemSetting : MonoBehaviour {

	public GameObject mBtnClose;
    public GameObject mBtnForum;
    public UIToggle mChbSound;
    public UIToggle mChbEffect;
    public GameObject mBtnCenter;
    public UISprite mCenterBack;
    public UILabel mCenterText;
    public UILabel mVersion;
    public UILabel mQQGroup;
    PayMgr mPayMgr;
   
    BaseCfgMgr mBaseCfgMgr;

    /// <summary>
    /// Both counters stay at zero until their toggle's first change notification, which is
    /// swallowed; every later notification reaches AudioMgr.
    /// </summary>
    int nIndex;
    int nSoundEffectIndex;
    
    void OnInitUIObj()
    {
        if (null == mBtnClose ||
            null == mBtnForum ||
            null == mChbSound ||
            null == mBtnCenter ||
            null == mChbEffect ||
            null == mCenterBack ||
            null == mCenterText ||
            null == mVersion ||
            null == mQQGroup)
        {
            Debug.LogError(string.Format("OnInitUIObj fail,obj is null"));
            // When any reference is missing, the panel removes itself. mBaseCfgMgr then stays
            // null, so OnDestroy skips unsubscribing.
            DestroyImmediate(this.gameObject,true);
            return;
        }

        nIndex = 0;
        nSoundEffectIndex = 0;//默认会初始化一次音效UI的状态，而音乐状态不知为何不会改变初始化

        mPayMgr = PayMgr.Instance();
        mBaseCfgMgr = BaseCfgMgr.Instance();

        UIEventListener.Get(mBtnClose).onClick += this.OnBtnClose;
        UIEventListener.Get(mBtnForum).onClick += this.OnBtnForum;
        UIEventListener.Get(mBtnCenter).onClick += this.OnBtnCenter;
        
        bool bBackMusicState = AudioMgr.Instance().GetBackGroundMusicOff();
        // Each toggle shows the opposite of its off flag: music off means the box is unchecked.
        if (bBackMusicState)
        {
            mChbSound.value = false;
        }
        else
        {
            mChbSound.value = true;
        }

        bool bEffectState = AudioMgr.Instance().GetSoundEffectOff();
        if (bEffectState)
        {
            mChbEffect.value = false;
        }
        else
        {
            mChbEffect.value = true;
        }

        EventDelegate.Add(mChbSound.onChange, onStateChange);
        EventDelegate.Add(mChbEffect.onChange, OnSoundEffect);

        bool bBtnCenter = false;
        // Only IDs 102 and 168 show the center button and subscribe a logout handler. Any other ID
        // leaves the button hidden and subscribes nothing.
        if (mBaseCfgMgr.mPlatfromId == "102")
        {
            mCenterBack.spriteName = "PPLogo";
            mCenterText.text = StringManager.Instance().Get(99);
            bBtnCenter = true;
            mPayMgr.mPayModel.OnPPLogOffCallBack+=this.OnPPLogOffCallBackEvent;
        }
        else if (mBaseCfgMgr.mPlatfromId == "168")
        {
            mCenterBack.spriteName = "tb";
            mCenterText.text = StringManager.Instance().Get(200);
            bBtnCenter = true;
            mPayMgr.mPayModel.TBLogoutNotice += this.OnTBLogoutEvent;
        }

        string strVersion = StringManager.Instance().Get(150);
        // String 150 is used as a format pattern, with the configured version as its only
        // argument.
        strVersion = string.Format(strVersion, mBaseCfgMgr.mVersion);
        mVersion.text = strVersion;

        mBtnCenter.SetActive(bBtnCenter);

        string strQQGroup = StringManager.Instance().Get(204);
        // ID 110 hides the forum button and passes a different number into string 204's pattern
        // than every other ID.
        if (BaseCfgMgr.Instance().mPlatfromId == "110")
        {
            mBtnForum.SetActive(false);
            strQQGroup = string.Format(strQQGroup, "100000001");
        }
        else
        {
            strQQGroup = string.Format(strQQGroup, "100000002");
        }
        mQQGroup.text = strQQGroup;
    }

    void OnBtnClose(GameObject obj)
    {        
        // DestroyImmediate removes the panel at once, so it is already gone when
        // Utility.ClearMemory runs.
        DestroyImmediate(this.gameObject, true);
        Utility.ClearMemory();
    }

    void OnBtnForum(GameObject obj)
    {
        Application.OpenURL("http://bbs.example/forum-232-1.html");
    }

    void onStateChange()
    {
        // nIndex is never reset, so only the very first notification is skipped.
        if (nIndex == 0)
        {
            nIndex += 1;
            return;
        }

        if (mChbSound.value == true)
        {
            AudioMgr.Instance().SetBackGroundMusicOff(false);
            AudioMgr.Instance().StopBackGroundMusic();
        }
        else
        {
            AudioMgr.Instance().SetBackGroundMusicOff(true);
            AudioMgr.Instance().PlayBackGroundMusic(AudioType.AD_BACKGROUND);
        }
    }

    void OnSoundEffect()
    {        
        // This uses the same one-time skip as onStateChange. After that, a checked box clears the
        // effect-off flag and an unchecked box sets it.
        if (nSoundEffectIndex == 0)
        {
            nSoundEffectIndex += 1;
            return;
        }

        if (mChbEffect.value == true)
        {
            AudioMgr.Instance().SetSoundEffectOff(false);
        }
        else
        {
            AudioMgr.Instance().SetSoundEffectOff(true);
        }
    }


    void OnBtnCenter(GameObject obj)
    {
         // The same platform IDs that made the button visible decide which user center opens.
         if(mBaseCfgMgr.mPlatfromId == "102")
         {
             PayMgr.Instance().mPayModel.ShowCenterView();
         }
         else if (mBaseCfgMgr.mPlatfromId == "168")
         {
             PayMgr.Instance().mPayModel.TBUserCenter();
         }

    }

    void OnPPLogOffCallBackEvent()
    {
        Debug.Log(string.Format("***11**OnPPLogOffCallBackEvent Send CS_CANCELLATION [{0}]", CharacterManager.Instance().GetMaster().GetAccountID()));
        // The message is framed by SendBegin and SendEnd, with the account ID as its single uint
        // payload. It is sent before DestroyAllGameData, which switches to the Login scene.
        SocketMessage.SendBegin("login", 20116u);
        SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
        SocketMessage.SendEnd();
        Debug.Log(string.Format("***22**OnPPLogOffCallBackEvent Send CS_CANCELLATION [{0}]", CharacterManager.Instance().GetMaster().GetAccountID()));
        MessageBoxUIShowMgr.Instance().DestroyAllGameData();

    }

    void OnTBLogoutEvent()
    {
        // This is the same logout message and teardown as OnPPLogOffCallBackEvent, without the
        // logging.
        SocketMessage.SendBegin("login", 20116u);
        SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
        SocketMessage.SendEnd();
        MessageBoxUIShowMgr.Instance().DestroyAllGameData();
    }

	void Start () {
        OnInitUIObj();
	}
	
    void OnDestroy()
    {
        // These guards cover the early exit in OnInitUIObj, where the managers were never fetched.
        // The same ID test as during setup selects which handler to remove.
        if (mBaseCfgMgr != null)
        {
            if (mBaseCfgMgr.mPlatfromId == "102")
            {
                if (mPayMgr != null && mPayMgr.mPayModel != null)
                {
                    mPayMgr.mPayModel.OnPPLogOffCallBack -= this.OnPPLogOffCallBackEvent;
                }
            }
            else if (mBaseCfgMgr.mPlatfromId == "168")
            {
                if (mPayMgr != null && mPayMgr.mPayModel != null)
                {
                    mPayMgr.mPayModel.TBLogoutNotice -= this.OnTBLogoutEvent;
                }
            }
        }
    }
}
