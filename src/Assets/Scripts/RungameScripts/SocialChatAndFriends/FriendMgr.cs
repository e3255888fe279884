/*
 * Keeps the client-side state for the friend online-award feature and for the friend intimacy
 * tiers. Server responses arrive through UpdateFriendOnlineAwardNum,
 * UpdateSC_FRIEND_ONLINE_AWARD_INFO, UpdateFriendOnlineAwardGetSuccess and
 * SC_RESET_FRIEND_ONLINE_AWARD, which store counts and the award list and raise events for the UI.
 * The CS_* methods write request packets to the "login" socket and open the waiting UI, and the
 * response handlers close it again. The intimacy tiers are loaded from an XML config by a
 * coroutine that Start launches, and GetIsInitialized turns true only after that load completes.
 * After each successful claim, a one-second cooldown coroutine blocks further claim requests.
 */
using System;
using System.IO;
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

public class FriendMgr : MonoBehaviour 
{
    public delegate void FriendOnlineAwardClick(byte nValue);
    public delegate void FriendOnlineAwardGetSuccess(string strName, byte bResult);
    public delegate void UpdateFriendOnlineAwardNumChange(byte bCanReceiveNum);
    public delegate void SCFriendOnlineAwardInfo(List<FriendOnlineAward> nValue);
    public delegate void ResetFriendOnlineAward();

    public event UpdateFriendOnlineAwardNumChange FriendOnlineAwardNumChangeEvent;
    public event FriendOnlineAwardGetSuccess FriendOnlineAwardGetSuccessEvent;
    public event FriendOnlineAwardClick FriendOnlineAwardClickEvent;
    public event SCFriendOnlineAwardInfo SCFriendOnlineAwardInfoEvent;
    public event ResetFriendOnlineAward ResetFriendOnlineAwardEvent;
    /// <summary>
    /// Created lazily by Instance() through KernelManager; every later call returns this same
    /// component.
    /// </summary>
    private static FriendMgr s_Instance = null;
    private bool m_bIsPrepared = false;
    /// <summary>
    /// Rows in reverse of their file order; the intimacy lookup takes the first row whose threshold
    /// is not above the value, so it expects thresholds in descending order here.
    /// </summary>
    List<FriendIntimateCfg> mFriendIntimateCfgList = new List<FriendIntimateCfg>();
    /// <summary>
    /// Grouped by award type (1, then 2, then any other), each group sorted by nAward from high to
    /// low; rebuilt on every award-info response.
    /// </summary>
    List<FriendOnlineAward> mFriendOnlineAwardList = new List<FriendOnlineAward>();

    byte nReceiveNum;//已领取在线奖励人数
    byte nCanReceiveNum;//可领取在线奖励人数
    byte nMaxReceiveNum;//一天内最大可领取人数
    string strOnlineFriendName;//当前在线好友名称

    /// <summary>
    /// Cleared by DelayFriendOnlineAwardCD for one second after a successful claim;
    /// CS_GET_FRIEND_ONLINE_AWARD sends nothing while it is false.
    /// </summary>
    bool bCanGetFriendOnlineAward = true;//点击领取在线可领奖励是否CD冷却过

    //判断是否已初始化
    public bool GetIsInitialized()
    {
        return m_bIsPrepared;
    }

    //单例
    public static FriendMgr Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = KernelManager.Instance().AddKernel<FriendMgr>();
        }
        return s_Instance;
    }

    public byte GetCanReceiveNum()
    {
        return nCanReceiveNum; 
    }

    public byte GetReceiveNum()
    {
        return nReceiveNum; 
    }

    public byte GetMaxReceiveNum()
    {
        return nMaxReceiveNum; 
    }

    public string GetOnlineFriendName()
    {
        return strOnlineFriendName; 
    }

    /// <summary>
    /// Overwrites all four values from a server message, then tells listeners only the new
    /// claimable count.
    /// </summary>
    public void UpdateFriendOnlineAwardNum(byte bReceive, byte bCanReceive, byte bMax, string strName)
    {
        nReceiveNum = bReceive;
        nCanReceiveNum = bCanReceive;
        nMaxReceiveNum = bMax;
        strOnlineFriendName = strName;

        if (FriendOnlineAwardNumChangeEvent != null)
        {
            FriendOnlineAwardNumChangeEvent(nCanReceiveNum);
        }
    }

    //查看可领奖励好友排行信息
    public void UpdateSC_FRIEND_ONLINE_AWARD_INFO(List<FriendOnlineAward> data)
    {
        // The previous list is discarded, so this response fully replaces it.
        mFriendOnlineAwardList.Clear();

        List<FriendOnlineAward> list3 = new List<FriendOnlineAward>();
        List<FriendOnlineAward> list4 = new List<FriendOnlineAward>();
        List<FriendOnlineAward> list5 = new List<FriendOnlineAward>();

        // Partition by bAwardType: types [2,1,3,1] end up ordered 1,1,2,3, and every value other
        // than 1 or 2 lands in the last group.
        for (int i = 0; i < data.Count; i++)
        {
            FriendOnlineAward temp = data[i];
            if (temp.bAwardType == 1)
            {
                list3.Add(temp);
            }
            else if (temp.bAwardType == 2)
            {
                list4.Add(temp);
            }
            else
            {
                list5.Add(temp);
            }
        }

        SortedFriendOnlineAward(ref list3);
        SortedFriendOnlineAward(ref list4);
        SortedFriendOnlineAward(ref list5);

        for (int i = 0; i < list3.Count; i++)
        {
            mFriendOnlineAwardList.Add(list3[i]);
        }

        for (int i = 0; i < list4.Count; i++)
        {
            mFriendOnlineAwardList.Add(list4[i]);
        }

        for (int i = 0; i < list5.Count; i++)
        {
            mFriendOnlineAwardList.Add(list5[i]);
        }

        // Listeners get the manager's own list instance, so any change they make to it changes
        // what later claim handling searches.
        if (SCFriendOnlineAwardInfoEvent != null)
        {
            SCFriendOnlineAwardInfoEvent(mFriendOnlineAwardList);
        }
        // Closes the waiting UI that CS_FRIEND_ONLINE_AWARD_INFO opened.
        SceneManager.Instance().ShowWaitingUI(false);//关闭WaitingUI
    }

    //排序
    private void SortedFriendOnlineAward(ref List<FriendOnlineAward> data)
    {
        // Empty and single-entry lists are already ordered.
        if (data.Count < 2)
            return;

        // Bubble sort with Count-1 passes; it swaps only when the left nAward is strictly smaller,
        // so equal awards keep their order. Example [5,9,7]: the first pass gives [9,5,7] and then
        // [9,7,5].
        for (int i = 1; i < data.Count; ++i)
        {
            for (int j = 0; j < data.Count - 1; ++j)
            {
                if (data[j].nAward < data[j + 1].nAward)
                {
                    FriendOnlineAward temp = data[j];
                    data[j] = data[j + 1];
                    data[j + 1] = temp;
                }
            }
        }
    }

    public void UpdateFriendOnlineAwardGetSuccess(string strName, byte bResult)
    {
        // Closed first so the waiting UI clears even when the claim failed.
        SceneManager.Instance().ShowWaitingUI(false);//关闭WaitingUI

        // A result of 0 is only forwarded to listeners, and the counts, list and cooldown stay
        // untouched; any other value goes on to remove the friend.
        if (bResult == 0)
        {
            if (FriendOnlineAwardGetSuccessEvent != null)
            {
                FriendOnlineAwardGetSuccessEvent(strName, bResult);
            }
            return;
        }

        bool bIsExist = false;
        // Removes only the first entry with that name, and moves one unit from claimable to
        // received.
        for (int i = 0; i < mFriendOnlineAwardList.Count; i++)
        {
            if (mFriendOnlineAwardList[i].strName == strName)
            {
                mFriendOnlineAwardList.RemoveAt(i);

                //刷新UI显示
                nCanReceiveNum--;
                nReceiveNum++;

                bIsExist = true;

                break;
            }
        }

        // If the claimed friend was the one on display, the new head of the list is shown instead,
        // or an empty name when the list is now empty.
        if (strOnlineFriendName == strName)
        {
            if (mFriendOnlineAwardList.Count > 0)
                strOnlineFriendName = mFriendOnlineAwardList[0].strName;
            else
                strOnlineFriendName = string.Empty;
        }

        // Events and the cooldown fire only when the name was found in the local list.
        if (bIsExist)
        {
            if (FriendOnlineAwardNumChangeEvent != null)
            {
                FriendOnlineAwardNumChangeEvent(nCanReceiveNum);
            }

            if (FriendOnlineAwardGetSuccessEvent != null)
            {
                FriendOnlineAwardGetSuccessEvent(strName, bResult);
            }

            //开启CD 防止短时间内多次点击领取
            StopCoroutine("DelayFriendOnlineAwardCD");
            // Stopping by name and then restarting resets the one-second window. The string form
            // matters, because StopCoroutine(string) only stops coroutines that were started by
            // name.
            StartCoroutine("DelayFriendOnlineAwardCD");
        }
    }

    public void SC_RESET_FRIEND_ONLINE_AWARD()
    {
        if (ResetFriendOnlineAwardEvent != null)
        {
            ResetFriendOnlineAwardEvent();
        }
    }


    //获取亲密度、颜色、最大值
    public void GetFriendIntimateNameColourMaxValue(uint nQinmi, ref string strQMName, ref string strColour, ref uint nMaxValue)
    {
        // Scans the tiers from the highest threshold down. With thresholds [1000,500,0] and nQinmi
        // 600, index 1 matches, which gives the 500 tier's name and colour and nMaxValue 1000, the
        // next tier up. The top tier reports its own threshold. If nothing matches or the list is
        // not loaded yet, the ref values keep what the caller passed in.
        for (int i = 0; i < mFriendIntimateCfgList.Count; i++)
        {
            uint nValue = mFriendIntimateCfgList[i].nIntimate;
            if (nQinmi >= nValue)
            {
                strQMName = mFriendIntimateCfgList[i].strName;
                strColour = mFriendIntimateCfgList[i].strColour;
                if (i == 0)
                {
                    nMaxValue = mFriendIntimateCfgList[i].nIntimate;
                }
                else
                {
                    nMaxValue = mFriendIntimateCfgList[i - 1].nIntimate;
                }

                break;
            }
        }
    }

    //请求好友在线信息
    public void CS_FRIEND_ONLINE(uint nAccountID)
    {
        // Message 20209 carries only the account id.
        SocketMessage.SendBegin("login", 20209u);
        SocketMessage.SendUint(nAccountID);
        SocketMessage.SendEnd();

        Debug.Log(string.Format("-----CS_FRIEND_ONLINE [{0}]", nAccountID));
    }


    //请求查看非好友可领奖励好友排行信息
    public void CS_FRIEND_ONLINE_AWARD_INFO(uint nAccountID)
    {
        // Message 20211; its reply is handled by UpdateSC_FRIEND_ONLINE_AWARD_INFO.
        SocketMessage.SendBegin("login", 20211u);
        SocketMessage.SendUint(nAccountID);
        SocketMessage.SendEnd();

        Debug.Log(string.Format("-----CS_FRIEND_ONLINE_AWARD_INFO [{0}]", nAccountID));

        // Closed again when the award-info response arrives.
        SceneManager.Instance().ShowWaitingUI(true);//打开WaitingUI
    }

    //请求领取可领奖励
    public void CS_GET_FRIEND_ONLINE_AWARD(uint nAccountID, string strName)
    {
        // Checks run in this order: cooldown (silent), daily cap reached (code 1), nothing
        // claimable (code 2), request already pending (code 3), and otherwise the request is sent
        // (code 0).
        if (!bCanGetFriendOnlineAward)
        {
            //可能短时间内重复点击
            Debug.Log(string.Format("-----CS_GET_FRIEND_ONLINE_AWARD CDing ..."));
            return;
        }

        if (nReceiveNum >= nMaxReceiveNum)
        {
            if (FriendOnlineAwardClickEvent != null)
            {
                FriendOnlineAwardClickEvent(1);//已达到最大上限
            }
            return;
        }

        if (nCanReceiveNum <= 0)
        {
            if (FriendOnlineAwardClickEvent != null)
            {
                FriendOnlineAwardClickEvent(2);//没有可领取人数了
            }
            return;
        }

        // An open waiting UI is taken to mean that an earlier request has no reply yet.
        if (!SceneManager.Instance().GetWaitingUIShow())
        {
            // Message 20213 carries the account id followed by the friend name string.
            SocketMessage.SendBegin("login", 20213u);
            SocketMessage.SendUint(nAccountID);
            SocketMessage.SendString(strName);
            SocketMessage.SendEnd();

            Debug.Log(string.Format("-----CS_GET_FRIEND_ONLINE_AWARD [{0}] Name[{1}]", nAccountID, strName));

            SceneManager.Instance().ShowWaitingUI(true);//打开WaitingUI

            if (FriendOnlineAwardClickEvent != null)
            {
                FriendOnlineAwardClickEvent(0);//正常走一遍
            }
        }
        else
        {
            if (FriendOnlineAwardClickEvent != null)
            {
                FriendOnlineAwardClickEvent(3);//正在领取中，请稍后...
            }
            Debug.LogError(string.Format("----- Repeat click AccID[{0}] Name[{1}]", nAccountID, strName));
        }
       
    }

    //启动点击领取在线可领奖励CD CD结束前不允许重复点击且后台不做数据处理(防止短时间内多次点击领取 后端短时间内收到两次领取请求,导致后端处理逻辑报错)
    private IEnumerator DelayFriendOnlineAwardCD()
    {
        bCanGetFriendOnlineAward = false;
        // Real-time length of the lockout; WaitForSeconds follows Time.timeScale.
        yield return new WaitForSeconds(1f);
        bCanGetFriendOnlineAward = true;
    }

    /// <summary> 读取数据 </summary>
    void Start() 
    {
        //加载友好度
        StartCoroutine("LoadFriendIntimate");
    }

    //------------------------------------------------------------------------
    /// <summary> 读取配置数据 </summary>
    IEnumerator LoadFriendIntimate()
    {
        // Cleared first so that a second run does not duplicate tiers.
        mFriendIntimateCfgList.Clear();
        string filePath = Utility.GetFilePath("cfg_friendintimate.xml");
        string szSql = string.Empty;
        // Paths with a URL scheme can only be read through WWW, which is why this is a coroutine;
        // plain paths are read synchronously.
        if (filePath.Contains("://"))
        {
            WWW www = new WWW(filePath);
            yield return www;
            szSql = www.text;
        }
        else
            szSql = File.ReadAllText(filePath);  
        
        #region XmlDocument载入配置
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, the parser does not fetch external DTDs or entities that the config
        // refers to.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(szSql); 

        XmlNodeList nodel;
        XmlNode root; 
        root = xmlDoc.SelectSingleNode("RECORDS");
        nodel = root.ChildNodes;
        List<FriendIntimateCfg> TDataList = new List<FriendIntimateCfg>();
        // Each child of RECORDS is cast to XmlElement and must contain cfg_Name, cfg_Intimate
        // (unsigned integer text) and cfg_Colour. Otherwise the coroutine throws and m_bIsPrepared
        // stays false.
        foreach (XmlElement data in nodel)
        {
            FriendIntimateCfg TData = new FriendIntimateCfg();

            TData.strName = data.SelectSingleNode("cfg_Name").InnerText;
            TData.nIntimate = Convert.ToUInt32(data.SelectSingleNode("cfg_Intimate").InnerText);
            TData.strColour = data.SelectSingleNode("cfg_Colour").InnerText;
           
            TDataList.Add(TData);
        }

        int count = TDataList.Count;
        // Copies the rows in reverse: file rows A,B,C become C,B,A.
        for (int i = count; i >= 1; --i)
        {
            mFriendIntimateCfgList.Add(TDataList[i - 1]);
        }

        #endregion

        // Set only after the whole config has parsed.
        m_bIsPrepared = true;
    }
}
