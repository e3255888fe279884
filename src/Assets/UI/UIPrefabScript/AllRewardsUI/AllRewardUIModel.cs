/*
 * Builds the all-rewards panel. Awake finds widgets under the daily-award object and hooks the
 * close and daily-award clicks. Start then fills those widgets from the master's level and the
 * daily reward data for the current day. Both click handlers destroy this panel and clear memory,
 * and the daily one first creates the DailyGift prefab.
 */
using UnityEngine;

public class AllRewardUIModel : MonoBehaviour 
{
	public GameObject mBtnClose;
	
	public GameObject mFriendOnlineAward;
	public GameObject mLevelAward;
	public GameObject mFirstAward;
	public GameObject mDailyAward;
	
	/// <summary>
	/// Set in Awake from named children of mDailyAward; each stays null if its child is missing.
	/// </summary>
	private GameObject mBtnDailyAward;
	private UILabel mDGold;	
	private UILabel mDRmb;
	private UILabel mDailyDesc;
	private GameObject mDaliyTag;
	
	
	void OnBtnClose(GameObject obj)
	{
		DestroyImmediate (gameObject,true);
		Utility.ClearMemory();
	}
	
	void OnBtnDailyAward(GameObject obj)
	{
		GameObject mainUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/DailyGift/DailyGift");
		DestroyImmediate (gameObject,true);
		Utility.ClearMemory();
	}
	
	// Use this for initialization
	void Awake ()
	{
		// The lookups run in Awake so that Start, which runs later, can write to the cached
		// labels.
		Transform child = mDailyAward.transform.FindChild("Button");
		if (child != null)
		{
			mBtnDailyAward = child.gameObject;
		}
		child = mDailyAward.transform.FindChild("Goldtext");
		if (child != null)
		{
			mDGold = child.GetComponent<UILabel>();
		}
		child = mDailyAward.transform.FindChild("RMBtext");
		if (child != null)
		{
			mDRmb = child.GetComponent<UILabel>();
		}
		child = mDailyAward.transform.FindChild("Label");
		if (child != null)
		{
			mDailyDesc = child.GetComponent<UILabel>();
		}
		child = mDailyAward.transform.FindChild("SpriteTag");
		if (child != null)
		{
			mDaliyTag = child.gameObject;
		}
		
		UIEventListener.Get(mBtnClose).onClick +=  OnBtnClose;  
		UIEventListener.Get(mBtnDailyAward).onClick +=  OnBtnDailyAward; 
	}
	
	// Use this for initialization
	void Start () 
	{
		
		Master master = CharacterManager.Instance().GetMaster();
		if(master != null)
		{
			// The daily-award button is shown only from master level 3 up, so level 2 hides it;
			// with no master, the button keeps its prefab state.
			if(master.GetLevel()>= 3)
			{
				mBtnDailyAward.SetActive(true);
			}
			else
			{
				mBtnDailyAward.SetActive(false);
			}
		}
		
		int nDay = RandomRewardMgr.Instance().nDay;
		DailyRewardCfg cfg = RandomRewardMgr.Instance().GetDailyRewardCfg(nDay);
		if(cfg != null)
		{
			mDGold.text  = cfg.nGold.ToString();
			mDRmb.text =  cfg.nRmb.ToString();
		}
		
		DailyRewardRandom nRandom = RandomRewardMgr.Instance().GetDailyRewardRandom(nDay);
		if(nRandom == null)
		{
			// The tag is shown only when no random daily reward exists for nDay.
			mDaliyTag.SetActive(true);
		}
		else
		{
			mDaliyTag.SetActive(false);
		}
		// String 240 is a format string whose {0} receives the day number.
		string des = StringManager.Instance().Get(240);
		mDailyDesc.text = string.Format(des, nDay);
	}

}
