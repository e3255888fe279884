/*
 * Popup offering to add a chat partner as a friend or view their profile. OnInitData stores the
 * partner's chat data and Start wires the four buttons. Each button handler acts, then destroys
 * the popup at once and clears memory.
 */
using UnityEngine;

public class AddFriendOrLook : MonoBehaviour
{

    public GameObject mAddFriend;
    public GameObject mLook;
    public GameObject mBack;
    public GameObject mBtnClose;

    private PrivateChatdata mChatData = null;
    void OnAddFriend(GameObject obj)
    {
        // A request goes out only when chat data is set and the master has no friend entry under
        // that name; otherwise the popup just closes.
        if (mChatData != null)
        {
            Friend data = CharacterManager.Instance().GetMaster().GetFriendData(mChatData.mStrName);
            if (data == null)
            {
                RequestAddFriend(CharacterManager.Instance().GetMaster().GetAccountID(), mChatData.mStrName, mChatData.mAccountID, mChatData.mSex);
            }
        }

        DestroyImmediate(transform.gameObject, true);
        Utility.ClearMemory();
    }

    /// <summary>
    /// Message fields are sent in order: master ID, player name, target ID, sex byte.
    /// </summary>
    public static void RequestAddFriend(uint nMasterID, string strPlayerName, uint nNeedAddPlayerID, byte bSex)
    {
        SocketMessage.SendBegin("login", 20045u);
        SocketMessage.SendUint(nMasterID);
        SocketMessage.SendString(strPlayerName);
        SocketMessage.SendUint(nNeedAddPlayerID);
        SocketMessage.SendByte(bSex);
        SocketMessage.SendEnd();
        Debug.Log(string.Format("Master[{0}] Request add friend[{1}] ID[{2}] sex[{3}]",
            nMasterID, strPlayerName, nNeedAddPlayerID, bSex));
    }

    void OnLookAvatar(GameObject obj)
    {
        // Requests profile info for both the partner and the master.
        PlayerInfoModel.SendAskPersonInfo(mChatData.mStrName);
        PlayerInfoModel.SendAskPersonInfo(CharacterManager.Instance().GetMaster().GetName());

        DestroyImmediate(transform.gameObject, true);
        Utility.ClearMemory();
    }

    void OnBackClose(GameObject obj)
    {
        DestroyImmediate(transform.gameObject, true);
        Utility.ClearMemory();
    }

    void OnBtnClose(GameObject obj)
    {
        DestroyImmediate(transform.gameObject, true);
        Utility.ClearMemory();
    }

    public void OnInitData(PrivateChatdata data)
    {
        mChatData = data;
        // A null argument is logged but still stored, so the add button then sends nothing.
        if (mChatData == null)
        {
            Debug.LogError(string.Format("mChatData is null"));
            return;
        }
    }

    void Start()
    {
        UIEventListener.Get(mAddFriend).onClick += OnAddFriend;
        UIEventListener.Get(mLook).onClick += OnLookAvatar;
        UIEventListener.Get(mBack).onClick += OnBackClose;
        UIEventListener.Get(mBtnClose).onClick += OnBtnClose;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
