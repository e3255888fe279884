/*
 * Drives one task row in the task panel. InitTaskData and the update methods copy a TaskData into
 * private fields, and ShowMainTask or ShowRandomTask then fill the row with rewards and text from
 * TaskMgr. OnBtnGo acts on the task kind and its state. In state 1 it plays a one-second reward
 * flash and then sends the reward request. In state 0 it either switches the hall to another UI
 * for a main task or opens a confirm box for a random task. Replies come back through
 * SetRandomCompleted, UpdateMainTaskData and UpdateRandomTaskSuccessGetReward. Awake must run
 * first, since it caches TaskMgr and the account id and hooks up the click handler.
 */
using System.Collections;
using UnityEngine;

public class TaskItem : MonoBehaviour
{
    /// <summary>
    /// Panel root that MainTaskGo destroys after it has switched the hall to another UI.
    /// </summary>
    public GameObject mMainUI;
    public TaskUIModel mTaskModel;
    public GameObject mBtnGo;
    public UIButton mBtnGoUB;
    public UISprite mUSBtnGO;

    public GameObject mExpImg;
    /// <summary>
    /// The Eff widgets copy the text and sprites of their plain counterparts and are shown only
    /// during the one-second flash in DelayShowTextEff.
    /// </summary>
    public GameObject mExpImgEff;
    public UILabel mExpULEff;
    public UILabel mExpUL;
    public UISprite mAward2Img;
    public UISprite mAward2ImgEff;
    public UILabel mAward2UL;
    public UILabel mAward2ULEff;

    public UILabel mTaskMainDesc;
    public UILabel mTaskDesc;
    public UISprite mCompleteImg;

    private TaskMgr mTaskMgr;
    private bool mReceiveAllTask = false;
    private bool bMainTask = false;
    private uint nTaskID = 0;
    /// <summary>
    /// The show methods treat 0 as not reached and any other value as reached, but OnBtnGo acts
    /// only on 0 and 1.
    /// </summary>
    private byte nTaskState = 0;
    private uint nTaskValue = 0;
    /// <summary>
    /// Passed only to GetRandomTaskReward; main task rewards depend on the id alone.
    /// </summary>
    private byte nTaskReward = 0;

    private string strGoldIcon = "Goldcoin";
    private string strRmbIcon = "Diamond";
    private string strWeidacheng = "weidacheng";
    private string strYidacheng = "daocheng";
    private string strLingqu = "lingqujiangli";
    private string strZuobi = "zuobi";
    private string strQuwancheng = "quwancheng";
    /// <summary>
    /// Set once in Awake from the master character and used as the account for reward requests.
    /// </summary>
    private uint nAccount = 0;

    // init task
    public void InitTaskData(bool bReceiveAllTask, TaskData data)
    {
        mReceiveAllTask = bReceiveAllTask;
        // When every task has been received, data is ignored and may be null.
        if (mReceiveAllTask == true)
        {
            ShowAllTaskReceiveOver();
            return;
        }
        if (data == null)
        {
            Debug.LogError(string.Format("-----InitTaskData fail,data is null"));
            return;
        }

        bMainTask = data.bMainTask;
        nTaskID = data.nTaskID;
        nTaskState = data.nTaskState;
        nTaskValue = data.nTaskValue;
        nTaskReward = data.nTaskReward;
        if (bMainTask == true)
        {
            ShowMainTask();
        }
        else
        {
            ShowRandomTask();
        }
    }

    // show main task
    private void ShowMainTask()
    {
        // Hides every widget first, including the title and Eff widgets, so a row reused for
        // another task starts clean.
        ShowAllActiveFalse();

        mBtnGo.SetActive(true);
        mCompleteImg.gameObject.SetActive(true);
        mExpUL.gameObject.SetActive(true);
        mExpImg.gameObject.SetActive(true);
        mAward2UL.gameObject.SetActive(true);
        mAward2Img.gameObject.SetActive(true);
        mTaskDesc.gameObject.SetActive(true);

        if (nTaskState == 0)
        {
            mCompleteImg.spriteName = strWeidacheng;
            mUSBtnGO.spriteName = strQuwancheng;
        }
        else
        {
            mCompleteImg.spriteName = strYidacheng;
            mUSBtnGO.spriteName = strLingqu;
        }

        // The out values start at zero, so a reward TaskMgr leaves unset reads as none.
        int mExp = 0;
        int mGold = 0;
        int mRmb = 0;
        mTaskMgr.GetMainTaskReward(nTaskID, ref mExp, ref mGold, ref mRmb);
        mExpUL.text = mExp.ToString();
        mExpULEff.text = mExp.ToString();
        if (mGold > 0)
        {
            mAward2UL.text = mGold.ToString();
            mAward2ULEff.text = mGold.ToString();
            mAward2Img.spriteName = strGoldIcon;
            mAward2ImgEff.spriteName = strGoldIcon;
        }
        // If both gold and Rmb are positive, this block runs second and wins. For example, gold 50
        // and Rmb 10 show 10 with the Diamond icon. If neither is positive, the second slot keeps
        // its previous text and sprite.
        if (mRmb > 0)
        {
            mAward2UL.text = mRmb.ToString();
            mAward2ULEff.text = mRmb.ToString();
            mAward2Img.spriteName = strRmbIcon;
            mAward2ImgEff.spriteName = strRmbIcon;
        }

        mTaskDesc.text = mTaskMgr.GetMainTaskDesc(nTaskID);
    }

    // show random task
    private void ShowRandomTask()
    {
        // Same layout as the main task. It differs in the state 0 button sprite, the reward lookup
        // that also takes nTaskReward, and the progress suffix on the description.
        ShowAllActiveFalse();

        mBtnGo.SetActive(true);
        mCompleteImg.gameObject.SetActive(true);
        mExpUL.gameObject.SetActive(true);
        mExpImg.gameObject.SetActive(true);
        mAward2UL.gameObject.SetActive(true);
        mAward2Img.gameObject.SetActive(true);
        mTaskDesc.gameObject.SetActive(true);

        if (nTaskState == 0)
        {
            mCompleteImg.spriteName = strWeidacheng;
            mUSBtnGO.spriteName = strZuobi;
        }
        else
        {
            mCompleteImg.spriteName = strYidacheng;
            mUSBtnGO.spriteName = strLingqu;
        }

        int mExp = 0;
        int mGold = 0;
        int mRmb = 0;
        mTaskMgr.GetRandomTaskReward(nTaskID, nTaskReward, ref mExp, ref mGold, ref mRmb);
        mExpUL.text = mExp.ToString();
        mExpULEff.text = mExp.ToString();
        if (mGold > 0)
        {
            mAward2UL.text = mGold.ToString();
            mAward2ULEff.text = mGold.ToString();
            mAward2Img.spriteName = strGoldIcon;
            mAward2ImgEff.spriteName = strGoldIcon;
        }
        if (mRmb > 0)
        {
            mAward2UL.text = mRmb.ToString();
            mAward2ULEff.text = mRmb.ToString();
            mAward2Img.spriteName = strRmbIcon;
            mAward2ImgEff.spriteName = strRmbIcon;
        }

        // An empty progress string shows the description alone. Otherwise the progress is appended
        // in green with NGUI color tags, so desc "Win" and progress "2/5" become "Win
        // [00ff00](2/5)[-]".
        string strTaskProgress = TaskMgr.Instance().GetRandomTaskProgress(nTaskID);
        if (strTaskProgress == string.Empty)
        {
            mTaskDesc.text = TaskMgr.Instance().GetRandomTaskDesc(nTaskID);
        }
        else
        {
            string desc = TaskMgr.Instance().GetRandomTaskDesc(nTaskID);
            string randomTaskDesc = string.Format("{0}  [00ff00]({1})[-]", desc, strTaskProgress);
            mTaskDesc.text = randomTaskDesc;
        }
    }
    
    // on check button
    private void OnBtnGo(GameObject obj)
    {
        // Moves the tutorial on when it sits at one of three quest steps. None of the new step
        // values matches a later check, so at most one rewrite happens per click.
        if (GuideManager.Instance().m_CurrentStep == "17_2_ShowQuest")
        {
            GuideManager.Instance().m_CurrentStep = "18_2_SkillSelectPriseClose";
        }
		if (GuideManager.Instance().m_CurrentStep == "15_2_ShowQuest")
		{
			GuideManager.Instance().m_CurrentStep = "13_2_UpgradeClothClose";
		}
		if (GuideManager.Instance().m_CurrentStep == "14_2_ShowQuest")
		{
			GuideManager.Instance().m_CurrentStep = "14_3_ShopTab";
		}
        if (bMainTask == true)
        {
            if (nTaskState == 1)
            {
                // Stopping by name first means a repeated click restarts the flash instead of
                // running two copies.
                StopCoroutine("DelayShowTextEff");
                StartCoroutine("DelayShowTextEff");
                return;
            }

            if (nTaskState == 0)
            {
                MainTaskGo();
                return;
            }
        }
        else
        {
            if (nTaskState == 1)
            {
                StopCoroutine("DelayShowTextEff");
                StartCoroutine("DelayShowTextEff");
            }
            else
            {
                if (nTaskState == 0)
                {
                    // mCheat is compared with the master's Rmb balance. If it is too high,
                    // MessageBoxUI1 shows string 28 and OK opens the pay UI. Otherwise
                    // MessageBoxUI2 shows string 124 with the cost, and OK sends the cheat
                    // request.
                    if (TaskMgr.Instance().mTaskCfgData.mCheat > CharacterManager.Instance().GetMaster().GetMasterRmb())
                    {
                        GameObject goMessageBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
                        if (goMessageBox != null)
                        {
                            MessageBoxUI mMessageBoxUI = goMessageBox.GetComponent<MessageBoxUI>();
                            if (mMessageBoxUI != null)
                            {
                                string strMessage = StringManager.Instance().Get(28);
                                mMessageBoxUI.SetMessageBox(strMessage);
                                // Removing before adding keeps a single OnOpenPayUI subscription
                                // on this box.
                                mMessageBoxUI.OnOkPressed -= OnOpenPayUI;
                                mMessageBoxUI.OnOkPressed += OnOpenPayUI;
                            }
                        }
                    }
                    else
                    {
                        GameObject goMessageBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
                        if (goMessageBox != null)
                        {
                            MessageBoxUI mMessageBoxUI = goMessageBox.GetComponent<MessageBoxUI>();
                            if (mMessageBoxUI != null)
                            {
                                string strMessage = string.Format(StringManager.Instance().Get(124),TaskMgr.Instance().mTaskCfgData.mCheat);
                                mMessageBoxUI.SetMessageBox(strMessage);
                                mMessageBoxUI.OnOkPressed += OnRandomZuobi;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Disables the button for the whole flash so a second claim cannot start. Only
    /// UpdateMainTaskData and UpdateRandomTaskSuccessGetReward turn it back on. The reward request
    /// goes out only after the effects are hidden.
    /// </summary>
    private IEnumerator DelayShowTextEff()
    {
        mBtnGoUB.isEnabled = false;

        mExpImgEff.gameObject.SetActive(true);
        mExpULEff.gameObject.SetActive(true);
        mAward2ImgEff.gameObject.SetActive(true);
        mAward2ULEff.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        mExpImgEff.gameObject.SetActive(false);
        mExpULEff.gameObject.SetActive(false);
        mAward2ImgEff.gameObject.SetActive(false);
        mAward2ULEff.gameObject.SetActive(false);

        if (mTaskMgr != null)
        {
            mTaskMgr.CS_TASK_REWARD(nAccount, nTaskID);
        }
    }
    
    // open pay ui
    private void OnOpenPayUI()
    {
        PayMgr.Instance().OpenPayUI();
    }

    // random zuobi complete
    private void OnRandomZuobi()
    {
        // Reads the account id live from the master rather than using nAccount, and returns
        // without a request when there is no master.
        Master mMaster = CharacterManager.Instance().GetMaster();
        if (mMaster == null)
        {
            return;
        }
        mTaskMgr.CS_TASK_CHEAT(mMaster.GetAccountID(), nTaskID);
    }
    
    // skip to another UI
    private void MainTaskGo()
    {
        // Maps the finish type to a hall button. Three types share OnStartClickNotice. Nothing
        // happens unless the current scene is a HallScene.
        TaskFinish mTaskFinish = mTaskMgr.GetMainTaskType(nTaskID);
        switch (mTaskFinish)
        {
            case TaskFinish.TASK_FINISH_UP_LEVEL:
                {
                    HallScene mHallScene = SceneManager.Instance().GetCurScene() as HallScene;
                    if (mHallScene != null)
                    {
                        mHallScene.mHallUIModel.OnMode2Click(null);
                    }
                }
                break;
            case TaskFinish.TASK_FINISH_BUY_DRESS:
                {
                    HallScene mHallScene = SceneManager.Instance().GetCurScene() as HallScene;
                    if (mHallScene != null)
                    {
                        mHallScene.mHallUIModel.NoticeShopBtnClick();
                    }
                }
                break;
            case TaskFinish.TASK_FINISH_CHANGE_SKILL:
                {
                    HallScene mHallScene = SceneManager.Instance().GetCurScene() as HallScene;
                    if (mHallScene != null)
                    {
                        mHallScene.mHallUIModel.OnAblityButtonClick(null);
                    }
                }
                break;
            case TaskFinish.TASK_FINISH_USE_SKILL:
                {
                    HallScene mHallScene = SceneManager.Instance().GetCurScene() as HallScene;
                    if (mHallScene != null)
                    {
                        mHallScene.mHallUIModel.OnStartClickNotice();
                    }
                }
                break;
            case TaskFinish.TASK_FINISH_BEYOND_MYSELF:
                {
                    HallScene mHallScene = SceneManager.Instance().GetCurScene() as HallScene;
                    if (mHallScene != null)
                    {
                        mHallScene.mHallUIModel.OnStartClickNotice();
                    }
                }
                break;
            case TaskFinish.TASK_FINISH_USEITEM:
                {
                    HallScene mHallScene = SceneManager.Instance().GetCurScene() as HallScene;
                    if (mHallScene != null)
                    {
                        mHallScene.mHallUIModel.OnStartClickNotice();
                    }
                }
                break;
        }

        // Runs even when no case matched or the scene was not a HallScene, so the panel closes
        // either way.
        GameObject.DestroyImmediate(mMainUI, true);
        Utility.ClearMemory();
    }

    // complete
    public void SetRandomCompleted(uint ntaskid)
    {
        // Ignores completions meant for other rows. Setting state 1 makes the next click claim the
        // reward, and the progress text is rebuilt the same way as in ShowRandomTask.
        if (ntaskid != nTaskID)
        {
            return;
        }
        nTaskState = 1;
        mCompleteImg.spriteName = strYidacheng;
        mUSBtnGO.spriteName = strLingqu;

        string strTaskProgress = TaskMgr.Instance().GetRandomTaskProgress(nTaskID);
        if (strTaskProgress == string.Empty)
        {
            mTaskDesc.text = TaskMgr.Instance().GetRandomTaskDesc(nTaskID);
        }
        else
        {
            string desc = TaskMgr.Instance().GetRandomTaskDesc(nTaskID);
            string randomTaskDesc = string.Format("{0}  [00ff00]({1})[-]", desc, strTaskProgress);
            mTaskDesc.text = randomTaskDesc;
        }
    }

    // show all task receive over
    public void ShowAllTaskReceiveOver()
    {
        // Clearing the id means id-matched callbacks for the previous task no longer apply to this
        // row.
        nTaskID = 0;
        ShowAllActiveFalse();
        // The title text was set in Awake from string 239, formatted with mRandomTaskMaxCount.
        mTaskMainDesc.gameObject.SetActive(true);
        mReceiveAllTask = true;
    }

    // show active false
    private void ShowAllActiveFalse()
    {
        mBtnGo.SetActive(false);
        mExpImg.SetActive(false);
        mExpImgEff.SetActive(false);
        mExpULEff.gameObject.SetActive(false);
        mExpUL.gameObject.SetActive(false);
        mAward2Img.gameObject.SetActive(false);
        mAward2ImgEff.gameObject.SetActive(false);
        mAward2UL.gameObject.SetActive(false);
        mAward2ULEff.gameObject.SetActive(false);
        mTaskDesc.gameObject.SetActive(false);
        mCompleteImg.gameObject.SetActive(false);
        mTaskMainDesc.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike the random-task callbacks, this does no id match and no null check. It re-enables the
    /// button that DelayShowTextEff disabled.
    /// </summary>
    public void UpdateMainTaskData(TaskData data)
    {
        bMainTask = data.bMainTask;
        nTaskID = data.nTaskID;
        nTaskState = data.nTaskState;
        nTaskValue = data.nTaskValue;
        nTaskReward = data.nTaskReward;
        mBtnGoUB.isEnabled = true;
        ShowMainTask();
    }

    public void UpdateRandomTaskSuccessGetReward(uint nTaskid, TaskData nextdata)
    {
        // Only the row whose current task was claimed reacts.
        if (nTaskID != nTaskid)
        {
            return;
        }

        // A null next task means none are left, so the row switches to the all-received title.
        if (nextdata == null)
        {
            nTaskID = 0;
            ShowAllTaskReceiveOver();
        }
        else
        {
            // Passing false routes by nextdata.bMainTask, so the next task can be either kind.
            InitTaskData(false, nextdata);
        }

        mBtnGoUB.isEnabled = true;
    }


    /// <summary>
    /// Caches TaskMgr before the widget check. If any listed widget reference is missing, it logs
    /// and returns before nAccount, the title and the click handler are set, and the row never
    /// responds to clicks.
    /// </summary>
    void Awake()
    {
        mTaskMgr = TaskMgr.Instance();
        if (mBtnGo == null
            || mBtnGoUB == null
            || mExpImgEff == null
            || mExpULEff == null
            || mExpUL == null
            || mAward2Img == null
            || mAward2ImgEff == null
            || mAward2UL == null
            || mAward2ULEff == null
            || mTaskMainDesc == null
            || mTaskDesc == null
            || mCompleteImg == null
            || mExpImg == null
            || mUSBtnGO == null)
        {
            Debug.LogError(string.Format("-----TaskItem obj is null"));
            return;
        }
        // Calls GetAccountID on the master without a null check, so a master must already exist.
        nAccount = CharacterManager.Instance().GetMaster().GetAccountID();
        ShowAllActiveFalse();
        string strTitle = StringManager.Instance().Get(239);
        strTitle = string.Format(strTitle, TaskMgr.Instance().mRandomTaskMaxCount);
        mTaskMainDesc.text = strTitle;
        // onClick passes the button GameObject, which OnBtnGo does not use.
        UIEventListener.Get(mBtnGo).onClick += OnBtnGo;
    }
}
