/*
 * Drives the stage-info panel. InitData hides the caller's UI, wires the close, start and buff
 * buttons, subscribes to StageMgr's buff price event and fills the panel through UpdateData.
 * UpdateData caches the stage id, the best score and three world-rank entries, looks up the stage
 * config and boss info, then draws the boss details, the rank, an animated star and progress
 * sequence, and the five buff slots. Starting checks power and the buff total against the master's
 * currency, sometimes through a message box; OnAskBegineStage then plays the heart display, and
 * its finish event sends the start request. Scores are integers shown divided by 1000, so 12500
 * displays as 12.5.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
 *关卡信息 UI逻辑类
*/
public class StageInfo : MonoBehaviour
{

	/// <summary>
	/// Inspector references. InitData destroys the panel if any of these is null: the buttons, the
	/// info roots, mBuffPrice, mStageNum and mUIBtnStart.
	/// </summary>
	public GameObject mBtnClose = null;
	public GameObject mBtnStart = null;
	/// <summary>
	/// Disabled by OnAskBegineStage so start cannot be pressed again while the heart animation
	/// plays.
	/// </summary>
	public UIButton mUIBtnStart = null;
	public GameObject mBtnBuff = null;
	public GameObject mBoosInfo = null;
	public GameObject mStarInfo = null;
	public GameObject mWorldInfo = null;
	public GameObject mBuffList = null;
	public UILabel mBuffPrice = null;
	public UILabel mStageNum = null;
	public PowerDisplay mHeartDisplay = null;
	public GameObject m_Step17 = null;
	public GameObject m_Step18 = null;

	/// <summary>
	/// Panel handed in by InitData. It is hidden while this one is open and reactivated by
	/// OnBtnCloseClick.
	/// </summary>
	private GameObject mOtherUI = null;

	private ushort nStageID = 0;

	/// <summary>
	/// Best score for the stage. The star and progress code treats 0 as no record.
	/// </summary>
	private uint nBsetRecord = 0;
	/// <summary>
	/// World-rank entries. A score of 0 shows the placeholder text in place of both name and time.
	/// </summary>
	private string strWorldName1 = null;
	private uint nWorldRecord1 = 0;
	private string strWorldName2 = null;
	private uint nWorldRecord2 = 0;
	private string strWorldName3 = null;
	private uint nWorldRecord3 = 0;

	private StageCfg mCurStageCfgData = null;
	private StageBoosInfo mCurStageBoosInfo = null;
	/// <summary>
	/// Per-star values taken from the stage config, indices 0 to 4. Index 0 is also shown as the
	/// time limit.
	/// </summary>
	private List<int> mScoreList = new List<int>();
	/// <summary>
	/// Total price of the selected buffs, as last reported by StageMgr. A value above 0 makes start
	/// ask for confirmation first.
	/// </summary>
	private int nAllBuffPrice = 0;

	/// <summary>
	/// Both are cached by InitData. OnDestroy null-checks mTStageMgr because InitData may never
	/// have run.
	/// </summary>
	private Master mTMaster = null;
	private StageMgr mTStageMgr = null;
	
	/// <summary>
	/// 买个BUFF,修改最终价格
	/// </summary>
	public void BuffPriceChangeEvent(int nPrice)
	{
		// Stores the total that OnBtnStartClick later checks against the master's currency, and
		// shows it in the price label.
		nAllBuffPrice = nPrice;
		
		if (mBuffPrice!=null)
		{
			mBuffPrice.text = nAllBuffPrice.ToString();	
		}
	}

	#region 关卡信息初始化
	/// <summary>
	/// Entry point after the panel is created; otherui must be non-null. mHeartDisplay is not in
	/// the null check, yet it is subscribed further down.
	/// </summary>
	public void InitData(GameObject otherui,
							ushort nStageid,
		                     uint nBestScore,
		                     string strWorld1,uint nScore1,
		                     string strWorld2,uint nScore2,
		                     string strWorld3,uint nScore3)
	{
		mTMaster = CharacterManager.Instance().GetMaster();
		mTStageMgr = StageMgr.Instance();
		mOtherUI = otherui;

		// On failure the panel destroys itself before mOtherUI is hidden, so the previous UI stays
		// visible.
		if (mBtnClose == null ||
			mBtnStart == null ||
            mBtnBuff == null || 
            mBoosInfo == null ||
            mStarInfo == null ||
            mWorldInfo == null ||
            mBuffList == null||
  			mBuffPrice ==null||
			mOtherUI==null||
			mStageNum==null||
			mUIBtnStart == null)
		{
			Debug.LogError(string.Format("StageInfo InitData failed, obj was null"));
			
			DestroyImmediate(gameObject, true);
            Utility.ClearMemory();
			return;
		}
		
		//将之前的UI禁用
		mOtherUI.SetActive(false);
		
		UIEventListener.Get(mBtnClose).onClick += OnBtnCloseClick;
		UIEventListener.Get(mBtnStart).onClick += OnBtnStartClick;
		UIEventListener.Get(mBtnBuff).onClick += OnBtnBuffClick;
		
        //修改所有Buff价格回调
        mTStageMgr.BuffPriceChangeEvent -= BuffPriceChangeEvent;
        // Paired with the preceding removal so the handler is registered at most once, even if
        // InitData runs again.
        mTStageMgr.BuffPriceChangeEvent += BuffPriceChangeEvent;		
		// Runs after the subscription, so any price change this call raises already reaches
		// BuffPriceChangeEvent.
		mTStageMgr.AddOrDeleteOneStageBuff(POINT_BUFF.POINT_BUFF_NULL,true);
		
		UpdateData(nStageid,nBestScore,strWorld1,nScore1,strWorld2,nScore2,strWorld3,nScore3);

		//监听
		this.mHeartDisplay.OnShowHeartFinish += this.OnShowHeartFinish;

		//引导17
		if (GuideManager.Instance().m_CurrentStep == "12_3_PVEStage1") {
			// Advances the guide only when it is at the "12_3_PVEStage1" step.
			GuideManager.Instance().m_CurrentStep = "12_4_PVEStage1Click";
		}
	}
	

	/// <summary>
	/// Can be called again to refresh an open panel with new stage data.
	/// </summary>
	public void UpdateData(ushort nStageid,
	                       uint nBestScore,
	                       string strWorld1,uint nScore1,
	                       string strWorld2,uint nScore2,
	                       string strWorld3,uint nScore3)
    {
		nStageID = nStageid;
        nBsetRecord = nBestScore;
        strWorldName1 = strWorld1;
        nWorldRecord1 = nScore1;
        strWorldName2 =strWorld2;
        nWorldRecord2 = nScore2;
        strWorldName3 = strWorld3;
        nWorldRecord3 = nScore3;

		mCurStageCfgData = StageMgr.Instance().GetStageCfgDataByStageID(nStageID);
		mCurStageBoosInfo = StageMgr.Instance().GetBoosInfoByStageID(nStageID);
		
		// Set before the config check, so the stage number shows even when the lookups fail.
		mStageNum.text = nStageID.ToString();
		
		if (mCurStageCfgData==null || mCurStageBoosInfo==null)
		{
			Debug.LogError(string.Format("StageInfo UpdateData fail,mCurStageCfgData or mCurStageBoosInfo null"));
			return;
		}
		
		// Every Show method after this reads mCurStageCfgData or mScoreList, so they must run only
		// after both lookups succeed.
		mScoreList = mCurStageCfgData.mScoreList;
		
		ShowBoosInfo();
		ShowWorldRank();
		ShowStarsInfo();
		ShowBuff();
    }

    #endregion
	
	#region 按钮事件

	//手动关闭
	private void OnBtnCloseClick(GameObject obj)
    {
		// Clearing the requested stage id mirrors what the start button does.
		StageMgr.Instance().mCurAskStageID = 0;
		
		//将之前的UI启用
		if (mOtherUI!=null)
		{
			mOtherUI.SetActive(true);
		}
		
		// OnDestroy also removes both event handlers, so the destroyed panel is not called back by
		// StageMgr or the heart display.
		DestroyImmediate(gameObject, true);
		
		StageMgr.Instance().BuffPriceChangeEvent -= BuffPriceChangeEvent;
        Utility.ClearMemory();
    }

    //手动开始
    private void OnBtnStartClick(GameObject obj)
	{
		StageMgr.Instance().mCurAskStageID = 0;
		
		// With no power, the energy-purchase prompt opens in place of a start.
		if (mTMaster.nPower>0)
		{
			// Example: price 30 with 50 currency opens the confirm box, whose OK starts; with 20
			// currency the box's OK opens the pay UI. The uint cast follows the >0 check, so it
			// cannot wrap.
			if (nAllBuffPrice>0)
			{
				uint nMoney = CharacterManager.Instance().GetMaster().GetMasterRmb();
				if ((uint)nAllBuffPrice<=nMoney)
				{
					GameObject msgBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
				    if (msgBox != null)
				    {
						MessageBoxUI messageboxUI = msgBox.GetComponent<MessageBoxUI>();
						if (messageboxUI != null)
						{
							string strTemp = StringManager.Instance().Get(178);
							messageboxUI.SetMessageBox(string.Format(strTemp,nAllBuffPrice));
							messageboxUI.OnOkPressed += OnAskBegineStage;	
						}
					}	
				}
				else
				{
					GameObject msgBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
				    if (msgBox != null)
				    {
						MessageBoxUI messageboxUI = msgBox.GetComponent<MessageBoxUI>();
						if (messageboxUI != null)
						{
							string strTemp = StringManager.Instance().Get(28);
							messageboxUI.SetMessageBox(string.Format(strTemp, nAllBuffPrice));
							messageboxUI.OnOkPressed += OnNotEnoughRmb;	
						}
					}
				}
			}
			else
			{
				 // No buffs selected, so the start needs no confirmation.
				 OnAskBegineStage();
			}
		}
		else
		{
			openMessageBox();
		}
	}

	public void OnAskBegineStage()
	{
		// The start request is sent only when the heart display raises OnShowHeartFinish, not
		// here.
		mHeartDisplay.ShowTili(mTMaster.nPower);

		// Locks the buff slots and the start button so the selection cannot change while the
		// animation plays.
		DisableAllBuffList();
		mUIBtnStart.isEnabled = false;
	}

	public void OnShowHeartFinish()
	{
		// Subscribed in InitData. It sends the account id and stage id to StageMgr to begin the
		// game.
		StageMgr.Instance().CS_START_CHECKPOINT_GAME(CharacterManager.Instance().GetMaster().GetAccountID(),nStageID);
	}

	private void openMessageBox()
	{ 
		GameObject msgBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
	    if (msgBox != null)
	    {
			MessageBoxUI messageboxUI = msgBox.GetComponent<MessageBoxUI>();
			if (messageboxUI != null)
			{
				// The energy price from the item templates is formatted into the prompt text.
				string messugetemp = string.Format(StringManager.Instance().Get(72), ItemTemplateMgr.Instance().cfg_EnergyPrice);
				messageboxUI.SetMessageBox(messugetemp);
				messageboxUI.OnOkPressed += OnMessageOk;	
			}
		}
	}
	
	private void OnMessageOk()
	{
		 int nPrice = ItemTemplateMgr.Instance().cfg_EnergyPrice;
		 // Not enough gold opens the gold-exchange prompt; otherwise it sends message 20112 with
		 // the account id.
		 if (nPrice > mTMaster.GetMasterGold())
		{
			openMessageBoxGoldNotEnough();
		}
		else
		{
			SocketMessage.SendBegin("login", 20112u);
            SocketMessage.SendUint(mTMaster.GetAccountID());
            SocketMessage.SendEnd();
		}
		
	}
	
    /// <summary>
    /// Reached when the gold is below the energy price; OK opens the exchange UI.
    /// </summary>
    private void openMessageBoxGoldNotEnough()
	{
	    // 点击金币确定, 显示购买界面
	    GameObject msgBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
	    if (msgBox != null)
	    {
			MessageBoxUI messageboxUI = msgBox.GetComponent<MessageBoxUI>();
			if (messageboxUI != null)
			{
				string messugetemp = StringManager.Instance().Get(115);
				messageboxUI.SetMessageBox(messugetemp);
				messageboxUI.OnOkPressed += OnMessageOkGold;
			}
		}
	}
	
	private void OnMessageOkGold()
	{
        PayMgr.Instance().OpenGoldExchangeUI();
	}
	
	public void OnNotEnoughRmb()
	{
		PayMgr.Instance().OpenPayUI();
	}
#endregion

#region 显示关卡信息
    private void OnBtnBuffClick(GameObject obj)
    {
		StageMgr.Instance().OpenStageBuffListUI(this.gameObject);
    }

	//显示Boss信息
	private void ShowBoosInfo()
	{
		if (mBoosInfo == null)
		{
			Debug.LogError(string.Format("ShowBoosInfo fail,mBoosInfo was null"));
			return;
		}
		
		UISprite boosIcon = null;
        UILabel bossLifeText = null;
        UILabel timeLimitText = null;
        UILabel levelText = null;
		
		// The four children are looked up by name. Nothing is written unless all four are found.
		Transform tfObj = mBoosInfo.transform.FindChild("BossIcon");
		if (tfObj != null)
		{
			boosIcon = tfObj.GetComponent<UISprite>();
		}
		
		tfObj = mBoosInfo.transform.FindChild("BossLifeText");
		if (tfObj != null)
		{
			bossLifeText = tfObj.GetComponent<UILabel>();
		}
		
		tfObj = mBoosInfo.transform.FindChild("TimeLimitText");
		if (tfObj != null)
		{
			timeLimitText = tfObj.GetComponent<UILabel>();
		}
		
		tfObj = mBoosInfo.transform.FindChild("LevelText");
		if (tfObj != null)
		{
			levelText = tfObj.GetComponent<UILabel>();
		}
		
		if (boosIcon == null || bossLifeText == null || timeLimitText == null || levelText == null)
		{
			Debug.LogError(string.Format("ShowBoosInfo fail,obj is null"));
			return;
		}
		
		string srrRec = StringManager.Instance().Get(176);
	    levelText.text = string.Format(srrRec,mCurStageCfgData.nAdviceLevel);
		
		string strTemp = StringManager.Instance().Get(185);
		// Example: a first score of 90000 shows as 90.
		timeLimitText.text = string.Format(strTemp, mCurStageCfgData.mScoreList[0] * 1.0f / 1000);
		
	    bossLifeText.text = mCurStageBoosInfo.nBoosLife.ToString();

        string BossImgPath = mCurStageBoosInfo.strBoosImgID;
        string tPath = "UI/Textures/Icon128/";

        // The atlas is built from the texture at the icon path, and the sprite name equals the
        // image id. On null the icon is left unchanged.
        UIAtlas IABossAta = Utility.CreateUIAtlasFromTextures(tPath + BossImgPath);
	    if (IABossAta != null)
	    {
		    boosIcon.atlas = IABossAta;
			boosIcon.spriteName = BossImgPath;
			boosIcon.MakePixelPerfect();
	    }
	}
	
	//星级进度条显示
	private void ShowStarsInfo()
	{
		if (mStarInfo == null)
		{
			Debug.LogError(string.Format("ShowStarsInfo fail,mStarInfo was null"));
			return;
		}
		
		// Stopping by name halts an animation started by an earlier UpdateData, so two runs never
		// drive the same bars.
		StopCoroutine("DelayShowStars");

		// Resets stars and bars to their empty state before the delayed animation fills them.
		ShowAllStarsEnableFalse();
		ShowAllStarsProgressEnableFalse();
		
		//延时执行
		StartCoroutine("DelayShowStars");
	}
	
	private IEnumerator DelayShowStars()
	{
		List<GameObject> TStarList = new List<GameObject>();
		List<GameObject> TProgressList = new List<GameObject>();
		
		string strStar = "Star";
		for (int i = 1; i <= 5; i++)
		{
			Transform TFObj = mStarInfo.transform.FindChild(strStar + i);
			if (TFObj != null)
			{
				TStarList.Add(TFObj.gameObject);
			}
		}
		
		string strProgress = "ProgressBarStar";
		for (int i = 1; i <= 6; i++)
		{
			Transform TFObj = mStarInfo.transform.FindChild(strProgress + i);
			if (TFObj != null)
			{
				TProgressList.Add(TFObj.gameObject);
			}
		}
		
		// Needs exactly five stars and six bars; otherwise nothing is animated.
		if (TStarList.Count!=5 || TProgressList.Count!=6)
		{
			Debug.LogError(string.Format("DelayShowStars fail,obj was null"));
			yield break;
		}

        string strTime = StringManager.Instance().Get(175);
		string strDesc = StringManager.Instance().Get(177);
		
		// Without a record the reset state from ShowStarsInfo is left as it is.
		if (nBsetRecord>0)
		{
			//第一步 0星进度显示
			float fPercent = 0.0f;
			byte bStars = 0;			// 0-5
			
			// StageMgr fills bStars (0 to 5) and the fill fraction of the last reached bar.
			StageMgr.Instance().GetTheStageStarsAndPercent(nStageID,nBsetRecord,ref bStars,ref fPercent);
			if (bStars > 0)
			{
				// Bar 0 gets a fixed 0.1 fill as the starting stub.
				TProgressList[0].SetActive(true);
				UISlider USprogress = TProgressList[0].GetComponent<UISlider>();
				

				if (USprogress != null)
				{
					USprogress.value = 0.1f;
				}
				
				yield return new WaitForSeconds(0.5f);
				
				// Bars 1 to bStars fill in turn, each waiting for the previous one. Example:
				// bStars 3 and fPercent 0.4 fill bars 1 and 2 fully and hide their labels, then
				// fill bar 3 to 0.4 and keep its label.
				for (int i = 0; i <bStars; i++)
				{
					if (i==bStars-1)
					{
						yield return StartCoroutine(DelayShowStarsProgress(TProgressList[i + 1], i + 1, nBsetRecord, fPercent, true));
					}
					else
					{
				    	yield return StartCoroutine(DelayShowStarsProgress(TProgressList[i + 1], i + 1, nBsetRecord, 1.0f, false));
					}
				}
			}
			
			//第二步 星星开始显示
			for (int i = 0; i <bStars; i++)
			{
				// Full stars then light one by one, 0.15 s apart.
				GameObject TObj = TStarList[i].transform.FindChild("FullStar").gameObject;
				if (TObj != null)
				{
					TObj.SetActive(true);
				}
				
				yield return new WaitForSeconds(0.15f);
			}
		}
	}
	
	
	/// <summary>
	/// Animates one bar: its start score, the score range it covers and its duration depend on the
	/// star number (0.5 s for stars 1 and 2, 0.8 s for 3, 1 s for 4 and 5).
	/// </summary>
	private IEnumerator DelayShowStarsProgress(GameObject progressObj,int bStar,uint nBestscore,float fPercent,bool bEnd)
	{
		int nTMaxScore = 0;
		int nOnceScore = 0;
		float fBScore = nBestscore*1.0f/1000;
		float FTime = 0.0f;
		
		if (bStar == 1)
		{
			nTMaxScore = mScoreList[0];
			// The label counts down from list[n-1] toward list[n]. Star 5 counts toward 0, since
			// its range is the whole of list[4].
			nOnceScore = mScoreList[0] - mScoreList[1];
			FTime = 0.5f;
		}
		
		if (bStar == 2)
		{
			nTMaxScore = mScoreList[1];
			nOnceScore = mScoreList[1] - mScoreList[2];
			FTime = 0.5f;
		}
		
		if (bStar == 3)
		{
			nTMaxScore = mScoreList[2];
			nOnceScore = mScoreList[2] - mScoreList[3];
			FTime = 0.8f;
		}
		
		if (bStar == 4)
		{
			nTMaxScore = mScoreList[3];
			nOnceScore = mScoreList[3] - mScoreList[4];
			FTime = 1.0f;
		}
		
		if (bStar == 5)
		{
			nTMaxScore = mScoreList[4];
			nOnceScore = mScoreList[4];
			FTime = 1.0f;
		}
		
		float fTagPer = fPercent;
		bool bEndShow = bEnd;
		
		if (progressObj == null)
		{
			yield break;
		}
		
		progressObj.SetActive(true);
			
		UISlider USprogress = progressObj.GetComponent<UISlider>();
		
		GameObject bestScore = progressObj.transform.FindChild("BestRecord").gameObject;
		UILabel ULScore = progressObj.transform.FindChild("BestRecord/TimeText").GetComponent<UILabel>();
	
		if (USprogress == null || bestScore == null || ULScore == null)
		{
			yield break;
		}
		
		string strScore = StringManager.Instance().Get(175);
		ULScore.text = string.Format(strScore, nTMaxScore * 1.0f/1000);
		
		bestScore.SetActive(true);
		
		//开始动画
		float fStartTime = Time.time;
		// The fill rises linearly to fTagPer over FTime. Example: list[0]=60000 and list[1]=50000
		// at fill 0.5 show 55; the label never drops below the best score.
		while (Time.time-fStartTime <= FTime)
		{
			yield return new WaitForSeconds(Time.deltaTime);
			
			float fValue = (Time.time - fStartTime) * (fTagPer/FTime);
			
			USprogress.value = fValue;
			
			float fScoe = (nTMaxScore * 1.0f - nOnceScore * fValue * 1.0f)/1000;
			
			if (fScoe < fBScore)
			{
				fScoe = fBScore;
			}
			
			ULScore.text = string.Format(strScore, fScoe);
		}
		// Snaps to the exact target, since the last frame step rarely lands on it.
		USprogress.value = fTagPer;
		// Only the last animated bar keeps its best-record label visible.
		bestScore.SetActive(bEndShow);
	}
	
	//隐藏星级
	private void ShowAllStarsEnableFalse()
	{
		// Each star is reset to empty, and its label shows that star's value from mScoreList
		// divided by 1000.
		string strTime = StringManager.Instance().Get(179);
		string strStar = "Star";
		for (int i = 1; i <= 5; i++)
		{
			Transform TFObj = mStarInfo.transform.FindChild(strStar + i);
			if (TFObj != null)
			{
				GameObject EmptySprite = TFObj.transform.FindChild("EmptyStar").gameObject;
				GameObject FullSprite = TFObj.transform.FindChild("FullStar").gameObject;
				UILabel ULScore = TFObj.transform.FindChild("Time").GetComponent<UILabel>();
				if (EmptySprite != null && FullSprite != null && ULScore != null)
				{
					EmptySprite.SetActive(true);
					FullSprite.SetActive(false);
					ULScore.text = string.Format(strTime, mScoreList[i - 1] * 1.0f / 1000);
				}
			}
		}
	}
	
	//隐藏进度条
	private void ShowAllStarsProgressEnableFalse()
	{
		string strProgress = "ProgressBarStar";
		//记录
		string strRecord = string.Empty;
		// Every bar's label shows the best record, or placeholder text 177 when there is none.
		if (nBsetRecord>0)
		{
			strRecord = string.Format(StringManager.Instance().Get(175), nBsetRecord * 1.0f / 1000);
		}
		else
		{
			strRecord = StringManager.Instance().Get(177);
		}
		
		for (int i = 1; i <= 6; i++)
		{
			Transform TFObj = mStarInfo.transform.FindChild(strProgress + i);
			if (TFObj != null)
			{
				UISlider USprogress = TFObj.GetComponent<UISlider>();
				
				if (USprogress != null)
				{
					USprogress.value = 0.0f;
				}
				
				UILabel ULScore = TFObj.FindChild("BestRecord/TimeText").GetComponent<UILabel>();
				if (ULScore!=null)
				{
					ULScore.text = strRecord;
				}
			}
		}
	}
	
	//世界排行
	private void ShowWorldRank()
	{
		if (mWorldInfo == null)
		{
			Debug.LogError(string.Format("ShowWorldRank fail,mWorldInfo was null"));
			return;
		}
		
		UILabel Name1Scrore = null;
        UILabel Time1Scrore = null;
        UILabel Name2Scrore = null;
        UILabel Time2Scrore = null;
        UILabel Name3Scrore = null;
        UILabel Time3Scrore = null;
		
		Transform tfObj = mWorldInfo.transform.FindChild("Player1Nme");
		if (tfObj != null)
		{
			Name1Scrore = tfObj.GetComponent<UILabel>();
		}
		
		tfObj = mWorldInfo.transform.FindChild("Player1Time");
		if (tfObj != null)
		{
			Time1Scrore = tfObj.GetComponent<UILabel>();
		}
		
		tfObj = mWorldInfo.transform.FindChild("Player2Nme");
		if (tfObj != null)
		{
			Name2Scrore = tfObj.GetComponent<UILabel>();
		}
		
		tfObj = mWorldInfo.transform.FindChild("Player2Time");
		if (tfObj != null)
		{
			Time2Scrore = tfObj.GetComponent<UILabel>();
		}
		
		tfObj = mWorldInfo.transform.FindChild("Player3Nme");
		if (tfObj != null)
		{
			Name3Scrore = tfObj.GetComponent<UILabel>();
		}
		
		tfObj = mWorldInfo.transform.FindChild("Player3Time");
		if (tfObj != null)
		{
			Time3Scrore = tfObj.GetComponent<UILabel>();
		}
		
		if (Name1Scrore==null || Time1Scrore==null || 
			Name2Scrore==null || Time2Scrore==null ||
			Name3Scrore==null || Time3Scrore==null)
		{
			Debug.LogError(string.Format("ShowWorldRank fail,mWorldInfo was null"));
			return;
		}
		
		//记录
		string strRecord = StringManager.Instance().Get(175);
		string strDesc = StringManager.Instance().Get(177);
		
		// Each of the three entries is handled alike: a 0 score shows text 177 in both name and
		// time.
		if (nWorldRecord1>0)
		{
			Name1Scrore.text = strWorldName1;
			Time1Scrore.text = string.Format(strRecord, nWorldRecord1 * 1.0f / 1000);
		}
		else
		{
			Name1Scrore.text = strDesc;
			Time1Scrore.text = strDesc;
		}
		
		if (nWorldRecord2>0)
		{
			Name2Scrore.text = strWorldName2;
			Time2Scrore.text = string.Format(strRecord, nWorldRecord2 * 1.0f / 1000);
		}
		else
		{
			Name2Scrore.text = strDesc;
			Time2Scrore.text = strDesc;
		}
		
		
		if (nWorldRecord3>0)
		{
			Name3Scrore.text = strWorldName3;
			Time3Scrore.text = string.Format(strRecord, nWorldRecord3 * 1.0f / 1000);
		}
		else
		{
			Name3Scrore.text = strDesc;
			Time3Scrore.text = strDesc;
		}
	}
	
	//更新BUFF状态
	private void ShowBuff()
	{
		if (mBuffList == null)
		{
			Debug.LogError(string.Format("ShowBuff fail,mBuffList was null"));
			return;
		}
		
		List<StageBuffCfg> TSBufflist = mTStageMgr.GetStageBuffList();
		
		List<GameObject> TBufflist = new List<GameObject>();
		string strBuff = "Buff";
		for (int i = 1; i <= 5; i++)
		{
			Transform TFObj = mBuffList.transform.FindChild(strBuff + i);
			if (TFObj != null)
			{
				TBufflist.Add(TFObj.gameObject);
			}
		}
		
		// Needs exactly five slot objects and exactly five configs from StageMgr; slot i then
		// receives config i.
		if (TBufflist.Count!=5 || TBufflist.Count!=TSBufflist.Count)
		{
			Debug.LogError(string.Format("ShowBuff fail,bufList was fail"));
			return;
		}

		for (int i = 0; i < 5; i++)
		{
			StageInfoBuffItem stageBuff = TBufflist[i].GetComponent<StageInfoBuffItem>();
			if (stageBuff != null)
			{
				stageBuff.InitData(TSBufflist[i]);
			}
		}
	}

#endregion

	private void OnDestroy()
	{
		// Removes both handlers, so objects that outlive this panel stop calling into it.
		if(mTStageMgr != null)
		{
			mTStageMgr.BuffPriceChangeEvent -= BuffPriceChangeEvent;
		}

		//heatDisplay
		if(mHeartDisplay != null)
		{
			mHeartDisplay.OnShowHeartFinish -= OnShowHeartFinish;
		}
	}

	#region 选择Buff
    private void DisableAllBuffList()
	{
		string strBuff = "Buff";
		for (int i = 1; i <= 5; i++)
		{
			Transform TFObj = mBuffList.transform.FindChild(strBuff + i);
			if (TFObj != null)
			{
				GameObject gobj = TFObj.FindChild("Sprite").gameObject;
				if (gobj != null)
				{
					BoxCollider box = gobj.GetComponent<BoxCollider>();
					if (box!=null)
					{
						// Disabling each slot's Sprite collider stops it from receiving clicks
						// after start is confirmed.
						box.enabled = false;
					}
				}
			}
		}
	}
	#endregion
}
