/*
 * Runs a six-card reward-reveal panel: the local player flips face-down cards to claim rewards
 * read from RandomRewardMgr, then the remaining cards and other players' rewards are revealed, and
 * the panel messages the server and destroys itself. InitRandomReward must be called first. It
 * checks the inspector references, wires a click handler on each card's Back1 child, builds the
 * card-state map, fills the reward queue and starts a five-second countdown. Each flip takes an
 * entry from the front of mMasterAllRewardIncludeTrueReward and raises nCount. The rest is
 * revealed when nCount reaches nCanGiveRewardCount, when the countdown ends, or when OK is
 * clicked. fTime is set when a flip animation starts and stretches the final delay before
 * AskGiveReward.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DailyRewardCfg
{
    public int nGold;
    public int nRmb;
}

public class DailyRewardRandom
{
	public uint nRewardType;
    public uint nRewardCount;
    public uint nTime;
}

public class ActivationReward
{
    public uint nRewardType;
    public uint nRewardCount;
    public uint nTime;
}

public class FirstAward
{
    public byte mAwardType;
    public uint mAwardID;

    public uint mAwardCD;
    public byte mAwardLimit;
    public string mAwardDesc;
}

public class RandomReward : MonoBehaviour
{
    public GameObject mBtnOK;
    public UIButton mUIbtn;

    public UILabel mTime;
    public GameObject mCard1;
    public GameObject mCard2;
    public GameObject mCard3;
    public GameObject mCard4;
    public GameObject mCard5;
    public GameObject mCard6;

    public GameObject mPlayer1;
    public GameObject mPlayer2;
    public GameObject mPlayer3;

    /// <summary>
    /// Keyed 1 to 6 by card slot. mShow marks cards the player has already flipped, so
    /// GetNoShowCard can return the rest for the final reveal.
    /// </summary>
    Dictionary<int, CardShow> mShowCardList = new Dictionary<int, CardShow>();

    /// <summary>
    /// Number of cards the player has flipped successfully. It is compared with nCanGiveRewardCount
    /// to block further flips and to trigger the full reveal.
    /// </summary>
    private int nCount = 0;
    /// <summary>
    /// Set from the size of the local player's real reward list.
    /// </summary>
    private int nCanGiveRewardCount;

    Dictionary<uint, List<PlayerCardReward>> mMasterReward;
    Dictionary<uint, List<PlayerCardReward>> mOtherReward;
    /// <summary>
    /// Queue read from index 0 by GetOneReward. It holds the local player's real rewards first,
    /// followed by whatever RandomRewardCanotGive adds for the remaining slots.
    /// </summary>
    List<PlayerCardReward> mMasterAllRewardIncludeTrueReward = new List<PlayerCardReward>();

    /// <summary>
    /// Becomes true once the full reveal starts. The countdown and OK button then skip a second
    /// reveal and go straight to the delayed close.
    /// </summary>
    bool bShowAllCard = false;

    /// <summary>
    /// Time.time when the last flip animation began, or 0 if no card has been flipped. Used to give
    /// that animation up to five seconds before the panel closes.
    /// </summary>
    float fTime = 0;

    // Use this for initialization
    public void InitRandomReward()
    {
        // Reset so the close delay falls back to the default two seconds unless a card gets
        // flipped.
        fTime = 0;
        // Every serialized reference is required. If any is missing, the panel is destroyed before
        // any handler or coroutine is set up.
        if (mBtnOK == null || mUIbtn == null
        || mTime == null
        || mCard1 == null
        || mCard2 == null
        || mCard3 == null
        || mCard4 == null
        || mCard5 == null
        || mCard6 == null
        || mPlayer1 == null
        || mPlayer2 == null
        || mPlayer3 == null)
        {
            Debug.LogError(string.Format("InitRandomReward fail,obj is null"));
            GameObject.Destroy(gameObject);
            return;
        }

        // Other players' panels stay hidden until ShowOtherReward fills them.
        mPlayer1.SetActive(false);
        mPlayer2.SetActive(false);
        mPlayer3.SetActive(false);

        UIEventListener.Get(mBtnOK).onClick += OnBtnOKClick;
        // Each card's Back1 child is its clickable face-down side. The handler is removed after
        // the first flip, so a card can't be claimed twice.
        GameObject obj1 = mCard1.transform.FindChild("Back1").gameObject;
        if (obj1 != null)
        {
            UIEventListener.Get(obj1).onClick += OnBackClick1;
        }

        GameObject obj2 = mCard2.transform.FindChild("Back1").gameObject;
        if (obj2 != null)
        {
            UIEventListener.Get(obj2).onClick += OnBackClick2;
        }

        GameObject obj3 = mCard3.transform.FindChild("Back1").gameObject;
        if (obj3 != null)
        {
            UIEventListener.Get(obj3).onClick += OnBackClick3;
        }

        GameObject obj4 = mCard4.transform.FindChild("Back1").gameObject;
        if (obj4 != null)
        {
            UIEventListener.Get(obj4).onClick += OnBackClick4;
        }

        GameObject obj5 = mCard5.transform.FindChild("Back1").gameObject;
        if (obj5 != null)
        {
            UIEventListener.Get(obj5).onClick += OnBackClick5;
        }

        GameObject obj6 = mCard6.transform.FindChild("Back1").gameObject;
        if (obj6 != null)
        {
            UIEventListener.Get(obj6).onClick += OnBackClick6;
        }

        // Order matters: the card map and the reward queue must exist before the countdown can end
        // and call ShowAllCardReward.
        InitShowCardList();
        RandomOtherReward();

        StartCoroutine(DelayShow5Seconds());
    }

    void RandomOtherReward()
    {
        nCount = 0;

        // Both maps are keyed by account ID, and each value is that player's reward list.
        mMasterReward = RandomRewardMgr.Instance().GetMasterReward();
        mOtherReward = RandomRewardMgr.Instance().GetOtherReward();

        UInt32 TAccountID = CharacterManager.Instance().GetMaster().GetAccountID();
        // Without an entry for the local account there is nothing to flip, so the panel destroys
        // itself.
        if (!mMasterReward.ContainsKey(TAccountID))
        {
            Debug.LogError(string.Format("Get Master Reward  fail[{0}]", TAccountID));
            GameObject.Destroy(gameObject);
            return;
        }

        nCanGiveRewardCount = mMasterReward[TAccountID].Count;
        List<PlayerCardReward> data = mMasterReward[CharacterManager.Instance().GetMaster().GetAccountID()];
        for (int i = 0; i < data.Count; ++i)
        { 
            mMasterAllRewardIncludeTrueReward.Add(data[i]);
        }
        // The first real reward's type is handed to RandomRewardCanotGive. Reading data[0]
        // requires the list to be non-empty.
        UInt32 TRewardType = data[0].nRewardType;
        // There are six card slots. For example, 2 real rewards leave 4 slots for
        // RandomRewardCanotGive, which receives the shared queue by ref.
        int nNeedRandomCount = 6 - nCanGiveRewardCount;
        RandomRewardMgr.Instance().RandomRewardCanotGive(ref mMasterAllRewardIncludeTrueReward, nNeedRandomCount, TRewardType);
    }

    /// <summary>
    /// Hands out the front entry of the queue. The entry is removed and bSucc set true only when
    /// its account matches the local player. Otherwise the entry stays at the front and the caller
    /// shows nothing.
    /// </summary>
    PlayerCardReward GetOneReward(ref bool bSucc)
    { 
     	PlayerCardReward data = mMasterAllRewardIncludeTrueReward[0];
        if (data.nAccount == CharacterManager.Instance().GetMaster().GetAccountID())
        {
            mMasterAllRewardIncludeTrueReward.RemoveAt(0);
            bSucc = true;
        }
        else
        {
            bSucc = false;
        }
        return data;
    }

    IEnumerator DelayShow5Seconds()
    { 
		// Shows 5, 4, 3, 2, 1 on mTime, one per second. The loop exits with nTime at 0.
		int nTime = 5;
		while (nTime > 0)
		{
		    if (nTime >= 0)
		    {
		        mTime.text = ""+nTime;
		    }
		    else
		    {
		        mTime.text = string.Empty;
		    }
		    yield return new WaitForSeconds(1.0f);
		    nTime--;
		}

        if (nTime == 0)
        {
            // If the player has not triggered the reveal yet, reveal everything now and close two
            // seconds later.
            if (!bShowAllCard)
            {
                StartCoroutine(ShowAllCardReward(0));

                StartCoroutine(DelayShow2Seconds(2));  
            }
            else
            {
                // The reveal is already running, so wait out the rest of five seconds from the
                // last flip. For example, a flip at Time.time 10.0 checked at 11.5 gives 5 - 1.5 =
                // 3.5 seconds. With no flip, fTime stays 0 and the default 2 is used.
                float ftt = 2;
                if (fTime > 1)
                {
                    ftt = 5 - (Time.time - fTime);
                }
                StartCoroutine(DelayShow2Seconds(ftt));  
            }
        }
    }

    /// <summary>
    /// Reveals every card not yet flipped after nTime seconds, pairing the cards with the remaining
    /// queue entries in order. It is called with 0 from the countdown or OK button, and with 4
    /// after the last flip so that flip's animation can finish.
    /// </summary>
    IEnumerator ShowAllCardReward(int nTime)
    {
        // Disables OK so the player can't start the close path again while the reveal runs.
        mUIbtn.isEnabled = false;
        mBtnOK.SetActive(false);
        bShowAllCard = true;
        ShowOtherReward();

        List<GameObject> TCanShowCardList = GetNoShowCard();

        List<PlayerCardReward> TList = mMasterAllRewardIncludeTrueReward;
        // The remaining queue must match the hidden cards one to one. For example, six entries
        // with two cards flipped leave four entries for four hidden cards. Any mismatch destroys
        // the panel.
        if (TList.Count != TCanShowCardList.Count)
        {
            Debug.LogError(string.Format("------Reward data is err**********"));
            GameObject.Destroy(gameObject);
            yield break;
        }

        int nLength = TCanShowCardList.Count;
        List<GameObject> TCardListObj = new List<GameObject>();
        // Repeatedly picks a random index among the cards left and moves that card out, producing
        // a shuffled order. Because the seed is fixed at 0, a given count always yields the same
        // order.
        System.Random rd = new System.Random(0);
        while (nLength > 0)
        {
            int ranNum = rd.Next(nLength); //生成的随机数n， -1<n<弹出去的卡牌数  
            TCardListObj.Add(TCanShowCardList[ranNum]);
            TCanShowCardList.RemoveAt(ranNum);
            --nLength;
        }

        yield return new WaitForSeconds(nTime);
        for (int i = 0; i < TCardListObj.Count; ++i)
        { 
			// Passing false makes ShowSelfCard swap the card's faces at once, without the flip
			// animation.
			StartCoroutine(ShowSelfCard(TCardListObj[i], TList[i], false));
        }
    }

    /// <summary>
    /// Collects the cards whose mShow is still false, in dictionary enumeration order.
    /// </summary>
    List<GameObject> GetNoShowCard()
    { 
		List<GameObject> nolist=new List<GameObject>();
		foreach(KeyValuePair<int, CardShow> Info in mShowCardList)
		{
			if (!Info.Value.mShow)
			{
				nolist.Add(Info.Value.mCard);
			}
		}
		return nolist;
    }

    IEnumerator DelayShow2Seconds(float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);
        AskGiveReward();
    }

    /// <summary>
    /// Resets the manager's game info, sends the server messages and destroys the panel. When the
    /// guide step is "12_2_OneVOneModeExit", the step is advanced and three messages are sent;
    /// otherwise two are sent. No message is sent when roomID or accountID is 0.
    /// </summary>
    void AskGiveReward()
    {
        RandomRewardMgr.Instance().ResetPlayerGameInfo();

        UInt32 roomID = CharacterManager.Instance().GetMaster().GetMasterCurRoomID();
        UInt32 accountID = CharacterManager.Instance().GetMaster().GetAccountID();
        if (roomID > 0 && accountID > 0)
        {
            if (GuideManager.Instance().m_CurrentStep == "12_2_OneVOneModeExit")
            {
                GuideManager.Instance().m_CurrentStep = "12_3_OneVOneModeExitDone";
                SocketMessage.SendBegin("login", 20004u);
                SocketMessage.SendUint(accountID);
                SocketMessage.SendUint(roomID);
                SocketMessage.SendEnd();

                SocketMessage.SendBegin("login", 20135u);
                SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
                SocketMessage.SendEnd();

                SocketMessage.SendBegin("login", 20109u);
                SocketMessage.SendUint(accountID);
                SocketMessage.SendEnd();
            }
            else
            {
                SocketMessage.SendBegin("login", 20042u);
                SocketMessage.SendUint(accountID);
                SocketMessage.SendUint(roomID);
                SocketMessage.SendEnd();

                SocketMessage.SendBegin("login", 20135u);
                SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
                SocketMessage.SendEnd();
            }
        }
        else
        {
            Debug.LogError("RoomID [" + roomID + "] CloseUI");
        }

        // Runs after both branches, so the panel is destroyed on every call.
        GameObject.Destroy(gameObject);
        Utility.ClearMemory();
    }
    #region btnclick
    void OnBtnOKClick(GameObject obj)
    {
        mUIbtn.isEnabled = false;
        mBtnOK.SetActive(false);

        // The reveal is already running, so only schedule the close, using the same timing rule as
        // the countdown.
        if (bShowAllCard)
        {
            float ftt = 2;
            if (fTime > 1)
            {
                ftt = 5 - (Time.time - fTime);
            }
            StartCoroutine(DelayShow2Seconds(ftt));
        }
        else
        {
            // Nothing has been revealed yet: reveal at once and close after two seconds.
            StartCoroutine(ShowAllCardReward(0));
            StartCoroutine(DelayShow2Seconds(2));  
        }
    }

    /// <summary>
    /// The six card handlers are identical apart from the slot. Clicks beyond the number of real
    /// rewards are ignored.
    /// </summary>
    void OnBackClick1(GameObject obj)
    {
        if (nCount >= nCanGiveRewardCount)
        {
            return;
        }

        GameObject obj1 = mCard1.transform.FindChild("Back1").gameObject;
        if (obj1 != null)
        {
            UIEventListener.Get(obj1).onClick -= OnBackClick1;
        }

        bool bSucc = false;
        PlayerCardReward data = GetOneReward(ref bSucc);
        if (bSucc)
        {
            ShowSelfClickCard(mCard1, data, 1, true);
        }
        
        // nCount has just been raised by ShowSelfClickCard. On the last allowed flip, the others
        // are revealed four seconds later so this card's animation plays first.
        if (nCount == nCanGiveRewardCount)
        {
            StartCoroutine(ShowAllCardReward(4));
        }
        
    }

    void OnBackClick2(GameObject obj)
    {
        if (nCount >= nCanGiveRewardCount)
        {
            return;
        }

        GameObject obj2 = mCard2.transform.FindChild("Back1").gameObject;
        if (obj2 != null)
        {
            UIEventListener.Get(obj2).onClick -= OnBackClick2;
        }

        bool bSucc = false;
        PlayerCardReward data = GetOneReward(ref bSucc);
   
        if (bSucc)
        {
            ShowSelfClickCard(mCard2, data, 2, true);
        }
        
        if (nCount == nCanGiveRewardCount)
        {
            StartCoroutine(ShowAllCardReward(4));
        }
    }

    void OnBackClick3(GameObject obj)
    {
        if (nCount >= nCanGiveRewardCount)
        {
            return;
        }

        GameObject obj3 = mCard3.transform.FindChild("Back1").gameObject;
        if (obj3 != null)
        {
            UIEventListener.Get(obj3).onClick -= OnBackClick3;
        }

        bool bSucc = false;
        PlayerCardReward data = GetOneReward(ref bSucc);
        
        if (bSucc)
        {
            ShowSelfClickCard(mCard3, data, 3, true);
        }

        if (nCount == nCanGiveRewardCount)
        {
            StartCoroutine(ShowAllCardReward(4));
        }
    }

    void OnBackClick4(GameObject obj)
    {
        if (nCount >= nCanGiveRewardCount)
        {
            return;
        }

        GameObject obj4 = mCard4.transform.FindChild("Back1").gameObject;
        if (obj4 != null)
        {
            UIEventListener.Get(obj4).onClick -= OnBackClick4;
        }

        bool bSucc = false;
        PlayerCardReward data = GetOneReward(ref bSucc);
        if (bSucc)
        {
            ShowSelfClickCard(mCard4, data, 4, true);
        }

        if (nCount == nCanGiveRewardCount)
        {
            StartCoroutine(ShowAllCardReward(4));
        }
    }

    void OnBackClick5(GameObject obj)
    {
        if (nCount >= nCanGiveRewardCount)
        {
            return;
        }

        GameObject obj5 = mCard5.transform.FindChild("Back1").gameObject;
        if (obj5 != null)
        {
            UIEventListener.Get(obj5).onClick -= OnBackClick5;
        }

        bool bSucc = false;
        PlayerCardReward data = GetOneReward(ref bSucc);
        if (bSucc)
        {
            ShowSelfClickCard(mCard5, data, 5, true);
        }

        if (nCount == nCanGiveRewardCount)
        {
            StartCoroutine(ShowAllCardReward(4));
        }
    }

    void OnBackClick6(GameObject obj)
    {
        if (nCount >= nCanGiveRewardCount)
        {
            return;
        }

        GameObject obj6 = mCard6.transform.FindChild("Back1").gameObject;
        if (obj6 != null)
        {
            UIEventListener.Get(obj6).onClick -= OnBackClick6;
        }

        bool bSucc = false;
        PlayerCardReward data = GetOneReward(ref bSucc);
        if (bSucc)
        {
            ShowSelfClickCard(mCard6, data, 6, true);
        }

        if (nCount == nCanGiveRewardCount)
        {
            StartCoroutine(ShowAllCardReward(4));
        }
    }

    /// <summary>
    /// Starts the animated flip, marks slot nCardNm as shown so the final reveal skips it, and
    /// counts the flip. The guard repeats the caller's own check.
    /// </summary>
    void ShowSelfClickCard(GameObject card,PlayerCardReward reward, int nCardNm, bool bShow)
	{
        if (nCount >= nCanGiveRewardCount)
        {
            return;
        }

        StartCoroutine(ShowSelfCard(card, reward, true));

        SetShowCardOK(nCardNm, bShow);
		nCount++;
    }
    #endregion




    /// <summary>
    /// Slots 1 to 6 map to mCard1 to mCard6, and all start face-down.
    /// </summary>
    void InitShowCardList()
    {
        CardShow TShow;
        TShow = new CardShow();
        TShow.mCard = mCard1;
        TShow.mShow = false;
        CardShow T2Show;
        T2Show = new CardShow();
        T2Show.mCard = mCard2;
        T2Show.mShow = false;
        CardShow T3Show;
        T3Show = new CardShow();
        T3Show.mCard = mCard3;
        T3Show.mShow = false;
        CardShow T4Show;
        T4Show = new CardShow();
        T4Show.mCard = mCard4;
        T4Show.mShow = false;
        CardShow T5Show;
        T5Show = new CardShow();
        T5Show.mCard = mCard5;
        T5Show.mShow = false;
        CardShow T6Show;
        T6Show = new CardShow();
        T6Show.mCard = mCard6;
        T6Show.mShow = false;

        mShowCardList.Add(1, TShow);
        mShowCardList.Add(2, T2Show);
        mShowCardList.Add(3, T3Show);
        mShowCardList.Add(4, T4Show);
        mShowCardList.Add(5, T5Show);
        mShowCardList.Add(6, T6Show);
    }
	/// <summary>
	/// Fills a card's Back2 face with the reward's icon and description. With bShow false it swaps
	/// faces immediately. With bShow true it runs Back1's scale tweens and waits 0.8 seconds, then
	/// shows Back2 and runs its tweens. After 2 more seconds it shows the Get marker if the reward
	/// can be given.
	/// </summary>
	IEnumerator ShowSelfCard(GameObject objCard, PlayerCardReward data,bool bShow)
	{
        if (objCard == null)
        {
            yield break;
        }

        UISprite USback1 = objCard.transform.FindChild("Back1").GetComponent<UISprite>();
        UISprite USback2 = objCard.transform.FindChild("Back2").GetComponent<UISprite>();
        UISprite USGet = objCard.transform.FindChild("Get").GetComponent<UISprite>();
        UISprite USIcon = objCard.transform.FindChild("Back2/Icon").GetComponent<UISprite>();
        UILabel ULName = objCard.transform.FindChild("Back2/Name").GetComponent<UILabel>();

        if (!USback1 || !USback2 || !USGet || !USIcon || !ULName)
        {
            yield break;
        }

        // The icon name also forms the texture path under UI/Textures/Icon128/. If no atlas is
        // created, the sprite keeps its previous image.
        string strIcon = RandomRewardMgr.Instance().GetItemImg((CardRewardType)(int)data.nRewardType, data.nRewardCount);

        string TStr = "UI/Textures/Icon128/";
        UIAtlas TUIAtlas = Utility.CreateUIAtlasFromTextures(TStr + strIcon);
        if (TUIAtlas != null)
        {
            USIcon.atlas = TUIAtlas;
            USIcon.spriteName = strIcon;
        }

        string strName = RandomRewardMgr.Instance().GetItemDesc((CardRewardType)(int)data.nRewardType, data.nRewardCount, data.nTime);
        ULName.text = strName;

        if (!bShow)
        {
            USGet.gameObject.SetActive(data.mCanGive);
            USback1.gameObject.SetActive(false);
            USback2.transform.localScale = new Vector3(1, 1, 1);
            USback2.gameObject.SetActive(true);
            yield break;
        }

        // Recorded so the close delay can give this animation about five seconds.
        fTime = Time.time;

        var TScale2 = USback1.transform.GetComponents<TweenScale>();
        for (int i = 0; i < TScale2.Length; i++){
            TScale2[i].enabled = true;
        }
		yield return new WaitForSeconds(0.8f);

        USback1.gameObject.SetActive(false);
        var TScale = USback2.transform.GetComponents<TweenScale>();
        USback2.gameObject.SetActive(true);
        for (int i = 0; i < TScale.Length; i++)
        {
            TScale[i].enabled = true;
        }

        yield return new WaitForSeconds(2);
		USGet.gameObject.SetActive(data.mCanGive);
    }

    /// <summary>
    /// This local nCount hides the field and counts other players. Players go to panels in
    /// dictionary enumeration order.
    /// </summary>
    void ShowOtherReward()
    {
        int nCount = mOtherReward.Count;
        if (nCount == 0)
        {
            return;
        }

        List<List<PlayerCardReward>> lists = new List<List<PlayerCardReward>>();
        foreach(KeyValuePair<uint, List<PlayerCardReward>> Info in mOtherReward)
        {
            lists.Add(Info.Value);
        }

        // Only counts of one to three have panels to fill.
        if (nCount == 1)
        {
            ShowOtherRandomReward(mPlayer1, lists[0]);
        }
        else if (nCount == 2)
        {
            ShowOtherRandomReward(mPlayer1, lists[0]);
            ShowOtherRandomReward(mPlayer2, lists[1]);
        }
        else if (nCount == 3)
        {
            ShowOtherRandomReward(mPlayer1, lists[0]);
            ShowOtherRandomReward(mPlayer2, lists[1]);
            ShowOtherRandomReward(mPlayer3, lists[2]);
        }
    }


    void SetShowCardOK(int nCard, bool bShow)
    { 
		if (!mShowCardList.ContainsKey(nCard))
		{
			return;
		}
        // Writing the entry back keeps the map up to date even if CardShow is a value type.
        CardShow TShow = mShowCardList[nCard];
        TShow.mShow = bShow;

        mShowCardList[nCard] = TShow;
    }

    /// <summary>
    /// Fills one player's panel with up to two reward cards. The rank is looked up by the account
    /// of the first reward. Rank -1 hides the panel, ranks 1 to 4 pick the medal sprite, and other
    /// ranks leave the sprite as it is.
    /// </summary>
    void ShowOtherRandomReward(GameObject objPlayer, List<PlayerCardReward> rewardlist)
    { 
        if (objPlayer == null || rewardlist.Count == 0)
        {
            return;
        }

        GameObject obj1 = objPlayer.transform.FindChild("card1").gameObject;
        GameObject obj2 = objPlayer.transform.FindChild("card2").gameObject;

        UILabel ULName = objPlayer.transform.FindChild("name").GetComponent<UILabel>();
        UISprite USRank = objPlayer.transform.FindChild("Rank").GetComponent<UISprite>();

        if (!obj1 || !obj2 || !ULName || !USRank)
        {
            return;
        }

        objPlayer.SetActive(true);
        PlayerRankInfo TInfo = RandomRewardMgr.Instance().GetPlayerRankInfo(rewardlist[0].nAccount);
        if (TInfo.nRank == -1)
        {
            objPlayer.SetActive(false);
            return;
        }

        ULName.text = TInfo.strName;
        if (TInfo.nRank == 1)
        {
            USRank.spriteName = "YX-1st-1";
        }
        else if (TInfo.nRank == 2)
        {
            USRank.spriteName = "YX-2nd-1";
        }
        else if (TInfo.nRank == 3)
        {
            USRank.spriteName = "YX-3rd-1";
        }
        else if (TInfo.nRank == 4)
        {
            USRank.spriteName = "YX-4TH-1";
        }

        // One reward hides the second card slot and two rewards fill both. Longer lists fill
        // neither slot.
        if (rewardlist.Count == 1)
        {
            ShowOtherCard(obj1, rewardlist[0]);
            obj2.SetActive(false);
        }
        if (rewardlist.Count == 2)
        {
            ShowOtherCard(obj1, rewardlist[0]);
            ShowOtherCard(obj2, rewardlist[1]);
        }
    }

    /// <summary>
    /// Uses the same icon and text lookup as ShowSelfCard, without animation. A card missing its
    /// Icon or Name child is hidden.
    /// </summary>
    void ShowOtherCard(GameObject objCard,PlayerCardReward data)
    {
        if (objCard == null)
        {
            return;
        }

        UISprite USIcon = objCard.transform.FindChild("Icon").GetComponent<UISprite>();
        UILabel ULName = objCard.transform.FindChild("Name").GetComponent<UILabel>();

        if (!USIcon || !ULName)
        {
            objCard.SetActive(false);
            return;
        }

        string strIcon = RandomRewardMgr.Instance().GetItemImg((CardRewardType)(int)data.nRewardType, data.nRewardCount);

        string TStr = "UI/Textures/Icon128/";
        UIAtlas TUIAtlas = Utility.CreateUIAtlasFromTextures(TStr + strIcon);
        if (TUIAtlas != null)
        {
            USIcon.atlas = TUIAtlas;
            USIcon.spriteName = strIcon;
        }

        string strName = RandomRewardMgr.Instance().GetItemDesc((CardRewardType)(int)data.nRewardType, data.nRewardCount, data.nTime);
        ULName.text = strName;
    }
}
