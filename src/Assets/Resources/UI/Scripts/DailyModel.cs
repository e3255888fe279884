/*
 * Drives the daily-reward panel. On Start it collects the light objects and three columns of six
 * cards, and fills each column's icons from a shuffled reward list. It also builds the seven-day
 * gift grid and picks the button sprite by whether today's reward can still be claimed. Clicking
 * OK either closes the panel or, when the reward is claimable, runs light-chase coroutines and
 * three staggered card-scrolling coroutines. nCurDay, set while the grid is built, is read later
 * by SetReward and by the final scroll step to show today's reward. Only the third column's
 * coroutine opens the result panel, handing it this panel's GameObject so both can be destroyed
 * together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DailyModel : MonoBehaviour
{
    public GameObject mBtnOK;
    public UIButton mUIBtnOK;
    public UISprite mBtnBack;
    public GameObject mBoneLight;//骨灰光效 
    public GameObject mLeftLight;//左边光效
    public GameObject mRightLight;//右边光效
    public GameObject mBigLight;//大光效
    public GameObject mGridObj;//每日礼物UIGrid
    public UICenterOnChild mCenter;
    //卡片
    public Transform mTFCard1;
    public UICenterOnChild mCenter1;
    public Transform mTFCard2;
    public UICenterOnChild mCenter2;
    public Transform mTFCard3;
    public UICenterOnChild mCenter3;

    public GameObject m_GuideTip;
    
    public GameObject mMIAward;

    private List<GameObject> mBoneLightList = new List<GameObject>();
    private List<GameObject> mLeftLightList = new List<GameObject>();
    private List<GameObject> mRightLightList = new List<GameObject>();
    private List<GameObject> mBigLightList = new List<GameObject>();

    private List<GameObject> mCardList1 = new List<GameObject>();
    private List<GameObject> mCardList2 = new List<GameObject>();
    private List<GameObject> mCardList3 = new List<GameObject>();

    /// <summary>
    /// Local positions of Card0 to Card5 recorded at init; these are the slots the cards rotate
    /// through during the scroll.
    /// </summary>
    private Vector3[] mCard1Point = new Vector3[6];
    private Vector3[] mCard2Point = new Vector3[6];
    private Vector3[] mCard3Point = new Vector3[6];

    private RandomRewardMgr mRandomRewardMgr;//每日礼物管理器

    /// <summary>
    /// Grid item to centre, taken from RandomRewardMgr.nDay and adjusted in DelayShowCenter.
    /// </summary>
    private int mCenterIndex = 0;

    /// <summary>
    /// Today's day index, used for every lookup of today's reward; it stays 0 until InitGiftList
    /// sets it.
    /// </summary>
    private int nCurDay = 0;
    /// <summary>
    /// Step count shared by the light chase and the card scroll.
    /// </summary>
    private int nMaxNum = 40;
    /// <summary>
    /// Flag read from the master; it selects which reward lists the card columns use.
    /// </summary>
    private byte mIsMiActive = 0;

    // Use this for initialization
    public void OnInitUI()
    {
        // If any inspector reference is missing, the whole panel object is destroyed immediately
        // and init stops.
        if (null == mBtnOK || null == mBoneLight || null == mLeftLight || null == mRightLight || null == mGridObj || 
            null == mCenter || null == mTFCard1 || null == mTFCard2 || null == mTFCard3 || null == mBtnBack ||
            null == mCenter1 || null == mCenter2 || null == mCenter3 || null == mBigLight || null == m_GuideTip 
            || null == mMIAward
            )
        {
            Debug.LogError(string.Format("Init DailyModel fail,element is null"));
            DestroyImmediate(this.gameObject, true);
            return;
        }
        // Hidden by default; it is shown again only in the nonzero-flag branch below.
        mMIAward.SetActive(false);
        //单例加载配置信息
        mRandomRewardMgr = RandomRewardMgr.Instance();

        //加载灯光效果
        AddLight(mBoneLight, ref mBoneLightList, 20);
        // Each count is the highest LightN suffix searched; missing children are skipped, so a
        // list may hold fewer entries than the count.
        AddLight(mLeftLight, ref mLeftLightList, 5);
        AddLight(mRightLight, ref mRightLightList, 5);
        AddLight(mBigLight, ref mBigLightList, 2);
        //初始化卡片
        AddCardList(mTFCard1, ref mCardList1, ref mCard1Point, 6);
        // Six slots per column, matching the six-entry point arrays; a larger count would index
        // past them.
        AddCardList(mTFCard2, ref mCardList2, ref mCard2Point, 6);
        AddCardList(mTFCard3, ref mCardList3, ref mCard3Point, 6);
        //设置卡片随机领取
        mIsMiActive = CharacterManager.Instance().GetMaster().misXiaomiActive;
        // A zero flag draws all three lists with the one-argument overload; otherwise a second
        // argument of 1, 2 or 3 picks each column's list and mMIAward is shown.
        if (mIsMiActive == 0)
        {
            // Each list must hold exactly as many entries as the column has cards, or
            // InitRandomCarList leaves that column's icons untouched.
            List<DailyRewardRandom> mCardRandom1 = RandomRewardMgr.Instance().GetDailyRandomReward(6);
            InitRandomCarList(mCardList1, mCardRandom1, 1);

            List<DailyRewardRandom> mCardRandom2 = RandomRewardMgr.Instance().GetDailyRandomReward(6);
            InitRandomCarList(mCardList2, mCardRandom2, 2);

            List<DailyRewardRandom> mCardRandom3 = RandomRewardMgr.Instance().GetDailyRandomReward(6);
            InitRandomCarList(mCardList3, mCardRandom3, 3);
        }
        else
        {
            mMIAward.SetActive(true);
            List<DailyRewardRandom> mCardRandom1 = RandomRewardMgr.Instance().GetDailyRandomReward(6,1);
            InitRandomCarList(mCardList1, mCardRandom1, 1);

            List<DailyRewardRandom> mCardRandom2 = RandomRewardMgr.Instance().GetDailyRandomReward(6, 2);
            InitRandomCarList(mCardList2, mCardRandom2, 2);

            List<DailyRewardRandom> mCardRandom3 = RandomRewardMgr.Instance().GetDailyRandomReward(6, 3);
            InitRandomCarList(mCardList3, mCardRandom3, 3);
        }
            

        // Must run before the branch below, because it sets nCurDay, which SetReward reads.
        InitGiftList();

        // When the reward is already claimed, the card at slot 1 of each column shows today's
        // reward; slot 1 is also where the scroll animation leaves the card that was given today's
        // icon.
        if (mRandomRewardMgr.mCanGetDialyReward)
        {
            mBtnBack.spriteName = "MRJL-lingqu";
        }
        else
        {
            mBtnBack.spriteName = "MRJL-guanbi";
            
            SetReward(mTFCard1, mCard1Point[1]);
            SetReward(mTFCard2, mCard2Point[1]);
            SetReward(mTFCard3, mCard3Point[1]);
        }

        // The click handler is the only route to the animation or to closing the panel.
        UIEventListener.Get(mBtnOK).onClick += OnBtnOKClick;
    }

    /// <summary>
    /// Clears tagList and refills it with the children Light1 to LightnNum that exist, in suffix
    /// order; that order is the order DelayShowLight lights them. A null source leaves the list
    /// untouched.
    /// </summary>
    private void AddLight(GameObject souObj, ref List<GameObject> tagList, int nNum)
    {
        if (souObj == null)
        {
            return;
        }
        
        tagList.Clear();
        
        string strLight = "Light";
        
        for (int nIndex = 1; nIndex <= nNum; nIndex++ )
        {
            Transform TFChild = souObj.transform.FindChild(strLight + nIndex);
            
            if (TFChild != null)
            {
                tagList.Add(TFChild.gameObject);
            }
        }
    }

    /// <summary>
    /// Looks up children Card0 to Card(nNum-1); each card found is appended and its starting local
    /// position stored at the same index in point. Unlike AddLight, the list is not cleared first.
    /// A missing card leaves its point entry at Vector3.zero, and later cards shift down one place
    /// in the list.
    /// </summary>
    private void AddCardList(Transform souObj, ref List<GameObject> tagCardList, ref Vector3[] point, int nNum)
    {
        if (souObj == null)
        {
            Debug.LogError(string.Format("Source obj is null"));
            return;
        }

        for (int nIndex = 0; nIndex < nNum; nIndex++ )
        {
            Transform TFObj = souObj.FindChild("Card" + nIndex);

            if (TFObj != null)
            {
                tagCardList.Add(TFObj.gameObject);
                point[nIndex] = TFObj.localPosition;
            }
        }
    }

    /// <summary>
    /// Shuffles rewardList and assigns one reward icon per card in card order. If the counts differ
    /// it returns without changing any icon; otherwise the passed list is emptied by the draw.
    /// </summary>
    private void InitRandomCarList(List<GameObject> cardList, List<DailyRewardRandom> rewardList, int nCardIndex)
    {
        if (cardList.Count != rewardList.Count)
        {
            return;
        }

        List<DailyRewardRandom> TRandomList = new List<DailyRewardRandom>();

        int nCount = rewardList.Count;
        //interface  RNGCryptoServiceProvider  GetBytes() 速度太慢
        System.Random random = new System.Random(0);
        // Draws without replacement: each pass picks a random remaining index and moves that entry
        // to TRandomList. For example, with 6 entries Next(6) picks from 0 to 5, then Next(5)
        // picks from the 5 that are left, and so on.
        for (; nCount > 0; nCount--)
        {
            int n = random.Next(nCount);
            TRandomList.Add(rewardList[n]);
            rewardList.RemoveAt(n);
        }

        for (int nIndex = 0; nIndex < cardList.Count;nIndex++ )
        {
            UISprite uiIcon = cardList[nIndex].transform.FindChild("Sprite").GetComponent<UISprite>();
            if (uiIcon != null)
            {
                // The atlas is built from the texture at UI/Textures/Icon128/ plus the image name,
                // and the sprite takes the same name; if the atlas fails, the card keeps its
                // existing icon.
                string strName = RandomRewardMgr.Instance().GetItemImg((CardRewardType)TRandomList[nIndex].nRewardType, TRandomList[nIndex].nRewardCount);
                string strRes = "UI/Textures/Icon128/";
                UIAtlas TUIAtlas = Utility.CreateUIAtlasFromTextures(strRes + strName);
                if (TUIAtlas != null)
                {
                    uiIcon.atlas = TUIAtlas;
                    uiIcon.spriteName = strName;
                }
            } 
        }
    }
    
    /// <summary>
    /// Disables the button first, then either starts the claim animation when the reward is still
    /// claimable, or destroys the panel.
    /// </summary>
    private void OnBtnOKClick(GameObject obj)
    {
        if (mUIBtnOK != null)
        {
            mUIBtnOK.isEnabled = false;
        }

        // Without a manager there is nothing to claim, so the panel is simply closed.
        if (mRandomRewardMgr == null)
        {
            DestroyImmediate(this.gameObject, true);

            Utility.ClearMemory();  
            
            return ;
        }

        if (mRandomRewardMgr.mCanGetDialyReward)
        {
            mUIBtnOK.enabled = false;
            AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_DAILY_REWARD);

            //播放灯光
            StartCoroutine(DelayShowLight(mBoneLightList, nMaxNum));

            // All four light chains run in parallel, each for nMaxNum steps of 0.1 s.
            StartCoroutine(DelayShowLight(mLeftLightList, nMaxNum));

            StartCoroutine(DelayShowLight(mRightLightList, nMaxNum));

            StartCoroutine(DelayShowLight(mBigLightList, nMaxNum));

            //播放卡片
            StartCoroutine(DelyLoopShowAllCard());
        }
        else
        {
            // Already claimed: closing destroys the panel and frees memory.
            DestroyImmediate(this.gameObject, true);
            Utility.ClearMemory();  
        }
    }

    //设置奖励信息
    private void SetReward(Transform TFobj, Vector3 point)
    {
        // Finds the first child of the column whose local position equals point exactly and gives
        // its icon today's reward (nCurDay). Equality holds because point was copied from a card's
        // own localPosition. No match, no reward or no manager leaves the icons as they are.
        for (int nIndex = 0; nIndex < TFobj.childCount; nIndex++)
        {
            Transform TChild = TFobj.GetChild(nIndex);
            if (TChild != null && TChild.localPosition == point)
            {
                UISprite uiIcon = TChild.FindChild("Sprite").GetComponent<UISprite>();
                if (null != uiIcon && mRandomRewardMgr != null)
                {
                    DailyRewardRandom reward = mRandomRewardMgr.GetDailyRewardRandom(nCurDay);
                    if (reward != null)
                    {
                        string strName = mRandomRewardMgr.GetItemImg((CardRewardType)reward.nRewardType, reward.nRewardCount);
                        string strRes = "UI/Textures/Icon128/";
                        UIAtlas TUIAtlas = Utility.CreateUIAtlasFromTextures(strRes + strName);
                        if (TUIAtlas != null)
                        {
                            uiIcon.atlas = TUIAtlas;
                            uiIcon.spriteName = strName;
                        }
                    }
                }

                break;
            }
        }
    }

    //初始化周礼物
    private void InitGiftList()
    {
        // Builds the grid from the GiftItem prefab; without a UIGrid component nothing is built
        // and nCurDay stays 0.
        UIGrid uiGrid = mGridObj.GetComponent<UIGrid>();
        if (uiGrid == null)
        {
            Debug.LogError(string.Format("m_uiGrid.GetComponent<UIGrid>() failed"));
            return;
        }

        // Seven items, named 0 to 6, each initialised for days 1 to 7 (nday + 1).
        for (int nday = 0; nday < 7; nday++)
        {
            GameObject goGoodsListItem = Utility.CreateGameObjectFromPrefab("UI/Prefabs/DailyGift/GiftItem");
            if (null == goGoodsListItem)
            {
                Debug.Log("PackModel Instantiate new GameObject failed");
                continue;
            }
            goGoodsListItem.name = nday.ToString();
            goGoodsListItem.transform.parent = mGridObj.transform;
            goGoodsListItem.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            goGoodsListItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            DailyRewardItem TDailyItem = goGoodsListItem.GetComponent<DailyRewardItem>();
            if(TDailyItem != null)
            {
                TDailyItem.InitData(nday + 1);
            }
            
            // Asks the grid to re-lay its children after each new item is added.
            uiGrid.repositionNow = true;
        }

        //刷新时间计算屏幕中心位置
        mCenterIndex = RandomRewardMgr.Instance().nDay;
        // nDay serves both as today's day for reward lookups and as the grid item to centre.
        nCurDay = RandomRewardMgr.Instance().nDay;
        StartCoroutine(DelayShowCenter());
    }
    //延迟时间计算屏幕中心位置
    private IEnumerator DelayShowCenter()
    {
        // Days below 2 or above 7 leave the grid where it is; day 7 is clamped to 6. After 0.5 s
        // the grid centres child mCenterIndex - 1. For example, day 4 centres child index 3, the
        // item built for day 4, while day 7 centres index 5.
        if (mCenterIndex < 2 || mCenterIndex > 7)
        {
            yield break;
        }

        if (mCenterIndex == 7)
        {
            mCenterIndex = 6;
        }
        yield return new WaitForSeconds(0.5f);
        if (mCenter != null)
        {
            mCenter.SetCenteredObject(mCenterIndex - 1);
        }
    }

    private void SetCenterObj()
    {
        if (mCenter != null)
        {
            mCenter.SetCenteredObject(5);
        }
    }

    //灯光效果
    private IEnumerator DelayShowLight(List<GameObject> souObjList, int nNum)
    {
        // Turns every light off, then builds a sequence of nNum entries that cycles through the
        // list by index modulo count, and lights each entry alone for 0.1 s; afterwards all lights
        // are switched on. For example, 5 lights and 40 steps light each one 8 times, about 4.1 s
        // in total.
        for (int nIndex = 0; nIndex < souObjList.Count; nIndex++)
        {
            souObjList[nIndex].SetActive(false);
        }

        List<GameObject> TData = new List<GameObject>();

        for (int nIndex = 0; nIndex < nNum; )
        {
            int n = nIndex % souObjList.Count;
            TData.Add(souObjList[n]);
            nIndex++;
        }

        int nMax = TData.Count;

        for (int nIndex = 0; nIndex < nMax; )
        {
            TData[nIndex].SetActive(true);
            yield return new WaitForSeconds(0.1f);
            TData[nIndex].SetActive(false);
            nIndex++;
        }

        yield return new WaitForSeconds(0.1f);

        for (int nIndex = 0; nIndex < souObjList.Count; nIndex++)
        {
            souObjList[nIndex].SetActive(true);
        }

        yield break;
    }

    //卡片效果一
    private IEnumerator DelyLoopShowCard1(List<GameObject> cardList, Vector3[] point, UICenterOnChild center, bool bEndCard, Transform tfParent)
    {
        // Works on copies, so the stored card list and slot array are not changed by the rotation.
        List<GameObject> TCardList = new List<GameObject>();
        for (int i = 0; i < cardList.Count; i++)
        {
            TCardList.Add(cardList[i]);
        }

        List<Vector3> TPointList = new List<Vector3>();
        for (int i = 0; i < point.Length; i++)
        {
            TPointList.Add(point[i]);
        }
        int nCount1 = TCardList.Count;
        int nCount2 = TPointList.Count;
        // Needs exactly one slot per card and at least three cards, or the column does not move.
        if (nCount1 != nCount2)
        {
            yield break;
        }
        if (nCount1 < 3)
        {
            yield break;
        }

        // Slot 0 is where the final step looks for the card that receives today's icon.
        Vector3 TagPoint = point[0];
        //设置每次循环次数
        int nIndex = 0;
        //设置刷新时间
        float fShowTime = 0.5f;
        GameObject TGameObj = null;
        // nOne is the number of opening steps that speed up; nTwo is the number of closing steps
        // that slow down.
        int nOne = 10;
        int nTwo = 5;
        // Below 15 steps, the 10 speed-up steps and the 5 slow-down steps would overlap; such a
        // count is raised to 20, and the shared field itself is changed.
        if (nMaxNum < 15)
        {
            nMaxNum = 20;
        }

        // Vertical span from the first card to the last; a move at least this long is the wrap
        // from one end of the column to the other.
        float nMax = Math.Abs(TCardList[0].transform.localPosition.y - TCardList[nCount1 - 1].transform.localPosition.y);
        while (nIndex < nMaxNum)
        {
            // Builds the next slot list by rotating the current slots left by one. Slots [p0..p5]
            // become [p1,p2,p3,p4,p5,p0], so each card moves into its neighbour's slot and the
            // card holding the last slot moves to p0.
            List<Vector3> TPList = new List<Vector3>();
            for (int n = 1; n < TPointList.Count; n++)
            {
                TPList.Add(TPointList[n]);
            }
            TPList.Add(TPointList[0]);
            //更改速度
            if (nIndex < nOne)
            {
                // Step time starts at 0.2 s and falls by 0.01 s per step for the first 10 steps,
                // then stays at 0.1 s.
                fShowTime = 0.2f - nIndex * 0.01f;
            }

            if (nIndex >= nOne)
            {
                fShowTime = 0.1f;
            }

            // In the last four steps the time grows again: with nMaxNum 40, steps 36 to 39 take
            // 0.1, 0.2, 0.3 and 0.5 s.
            int nValue = nMaxNum - nIndex;
            if (nValue < nTwo)
            {
                if (nValue <= 1)
                {
                    fShowTime = 0.5f;
                }
                else
                {
                    fShowTime = 0.1f * (nTwo - nValue);
                }
            }

            //最后一轮设置今日奖励
            if (nIndex == nMaxNum - 1 && tfParent != null)
            {
                // On the last step, the card currently at slot 0 gets today's icon before it
                // moves. Card i sits at slot (i + step) mod 6, so that card ends at slot 1, the
                // slot SetReward uses when the reward is already claimed.
                for (int nChild = 0; nChild < tfParent.childCount; nChild++)
                {
                    Transform TChild = tfParent.GetChild(nChild);
                    if (TChild != null && TChild.localPosition == TagPoint)
                    {
                        UISprite uiIcon = TChild.FindChild("Sprite").GetComponent<UISprite>();
                        if (null != uiIcon && mRandomRewardMgr != null)
                        {
                            string strName;
                            DailyRewardRandom reward = mRandomRewardMgr.GetDailyRewardRandom(nCurDay);
                            if (reward != null)
                            {
                                strName = mRandomRewardMgr.GetItemImg((CardRewardType)reward.nRewardType, reward.nRewardCount);
                            }
                            else
                            {
                                Debug.LogError(string.Format("Get Today Daily Reward fail"));
                                // When today's reward is missing, an icon from ItemTemplateMgr is
                                // shown instead, and the error is logged.
                                strName = ItemTemplateMgr.Instance().GetIconImageName(56);
                            }

                            string strRes = "UI/Textures/Icon128/";
                            UIAtlas TUIAtlas = Utility.CreateUIAtlasFromTextures(strRes + strName);
                            if (TUIAtlas != null)
                            {
                                uiIcon.atlas = TUIAtlas;
                                uiIcon.spriteName = strName;
                            }
                        }

                        break;
                    }
                }
            }

            for (int nIndex1 = 0; nIndex1 < TCardList.Count; nIndex1++)
            {
                // The wrapping card is hidden during its tween, so its jump across the column is
                // not seen; TGameObj remembers the last card hidden this way.
                float fValue = Math.Abs(TCardList[nIndex1].transform.localPosition.y - TPList[nIndex1].y);
                if (fValue >= nMax)
                {
                    TweenPosition.Begin(TCardList[nIndex1], fShowTime, TPList[nIndex1]);
                    TCardList[nIndex1].SetActive(false);
                    TGameObj = TCardList[nIndex1];
                }
                else
                {
                    TweenPosition.Begin(TCardList[nIndex1], fShowTime, TPList[nIndex1]);
                }
            }

            yield return new WaitForSeconds(fShowTime);
            // After the step time, every card is snapped exactly onto its target slot and shown
            // again; the final step's slot-0 equality test relies on these exact positions.
            for (int nIndex1 = 0; nIndex1 < TCardList.Count; nIndex1++)
            {
                TCardList[nIndex1].transform.localPosition = TPList[nIndex1];
                TCardList[nIndex1].SetActive(true);
            }

            // The rotated list becomes the current slots for the next step.
            TPointList.Clear();
            TPointList = TPList;

            nIndex++;
        }

        // The card that wrapped on the final step is hidden again once the loop ends.
        if (TGameObj != null)
        {
            TGameObj.SetActive(false);
        }
        
        yield return new WaitForSeconds(0.1f);

        // Only the column flagged bEndCard re-enables the OK button component and opens the result
        // panel.
        if (bEndCard)
        {
            if (mUIBtnOK != null)
            {
                mUIBtnOK.enabled = true;
            }
            
            CreateRewardResultUI();
        }
        yield break;
    }

    //循环播放卡片
    private IEnumerator DelyLoopShowAllCard()
    {
        // Starts the three columns 0.5 s apart; with equal step counts the third finishes last,
        // and it alone is flagged to open the result panel.
        StartCoroutine(DelyLoopShowCard1(mCardList1, mCard1Point, mCenter1, false, mTFCard1));

        yield return new WaitForSeconds(0.5f);

        StartCoroutine(DelyLoopShowCard1(mCardList2, mCard2Point, mCenter2, false, mTFCard2));

        yield return new WaitForSeconds(0.5f);

        StartCoroutine(DelyLoopShowCard1(mCardList3, mCard3Point, mCenter3, true, mTFCard3));
    }

    private void CreateRewardResultUI()
    {
        // The result panel receives this panel's GameObject, and its Get button destroys both.
        GameObject TGameObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/DailyGift/DailyGift_Result");
        if(TGameObj != null)
        {
            DailyRewardResult TDailyResult = TGameObj.transform.GetComponent<DailyRewardResult>();
            if(TDailyResult != null)
            {
                TDailyResult.OnInitUI(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Init runs once, when the panel object starts.
    /// </summary>
    void Start()
    {
        OnInitUI();
    }
}
