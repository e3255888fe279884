/*
 * Drives the PVE boss HUD: boss name, life text and a multi-segment life bar, an elapsed-time
 * counter, stage buff icons, a countdown bar for items the boss throws, element notice tips, the
 * Ready/GO animation and a mask overlay. Start finds the animation widgets. InitData needs a
 * PVEBossController; it finds the info widgets, reads stage and boss config, splits the boss life
 * into BloodMaxMin ranges with paired sprite names, and subscribes to boss and item-effect events.
 * OnEnable and OnDisable attach and detach the game-state and mask handlers. Every life update
 * goes through ShowBoosBloodChange, which picks a segment by range and fills the slider within it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One life-bar segment: nMin and nMax are the inclusive absolute life values that fall in it, and
/// nBlood is the segment size used to scale the slider.
/// </summary>
public class BloodMaxMin
{
    public int nBlood = 0;
    public int nMin = 0;
    public int nMax = 0;
}

public class PveGameUI : MonoBehaviour
{
    public GameObject mPveInfo = null;
    public GameObject mProgress = null;
    public GameObject mNoticeObj;

    UILabel mBoosName = null;
    UILabel mBoosBlood = null;
    UILabel mTimeText = null;
    UISprite mBossIcon = null;
    UISlider mBoosBloodProgress = null;
    UISprite mBoosProgressBack = null;
    UISprite mBoosProgressFore = null;

    private ushort nCurStageID = 0;
    private int nMaxBlood = 0;
    private int nBloodCount = 0;//分成几段
    /// <summary>
    /// Stage time limit in milliseconds, read from the first score entry and shown divided by 1000.
    /// </summary>
    private int nMaxTime = 0;
    private int nCurBlood = 0;//boos当前血量
    private int nCurIndex = 0;//当前显示血条总段数的第几段
    /// <summary>
    /// Element tips in fixed order: Fire, Wind, Thunder.
    /// </summary>
    private List<GameObject> mNoticeList = new List<GameObject>();
    private List<string> mForeNameList = new List<string>();//前景血条图片集合
    private List<string> mBackNameList = new List<string>();//背景，粗的血条图片集合
    /// <summary>
    /// One entry per segment, lowest life first; entry i pairs with mForeNameList[i] and
    /// mBackNameList[i].
    /// </summary>
    private List<BloodMaxMin> mBloodList = new List<BloodMaxMin>();
    /// <summary>
    /// Sprite names for the segment layers; InitData assigns them to segments in a repeating
    /// pattern.
    /// </summary>
    private string strXuetiao1 = "BOSS-daxuetiao1";
    private string strXuetiao2 = "BOSS-daxuetiao2";
    private string strXuetiao3 = "BOSS-daxuetiao3";
    private string strXuetiao4 = "BOSS-daxuetiao4";
    private string strXuetiao5 = "BOSS-daxuetiao5";
    
    private PVEBossController mPveBoosCon = null;
    private PVEMasterGameController m_MasterGC = null;

    //遮罩
    private GameObject m_Zhezhao;

    private UISprite m_Ready;
    private UISprite m_Go;

    private TweenScale mTweenScale;
    private TweenColor mTweenColor;

    //BOSS发送道具
    private UISlider mBossBuffProgress = null;
    private UISprite mBossBuffBack = null;
    /// <summary>
    /// Handle to the running boss-item countdown, kept so that a new throw can stop the previous
    /// one.
    /// </summary>
    private IEnumerator mBossBuffCoroutine = null;

    private BaseStateManager m_GameStateManager;
    private GameState m_GameState = GameState.WAIT;//游戏状态
    private CharGameController mCharGameController = null;
    // Use this for initialization
    void Start()
    {
        // Widgets are looked up by path under this HUD. A missing one is only logged, and
        // updateTweener then ignores the null mask.
        Transform TTransform = transform.FindChild("Camera/AnimPanel/CenterAnchor/zhanyu");
        if (TTransform)
        {
            m_Zhezhao = TTransform.gameObject;
        }
        TTransform = transform.FindChild("Camera/AnimPanel/CountDown/Ready");
        if (TTransform)
        {
            m_Ready = TTransform.GetComponent<UISprite>();
        }
        TTransform = transform.FindChild("Camera/AnimPanel/CountDown/GO");
        if (TTransform)
        {
            m_Go = TTransform.GetComponent<UISprite>();
        }
        if (!m_Zhezhao || !m_Ready || !m_Go)
        {
            Debug.Log("PVEGAmeUI null");
        }
    }

    public void InitData(PVEBossController boosCon)
    {
        mPveBoosCon = boosCon;
        // A missing reference destroys the HUD immediately and frees memory; nothing is subscribed
        // in that case.
        if (mPveInfo == null || mProgress == null || mPveBoosCon == null || mNoticeObj == null)
        {
            Debug.LogError(string.Format("PveGameUI InitData fail"));
            DestroyImmediate(gameObject, true);
            Utility.ClearMemory();
            return;
        }

        Transform Ttr = null;
        // Tips are added in the order Fire, Wind, Thunder. UpItemEffect relies on indexes 0, 1 and
        // 2 following that order.
        Ttr = mNoticeObj.transform.FindChild("Tips/Fire");
        if(Ttr != null)
        {
            mNoticeList.Add(Ttr.gameObject);
        }
        Ttr = mNoticeObj.transform.FindChild("Tips/Wind");
        if (Ttr != null)
        {
            mNoticeList.Add(Ttr.gameObject);
        }
        Ttr = mNoticeObj.transform.FindChild("Tips/Thunder");
        if (Ttr != null)
        {
            mNoticeList.Add(Ttr.gameObject);
        }

        mBoosName = mPveInfo.transform.FindChild("BossName").GetComponent<UILabel>();
        mBoosBlood = mPveInfo.transform.FindChild("BossLifeText").GetComponent<UILabel>();
        mTimeText = mPveInfo.transform.FindChild("Time").GetComponent<UILabel>();
        mBossIcon = mPveInfo.transform.FindChild("ProgressBar/Bossicon").GetComponent<UISprite>();
        mBoosBloodProgress = mPveInfo.transform.FindChild("ProgressBar").GetComponent<UISlider>();
        mBoosProgressBack = mPveInfo.transform.FindChild("ProgressBar/Background1").GetComponent<UISprite>();
        mBoosProgressFore = mPveInfo.transform.FindChild("ProgressBar/Foreground").GetComponent<UISprite>();
        mTweenScale = mPveInfo.transform.FindChild("Time").GetComponent<TweenScale>();
        mTweenColor = mPveInfo.transform.FindChild("Time").GetComponent<TweenColor>();
        mBossBuffProgress = mPveInfo.transform.FindChild("ProgressBarBossSkill").GetComponent<UISlider>();
        mBossBuffBack = mPveInfo.transform.FindChild("ProgressBarBossSkill/Background").GetComponent<UISprite>();
        // All three tips must be found. Otherwise the HUD is torn down the same way as above.
        if (mBoosName == null || mBoosBlood == null || mTimeText == null || mBoosBloodProgress == null || mBoosProgressBack == null || mBoosProgressFore == null || mBossIcon == null || mTweenScale == null || mTweenColor == null || mBossBuffProgress == null || mBossBuffBack == null || mNoticeList.Count != 3)
        {
            Debug.LogError(string.Format("PveGameUI InitData fail"));
            DestroyImmediate(gameObject, true);
            Utility.ClearMemory();
            return;
        }

        // The boss-item bar stays hidden until DelayShowBossThrowBuff turns it on.
        mBossBuffProgress.gameObject.SetActive(false);
        nCurStageID = StageMgr.Instance().GetCurStageID();
        StageCfg data = StageMgr.Instance().GetStageCfgDataByStageID(nCurStageID);
        StageBoosInfo mStageBoosinfo = StageMgr.Instance().GetBoosInfoByStageID(nCurStageID);
        // Without stage or boss config, setup stops here. Labels keep their prefab text and no
        // boss or item events are subscribed.
        if (data == null || mStageBoosinfo == null)
        {
            return;
        }

        // The first score entry is used as the time limit in milliseconds; 90000 displays as 0/90.
        nMaxTime = data.mScoreList[0];
        nMaxBlood = (int)mStageBoosinfo.nBoosLife;
        nBloodCount = mStageBoosinfo.nBoosBloodCount;
        mBoosName.text = string.Format(StringManager.Instance().Get(182), nCurStageID);
        mBoosBlood.text = nMaxBlood.ToString();
        mTimeText.text = string.Format("{0}/{1}", 0, nMaxTime / 1000);

        string imgid = mStageBoosinfo. strBoosImgID;
        string res = "UI/Textures/Icon128/";
        UIAtlas TUIAtlas = Utility.CreateUIAtlasFromTextures(res + imgid);
        if (TUIAtlas != null)
        {
            mBossIcon.atlas = TUIAtlas;
            mBossIcon.spriteName = imgid;
        }

        nCurIndex = 0;
        // The segment count divides the life below, so a count of zero or less stops setup before
        // any segment data exists.
        if (nBloodCount <= 0)
        {
            Debug.LogError(string.Format("BoosBlood count is err"));
            return;
        }
        nCurBlood = nMaxBlood;
        // Segment 0, the lowest life, uses strXuetiao1 over strXuetiao5. Higher segments cycle by
        // i % 3: i=1 gives 2 over 4, i=2 gives 3 over 2, i=3 gives 4 over 3, and i=4 repeats 2
        // over 4.
        mForeNameList.Add(strXuetiao1);
        mBackNameList.Add(strXuetiao5);
        for (int i = 1; i < nBloodCount; i++)
        {
            int nMod = i % 3;
            switch (nMod)
            {
                case 1:
                    mForeNameList.Add(strXuetiao2);
                    mBackNameList.Add(strXuetiao4);
                    break;
                case 2:
                    mForeNameList.Add(strXuetiao3);
                    mBackNameList.Add(strXuetiao2);
                    break;
                case 0:
                    mForeNameList.Add(strXuetiao4);
                    mBackNameList.Add(strXuetiao3);
                    break;
            }
        }

        // The life is split into equal integer segments. The first starts at 0 and the last ends
        // at nMaxBlood, so any remainder lands in the top one. Example: 1000 life with 3 segments
        // gives nSub 333 and ranges 0–333, 334–666 and 667–1000.
        int nSub = nMaxBlood / nBloodCount;
        int nCountSub = nMaxBlood;
        int nBMin = 0;
        int nBMax = 0;
        for (int i = 0; i < nBloodCount; i++)
        {
            nBMin = nSub * i + 1;
            nBMax = nSub * (i+1);
            if (i == 0)
            {
                nBMin = nBMin - 1;
            }
            if (i == nBloodCount - 1)
            {
                nBMax = nMaxBlood;
            }
            BloodMaxMin mMinMax = new BloodMaxMin();
            mMinMax.nBlood = nSub;
            mMinMax.nMin = nBMin;
            mMinMax.nMax = nBMax;
            mBloodList.Add(mMinMax);
        }

        // ShowBoosBloodChange indexes the range list and both sprite lists with the same index, so
        // they must match in length.
        if (mBloodList.Count != mForeNameList.Count)
        {
            Debug.LogError(string.Format("Data Err,BloodCount[{0}] ForeNameCount[{1}]", mBloodList.Count, mForeNameList.Count));
            return;
        }

        // With several segments, both layers start on the top segment's foreground sprite. The
        // first ShowBoosBloodChange at full life then moves the index from 0 to the last segment
        // and sets the proper pair. With one segment, the prefab sprites stay in place.
        if(nBloodCount > 1)
        {
            mBoosProgressBack.spriteName = mForeNameList[mForeNameList.Count - 1];
            mBoosProgressFore.spriteName = mForeNameList[mForeNameList.Count - 1];
        }

        // Subscribed only after the segment data exists, because ShowBoosBloodChange indexes
        // mBloodList.
        mPveBoosCon.onBossLifeChange += ShowBoosBloodChange;
        mPveBoosCon.onBossThrowItemCountdownEvent += OnBossThrowBuff;
        mCharGameController = CharacterManager.Instance().GetMaster().GetController() as CharGameController;
        
        if (mCharGameController != null)
        {
            mCharGameController.onITemEffect += UpItemEffect;
        }

        ShowBuffList();
    }

    /// <summary>
    /// Shows the notice tip for an element weapon buff, but only in stages 1 to 3 and only for a
    /// positive duration.
    /// </summary>
    private void UpItemEffect(BufferType bufType, float nTime,int imageId)
    {

        if (nCurStageID != 1 && nCurStageID != 2 && nCurStageID != 3 )
            return;
        // Image IDs 8, 9 and 10 select tips 0, 1 and 2. The chosen tip is shown and grows from a
        // thin 0.1×1 scale to full; the other two are snapped to 0.1 and hidden.
        if(bufType == BufferType.BUF_PVEWEAPON && nTime > 0.0f)
        {
            //火:imageId == 8
            if (imageId == 8)
            {
                if (mNoticeList.Count == 3)
                {
                    TweenScale.Begin(mNoticeList[1], 0f, new Vector3(0.1f, 0.1f, 1.0f));
                    TweenScale.Begin(mNoticeList[2], 0f, new Vector3(0.1f, 0.1f, 1.0f));
                    mNoticeList[0].SetActive(true);
                    // The zero-duration tween sets the starting scale at once; the second Begin on
                    // the same object replaces it with a 0.5 s grow to full size.
                    TweenScale.Begin(mNoticeList[0], 0f, new Vector3(0.1f, 1.0f, 1.0f));
                    TweenScale.Begin(mNoticeList[0], 0.5f, new Vector3(1.0f, 1.0f, 1.0f));
                    mNoticeList[1].SetActive(false);
                    mNoticeList[2].SetActive(false);
                }
            }
            //风:imageId == 9
            else if (imageId == 9)
            {
                TweenScale.Begin(mNoticeList[0], 0f, new Vector3(0.1f, 0.1f, 1.0f));
                TweenScale.Begin(mNoticeList[2], 0f, new Vector3(0.1f, 0.1f, 1.0f));
                mNoticeList[0].SetActive(false);
                mNoticeList[1].SetActive(true);
                TweenScale.Begin(mNoticeList[1], 0f, new Vector3(0.1f, 1.0f, 1.0f));
                TweenScale.Begin(mNoticeList[1], 0.5f, new Vector3(1.0f, 1.0f, 1.0f));
                mNoticeList[2].SetActive(false);
            }
            //电:imageId == 10
            else if (imageId == 10)
            {
                TweenScale.Begin(mNoticeList[0], 0f, new Vector3(0.1f, 0.1f, 1.0f));
                TweenScale.Begin(mNoticeList[1], 0f, new Vector3(0.1f, 0.1f, 1.0f));
                mNoticeList[0].SetActive(false);
                mNoticeList[1].SetActive(false);
                mNoticeList[2].SetActive(true);
                TweenScale.Begin(mNoticeList[2], 0f, new Vector3(0.1f, 1.0f, 1.0f));
                TweenScale.Begin(mNoticeList[2], 0.5f, new Vector3(1.0f, 1.0f, 1.0f));
            }
        }
        
    }

    /// <summary>
    /// STARTGO starts the Ready animation, fills the life bar and starts the once-per-second timer
    /// loop. GAMING plays GO. Any other state is only recorded in m_GameState.
    /// </summary>
    private void onGameStateChange(GameState gameState)
    {
        m_GameState = gameState;
		if (gameState == GameState.STARTGO) {
			StartCoroutine (ShowReady ());
            // Passing nMaxBlood puts the bar on the top segment and shows the full life text
            // before play starts.
            ShowBoosBloodChange(nMaxBlood);
            //倒计时ui
            StartCoroutine(DelayShowKillBoosTime());
		} else if (gameState == GameState.GAMING) {
			StartCoroutine (ShowGo ());
		}
    }

    /// <summary>
    /// Waits one second, then grows Ready to 708×290 while fading it out over 0.9 s, and hides it
    /// one second later.
    /// </summary>
    IEnumerator ShowReady()
    {
        yield return new WaitForSeconds (1f);
		AudioMgr.Instance ().PlayEffectMusicByAudioType (AudioType.AD_READY);
        m_Ready.gameObject.SetActive(true);
        TweenWidth.Begin(m_Ready, 1f, 708);
        TweenHeight.Begin(m_Ready, 1f, 290);
        TweenAlpha.Begin(m_Ready.gameObject, 0.9f, 0.0f);
		yield return new WaitForSeconds (1f);
        m_Ready.gameObject.SetActive(false);
    }
	
	IEnumerator ShowGo()
    {
		AudioMgr.Instance ().PlayEffectMusicByAudioType (AudioType.AD_READY_GO);
        m_Go.gameObject.SetActive(true);
        // Zero-duration tweens snap GO to 568×342. The next pair shrinks it to half that size in
        // 0.1 s, and it is hidden after one second.
        TweenWidth.Begin(m_Go, 0f, 568);
        TweenHeight.Begin(m_Go, 0f, 342);

        TweenWidth.Begin(m_Go, 0.1f, 284);
        TweenHeight.Begin(m_Go, 0.1f, 171);
		yield return new WaitForSeconds (1f);
        m_Go.gameObject.SetActive(false);
    }
   
    /// <summary>
    /// Clamps negative life to 0, finds its segment, swaps both sprites only when the segment
    /// changes, and fills the slider by the position inside that segment. With 1000 life in 3
    /// segments, life 500 is in segment 1 and fills (500−334)/333 ≈ 0.50.
    /// </summary>
    private void ShowBoosBloodChange(int nCurlife)
    {
        nCurBlood = nCurlife;
        if (nCurBlood <= 0)
        {
            nCurBlood = 0;
        }
        int nIndex = GetCurBloodIndex(nCurBlood);
        if (nCurIndex != nIndex)
        {
            nCurIndex = nIndex;
            mBoosProgressBack.spriteName = mBackNameList[nCurIndex];
            mBoosProgressFore.spriteName = mForeNameList[nCurIndex];
        }
        float fValue = (nCurBlood - mBloodList[nCurIndex].nMin) * 1.0f / (mBloodList[nCurIndex].nBlood * 1.0f);
        mBoosBloodProgress.value = fValue;
        mBoosBlood.text = nCurBlood.ToString();
    }

    /// <summary>
    /// Unknown item IDs are ignored. Otherwise any running countdown is stopped and replaced, so
    /// only the latest throw is shown.
    /// </summary>
    private void OnBossThrowBuff(int nID,int nTime)
    {
        ItemTemplate mItem = ItemTemplateMgr.Instance().GetItemData((uint)nID);
        if (mItem != null)
        {
            int nImgID = mItem.GetImageID();
            if (mBossBuffCoroutine != null)
            {
                StopCoroutine(mBossBuffCoroutine);
            }
            mBossBuffCoroutine = DelayShowBossThrowBuff(nTime, nImgID);
            StartCoroutine(mBossBuffCoroutine);
        }
    }

    /// <summary>
    /// nTime is in milliseconds. After a fixed 2 s delay the bar appears full with the item's icon,
    /// then drains each frame by that frame's time. Example: 3000 ms at 50 ms frames gives 1.0,
    /// 0.983 and so on, for about 60 frames. The bar stays visible at its last value afterwards.
    /// </summary>
    IEnumerator DelayShowBossThrowBuff(int nTime,int nImgID)
    {
        int nAllTime = nTime;
        if(nAllTime < 0)
        {
            nAllTime = 1;
        }
        yield return new WaitForSeconds(2.0f);
        if(mBossBuffProgress != null)
        {
            mBossBuffProgress.gameObject.SetActive(true);
            mBossBuffProgress.value = 1.0f;
        }

        string strRes = "UI/Textures/Icon128/";
        string strName = "item_" + nImgID;
        UIAtlas TUIAtlas = Utility.CreateUIAtlasFromTextures(strRes + strName);
        if (TUIAtlas != null)
        {
            mBossBuffBack.atlas = TUIAtlas;
            mBossBuffBack.spriteName = strName;
        }

        int nCurTime = nTime;
        while (nCurTime > 0)
        {
            if (mBossBuffProgress != null)
            {
                float fValue = nCurTime * 1.0f / (nAllTime * 1.0f);
                mBossBuffProgress.value = fValue;

            }
            yield return 1;
            // The cast truncates, so the fraction of a millisecond in each frame's time is
            // dropped.
            nCurTime -= (int)(Time.deltaTime * 1000.0f);
        }
    }

    /// <summary>
    /// Linear search for the first segment whose inclusive range holds the value. A value outside
    /// every range falls back to segment 0. The local nCurIndex hides the field, so this method
    /// does not change the current segment.
    /// </summary>
    private int GetCurBloodIndex(int nCurBlood)
    {
        int nCurIndex = 0;
        for (int i = 0; i < mBloodList.Count; i++)
        {
            if(mBloodList[i].nMin <= nCurBlood && nCurBlood <= mBloodList[i].nMax)
            {
                nCurIndex = i;
                return nCurIndex;
            }
        }

        return nCurIndex;
    }

    /// <summary>
    /// Fills the fixed slots Buff1 to Buff5 under mPveInfo with icons of the stage buffs the player
    /// has, in config order; unused slots stay hidden. All slots are hidden first, so if a slot is
    /// missing or more than five buffs are held, none is shown.
    /// </summary>
    private void ShowBuffList()
    {
        List<Transform> mBuffList = new List<Transform>();
        string strMh = "Buff";
        for(int i = 1;i <= 5;i++)
        {
            Transform tr = mPveInfo.transform.FindChild(strMh + i);
            if(tr != null)
            {
                tr.gameObject.SetActive(false);
                mBuffList.Add(tr);
            }
        }
        if(mBuffList.Count != 5)
        {
            Debug.LogError(string.Format("ShowBuffList fail,obj is null"));
            return;
        }

        List<StageBuffCfg> mTStageBufList = StageMgr.Instance().GetStageBuffList();
        List<StageBuffCfg> mStageBufList = new List<StageBuffCfg>();
        for (int i = 0; i < mTStageBufList.Count;i++)
        {
            if(StageMgr.Instance().GetIsHaveTheBuff(mTStageBufList[i].mStageBuffID))
            {
                mStageBufList.Add(mTStageBufList[i]);
            }
        }
        if(mStageBufList.Count > mBuffList.Count)
        {
            Debug.LogError(string.Format("Buff list count was fail"));
            return;
        }
        for (int i = 0; i < mStageBufList.Count; i++)
        {
            mBuffList[i].gameObject.SetActive(true);
            UISprite mIcon = mBuffList[i].FindChild("Icon").GetComponent<UISprite>();
            if (mIcon != null)
            {
                string res = "UI/Textures/Icon128/";
                string name = mStageBufList[i].strBuffImgID;
                UIAtlas TUIAtlas = Utility.CreateUIAtlasFromTextures(res + name);
                if (TUIAtlas != null)
                {
                    mIcon.atlas = TUIAtlas;
                    mIcon.spriteName = name;
                }
            }
        }
    }
   
    


    /// <summary>
    /// Polls the scene's remaining time in milliseconds once a second. When it changes, the counter
    /// shows elapsed and limit in whole seconds. Example: limit 90000 with 85500 remaining shows
    /// 4/90. The loop never exits on its own; Unity stops it when the object is deactivated or
    /// destroyed.
    /// </summary>
    IEnumerator DelayShowKillBoosTime()
    {
        int nOldTime = 0;
        while (true)
        {
            PVEGameScene TGameScene = SceneManager.Instance().GetCurScene() as PVEGameScene;
            if (TGameScene != null)
            {
                int nTime = TGameScene.GetSurplusTime();
                if (mTimeText != null && nOldTime != nTime)
                {
                    nOldTime = nTime;
                    // At 10 s or less left, the warning sound plays on each update. The colour and
                    // scale tweens are enabled only in the window from 10 s down to just above 9
                    // s.
                    if(nOldTime <= 10000)
                    {
                        AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_STAGE_BOSS_TIME);
                    }
                    if( nOldTime <= 10000 && nOldTime > 9000)
                    {
                        if (mTweenColor != null && mTweenScale != null)
                        {
                            mTweenColor.enabled = true;
                            mTweenScale.enabled = true;
                        }
                    }

                    int nTTime = (nMaxTime - nTime) / 1000;
                    mTimeText.text = string.Format("{0}/{1}",nTTime,nMaxTime / 1000);
                }
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Caches the state manager on the first enable and subscribes on every enable; OnDisable
    /// unsubscribes, so enable/disable cycles do not stack handlers. The mask handler is attached
    /// only when the master's controller is a PVEMasterGameController.
    /// </summary>
    void OnEnable()
    {
        if (m_GameStateManager != null)
        {
            m_GameStateManager.onGameStateChange += onGameStateChange;
        }
        else
        {
            m_GameStateManager = BaseStateManager.Instance();
            if (m_GameStateManager != null)
            {
                m_GameStateManager.onGameStateChange += onGameStateChange;
            }
        }

        Master master = CharacterManager.Instance().GetMaster();
        if (null == master)
            return;
        m_MasterGC = master.GetController() as PVEMasterGameController;
        if (null == m_MasterGC)
            return;
        m_MasterGC.onZheZhao += UpdateZheZhao;
    }

    /// <summary>
    /// Boss events are added in InitData, not in OnEnable. After a disable/enable cycle, the life
    /// bar and item bar update again only if InitData runs again.
    /// </summary>
    void OnDisable()
    {
        if (m_GameStateManager != null)
        {
            m_GameStateManager.onGameStateChange -= onGameStateChange;
        }

        if (mPveBoosCon != null)
        {
            mPveBoosCon.onBossLifeChange -= ShowBoosBloodChange;
            mPveBoosCon.onBossThrowItemCountdownEvent -= OnBossThrowBuff;
        }

        if (null == m_MasterGC)
            return;
        m_MasterGC.onZheZhao -= UpdateZheZhao;

        if (mCharGameController != null)
        {
            mCharGameController.onITemEffect -= UpItemEffect;
        }
    }

    void UpdateZheZhao(bool isOn)
    {
        updateTweener(m_Zhezhao, isOn);
    }

    /// <summary>
    /// Turning on shows the object and replays every tweener under it, by broadcasting Reset and
    /// then Play(true). Turning off just hides it. A null object is ignored.
    /// </summary>
    void updateTweener(GameObject tween, bool isOn)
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
}
