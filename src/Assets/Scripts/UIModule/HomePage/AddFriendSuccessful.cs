/*
 * Single-button message popup. Each Set method records the message kind in mCurType and fills the
 * label from a StringManager entry; only SetAddFriendSuccess inserts a name. Pressing OK destroys
 * the popup and clears memory, whatever the kind.
 */
using UnityEngine;

public class AddFriendSuccessful : MonoBehaviour
{
    public GameObject mBtnOk;
    public UILabel mMessageText;
    public OK_Type mCurType = OK_Type.OK_Friend;

    /// <summary>
    /// Kinds of message the popup can show, one per Set method.
    /// </summary>
    public enum OK_Type
    {
        OK_Friend,
        OK_ASKFOR,
        OK_SEND,
        OK_SEND_SEX_ERR,
        OK_BUY_SEX_ERR,
    }

    public void SetAddFriendSuccess(string strName)
    {
        mCurType = OK_Type.OK_Friend;
        string str = StringManager.Instance().Get(25);
        // The friend's name fills the format placeholders of the looked-up text.
        str = string.Format(str, strName);
        mMessageText.text = str;
    }

    public void SetAskforSuccess(string friendName)
    {
        mCurType = OK_Type.OK_ASKFOR;
        string str = StringManager.Instance().Get(30);
        mMessageText.text = str;
    }

    public void SetSendSuccessful(string friendName)
    {
        mCurType = OK_Type.OK_SEND;
        string str = StringManager.Instance().Get(35);
        mMessageText.text = str;
    }

    public void SetSendSexErr()
    {
        mCurType = OK_Type.OK_SEND_SEX_ERR;
        string str = StringManager.Instance().Get(55);
        mMessageText.text = str;
    }

    public void SetBuyShopButSexErr()
    {
        mCurType = OK_Type.OK_BUY_SEX_ERR;
        string str = StringManager.Instance().Get(57);
        mMessageText.text = str;
    }

    void OnBtnOkClick(GameObject obj)
    {
        if (mCurType == OK_Type.OK_Friend)
        {
        }
        if (mCurType == OK_Type.OK_ASKFOR)
        {
        }
        if (mCurType == OK_Type.OK_SEND)
        {         
        }
        if (mCurType == OK_Type.OK_SEND_SEX_ERR)
        {
        }
        if (mCurType == OK_Type.OK_BUY_SEX_ERR)
        {
        }

        // Every message kind ends here, with the popup destroyed at once.
        DestroyImmediate(transform.gameObject, true);
        Utility.ClearMemory();
    }


    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(mBtnOk).onClick += OnBtnOkClick;
    }

    void Update()
    { 
    }
}
