/*
 * Fills a popup for one friend gift or one granted request from an AskOrGiveMessage. When OK is
 * pressed, it destroys the popup and calls HallScene.AskOrGiveMessage to move on to the next
 * message.
 */
using UnityEngine;

//好友赠送的礼物,或好友同意了自己的索取
public class ReceiveGift : MonoBehaviour
{
    public GameObject mBtnOK;
    public UILabel mName;
    public UILabel mItemText;
    //好友赠送
    public GameObject mGiveTitle;
    //好友同意索取
    public GameObject mAskTitle;

    private GameObject mUIObject;

    /// <summary>
    /// mUIObject is stored before the null check; when the check fails, the OK button never gets a
    /// handler.
    /// </summary>
    public void OnInit(AskOrGiveMessage msg, GameObject uiObject)
    {
        mUIObject = uiObject;
        if (msg == null || mBtnOK == null || mName == null || mItemText == null || mGiveTitle == null || mAskTitle == null)
        {
            Debug.LogError("ReceiveGift OnInit fail, obj is empty");
            return;
        }
        mName.text = msg.Name;
        // bAskFor chooses which one of the two titles is shown.
        mGiveTitle.SetActive(!msg.bAskFor);
        mAskTitle.SetActive(msg.bAskFor);

        string strItems = string.Empty;
        // Item IDs without a template are skipped. Names are joined with 、 and the last one ends
        // with a full stop, so two items read "A、B.".
        for (int i = 0; i < msg.mShopList.Count; i++)
        {
            ItemTemplate dataItem = ItemTemplateMgr.Instance().GetItemData(msg.mShopList[i]);
            if (dataItem != null)
            {
                if (i == msg.mShopList.Count - 1)
                {
                    strItems += string.Format("{0}.", dataItem.GetItemName());
                }
                else
                {
                    strItems += string.Format("{0}、", dataItem.GetItemName());
                }
            }
        }
        mItemText.text = strItems;

        UIEventListener.Get(mBtnOK).onClick = OnBtnOKClick;
    }

    //关闭后显示下一条
    private void OnBtnOKClick(GameObject obj)
    {
        // The popup is destroyed at once, before the scene is asked for the next message.
        DestroyImmediate(mUIObject, true);
        HallScene hallScene = SceneManager.Instance().GetCurScene() as HallScene;
        if (hallScene != null)
        {
            hallScene.AskOrGiveMessage();
        }
    }
}
