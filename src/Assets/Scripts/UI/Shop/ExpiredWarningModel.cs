/*
 * Shows a window listing the items in ShopManager's current disabled-shop list and lets the player
 * buy them again, acknowledge them, or close the window. Awake checks the serialized references
 * and wires the three buttons. Start registers for SC_DEL_ITEM_PACK when the "login" socket is
 * connected, then starts a coroutine that fills the grid one frame later. Closing or acknowledging
 * clears the disabled-shop list and destroys the window; buying does the same only after the items
 * are added to the cart and the confirm dialog opens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ExpiredWarningModel : MonoBehaviour
{
    public GameObject mClose;
    public GameObject mBtnBuy;
    public GameObject mBtnKnown;
    public UIDraggablePanel mDraggablePanel;
    public UIGrid mGrid;
    /// <summary>
    /// Running count used to name each added row, in the order rows are added.
    /// </summary>
    int nCount = 0;

    void InitUIObj()
    {
        // Any missing reference destroys the window at once, and no handlers are wired.
        if(mClose == null || mBtnBuy == null || mBtnKnown == null
            || mDraggablePanel == null || mGrid == null)
        {
            Debug.LogError(string.Format("InitUIObj fail,obj is null"));
            DestroyImmediate(gameObject.transform.gameObject, true);
            return;
        }

        UIEventListener.Get(mClose).onClick += OnBtnClose;
        UIEventListener.Get(mBtnBuy).onClick += OnBtnBuy;
        UIEventListener.Get(mBtnKnown).onClick += OnBtnKnown;
    }

    IEnumerator DelayShowDisableShopList()
{
    // In Unity, yielding a plain number waits one frame, not five seconds.
    yield return 5;
    InitDisableShoplist();
}
        void InitDisableShoplist()
        {
            // Keys are ignored. Each value is used as a shop ID, and IDs with no shop data are
            // skipped.
            Dictionary<uint, uint> list = ShopManager.Instance().GetCurDisableShopList();
            if (list == null || list.Count == 0)
            {
                return;
            }
            foreach (var item in list)
            {
                ShopItem shopItem = ShopManager.Instance().GetShopDataByShopID(item.Value);
                if (shopItem != null)
                {
                    AddItem(shopItem);
                }
            }
        }
    /// <summary>
    /// Creates a row under mGrid named by nCount. The row is linked to the scroll panel, filled and
    /// positioned only if it carries UIDragPanelContents. Either way, Reposition lays the grid out
    /// immediately.
    /// </summary>
    public void AddItem(ShopItem shopdata)
    {
        if(mDraggablePanel == null && mGrid == null)
        {
            return;
        }

        GameObject itemObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Shop/ExpiredItem");
        if(itemObj == null)
        {
            return;
        }

        itemObj.name = nCount.ToString();
        itemObj.transform.parent = mGrid.transform;
        
        UIDragPanelContents contents = itemObj.GetComponent<UIDragPanelContents>();
        if(contents != null)
        {
            contents.draggablePanel = mDraggablePanel;

            ExpiredItem data = itemObj.GetComponent<ExpiredItem>();
            if(data != null)
            {
                data.SetItemData(shopdata);
            }
            itemObj.transform.localPosition = new Vector3(0, 0, -1);
            itemObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        mGrid.repositionNow = true;
        mGrid.Reposition(); 
        nCount ++;
    }

    void OnBtnClose(GameObject obj)
    {
        ShopManager.Instance().ClearDisableShopList();
        DestroyImmediate(gameObject.transform.gameObject, true);        
        Utility.ClearMemory();
    }

    void OnBtnBuy(GameObject obj)
    {
        ShopManager.Instance().SetCurModelSex(CharacterManager.Instance().GetMaster().GetSex());
        // Called before ClearDisableShopList below, while the disabled-shop list still holds its
        // items.
        ShopManager.Instance().AddDisableShopToCurShopCart();
        GameObject comfirmBuyObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Shop/MallComfirmBuy");
        if(comfirmBuyObj == null)
        {
            return;
        }
        
        MallComfirmBuyModel model = comfirmBuyObj.GetComponent<MallComfirmBuyModel>();
        // If the dialog has no model, the window stays open and the list is not cleared.
        if(model == null)
        {
            return;
        }
        model.InitExpired();
        ShopManager.Instance().ClearDisableShopList();
        DestroyImmediate(gameObject.transform.gameObject, true);
    }

    void OnBtnKnown(GameObject obj)
    {
        ShopManager.Instance().ClearDisableShopList();
        DestroyImmediate(gameObject.transform.gameObject, true);
    }

    void Awake()
    {
        InitUIObj();
    }

    void Start()
    {
        // Registration needs a connected "login" socket, but the list is shown either way.
        SocketClient net = CommunicationMgr.Instance().GetSocketClient("login");
        if (net != null && net.IsConnected())
        {
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_DEL_ITEM_PACK, this);
        }
        StartCoroutine("DelayShowDisableShopList");
    }
}
