/*
 * Fills one day's cell of the seven-day gift grid. InitData takes a day from 1 to 7 and sets the
 * day sprite and the gold and rmb amounts from that day's config. When the day has a random
 * reward, it also sets the reward's icon and description. It then chooses between received,
 * claimable and plain looks by comparing the day with RandomRewardMgr.nDay and checking
 * mCanGetDialyReward.
 */
using UnityEngine;

public class DailyRewardItem : MonoBehaviour
{
    public UISprite mDay;
    public UILabel mGoldNum;
    public UILabel mRmbNum;
    public GameObject mChange;
    public UILabel mChangeText;
    public GameObject mMask;
    public GameObject mReceive;
    public UISprite mReward;
    public UILabel mRewardNum;
    public UISprite mBack;

    public void InitData(int nday)
    {
        int nCurrentDay = RandomRewardMgr.Instance().nDay;
        // If any reference is missing, the error is logged and the cell is left unfilled.
        if (null == mDay || null == mGoldNum || null == mRmbNum || null == mChange ||
            null == mChangeText || null == mMask || null == mReceive ||
            null == mReward || null == mRewardNum || null == mBack)
        {
            Debug.LogError(string.Format("Obj is null"));
            return;
        }

        mDay.spriteName = GetDayImgName(nday);

        DailyRewardCfg rewardCfg = RandomRewardMgr.Instance().GetDailyRewardCfg(nday);
        if (rewardCfg != null)
        {
            mGoldNum.text = rewardCfg.nGold.ToString();//金钱
            mRmbNum.text = rewardCfg.nRmb.ToString();//钻石
        }

        DailyRewardRandom reward = RandomRewardMgr.Instance().GetDailyRewardRandom(nday);
        // Plain back sprite by default; the branches below switch to the highlighted one.
        mBack.spriteName = "DLJL-xiaokuang";
        if (reward != null)
        {
            mChange.SetActive(false);
            mChangeText.gameObject.SetActive(false);

            string strName = RandomRewardMgr.Instance().GetItemImg((CardRewardType)reward.nRewardType, reward.nRewardCount);
            string strRes = "UI/Textures/Icon128/";
            UIAtlas TUIAtlas = Utility.CreateUIAtlasFromTextures(strRes + strName);
            if (TUIAtlas != null)
            {
                mReward.atlas = TUIAtlas;
                mReward.spriteName = strName;
                mReward.gameObject.SetActive(true);
            }

            string strText = RandomRewardMgr.Instance().GetItemDesc((CardRewardType)reward.nRewardType, reward.nRewardCount, reward.nTime);
            mRewardNum.text = strText;
            mRewardNum.gameObject.SetActive(true);

            // Past days are masked, marked as received and have their day sprite hidden.
            if (nday < nCurrentDay)
            {
                mMask.SetActive(true);
                mReceive.SetActive(true);
                mDay.gameObject.SetActive(false);
            }
            else
            {
                // For today and later days, a pending claim hides the reward behind the mChange
                // placeholder, while an already-claimed state shows it as received. Both cases
                // clear the mask and use the highlighted back.
                if (RandomRewardMgr.Instance().mCanGetDialyReward)
                {
                    mReceive.SetActive(false);
                    mReward.gameObject.SetActive(false);
                    mRewardNum.gameObject.SetActive(false);
                    mChange.SetActive(true);
                    mChangeText.gameObject.SetActive(true);
                }
                else
                {
                    mReceive.SetActive(true);
                    mDay.gameObject.SetActive(false);
                }

                mMask.SetActive(false);
                mBack.spriteName = "DLJL-xiaokuang1";
            }
        }
        else
        {
            // Without a reward, only the current day gets the highlighted back; every such cell
            // shows the mChange placeholder with neither mask nor received mark.
            if (nday == nCurrentDay)
            {
                mBack.spriteName = "DLJL-xiaokuang1";
            }
            mReward.gameObject.SetActive(false);
            mRewardNum.gameObject.SetActive(false);
            mChange.SetActive(true);
            mChangeText.gameObject.SetActive(true);
            mMask.SetActive(false);
            mReceive.SetActive(false);
        }
    }

    /// <summary>
    /// Maps days 1 to 7 to their sprite names; any other value keeps the first day's name.
    /// </summary>
    private string GetDayImgName(int nDay)
    {
        string strName = "diyitian";
        switch (nDay)
        {
            case 1:
                strName = "diyitian";
                break;
            case 2:
                strName = "diertian";
                break;
            case 3:
                strName = "disantian";
                break;
            case 4:
                strName = "disitian";
                break;
            case 5:
                strName = "diwutian";
                break;
            case 6:
                strName = "diliutian";
                break;
            case 7:
                strName = "diqitian";
                break;
            default:
                break;
        }
        return strName;
    }
}
