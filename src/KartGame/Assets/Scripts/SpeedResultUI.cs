/*
 * Fills and runs the end-of-race award panel of a speed race. OnInitUI looks up every widget by
 * path under m_mainObj. Then either OnInitMsterResult (the local player's own early result, always
 * shown as a loss) or OnInitGameResult (the final result for up to four rank slots) fills the
 * panel, and each starts a 10-second countdown. CloseUI runs when the countdown reaches zero or
 * when OK is clicked. It destroys the panel and stops player actions. It then reads ismsterExit,
 * set by whichever init method ran, to either switch straight to the Hall scene or send message
 * 20042 asking the server to return to the room.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpeedResultUI : MonoBehaviour
{
    /// <summary>
    /// Root object that every widget path is resolved under. It must be set before either init
    /// method runs, and CloseUI destroys it.
    /// </summary>
    public GameObject m_mainObj;

    private Master m_master;

    /// <summary>
    /// Player rows in rank order: index 0 is Player1 for rank 1, through index 3 for rank 4.
    /// OnInitUI appends to this list, so those indexes only match Player1 to Player4 after the
    /// first successful call.
    /// </summary>
    private List<GameObject> m_PlayerInfoUIList = new List<GameObject>();
    /// <summary>
    /// Rows built by OnInitGameResult, one per rank slot, in the same order as m_PlayerInfoUIList.
    /// </summary>
    private List<RaceResultData> m_PlayerResultList = new List<RaceResultData>();

    /// <summary>
    /// Path prefix from m_mainObj to the award panel; every lookup in OnInitUI starts with it.
    /// </summary>
    private string s_strRes = "Camera/Anchor/AwardPanel/";

    GameObject m_Win;
    GameObject m_Lose;
    UILabel m_GoldNum;
    UILabel m_GoldFristWin;
    UILabel m_ExpNum;
    UILabel m_ExpFristWin;
    UILabel m_CrossSumNum;
    UILabel m_crossRelayMaxNum;

    GameObject m_FristWinGoldIcon;
    GameObject m_FristWinExpIcon;
    GameObject m_MasterUseGoldCardIcon;
    GameObject m_MasterUseExpCardIcon;

    GameObject m_OK;
    UILabel    m_OKCountDown;

    uint nAccountID1 = 0u;
    uint nAccountID2 = 0u;
    uint nAccountID3 = 0u;
    uint nAccountID4 = 0u;

    /// <summary>
    /// Resolves each widget by path and logs and returns false at the first one it cannot find, so
    /// both init methods stop when it fails. On success it also hooks OnOKClick to the OK button.
    /// </summary>
    private bool OnInitUI()
    {
        // The master is the local player; its name, account id and room id are read later, so
        // nothing proceeds without it.
        m_master = CharacterManager.Instance().GetMaster();
        if (m_master == null)
        {
            Debug.LogError("master null");
            return false;
        }

        if (m_mainObj == null)
        {
            Debug.LogError("mainobj null");
            return false;
        }

        if (m_mainObj.transform.FindChild(s_strRes + "Result/Win") == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }
        m_Win = m_mainObj.transform.FindChild(s_strRes + "Result/Win").gameObject;

        if (m_mainObj.transform.FindChild(s_strRes + "Result/Lose") == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }
        m_Lose = m_mainObj.transform.FindChild(s_strRes + "Result/Lose").gameObject;

        if (m_mainObj.transform.FindChild(s_strRes + "Player1") == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }
        // Rows are added in the order Player1 to Player4, so a row's list index equals its rank
        // minus one.
        m_PlayerInfoUIList.Add(m_mainObj.transform.FindChild(s_strRes + "Player1").gameObject);

        if (m_mainObj.transform.FindChild(s_strRes + "Player2") == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }
        m_PlayerInfoUIList.Add(m_mainObj.transform.FindChild(s_strRes + "Player2").gameObject);

        if (m_mainObj.transform.FindChild(s_strRes + "Player3") == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }
        m_PlayerInfoUIList.Add(m_mainObj.transform.FindChild(s_strRes + "Player3").gameObject);

        if (m_mainObj.transform.FindChild(s_strRes + "Player4") == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }
        m_PlayerInfoUIList.Add(m_mainObj.transform.FindChild(s_strRes + "Player4").gameObject);

        if (m_mainObj.transform.FindChild(s_strRes + "Gold/GoldNum") == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }
        m_GoldNum = m_mainObj.transform.FindChild(s_strRes + "Gold/GoldNum").GetComponent<UILabel>();

        if (m_mainObj.transform.FindChild(s_strRes + "Gold/FirstWinText") == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }
        m_GoldFristWin = m_mainObj.transform.FindChild(s_strRes + "Gold/FirstWinText").GetComponent<UILabel>();

        if (m_mainObj.transform.FindChild(s_strRes + "Exp/ExpNum") == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }
        m_ExpNum = m_mainObj.transform.FindChild(s_strRes + "Exp/ExpNum").GetComponent<UILabel>();

        if (m_mainObj.transform.FindChild(s_strRes + "Exp/FirstWinText") == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }
        m_ExpFristWin = m_mainObj.transform.FindChild(s_strRes + "Exp/FirstWinText").GetComponent<UILabel>();

        if (m_mainObj.transform.FindChild(s_strRes + "OK") == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }
        m_OK = m_mainObj.transform.FindChild(s_strRes + "OK").gameObject;

        if (m_mainObj.transform.FindChild(s_strRes + "OKCountDown") == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }
        m_OKCountDown = m_mainObj.transform.FindChild(s_strRes + "OKCountDown").GetComponent<UILabel>();

        m_CrossSumNum = m_mainObj.transform.FindChild(s_strRes + "Info/AllPassText").GetComponent<UILabel>();
        if (m_CrossSumNum == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }

        m_crossRelayMaxNum = m_mainObj.transform.FindChild(s_strRes + "Info/PassText").GetComponent<UILabel>();
        if (m_crossRelayMaxNum == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }

        m_FristWinGoldIcon = m_mainObj.transform.FindChild(s_strRes + "Gold/FirstWinIcon").gameObject;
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

        m_MasterUseGoldCardIcon = m_mainObj.transform.FindChild(s_strRes + "Gold/Card").gameObject;
        if(m_MasterUseGoldCardIcon == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }

        m_MasterUseExpCardIcon = m_mainObj.transform.FindChild(s_strRes + "Exp/Card").gameObject;
        if (m_MasterUseExpCardIcon == null)
        {
            Debug.LogError("Element is empty");
            return false;
        }

        // Hooking the click here makes OK close the panel through the same CloseUI path the
        // countdown uses.
        UIEventListener.Get( m_OK ).onClick += OnOKClick;
        
        return true;
    }



    /// <summary>
    /// Shows only the local player's own result: its row sits at its rank slot, the lose banner is
    /// always used, first-win rewards are hidden, and ismsterExit is set so closing goes straight
    /// to the hall. Example: nRank = 3 shows the Player3 row (index 2) with the master's name.
    /// </summary>
    public void OnInitMsterResult(uint card, uint nGold, uint nExp, ushort nBestCross, ushort nCross, byte nRank)
    {
        Debug.Log("竞速游戏单人结算界面UI初始化");
        if (false == OnInitUI())
        {
            return;
        }

        // A rank outside 1 to 4 would index outside the four rows, so the method returns before
        // any countdown starts.
        if (nRank < 1 || nRank > 4)
        {
            Debug.LogError("单人结算，服务器发的玩家排名为nRank = " + nRank);
            return;
        }

        // Marks the single-player path; CloseUI reads this to go back to the hall instead of
        // asking the server for the room.
        ismsterExit = true;
        

        AudioMgr.Instance().StopAllEffectMusic();

        m_Win.SetActive(false);
        m_Lose.SetActive(true);
        AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_LOSE);
        AudioMgr.Instance().StopBackGroundMusic();


        // Counts down from 10 and calls CloseUI when the count reaches 0.
        StartCoroutine(OnCountdown(m_OKCountDown, 10));

        // GetHasCard is asked about kinds 1 and 2 of the card value, and only a result of 1 turns
        // on the matching icon; this method never turns the icons off.
        int bHaveGoldCard = Utility.GetHasCard(1, card);
        int bHaveExpCard = Utility.GetHasCard(2, card);
        if (bHaveGoldCard == 1)
        {
            m_MasterUseGoldCardIcon.SetActive(true);
        }

        if (bHaveExpCard == 1)
        {
            m_MasterUseExpCardIcon.SetActive(true);
        }

        //先把UI排序全隐藏
        m_PlayerInfoUIList[0].SetActive(false);
        m_PlayerInfoUIList[1].SetActive(false);
        m_PlayerInfoUIList[2].SetActive(false);
        m_PlayerInfoUIList[3].SetActive(false);

        //自己这边的UI单算。 服务器那边会强制设置并发给客户端Rank，为1，2，3，4，不会是其他值
        //从rank1开始，都是从数组[0]开始塞
        //这样好算，double check 【rank-1】的 UI一定会命中。

        m_PlayerInfoUIList[nRank - 1].SetActive(true);

        // FindChild returns null when the row has no PlayerName child, and Unity's object-to-bool
        // check then skips setting the name.
        if (m_PlayerInfoUIList[nRank - 1].transform.FindChild("PlayerName"))
        {
            UILabel playerName = m_PlayerInfoUIList[nRank - 1].transform.FindChild("PlayerName").GetComponent<UILabel>();
            if (playerName != null)
            {
                playerName.text = m_master.GetName();
            }
        }

        m_GoldNum.text = nGold.ToString();
        m_ExpNum.text = nExp.ToString();
        m_CrossSumNum.text = nCross.ToString();
        // The best-relay value goes to PassText and the total crossings go to AllPassText.
        m_crossRelayMaxNum.text = nBestCross.ToString();

        // A single-player result never shows first-win rewards.
        m_GoldFristWin.gameObject.SetActive(false);
        m_ExpFristWin.gameObject.SetActive(false);
        m_FristWinGoldIcon.SetActive(false);
        m_FristWinExpIcon.SetActive(false);



        //单排自己结算时要把自己的Rank拉到默认值8，不然接下去会把自己变成幽灵状态。
        CharacterManager.Instance().GetMaster().SetPlayerRank(8);
    }


    /// <summary>
    /// Builds the final result for all four rank slots. nOne to nFour are account ids by rank, each
    /// paired with its card value, and 0 marks an empty slot; the master wins only when it holds
    /// rank 1. It fills m_PlayerResultList, starts the countdown, then draws the rows with
    /// SetRankListUI and the master's rewards with SetMasterUIInfo.
    /// </summary>
    public void OnInitGameResult(uint nOne, uint nCard1, uint nTwo, uint nCard2, uint nThree, uint nCard3, uint nFour, uint nCard4, uint nGold, uint nExp, ushort BestCrossed, ushort crossed, uint fristWinGold, uint fristWinExp)
    {
        Debug.Log("竞速游戏最终结算界面UI初始化");

        if (false == OnInitUI())
        {
            return;
        }


        // Clearing the flag makes CloseUI ask the server to return to the room instead of
        // switching to the hall.
        ismsterExit = false;
        //关闭音乐
        AudioMgr.Instance().StopAllEffectMusic();

        Debug.Log(string.Format("NO1[{0}] NO2[{1}] NO3[{2}] NO4[{3}]", nOne, nTwo, nThree, nFour));


        

        uint id = m_master.GetAccountID();

        // Only the rank-1 account wins. Example: if the master's id equals nTwo, the Lose banner
        // shows and the master's rank is reset to 8, the same value the single-player path sets.
        if (id != nOne)
        {
            m_Win.SetActive(false);
            m_Lose.SetActive(true);
            AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_LOSE);


            //排名不是第一，标为幽灵。
            CharacterManager.Instance().GetMaster().SetPlayerRank(8);
        }
        else
        {
            m_Win.SetActive(true);
            m_Lose.SetActive(false);
            AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_WIN);
        }

        AudioMgr.Instance().StopBackGroundMusic();

        // Four empty rows are appended, and indexes 0 to 3 are filled below to match rows Player1
        // to Player4.
        for (int i = 0; i < 4; i++)
        {
            RaceResultData data = new RaceResultData();
            m_PlayerResultList.Add(data);
        }

        m_PlayerResultList[0].accountID = nOne;
        m_PlayerResultList[0].card = nCard1;
        // A zero account id marks an empty slot: its name stays null and SetRankListUI hides its
        // row.
        if (nOne != 0)
        {
            // The master's name comes from the master object. Other players are looked up among
            // loaded characters; a missing one only logs an error and leaves the name null.
            if (nOne == m_master.GetAccountID())
            {
                m_PlayerResultList[0].strName = m_master.GetName();
            }
            else
            {
                Player p = CharacterManager.Instance().GetCharacter(nOne) as Player;
                if (p != null)
                {
                    m_PlayerResultList[0].strName = p.GetName();
                }
                else
                {
                    Debug.LogError("根据 nOne 找不到player对象");
                }
            }
        }

        // Rank 2 is filled the same way as rank 1.
        m_PlayerResultList[1].accountID = nTwo;
        m_PlayerResultList[1].card = nCard2;
        if (nTwo != 0)
        {
            if (nTwo == m_master.GetAccountID())
            {
                m_PlayerResultList[1].strName = m_master.GetName();
            }
            else
            {
                Player p = CharacterManager.Instance().GetCharacter(nTwo) as Player;
                if (p != null)
                {
                    m_PlayerResultList[1].strName = p.GetName();
                }
                else
                {
                    Debug.LogError("根据 nTwo 找不到player对象");
                }
            }
        }

        // Rank 3 is filled the same way as rank 1.
        m_PlayerResultList[2].accountID = nThree;
        m_PlayerResultList[2].card = nCard3;
        if(nThree != 0)
        {
            if (nThree == m_master.GetAccountID())
            {
                m_PlayerResultList[2].strName = m_master.GetName();
            }
            else
            {
                Player p = CharacterManager.Instance().GetCharacter(nThree) as Player;
                if (p != null)
                {
                    m_PlayerResultList[2].strName = p.GetName();
                }
                else
                {
                    Debug.LogError("根据 nThree 找不到player对象");
                }
            }
        }

        // Rank 4 is filled the same way as rank 1.
        m_PlayerResultList[3].accountID = nFour;
        m_PlayerResultList[3].card = nCard4;
        if (nFour != 0)
        {
             if (nFour == m_master.GetAccountID())
            {
                m_PlayerResultList[3].strName = m_master.GetName();
            }
            else
            {
                Player p = CharacterManager.Instance().GetCharacter(nFour) as Player;
                if (p != null)
                {
                    m_PlayerResultList[3].strName = p.GetName();
                }
                else
                {
                    Debug.LogError("根据 nFour 找不到player对象");
                }
            }
        }

        StartCoroutine(OnCountdown(m_OKCountDown, 10));


        // Rows are drawn before the master's numbers. SetRankListUI also sets the master's card
        // icons, which the single-player path sets directly instead.
        SetRankListUI(m_PlayerResultList);

        SetMasterUIInfo( nGold,  nExp,  BestCrossed,  crossed,  fristWinGold,  fristWinExp);
    }




    /// <summary>
    /// Shows one row per non-zero account in list order and hides the rest. For each shown row it
    /// sets the name and two card sprites from the card value: one card shows only Card1 with the
    /// gold or exp sprite, two cards show both slots with their existing sprites, and no card hides
    /// both. The master's panel card icons are cleared first and turned back on only for cards
    /// found in the master's own row.
    /// </summary>
    private void SetRankListUI( List<RaceResultData> list )
    {
            //先把所有卡的图标设置成关闭，待会再打开显示自己的卡
            m_MasterUseGoldCardIcon.SetActive(false);
            m_MasterUseExpCardIcon.SetActive(false);

            for ( int ii = 0; ii < list.Count; ii++ )
            {
                RaceResultData data = list[ii];
                if ( data.accountID != 0 )
                {
                    m_PlayerInfoUIList[ ii ].SetActive( true );

                    if( m_PlayerInfoUIList[ ii ].transform.FindChild( "PlayerName" ) )
                    {
                        UILabel playerName = m_PlayerInfoUIList[ii].transform.FindChild("PlayerName").GetComponent<UILabel>();
                        if( playerName != null )
                        {
                            playerName.text = data.strName;
                        }
                    }

                    
                    UISprite card1 = m_PlayerInfoUIList[ ii ].transform.FindChild( "Card1" ).GetComponent<UISprite>();
                    UISprite card2 = m_PlayerInfoUIList[ ii ].transform.FindChild( "Card2" ).GetComponent<UISprite>();
                    // A row missing either sprite returns from the whole method, so later rows
                    // stay as they were.
                    if( card1 == null || card2 == null)
                    {
                        Debug.LogError("结算界面UI，找不到对应的UISprite");
                        return;
                    }

                    // Example: if both checks give 1, cardNum is 2 and both slots show; if only
                    // the exp check gives 1, cardNum is 1 and Card1 gets the exp sprite.
                    if (data.card > 0)
                    {
                        int cardNum = 0;
                        int gold = Utility.GetHasCard(1, data.card);
                        int exp = Utility.GetHasCard(2, data.card);
                        if (gold == 1)
                        {
                            cardNum++;

                            // The panel-wide card icons reflect only the master's own cards, never
                            // another player's.
                            if( data.accountID == m_master.GetAccountID() )
                            {
                                m_MasterUseGoldCardIcon.SetActive(true);
                            }
                            
                        }
                        if (exp == 1)
                        {
                            cardNum++;

                            if (data.accountID == m_master.GetAccountID())
                            {
                                m_MasterUseExpCardIcon.SetActive(true);
                            }
                        }


                        if (card1 == null || card2 == null)
                        {
                            return;
                        }

                        // Any other count leaves the two slots in whatever state they already had.
                        if (cardNum == 1)
                        {
                            card1.gameObject.SetActive(true);
                            card2.gameObject.SetActive(false);
                            if (gold == 1)
                            {
                                card1.spriteName = "BB-jinbika";
                            }
                            else
                            {
                                card1.spriteName = "BB-jingyanka";
                            }

                        }
                        else if (cardNum == 2)
                        {
                            card1.gameObject.SetActive(true);
                            card2.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        card1.gameObject.SetActive(false);
                        card2.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // Empty slots are hidden, so a race with fewer than four racers shows fewer
                    // rows.
                    m_PlayerInfoUIList[ii].SetActive(false);
                }

            }
    }


    /// <summary>
    /// Writes the master's reward and crossing numbers. Each first-win label and icon shows only
    /// for a non-zero bonus; a zero bonus hides them and clears the text.
    /// </summary>
    private void SetMasterUIInfo( uint nGold, uint nExp, ushort BestCrossed, ushort crossed, uint fristWinGold, uint fristWinExp )
    {
        m_GoldNum.text = nGold.ToString();
        m_ExpNum.text = nExp.ToString();
        m_CrossSumNum.text = crossed.ToString();
        m_crossRelayMaxNum.text = BestCrossed.ToString();

        if ( fristWinGold != 0 )
        {
            m_GoldFristWin.gameObject.SetActive(true);
            m_GoldFristWin.text = fristWinGold.ToString();

            m_FristWinGoldIcon.SetActive(true);
        }
        else
        {
            m_GoldFristWin.gameObject.SetActive(false);
            m_GoldFristWin.text = string.Empty;

            m_FristWinGoldIcon.SetActive(false);
        }

        if (fristWinExp != 0)
        {
            m_ExpFristWin.gameObject.SetActive(true);
            m_ExpFristWin.text = fristWinExp.ToString();

            m_FristWinExpIcon.SetActive(true);
        }
        else
        {
            m_ExpFristWin.gameObject.SetActive(false);
            m_ExpFristWin.text = string.Empty;

            m_FristWinExpIcon.SetActive(false);
        }
    }



    /// <summary>
    /// True after OnInitMsterResult and false after OnInitGameResult; decides which exit path
    /// CloseUI takes.
    /// </summary>
    private bool ismsterExit= false;
    /// <summary>
    /// Writes the seconds left once per second and calls CloseUI when the count reaches 0. Example:
    /// delayTim 10 shows 10, 9, ..., 0, so CloseUI runs about ten seconds after the start. A null
    /// label ends the coroutine at once, and the panel is then never closed automatically.
    /// </summary>
    IEnumerator OnCountdown(UILabel LBObj, int delayTim)
    {
        if( LBObj == null )
        {
            yield break;
        }
        while (delayTim > -1)
        {
            // The label is updated before the zero check, so 0 is displayed at the moment CloseUI
            // runs.
            LBObj.text = delayTim.ToString();

            if( delayTim == 0 )
            {
                CloseUI();
            }
            yield return new WaitForSeconds(1);
            delayTim--;
        }
        
    }


    /// <summary>
    /// Reached from the countdown or the OK button. It destroys the panel at once, stops player
    /// actions, then leaves the race one of two ways depending on ismsterExit.
    /// </summary>
    void CloseUI()
    {
        Debug.Log("关闭结算UI函数被调用");
        
        //1.直接销毁UI界面
        if( m_mainObj )
        {
            // DestroyImmediate removes the panel in this same frame rather than at the end of the
            // frame.
            UnityEngine.Object.DestroyImmediate(m_mainObj);
        }

        // Runs on both exit paths, before characters may be destroyed in the hall branch.
        StopAction();


        //这里由于之前，在单人比赛时，玩家中途退出了，服务器可能会收到网络中断事件处理，那样会将玩家判为输，并给与负面处理。
        //主角中途退出，单排结算都不好评估，所以，让他直接从竞速游戏场景直接进入大厅场景即可。
        if (ismsterExit)
        {
            //不需要再向服务器请求房间信息

            UnityEngine.Debug.Log("玩家单独结算界面关闭，执行退出房间相关逻辑");

            // Clears the master's room and host state before switching to the Hall scene, then
            // removes all characters and the road.
            CharacterManager.Instance().GetMaster().SetCurRoomID(0u);
            CharacterManager.Instance().GetMaster().ShowHeadName(false);
            CharacterManager.Instance().GetMaster().bHomeownes = false;

            //清空头像
            HeadPhotoMgr.Instance().ClearPlayerHeadPhoto();
            SceneManager.Instance().SwitchScene("Hall");
            CharacterManager.Instance().DestroyAllCharacters( false );
            RoadManager.Instance().Clear();
        }
        else
        {
            Debug.Log("向服务器请求回到原来的房间");
            // Request 20042 on the login channel carries the master's account id and then its
            // current room id, in that order.
            SocketMessage.SendBegin("login", 20042u);
            SocketMessage.SendUint(m_master.GetAccountID());
            SocketMessage.SendUint(m_master.GetMasterCurRoomID());
            SocketMessage.SendEnd();
        }


    }

    /// <summary>
    /// Sets the master to Idle, then stops the final action on every non-null player that has a
    /// CharGameController.
    /// </summary>
    private void StopAction()
    {
        m_master.Idle();
        //关闭所有玩家的状态，播放action
        Dictionary<uint, Player> players = CharacterManager.Instance().GetPlayers();
        foreach (uint id in players.Keys)
        {
            Player player = players[ id ];
            if( player != null )
            {
                CharGameController contr = player.gameObject.GetComponent<CharGameController>();
                if( contr != null )
                {
                    contr.StopFinalAction();
                }
            }
        }


    }

    /// <summary>
    /// Closes the panel at once without waiting for the countdown.
    /// </summary>
    private void OnOKClick(GameObject obj)
    {
        //先止音乐 
        AudioMgr.Instance().StopAllEffectMusic();
        
        CloseUI();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
