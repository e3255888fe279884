/*
 * Builds and runs the stage list window. On Start, InitData wires the buttons, fills the star
 * total and tip text, and works out which page to centre on. It then lays out stage slots in pages
 * of nine, and each slot's StageItem receives the ID from one stage config. A coroutine later
 * centres that page and may re-request info for a pending stage. Closing the window, or failing
 * setup, destroys the whole window object and calls Utility.ClearMemory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageListModel : MonoBehaviour
{
    public GameObject mBtnClose1; //关闭按钮
    public GameObject mBtnClose2;//关闭按钮
    public GameObject mBtnReward;//领取阶段奖励按钮

    public UILabel mStarsText;
    public UILabel mTipsText;

    public Transform mGridParent;
    public UIGrid mGrid;
    public UICenterOnChild mCenter;

    public GameObject m_Step16;
    public GameObject m_GuideTip;
    /// <summary>
    /// Any missing required reference destroys the window at once instead of showing a partial
    /// list.
    /// </summary>
    public void InitData()
    {

        if(null == mBtnClose1 || null == mBtnClose2 || null == mBtnReward || 
            null == mStarsText || null == mTipsText ||
            null == mGridParent || null == mGrid || null == mCenter || m_Step16 == null)
        {
            Debug.LogError(string.Format("StageListModel InitData fail,obj is null"));
            DestroyImmediate(this.gameObject, true);
            Utility.ClearMemory();
            return;
        }
        UIEventListener.Get(mBtnClose1).onClick += OnBtnCloseClick;
        UIEventListener.Get(mBtnClose2).onClick += OnBtnCloseClick;
        UIEventListener.Get(mBtnReward).onClick += OnBtnRewardClick;

        mStarsText.text = StageMgr.Instance().GetStageAllStars().ToString();
        mTipsText.text = StringManager.Instance().Get(174);

        // Centres on the last page: ceil(count / 9) - 1. For example, 20 stages give ceil(2.22) =
        // 3, which is page index 2; a count of 0 stays at 0.
        mCenterIndex = 0;
        int nStageCount = StageMgr.Instance().GetCurStageAllCount();
        mCenterIndex = Mathf.CeilToInt(nStageCount * 1.0f / 9);
        if (mCenterIndex > 0)
        {
            mCenterIndex--;
        }

        InitStageDataList();

        StartCoroutine(DelayShowCenter());

        // Opening the window during guide step 12_2 moves the guide on to step 12_3; during step
        // 14_1 the window closes itself immediately.
        if (GuideManager.Instance().m_CurrentStep == "12_2_PVEModeSelect")
        {
            GuideManager.Instance().m_CurrentStep = "12_3_PVEStage1";
        }

        if (GuideManager.Instance().m_CurrentStep == "14_1_ShowRenwu")
        {
            OnBtnCloseClick(this.mBtnClose2);
        }
    }

    void OnBtnCloseClick(GameObject obj)
    {
        DestroyImmediate(this.gameObject, true);
        Utility.ClearMemory();
    }

    void OnBtnRewardClick(GameObject obj)
    {
        StageMgr.Instance().CS_ASK_STAGE_AWARD_INFO(CharacterManager.Instance().GetMaster().GetAccountID());
    }

    /// <summary>
    /// Each GridItem page must hold at least nine children, one per slot. The page count is
    /// ceil(total / 9), so 20 stages make 3 pages with 27 slots.
    /// </summary>
    private void InitStageDataList()
    {
        if (mGridParent == null || mGrid == null)
        {
            Debug.LogError(string.Format(""));
            return;
        }

        int nStageCount = StageMgr.Instance().GetStageTotalCount();

        int nPageCount = Mathf.CeilToInt(nStageCount * 1.0f /9);

        for (int i = 0; i < nPageCount; i++)
        {
            GameObject obj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/PVE/GridItem");
            if (obj == null)
            {
                continue;
            }
            obj.name = i.ToString();
            obj.transform.parent = mGridParent;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);

            mGrid.repositionNow = true;
        }

        // Every slot starts hidden, so the unused slots on the last page stay invisible.
        for (int i = 0; i < mGridParent.childCount; ++i)
        {
            Transform tPageTransform = mGridParent.GetChild(i);
            if (tPageTransform != null)
            {
                for (int j = 0; j < 9; ++j)
                {
                    Transform tItemTransform = tPageTransform.GetChild(j);
                    if (tItemTransform != null)
                    {
                        tItemTransform.gameObject.SetActive(false);
                    }
                }
            }
        }

        // Collects slots in page order until nStageCount have been taken; for 20 stages that is 9,
        // then 9, then 2 from the third page.
        int nSetStageNum = 1;
        List<Transform> tStageList = new List<Transform>();
        for (int i = 0; i < mGridParent.childCount; ++i)
        {
            Transform tPageTransform = mGridParent.GetChild(i);
            if (tPageTransform != null)
            {
                for (int j = 0; j < 9; ++j)
                {
                    Transform tItemTransform = tPageTransform.GetChild(j);
                    tStageList.Add(tItemTransform);
                    if (nSetStageNum == nStageCount)
                    {
                        break;
                    }
                    nSetStageNum++;
                }
            }
        }

        // If the counts differ, for example because a prefab failed to load and left too few
        // pages, the window is destroyed.
        if (tStageList.Count != nStageCount)
        {
            Debug.LogError(string.Empty);
            DestroyImmediate(this.gameObject, true);
            Utility.ClearMemory();
            return;
        }

        Dictionary<ushort, StageCfg> tStageCfg = StageMgr.Instance().GetStageCfgDataList();

        int nItemIndex = 0;
        // Slots are filled in the dictionary's enumeration order. A slot without a StageItem stays
        // hidden but still uses up a config entry.
        foreach (KeyValuePair<ushort, StageCfg> cData in tStageCfg)
        {
            StageItem tItemComponent = tStageList[nItemIndex].GetComponent<StageItem>();
            if (tItemComponent != null)
            {
                tStageList[nItemIndex].gameObject.SetActive(true);
                tItemComponent.InitData(cData.Value.nStageID);
            }
            nItemIndex++;
        }
    }

    /// <summary>
    /// The page index to centre on; InitData sets it and DelayShowCenter reads it.
    /// </summary>
    int mCenterIndex;
    void Start() 
    {
        
        InitData();
    }

    /// <summary>
    /// Waits half a second, centres on page mCenterIndex, then yields once more and requests info
    /// for mCurAskStageID if it is non-zero.
    /// </summary>
    IEnumerator DelayShowCenter()
    {
        yield return new WaitForSeconds(.5f);
        if(mCenter != null)
        {
            mCenter.SetCenteredObject(mCenterIndex);
        }

        yield return 2;
        if (StageMgr.Instance().mCurAskStageID != 0)
            StageMgr.Instance().CS_GET_CURSTAGEINFO(CharacterManager.Instance().GetMaster().GetAccountID(), StageMgr.Instance().mCurAskStageID);
    }
}
