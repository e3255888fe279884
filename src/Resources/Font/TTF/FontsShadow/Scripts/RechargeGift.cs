/*
 * Shows progress toward a recharge target and lets the player claim its gift. The opener calls
 * InitData with the current, target and award amounts; after checking its widgets it hooks both
 * buttons, listens for the Master's OnRmbRechargeChange and calls UpdateData, which stores the
 * amounts, works out what is still needed and starts DelayUpdateData to fill the slider and labels
 * and set the claimable flag. OnRmbRechargeChange repeats that work at once for a new total. A
 * target of 0 shows mRewardAllGetDesc with dashes, and UpdateAwardGetResult plays mAni for 1.5
 * seconds with both buttons disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RechargeGift : MonoBehaviour 
{
    public GameObject mBtnClose = null;
    public UIButton mUIBtnClose = null;

    public GameObject mBtnGet = null;
    public UIButton mUIBtnGet = null;

    public UISprite mBackGround = null;
    public UISlider mProgress = null;
    public UILabel mProgressText = null;

    public UILabel mRechargeText1 = null;
    public UILabel mRechargeText2 = null;
    public UILabel mRechargeText3 = null;
    
    public UILabel mRewardAllGetDesc = null;
    public GameObject mAni = null;

    /// <summary>
    /// True only when the target is nonzero and the current total has reached it; OnGetClick and
    /// SetGetBackGround read it.
    /// </summary>
    bool bCanGetRechargeGift = false;

    uint nCurRmbCount = 0;
    uint nTagRmbCount = 0;
    uint nNeedRmbCount = 0;
    uint nAwardRmbCount = 0;

    Master mTMaster = null;

	// Use this for initialization
	public void InitData(uint nCurRmb,uint nTagRmb,uint nAwardRmb) 
    {
        bCanGetRechargeGift = false;
        mTMaster = CharacterManager.Instance().GetMaster();

		if(null == mBtnClose
			|| null == mBtnGet
			|| null == mProgress
			|| null == mProgressText
			|| null == mUIBtnGet
			|| null == mUIBtnClose
            || null == mRechargeText1
			|| null == mRechargeText2
			|| null == mRewardAllGetDesc
            || null == mAni
            || null == mRechargeText3)
        {
			Debug.LogError(string.Format("-----RechargeGift InitData fail,obj is null"));
            // On failure no handler or subscription is added, yet mTMaster is kept, so OnDisable's
            // removal does nothing.
            return;
		}

        UIEventListener.Get(mBtnClose).onClick += OnCloseClick;
        UIEventListener.Get(mBtnGet).onClick += OnGetClick;

		mRewardAllGetDesc.gameObject.SetActive (false);
		mTMaster.OnRmbRechargeChange += OnRmbRechargeChange;

        mAni.gameObject.SetActive(false);

        // The first fill is not delayed.
        UpdateData(nCurRmb, nTagRmb, nAwardRmb, false);
	}

    /// <summary>
    /// Updates the data.
    /// </summary>
    /// <param name="nCurRmb">N current rmb.</param>
    /// <param name="nTagRmb">N tag rmb.</param>
	public void UpdateData(uint nCurRmb,uint nTagRmb,uint nAwardRmb,bool bDelayShow)
    {
        Debug.Log(string.Format("-----Rmb[{0}] TagRmb[{1}] Award[{2}]", nCurRmb, nTagRmb,nAwardRmb));

        nCurRmbCount = nCurRmb;
        nTagRmbCount = nTagRmb;

        // Clamped because uint subtraction would wrap: current 30 and target 100 leave 70, current
        // 120 and target 100 leave 0 rather than a huge number.
        if (nCurRmbCount >= nTagRmbCount)
        {
            nNeedRmbCount = 0;
        }
        else
        {
            nNeedRmbCount = nTagRmbCount - nCurRmbCount;
        }

        nAwardRmbCount = nAwardRmb;


        // Each call starts another coroutine; with the delay set the widgets change 1.5 seconds
        // later, and without it the coroutine runs to its end inside this call since it never
        // yields.
        StartCoroutine(DelayUpdateData(bDelayShow));
    }

    IEnumerator DelayUpdateData(bool bDelay)
    {
        if(bDelay)
            yield return new WaitForSeconds(1.5f);

        if (null == mRewardAllGetDesc
       || null == mProgressText
       || null == mRechargeText1
       || null == mRechargeText2
       || null == mProgress)
        {
            Debug.LogError(string.Format("----Obj is null"));            
            yield break;
        }

        // A target of 0 is handled before the division below, which would otherwise divide by
        // zero; the slider is filled and only the current total is shown.
        if (nTagRmbCount == 0)
        {
            bCanGetRechargeGift = false;
            SetGetBackGround();
            mRewardAllGetDesc.gameObject.SetActive(true);
            mProgress.value = 1.0f;
            mProgressText.text = nCurRmbCount.ToString();
            mRechargeText1.text = "---";
            mRechargeText2.text = "---";
            mRechargeText3.text = "---";
            yield break;
        }

        //设置控件值
        float fValue = (nCurRmbCount * 1.0f) / (nTagRmbCount * 1.0f);
        // Progress is current over target: 30 of 100 gives 0.3, and a total past the target gives
        // a value above 1.
        mProgress.value = fValue;        
        mProgressText.text = string.Format("{0}/{1}",nCurRmbCount,nTagRmbCount);
        mRechargeText1.text = nNeedRmbCount.ToString();
        mRechargeText2.text = nAwardRmbCount.ToString();        
        mRechargeText3.text = nAwardRmbCount.ToString();

        if (nCurRmbCount >= nTagRmbCount)
        {
            bCanGetRechargeGift = true;
        }
        else
        {
            bCanGetRechargeGift = false;
        }

        SetGetBackGround();
    }

   void SetGetBackGround()
   {
        if (null != mBackGround)
        {
            if (bCanGetRechargeGift)
            {
                mBackGround.spriteName = "lqujiangli";                
            }
            else
            {
                mBackGround.spriteName = "lijichong";
            }
        }
    }

    //更新领取结果
    public void UpdateAwardGetResult()
    {
        Debug.Log(string.Format("-----UpdateAwardGetResult"));
        mUIBtnGet.isEnabled = false;
        mUIBtnClose.isEnabled = false;
        // Stopping by name first restarts the animation when results arrive back to back; the
        // string form stops only coroutines started by name, as here.
        StopCoroutine("DelayShowGetAward");
        StartCoroutine("DelayShowGetAward");
    }
    /// <summary>
    /// 设置界面无效x有效
    /// </summary>
    /// <returns>The show get award.</returns>
    IEnumerator DelayShowGetAward()
    {
        // The buttons come back only after the 1.5 second wait ends.
        mAni.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        mAni.gameObject.SetActive(false);
        mUIBtnGet.isEnabled = true;
        mUIBtnClose.isEnabled = true;
    }

    void OnCloseClick(GameObject obj)
    {
        GameObject.DestroyImmediate(this.gameObject,true);
        Utility.ClearMemory();
    }
        
    void OnGetClick(GameObject obj)
    {
        if (bCanGetRechargeGift)
        {
            SocketMessage.SendBegin("login", (uint)PROTOCOL.CS_RECEIVE_FEEDBACK_DATA);
            SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
            SocketMessage.SendEnd();
            //在实际收到领取返回消息后才做界面刷新,禁用返回按钮
            SceneManager.Instance().ShowWaitingUI(true);
        }
        else
        {
            // Below the target the button opens the pay UI instead.
            PayMgr.Instance().OpenPayUI();
        }
    }  
   
    /// <summary>
    /// Does at once what DelayUpdateData does, from the stored target and award; with a target of 0
    /// it only updates the text and flag and leaves the background sprite as it was.
    /// </summary>
    public void OnRmbRechargeChange(uint nRmb)
    {
        nCurRmbCount = nRmb;
        if(nTagRmbCount == 0)
        {            
            if(null != mProgressText)
            {
                mProgressText.text = nCurRmbCount.ToString();
            }
            bCanGetRechargeGift = false;
            return;
        }

        if (nCurRmbCount >= nTagRmbCount)
        {
            bCanGetRechargeGift = true;
        }
        else
        {
            bCanGetRechargeGift = false;
        }

        SetGetBackGround();        
        
        if (nCurRmbCount >=nTagRmbCount)
        {
            nNeedRmbCount = 0;
        }
        else
        {
            nNeedRmbCount = nTagRmbCount - nCurRmbCount;
        }
        if (null == mProgress 
            || null == mProgressText
            || null == mRechargeText1
            || null == mRechargeText2)
        {
            return;            
        }
               
        float fValue = (nCurRmbCount * 1.0f) / (nTagRmbCount * 1.0f);
        mProgress.value = fValue;
        mProgressText.text = string.Format("{0}/{1}", nCurRmbCount,nTagRmbCount);        
        mRechargeText1.text = nNeedRmbCount.ToString();
        mRechargeText2.text = nAwardRmbCount.ToString();
        mRechargeText3.text = nAwardRmbCount.ToString();
    }

    /// <summary>
    /// Removes the handler added in InitData each time the panel is disabled, including just before
    /// destruction.
    /// </summary>
    void OnDisable()
    {
        if (null != mTMaster)
        {
            mTMaster.OnRmbRechargeChange -= OnRmbRechargeChange;
        }
    }
}
