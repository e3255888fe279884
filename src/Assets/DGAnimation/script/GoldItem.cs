/*
 * Shows one gold package in a slot and handles buying it. InitData stores the GoldData and fills
 * the labels, and clicking the slot opens a confirmation box. On confirm, the item checks the
 * master's diamond balance against the cost, then either sends the exchange request on the login
 * socket or offers the payment UI.
 */
using UnityEngine;

public class GoldItem : MonoBehaviour
{
    public UILabel mULGold;  //获取的金币数量
    public UILabel mULRmb;   //兑换金币需要的 钻石
    public UILabel mULOFF;   //折扣
    private GoldData mData = null;


    public void InitData(GoldData data)
    {
        mData = data;
        // On failure the slot keeps whatever active state it had, and ConvertGold has already
        // hidden it.
        if (mULGold == null || mULRmb == null || mULOFF == null || mData == null)
        {
            Debug.LogError(string.Format("-----GoldItem InitData fail,", ""));
            return;
        }


        gameObject.SetActive(true);
        mULGold.text = data.nGold.ToString();
        mULRmb.text = data.nRmb.ToString();
        // The stored value is divided by 1000, so an nPercent of 850 displays as 0.85.
        mULOFF.text = ((float)data.nPercent * 1.0f / 1000.0f).ToString();
    }
    /// <summary>
    /// NGUI sends an OnClick message to the clicked object, which is how this private method runs.
    /// </summary>
    private void OnClick()
    {
        if (mData != null)
        {
            GameObject tMsgObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
            if (tMsgObj != null)
            {
                string strMsg = StringManager.Instance().Get(198);
                strMsg = string.Format(strMsg, mData.nRmb, mData.nGold);
                MessageBoxUI tMsgBox = tMsgObj.GetComponent<MessageBoxUI>();
                if (tMsgBox != null)
                {
                    tMsgBox.SetMessageBox(strMsg);
                    // Removing the handler before adding it keeps the confirm handler attached at
                    // most once on this box.
                    tMsgBox.OnOkPressed -= OnOKCS_EXCHAGE_GOLD;
                    tMsgBox.OnOkPressed += OnOKCS_EXCHAGE_GOLD;
                }
            }
        }
    }

    private void CS_EXCHAGE_GOLD(uint nAccID, byte bType)
    {
        // The packet holds the account ID as a uint, then the package type byte, framed by
        // SendBegin and SendEnd.
        SocketMessage.SendBegin("login", 20187u);
        SocketMessage.SendUint(nAccID);
        SocketMessage.SendByte(bType);
        SocketMessage.SendEnd();
        Debug.Log(string.Format("-----CS_EXCHAGE_GOLD [{0}] Type[{1}]", nAccID, bType));
    }

    private void OnOKCS_EXCHAGE_GOLD()
    {
        Master tMater = CharacterManager.Instance().GetMaster();
        if (tMater != null)
        {
            uint nRmb = tMater.GetMasterRmb();
            // The balance is read at confirm time. For example, with 50 diamonds and a cost of 60,
            // the pay prompt opens and no request is sent.
            if (nRmb >= mData.nRmb)
            {
                CS_EXCHAGE_GOLD(tMater.GetAccountID(), mData.bType);
            }
            else //钻石不足，去充值
            {
                GameObject tMsgObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
                if (tMsgObj != null)
                {
                    string strMsg = StringManager.Instance().Get(28);
                    MessageBoxUI tMsgBox = tMsgObj.GetComponent<MessageBoxUI>();
                    if (tMsgBox != null)
                    {
                        tMsgBox.SetMessageBox(strMsg);
                        tMsgBox.OnOkPressed -= OnOKPayRmb;
                        tMsgBox.OnOkPressed += OnOKPayRmb;
                    }
                }
            }
        }
    }

    private void OnOKPayRmb()
    {
        PayMgr.Instance().OpenPayUI();
    }
}
