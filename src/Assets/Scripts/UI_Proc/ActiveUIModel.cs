/*
 * Builds a tabbed info panel with three toggles: an activity list, an update log and a code-entry
 * page. OnInit wires the close button, the shared toggle handler and the code submit button. Start
 * registers the object for SC_ACTIVATION_KEY when the "login" socket is connected. Switching tabs
 * destroys every tagged list item, then either rebuilds the list from ActiveMgr or UpdateLogMgr or
 * shows the code page. A submitted code goes out on the "login" socket, and the submit button
 * stays disabled until UpdateActivationResult re-enables it and shows the result text.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActiveUIModel : MonoBehaviour
{
    public UIToggle m_activeInfoBtn;
    public UIToggle m_updataInfoBtn;
    public UIToggle m_CodeBtn;

    public GameObject mCodeObj;

    public GameObject m_CloseBtn;
    public UITable m_UITable;
    public GameObject mActiveItem;
    public GameObject mUpdateLogItem;
    public UIDraggablePanel mDraggablePanel;
    public UILabel mQQGroup;
    /// <summary>
    /// OnStateChange finds old entries by this tag, so instantiated items are removed only if their
    /// prefab carries it.
    /// </summary>
    private string s_ItemTag = "ActivitiesItem";
    private GameObject mGetCode;
    private UIButton mUIGetCodeBtn;
    private UILabel mCodeTips;
    private UIInput mInputCode;

    /// <summary>
    /// Nothing on the panel responds until this runs, because the click and toggle handlers are
    /// attached here. If InitUIObj fails, the panel stays without handlers.
    /// </summary>
    public void OnInit()
    {
        if (!InitUIObj())
        {
            return;
        }
    }

    private bool InitUIObj()
    {
        // Every serialized reference the panel needs is checked before anything is wired. If any
        // one is missing, no handler is attached and false is returned.
        if (m_activeInfoBtn == null || m_updataInfoBtn == null || m_CloseBtn == null
            || m_UITable == null || mActiveItem == null || mUpdateLogItem == null 
            || m_CodeBtn == null || mCodeObj == null || mQQGroup == null)
        {
            Debug.LogError("ActiveUIModel init uiobj fail");
            return false;
        }

        UIEventListener.Get(m_CloseBtn).onClick += OnClickClose;

        // All three toggles share one handler, which reads the toggle values to decide which tab
        // to show.
        EventDelegate.Add(m_activeInfoBtn.onChange, OnStateChange);
        EventDelegate.Add(m_updataInfoBtn.onChange, OnStateChange);		
        EventDelegate.Add(m_CodeBtn.onChange, OnStateChange);

        // The code tab's toggle is shown only when BaseCfgMgr allows codes, and hidden otherwise.
        if (BaseCfgMgr.Instance().CanShowCode())
        {
            m_CodeBtn.gameObject.SetActive(true);
        }
        else
        {
            m_CodeBtn.gameObject.SetActive(false);
        }

        // mGetCode and mUIGetCodeBtn come from the same "ButtonOK" child. The GameObject takes the
        // click listener, and the UIButton is disabled and re-enabled around a request.
        mGetCode = mCodeObj.transform.FindChild("ButtonOK").gameObject;
        mUIGetCodeBtn = mCodeObj.transform.FindChild("ButtonOK").GetComponent<UIButton>();
        mCodeTips = mCodeObj.transform.FindChild("SuccTips").GetComponent<UILabel>();
        mInputCode = mCodeObj.transform.FindChild("Input").GetComponent<UIInput>();

        if (mGetCode == null || mCodeTips == null || mInputCode == null)
        {
            Debug.LogError("ActiveUIModel init uiobj fail");
            return false;
        }

        UIEventListener.Get(mGetCode).onClick += OnGetCodeClick;

        // String 203 is used as a format with one placeholder. A platform id of exactly "110"
        // fills it with the first value, and any other id fills it with the second.
        string qqStr = StringManager.Instance().Get(203);
        if (BaseCfgMgr.Instance().mPlatfromId == "110")
        {
            qqStr = string.Format(qqStr, "100000001");
        }
        else
        {
            qqStr = string.Format(qqStr, "100000002");
        }
        mQQGroup.text = qqStr;

        return true;
    }

    void OnClickClose(GameObject obj)
    {
        // The whole panel object is destroyed, not just hidden, and then Utility is asked to clear
        // memory. Showing the panel again needs a new instance and a new OnInit call.
        GameObject.Destroy(gameObject);
        Utility.ClearMemory();
    }

    private void OnClickActiveInfoBtn()
    {
        if (mCodeObj != null)
        {
            mCodeObj.SetActive(false);
        }
        // OnStateChange has already cleared the list before calling this, so this only hides the
        // code page and fills the activity entries.
        UpdateShowActiveInfo();
    }

    private void OnClickUpdateInfoBtn()
    {
        if (mCodeObj != null)
        {
            mCodeObj.SetActive(false);
        }
        UpdateShowLogInfo();
    }

    /// <summary>
    /// 点击礼包码按钮事件
    /// </summary>
    private void OnClickCodeBtn()
    {
        if (mCodeObj != null)
        {
            // Opening the code page clears the previous tip and input, so an old result is not
            // shown next to a new code.
            mCodeObj.SetActive(true);

            ClearCodeInfo();
        }
    }

    private void OnGetCodeClick(GameObject obj)
    {
        // StripSymbols removes NGUI markup from the typed text. If nothing remains, no message is
        // sent and the button stays enabled.
        string code = NGUIText.StripSymbols(mInputCode.value);
        if (!string.IsNullOrEmpty(code))
        {
            // The message is begun with id 20171 on the "login" socket, carries the code string,
            // and is closed by SendEnd. The three calls must stay in this order.
            SocketMessage.SendBegin("login", 20171u); //协议号
            SocketMessage.SendString(code);//礼包码
            SocketMessage.SendEnd();//结束

            // Disabling the button blocks repeat submits until UpdateActivationResult runs, and
            // clearing the tip removes the previous result.
            mUIGetCodeBtn.isEnabled = false;
            mCodeTips.text = string.Empty;

            Debug.Log(string.Format("-----CS_ACTIVATION_KEY[{0}]---", code));
        }
    }

    public void UpdateActivationResult(byte bResult)
    {
        if (mUIGetCodeBtn != null)
        {
            // The button is re-enabled before the label check, so it recovers even when mCodeTips
            // is missing.
            mUIGetCodeBtn.isEnabled = true;
        }

        if (mCodeTips == null)
        {
            return;
        }
        //礼包激活协议返回码 0: 失败 1: 成功
        if (bResult > (byte)0)
        {
            // Any nonzero byte, not just 1, counts as success and shows string 184. Only 0 shows
            // string 183.
            mCodeTips.text = StringManager.Instance().Get(184);
        }
        else
        {
            mCodeTips.text = StringManager.Instance().Get(183);
        }
    }

    private void ClearCodeInfo()
    {
        if (mCodeTips == null || mInputCode == null)
        {
            return;
        }
        mCodeTips.text = string.Empty;
        mInputCode.value = string.Empty;
    }

    void OnStateChange()
    {
        // onChange also fires for the toggle that turns off. Ignoring that call stops a tab switch
        // from clearing and rebuilding the list twice.
        if (!UIToggle.current.value)
            return;

        //清理
        GameObject[] items = GameObject.FindGameObjectsWithTag(s_ItemTag);

        // DestroyImmediate removes the old items at once, so the rebuild and the table reposition
        // do not see them. Destroy would keep them until the end of the frame.
        for (int i = 0; i < items.Length; ++i)
        {
            GameObject.DestroyImmediate(items[i]);
        }
        // This is set even when no new items follow, so the table lays itself out again after
        // clearing.
        m_UITable.repositionNow = true;

        // The toggles are checked in order: activity first, then update log, then the code page.
        // If none is on, the list just stays empty.
        if (m_activeInfoBtn.value)
        {
            OnClickActiveInfoBtn();
        }
        else if (m_updataInfoBtn.value)
        {
            OnClickUpdateInfoBtn();
        }
        else if (m_CodeBtn.value)
        {
            OnClickCodeBtn();
        }
    }

    private void UpdateShowLogInfo()
    {
        // A null list is logged as an error, although the message names ActiveMgr. An empty list
        // leaves the table empty without a message.
        List<UpdateLogInfoNode> updateLogInfoList = UpdateLogMgr.Instance().GetUpdateLogInfo();
        if (updateLogInfoList == null)
        {
            Debug.LogError("ActiveMgr->mActiveInfoList is null");
            return;
        }
        if (updateLogInfoList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < updateLogInfoList.Count; ++i)
        {
            string title = updateLogInfoList[i].title;
            string description = updateLogInfoList[i].description;

            // Each log entry is cloned from mUpdateLogItem and filled through its "Title" and
            // "Content" children. A missing child or label leaves that height at 0.
            GameObject obj = (GameObject)Instantiate(mUpdateLogItem);
            if (obj != null)
            {
                int contentHeight = 0;
                int titleHeight = 0;
                Transform contentTransform = obj.transform.FindChild("Title");
                if (contentTransform != null)
                {
                    UILabel label = contentTransform.GetComponent<UILabel>();
                    if (label != null)
                    {
                        label.text = title;
                        titleHeight = label.height;
                    }
                }
                contentTransform = obj.transform.FindChild("Content");
                if (contentTransform != null)
                {
                    UILabel label = contentTransform.GetComponent<UILabel>();
                    if (label != null)
                    {
                        label.text = description;
                        contentHeight = label.height;
                    }
                }

                // If both heights are 0, the method returns at once, so this entry and every later
                // one are not added to the table.
                if (contentHeight + titleHeight <= 0)
                {
                    Debug.LogError("contentHeight + titleHeight + = " + (contentHeight + titleHeight));
                    return;
                }

                contentTransform = obj.transform.FindChild("Sprite");
                if (contentTransform != null)
                {
                    UISprite spr = contentTransform.GetComponent<UISprite>();
                    if (spr != null)
                    {
                        // The background grows with the text. For example, a title height of 24
                        // and a content height of 80 give 24 + 80 + 20 = 124.
                        spr.height = contentHeight + titleHeight + 20;
                    }
                }

                // This adds a collider fitted to the item's widgets. It comes after the sprite is
                // resized, so the new height is included.
                NGUITools.AddWidgetCollider(obj, true);
                // Setting transform.parent keeps the world position and scale, so the local
                // position and scale are set afterwards to place the item in the table's space.
                obj.transform.parent = m_UITable.transform;
                obj.transform.localPosition = new Vector3(0, 0, -1);
                obj.transform.localScale = new Vector3(1, 1, 1);
            }
            // This runs once per entry, so the table and the drag panel are reset each time an
            // item is added.
            m_UITable.repositionNow = true;
            mDraggablePanel.ResetPosition();
        }
    }

    private void UpdateShowActiveInfo()
    {
        // A null or empty list is handled the same way as the update log list.
        List<ActiveInfoNode> activeInfoList = ActiveMgr.Instance().GetActiveInfo();
        if (activeInfoList == null)
        {
            Debug.LogError("ActiveMgr->mActiveInfoList is null");
            return;
        }
        if (activeInfoList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < activeInfoList.Count; ++i)
        {
            GameObject obj = (GameObject)Instantiate(mActiveItem);
            if (obj != null)
            {
                int nContentHeight = 0;
                int nTitleHeight = 0;
                int nActiveObjHeight = 0;
                int nActiveTimeHeight = 0;

                Transform contentTransform = obj.transform.FindChild("Content");
                if (contentTransform != null)
                {
                    UILabel label = contentTransform.GetComponent<UILabel>();
                    if (label != null)
                    {
                        // String 144 wraps the description, and each "@#" becomes a line break.
                        // For example, "A@#B" shows on two lines.
                        string strContent = string.Format(StringManager.Instance().Get(144), activeInfoList[i].description);
                        label.text = strContent.Replace("@#", "\n");
                        nContentHeight = label.height;
                    }
                }

                contentTransform = obj.transform.FindChild("Title");
                if (contentTransform != null)
                {
                    UILabel label = contentTransform.GetComponent<UILabel>();
                    if (label != null)
                    {
                        label.text = activeInfoList[i].name;
                        nTitleHeight = label.height;
                    }
                }

                contentTransform = obj.transform.FindChild("Content_time");
                if (contentTransform != null)
                {
                    UILabel label = contentTransform.GetComponent<UILabel>();
                    if (label != null)
                    {
                        // Begin and end times are Unix times converted by Utility.FROM_UNIXTIME.
                        // String 142 takes ten values, the year, month, day, hour and minute of
                        // each time, with hours and minutes zero-padded.
                        System.DateTime beginTime = Utility.FROM_UNIXTIME(activeInfoList[i].beginTime);
                        System.DateTime endTime = Utility.FROM_UNIXTIME(activeInfoList[i].endTime);

                        string strContent = string.Format(StringManager.Instance().Get(142),
                                                            beginTime.Year,
                                                            beginTime.Month,
                                                            beginTime.Day,
                                                            FormatTime(beginTime.Hour),
                                                            FormatTime(beginTime.Minute),
                                                            endTime.Year,
                                                            endTime.Month,
                                                            endTime.Day,
                                                            FormatTime(endTime.Hour),
                                                            FormatTime(endTime.Minute));

                        label.text = strContent;
                        nActiveTimeHeight = label.height;
                    }
                }

                contentTransform = obj.transform.FindChild("Content_object");
                if (contentTransform != null)
                {
                    UILabel label = contentTransform.GetComponent<UILabel>();
                    if (label != null)
                    {
                        // The switch gives text (string 148) only for ACTIVE_OBJ_ALL. Any other
                        // type leaves str0bj null, and string.Format renders that as empty text
                        // inside string 143.
                        EActiveJoinObject eObj = (EActiveJoinObject)(activeInfoList[i].nActiveObjType);

                        string str0bj = null;
                        switch (eObj)
                        {
                            case EActiveJoinObject.ACTIVE_OBJ_ALL:       // 0所有人
                                {
                                    str0bj = string.Format(StringManager.Instance().Get(148));
                                }
                                break;
                        }
                        str0bj = string.Format(StringManager.Instance().Get(143), str0bj);
                        label.text = str0bj;
                        nActiveObjHeight = label.height;
                    }
                }

                // This is the same early return as in the update log, summed over all four
                // heights.
                if (nContentHeight + nTitleHeight + nActiveObjHeight + nActiveTimeHeight <= 0)
                {
                    Debug.LogError("contentHeight + titleHeight + activeObjectHeight + activeTimeHeight = "
                        + (nContentHeight + nTitleHeight + nActiveObjHeight + nActiveTimeHeight));
                    return;
                }

                contentTransform = obj.transform.FindChild("Sprite");
                if (contentTransform != null)
                {
                    UISprite spr = contentTransform.GetComponent<UISprite>();
                    if (spr != null)
                    {
                        // The padding here is 28. For example, heights of 60, 24, 20 and 20 give
                        // 152.
                        spr.height = nContentHeight + nTitleHeight + nActiveObjHeight + nActiveTimeHeight + 28;
                    }
                }

                NGUITools.AddWidgetCollider(obj, true);
                obj.transform.parent = m_UITable.transform;
                obj.transform.localPosition = new Vector3(0, 0, -1);
                obj.transform.localScale = new Vector3(1, 1, 1);
            }
            m_UITable.repositionNow = true;
            mDraggablePanel.ResetPosition();
        }
    }

    string FormatTime(int time)
    {
        // Values 0 to 9 are padded to two digits, so 7 becomes "07" and 12 stays "12".
        if (time <= 9)
            return "0" + time.ToString();
        else
            return time.ToString();
    }

    void Start()
    {
        // Registration happens only if the "login" socket is connected when Start runs. Otherwise
        // only a log line is written and no registration is made.
        SocketClient client = CommunicationMgr.Instance().GetSocketClient("login");
        if (client != null && client.IsConnected())
        {
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_ACTIVATION_KEY, this);
        }
        else
        {
            Debug.Log("ActiveUIModel no Socket connection!");
        }
    }
}
