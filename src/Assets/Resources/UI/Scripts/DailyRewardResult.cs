/*
 * Shows the outcome after the daily card animation. OnInitUI, called by the panel that created it,
 * fills the icon, the description and the gold and rmb labels from today's entries in
 * RandomRewardMgr, then hooks up the Get button. Pressing Get may advance the guide step, sends a
 * message carrying the master's account ID, and destroys both the calling panel and this one.
 */
using UnityEngine;

public class DailyRewardResult : MonoBehaviour 
{
    /// <summary>
    /// The panel that opened this one; it is destroyed together with this one on Get.
    /// </summary>
    private GameObject mOtherUI;

    public GameObject mBtnGet;
    public UISprite mReward;
    public UILabel mRewardText;
    public UILabel mGoldText;
    public UILabel mRmbText;
    public GameObject mMIAward;

    public void OnInitUI(GameObject otherui)
    {
        mOtherUI = otherui;
        // A null caller or inspector reference destroys this panel alone; the caller stays open.
        if (null == mOtherUI || null == mBtnGet || null == mReward || null == mRewardText || null == mGoldText || null == mRmbText || null == mMIAward)
        {
            Debug.LogError(string.Format("Init DailyRewardResult fail,obj is null"));
            DestroyImmediate(this.gameObject, true);
            Utility.ClearMemory();
            
            return ;
        }
        mMIAward.SetActive(false);
        // Today's day selects both the random reward and the fixed gold and rmb config.
        int nCurr = RandomRewardMgr.Instance().nDay;

        DailyRewardRandom reward = RandomRewardMgr.Instance().GetDailyRewardRandom(nCurr);
        if (reward != null)
        {
            string strName = RandomRewardMgr.Instance().GetItemImg((CardRewardType)reward.nRewardType, reward.nRewardCount);
            string strRes = "UI/Textures/Icon128/";
            UIAtlas TUIAtlas = Utility.CreateUIAtlasFromTextures(strRes + strName);
            if (TUIAtlas != null)
            {
                mReward.atlas = TUIAtlas;
                mReward.spriteName = strName;
            }

            string strText = RandomRewardMgr.Instance().GetItemDesc((CardRewardType)reward.nRewardType, reward.nRewardCount, reward.nTime);
            mRewardText.text = strText;
            // mMIAward is shown only for reward types 100, 101 and 102.
            if(reward.nRewardType == 102 || reward.nRewardType == 101 || reward.nRewardType == 100)
            {
                mMIAward.SetActive(true);
            }else
            {
                mMIAward.SetActive(false);
            }
        }

        DailyRewardCfg rewardCfg = RandomRewardMgr.Instance().GetDailyRewardCfg(nCurr);
        if (rewardCfg != null)
        {
            mGoldText.text = rewardCfg.nGold.ToString();
            mRmbText.text = rewardCfg.nRmb.ToString();
        }

        UIEventListener.Get(mBtnGet).onClick += OnBtnGetClick;
    }

    private void OnBtnGetClick(GameObject obj)
    {
        // Only guide step 19_1_DailyGift is moved on, to 21_1_GuideEndTip; other steps are left
        // alone.
        if (GuideManager.Instance().m_CurrentStep == "19_1_DailyGift")
        {
            GuideManager.Instance().m_CurrentStep = "21_1_GuideEndTip";
        }

        // The message is framed by SendBegin and SendEnd, with the account ID as its only uint.
        SocketMessage.SendBegin("login", 20096u);
        SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
        SocketMessage.SendEnd();

        // The calling panel is destroyed first, then this one.
        DestroyImmediate(mOtherUI, true);
        DestroyImmediate(this.gameObject, true);
        Utility.ClearMemory();
    }
}
