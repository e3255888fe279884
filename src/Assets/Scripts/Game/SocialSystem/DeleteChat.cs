/*
 * A confirmation dialog: OK asks the ChatModel given to OnInitChatModel to delete its history.
 * Either button destroys the dialog and frees memory.
 */
using UnityEngine;

public class DeleteChat : MonoBehaviour
{
    public GameObject mOK = null;
    public GameObject mNO = null;

    ChatModel mChatModel = null;

    void Start()
    {
        UIEventListener.Get(mOK).onClick += OnOkButton;
        UIEventListener.Get(mNO).onClick += OnNoButton;
    }

    public void OnInitChatModel(ChatModel chatModel)
    {
        mChatModel = chatModel;
    }

    void OnOkButton(GameObject obj)
    {
        // If OnInitChatModel was never called, OK only closes the dialog.
        if (null != mChatModel)
        {
            mChatModel.DeleteChatHistory();
        }
        GameObject.DestroyImmediate(this.gameObject, true);
        Utility.ClearMemory();
    }

    void OnNoButton(GameObject obj)
    {
        GameObject.DestroyImmediate(this.gameObject, true);
        Utility.ClearMemory();
    }
}
