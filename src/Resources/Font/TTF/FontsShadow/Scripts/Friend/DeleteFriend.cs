/*
 * Confirmation dialog for removing one friend: the opener passes the list row, the friend's name
 * and the FriendModel through OnInitData, and Start wires the two buttons. Confirming sends the
 * delete, removes the row and the dialog and re-lays the grid; declining only closes the dialog.
 */
using UnityEngine;

public class DeleteFriend : MonoBehaviour 
{
	public GameObject mOK = null;
	public GameObject mNO = null;

    public UILabel mLabel = null;

    string mstrName = null;
    GameObject mFriendItem = null;
    FriendModel mFriendmodel = null;
	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get (mOK).onClick += OnOkButton;
		UIEventListener.Get (mNO).onClick += OnNoButton;
	}

	void OnOkButton(GameObject obj)
	{
        SendDeleteFriend();

        // The parent is taken before the row is destroyed; DestroyImmediate removes the row at
        // once, so the following Reposition lays out only the remaining rows.
        Transform grid = mFriendItem.transform.parent;
		GameObject.DestroyImmediate(mFriendItem,true);
		GameObject.DestroyImmediate (this.gameObject,true);

        if(null != grid)
        {
            UIGrid uiGrid = grid.GetComponent<UIGrid>();
            if(null != uiGrid)
            {
                uiGrid.repositionNow = true;
                uiGrid.Reposition();
            }
        }
        if(null != mFriendmodel)
        {
            mFriendmodel.DelFriendRepositionNow();
        }
        Utility.ClearMemory();
	}

	void OnNoButton(GameObject obj)
	{
		GameObject.DestroyImmediate (this.gameObject,true);
        Utility.ClearMemory();
	}

    public void OnInitData(GameObject objFriendItem,string strName,FriendModel friendmodel)
    {
        mFriendmodel = friendmodel;
        mFriendItem = objFriendItem;
        mstrName = strName;

        if (null != mLabel)
        {
            // The label's own text serves as the template, with the name as {0}, and is replaced
            // by the result.
            string strText = string.Format(mLabel.text, mstrName);
            mLabel.text = strText;
        }
    }

    void SendDeleteFriend()
    {
        Friend friend = CharacterManager.Instance().GetMaster().GetFriendData(mstrName);
        if (null != friend)
        {
            SocketMessage.SendBegin("login", (uint)PROTOCOL.CS_DEL_PLAYERFRIEND);
            SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
            SocketMessage.SendString(mstrName);
            SocketMessage.SendEnd();
            CharacterManager.Instance().GetMaster().DeleteFriend(mstrName);
        }
        // The private chat under that name is removed even when the Master holds no friend of that
        // name.
        ChatManager.Instance().DeletePrivateChatByName(mstrName);
    }

    void Update()
    {
    }
}
