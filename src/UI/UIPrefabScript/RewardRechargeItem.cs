/*
 * Recharge-progress item. It caches the master's recharged amount, target, remaining amount and
 * award, and draws them into the slider and labels. Start draws at once, then subscribes to three
 * master events. An update recomputes everything and redraws after 1.5 s. A change only replaces
 * the current amount. Get-OK plays the award animation. A click sends claim 20200 or opens the pay
 * UI, depending on bCanGetRechargeGift.
 */
using UnityEngine;
using System.Collections;

public class RewardRechargeItem : MonoBehaviour 
{
	public GameObject mBtnGet;
	public UIButton mBtnGetUI;
	public UISprite mBtnBack;
	public UILabel mExtraRmb;
	public UILabel mAwardRmb;
	public UISlider mProgress;
	public UILabel mProgressText;
	public GameObject mAni;
	public UILabel mAniText;
	
	
	Master mMaster;
	/// <summary>
	/// Set true only when the target is nonzero and the current amount has reached it; it picks
	/// both the button sprite and the click action.
	/// </summary>
	bool bCanGetRechargeGift;
	uint nCurRmbCount;
	uint nTagRmbCount;
	uint nNeedRmbCount;
	uint nAwardRmbCount;
	void OnRmbRechargeUpdate(uint nChongzhiRmb)
	{
		
		if(mMaster == null)
			return;
		
		nCurRmbCount = nChongzhiRmb;
		nTagRmbCount = mMaster.RechargeRmbTag;
		// The remaining amount is guarded because uint subtraction would wrap. Current 80 with
		// target 50 gives 0, and current 30 with target 50 gives 20.
		if(nCurRmbCount >= nTagRmbCount)
		{
			nNeedRmbCount = 0;
		}
		else
		{
			nNeedRmbCount = (uint)(nTagRmbCount - nCurRmbCount);
		}
		nAwardRmbCount = mMaster.nRewardRmb;
		StartCoroutine(DelayUpdateData(true));
	}
	IEnumerator DelayUpdateData(bool bDelay)
	{
		if(bDelay)
		{
			yield return new WaitForSeconds(1.5f);
		}
		if(mExtraRmb == null || mAwardRmb == null || mProgress == null || mProgressText == null || mProgress == null)
		{
			Debug.LogError(string.Format("----Obj is null"));
			yield break;
		}

		// A zero target shows the raw amount, a full bar and dashes, and disallows claiming; it
		// also keeps the division below from dividing by zero.
		if(nTagRmbCount == 0)
		{
			bCanGetRechargeGift = false;
			SetGetBackGround();
			mProgress.value = 1.0f;
			mProgressText.text = nCurRmbCount.ToString();
			mExtraRmb.text = "---";
			mAwardRmb.text = "---";
			yield break;
		}
		


		// For example, 30 of 50 gives a slider value of 0.6.
		float fValue = (float)nCurRmbCount * 1.0f/ ((float)nTagRmbCount * 1.0f);
		mProgress.value = fValue;
		mProgressText.text = string.Format("{0}/{1}", nCurRmbCount, nTagRmbCount);
		mExtraRmb.text = nNeedRmbCount.ToString();
		mAwardRmb.text = nAwardRmbCount.ToString();
		mAniText.text = nAwardRmbCount.ToString();
		if(nCurRmbCount >= nTagRmbCount)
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
		if(mBtnBack != null)
		{
			if(bCanGetRechargeGift)
			{
				mBtnBack.spriteName = "lingqu";
			}
			else
			{
				mBtnBack.spriteName = "qianwangchong";
			}
		}
	}
	
	void OnBtnGet(GameObject obj)
	{
		if(bCanGetRechargeGift)
		{
			SocketMessage.SendBegin("login", 20200);
			SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
			SocketMessage.SendEnd();
			SceneManager.Instance().ShowWaitingUI(true);
		}
		else
		{
			PayMgr.Instance().OpenPayUI();
		}
	}
	
	void OnRmbRechargeGetOK(byte bresult)
	{
		Debug.Log(string.Format("-----OnRmbRechargeGetOK"));
		mBtnGetUI.isEnabled = false;
		// Restarting by name lets StopCoroutine cancel a running animation, so repeated results
		// don't overlap their 1.5 s timers.
		StopCoroutine("DelayShowGetAward");
		StartCoroutine("DelayShowGetAward");
	}
	
	
	IEnumerator DelayShowGetAward()
	{
		mAni.gameObject.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		mAni.gameObject.SetActive(false);
		mBtnGetUI.isEnabled = true;
	}

	/// <summary>
	/// Unlike OnRmbRechargeUpdate, this reuses the cached target and award and redraws without
	/// delay.
	/// </summary>
	public void OnRmbRechargeChange(uint nRmb)
	{
		nCurRmbCount = nRmb;
		// With a zero target it returns before the sprite and slider updates, so only the amount
		// text changes.
		if(nTagRmbCount == 0)
		{
			if(mProgressText != null)
			{
				mProgressText.text = nCurRmbCount.ToString();
			}
			bCanGetRechargeGift = false;
			return;
		}
		
		if(nCurRmbCount >= nTagRmbCount)
		{
			bCanGetRechargeGift = true;

		}
		else
		{
			bCanGetRechargeGift = false;
		}
		SetGetBackGround();
		if(nCurRmbCount >= nTagRmbCount)
		{
			nNeedRmbCount = 0;
		}
		else
		{
			nNeedRmbCount = (uint)(nTagRmbCount - nCurRmbCount);
		}

		if (mProgress == null || mProgressText == null || mExtraRmb == null || mAwardRmb == null)
			return;

		float fValue = (float)nCurRmbCount * 1.0f/ ((float)nTagRmbCount * 1.0f);
		mProgress.value = fValue;
		mProgressText.text = string.Format("{0}/{1}", nCurRmbCount, nTagRmbCount);
		mExtraRmb.text = nNeedRmbCount.ToString();
		mAwardRmb.text = nAwardRmbCount.ToString();
		mAniText.text = nAwardRmbCount.ToString();

	}
	
	// Use this for initialization
	void Awake()
	{
		// Cached here because Start, the event handlers and OnDestroy all read it.
		mMaster = CharacterManager.Instance().GetMaster();
		mAni.SetActive(false);
	}
	
	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(mBtnGet).onClick  +=  OnBtnGet; 

		nCurRmbCount = mMaster.GetRMBRecharge();
		nTagRmbCount = mMaster.RechargeRmbTag;
		if(nCurRmbCount >= nTagRmbCount)
		{
			nNeedRmbCount = 0;
		}
		else
		{
			nNeedRmbCount = (uint)(nTagRmbCount - nCurRmbCount);
		}
		
		nAwardRmbCount = mMaster.nRewardRmb;
		// False draws the initial state at once; the update event passes true to wait 1.5 s.
		StartCoroutine(DelayUpdateData(false));

		mMaster.OnRmbRechargeUpdate += OnRmbRechargeUpdate;
		mMaster.OnRmbRechargeGetOK += OnRmbRechargeGetOK;
		mMaster.OnRmbRechargeChange += OnRmbRechargeChange;
		
		
		
	}
	
	void OnDestroy()
	{
		if(mMaster != null)
		{
			mMaster.OnRmbRechargeUpdate -= OnRmbRechargeUpdate;
			mMaster.OnRmbRechargeGetOK -= OnRmbRechargeGetOK;
			mMaster.OnRmbRechargeChange -= OnRmbRechargeChange;
		}
	}
}
