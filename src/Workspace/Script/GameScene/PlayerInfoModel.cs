/*
 * Shows a player profile panel for the master character: OpenInfoUI reads the master's own
 * PersonalInfo and an optional other player's PersonalInfo, and picks whose data fills the header
 * and main stat columns. InitGameInfo then binds numbered labels under four panel objects, and
 * ShowGameInfo writes the header and stats. When another player is shown, a second column holds
 * the viewer's own stats, each prefixed by a color tag from comparing the two players. The close
 * button resets the master's person info and destroys the panel, and the add-friend button sends a
 * friend request. SendAskPersonInfo is a static call that asks the server for a named player's
 * info.
 */
using UnityEngine;

/// <summary>
/// Holds one player's profile and statistics for display; many uint members are stored scaled, so
/// mfAddExp, mfAddGold, mfAddSpeed, mfAddSoul, mfSkillAddSpeed and mfFuwenAddSpeed are divided by
/// 100 and mfSkillAddCombo and mfSkillAddShouyi by 1000 when shown, while mfOdds and mfRaceOdds are
/// fractions multiplied by 100.
/// </summary>
public class PersonalInfo
{
    public uint mnAccountID { get; set; }
    public byte mbLevel { get; set; }
    public string mstrName { get; set; }
    public byte mSex { get; set; }
    public short mbHeadIconNum { get; set; }

    public uint nSingleGameNum { get; set; }
    public uint nHistoryMaxScore { get; set; }
    public uint nHistoryComboScore { get; set; }
    public uint nHistoryDistance { get; set; }
    public uint nHistoryMultiplayer { get; set; }
    public uint nHistorySuccessNum { get; set; }
    public uint mHistoryFailNum { get; set; }
    public float mfOdds { get; set; }
    public uint mnMeiliValue { get; set; }

    public uint mfAddExp { get; set; }
    public uint mfAddGold { get; set; }
    public uint mfAddSpeed { get; set; }
    public uint mfAddSoul { get; set; }
    public uint mfSkillAddCombo { get; set; }
    public uint mfSkillAddSpeed { get; set; }
    public uint mfSkillAddShouyi { get; set; }

    public uint mfFuwenAddSpeed { get; set; }
    public uint mnFuwenAddMonster { get; set; }
    public uint mfFuwenAddExp { get; set; }
    public uint mfFuwenAddGold { get; set; }

    public uint mRaceAllNum { get; set; }
    public uint mRaceWinNum { get; set; }
    public float mfRaceOdds;
    public uint mRaceFenceAllNum { get; set; }
    public uint mRaceFenceMax { get; set; }

    public uint mBirthday;
    public string mstrMonthySalary { get; set; }
    public string mstrJob;
    public string mstrCompany;
    public string mstrSchool;
    public string mstrLove { get; set; }
    public string mstrInterests;
    public string mstrSelfDesc { get; set; }
}
public class PlayerInfoModel : MonoBehaviour
{
    public GameObject mBtnClose;
    public GameObject mBtnAddFriend;
    public UILabel mPlayerName;
    public UILabel mPlayerLevel;
    public UISprite mPlayerSex;

    public GameObject mPlayerInfo;
    public GameObject mPlayerInfo0;
    public GameObject mPlayerInfo1;
    public GameObject mPlayerInfo2;


    public GameObject mGameInfo;
    public GameObject mGameInfo0;
    public GameObject mGameInfo1;
    public GameObject mGameInfo2;
    public GameObject mGameInfo3;
    

    /// <summary>
    /// InitGameInfo fills these: for each of the four panels, the GameInfoText container with its
    /// labels (main column) and the MyGameInfoText container with its labels (viewer's column);
    /// each array length must be at least the count passed for that panel in InitGameInfo, or the
    /// binding loop indexes past its end.
    /// </summary>
    GameObject mGameInfo0_Obj;
    private UILabel[] mGameInfo0_ObjText = new UILabel[13];
    GameObject mGameInfo0_MyObj;
    private UILabel[] mGameInfo0_MyObjText = new UILabel[13];
    GameObject mGameInfo1_Obj;
    private UILabel[] mGameInfo1_ObjText = new UILabel[5];
    GameObject mGameInfo1_MyObj;
    private UILabel[] mGameInfo1_MyObjText = new UILabel[5];
    GameObject mGameInfo2_Obj;
    private UILabel[] mGameInfo2_ObjText = new UILabel[3];
    GameObject mGameInfo2_MyObj;
    private UILabel[] mGameInfo2_MyObjText = new UILabel[3];
    GameObject mGameInfo3_Obj;
    private UILabel[] mGameInfo3_ObjText = new UILabel[4];
    GameObject mGameInfo3_MyObj;
    private UILabel[] mGameInfo3_MyObjText = new UILabel[4];    

    /// <summary>
    /// Identity of the player in the main column, copied from whichever PersonalInfo is displayed
    /// and used by the header and the add-friend request.
    /// </summary>
    private uint mnCurPlayerID;
    private string strCurPlayerName;
    private byte mbCurSex;      
    private byte mCurLevel;

    /// <summary>
    /// True when the master views their own profile; then the add-friend handler is not attached
    /// and the comparison column is hidden.
    /// </summary>
    private bool mbShowMaster;

    private PersonalInfo mMasterPersonalInfo;
    private PersonalInfo mOtherPersonalInfo;
    /// <summary>
    /// Kept after OpenInfoUI so the button handlers can reach the master later.
    /// </summary>
    private Master mTMaster;

    public void OpenInfoUI(Master TMaster)
    {
        mTMaster = TMaster;
        uint nAccountID = TMaster.GetAccountID();

        mMasterPersonalInfo = mTMaster.GetMasterPersonInfo();
        mOtherPersonalInfo = mTMaster.GetOtherPersonInfo();

        // Both display modes need the master's info, so without it the panel is destroyed before
        // any label is touched.
        if (mMasterPersonalInfo == null)
        {
            Debug.LogError(string.Format("Get Master Person Info fail"));
            Destroy(gameObject);
            Utility.ClearMemory();
            return;
        }

        if (null == mBtnClose || null == mBtnAddFriend ||
            null == mPlayerName || null == mPlayerLevel || null == mPlayerSex||
            null == mPlayerInfo || null == mPlayerInfo0 || null == mPlayerInfo1 || null == mPlayerInfo2 ||
            null == mGameInfo || null == mGameInfo0 || null == mGameInfo1 || null == mGameInfo2 || null == mGameInfo3)
        {
            Debug.LogError(string.Format("OpenInfoUI fail,obj is null"));
            Destroy(gameObject);
            Utility.ClearMemory();
        }       

        // A null other-player info means the master is viewing their own profile, so the header
        // comes from the master and the add-friend button is hidden.
        if (mOtherPersonalInfo == null)
        {
            mbShowMaster = true;
            mnCurPlayerID = mMasterPersonalInfo.mnAccountID;
            strCurPlayerName = mMasterPersonalInfo.mstrName;
            mbCurSex = mMasterPersonalInfo.mSex;
            mCurLevel = mMasterPersonalInfo.mbLevel;

            mBtnAddFriend.SetActive(false);
        }
        else
        {
            mbShowMaster = false;
            mnCurPlayerID = mOtherPersonalInfo.mnAccountID;
            strCurPlayerName = mOtherPersonalInfo.mstrName;
            mbCurSex = mOtherPersonalInfo.mSex;
            mCurLevel = mOtherPersonalInfo.mbLevel;

            // The add-friend button is shown only when the named player is not already on the
            // master's friend list.
            bool bIsFriend = mTMaster.GetISFriend(strCurPlayerName);
            mBtnAddFriend.SetActive(!bIsFriend);
        }

        // Removing the handler before adding it keeps a single subscription if OpenInfoUI runs
        // again on the same object.
        UIEventListener.Get(mBtnClose).onClick -= OnBtnCloseClick;
        UIEventListener.Get(mBtnClose).onClick += OnBtnCloseClick;

        if (!mbShowMaster)
        {
            UIEventListener.Get(mBtnAddFriend).onClick -= OnBtnAddFriendClick;
            UIEventListener.Get(mBtnAddFriend).onClick += OnBtnAddFriendClick;
        }

        // InitGameInfo must succeed before ShowGameInfo because it fills the label arrays that
        // ShowGameInfo writes into; the || short-circuits, so InitPersonInfo runs only when
        // InitGameInfo returns true.
        if (!InitGameInfo() || !InitPersonInfo())
        {
            Destroy(gameObject);
            Utility.ClearMemory();
        }       

        // Argument order is other player first, master second, with mbShowMaster selecting the
        // mode.
        ShowGameInfo(mOtherPersonalInfo,mMasterPersonalInfo,mbShowMaster);       
    }

    void OnBtnCloseClick(GameObject obj)
    {
        if (null != mTMaster)
        {
            // The master's reset runs before the panel is destroyed, while mTMaster is still
            // reachable.
            mTMaster.ResetPersonInfo();
        }

        Destroy(gameObject);
        Utility.ClearMemory();
    }

    void OnBtnAddFriendClick(GameObject obj)
    {
        // Refuses a request to oneself and re-checks friendship at click time rather than relying
        // on the button state; the request carries the master's account ID and the target's name,
        // ID and sex.
        if (mnCurPlayerID != mTMaster.GetAccountID())
        {
            bool bIsFriend = mTMaster.GetISFriend(strCurPlayerName);

            if (!bIsFriend)
            {
                AddFriendOrLook.RequestAddFriend(mTMaster.GetAccountID(), strCurPlayerName, mnCurPlayerID, mbCurSex);
            }
        }
    }

    void ShowGameInfo(PersonalInfo otherInfo,PersonalInfo selfInfo, bool bSelf)
    {
        //基本信息
        mPlayerName.text = strCurPlayerName;
        mPlayerLevel.text = mCurLevel.ToString();

        // Any sex value other than 1 falls to the second sprite.
        if (mbCurSex == 1) //nan
        {
            mPlayerSex.spriteName = "XX-nan";
        }
        else  //nv
        {
            mPlayerSex.spriteName = "XX-nv";
        }

        // In self mode the comparison column is hidden and the master's info goes into the main
        // column; otherwise the other player fills the main column and the master fills the
        // comparison column.
        if (bSelf)
        {
            mGameInfo0_MyObj.SetActive(false);
            mGameInfo1_MyObj.SetActive(false);
            mGameInfo2_MyObj.SetActive(false);
            mGameInfo3_MyObj.SetActive(false);

            mBtnAddFriend.SetActive(false);

            ShowGameInfoOther(selfInfo);
            
        }
        else
        {            
            ShowGameInfoOther(otherInfo);
            ShowGameInfoSelf(otherInfo, selfInfo);            
        }

       
    }

    /// <summary>
    /// A null info returns at once and leaves every label with its previous text.
    /// </summary>
    void ShowGameInfoOther(PersonalInfo info)
    {
        if (info == null)
            return;

        //生涯记录部分1
        mGameInfo0_ObjText[0].text = info.nSingleGameNum.ToString();
        mGameInfo0_ObjText[1].text = info.nHistoryMaxScore.ToString();
        mGameInfo0_ObjText[2].text = info.nHistoryComboScore.ToString();
        mGameInfo0_ObjText[3].text = info.nHistoryDistance.ToString();

        mGameInfo0_ObjText[4].text = info.nHistoryMultiplayer.ToString(); ;
        mGameInfo0_ObjText[5].text = info.nHistorySuccessNum.ToString(); ;
        mGameInfo0_ObjText[6].text = info.mHistoryFailNum.ToString();

        // Odds are a fraction scaled to percent; two decimals are shown only when the fractional
        // part exceeds 0.001, so 0.4567 becomes 45.67 and prints "45.67%", while 0.5 becomes 50
        // and prints "50%".
        float nOther = info.mfOdds * 100;
        float nOtherOdd = nOther - (int)nOther;
        if (nOtherOdd > (float)0.001)
        {
            mGameInfo0_ObjText[7].text = string.Format("{0:0.00}%", nOther);
        }
        else
        {
            mGameInfo0_ObjText[7].text = string.Format("{0}%", nOther);
        }

        //生涯记录部分2
        mGameInfo0_ObjText[8].text = info.mRaceAllNum.ToString();
        mGameInfo0_ObjText[9].text = info.mRaceFenceAllNum.ToString();
        mGameInfo0_ObjText[10].text = info.mRaceFenceMax.ToString();
        mGameInfo0_ObjText[11].text = info.mRaceWinNum.ToString();

        // Race odds follow the same percent rule as the general odds above.
        float nRaceOdds = info.mfRaceOdds * 100;
        float nRaceOdds1 = nRaceOdds - (int)nRaceOdds;
        if (nRaceOdds1 > (float)0.001)
        {
            mGameInfo0_ObjText[12].text = string.Format("{0:0.00}%", nRaceOdds);
        }
        else
        {
            mGameInfo0_ObjText[12].text = string.Format("{0}%", nRaceOdds);
        }


        //三围信息
        mGameInfo1_ObjText[0].text = info.mnMeiliValue.ToString();
        // These bonuses are stored in hundredths of a percent above a base of 100, so mfAddExp 250
        // gives 100 + 2.5 and prints "102.5%".
        mGameInfo1_ObjText[1].text = string.Format("{0}%", 100 + (float)info.mfAddExp * 1 / 100);
        mGameInfo1_ObjText[2].text = string.Format("{0}%", 100 + (float)info.mfAddGold * 1 / 100);
        mGameInfo1_ObjText[3].text = string.Format("{0}%", 100 + (float)info.mfAddSpeed * 1 / 100);
        mGameInfo1_ObjText[4].text = string.Format("{0}%", 100 + (float)info.mfAddSoul * 1 / 100);

        // Text templates are fetched by numeric ID from StringManager and filled with the value;
        // the combo and shouyi values are divided by 1000 and both use template 160, so 1500 is
        // passed in as 1.5.
        string strText = StringManager.Instance().Get(160);
        strText = string.Format(strText, (float)info.mfSkillAddCombo * 1 / 1000);
        mGameInfo2_ObjText[0].text = strText;

        strText = StringManager.Instance().Get(159);
        // The speed value is formatted as a percent string first, then placed into the template,
        // so 1200 becomes "12%".
        mGameInfo2_ObjText[1].text = string.Format(strText, string.Format("{0}%", (float)info.mfSkillAddSpeed * 1 / 100));

        strText = StringManager.Instance().Get(160);
        mGameInfo2_ObjText[2].text = string.Format(strText, (float)info.mfSkillAddShouyi * 1 / 1000);

        strText = StringManager.Instance().Get(161);
        mGameInfo3_ObjText[0].text = string.Format(strText, string.Format("{0}%", (float)info.mfFuwenAddSpeed * 1 / 100));

        strText = StringManager.Instance().Get(162);
        // The three Fuwen values below are passed to their templates unscaled.
        mGameInfo3_ObjText[1].text = string.Format(strText, info.mnFuwenAddMonster);

        strText = StringManager.Instance().Get(163);
        mGameInfo3_ObjText[2].text = string.Format(strText, info.mfFuwenAddExp);

        strText = StringManager.Instance().Get(164);
        mGameInfo3_ObjText[3].text = string.Format(strText, info.mfFuwenAddGold);
    }

    /// <summary>
    /// Fills the comparison column with the master's values, each prefixed by the color tag from
    /// GetTextColor(self, other); it returns without writing when either info is null.
    /// </summary>
    void ShowGameInfoSelf(PersonalInfo other, PersonalInfo self)
    {
        if (other == null || self == null)
            return;

        //生涯记录部分1
        string strColor = GetTextColor(self.nSingleGameNum, other.nSingleGameNum);
        mGameInfo0_MyObjText[0].text = strColor + self.nSingleGameNum.ToString();

        strColor = GetTextColor(self.nHistoryMaxScore, other.nHistoryMaxScore);
        mGameInfo0_MyObjText[1].text = strColor + self.nHistoryMaxScore.ToString();

        strColor = GetTextColor(self.nHistoryComboScore, other.nHistoryComboScore);
        mGameInfo0_MyObjText[2].text = strColor + self.nHistoryComboScore.ToString();

        strColor = GetTextColor(self.nHistoryDistance, other.nHistoryDistance);
        mGameInfo0_MyObjText[3].text = strColor + self.nHistoryDistance.ToString();

        strColor = GetTextColor(self.nHistoryMultiplayer, other.nHistoryMultiplayer);
        mGameInfo0_MyObjText[4].text = strColor + self.nHistoryMultiplayer.ToString();

        strColor = GetTextColor(self.nHistorySuccessNum, other.nHistorySuccessNum);
        mGameInfo0_MyObjText[5].text = strColor + self.nHistorySuccessNum.ToString();

        strColor = GetTextColor(self.mHistoryFailNum, other.mHistoryFailNum);
        mGameInfo0_MyObjText[6].text = strColor + self.mHistoryFailNum.ToString();

        // Odds are compared as floats, so equal odds get no tag, while the uint fields get the
        // equal tag.
        strColor = GetTextColor(self.mfOdds, other.mfOdds);
        float nOther = self.mfOdds * 100;
        float nOtherOdd = nOther - (int)nOther;
        if (nOtherOdd > (float)0.001)
        {
            mGameInfo0_MyObjText[7].text = strColor + string.Format("{0:0.00}%", nOther);
        }
        else
        {
            mGameInfo0_MyObjText[7].text = strColor + string.Format("{0}%", nOther);
        }

        //生涯记录部分2
        strColor = GetTextColor(self.mRaceAllNum, other.mRaceAllNum);
        mGameInfo0_MyObjText[8].text = strColor + self.mRaceAllNum.ToString();

        strColor = GetTextColor(self.mRaceFenceAllNum, other.mRaceFenceAllNum);
        mGameInfo0_MyObjText[9].text = strColor + self.mRaceFenceAllNum.ToString();

        strColor = GetTextColor(self.mRaceFenceMax, other.mRaceFenceMax);
        mGameInfo0_MyObjText[10].text = strColor + self.mRaceFenceMax.ToString();

        strColor = GetTextColor(self.mRaceWinNum, other.mRaceWinNum);
        mGameInfo0_MyObjText[11].text = strColor + self.mRaceWinNum.ToString();

        strColor = GetTextColor(self.mfRaceOdds, other.mfRaceOdds);
        float nRaceOdds = self.mfRaceOdds * 100;
        float nRaceOdds1 = nRaceOdds - (int)nRaceOdds;
        if (nRaceOdds1 > (float)0.001)
        {
            mGameInfo0_MyObjText[12].text = strColor + string.Format("{0:0.00}%", nRaceOdds);
        }
        else
        {
            mGameInfo0_MyObjText[12].text = strColor + string.Format("{0}%", nRaceOdds);
        }

        //三围信息
        strColor = GetTextColor(self.mnMeiliValue, other.mnMeiliValue);
        mGameInfo1_MyObjText[0].text = strColor + self.mnMeiliValue.ToString();

        strColor = GetTextColor(self.mfAddExp, other.mfAddExp);
        // The same 100-based percent scaling as the main column, compared on the raw stored values
        // rather than on the displayed percent.
        mGameInfo1_MyObjText[1].text = strColor + string.Format("{0}%", 100 + (float)self.mfAddExp * 1 / 100);

        strColor = GetTextColor(self.mfAddGold, other.mfAddGold);
        mGameInfo1_MyObjText[2].text = strColor + string.Format("{0}%", 100 + (float)self.mfAddGold * 1 / 100);

        strColor = GetTextColor(self.mfAddSpeed, other.mfAddSpeed);
        mGameInfo1_MyObjText[3].text = strColor + string.Format("{0}%", 100 + (float)self.mfAddSpeed * 1 / 100);

        strColor = GetTextColor(self.mfAddSoul, other.mfAddSoul);
        mGameInfo1_MyObjText[4].text = strColor + string.Format("{0}%", 100 + (float)self.mfAddSoul * 1 / 100);

        strColor = GetTextColor(self.mfSkillAddCombo, other.mfSkillAddCombo);
        // Unlike the main column, these values are written as bare numbers without the
        // StringManager templates.
        mGameInfo2_MyObjText[0].text = strColor + ((float)self.mfSkillAddCombo * 1 / 1000).ToString();

        strColor = GetTextColor(self.mfSkillAddSpeed, other.mfSkillAddSpeed);
        mGameInfo2_MyObjText[1].text = strColor + string.Format("{0}%", (float)self.mfSkillAddSpeed * 1 / 100);

        strColor = GetTextColor(self.mfSkillAddShouyi, other.mfSkillAddShouyi);
        mGameInfo2_MyObjText[2].text = strColor + ((float)self.mfSkillAddShouyi * 1 / 1000).ToString();

        strColor = GetTextColor(self.mfFuwenAddSpeed, other.mfFuwenAddSpeed);
        mGameInfo3_MyObjText[0].text = strColor + string.Format("{0}%", (float)self.mfFuwenAddSpeed * 1 / 100);

        strColor = GetTextColor(self.mnFuwenAddMonster, other.mnFuwenAddMonster);
        mGameInfo3_MyObjText[1].text = strColor + self.mnFuwenAddMonster.ToString();

        strColor = GetTextColor(self.mfFuwenAddExp, other.mfFuwenAddExp);
        mGameInfo3_MyObjText[2].text = strColor + self.mfFuwenAddExp.ToString();

        strColor = GetTextColor(self.mfFuwenAddGold, other.mfFuwenAddGold);
        mGameInfo3_MyObjText[3].text = strColor + self.mfFuwenAddGold.ToString();
    }

    /// <summary>
    /// Returns an NGUI color tag to prefix a label's text, picked by comparing the first value
    /// against the second: self 10 vs other 7 gives the greater tag, 7 vs 7 the equal tag, 5 vs 7
    /// the less tag.
    /// </summary>
    private string GetTextColor(uint nValue1, uint nValue2)
    {
        string strText = string.Empty;

        if (nValue1 >= nValue2)
        {
            if (nValue1 == nValue2)
            {
                strText = "[DDFF02]";
            }
            else
            {
                strText = "[00E510]";
            }            
        }
        else
        {
            strText = "[DD0502]";
        }

        return strText;
    }

    /// <summary>
    /// Float version of the comparison, using exact equality; when the values match it returns an
    /// empty prefix, so the label keeps its own color.
    /// </summary>
    private string GetTextColor(float nValue1, float nValue2)
    {
        string strText = string.Empty;

        if (nValue1 >= nValue2)
        {
            if (nValue1 == nValue2)
            {
                strText = string.Empty;
            }
            else
            {
                strText = "[00E510]";
            }
        }
        else
        {
            strText = "[DD0502]";
        }

        return strText;
    }

    #region sub function

    /// <summary>
    /// All four panels are bound before the result is tested, so each panel logs its own missing
    /// children even when an earlier one failed.
    /// </summary>
    private bool InitGameInfo()
    {
        bool b0 = InitGameInfoObj(mGameInfo0, ref mGameInfo0_Obj, ref mGameInfo0_ObjText, ref mGameInfo0_MyObj, ref mGameInfo0_MyObjText, 13);
        bool b1 = InitGameInfoObj(mGameInfo1, ref mGameInfo1_Obj, ref mGameInfo1_ObjText, ref mGameInfo1_MyObj, ref mGameInfo1_MyObjText, 5);
        bool b2 = InitGameInfoObj(mGameInfo2, ref mGameInfo2_Obj, ref mGameInfo2_ObjText, ref mGameInfo2_MyObj, ref mGameInfo2_MyObjText, 3);
        bool b3 = InitGameInfoObj(mGameInfo3, ref mGameInfo3_Obj, ref mGameInfo3_ObjText, ref mGameInfo3_MyObj, ref mGameInfo3_MyObjText, 4);

        if (!b0 || !b1 || !b2 || !b3)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Finds the GameInfoText and MyGameInfoText children of sourceObj and binds each one's
    /// children named "0" to nCount-1 into the matching label array, counting every child that was
    /// found.
    /// </summary>
    private bool InitGameInfoObj(GameObject sourceObj, ref GameObject TagObj0,
        ref UILabel[] tagUILable0, ref GameObject TagObj1, ref UILabel[] tagUILable1, int nCount)
    {
        if (null == sourceObj)
            return false;

        Transform childObj = null;
        // A missing container skips its loop, leaving its count at zero and its ref GameObject as
        // it was.
        childObj = sourceObj.transform.FindChild("GameInfoText");
        int nCount0 = 0; 
        int nCount1 = 0;

        if (childObj != null)
        {
            TagObj0 = childObj.gameObject;
            if (TagObj0 != null)
            {
                for (int i = 0; i < nCount; i++)
                {
                    childObj = TagObj0.transform.FindChild(i.ToString());
                    if (null != childObj)
                    {
                        // A child is counted once it is found, whether or not it carries a
                        // UILabel, so a null entry can still pass the final check.
                        tagUILable0[i] = childObj.GetComponent<UILabel>();
                        nCount0++;
                    }
                    else
                    {
                        Debug.LogError(string.Format("[{0}] Find num[{1}] obj fail", sourceObj.name, i));
                    }
                }
            }          
        }

        childObj = sourceObj.transform.FindChild("MyGameInfoText");
        if (childObj != null)
        {
            TagObj1 = childObj.gameObject;
            if (TagObj1 != null)
            {
                for (int i = 0; i < nCount; i++)
                {
                    childObj = TagObj1.transform.FindChild(i.ToString());
                    if (null != childObj)
                    {
                        tagUILable1[i] = childObj.GetComponent<UILabel>();
                        nCount1++;
                    }
                    else
                    {
                        Debug.LogError(string.Format("mGameInfo0_MyObj Find num[{0}] obj fail", i));
                    }
                }
            }
        }

        // Succeeds only when both containers exist and each yielded exactly nCount children, e.g.
        // 13 of 13 in both columns for the first panel; a single missing child in either column
        // fails the whole panel.
        if (null == TagObj0 || null == TagObj1 || nCount1 != nCount0 || nCount0 != nCount)
        {
            Debug.LogError(string.Format("obj is null"));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true unconditionally, so it never blocks OpenInfoUI.
    /// </summary>
    private bool InitPersonInfo()
    {
        return true;
    }
    #endregion

    /// <summary>
    /// Static, so it can run before any panel exists; it acts on the master from CharacterManager.
    /// </summary>
    public static void SendAskPersonInfo(string strName)
    {
        // The name is recorded on the master's pending list before the request goes out.
        CharacterManager.Instance().GetMaster().AddNeedLookPersonInfo(strName);
        // The message is built in order: header with channel and code, the master's account ID,
        // the requested name, then the end marker.
        SocketMessage.SendBegin("login", 20153u);
        SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
        SocketMessage.SendString(strName);
        SocketMessage.SendEnd();
        Debug.Log(string.Format("Ask Name[{0}] personal info", strName));
    }

    // Use this for initialization
    void Start()
    {

    }
}
