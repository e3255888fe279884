/*
 * Shows the end-of-match result panel. OnInitGameResult takes up to four account IDs in finishing
 * order, each with a card value, plus the local player's score and rewards. It plays the win or
 * lose sound and builds one ResultData for each player it can find, sorted by rank. It then
 * resolves the panel's UI nodes under m_mainObj with OnInitUI and, only if all are found, fills
 * the rank rows and reward labels and starts a three-second countdown. Either the OK button or the
 * countdown reaching zero calls CloseUI, which spawns the card reward prefab, destroys the panel,
 * stops every character's final action and updates the guide state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameStatisticsUI : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before OnInitGameResult runs. Every UI lookup is a path under this object,
    /// and CloseUI destroys it.
    /// </summary>
    public GameObject m_mainObj;

    private GameObject m_Win;
    private GameObject m_Lose;

    private GameObject m_Player1;
    private GameObject m_Player2;
    private GameObject m_Player3;
    private GameObject m_Player4;
	private UILabel m_Score;
	private UILabel m_GoldNum;
	private UILabel m_GoldExtra;
	private UILabel m_ExpNum;
	private UILabel m_ExpExtra;
	// 新验增加
	private UILabel m_ExpExtraHair;

	private UILabel m_ScoreAdd;

	private GameObject m_OK;
	private UILabel m_OKCountDown;
	private GameObject m_WechatShare;
    /// <summary>
    /// nAccountID1 holds the first-place account, which SetPlayerScore compares with the master to
    /// choose the Win or Lose banner.
    /// </summary>
    private UInt32 nAccountID1;
    private UInt32 nAccountID2;
    private UInt32 nAccountID3;
    private UInt32 nAccountID4;

    private GameObject m_FristWinGoldIcon = null;
    private GameObject m_FristWinExpIcon = null;

    private UILabel m_GoldFristWin;
    private UILabel m_ExpFristWin;

    /// <summary>
    /// Prefix added to every child path looked up in OnInitUI.
    /// </summary>
    private string s_strRes = "Camera/Anchor/AwardPanel/";
    /// <summary>
    /// Row objects in display order. Entry i shows m_PlayerResultList[i], so both lists must stay
    /// in step.
    /// </summary>
    private List<GameObject> m_GameObjList = new List<GameObject>();
    private List<ResultData> m_PlayerResultList = new List<ResultData>();
    /// <summary>
    /// Rank badge sprite names that SetPlayerRankInfo picks for ranks 1 to 4.
    /// </summary>
    private string s_str1_1 = "YX-1st-1";
    private string s_str2_1 = "YX-2nd-1";
    private string s_str3_1 = "YX-3rd-1";
    private string s_str4_1 = "YX-4TH-1";

    private string s_strGemUIMessagePrefabs = "UI/Prefabs/Skill/MessageBoxGemUI";

    /// <summary>
    /// 
    /// 初始计算 接口 
    /// </summary>
    public void OnInitGameResult(UInt32 nNo1, UInt32 nCard1, UInt32 nNo2, UInt32 nCard2, UInt32 nNo3, UInt32 nCard3, UInt32 nNo4, UInt32 nCard4, UInt32 nScore, UInt32 nGold, UInt32 nExp, UInt32 nFristWinGold, UInt32 nFristWinExp)
    {
        // The four slots arrive in finishing order, so a slot's position later becomes that
        // player's rank.
        nAccountID1 = nNo1;
        nAccountID2 = nNo2;
        nAccountID3 = nNo3;
        nAccountID4 = nNo4;

        // Only the master holding slot 1 counts as a win; any other slot plays the lose sound.
        UInt32 nMaster_ID = CharacterManager.Instance().GetMaster().GetAccountID();
        if (nMaster_ID != nAccountID1)
        {
            // 音乐播放 失败
            AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_LOSE);
            // 设置第一前后端名次
            CharacterManager.Instance().GetMaster().SetPlayerRank(8);
        }
        else
        {
            // 音乐播放 胜利
            AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_WIN);
            // 设置第一前后端名次
            CharacterManager.Instance().GetMaster().SetPlayerRank(1);

        }
        // Stops the background track so only the result effect is heard.
        AudioMgr.Instance().StopBackGroundMusic();

        List<UInt32> Playeraccount = new List<UInt32>();
        Playeraccount.Add(nNo1);
        Playeraccount.Add(nNo2);
        Playeraccount.Add(nNo3);
        Playeraccount.Add(nNo4);

        List<UInt32> Playercard = new List<UInt32>();
        Playercard.Add(nCard1);
        Playercard.Add(nCard2);
        Playercard.Add(nCard3);
        Playercard.Add(nCard4);

        // A zero account marks an empty slot and is skipped, as is an account that does not
        // resolve to a Player. The list can therefore hold fewer than four entries with gaps in
        // rank: slots 1, 2 and 4 filled give ranks 1, 2 and 4 shown in rows 1 to 3.
        for (int i = 0; i < Playeraccount.Count; i++)
        {
            if (Playeraccount[i] > 0)
            {
                var pPlayer = CharacterManager.Instance().GetCharacter(Playeraccount[i]) as Player;

                if (null != pPlayer)
                {
                    ResultData data = new ResultData();

                    data.m_strName = pPlayer.GetName();
                    // Rank comes from the slot index, so i = 0 gives rank 1.
                    data.m_bRank = (byte)(i + 1);
                    if (Playeraccount[i] == nMaster_ID)
                    {
                        data.m_bIsMaster = true;
                    }
                    else
                    {
                        data.m_bIsMaster = false;
                    }
                    // The card value is stored raw and decoded per row in SetPlayerRankInfo.
                    data.mCard = Playercard[i];
                    m_PlayerResultList.Add(data);
                }

            }
        }

        // Entries are added in ascending slot order already; the sort keeps the list ordered by
        // rank before rows are filled.
        MaoPaoSort(ref m_PlayerResultList);

        // If any required node is missing, no rows or rewards are filled and no countdown starts.
        if (OnInitUI())
        {
            ShowPlayerRankInfo();
            SetPlayerScore(nScore, nGold, nExp, nFristWinGold, nFristWinExp);
            // Counts down from 3, so the panel closes itself about three seconds after opening.
            StartCoroutine(OnCountdown(m_OKCountDown, 3));
        }

		Master pMaster = CharacterManager.Instance().GetMaster();
		// The gem prompt is checked whether or not UI setup succeeded. It needs fewer than 3
		// mystic stone uses and a level at least the level that opens the gem system.
		if( null != pMaster && pMaster.nMysticStoneUseNum < 3 && pMaster.GetLevel() >= SkillManager.Instance().GetEventLevel(EvenType.EVENT_OPEN_GEM_SYSTEMS) )
		{
			OpenGemLessMessageBox();
		}
    }


    void ShowPlayerRankInfo()
    {
        // All four rows are hidden first, then only as many as there are results are shown.
        m_Player1.SetActive(false);
        m_Player2.SetActive(false);
        m_Player3.SetActive(false);
        m_Player4.SetActive(false);

        int nPlayerCount = m_PlayerResultList.Count;
        // A count of 0 or above 4 leaves every row hidden and m_GameObjList empty, so the fill
        // loop below does nothing.
        switch (nPlayerCount)
        {
            case 1:
                m_Player1.SetActive(true);
                m_GameObjList.Add(m_Player1);
                break;
            case 2:
                m_Player1.SetActive(true);
                m_Player2.SetActive(true);
                m_GameObjList.Add(m_Player1);
                m_GameObjList.Add(m_Player2);
                break;
            case 3:
                m_Player1.SetActive(true);
                m_Player2.SetActive(true);
                m_Player3.SetActive(true);
                m_GameObjList.Add(m_Player1);
                m_GameObjList.Add(m_Player2);
                m_GameObjList.Add(m_Player3);
                break;
            case 4:
                m_Player1.SetActive(true);
                m_Player2.SetActive(true);
                m_Player3.SetActive(true);
                m_Player4.SetActive(true);
                m_GameObjList.Add(m_Player1);
                m_GameObjList.Add(m_Player2);
                m_GameObjList.Add(m_Player3);
                m_GameObjList.Add(m_Player4);
                break;
            default:
                break;

        }

        // Bounded by both lists so a mismatch in length can never index past either one.
        for (int i = 0; i < m_GameObjList.Count && i < m_PlayerResultList.Count; ++i)
            SetPlayerRankInfo(m_GameObjList[i],
                              m_PlayerResultList[i].m_bRank,
                              m_PlayerResultList[i].m_strName,
                              m_PlayerResultList[i].m_bIsMaster,
                              m_PlayerResultList[i].mCard);
    }

    /// <summary>
    /// Fills one row with the name label, rank badge and card icons. A missing PlayerName or Rank
    /// child is skipped, but a Rank child without a UISprite returns early, which also skips the
    /// card icons.
    /// </summary>
    void SetPlayerRankInfo(GameObject obj, byte bRank, string strName, bool bIsmaster, UInt32 nCard)
    {
        if (obj == null)
            return;



        if (obj.transform.FindChild("PlayerName"))
        {
            UILabel lable = obj.transform.FindChild("PlayerName").GetComponent<UILabel>();
            if (lable != null)
            {
                lable.text = strName;
            }
        }

        if (obj.transform.FindChild("Rank"))
        {
            UISprite Rank = obj.transform.FindChild("Rank").GetComponent<UISprite>();
            if (Rank == null)
                return;
            // A rank outside 1 to 4 leaves the sprite name empty.
            string strRank = string.Empty;
            switch (bRank)
            {
                case 1:
                    strRank = s_str1_1;
                    break;
                case 2:
                    strRank = s_str2_1;
                    break;
                case 3:
                    strRank = s_str3_1;
                    break;
                case 4:
                    strRank = s_str4_1;
                    break;
                default:
                    break;
            }
            Rank.spriteName = strRank;
        }

        // A zero card value leaves the Card1 and Card2 objects in whatever state the prefab has.
        if (nCard > 0)
        {
            int nCardNum = 0;
            int nGoldCard = 0;
            int nExpCard = 0;

            // GetHasCard is asked about card kinds 1 and 2, and only a result of exactly 1 counts
            // as holding that card.
            nGoldCard = Utility.GetHasCard(1, nCard);
            nExpCard = Utility.GetHasCard(2, nCard);
            if (nGoldCard == 1)
            {
                ++nCardNum;
            }
            if (nExpCard == 1)
            {
                ++nCardNum;
            }


            UISprite sfCard1 = obj.transform.FindChild("Card1").GetComponent<UISprite>();
            UISprite sfCard2 = obj.transform.FindChild("Card2").GetComponent<UISprite>();
            // Both icon sprites are required; if either lacks a UISprite, no card icon is changed.
            if (null == sfCard1 || null == sfCard2)
            {
                return;
            }

            // With one card, Card1 shows that card's sprite and Card2 is hidden. With two cards,
            // both are shown with the sprites they already carry.
            if (nCardNum == 1)
            {
                sfCard1.gameObject.SetActive(true);
                sfCard2.gameObject.SetActive(false);

                if (nGoldCard == 1)
                {
                    sfCard1.spriteName = "BB-jinbika";
                }
                else
                {
                    sfCard1.spriteName = "BB-jingyanka";
                }
            }
            if (nCardNum == 2)
            {
                sfCard1.gameObject.SetActive(true);
                sfCard2.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns the rank of the entry flagged as the master, or 0 when no entry is.
    /// </summary>
    private byte GetPlayerSelfRank()
    {
        byte rank = 0;
        for (int i = 0; i < m_PlayerResultList.Count; ++i)
        {
            if (m_PlayerResultList[i].m_bIsMaster)
            {
                rank = m_PlayerResultList[i].m_bRank;
                break;
            }
        }
        return rank;
    }

    /// <summary>
    /// Writes the score and reward labels, picks the Win or Lose banner, and shows the first-win
    /// and item-multiplier extras.
    /// </summary>
    void SetPlayerScore(UInt32 nScore, UInt32 nGold, UInt32 nExp, UInt32 nFristWinGold, UInt32 nFristWinExp)
    {
		//战绩分数
		m_Score.text = nScore.ToString();
		//获得黄金
		m_GoldNum.text = "+"+nGold.ToString();
		//获得经验
		m_ExpNum.text = "+"+nExp.ToString();
		// 奖励积分
		string pStrScoreAdd = StringManager.Instance().Get(76);
		// The bonus points equal the master's level divided by 5, rounded up: level 12 gives 2.4,
		// then 3; level 10 gives exactly 2.
		byte bLevel = CharacterManager.Instance().GetMaster().GetLevel();
		// The cast to double matters, because integer division would truncate 12 / 5 to 2 before
		// Ceiling could round up.
		double dtemp = Math.Ceiling((double)bLevel / 5);
		int nTemp = Convert.ToInt32(dtemp);
		pStrScoreAdd = string.Format(pStrScoreAdd, nTemp);
		m_ScoreAdd.text = pStrScoreAdd;

        // 验证第一名
        if (nAccountID1 == CharacterManager.Instance().GetMaster().GetAccountID())
        {
            m_Win.SetActive(true);
            m_Lose.SetActive(false);
            AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_WIN);
        }
        else
        {
            m_Win.SetActive(false);
            m_Lose.SetActive(true);
            AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_LOSE);
        }
        // 首胜奖励 黄金
        if (nFristWinGold != 0)
        {
            m_GoldFristWin.gameObject.SetActive(true);
            m_GoldFristWin.text = nFristWinGold.ToString();
            m_FristWinGoldIcon.SetActive(true);
        }
        else
        {
            m_GoldFristWin.gameObject.SetActive(false);
            m_GoldFristWin.text = string.Empty;
            m_FristWinGoldIcon.SetActive(false);
        }
        // 首胜奖励 经验
        if (nFristWinExp != 0)
        {
            m_ExpFristWin.gameObject.SetActive(true);
            m_ExpFristWin.text = nFristWinExp.ToString();
            m_FristWinExpIcon.SetActive(true);
        }
        else
        {
            m_ExpFristWin.gameObject.SetActive(false);
            m_ExpFristWin.text = string.Empty;
            m_FristWinExpIcon.SetActive(false);
        }

        // 增加 经验
        if( nFristWinExp != 0)
        {
			m_ExpExtraHair.gameObject.SetActive (false);
        }
        else
        {
			int nExpItemMul = (int)CharacterManager.Instance ().GetMaster ().nMulItemExp;
			// 使用燃情小秘密
			if( nExpItemMul > 0 )
			{
				string strExpItemMul = StringManager.Instance().Get(236);
				m_ExpExtraHair.gameObject.SetActive (true);
				m_ExpExtraHair.text = string.Format (strExpItemMul, nExpItemMul);
			}
			else
			{
				m_ExpExtraHair.gameObject.SetActive (false);
			}
        }
    }


    /// <summary>
    /// 冒泡排序法
    /// </summary>
    void MaoPaoSort(ref List<ResultData> listdata)
    {
        // Lists of zero or one entry are already in order.
        if (listdata.Count >= 2)
        {
            for (int i = 1; i < listdata.Count; i++)
            {
                for (int j = 0; j < listdata.Count - 1; j++)
                {
                    if (listdata[j].m_bRank > listdata[j + 1].m_bRank)
                    {
                        ResultData TempData = listdata[j];
                        listdata[j] = listdata[j + 1];
                        listdata[j + 1] = TempData;
                    }
                }
            }
        }
    }

    /// <summary>
    /// UI初始化
    /// </summary>
    private bool OnInitUI()
    {
        // Without the root no path can be resolved, so setup fails at once.
        if (m_mainObj == null)
        {
            Debug.LogError("mainobj null");
            return false;
        }

        // These lookups are optional one by one; any that fails leaves its field null and is
        // caught by the combined check below.
        if (m_mainObj.transform.FindChild(s_strRes + "Result/Win") != null)
        {
            m_Win = m_mainObj.transform.FindChild(s_strRes + "Result/Win").gameObject;
        }
        if (m_mainObj.transform.FindChild(s_strRes + "Result/Lose") != null)
        {
            m_Lose = m_mainObj.transform.FindChild(s_strRes + "Result/Lose").gameObject;
        }

        if (m_mainObj.transform.FindChild(s_strRes + "Player1") != null)
        {
            m_Player1 = m_mainObj.transform.FindChild(s_strRes + "Player1").gameObject;
        }
        if (m_mainObj.transform.FindChild(s_strRes + "Player2") != null)
        {
            m_Player2 = m_mainObj.transform.FindChild(s_strRes + "Player2").gameObject;
        }
        if (m_mainObj.transform.FindChild(s_strRes + "Player3") != null)
        {
            m_Player3 = m_mainObj.transform.FindChild(s_strRes + "Player3").gameObject;
        }
        if (m_mainObj.transform.FindChild(s_strRes + "Player4") != null)
        {
            m_Player4 = m_mainObj.transform.FindChild(s_strRes + "Player4").gameObject;
        }
        if (m_mainObj.transform.FindChild(s_strRes + "Score") != null)
        {
            m_Score = m_mainObj.transform.FindChild(s_strRes + "Score").GetComponent<UILabel>();
        }
        if (m_mainObj.transform.FindChild(s_strRes + "Gold/GoldNum") != null)
        {
            m_GoldNum = m_mainObj.transform.FindChild(s_strRes + "Gold/GoldNum").GetComponent<UILabel>();
        }
        if (m_mainObj.transform.FindChild(s_strRes + "Gold/GoldExtra") != null)
        {
            m_GoldExtra = m_mainObj.transform.FindChild(s_strRes + "Gold/GoldExtra").GetComponent<UILabel>();
        }
        if (m_mainObj.transform.FindChild(s_strRes + "Exp/ExpNum") != null)
        {
            m_ExpNum = m_mainObj.transform.FindChild(s_strRes + "Exp/ExpNum").GetComponent<UILabel>();
        }
        if (m_mainObj.transform.FindChild(s_strRes + "Exp/ExtraEXP") != null)
        {
            m_ExpExtra = m_mainObj.transform.FindChild(s_strRes + "Exp/ExtraEXP").GetComponent<UILabel>();
        }
        // 新增增加
        if (m_mainObj.transform.FindChild(s_strRes + "Exp/Extra") != null)
        {
            m_ExpExtraHair = m_mainObj.transform.FindChild(s_strRes + "Exp/Extra").GetComponent<UILabel>();
        }

        if (m_mainObj.transform.FindChild(s_strRes + "OK") != null)
        {
            m_OK = m_mainObj.transform.FindChild(s_strRes + "OK").gameObject;
        }
        if (m_mainObj.transform.FindChild(s_strRes + "OKCountDown") != null)
        {
            m_OKCountDown = m_mainObj.transform.FindChild(s_strRes + "OKCountDown").GetComponent<UILabel>();
        }
        if (m_mainObj.transform.FindChild(s_strRes + "WechatShare") != null)
        {
            m_WechatShare = m_mainObj.transform.FindChild(s_strRes + "WechatShare").gameObject;
        }
        if (m_mainObj.transform.FindChild(s_strRes + "ScoreAdd") != null)
        {
            m_ScoreAdd = m_mainObj.transform.FindChild(s_strRes + "ScoreAdd").GetComponent<UILabel>();
        }


        //首胜奖励相关赋值
        m_FristWinGoldIcon = m_mainObj.transform.FindChild(s_strRes + "Gold/FirstWinIcon").gameObject;
        // The first-win icons and texts are checked one by one, and any missing one aborts setup
        // before the combined check.
        if (m_FristWinGoldIcon == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }
        m_FristWinExpIcon = m_mainObj.transform.FindChild(s_strRes + "Exp/FirstWinIcon").gameObject;
        if (m_FristWinExpIcon == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }
        if (m_mainObj.transform.FindChild(s_strRes + "Gold/FirstWinText") == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }
        m_GoldFristWin = m_mainObj.transform.FindChild(s_strRes + "Gold/FirstWinText").GetComponent<UILabel>();

        if (m_mainObj.transform.FindChild(s_strRes + "Exp/FirstWinText") == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }
        m_ExpFristWin = m_mainObj.transform.FindChild(s_strRes + "Exp/FirstWinText").GetComponent<UILabel>();

        // Every cached reference must exist. A failure here returns before the click handlers are
        // bound.
        if (null == m_Win || null == m_Lose
            || null == m_Player1 || null == m_Player2 || null == m_Player3 || null == m_Player4
            || null == m_Score || null == m_GoldNum || null == m_GoldExtra || null == m_ExpNum || null == m_ExpExtra || null == m_ExpExtraHair
            || null == m_OK || null == m_OKCountDown || null == m_WechatShare || null == m_ScoreAdd)
        {
            Debug.LogError("Element is empty");
            return false;
        }

        // Handlers are added with +=, so each successful call to OnInitUI adds another
        // subscription.
        UIEventListener.Get(m_OK).onClick += OnOKClick;
        UIEventListener.Get(m_WechatShare).onClick += OnWechatShareClick;

        return true;
    }

    void OnOKClick(GameObject obj)
    {
        AudioMgr.Instance().StopAllEffectMusic();
        CloseUI();
    }

    void OnWechatShareClick(GameObject obj)
    {
        Debug.Log("WechatShare Click");
    }


    /// <summary>
    /// Shows 3, 2, 1, 0 at one-second steps and calls CloseUI when it shows 0. It then waits one
    /// more second, decrements to -1 and exits.
    /// </summary>
    IEnumerator OnCountdown(UILabel LBObj, int delayTim)
    {
        if (LBObj == null)
            yield break;

        while (delayTim > -1)
        {
            LBObj.text = delayTim.ToString();
            if (delayTim == 0)
            {
                CloseUI();
            }
            yield return new WaitForSeconds(1.0f);
            --delayTim;
        }
    }


    /// <summary>
    /// Order: spawn and start the card reward, destroy the panel at once, stop all characters'
    /// final actions, clear the guide flag, then push the master's level to the guide if a level-up
    /// was flagged.
    /// </summary>
    private void CloseUI()
    {
		GameObject pCardObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Card");
		if( null != pCardObj )
		{
			RandomReward pRandomReward = pCardObj.GetComponent<RandomReward>();
			if( null != pRandomReward )
			{
				pRandomReward.InitRandomReward();
			}
		}

        if (m_mainObj)
        {
            // DestroyImmediate removes the panel in this same frame rather than at the end of it.
            GameObject.DestroyImmediate(m_mainObj);
        }

        StopAction();
        GuideManager.Instance().m_GameStaticFlag = false;

        if (GuideManager.Instance().m_levelUpFlag)
        {
            GuideManager.Instance().UpdateLevel(CharacterManager.Instance().GetMaster().GetLevel());
        }
    }

    /// <summary>
    /// Calls StopFinalAction on the master's controller and on each entry of the player dictionary.
    /// Null players and players without a controller are skipped.
    /// </summary>
    void StopAction()
    {
        Master pMaster = CharacterManager.Instance().GetMaster();
        if (pMaster != null)
        {
            CharGameController pMasterController = pMaster.gameObject.GetComponent<CharGameController>();
            if (pMasterController != null)
            {
                pMasterController.StopFinalAction();
            }
        }

        Dictionary<UInt32, Player> pPlayers = CharacterManager.Instance().GetPlayers();
        foreach (UInt32 nGUID in pPlayers.Keys)
        {
            Player pPlayer = pPlayers[nGUID];
            if (null != pPlayer)
            {
                CharGameController pPlayerController = pPlayer.gameObject.GetComponent<CharGameController>();
                if (pPlayerController != null)
                {
                    pPlayerController.StopFinalAction();
                }
            }
        }
    }

	/// <summary>
	/// Opens the gem message box unless turned off. A missing GemNotify preference counts as 1
	/// (show), and any other stored value suppresses it.
	/// </summary>
	private void OpenGemLessMessageBox()
	{
		// 读取宝石窗口配置
		int nMsgBoxNotify = 1;
		if( PlayerPrefs.HasKey("GemNotify") )
		{
			nMsgBoxNotify =	PlayerPrefs.GetInt("GemNotify");
		}
		if( nMsgBoxNotify != 1 )
		{
			return;
		}

		// If the prefab fails to load or lacks a GemUIMessageBox, nothing is shown.
		GameObject pGemUIMsgBox = Utility.CreateGameObjectFromPrefab(s_strGemUIMessagePrefabs);
		if( null != pGemUIMsgBox )
		{
			GemUIMessageBox pGemUIBox = pGemUIMsgBox.GetComponent<GemUIMessageBox>();
			if (null != pGemUIBox)
			{
				pGemUIBox.OnInit();
			}
		}
	}
}


/// <summary>
/// Plain holder of one player's per-match state, with no behaviour of its own.
/// </summary>
public class PlayerInfo
{
    //玩家账号
    public UInt32 nAccountID;
    //玩家排名
    public byte bRank;
    //玩家名字
    public string strName;
    //是否是玩家
    public bool bISMaster;
    //在线状态
    public bool bIsOnline;
    //玩家和鲩蛋的距离
    public float fDistance;
    //是否被淘汰
    public bool isElimination;
}

/// <summary>
/// Plain holder of three float values, with no behaviour of its own.
/// </summary>
class EffectAttribute
{
    public float fMaxValue;
    public float fCurValue;
    public float fOnceTime;
}
