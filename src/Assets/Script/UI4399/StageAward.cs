/*
 * Star-reward dialog that hides another UI while it is open, shows the player's total stars, the
 * stars needed and the reward, and lets the master character claim the reward. InitData must be
 * called first: it wires the buttons and reads the total star count, which UpdateStarsAward then
 * compares with the requirement to enable or disable the award button. Closing restores the hidden
 * UI and destroys the dialog.
 */
using UnityEngine;

public class StageAward : MonoBehaviour 
{
    public GameObject mBtnClose;
    public GameObject mBtnAward;
    public UIButton mUIBtnAward;
    public UILabel mAllStars;
    public UILabel mNeedStar;
    public UILabel mReward;

	private GameObject mOtherUI;
    private int nAllStarCount;
    private ushort mNeedStarCount;
    private uint nAwardRmb;

    public void InitData(GameObject otherui, ushort needStar, uint nAward)
    {
        mOtherUI = otherui;

        if (mOtherUI == null || mBtnClose == null || mBtnAward == null)
        {
            UnityEngine.Debug.LogError(string.Format("StageAward InitData fail,obj is null"));
            // Without these references the dialog could not be closed or restore the other UI, so
            // it destroys itself instead.
            UnityEngine.Object.DestroyImmediate(gameObject, true);
            return ;
        }
        otherui.SetActive(false);

        
        UIEventListener.Get(mBtnClose).onClick += OnBtnClose;
        UIEventListener.Get(mBtnAward).onClick += OnBtnAward;

        nAllStarCount = StageMgr.Instance().GetStageAllStars();
        UpdateStarsAward(needStar, nAward);
    }

    /// <summary>
    /// nAllStarCount comes from InitData; calling this first compares against zero stars.
    /// </summary>
    public void UpdateStarsAward(ushort nStar, uint nAward)
    {
        mNeedStarCount = nStar;
        nAwardRmb = nAward;

        if (mNeedStar == null || mReward == null || mAllStars == null)
        {
            UnityEngine.Debug.Log(string.Format("UpdateStarsAward fail,obj was null"));
            return;
        }
        mAllStars.text = nAllStarCount.ToString();
        mNeedStar.text = mNeedStarCount.ToString();
        mReward.text = nAwardRmb.ToString();


        // A requirement of zero means there is no reward to claim, so the button stays disabled.
        if (mNeedStarCount == 0)
        {
            mUIBtnAward.isEnabled = false;
        }
        else if (nAllStarCount >= mNeedStarCount)
        {
            mUIBtnAward.isEnabled = true;
        }
        else
        {
            mUIBtnAward.UpdateColor(false, true);
            mUIBtnAward.isEnabled = false;
        }
    }

    void OnBtnClose(GameObject obj)
    {
       if (mOtherUI != null)
		 mOtherUI.SetActive(true);
        UnityEngine.Object.DestroyImmediate(gameObject, true);
        Utility.ClearMemory();
    }

    void OnBtnAward(GameObject Obj)
    {
        // The same checks as UpdateStarsAward are repeated so that a click cannot send a request
        // the button state should have blocked.
        if (mNeedStarCount > 0 && nAllStarCount >= mNeedStarCount)
        {
            StageMgr.Instance().CS_GET_STAGEAWARD(CharacterManager.Instance().GetMaster().GetAccountID());
            // Disabling the button after sending the request prevents repeated claims until
            // UpdateStarsAward enables it again.
            mUIBtnAward.isEnabled = false;
        }
    }
}
