/*
 * Runs a window for exchanging diamonds (Rmb) for gold. Start registers this component for
 * SC_EXCHAGE_GOLD replies when the login socket is connected, then InitData wires the close and
 * top-up buttons, fills up to six GoldItem slots from the master's gold config and shows both
 * balances. While the window is open, the master's OnGoldChange and OnRmbChange events keep the
 * labels current, and OnDestroy removes those handlers.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConvertGold : MonoBehaviour
{
    public GameObject mBtnClose;
    public GameObject mAddRmb;
    public UILabel mRmbText;
    public UILabel mGoldText;


    public GameObject mItem1;
    public GameObject mItem2;
    public GameObject mItem3;
    public GameObject mItem4;
    public GameObject mItem5;
    public GameObject mItem6;

    /// <summary>
    /// Slot order matters: in InitData, index i here receives entry i of the master's gold config
    /// list.
    /// </summary>
    List<GameObject> mIconList = new List<GameObject>();
    /// <summary>
    /// Kept after InitData so OnDestroy can detach the handlers from the same master.
    /// </summary>
    private Master mTMaster = null;


    public void InitData()
    {
        // Any missing inspector reference aborts setup and destroys the window before any handler
        // is attached.
        if (mBtnClose == null || mAddRmb == null || mRmbText == null || mGoldText == null ||
            mItem1 == null || mItem2 == null || mItem3 == null || mItem4 == null || mItem5 == null || mItem6 == null)
        {
            Debug.LogError(string.Format("-----ConvertGold InitData fail,obj is null", ""));
            Destroy(gameObject);
            Utility.ClearMemory();
            return;
        }


        UIEventListener.Get(mBtnClose).onClick += OnBtnClose;
        UIEventListener.Get(mAddRmb).onClick += OnBtnAddRmb;


        mIconList.Add(mItem1);
        mIconList.Add(mItem2);
        mIconList.Add(mItem3);
        mIconList.Add(mItem4);
        mIconList.Add(mItem5);
        mIconList.Add(mItem6);

        // All slots start hidden, and GoldItem.InitData re-activates only those that receive valid
        // data, so with four config entries slots five and six stay hidden.
        for (int i = 0; i < mIconList.Count;i++ )
        {
            mIconList[i].SetActive(false);
        }



        mTMaster = CharacterManager.Instance().GetMaster();
        if (mTMaster != null)
        {
            List<GoldData> tGoldList = mTMaster.GetGoldCfgData();
            for (int i = 0; i < tGoldList.Count; i++)
            {
                GoldItem tGoldItem = mIconList[i].GetComponent<GoldItem>();
                if (tGoldItem != null)
                {
                    tGoldItem.InitData(tGoldList[i]);
                }
            }
            


            uint nRmb = mTMaster.GetMasterRmb();
            uint nGold = mTMaster.GetMasterGold();
            mRmbText.text = nRmb.ToString();
            mGoldText.text = nGold.ToString();

            // Handlers are subscribed only when a master exists, and OnDestroy repeats the same
            // null check.
            mTMaster.OnGoldChange += OnGoldChane;
            mTMaster.OnRmbChange += OnRmbChange;
        }
    }

    private void OnBtnClose(GameObject obj)
    {
        Destroy(gameObject);
        Utility.ClearMemory();
    }

    private void OnBtnAddRmb(GameObject obj)
    {
        PayMgr.Instance().OpenPayUI();
    }

    private void OnGoldChane(uint nValue)
    {
        if (mGoldText != null)
        {
            mGoldText.text = nValue.ToString();
        }
    }
    private void OnRmbChange(uint nValue)
    {
        if (mRmbText != null)
        {
            mRmbText.text = nValue.ToString();
        }
    }


    // Use this for initialization
	void Start () 
    {
        CommunicationMgr tMgr = CommunicationMgr.Instance();
        SocketClient tClient = tMgr.GetSocketClient("login");
        // Without a live login connection the window still initializes but is not registered for
        // exchange replies.
        if (tClient != null && tClient.IsConnected())
        {
            tMgr.RegisterMessageObject(PROTOCOL.SC_EXCHAGE_GOLD, this);
        }
        else
        {
            Debug.Log("PackUIModel Hall no Socket connection!");
        }
        InitData();
	}

    void OnDestroy()
    {
        // Without this, the master's events would keep delegates pointing at this destroyed
        // component.
        if (mTMaster != null)
        {
            mTMaster.OnGoldChange -= OnGoldChane;
            mTMaster.OnRmbChange -= OnRmbChange;
        }
    }
	
    public void  UpdateResult(byte bResult)
    {
        // Only result 1 shows a prompt, using string 28, the same text GoldItem shows when the
        // balance is too low; any other value does nothing.
        if (bResult == 1)
        {
            GameObject tMsgObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
            if (tMsgObj != null)
            {
                string strMsg = StringManager.Instance().Get(28);
                MessageBoxUI tMsgBox = tMsgObj.GetComponent<MessageBoxUI>();
                if (tMsgBox != null)
                {
                    tMsgBox.SetMessageBox(strMsg);
                    tMsgBox.OnOkPressed += OnOKPayRmb;
                }
            }
        }
    }

    private void OnOKPayRmb()
    {
        PayMgr.Instance().OpenPayUI();
    }
}

/// <summary>
/// Describes one exchange package; bType is the value GoldItem sends to the server to select it.
/// </summary>
public class GoldData
{
    public byte bType;
    public uint nRmb; //花费钻石
    public uint nGold; //获得的金币
    public uint nPercent; //优惠百分比
}
