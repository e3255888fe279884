/*
 * Fills one friend row in the online award list from a FriendOnlineAward record and handles the
 * row's two click targets. The claim button sends a request with the player's account id and this
 * row's friend name. The popup later finds the row by strFriendName and calls UpdateGetAwardSucc
 * on it. Clicking the head sprite requests profile info for both the friend and the player.
 */
using UnityEngine;

public class friendOnlineAwardItem : MonoBehaviour {
    public GameObject mBack;
    public GameObject mBtnGet;
    public UISprite mHead;
    public UILabel mName;
    public UILabel mLevel;
    public UILabel mQinMi;
    public UISprite mAwardBack;
    public UILabel mULAward;
    public GameObject mAwardBackAni;
    public GameObject mULAwardAni;
    /// <summary>
    /// Public because the popup looks up rows by this value; it stays empty if InitData stops at
    /// its null checks.
    /// </summary>
    public string strFriendName = string.Empty;
    private FriendOnlineAward mAwardData;
	
	public void InitData(FriendOnlineAward data)
    {
        // Stored before the null checks; OnGetAward and OnLookInfo only test it for null.
        mAwardData = data;
        if (data == null ||
            mBack == null ||
            mBtnGet == null ||
            mHead == null ||
            mName == null ||
            mULAwardAni == null ||
            mLevel == null ||
            mQinMi == null ||
            mAwardBack == null ||
            mULAward == null ||
            mAwardBackAni == null)
        {
            Debug.LogError(string.Format("-----friendOnlineAwardItem InitData fail,obj is null"));
            return;
        }
        strFriendName = data.strName;
        if (data.nSex == 1)
        {
            mHead.spriteName = "SJ-nantoux";
        }
        else
        {
            mHead.spriteName = "SJ-nvtouxiang";
        }

        mName.text = data.strName;
        // A level of 0 or below leaves the level text empty.
        if (data.nLevel > 0)
        {
            mLevel.text = data.nLevel.ToString();
        }
        else
        {
            mLevel.text = string.Empty;
        }

        // Award types 1 and 2 each get their own sprite and colour, and any other value uses the
        // third style. The same sprite and coloured text are copied onto the animation objects,
        // which UpdateGetAwardSucc later shows.
        if (data.bAwardType == 1)
        {
            mAwardBack.spriteName = "DT-baoshi";
            // NGUI colour-tag prefix: an award of 50 becomes "[ffbbf3]50".
            string str = string.Format("[{0}]{1}", "ffbbf3", data.nAward);
            mULAward.text = str;
            UISprite sp = mAwardBackAni.GetComponent<UISprite>();
            UILabel label = mULAwardAni.GetComponent<UILabel>();
            if (sp != null && label != null)
            {
                sp.spriteName = "DT-baoshi";
                label.text = str;
            }

        }
        else if (data.bAwardType == 2)
        {
            mAwardBack.spriteName = "BS-shenmishi";
            string str = string.Format("[{0}]{1}", "35dbff", data.nAward);
            mULAward.text = str;
            UISprite sp = mAwardBackAni.GetComponent<UISprite>();
            UILabel label = mULAwardAni.GetComponent<UILabel>();
            if (sp != null && label != null)
            {
                sp.spriteName = "BS-shenmishi";
                label.text = str;
            }
        }
        else
        {
            mAwardBack.spriteName = "DT-jinbi";
            string str = string.Format("[{0}]{1}", "ffe061", data.nAward);
            mULAward.text = str;
            UISprite sp = mAwardBackAni.GetComponent<UISprite>();
            UILabel label = mULAwardAni.GetComponent<UILabel>();
            if (sp != null && label != null)
            {
                sp.spriteName = "DT-jinbi";
                label.text = str;
            }
        }

        string strCurIntimateName = string.Empty;
        string strIntimateNameColor = string.Empty;
        uint nGradeMaxValue = 0;
        // Only the grade name and colour are used here; the grade maximum is not read.
        FriendMgr.Instance().GetFriendIntimateNameColourMaxValue(data.nIntimate, ref strCurIntimateName, ref strIntimateNameColor, ref nGradeMaxValue);
        // String 212 is a format pattern that takes the colour as {0} and the grade name as {1}.
        string strQinmi = StringManager.Instance().Get(212);
        strQinmi = string.Format(strQinmi, strIntimateNameColor, strCurIntimateName);
        
        mQinMi.text = strQinmi;


        // Clicks are wired only after every check passes, so a row whose InitData failed does not
        // respond to clicks.
        UIEventListener.Get(mBtnGet).onClick += OnGetAward;
        UIEventListener.Get(mHead.gameObject).onClick += OnLookInfo;
	}

    void OnGetAward(GameObject obj)
    {
        Master master = CharacterManager.Instance().GetMaster();
        if (master == null || mAwardData == null)
        {
            return;
        }
        uint nMasterId = master.GetAccountID();
        // Only the request is sent here; the row changes when the popup relays a successful result
        // through UpdateGetAwardSucc.
        FriendMgr.Instance().CS_GET_FRIEND_ONLINE_AWARD(nMasterId, strFriendName);
    }

    public void UpdateGetAwardSucc()
    {
        mAwardBackAni.SetActive(true);
        mULAwardAni.SetActive(true);
    }

    void OnLookInfo(GameObject obj)
    {
        if (mAwardData != null)
        {
            SceneManager.Instance().ShowWaitingUI(false);
            PlayerInfoModel.SendAskPersonInfo(strFriendName);
            PlayerInfoModel.SendAskPersonInfo(CharacterManager.Instance().GetMaster().GetName());
        }
    }
}
