/*
 * Renders one stage slot in the stage list. InitData looks up the slot's StageData through
 * StageMgr and sets the label, one backdrop (current, passed or locked), five star icons and a
 * rank badge from it. Each star icon is switched by toggling its EmptyStar and FullStar children.
 * OnClick asks for the stored stage's info, so a slot does nothing when clicked until InitData has
 * found data.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageItem : MonoBehaviour
{
    public GameObject mBackComplate;
    public GameObject mBackCurrent;
    public GameObject mBackLock;
    public UILabel mStageText;
    public GameObject mStar1;
    public GameObject mStar2;
    public GameObject mStar3;
    public GameObject mStar4;
    public GameObject mStar5;
    public UISprite mWorldScore;
    /// <summary>
    /// Holds mStar1 to mStar5 in order so that InitData can address the stars by index.
    /// </summary>
    private List<GameObject> mStarList = new List<GameObject>();
    private ushort nStageID;
    private StageData mStageData;

    /// <summary>
    /// If any inspector reference is missing, this logs an error and leaves the slot unchanged, and
    /// mStageData stays null so clicks are ignored.
    /// </summary>
    public void InitData(ushort nStageNum)
    {
        nStageID = nStageNum;

        if (mBackComplate == null || mBackCurrent == null || mBackLock == null ||
            mStageText == null || mStar1 == null || mStar2 == null || mStar3 == null || mStar4 == null || mStar5 == null ||
            mWorldScore == null)
        {
            Debug.LogError(string.Format("StageItem InitData fail, obj is null"));
            return;
        }

        // The label shows the raw stage number; every backdrop and the badge is reset first so
        // that only the one chosen below is visible.
        mStageText.text = nStageID.ToString();
        mBackCurrent.SetActive(false);
        mBackComplate.SetActive(false);
        mBackLock.SetActive(false);

        mWorldScore.gameObject.SetActive(false);

        mStarList.Add(mStar1);
        mStarList.Add(mStar2);
        mStarList.Add(mStar3);
        mStarList.Add(mStar4);
        mStarList.Add(mStar5);

        mStageData = StageMgr.Instance().GetStageDataByStageID(nStageID);
        // nStarNum counts the filled stars so that the empty-star pass below starts right after
        // them.
        int nStarNum = 0;
        bool bErrorState = false;
        if (mStageData != null)
        {
            switch ((StageState)mStageData.nStageState)
            {
                case StageState.STAGE_STATE_DOING:
                    mBackCurrent.SetActive(true);
                    break;
                case StageState.STAGE_STATE_PASS:
                    mBackComplate.SetActive(true);
                    break;
                case StageState.STAGE_STATE_LOCK:
                    mBackLock.SetActive(true);
                    break;
            }

            // Fills stars starting from the first; for example, nStageStars 3 lights stars 1 to 3
            // and leaves nStarNum at 3. A star missing either child is skipped but still counted.
            for (int nIndex = 0; nIndex < mStageData.nStageStars; ++nIndex)
            {
                Transform EmptyStar = mStarList[nStarNum].transform.FindChild("EmptyStar");
                Transform FullStar = mStarList[nStarNum].transform.FindChild("FullStar");
                if (EmptyStar != null && FullStar != null)
                {
                    EmptyStar.gameObject.SetActive(false);
                    FullStar.gameObject.SetActive(true);
                }

                nStarNum++;
            }

            // Ranks 1, 2 and 3 each show the badge with a different sprite; STAGERANK_OUT and any
            // unlisted value leave it hidden.
            switch ((StageRank)mStageData.nStageRank)
            {
                case StageRank.STAGERANK_OUT:
                    mWorldScore.gameObject.SetActive(false);
                    break;
                case StageRank.STAGERANK_1:
                    mWorldScore.gameObject.SetActive(true);
                    mWorldScore.spriteName = "BOSS-jinpai";
                    break;
                case StageRank.STAGERANK_2:
                    mWorldScore.gameObject.SetActive(true);
                    mWorldScore.spriteName = "BOSS-yinpai";
                    break;
                case StageRank.STAGERANK_3:
                    mWorldScore.gameObject.SetActive(true);
                    mWorldScore.spriteName = "BOSS-tongpai";
                    break;
            }
        }
        else
        {
            bErrorState = true;
            mBackLock.SetActive(true);
            mStageText.gameObject.SetActive(false);
        }
        
        // Shows the outline for the remaining stars, for example stars 4 and 5 when 3 are earned;
        // with no data, nStarNum is 0 and all five stars start empty here.
        for (int i = nStarNum; i < 5; ++i)
        {
            Transform EmptyStar = mStarList[i].transform.FindChild("EmptyStar");
            Transform FullStar = mStarList[i].transform.FindChild("FullStar");
            if (EmptyStar != null && FullStar != null)
            {
                EmptyStar.gameObject.SetActive(true);
                FullStar.gameObject.SetActive(false);
            }
        }
        
        // For a stage with no data, both children of every star are then hidden, so the slot shows
        // no stars at all.
        if(bErrorState)
        {
            for (int i = 0; i < 5; ++i)
            {
                Transform EmptyStar = mStarList[i].transform.FindChild("EmptyStar");
                Transform FullStar = mStarList[i].transform.FindChild("FullStar");
                if (EmptyStar != null && FullStar != null)
                {
                    EmptyStar.gameObject.SetActive(false);
                    FullStar.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Sends the current-stage-info request for this slot's stage, using the master character's
    /// account ID.
    /// </summary>
    void OnClick()
    {
        if (mStageData != null)
        {
            StageMgr.Instance().CS_GET_CURSTAGEINFO(CharacterManager.Instance().GetMaster().GetAccountID(), mStageData.nStageID);
        }
    }
}
