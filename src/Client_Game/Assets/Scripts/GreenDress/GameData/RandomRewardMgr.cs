/*
 * Loads the card-reward tables from XML and uses them to build random reward lists for the card
 * screen and the daily login gift, scaled by the local player's level. Start launches the
 * InitRandomReward coroutine, which reads three config files in sequence and fills the
 * per-category CardRewardData lists, the category weights and the per-day gift table, then sets
 * the ready flag. The random builders (RandomRewardCanotGive and both GetDailyRandomReward
 * overloads) index into those lists, so they need loading to have finished first. The class also
 * holds per-match state received from elsewhere: rewards per account split into the local player
 * and everyone else, rank records per account, the daily-gift rows and the activation-code gift
 * list. One shared instance is reached through Instance().
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System;

// 计算奖励
public class RandomRewardMgr : MonoBehaviour
{
    /// <summary>
    /// Becomes true only on the last step of InitRandomReward, after every table is parsed; until
    /// then every mRandom list is empty and picking from one throws an index error.
    /// </summary>
    private bool m_bIsPrepared = false;

    //是否可以领取每日奖励
    public bool mCanGetDialyReward;

    //随机金币区间
    private List<CardRewardData> mRandomGold = new List<CardRewardData>();

    //随机真气区间
    private List<CardRewardData> mRandomExp = new List<CardRewardData>();

    //随机人名币区间
    private List<CardRewardData> mRandomRmb = new List<CardRewardData>();

    //随机灵气区间
    private List<CardRewardData> mRandomTone = new List<CardRewardData>();

    //随机金币加倍区间（单位是百分率）
    private List<CardRewardData> mRandomDGold = new List<CardRewardData>();

    //随机经验加倍区间（单位是百分率）
    private List<CardRewardData> mRandomDExp = new List<CardRewardData>();

    //随机男性物品区间
    private List<CardRewardData> mRandomBoyItem = new List<CardRewardData>();

    //随机女性物品区间
    private List<CardRewardData> mRandomGirlItem = new List<CardRewardData>();

    //大类奖励权重
    private CardBigData mBigCardTypeRatio = new CardBigData();

    /// <summary>
    /// Field separator for one config row; a row such as "100|20|5" splits into three numeric
    /// fields.
    /// </summary>
    protected char[] mSeparator = {'|'};


    //每日领奖配置表
    private Dictionary<int, DailyRewardCfg> mDailyRewardCfg = new Dictionary<int, DailyRewardCfg>();

    //玩家卡牌奖励（房主玩家）
    private Dictionary<uint, List<PlayerCardReward>> mMasterReward = new Dictionary<uint, List<PlayerCardReward>>();

    //玩家卡牌奖励（其他玩家）
    private Dictionary<uint, List<PlayerCardReward>> mOtherReward = new Dictionary<uint, List<PlayerCardReward>>();

    //玩家排名信息
    private Dictionary<uint, PlayerRankInfo> mPlayerRankInfo = new Dictionary<uint, PlayerRankInfo>();

    //每日领奖信息
    private Dictionary<int, DailyRewardRandom> mDailyRewardRandom = new Dictionary<int, DailyRewardRandom>();

    //激活码礼包信息
    private List<ActivationReward> mActivationRewardList = new List<ActivationReward>();

    /// <summary>
    /// Cached singleton; it is filled on the first Instance() call, not by the constructor.
    /// </summary>
    protected static RandomRewardMgr s_Instance = null;

    public RandomRewardMgr()
    {

    }
    /// <summary>
    /// Lazily registers this component with KernelManager on first use, so later calls return the
    /// same object and Start runs only for that registered instance.
    /// </summary>
    public static RandomRewardMgr Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = (RandomRewardMgr)(KernelManager.Instance().AddKernel<RandomRewardMgr>());
        }
        return s_Instance;
    }

    /// <summary>
    /// Callers should test this before asking for random rewards, because loading spans several
    /// frames.
    /// </summary>
    public bool GetIsInitialized()
    {
        return m_bIsPrepared;
    }

    /// 奖励是第几天  当nDay = 0 为无数据，
    /// 大于0为第几天
    public int nDay { get; set; }

    /// <summary>
    /// Instantiates the activation-gift prefab and hands it the reward list; if the prefab or its
    /// ActiveCodeGift component is missing, nothing is shown and no error is raised.
    /// </summary>
    private void OpenActivationRewardUI(List<ActivationReward> data)
    {
        GameObject objRoot = Utility.CreateGameObjectFromPrefab("UI/Prefabs/ActiveAndUpdateLog/ActiveCodeGift");

        if (objRoot != null)
        {

            //设置展示信息
            ActiveCodeGift tSript = objRoot.GetComponent<ActiveCodeGift>();

            if (tSript != null)
            {
                tSript.InitData(data);
            }
        }
    }

    /// <summary>
    /// The list reference is stored as given, so later changes the caller makes to it show up here
    /// too.
    /// </summary>
    public void InitActivationReward(List<ActivationReward> data, byte bResult)
    {
        mActivationRewardList = data;

        // A zero result only stores the data; any positive result also opens the gift window at
        // once.
        if (bResult > 0)
        {
            OpenActivationRewardUI(mActivationRewardList);
        }
    }


    /// <summary>
    /// A day of 0 means today's gift is already taken or not available: claiming is disabled and
    /// nDay falls back to the number of rows received. Any other value enables claiming and records
    /// that day.
    /// </summary>
    public void InitDailyReward(byte bDay, List<DailyRewardRandom> data)
    {
        if (bDay == 0)
        {
            mCanGetDialyReward = false;

            // Example: bDay 0 with six rows leaves nDay at 6.
            nDay = data.Count;
        }
        else
        {
            mCanGetDialyReward = true;

            nDay = bDay;

        }

        // Clearing first makes each call replace the previous set rather than add to it, which
        // also keeps the Add below from hitting duplicate keys.
        mDailyRewardRandom.Clear();

        for (int i = 0; i < data.Count; i++)
        {
            // Keys are 1-based so they line up with day numbers: data[0] is day 1, data[5] is day
            // 6.
            mDailyRewardRandom.Add(i +1, data[i]);
        }

    }

    /// <summary>
    /// Called once the gift has been claimed; it only clears the flag and keeps the stored rows for
    /// display.
    /// </summary>
    public void UpdateDailyReward()
    {
        mCanGetDialyReward = false;
    }

    /// <summary>
    /// Looks up by 1-based day as stored by InitDailyReward; returns null for day 0 or any day
    /// outside the received rows.
    /// </summary>
    public DailyRewardRandom GetDailyRewardRandom(int nDay)
    {
        if (mDailyRewardRandom.ContainsKey(nDay))
        {
            return mDailyRewardRandom[nDay];
        }


        return null;
    }

    /// <summary>
    /// Reads the table filled from cfg_dailygift.xml, keyed by its cfg_day column; returns null
    /// before loading finishes or for a day with no row.
    /// </summary>
    public DailyRewardCfg GetDailyRewardCfg(int nDay)
    {

        if (mDailyRewardCfg.ContainsKey(nDay))
        {
            return mDailyRewardCfg[nDay];
        }

        return null;
    }

    /// <summary>
    /// Maps a reward category to a sprite name; only item categories depend on nItemID, which is
    /// passed to ItemTemplateMgr to look up that item's icon.
    /// </summary>
    public string GetItemImg(CardRewardType type , uint nItemID)
    {
        string strName = string.Empty;

        switch(type)
        {
            case CardRewardType.CARD_REWARD_GOLD:
            strName = "jbi";
            break;

            case CardRewardType.CARD_REWARD_EXP:
            strName = "jyantubiao";
            break;


            case CardRewardType.CARD_REWARD_RMB:
            strName = "zhuanshi";
            break;

            case CardRewardType.CARD_REWARD_MYSTICTONE:
            strName = "shenmishi";
            break;

            case CardRewardType.CARD_REWARD_CARDDOUBLEGOLD:
            strName = "jinbika";
            break;

            case CardRewardType.CARD_REWARD_CARDDOUBLEEXP:
            strName = "jinyanka";
            break;

            case CardRewardType.CARD_REWARD_ITEM_MALE:
            case CardRewardType.CARD_REWARD_ITEM_FEMALE:
            strName = ItemTemplateMgr.Instance().GetIconImageName(nItemID);
            break;

            case CardRewardType.CARD_REWARD_XM_HEADSET:
            strName = "Mi3";
            break;

            case CardRewardType.CARD_REWARD_XM_POWER:
            strName = "Mi2";
            break;

            case CardRewardType.CARD_REWARD_XM_PHONE:
            strName = "Mi1";
            break;

        }

        // Any category not listed in the switch yields an empty string.
        return strName;
    }

    public string GetItemDesc(CardRewardType type, uint nItemID, uint nTime)
    {
        string strDesc = string.Empty;

        switch (type)
        {
            case CardRewardType.CARD_REWARD_GOLD:
            case CardRewardType.CARD_REWARD_EXP:
            case CardRewardType.CARD_REWARD_RMB:
            case CardRewardType.CARD_REWARD_MYSTICTONE:
            // For currency categories the caller passes the amount in nItemID, and it fills the
            // first placeholder of localized string 145.
            strDesc = StringManager.Instance().Get(145);
            strDesc = string.Format(strDesc, nItemID);
            break;


            case CardRewardType.CARD_REWARD_CARDDOUBLEGOLD:
            case CardRewardType.CARD_REWARD_CARDDOUBLEEXP:
            strDesc = StringManager.Instance().Get(146);
            // Integer division truncates: an nTime of 1800 gives 30, and 90 gives 1.
            int nenNeedTime = (int)(nTime / 60);
            strDesc = string.Format(strDesc, nenNeedTime);
            break;

            case CardRewardType.CARD_REWARD_ITEM_MALE:
            case CardRewardType.CARD_REWARD_ITEM_FEMALE:
            strDesc = StringManager.Instance().Get(147);


            // Divides by 3600 with truncation, so 7200 gives 2 and anything under 3600 gives 0.
            int nHour = (int)(nTime / 3600);
            strDesc = string.Format(strDesc, nHour);
            break;


        }

        return strDesc;
    }

    /// <summary>
    /// Builds a contiguous run of category types, turns each into a reward marked as not given, and
    /// appends them to rewardList without clearing what it already holds. The chosen types always
    /// keep the order of the list below.
    /// </summary>
    public void RandomRewardCanotGive(ref List<PlayerCardReward> rewardList, int nNeedRandomCardNm,uint nNoRandomType)
    {
        List<CardRewardType> tRandomList = new List<CardRewardType>();

        tRandomList.Add(CardRewardType.CARD_REWARD_GOLD);
        tRandomList.Add(CardRewardType.CARD_REWARD_EXP);
        tRandomList.Add(CardRewardType.CARD_REWARD_RMB);
        tRandomList.Add(CardRewardType.CARD_REWARD_MYSTICTONE);
        tRandomList.Add(CardRewardType.CARD_REWARD_CARDDOUBLEGOLD);
        tRandomList.Add(CardRewardType.CARD_REWARD_CARDDOUBLEEXP);
        tRandomList.Add(CardRewardType.CARD_REWARD_ITEM_MALE);
        tRandomList.Add(CardRewardType.CARD_REWARD_ITEM_FEMALE);


        // If no entry matches nNoRandomType, nIndex stays 0 and the gold category is the one
        // removed.
        int nIndex = 0;
        for (int i = 0; i < tRandomList.Count; i++ )
        {
            if ((uint)tRandomList[i] == nNoRandomType)
            {
                nIndex = i;
                break;
            }
        }

        // After this removal seven categories remain.
        tRandomList.RemoveAt(nIndex);

        // Number of entries to trim so that nNeedRandomCardNm remain; asking for seven or more
        // gives zero or a negative count, so the loop is skipped and all seven are kept.
        int nRandomTypeCount = tRandomList.Count - nNeedRandomCardNm;

        for (int i = 0; i < nRandomTypeCount; i++)
        {
            // The integer overload of Range excludes its upper bound, so this yields 0, 1 or 2.
            int randomType = UnityEngine.Random.Range(0, 3);

            // Values 0 and 2 are even, so the front entry is dropped two times out of three and
            // the back entry one time out of three. Example: needing 3 from 7 takes four removals
            // and leaves three adjacent types.
            int nMod = randomType % 2;
            if (nMod == 0)
            {
                //移除第一个
                tRandomList.RemoveAt(0);
            }
            else
            {
                //移除最后一个
                int nMax = tRandomList.Count;
                tRandomList.RemoveAt(nMax - 1);
            }
        }

        // The master character's level scales the gold, exp, rmb and tone amounts below.
        int nLevel = CharacterManager.Instance().GetMaster().GetLevel();

        for (int i = 0; i < tRandomList.Count; i++ )
        {
            PlayerCardReward reward = new PlayerCardReward();

            // Marks these rewards as shown but not granted, unlike the local player's entries made
            // by UpdatePlayerReward.
            reward.mCanGive = false;


            switch(tRandomList[i])
            {
                case CardRewardType.CARD_REWARD_GOLD:
                int randomIndex = UnityEngine.Random.Range(0, mRandomGold.Count);
                CardRewardData goldRewardData = mRandomGold[randomIndex];

                    reward.nRewardType = (uint)0;
                    // Equals nValue2 times (level + 1); nValue1 of the row is not used here.
                    // Example: nValue2 50 at level 9 gives 500.
                    reward.nRewardCount = (uint)((goldRewardData.nValue2 * nLevel) + (goldRewardData.nValue2));

                    reward.nTime = (uint)goldRewardData.nValue2;

                break;


                case CardRewardType.CARD_REWARD_EXP:
                int randomIndexExp = UnityEngine.Random.Range(0, mRandomExp.Count);

                CardRewardData expRewardData = mRandomExp[randomIndexExp];

                reward.nRewardType = (uint)1;
                reward.nRewardCount = (uint)((expRewardData.nValue2 * nLevel) + (expRewardData.nValue2));

                reward.nTime = (uint)expRewardData.nValue2;

                break;

                case CardRewardType.CARD_REWARD_RMB:
                int randomIndexRmb = UnityEngine.Random.Range(0, mRandomRmb.Count);
                CardRewardData rmbRewardData = mRandomRmb [randomIndexRmb];

                reward.nRewardType = (uint)2;
                // Base plus per-level growth. Example: nValue1 10, nValue2 2, level 9 gives 28.
                // nTime still receives nValue2, as in every category.
                reward.nRewardCount = (uint)((rmbRewardData.nValue1 + (rmbRewardData.nValue2 * nLevel)));

                reward.nTime = (uint)rmbRewardData.nValue2;


                break;

                case CardRewardType.CARD_REWARD_MYSTICTONE:
                int randomIndexMy = UnityEngine.Random.Range(0, mRandomTone.Count);
                CardRewardData mysticRewardData = mRandomTone[randomIndexMy];

                reward.nRewardType = (uint)3;
                reward.nRewardCount = (uint)((mysticRewardData.nValue1 + (mysticRewardData.nValue2 * nLevel)));

                reward.nTime = (uint)mysticRewardData.nValue2;
                break;



                case CardRewardType.CARD_REWARD_CARDDOUBLEGOLD:
                int randomIndexDGold = UnityEngine.Random.Range(0, mRandomDGold.Count);
                CardRewardData doubleGoldRewardData = mRandomDGold[randomIndexDGold];

                reward.nRewardType = (uint)4;
                // Multiplier cards copy both row values unchanged: nValue1 becomes the count and
                // nValue2 the time.
                reward.nRewardCount = (uint)(doubleGoldRewardData.nValue1);
                reward.nTime = (uint)doubleGoldRewardData.nValue2;

                break;

                case CardRewardType.CARD_REWARD_CARDDOUBLEEXP:
                int randomIndexDExp = UnityEngine.Random.Range(0, mRandomDExp.Count);
                CardRewardData doubleExpRewardData = mRandomDExp[randomIndexDExp];

                reward.nRewardType = (uint)5;
                reward.nRewardCount = (uint)(doubleExpRewardData.nValue1);
                reward.nTime = (uint)doubleExpRewardData.nValue2;

                break;

                case CardRewardType.CARD_REWARD_ITEM_MALE:
                case CardRewardType.CARD_REWARD_ITEM_FEMALE:

                int randomIndexItem = 0;

                // Both item categories come here; a sex value of 1 picks from the male table as
                // type 6, and any other value picks from the female table as type 7.
                if (CharacterManager.Instance().GetMaster().GetSex() == 1)
                {
                    randomIndexItem = UnityEngine.Random.Range(0, mRandomBoyItem.Count);
                    CardRewardData boyItemRewardData = mRandomBoyItem[randomIndexItem];

                    reward.nRewardType = (uint)6;
                    reward.nRewardCount = (uint)(boyItemRewardData.nValue1);

                    reward.nTime = (uint)boyItemRewardData.nValue2;
                }
                else
                {
                    randomIndexItem = UnityEngine.Random.Range(0, mRandomGirlItem.Count);

                    CardRewardData girlItemRewardData = mRandomGirlItem[randomIndexItem];

                    reward.nRewardType = (uint)7;
                    reward.nRewardCount = (uint)(girlItemRewardData.nValue1);
                    reward.nTime = (uint)girlItemRewardData.nValue2;
                }


                break;
             }

            // Each reward is a new object, so the rows appended here never share state with each
            // other.
            rewardList.Add(reward);
        }
    }

    // 登陆游戏领取奖励  每天显示6个奖励
    public List<DailyRewardRandom> GetDailyRandomReward(int nDataLength)
    {
        // Any length other than 6 logs an error and returns this empty list, so callers always get
        // a non-null list.
        List<DailyRewardRandom> dailyRewardList = new List<DailyRewardRandom>();
        if(nDataLength != 6)
        {
            Debug.LogError(string.Format("Daily Reward num is err"));
            return dailyRewardList;
        }

        List<CardRewardType> tRandomList = new List<CardRewardType>();

        // Six categories, one per slot; the double-gold and female-item categories are left out,
        // and the item slot still picks the table by the player's sex further down.
        tRandomList.Add(CardRewardType.CARD_REWARD_GOLD);
        tRandomList.Add(CardRewardType.CARD_REWARD_EXP);
        tRandomList.Add(CardRewardType.CARD_REWARD_RMB);
        tRandomList.Add(CardRewardType.CARD_REWARD_MYSTICTONE);
        tRandomList.Add(CardRewardType.CARD_REWARD_CARDDOUBLEEXP);
        tRandomList.Add(CardRewardType.CARD_REWARD_ITEM_MALE);

        int nLevel = CharacterManager.Instance().GetMaster().GetLevel();

        List<CardRewardType> tTemp = new List<CardRewardType>();
        int nTotal = tRandomList.Count;
        // A new System.Random is seeded from the clock, so two calls within the same clock tick
        // can produce the same order.
        System.Random sys = new System.Random();

        // Moves a uniformly chosen remaining entry into tTemp each pass, giving an unbiased
        // shuffle. Example: with 6 entries, Next(6) picks one of indices 0 to 5, then Next(5), and
        // so on down to Next(1).
        while (nTotal > 0)
        {
            int nNum = sys.Next(nTotal);
            tTemp.Add(tRandomList[nNum]);
            tRandomList.RemoveAt(nNum);
            nTotal--;
        }

        // Amounts use the same formulas as RandomRewardCanotGive, except that they are built as
        // DailyRewardRandom and nothing is marked as given.
        for (int i = 0; i < tTemp.Count; i++)
        {
            DailyRewardRandom reward = new DailyRewardRandom();

            switch (tTemp[i])
            {
                case CardRewardType.CARD_REWARD_GOLD:
                    int randomIndex = UnityEngine.Random.Range(0, mRandomGold.Count);
                    CardRewardData goldRewardData = mRandomGold[randomIndex];

                    reward.nRewardType = (uint)0;
                    reward.nRewardCount = (uint)((goldRewardData.nValue2 * nLevel) + (goldRewardData.nValue2));

                    reward.nTime = (uint)goldRewardData.nValue2;

                    break;


                case CardRewardType.CARD_REWARD_EXP:
                    int randomIndexExp = UnityEngine.Random.Range(0, mRandomExp.Count);

                    CardRewardData expRewardData = mRandomExp[randomIndexExp];

                    reward.nRewardType = (uint)1;
                    reward.nRewardCount = (uint)((expRewardData.nValue2 * nLevel) + (expRewardData.nValue2));

                    reward.nTime = (uint)expRewardData.nValue2;

                    break;

                case CardRewardType.CARD_REWARD_RMB:
                    int randomIndexRmb = UnityEngine.Random.Range(0, mRandomRmb.Count);
                    CardRewardData rmbRewardData = mRandomRmb[randomIndexRmb];

                    reward.nRewardType = (uint)2;
                    reward.nRewardCount = (uint)((rmbRewardData.nValue1 + (rmbRewardData.nValue2 * nLevel)));

                    reward.nTime = (uint)rmbRewardData.nValue2;


                    break;

                case CardRewardType.CARD_REWARD_MYSTICTONE:
                    int randomIndexMy = UnityEngine.Random.Range(0, mRandomTone.Count);
                    CardRewardData mysticRewardData = mRandomTone[randomIndexMy];

                    reward.nRewardType = (uint)3;
                    reward.nRewardCount = (uint)((mysticRewardData.nValue1 + (mysticRewardData.nValue2 * nLevel)));

                    reward.nTime = (uint)mysticRewardData.nValue2;
                    break;



                case CardRewardType.CARD_REWARD_CARDDOUBLEGOLD:
                    int randomIndexDGold = UnityEngine.Random.Range(0, mRandomDGold.Count);
                    CardRewardData doubleGoldRewardData = mRandomDGold[randomIndexDGold];

                    reward.nRewardType = (uint)4;
                    reward.nRewardCount = (uint)(doubleGoldRewardData.nValue1);
                    reward.nTime = (uint)doubleGoldRewardData.nValue2;

                    break;

                case CardRewardType.CARD_REWARD_CARDDOUBLEEXP:
                    int randomIndexDExp = UnityEngine.Random.Range(0, mRandomDExp.Count);
                    CardRewardData doubleExpRewardData = mRandomDExp[randomIndexDExp];

                    reward.nRewardType = (uint)5;
                    reward.nRewardCount = (uint)(doubleExpRewardData.nValue1);
                    reward.nTime = (uint)doubleExpRewardData.nValue2;

                    break;

                case CardRewardType.CARD_REWARD_ITEM_MALE:
                case CardRewardType.CARD_REWARD_ITEM_FEMALE:

                    int randomIndexItem = 0;

                    if (CharacterManager.Instance().GetMaster().GetSex() == 1)
                    {
                        randomIndexItem = UnityEngine.Random.Range(0, mRandomBoyItem.Count);
                        CardRewardData boyItemRewardData = mRandomBoyItem[randomIndexItem];

                        reward.nRewardType = (uint)6;
                        reward.nRewardCount = (uint)(boyItemRewardData.nValue1);

                        reward.nTime = (uint)boyItemRewardData.nValue2;
                    }
                    else
                    {
                        randomIndexItem = UnityEngine.Random.Range(0, mRandomGirlItem.Count);

                        CardRewardData girlItemRewardData = mRandomGirlItem[randomIndexItem];

                        reward.nRewardType = (uint)7;
                        reward.nRewardCount = (uint)(girlItemRewardData.nValue1);
                        reward.nTime = (uint)girlItemRewardData.nValue2;
                    }


                    break;

            }

            dailyRewardList.Add(reward);
        }


        return dailyRewardList;
    }

    /// <summary>
    /// Same six-slot layout as the other overload, but without shuffling: gold always comes first
    /// and the second slot is a fixed prize selected by nAwardIndex.
    /// </summary>
    public List<DailyRewardRandom> GetDailyRandomReward(int nDataLength , int nAwardIndex)
    {
        List<DailyRewardRandom> dailyRewardList = new List<DailyRewardRandom>();
        if (nDataLength != 6)
        {
            Debug.LogError(string.Format("Daily Reward num is err"));
            return dailyRewardList;
        }

        List<CardRewardType> tRandomList = new List<CardRewardType>();

        tRandomList.Add(CardRewardType.CARD_REWARD_GOLD);

        // Index 1 and index 2 select two of the prizes; 0, 3 or any other value falls through to
        // the third.
        if (nAwardIndex == 1)
        {
            tRandomList.Add(CardRewardType.CARD_REWARD_XM_HEADSET);
        }
        else if (nAwardIndex == 2)
        {
            tRandomList.Add(CardRewardType.CARD_REWARD_XM_POWER);
        }
        else
        {

            tRandomList.Add(CardRewardType.CARD_REWARD_XM_PHONE);
        }

        tRandomList.Add(CardRewardType.CARD_REWARD_RMB);
        tRandomList.Add(CardRewardType.CARD_REWARD_MYSTICTONE);
        tRandomList.Add(CardRewardType.CARD_REWARD_CARDDOUBLEEXP);
        tRandomList.Add(CardRewardType.CARD_REWARD_ITEM_MALE);

        int nLevel = CharacterManager.Instance().GetMaster().GetLevel();

        // The order of the list is kept as it is, so the prize slot always stays at index 1 of the
        // result.
        for (int i = 0; i < tRandomList.Count; i++)
        {
            DailyRewardRandom reward = new DailyRewardRandom();

            switch (tRandomList[i])
            {
                case CardRewardType.CARD_REWARD_GOLD:
                    int randomIndex = UnityEngine.Random.Range(0, mRandomGold.Count);
                    CardRewardData goldRewardData = mRandomGold[randomIndex];

                    reward.nRewardType = (uint)0;
                    reward.nRewardCount = (uint)((goldRewardData.nValue2 * nLevel) + (goldRewardData.nValue2));

                    reward.nTime = (uint)goldRewardData.nValue2;

                    break;


                case CardRewardType.CARD_REWARD_EXP:
                    int randomIndexExp = UnityEngine.Random.Range(0, mRandomExp.Count);

                    CardRewardData expRewardData = mRandomExp[randomIndexExp];

                    reward.nRewardType = (uint)1;
                    reward.nRewardCount = (uint)((expRewardData.nValue2 * nLevel) + (expRewardData.nValue2));

                    reward.nTime = (uint)expRewardData.nValue2;

                    break;

                case CardRewardType.CARD_REWARD_RMB:
                    int randomIndexRmb = UnityEngine.Random.Range(0, mRandomRmb.Count);
                    CardRewardData rmbRewardData = mRandomRmb[randomIndexRmb];

                    reward.nRewardType = (uint)2;
                    reward.nRewardCount = (uint)((rmbRewardData.nValue1 + (rmbRewardData.nValue2 * nLevel)));

                    reward.nTime = (uint)rmbRewardData.nValue2;


                    break;

                case CardRewardType.CARD_REWARD_MYSTICTONE:
                    int randomIndexMy = UnityEngine.Random.Range(0, mRandomTone.Count);
                    CardRewardData mysticRewardData = mRandomTone[randomIndexMy];

                    reward.nRewardType = (uint)3;
                    reward.nRewardCount = (uint)((mysticRewardData.nValue1 + (mysticRewardData.nValue2 * nLevel)));

                    reward.nTime = (uint)mysticRewardData.nValue2;
                    break;



                case CardRewardType.CARD_REWARD_CARDDOUBLEGOLD:
                    int randomIndexDGold = UnityEngine.Random.Range(0, mRandomDGold.Count);
                    CardRewardData doubleGoldRewardData = mRandomDGold[randomIndexDGold];

                    reward.nRewardType = (uint)4;
                    reward.nRewardCount = (uint)(doubleGoldRewardData.nValue1);
                    reward.nTime = (uint)doubleGoldRewardData.nValue2;

                    break;

                case CardRewardType.CARD_REWARD_CARDDOUBLEEXP:
                    int randomIndexDExp = UnityEngine.Random.Range(0, mRandomDExp.Count);
                    CardRewardData doubleExpRewardData = mRandomDExp[randomIndexDExp];

                    reward.nRewardType = (uint)5;
                    reward.nRewardCount = (uint)(doubleExpRewardData.nValue1);
                    reward.nTime = (uint)doubleExpRewardData.nValue2;

                    break;

                case CardRewardType.CARD_REWARD_ITEM_MALE:
                case CardRewardType.CARD_REWARD_ITEM_FEMALE:

                    int randomIndexItem = 0;

                    if (CharacterManager.Instance().GetMaster().GetSex() == 1)
                    {
                        randomIndexItem = UnityEngine.Random.Range(0, mRandomBoyItem.Count);
                        CardRewardData boyItemRewardData = mRandomBoyItem[randomIndexItem];

                        reward.nRewardType = (uint)6;
                        reward.nRewardCount = (uint)(boyItemRewardData.nValue1);

                        reward.nTime = (uint)boyItemRewardData.nValue2;
                    }
                    else
                    {
                        randomIndexItem = UnityEngine.Random.Range(0, mRandomGirlItem.Count);

                        CardRewardData girlItemRewardData = mRandomGirlItem[randomIndexItem];

                        reward.nRewardType = (uint)7;
                        reward.nRewardCount = (uint)(girlItemRewardData.nValue1);
                        reward.nTime = (uint)girlItemRewardData.nValue2;
                    }


                    break;

                // Fixed prizes use type codes 100 to 102 with a count and time of 1 and read no
                // config table, so these slots work even when the lists are empty.
                case CardRewardType.CARD_REWARD_XM_HEADSET:
                    reward.nRewardType = (uint)100;
                    reward.nRewardCount = 1;
                    reward.nTime = 1;
                    break;
                case CardRewardType.CARD_REWARD_XM_POWER:
                    reward.nRewardType = (uint)101;
                    reward.nRewardCount = 1;
                    reward.nTime = 1;
                    break;
                case CardRewardType.CARD_REWARD_XM_PHONE:
                    reward.nRewardType = (uint)102;
                    reward.nRewardCount = 1;
                    reward.nTime = 1;
                    break;

            }

            dailyRewardList.Add(reward);
        }
        return dailyRewardList;
    }
    //清空所有玩家信息
    public void ResetPlayerGameInfo()
    {
        // Clears the per-match reward and rank state; the daily and activation data are left
        // untouched.
        mMasterReward.Clear();
        mOtherReward.Clear();
        mPlayerRankInfo.Clear();
    }
    
    //得到我方的玩家信息
    public Dictionary<uint, List<PlayerCardReward>> GetMasterReward()
    {

        // Returns the stored dictionary itself, not a copy, so anything the caller adds or removes
        // changes this manager's state.
        return mMasterReward;

    }

    //得到对方的玩家信息
    public Dictionary<uint, List<PlayerCardReward>> GetOtherReward()
    {

        return mOtherReward;

    }

    //得到排名信息
    public PlayerRankInfo GetPlayerRankInfo(uint nAccount)
    {
        // Default answer for unknown accounts: a rank of -1 and an empty name.
        PlayerRankInfo playerRankInfo = new PlayerRankInfo();
        playerRankInfo.nRank = -1;
        playerRankInfo.strName = string.Empty;

        if (mPlayerRankInfo.ContainsKey(nAccount))
        {
            playerRankInfo = mPlayerRankInfo[nAccount];

        }

        return playerRankInfo;

    }

    public void UpdatePlayerRankInfo(uint nAccount, int nRank)
    {

        // Account 0 is ignored and never stored.
        if (nAccount == 0)
        {
            return;
        }

        // Both branches build the same record; the name is looked up again on every call, so an
        // existing entry is fully replaced rather than merged.
        if (mPlayerRankInfo.ContainsKey(nAccount))
        {
            PlayerRankInfo temp = new PlayerRankInfo();
            temp.nRank = nRank;

            Player player = CharacterManager.Instance().GetCharacter(nAccount) as Player;
            if (player != null)
            {
                temp.strName = player.GetName();
            }
            else
            {
                // An account with no Player character is still stored with its rank and an empty
                // name, after logging an error.
                Debug.LogError(string.Format("-----Acc[{0}] is not exist", nAccount));
                temp.strName = string.Empty;
            }

            mPlayerRankInfo[nAccount] = temp;


        }
        else
        {
            PlayerRankInfo temp = new PlayerRankInfo();
            temp.nRank = nRank;

            Player player = CharacterManager.Instance().GetCharacter(nAccount) as Player;
            if (player != null)
            {
                temp.strName = player.GetName();
            }
            else
            {
                Debug.LogError(string.Format("-----Acc[{0}] is not exist", nAccount));
                temp.strName = string.Empty;
            }

            // Add is safe here only because the key was checked as absent above.
            mPlayerRankInfo.Add(nAccount, temp);
        }
    }

    // 更新玩家信息
    public void UpdatePlayerReward(uint nAccount, uint nRewardType, uint nReward, uint nTime)
    {
        // Each call appends one more entry; a repeated call with the same values produces a
        // duplicate entry, not an update.
        PlayerCardReward playerReward = new PlayerCardReward();
        playerReward.nAccount = nAccount;
        playerReward.nRewardType = nRewardType;
        playerReward.nRewardCount = nReward;
        playerReward.nTime = nTime;

        //如果是主人

        if (nAccount == CharacterManager.Instance().GetMaster().GetAccountID())
        {

            // Only rewards for the local master account are flagged as given; entries for other
            // accounts keep whatever default mCanGive has.
            playerReward.mCanGive = true;


            //已经存在玩家
            if (mMasterReward.ContainsKey(nAccount))
            {
                mMasterReward[nAccount].Add(playerReward);


            }
            else
            {
                List<PlayerCardReward> temp = new List<PlayerCardReward>();
                mMasterReward.Add(nAccount, temp);
                mMasterReward[nAccount].Add(playerReward);

            }

        }
        else
        {
            // A list is created the first time an account appears, so each key maps to a list in
            // arrival order.
            if (mOtherReward.ContainsKey(nAccount))
            {
                mOtherReward[nAccount].Add(playerReward);


            }
            else
            {
                List<PlayerCardReward> temp = new List<PlayerCardReward>();
                mOtherReward.Add(nAccount, temp);
                mOtherReward[nAccount].Add(playerReward);

            }

        }

        

    }
  



    #region 初始化表格相关

    /// <summary>
    /// 解析每个年龄段的比例配置
    /// </summary>
    /// <param name="tagdata">保存年龄段比例配置的结构体</param>
    /// <param name="soudata">表格当中的数据</param>
    private void PakeAgeData(ref List<CardRewardData> tagdata, List<string> soudata)
    {
        // Clearing first means a reload replaces the table instead of appending to it.
        tagdata.Clear();

        for (int i = 0; i < soudata.Count; i++)
        {
            // A row that is exactly "/" ends the table; rows after it are ignored.
            if (soudata[i] == "/")
                break;

            string[] str = soudata[i].Split(mSeparator);

            // Rows that do not have exactly three fields, empty ones included, are skipped without
            // error.
            if (str.Length == 3)
            {
                CardRewardData TData = new CardRewardData();
                // Convert.ToInt32 throws on non-numeric text, which stops the loading coroutine
                // before the ready flag is set. Example: "100|20|5" gives nValue1 100, nValue2 20
                // and nRatio 5.
                TData.nValue1 = Convert.ToInt32(str[0]);
                TData.nValue2 = Convert.ToInt32(str[1]);
                TData.nRatio = Convert.ToInt32(str[2]);

                tagdata.Add(TData);
            }
        }
    }

    private void Start()
    {
        // Loading runs as a coroutine because a URL-style path has to wait for a WWW download
        // across frames.
        StartCoroutine(InitRandomReward());
    }

    /// <summary>
    /// Loads the three tables strictly in order, interval ranges, then category weights, then daily
    /// gifts, and sets m_bIsPrepared only after the last one, so a failure at any step leaves the
    /// manager marked as not ready.
    /// </summary>
    public IEnumerator InitRandomReward()
    {
   
        // Yields one frame before reading anything.
        yield return 0;

        //打开卡牌奖励配置文件
        string tFilepath = Utility.GetFilePath("cfg_cardrewardinterval.xml");

        string strXmlInfo = string.Empty;

        // A path containing "://" is fetched through WWW and awaited; a plain path is read
        // directly from disk.
        if (tFilepath.Contains("://"))
        {
            WWW www = new WWW(tFilepath);
            yield return www;
            strXmlInfo = www.text;
        }
        else
        {
            // ReadAllText throws if the file is missing, which ends the coroutine with nothing
            // loaded.
            strXmlInfo = File.ReadAllText(tFilepath);
        }

        //用于帮助解析的Stringlist 每一行表示一个年龄段的数据

        List<string> TGoldRatio = new List<string>();
        // Each list collects one column across all rows, so index i in every list comes from the
        // same record.
        List<string> TExpRatio = new List<string>();
        List<string> TRmbRatio = new List<string>();
        List<string> TToneRatio = new List<string>();
        List<string> TDGoldRatio = new List<string>();
        List<string> TDExpRatio = new List<string>();
        List<string> TBoyItemRatio = new List<string>();
        List<string> TGirlItemRatio = new List<string>();

        //读取cfg_cardrewardinterval表格中每一行的数据
        XmlDocument xmlDoc = new XmlDocument();
        // LoadXml throws on malformed text; the root element must be RECORDS.
        xmlDoc.LoadXml(strXmlInfo);

        // SelectSingleNode returns null when RECORDS is absent, which makes reading ChildNodes
        // throw.
        XmlNodeList nodel = xmlDoc.SelectSingleNode("RECORDS").ChildNodes;

        // Each child must be an element with all eight columns; a missing column node makes
        // InnerText throw.
        foreach (XmlElement TData in nodel)
        {
            //获取每一行的数据
            string cfg_GoldRaito = TData.SelectSingleNode("cfg_GoldRaito").InnerText;
            string cfg_ExpRaito = TData.SelectSingleNode("cfg_ExpRaito").InnerText;
            string cfg_RMBRaito = TData.SelectSingleNode("cfg_RMBRaito").InnerText;
            string cfg_MysticToneRatio = TData.SelectSingleNode("cfg_MysticToneRatio").InnerText;
            string cfg_CardDoubleGoldRatio = TData.SelectSingleNode("cfg_CardDoubleGoldRatio").InnerText;
            string cfg_CardDoubleExpRatio = TData.SelectSingleNode("cfg_CardDoubleExpRatio").InnerText;
            string cfg_ItemRatioMale = TData.SelectSingleNode("cfg_ItemRatioMale").InnerText;
            string cfg_ItemRatioFeMale = TData.SelectSingleNode("cfg_ItemRatioFeMale").InnerText;

            TGoldRatio.Add(cfg_GoldRaito);
            TExpRatio.Add(cfg_ExpRaito);
            TRmbRatio.Add(cfg_RMBRaito);
            TToneRatio.Add(cfg_MysticToneRatio);
            TDGoldRatio.Add(cfg_CardDoubleGoldRatio);
            TDExpRatio.Add(cfg_CardDoubleExpRatio);
            TBoyItemRatio.Add(cfg_ItemRatioMale);
            TGirlItemRatio.Add(cfg_ItemRatioFeMale);

        }

        //得到每个随机项的数据
        PakeAgeData(ref mRandomGold, TGoldRatio);
        // Every category goes through the same parser, so all eight tables share the three-field
        // row format and the "/" end marker.
        PakeAgeData(ref mRandomExp, TExpRatio);
        PakeAgeData(ref mRandomRmb, TRmbRatio);
        PakeAgeData(ref mRandomTone, TToneRatio);
        PakeAgeData(ref mRandomDGold, TDGoldRatio);
        PakeAgeData(ref mRandomDExp, TDExpRatio);
        PakeAgeData(ref mRandomBoyItem, TBoyItemRatio);
        PakeAgeData(ref mRandomGirlItem, TGirlItemRatio);
        

        //开启cfg_cardrewardtype
        string tFilepath2 = Utility.GetFilePath("cfg_cardrewardtype.xml");

        string strXmlInfo2 = string.Empty;

        if (tFilepath2.Contains("://"))
        {
            WWW www = new WWW(tFilepath2);
            yield return www;
            strXmlInfo2 = www.text;
        }
        else
        {
            strXmlInfo2 = File.ReadAllText(tFilepath2);
        }

        XmlDocument xmlDoc2 = new XmlDocument();
        xmlDoc2.LoadXml(strXmlInfo2);

        // This file uses column names spelled differently from the interval file, such as
        // cfg_GoldRatio here against cfg_GoldRaito there.
        XmlNodeList nodel2 = xmlDoc2.SelectSingleNode("RECORDS").ChildNodes;

        foreach (XmlElement TData in nodel2)
        {
            //获取每一行的数据
            string cfg_GoldRaito = TData.SelectSingleNode("cfg_GoldRatio").InnerText;
            string cfg_ExpRaito = TData.SelectSingleNode("cfg_ExpRatio").InnerText;
            string cfg_RMBRaito = TData.SelectSingleNode("cfg_RMBRatio").InnerText;
            string cfg_MysticToneRatio = TData.SelectSingleNode("cfg_MysticToneRatio").InnerText;
            string cfg_CardDoubleGoldRatio = TData.SelectSingleNode("cfg_CardDoubleGoldRatio").InnerText;
            string cfg_CardDoubleExpRatio = TData.SelectSingleNode("cfg_CardDoubleExpRatio").InnerText;
            string cfg_ItemRatioMale = TData.SelectSingleNode("cfg_ItemRatio").InnerText;
            

            // Each row overwrites the same object, so with several rows only the last row's
            // weights remain.
            mBigCardTypeRatio.nGoldRatio = Convert.ToInt32(cfg_GoldRaito);
            mBigCardTypeRatio.nExpRatio = Convert.ToInt32(cfg_ExpRaito);
            mBigCardTypeRatio.nRmbRatio = Convert.ToInt32(cfg_RMBRaito);
            mBigCardTypeRatio.nToneRatio = Convert.ToInt32(cfg_MysticToneRatio);
            mBigCardTypeRatio.nDGoldRatio = Convert.ToInt32(cfg_CardDoubleGoldRatio);
            mBigCardTypeRatio.nDExpRatio = Convert.ToInt32(cfg_CardDoubleExpRatio);
            mBigCardTypeRatio.nItemRatio = Convert.ToInt32(cfg_ItemRatioMale);
            

        }




        //开启cfg_dailygift
        string tFilepath3 = Utility.GetFilePath("cfg_dailygift.xml");

        string strXmlInfo3 = string.Empty;

        if (tFilepath3.Contains("://"))
        {
            WWW www = new WWW(tFilepath3);
            yield return www;
            strXmlInfo3 = www.text;
        }
        else
        {
            strXmlInfo3 = File.ReadAllText(tFilepath3);
        }

        XmlDocument xmlDoc3 = new XmlDocument();
        xmlDoc3.LoadXml(strXmlInfo3);

        XmlNodeList nodel3 = xmlDoc3.SelectSingleNode("RECORDS").ChildNodes;

        // Clearing before filling means Add below fails only if the file itself repeats a cfg_day
        // value, in which case the Dictionary throws.
        mDailyRewardCfg.Clear();

        foreach (XmlElement TData in nodel3)
        {

            DailyRewardCfg tData = new DailyRewardCfg();

            int nDay = Convert.ToInt32(TData.SelectSingleNode("cfg_day").InnerText);
            tData.nGold = Convert.ToInt32(TData.SelectSingleNode("cfg_gold").InnerText);
            tData.nRmb = Convert.ToInt32(TData.SelectSingleNode("cfg_rmb").InnerText);

            // Keys come from cfg_day, not from row order, so GetDailyRewardCfg depends on the day
            // numbers written in the file.
            mDailyRewardCfg.Add(nDay, tData);
        }

        // Reached only when all three files loaded without an exception.
        m_bIsPrepared = true;
    }


    #endregion 初始化表格相关
}
