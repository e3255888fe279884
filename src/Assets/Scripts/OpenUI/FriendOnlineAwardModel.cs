/*
 * Shows a popup that lists friends' online awards and keeps it in step with FriendMgr. InitData
 * builds one row per award under the grid, fills the remaining-claims label and subscribes to four
 * FriendMgr events, which then drive the popup. A successful claim marks the row with the matching
 * friend name and removes it one second later. A failed claim, or a click event with a nonzero
 * value, shows the shared mCannot label for one second with one of two cached messages. The close
 * button and the reset event both destroy the popup, and OnDestroy then detaches the four
 * handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendOnlineAwardModel : MonoBehaviour {
    public GameObject mClose;
    public UILabel mULCanReciveNum;
    public UILabel mULDesc;
    public UILabel mCannot;
    public UIGrid mGrid;
    /// <summary>
    /// Set only after InitData passes its null checks, so OnDestroy detaches handlers only when
    /// they were attached.
    /// </summary>
    private FriendMgr mFriendMgr;
    private string strCanotGet;
    private string strGetFail;

    public void InitData(List<FriendOnlineAward> data)
    {
        // If any of these references is missing, the popup destroys itself at once and nothing is
        // subscribed.
        if (mULCanReciveNum == null ||
            mULDesc == null ||
            mGrid == null||
            mCannot == null)
        {
            DestroyImmediate(gameObject, true);
            Utility.ClearMemory();
            Debug.LogError(string.Format("-----FriendOnlineAwardModel initdata fail, obj is null"));
            return;
        }

        // Both messages are fetched once and reused by the two flash coroutines, which share the
        // single mCannot label.
        strCanotGet = StringManager.Instance().Get(214);
        strGetFail = StringManager.Instance().Get(215);
        mCannot.text = strCanotGet;
        mCannot.gameObject.SetActive(false);
        mFriendMgr = FriendMgr.Instance();
        UIEventListener.Get(mClose).onClick += OnClose;
        InitFriendAwardItem(data);
        // The handler ignores its argument and recomputes the count from FriendMgr.
        FriendOnlineAwardNumChangeEvent(0); //开启时改变一下文本
        // These four handlers are attached only after the rows exist, and OnDestroy detaches the
        // same four.
        mFriendMgr.FriendOnlineAwardNumChangeEvent += FriendOnlineAwardNumChangeEvent;
        mFriendMgr.FriendOnlineAwardGetSuccessEvent += FriendOnlineAwardGetSuccessEvent;
        mFriendMgr.FriendOnlineAwardClickEvent += FriendOnlineAwardClickEvent;
        mFriendMgr.ResetFriendOnlineAwardEvent += ResetFriendOnlineAwardEvent;
    }

    void OnClose(GameObject obj)
    {
        DestroyImmediate(gameObject, true);
        Utility.ClearMemory();
    }

    IEnumerator OpenOtherUI()
    {
        GameObject socialChatUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/SocialChatAndFriends/SocialChatUI");
        if (null != socialChatUI)
        {
            SocialChatModel chatModel = socialChatUI.GetComponent<SocialChatModel>();
            if (chatModel != null)
            {
                chatModel.OnInitUI();
            }
        }

        yield return 5;

        DestroyImmediate(gameObject, true);
        Utility.ClearMemory();
    }

    private void FriendOnlineAwardNumChangeEvent(byte bValue)
    {
        if (mULCanReciveNum == null || mFriendMgr == null)
        {
            return;
        }
        byte nReciveNum = mFriendMgr.GetReceiveNum();
        byte nMaxNum = mFriendMgr.GetMaxReceiveNum();
        // The byte operands are promoted to int: a maximum of 5 with 2 received gives 3, and a
        // received count above the maximum gives a negative number instead of wrapping.
        int nCanReciveNum = nMaxNum - nReciveNum;
        // String 213 is used as a format pattern, with the remaining count as {0}.
        string strText = StringManager.Instance().Get(213);
        mULCanReciveNum.text = string.Format(strText, nCanReciveNum);
    }

    void InitFriendAwardItem(List<FriendOnlineAward> data)
    {
        if (mGrid == null)
        {
            return;
        }
        // Each row is named after its index and parented to the grid; a failed prefab load skips
        // that entry but later rows keep their own indices, so the names can have gaps.
        for (int i = 0; i < data.Count; ++i)
        {
            GameObject item = Utility.CreateGameObjectFromPrefab("UI/Prefabs/SocialChatAndFriends/FriendAwardItem");
            if (null == item)
            {
                Debug.Log("FriendOnlineAwardModel InitFriendAwardItem new GameObject failed");
                continue;
            }
            item.name = i.ToString();
            item.transform.parent = mGrid.transform;
            item.transform.localPosition = new Vector3(0f, 0f, 0f);
            item.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // The grid is repositioned only for rows whose friendOnlineAwardItem component was
            // found.
            friendOnlineAwardItem tempItem = item.transform.GetComponent<friendOnlineAwardItem>();
            if (tempItem != null)
            {
                tempItem.InitData(data[i]);
                mGrid.Reposition();
                mGrid.repositionNow = true;
            }
        }
    }

    private void FriendOnlineAwardGetSuccessEvent(string strName, byte bResult)
    {
        if (mGrid == null)
        {
            return;
        }

        // A result of 0 counts as failure; any other value is treated as success for the friend
        // named strName.
        if (bResult == 0)
        {
            // Stopping the running copy before starting restarts the one-second timer, so an
            // earlier timer cannot hide the label early.
            StopCoroutine("DelayShowGetFail");
            StartCoroutine("DelayShowGetFail");
            return;
        }
        GameObject del = null;
        // Rows are matched only by friend name, and the first match wins.
        for (int i = 0; i < mGrid.transform.childCount; ++i)
        {
            Transform tempChild = mGrid.transform.GetChild(i);
            if (tempChild != null)
            {
                friendOnlineAwardItem tempItem = tempChild.GetComponent<friendOnlineAwardItem>();
                if (tempItem != null && tempItem.strFriendName == strName)
                {
                    tempItem.UpdateGetAwardSucc();
                    del = tempChild.gameObject;
                    break;
                }
            }
        }
        // The string overload passes del as the coroutine's single argument, so the row stays
        // visible for one second in its success state.
        StartCoroutine("DelayUpdateAwardItem", del);
    }

    IEnumerator DelayUpdateAwardItem(GameObject item)
    {
        yield return new WaitForSeconds(1f);
        DestroyImmediate(item, true);
        if (mGrid == null)
        {
            yield break;
        }
        // repositionNow makes the grid lay out its rows again on its next update, which closes the
        // gap left by the removed row.
        mGrid.repositionNow = true;
    }

    /// <summary>
    /// A nonzero value shows the cannot-get message; 0 is ignored.
    /// </summary>
    void FriendOnlineAwardClickEvent(byte bValue)
    {
        if (bValue == 0)
        {
            return;
        }

        StopCoroutine("DelayShowCannotGet");
        StartCoroutine("DelayShowCannotGet");
    }

    IEnumerator DelayShowCannotGet()
    {
        if (mCannot == null)
        {
            yield break;
        }
        // The text is set on every run because DelayShowGetFail shares this label and may have
        // left its own message on it.
        mCannot.text = strCanotGet;
        mCannot.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        mCannot.gameObject.SetActive(false);
    }

    IEnumerator DelayShowGetFail()
    {
        if (mCannot == null)
        {
            yield break;
        }
        mCannot.text = strGetFail;
        mCannot.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        mCannot.gameObject.SetActive(false);
    }

    void ResetFriendOnlineAwardEvent()
    {
        // Passes null because OnClose ignores its argument.
        OnClose(null);
    }

    /// <summary>
    /// Runs on every destruction path, so FriendMgr stops calling handlers on a destroyed popup.
    /// </summary>
    void OnDestroy()
    {
        if (mFriendMgr != null)
        {
            mFriendMgr.FriendOnlineAwardNumChangeEvent -= FriendOnlineAwardNumChangeEvent;
            mFriendMgr.FriendOnlineAwardGetSuccessEvent -= FriendOnlineAwardGetSuccessEvent;
            mFriendMgr.FriendOnlineAwardClickEvent -= FriendOnlineAwardClickEvent;
            mFriendMgr.ResetFriendOnlineAwardEvent -= ResetFriendOnlineAwardEvent;
        }
    }
}
