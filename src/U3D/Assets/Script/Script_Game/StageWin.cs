/*
 * Shows a PVE stage's result screen: win or loss, time, gold, boss blood left, a new record mark
 * and up to five stars lit one after another. The three buttons all lead to QuitStage, which
 * records in StageMgr which stage the hall should offer next, then leaves the room or switches to
 * the Hall scene.
 */
using UnityEngine;
using System.Collections;

/*
 *关卡结算 UI逻辑类
*/
public class StageWin : MonoBehaviour
{
    public GameObject mBtnBack;      //返回大厅
    public GameObject mBtnAgain;     //再次挑战
    public GameObject mBtnNext;      //下一关
    public GameObject mWin;          //通关
    public GameObject mLose;         //失败
    public GameObject mStarInfo;     //Star1-Star5
    public GameObject mNewRecord;    //新纪录
    public UILabel mStageNum;
    public UILabel mTimeText;
    public UILabel mGoldText;
    public UILabel mBloodText;       //Boss剩余血量

    /// <summary>
    /// Kept for the Again button.
    /// </summary>
    private ushort nStageID = 0;
    /// <summary>
    /// Set by the first QuitStage call, so repeated clicks send only one quit.
    /// </summary>
    private bool bQuit = false;

    /// <summary>
    /// If any referenced object is missing, the screen destroys itself and frees memory instead of
    /// showing a partial result.
    /// </summary>
    public void InitData(uint nTime, byte nStar, byte bResult, ushort nStageid, uint nBuffList, uint nGold, byte bRecond, byte bHistoryStar, uint nBlood)
    {
        if (mBtnBack == null || mBtnAgain == null || mBtnNext == null ||
            mWin == null || mLose == null || mStarInfo == null || mNewRecord == null ||
            mStageNum == null || mTimeText == null || mGoldText == null || mBloodText == null)
        {
            Debug.LogError(string.Format("StageWin InitData fail,obj is null"));
            DestroyImmediate(gameObject, true);
            Utility.ClearMemory();
            return;
        }

        nStageID = nStageid;
        // StageMgr is updated first, because the Next button check below asks it for the following
        // stage ID.
        StageMgr.Instance().UpdateCurEnterStage(nStageid, nBuffList);

        UIEventListener.Get(mBtnBack).onClick += OnBtnBackClick;
        UIEventListener.Get(mBtnAgain).onClick += OnBtnAgainClick;
        UIEventListener.Get(mBtnNext).onClick += OnBtnNextClick;

        bool bWin = bResult > 0;
        mWin.SetActive(bWin);
        mLose.SetActive(!bWin);
        mNewRecord.SetActive(bRecond > 0);
        // Next shows only on a win when StageMgr reports a following stage ID above 0.
        mBtnNext.SetActive(bWin && StageMgr.Instance().GetNextChangeID() > 0);

        mStageNum.text = nStageID.ToString();
        // nTime is in milliseconds: 12345 becomes 12.345, which is passed to string 175.
        mTimeText.text = string.Format(StringManager.Instance().Get(175), nTime * 1.0f / 1000);
        mGoldText.text = nGold.ToString();
        // The boss blood label shows only on a loss.
        mBloodText.gameObject.SetActive(!bWin);
        mBloodText.text = nBlood.ToString();

        StartCoroutine(DelayShowStars(nStar, bHistoryStar));
    }

    //星星依次点亮, 本次新得到的星星显示New
    private IEnumerator DelayShowStars(byte nStar, byte bHistoryStar)
    {
        // All five stars are reset first so that none stay lit from the prefab.
        for (int i = 1; i <= 5; i++)
        {
            Transform TFObj = mStarInfo.transform.FindChild("Star" + i);
            if (TFObj != null)
            {
                TFObj.FindChild("FullStar").gameObject.SetActive(false);
                TFObj.FindChild("NewStar").gameObject.SetActive(false);
            }
        }

        // Stars beyond five are ignored; a wait comes before each star, so even the first appears
        // after 0.15 s.
        for (int i = 1; i <= nStar && i <= 5; i++)
        {
            yield return new WaitForSeconds(0.15f);

            Transform TFObj = mStarInfo.transform.FindChild("Star" + i);
            if (TFObj != null)
            {
                TFObj.FindChild("FullStar").gameObject.SetActive(true);
                // Example: with 3 stars and a history of 1, stars 2 and 3 show New.
                TFObj.FindChild("NewStar").gameObject.SetActive(i > bHistoryStar);
            }
        }
    }

    void OnBtnBackClick(GameObject obj)
    {
        // Passing 0 means the hall will not reopen the stage list.
        QuitStage(0);
    }

    void OnBtnAgainClick(GameObject obj)
    {
        QuitStage(nStageID);
    }

    void OnBtnNextClick(GameObject obj)
    {
        QuitStage(StageMgr.Instance().GetNextChangeID());
    }

    //退出房间回大厅, 大厅打开关卡列表并请求要挑战的关卡信息
    private void QuitStage(ushort nAskStageID)
    {
        if (bQuit)
        {
            return;
        }
        bQuit = true;

        // Set before leaving, because HallUIModel.UIIntialize reads it when the hall is rebuilt.
        StageMgr.Instance().mCurAskStageID = nAskStageID;

        Master master = CharacterManager.Instance().GetMaster();
        // While the master is in a room, a quit room request is sent; otherwise the Hall scene is
        // loaded directly.
        if (master != null && master.GetMasterCurRoomID() > 0)
        {
            SocketMessage.SendBegin("login", (uint)PROTOCOL.CS_QUIT_ROOM);
            SocketMessage.SendUint(master.GetAccountID());
            SocketMessage.SendUint(master.GetMasterCurRoomID());
            SocketMessage.SendEnd();
        }
        else
        {
            SceneManager.Instance().SwitchScene("Hall");
        }
    }
}
