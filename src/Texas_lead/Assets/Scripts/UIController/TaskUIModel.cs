/*
 * This panel reads task state from the TaskMgr singleton and shows one of two views: an
 * all-completed view with reward totals, or a not-completed view that fills four TaskItem slots
 * with either the main task or up to four random tasks. Awake resolves the child objects by name
 * and hides everything, then Start draws the current state and subscribes to six TaskMgr events,
 * which OnDestroy removes again. Event handlers refresh single slots or switch views as the
 * manager reports changes. The reset button asks for confirmation at a price that rises with each
 * reset, or offers the pay UI if the master cannot afford it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TaskUIModel : MonoBehaviour
{
    /// <summary>
    /// Inspector references; if any of these seven is unassigned, InitObj logs an error and stops
    /// before building the slot list.
    /// </summary>
    public GameObject mBtnClose;
    public GameObject mAllCompleted;
    public GameObject mNotCompleted;
    public GameObject Task0;
    public GameObject Task1;
    public GameObject Task2;
    public GameObject Task3;

    /// <summary>
    /// These are found by child name under the two view roots in InitObj rather than assigned in
    /// the inspector.
    /// </summary>
    private UILabel mMainTaskDesc;
    private GameObject mMainTaskTips;
    private UILabel mRandomTaskProgress;
    private GameObject mRandomTaskDesc;
    private GameObject mRandomTaskTag;
    private GameObject mBtnReset;
    private UILabel mExpText;
    private UILabel mGoldText;
    private UILabel mRmbText;

    /// <summary>
    /// 任务管理
    /// </summary>
    private TaskMgr mTaskMgr;

    /// <summary>
    /// 任务物体集合
    /// </summary>
    private List<GameObject> mTaskObjList = new List<GameObject>();

    #region 内部方法
    /// <summary>
    /// 初始化任务数据
    /// </summary>
    private void InitTaskData()
    {
        // The finished flag takes priority; only when it is false does the main-versus-random
        // choice happen.
        if (mTaskMgr.bFinishAllTask)
        {
            ShowTaskAllCompleted();
        }
        else
        {
            ShowTaskNotCompleted();
        }
    }

    /// <summary>
    /// 全部任务已完成
    /// </summary>
    private void ShowTaskAllCompleted()
    {
        mAllCompleted.SetActive(true);
        mNotCompleted.SetActive(false);

        DisableAllTaskItem();

        // Rewards are read from the TaskMgr singleton directly, which is the same object cached in
        // mTaskMgr.
        mExpText.text = "+" + TaskMgr.Instance().mAllExpReward.ToString();
        mGoldText.text = "+" + TaskMgr.Instance().mAllGoldReward.ToString();
        mRmbText.text = "+" + TaskMgr.Instance().mAllRmbReward.ToString();
    }

    /// <summary>
    /// 没有完成全部任务
    /// </summary>
    private void ShowTaskNotCompleted()
    {
        mAllCompleted.SetActive(false);
        mNotCompleted.SetActive(true);
        if (mTaskMgr.bMainTask)
        {
            ShowMainTaskData();
        }
        else
        {
            ShowRandomTaskData();
        }
    }

    /// <summary>
    /// 显示主线任务数据
    /// </summary>
    private void ShowMainTaskData()
    {
        // All slots are hidden first, so only slot 0 is visible after the main task is drawn.
        DisableAllTaskItem();

        mMainTaskDesc.gameObject.SetActive(true);
        mMainTaskTips.SetActive(true);
        mRandomTaskProgress.gameObject.SetActive(false);
        mRandomTaskDesc.SetActive(false);
        mRandomTaskTag.SetActive(false);

        TaskData data = mTaskMgr.GetMainTaskData();
        // When there is no main task data, the main layout stays visible with its previous text
        // and every slot remains hidden.
        if (data == null)
        {
            Debug.LogError(string.Format("-----ShowMainTaskData fail,main task data is null"));
            return;
        }

        mMainTaskDesc.text = mTaskMgr.GetMainTaskMainDesc(data.nTaskID);
        // The main task always occupies slot 0.
        SetTaskItem(mTaskObjList[0], data, false);
    }

    /// <summary>
    /// 显示随机任务数据
    /// </summary>
    private void ShowRandomTaskData()
    {
        DisableAllTaskItem();

        mMainTaskDesc.gameObject.SetActive(false);
        mMainTaskTips.SetActive(false);
        mRandomTaskProgress.gameObject.SetActive(true);
        mRandomTaskDesc.SetActive(true);
        mRandomTaskTag.SetActive(true);
        UpdateRandomTaskProgress();

        List<TaskData> randomDataList = mTaskMgr.GetRandomTaskData();

        // Slot layout depends on the count. With 4 tasks they fill slots 0–3 and there is no
        // receive-all entry. With 3, slot 0 becomes the receive-all entry (null data, flag true)
        // and the tasks fill slots 1–3. With 2, slot 3 stays hidden from DisableAllTaskItem. With
        // 0 or more than 4, every slot stays hidden.
        if (randomDataList.Count == 4)
        {
            SetTaskItem(mTaskObjList[0], randomDataList[0], false);
            SetTaskItem(mTaskObjList[1], randomDataList[1], false);
            SetTaskItem(mTaskObjList[2], randomDataList[2], false);
            SetTaskItem(mTaskObjList[3], randomDataList[3], false);
        }
        else if (randomDataList.Count == 3)
        {
            SetTaskItem(mTaskObjList[0], null, true);
            SetTaskItem(mTaskObjList[1], randomDataList[0], false);
            SetTaskItem(mTaskObjList[2], randomDataList[1], false);
            SetTaskItem(mTaskObjList[3], randomDataList[2], false);
        }
        else if (randomDataList.Count == 2)
        {
            SetTaskItem(mTaskObjList[0], null, true);
            SetTaskItem(mTaskObjList[1], randomDataList[0], false);
            SetTaskItem(mTaskObjList[2], randomDataList[1], false);
        }
        else if (randomDataList.Count == 1)
        {
            SetTaskItem(mTaskObjList[0], null, true);
            SetTaskItem(mTaskObjList[1], randomDataList[0], false);
        }
    }

    /// <summary>
    /// 刷新随机任务进度数据
    /// </summary>
    private void UpdateRandomTaskProgress()
    {
        // The label text comes preformatted from TaskMgr; this panel does not compute the progress
        // itself.
        mRandomTaskProgress.text = TaskMgr.Instance().GetRandomTaskTotalProgress();
    }

    /// <summary>
    /// 设置任务物体
    /// </summary>
    /// <param name="taskItem">任务物体</param>
    /// <param name="data">任务数据</param>
    /// <param name="bReceiveAllTask">是否需要显示领取全部任务奖励</param>
    private void SetTaskItem(GameObject taskItem, TaskData data, bool bReceiveAllTask)
    {
        // The slot is shown even if it has no TaskItem component, in which case it keeps whatever
        // content it already had.
        taskItem.SetActive(true);
        TaskItem obj = taskItem.GetComponent<TaskItem>();
        if (obj != null)
        {
            obj.InitTaskData(bReceiveAllTask, data);
        }
    }

    /// <summary>
    /// 初始化物体
    /// </summary>
    void InitObj()
    {
        // The manager is cached before any validation, so OnDestroy can still unsubscribe even
        // when initialisation stops early.
        mTaskMgr = TaskMgr.Instance();

        if (mBtnClose == null || mAllCompleted == null || mNotCompleted == null ||
            Task0 == null || Task1 == null || Task2 == null || Task3 == null)
        {
            Debug.LogError(string.Format("-----TaskUIModel Init fail,obj is null"));
            return;
        }

        // Insertion order defines slot indexes 0–3, which the show methods and event handlers rely
        // on.
        mTaskObjList.Add(Task0);
        mTaskObjList.Add(Task1);
        mTaskObjList.Add(Task2);
        mTaskObjList.Add(Task3);

        Transform tempTransform = null;

        #region 不完全界面物体
        // A missing child leaves its field null, and the combined check below reports it.
        tempTransform = mNotCompleted.transform.FindChild("MainTaskDesc");
        if (tempTransform != null)
        {
            mMainTaskDesc = tempTransform.GetComponent<UILabel>();
        }

        tempTransform = mNotCompleted.transform.FindChild("MainTaskTips");
        if (tempTransform != null)
        {
            mMainTaskTips = tempTransform.gameObject;
        }

        tempTransform = mNotCompleted.transform.FindChild("ProgressText0");
        if (tempTransform != null)
        {
            mRandomTaskProgress = tempTransform.GetComponent<UILabel>();
        }

        tempTransform = mNotCompleted.transform.FindChild("SpriteTaskDesc");
        if (tempTransform != null)
        {
            mRandomTaskDesc = tempTransform.gameObject;
        }

        tempTransform = mNotCompleted.transform.FindChild("SpriteTodayTag");
        if (tempTransform != null)
        {
            mRandomTaskTag = tempTransform.gameObject;
        }
        #endregion

        #region 完成界面物体
        tempTransform = mAllCompleted.transform.FindChild("Button");
        if (tempTransform != null)
        {
            mBtnReset = tempTransform.gameObject;
        }

        tempTransform = mAllCompleted.transform.FindChild("ExpText");
        if (tempTransform != null)
        {
            mExpText = tempTransform.GetComponent<UILabel>();
        }

        tempTransform = mAllCompleted.transform.FindChild("GoldText");
        if (tempTransform != null)
        {
            mGoldText = tempTransform.GetComponent<UILabel>();
        }

        tempTransform = mAllCompleted.transform.FindChild("RMBText");
        if (tempTransform != null)
        {
            mRmbText = tempTransform.GetComponent<UILabel>();
        }
        #endregion

        // Any lookup that failed stops setup here, so both views stay as they are and no button
        // handlers are attached.
        if (mMainTaskDesc == null || mMainTaskTips == null || mRandomTaskProgress == null || mRandomTaskDesc == null || mRandomTaskTag == null ||
            mBtnReset == null || mExpText == null || mGoldText == null || mRmbText == null)
        {
            Debug.LogError(string.Format("-----TaskUIModel Init fail,obj is null"));
            return;
        }

        // Both views start hidden; Start then activates the right one through InitTaskData.
        DisableAllTaskItem();
        mAllCompleted.SetActive(false);
        mNotCompleted.SetActive(false);

        UIEventListener.Get(mBtnClose).onClick += this.OnBtnClose;
        UIEventListener.Get(mBtnReset).onClick += this.OnBtnReset;
    }

    /// <summary>
    /// 禁用任务物体
    /// </summary>
    private void DisableAllTaskItem()
    {
        for (int i = 0; i < mTaskObjList.Count; i++)
        {
            mTaskObjList[i].SetActive(false);
        }
    }
    #endregion

    #region 按钮响应
    /// <summary>
    /// 关闭
    /// </summary>
    /// <param name="obj"></param>
    private void OnBtnClose(GameObject obj)
    {
        // Two specific guide steps are rewritten to their paired step with the same leading number
        // before the panel goes away.
        if (GuideManager.Instance().m_CurrentStep == "18_2_SkillSelectPriseClose")
        {
            GuideManager.Instance().m_CurrentStep = "18_1_GrowPrise";
        }

        if (GuideManager.Instance().m_CurrentStep == "13_2_UpgradeClothClose")
        {
            GuideManager.Instance().m_CurrentStep = "13_1_UpgradeCloth";
        }
        // DestroyImmediate runs OnDestroy at once, so the TaskMgr handlers are detached before the
        // memory cleanup call.
        DestroyImmediate(this.gameObject, true);
        Utility.ClearMemory();
    }

    private void OnBtnReset(GameObject obj)
    {
        // Reset is only offered once every task is finished; otherwise the click does nothing.
        if (TaskMgr.Instance().bFinishAllTask)
        {
            // The price is mResetRand × (mResetCount + 1). For example, with mResetRand 20 and two
            // earlier resets it is 60. Because the test is strictly greater-than, a balance equal
            // to the price is enough.
            int needRmb = TaskMgr.Instance().mTaskCfgData.mResetRand * (TaskMgr.Instance().mResetCount + 1);
            if (needRmb > CharacterManager.Instance().GetMaster().GetMasterRmb())
            {
                GameObject msgBoxUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
                if (msgBoxUI != null)
                {
                    MessageBoxUI obj2 = msgBoxUI.GetComponent<MessageBoxUI>();
                    if (obj2 != null)
                    {
                        string messageString = StringManager.Instance().Get(28);
                        obj2.SetMessageBox(messageString);
                        // Removing the handler before adding it keeps a single subscription if the
                        // same box receives this handler more than once.
                        obj2.OnOkPressed -= OnOpenPayUI;
                        obj2.OnOkPressed += OnOpenPayUI;
                    }
                }
            }
            else
            {
                GameObject msgBoxUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
                if (msgBoxUI != null)
                {
                    MessageBoxUI obj2 = msgBoxUI.GetComponent<MessageBoxUI>();
                    if (obj2 != null)
                    {
                        // The same price formula is recomputed and inserted into string 123 for
                        // the confirmation text.
                        int needRmb1 = TaskMgr.Instance().mTaskCfgData.mResetRand * (TaskMgr.Instance().mResetCount + 1);
                        string messageString = string.Format(StringManager.Instance().Get(123), needRmb1);
                        obj2.SetMessageBox(messageString);
                        obj2.OnOkPressed -= OnResetOK;
                        obj2.OnOkPressed += OnResetOK;
                    }
                }
            }
        }
    }

    private void OnOpenPayUI()
    {
        PayMgr.Instance().OpenPayUI();
    }

    private void OnResetOK()
    {
        Master master = CharacterManager.Instance().GetMaster();
        // Without a master there is no account ID to send, so confirming does nothing.
        if (master == null)
        {
            return;
        }

        UInt32 accountID = master.GetAccountID();
        // The panel is not redrawn here; it changes only when TaskMgr later raises one of the
        // subscribed events.
        TaskMgr.Instance().CS_TASK_RESET(accountID);
    }
    #endregion

    #region 事件响应
    /// <summary>
    /// Unlike ShowMainTaskData, this updates slot 0 in place and does not hide the other slots.
    /// </summary>
    private void MainTaskStatusChangeEvent(TaskData data)
    {
        mMainTaskDesc.gameObject.SetActive(true);
        mMainTaskTips.SetActive(true);
        mRandomTaskProgress.gameObject.SetActive(false);
        mRandomTaskDesc.SetActive(false);
        mRandomTaskTag.SetActive(false);

        mMainTaskDesc.text = mTaskMgr.GetMainTaskMainDesc(data.nTaskID);
        TaskItem obj = mTaskObjList[0].GetComponent<TaskItem>();
        if (obj != null)
        {
            obj.UpdateMainTaskData(data);
        }
    }

    /// <summary>
    /// This rebuilds the whole not-completed view, including the main-versus-random choice.
    /// </summary>
    private void RandomTaskInitEvent()
    {
        ShowTaskNotCompleted();
    }

    /// <summary>
    /// The ID is passed to every slot's TaskItem instead of looking up the slot that shows that
    /// task.
    /// </summary>
    private void RandomTaskRewardOKEvent(UInt32 nTaskid, TaskData nextData)
    {
        for (int i = 0; i < mTaskObjList.Count; i++)
        {
            TaskItem obj = mTaskObjList[i].GetComponent<TaskItem>();
            if (obj != null)
            {
                obj.UpdateRandomTaskSuccessGetReward(nTaskid, nextData);
            }
        }
    }

    /// <summary>
    /// Every slot receives the completed task ID in the same broadcast fashion.
    /// </summary>
    private void RandomTaskCompleteEvent(UInt32 nTaskid)
    {
        for (int i = 0; i < mTaskObjList.Count; i++)
        {
            TaskItem obj = mTaskObjList[i].GetComponent<TaskItem>();
            if (obj != null)
            {
                obj.SetRandomCompleted(nTaskid);
            }
        }
    }

    /// <summary>
    /// The counts are not used; the label is refreshed from TaskMgr's own progress text.
    /// </summary>
    private void RandomTaskProgressEvent(byte curCount, byte maxCount)
    {
        UpdateRandomTaskProgress();
    }

    private void RandomTaskCompleteAllEvent()
    {
        ShowTaskAllCompleted();
    }
    #endregion

    #region MONO
    /// <summary>
    /// Setup runs in Awake so the fields and slot list exist before OnEnable and Start run on this
    /// object.
    /// </summary>
    void Awake()
    {
        InitObj();
    }

    void Start()
    {
        // The first draw happens before subscribing, so events raised from now on update an
        // already drawn panel.
        InitTaskData();

        mTaskMgr.MainTaskStatusChangeEvent += MainTaskStatusChangeEvent;
        mTaskMgr.RandomTaskInitEvent += RandomTaskInitEvent;
        mTaskMgr.RandomTaskRewardOKEvent += RandomTaskRewardOKEvent;
        mTaskMgr.RandomTaskCompleteEvent += RandomTaskCompleteEvent;
        mTaskMgr.RandomTaskProgressEvent += RandomTaskProgressEvent;
        mTaskMgr.RandomTaskCompleteAllEvent += RandomTaskCompleteAllEvent;
    }
    void OnEnable()
    {
        // Opening the panel advances guide steps. Each new value matches none of the later checks,
        // so at most one step moves per enable.
        if (GuideManager.Instance().m_CurrentStep == "14_1_ShowRenwu")
        {
            Debug.Log("QuestModel OnEnable 14_2_ShowQuest");
            GuideManager.Instance().m_CurrentStep = "14_2_ShowQuest";
        }
        if (GuideManager.Instance().m_CurrentStep == "15_1_MissionAComplish")
        {
            GuideManager.Instance().m_CurrentStep = "15_2_ShowQuest";
        }
        if (GuideManager.Instance().m_CurrentStep == "16_1_SkillSelect")
        {
            GuideManager.Instance().m_CurrentStep = "16_2_ShowQuest";
        }
        if (GuideManager.Instance().m_CurrentStep == "17_1_GetSkillSelectPrise")
        {
            GuideManager.Instance().m_CurrentStep = "17_2_ShowQuest";
        }
    }
    void OnDestroy()
    {
        // All six handlers are detached so TaskMgr does not keep invoking this destroyed panel.
        if (mTaskMgr != null)
        {
            mTaskMgr.MainTaskStatusChangeEvent -= MainTaskStatusChangeEvent;
            mTaskMgr.RandomTaskInitEvent -= RandomTaskInitEvent;
            mTaskMgr.RandomTaskRewardOKEvent -= RandomTaskRewardOKEvent;
            mTaskMgr.RandomTaskCompleteEvent -= RandomTaskCompleteEvent;
            mTaskMgr.RandomTaskProgressEvent -= RandomTaskProgressEvent;
            mTaskMgr.RandomTaskCompleteAllEvent -= RandomTaskCompleteAllEvent;
        }
    }
    #endregion
}
