/*
 * Drives a two-button confirm dialog whose OK and No behaviour depends on mType. Callers set that
 * mode through SetBtnTag, SetAskOff or SetAskforOK after creating the prefab. Start attaches
 * colliders and click handlers and gives the buttons default labels. Every click handler
 * unsubscribes and destroys the dialog. Accepting or refusing a friend's purchase request sends
 * message 20079 with an accept flag. If the master lacks rmb or gold to accept, a fresh copy of
 * this dialog is spawned in the matching shortfall mode.
 */
using System;
using UnityEngine;


/// <summary>
/// 金币不足and钞能力不足
/// </summary>

public class GoldOrRmbLack : MonoBehaviour
{
    /// <summary>
    /// BTN_GOLD and BTN_RMB send the player to top-up screens. BTN_ASKFOR belongs to SetAskOff, and
    /// BTN_ASKFOR_OK to answering a received request.
    /// </summary>
    public enum BtnType
    {
        BTN_GOLD,
        BTN_RMB,
        BTN_ASKFOR,
        BTN_ASKFOR_OK,
    }
    public GameObject mBtnOK;
    public GameObject mBtnNo;
    public UILabel mText;
    public GameObject mBackground;

    /// <summary>
    /// Set by SetAskOff. The dialog destroys itself if the friend or the mall model is null.
    /// </summary>
    private Friend mPayData = null;
    private MallSendModel mallsendmodel = null;
    private MallComfirmBuyModel mallComfirmModel = null;
    private ShopItemType buyShopitemtype;

    public BtnType mType;

    ChatItemLeft chatLeftmodel;
    PrivateChatdata privatechatdata;

    /// <summary>
    /// Gold and rmb cost of the request, copied from AskforData. They are checked against the
    /// master's balance on OK and sent in both replies.
    /// </summary>
    private int nAskBuyGold = 0;
    private int nAskBuyRmb = 0;

    /// <summary>
    /// 根据类型来设置btn方法
    /// </summary>
    /// <param name="type"></param>
    public void SetBtnTag(BtnType type)
    {
        // Only the two shortfall modes change the message text. Any other type just sets mType.
        mType = type;
        if (mType == BtnType.BTN_GOLD)
        {
            mText.text = StringManager.Instance().Get(27);
        }
        if(mType == BtnType.BTN_RMB)
        {
            mText.text = StringManager.Instance().Get(28);
        }
    }

    /// <summary>
    /// Prepares the ask-a-friend dialog. The friend's name is inserted into string 29.
    /// </summary>
    public void SetAskOff(Friend friendData, MallSendModel model,ShopItemType type)
    {
        mType = BtnType.BTN_ASKFOR;
        mPayData = friendData;
        mallsendmodel = model;
        buyShopitemtype = type;
        if (mPayData == null || mallsendmodel == null)
        {
            Debug.LogError(string.Format("SetAskOff fail, mPayData or mallsendmodel is null"));
            DestroyImmediate(transform.gameObject, true);
            return;
        }
        string strhaveto = String.Format(StringManager.Instance().Get(29), mPayData.strName);
        mText.text = strhaveto;
    }

    /// <summary>
    /// Prepares the reply to a received purchase request. It relabels both buttons and fills string
    /// 47 with the sender's name, item count, rmb and gold.
    /// </summary>
    public void SetAskforOK(ChatItemLeft chatmodel, PrivateChatdata chatdata)
    {
        chatLeftmodel = chatmodel;
        privatechatdata = chatdata;
        mType = BtnType.BTN_ASKFOR_OK;
        UILabel btnoklabel = mBtnOK.transform.GetComponentInChildren<UILabel>();
        if (btnoklabel != null)
        {
            btnoklabel.text = StringManager.Instance().Get(48);
        }
        UILabel btnNOlabel = mBtnNo.transform.GetComponentInChildren<UILabel>();
        if (btnNOlabel != null)
        {
            btnNOlabel.text = StringManager.Instance().Get(49);
        }
        // An unknown request id leaves nothing to answer, so the dialog removes its handlers and
        // destroys itself.
        AskforData  data = ChatManager.Instance().GetAskforDataByID(privatechatdata.nAskForID);
        if (data == null)
        {
            UIEventListener.Get(mBtnOK).onClick -= OnBtnOKClick;
            UIEventListener.Get(mBtnNo).onClick -= OnBtnNOClick;

            Destroy(transform.gameObject);
            Debug.LogError(string.Format("AskforData get fail,ID[{0}]", privatechatdata.nAskForID));
            return;
        }
      
        nAskBuyGold = data.mGold;
        nAskBuyRmb = data.mRmb;

        string strkey = StringManager.Instance().Get(47);
        strkey = string.Format(strkey, privatechatdata.mStrName, data.mCount, nAskBuyRmb, nAskBuyGold);
        mText.text = strkey;
    }

    public void SetGoldNotEnough()
    {
       
    }

    public void SetRmbNotEnough()
    {
    }

    /// <summary>
    /// Acts according to mType, then unsubscribes and destroys the dialog, except where the
    /// ASKFOR_OK shortfall paths return early after doing the same.
    /// </summary>
    void OnBtnOKClick(GameObject obj)
    {
        if (mType == BtnType.BTN_RMB)
        {
            PayMgr.Instance().OpenPayUI();
        }

        if (mType == BtnType.BTN_GOLD)
        {
             
            PayMgr.Instance().OpenGoldExchangeUI();
        }

        if (mType == BtnType.BTN_ASKFOR)
        {
            Debug.Log("Send AskFor Shop");
        }

        if (mType == BtnType.BTN_ASKFOR_OK)
        {
            if (chatLeftmodel != null)
            {
                // Rmb is checked before gold, so a player short of both sees only the rmb dialog.
                if (nAskBuyRmb > CharacterManager.Instance().GetMaster().GetMasterRmb())
                {
                    GameObject obj1 = Utility.CreateGameObjectFromPrefab(s_strGoldOrRmbLackPreafab);
                    if (obj1 != null)
                    {
                        GoldOrRmbLack askforback = obj1.GetComponent<GoldOrRmbLack>();
                        if (askforback != null)
                        {
                            askforback.SetBtnTag(GoldOrRmbLack.BtnType.BTN_RMB);
                        }
                    }

                    UIEventListener.Get(mBtnOK).onClick -= OnBtnOKClick;
                    UIEventListener.Get(mBtnNo).onClick -= OnBtnNOClick;

                    Destroy(transform.gameObject);
                    return;
                }
                else if (nAskBuyGold > CharacterManager.Instance().GetMaster().GetMasterGold())
                {
                    GameObject obj1 = Utility.CreateGameObjectFromPrefab(s_strGoldOrRmbLackPreafab);
                    if (obj1 != null)
                    {
                        GoldOrRmbLack askforback = obj1.GetComponent<GoldOrRmbLack>();
                        if (askforback != null)
                        {
                            askforback.SetBtnTag(GoldOrRmbLack.BtnType.BTN_GOLD);
                        }
                    }

                    UIEventListener.Get(mBtnOK).onClick -= OnBtnOKClick;
                    UIEventListener.Get(mBtnNo).onClick -= OnBtnNOClick;

                    Destroy(transform.gameObject);
                    return;
                }

                // Acceptance reply: account id, request id, flag byte 1, then gold and rmb as
                // unsigned values. The No button sends the same layout with flag 0.
                SocketMessage.SendBegin("login", 20079u);
                SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
                SocketMessage.SendUint(privatechatdata.nAskForID);
                SocketMessage.SendByte(1);
                SocketMessage.SendUint( (uint)nAskBuyGold  );
                SocketMessage.SendUint((uint)nAskBuyRmb);
                SocketMessage.SendEnd();
            }
        }
        // Handlers are removed before destruction so the buttons' listeners keep no reference to
        // this component.
        UIEventListener.Get(mBtnOK).onClick -= OnBtnOKClick;
        UIEventListener.Get(mBtnNo).onClick -= OnBtnNOClick;
     
        Destroy(transform.gameObject);
    }

    /// <summary>
    /// Refusing marks the chat item with SetAskForAgree(2) before sending the reply. Other modes
    /// only close the dialog.
    /// </summary>
    void OnBtnNOClick(GameObject obj)
    {
        if (mType == BtnType.BTN_ASKFOR_OK)
        {
            if (chatLeftmodel != null)
            {
                chatLeftmodel.SetAskForAgree(2);
                SocketMessage.SendBegin("login", 20079u);
                SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
                SocketMessage.SendUint(privatechatdata.nAskForID);
                SocketMessage.SendByte(0);
                SocketMessage.SendUint((uint)nAskBuyGold);
                SocketMessage.SendUint((uint)nAskBuyRmb);
                SocketMessage.SendEnd();

                Debug.Log(string.Format("Send CS_SHOP_ASKFOR_OP ID[{0}] AskForID[{1}] bool[{2}]", CharacterManager.Instance().GetMaster().GetAccountID()
                    , privatechatdata.nAskForID, 0));
            }
        }

        UIEventListener.Get(mBtnOK).onClick -= OnBtnOKClick;
        UIEventListener.Get(mBtnNo).onClick -= OnBtnNOClick;

        DestroyImmediate(transform.gameObject, true);
    }

    /// <summary>
    /// Prefab path used to spawn the follow-up shortfall dialog from OnBtnOKClick.
    /// </summary>
    private string s_strGoldOrRmbLackPreafab = "UI/Prefabs/Shop/GoldOrRmbLack";


    /// <summary>
    /// Colliders make the buttons and background receive NGUI clicks. The default labels come from
    /// string entries 9 and 10.
    /// </summary>
    void Start()
    {
        NGUITools.AddWidgetCollider(mBtnOK);
        NGUITools.AddWidgetCollider(mBtnNo);
        NGUITools.AddWidgetCollider(mBackground);

        UIEventListener.Get(mBtnOK).onClick += OnBtnOKClick;
        UIEventListener.Get(mBtnNo).onClick += OnBtnNOClick;

        UILabel btnoklabel = mBtnOK.transform.GetComponentInChildren<UILabel>();
        if (btnoklabel != null)
        {
            btnoklabel.text = StringManager.Instance().Get(9);
        }
        UILabel btnNOlabel = mBtnNo.transform.GetComponentInChildren<UILabel>();
        if (btnNOlabel != null)
        {
            btnNOlabel.text = StringManager.Instance().Get(10);
        }
    }
}
