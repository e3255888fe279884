/*
 * Runs an equipment upgrade screen: a list of the player's equipment in one of six categories, a
 * detail panel for the selected piece, and an upgrade button that sends the request. InitData must
 * be called once after the object is created. It finds the widgets by path, destroys the screen if
 * any are missing, wires the buttons and toggles, selects the starting category and subscribes to
 * two events. Choosing a category rebuilds the list. The selected id (mCurUpgradeEquipmentID)
 * drives the detail panel and the upgrade request. The manager's select event and the master's
 * upgrade success event refresh that panel, and OnDestroy removes both subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


/// <summary>
/// Records which screen opened this one, so that the close button can reopen that screen.
/// </summary>
public enum OpenUpgradeUIBeforeUIType
{
    OPEN_UPGRADE_FROM_HADLL,        //从大厅打开装备升级界面
    OPEN_UPGRADE_BACK,              //从背包打开装备升级界面
};


/// <summary>
/// Does nothing until InitData is called; all widget fields stay null before that.
/// </summary>
public class EquipmentUpgradeModel : MonoBehaviour
{
	/// <summary>
	/// Roots that InitData searches by child path: mMarkPannel holds the detail widgets, toggles
	/// and list, mTopPannel the pay and return buttons, mAniPannel the two upgrade animations.
	/// </summary>
	public	Transform	mMarkPannel ;
    public Transform mTopPannel;
    public Transform mAniPannel;
    /// <summary>
    /// Prefab cloned once per listed piece; each clone needs an EquipmentUpgradeItem component to
    /// receive its data.
    /// </summary>
    public GameObject mEquipmentUpgradeItem;


    /// <summary>
    /// Up to four attribute rows; each is expected to carry a UILabel, a child "Attr1add" label for
    /// the next-level value and a child "Sprite" marker.
    /// </summary>
    private GameObject mAttr1;
    private GameObject mAttr2;
    private GameObject mAttr3;
    private GameObject mAttr4;
    private UISprite mICon;   
    private UILabel mLevelText;        //等级显示
    private GameObject mBtnUpgrade;     
    private UIButton mUBtnUpgrade;
    private UILabel mLevelDesc;         //升级后等级数
    private UILabel mMoneyText;        //装备升级金币or钻石数量
    private UISprite mMoneyImage;      //装备升级的金币or 钻石
    private GameObject mUpgradeSuccess;     //升级成功动画   
    private TweenPosition mSuccessTweenPosition;
    private TweenAlpha mSuccessTweenAlpha;
    private GameObject mUpgradeAni;     //升级中动画  
    private UISpriteAnimation mUpgradeSuccAni;

    /// <summary>
    /// Category toggles; toggle n corresponds to ShowUpgradeType.SHOW_UPGRADE_n in ShowEquipment
    /// and InitEquipmentItem.
    /// </summary>
    private UIToggle mToggleBtn0;
    private UIToggle mToggleBtn1;
    private UIToggle mToggleBtn2;
    private UIToggle mToggleBtn3;
    private UIToggle mToggleBtn4;
    private UIToggle mToggleBtn5;
    private UIGrid mUIGrid;
    private UIDraggablePanel mDraggablePannel;

    private GameObject mBtnBuy;
    private GameObject mBtnClose;

    /// <summary>
    /// Category whose list is shown; set from InitData and from each toggle's change handler before
    /// InitEquipmentItem reads it.
    /// </summary>
    private ShowUpgradeType mShowType;
    /// <summary>
    /// Unique id of the piece shown in the detail panel; 0 means none, and then the detail widgets
    /// stay hidden and the upgrade click does nothing.
    /// </summary>
    private uint mCurUpgradeEquipmentID = 0;

    private OpenUpgradeUIBeforeUIType mOpenType;

    private Master mTMaster;
	private EquipmentUpgradeMgr mEQUpMgr;

  
    private GameObject mMapObject;

    /// <summary>
    /// Entry point: stores the arguments, resolves every widget, and stops by destroying the whole
    /// screen if a singleton, a panel or any widget is missing. Event handlers are attached only
    /// after every check passes. The returned-early paths have therefore attached nothing for
    /// OnDestroy to remove.
    /// </summary>
    public void InitData(ShowUpgradeType showType,OpenUpgradeUIBeforeUIType openType,GameObject hallMapobj)
	{
        Debug.Log(string.Format("-----Show[{0}]",showType));

        this.mMapObject = hallMapobj;

        this.mOpenType = openType;

        this.mShowType = showType;

        mEQUpMgr = EquipmentUpgradeMgr.Instance();

        mTMaster = CharacterManager.Instance().GetMaster();

        if (mMarkPannel == null ||mTopPannel == null|| mTMaster == null || mEQUpMgr == null)
		{
			Debug.LogError (string.Format ("-----EquipmentUpgradeModel InitData fail,Obj is null"));   
			GameObject.Destroy(this.gameObject);
			Utility.ClearMemory();
			return;
		}

        // Each lookup below is a path relative to a panel; renaming a child in the prefab makes
        // the matching field stay null and trips the check further down.
        Transform obj = null;

        obj = mMarkPannel.FindChild("Attr1");
        if (obj != null)
        {
            mAttr1 = obj.gameObject;
        }
        obj = mMarkPannel.FindChild("Attr2");
        if (obj != null)
        {
            mAttr2 = obj.gameObject;
        }
        obj = mMarkPannel.FindChild("Attr3");
        if (obj != null)
        {
            mAttr3 = obj.gameObject;
        }
        obj = mMarkPannel.FindChild("Attr4");
        if (obj != null)
        {
            mAttr4 = obj.gameObject;
        }
        obj = mMarkPannel.FindChild("Icon");
        if (obj != null)
        {
            mICon = obj.GetComponent<UISprite>();
        }
        obj = mMarkPannel.FindChild("LevelText");
        if (obj != null)
        {
            mLevelText = obj.GetComponent<UILabel>();
        }
        obj = mMarkPannel.FindChild("ButtonUpgrade");
        if (obj != null)
        {
            mBtnUpgrade = obj.gameObject;
            mUBtnUpgrade = obj.GetComponent<UIButton>();
        }
        obj = mMarkPannel.FindChild("ButtonUpgrade/LevelDesc");
        if (obj != null)
        {
            mLevelDesc = obj.GetComponent<UILabel>();
        }
        obj = mMarkPannel.FindChild("ButtonUpgrade/MoneyText");
        if (obj != null)
        {
            mMoneyText = obj.GetComponent<UILabel>();
        }
        obj = mMarkPannel.FindChild("ButtonUpgrade/MoneyText/money");
        if (obj != null)
        {
            mMoneyImage = obj.GetComponent<UISprite>();
        }
      
        obj = mMarkPannel.FindChild("BottomAnchor/ToggleBtn0");
        if (obj != null)
        {
            mToggleBtn0 = obj.GetComponent<UIToggle>();
        }
        obj = mMarkPannel.FindChild("BottomAnchor/ToggleBtn1");
        if (obj != null)
        {
            mToggleBtn1 = obj.GetComponent<UIToggle>();
        }
        obj = mMarkPannel.FindChild("BottomAnchor/ToggleBtn2");
        if (obj != null)
        {
            mToggleBtn2 = obj.GetComponent<UIToggle>();
        }
        obj = mMarkPannel.FindChild("BottomAnchor/ToggleBtn3");
        if (obj != null)
        {
            mToggleBtn3 = obj.GetComponent<UIToggle>();
        }
        obj = mMarkPannel.FindChild("BottomAnchor/ToggleBtn4");
        if (obj != null)
        {
            mToggleBtn4 = obj.GetComponent<UIToggle>();
        }
        obj = mMarkPannel.FindChild("BottomAnchor/ToggleBtn5");
        if (obj != null)
        {
            mToggleBtn5 = obj.GetComponent<UIToggle>();
        }
        obj = mMarkPannel.FindChild("BottomAnchor/Panel_Scroll/MyGrid");
        if (obj != null)
        {
            mUIGrid = obj.GetComponent<UIGrid>();
        }
        obj = mMarkPannel.FindChild("BottomAnchor/Panel_Scroll");
        if (obj != null)
        {
            mDraggablePannel = obj.GetComponent<UIDraggablePanel>();
        }


        obj = mTopPannel.FindChild("TopAnchor/ButtonPay");
        if (obj != null)
        {
            mBtnBuy = obj.gameObject;
        }
        obj = mTopPannel.FindChild("TopAnchor/ButtonReturn");
        if (obj != null)
        {
            mBtnClose = obj.gameObject;
        }

        obj = mAniPannel.FindChild("UpgradeSuccess");
        if (obj != null)
        {
            mUpgradeSuccess = obj.gameObject;
            mSuccessTweenPosition = obj.GetComponent<TweenPosition>();
            mSuccessTweenAlpha = obj.GetComponent<TweenAlpha>();
        }

        obj = mAniPannel.FindChild("UpgradeAni");
        if (obj != null)
        {
            mUpgradeAni = obj.gameObject;
            mUpgradeSuccAni = obj.GetComponent<UISpriteAnimation>();
        }


        // Every widget used later without a null check must be listed here; a missing one destroys
        // the screen instead of throwing later in a callback.
        if (mAttr1 == null || mAttr2 == null || mAttr3 == null || mAttr4 == null ||
            mICon == null || mLevelText == null || mBtnUpgrade == null || mUBtnUpgrade == null|| mLevelDesc == null || 
            mMoneyText == null ||  mMoneyImage == null ||
             mUpgradeSuccess == null || mSuccessTweenPosition == null || mSuccessTweenAlpha == null||
             mToggleBtn0 == null || mToggleBtn1 == null || mToggleBtn2 == null || mToggleBtn3 == null || mToggleBtn4 == null || mToggleBtn5 == null ||
             mUIGrid == null || mDraggablePannel == null ||
             mBtnBuy == null || mBtnClose == null  || mUpgradeAni == null|| mUpgradeSuccAni == null
            )
        {
            Debug.LogError(string.Format("-----EquipmentUpgradeModel InitData fail,Obj is null"));
            GameObject.Destroy(this.gameObject);
            Utility.ClearMemory();
            return;
        }
        // Starts with the animations and detail widgets hidden; UpdateEquipmentAttribute shows
        // them once a piece is selected.
        mUpgradeSuccess.SetActive(false);
        mUpgradeAni.SetActive(false);

        mAttr1.SetActive(false);
        mAttr2.SetActive(false);
        mAttr3.SetActive(false);
        mAttr4.SetActive(false);
        mICon.gameObject.SetActive(false);
        mLevelText.gameObject.SetActive(false);
        mBtnUpgrade.SetActive(false);

        mCurUpgradeEquipmentID = 0;

        // Handlers are added with +=, so calling InitData twice on the same object would run each
        // click handler twice.
        UIEventListener.Get(mBtnBuy).onClick += this.OnBtnBuyClick;
        UIEventListener.Get(mBtnClose).onClick += this.OnBtnCloseClick;
        UIEventListener.Get(mBtnUpgrade).onClick += this.OnBtnUpgradeClick;
        EventDelegate.Add(mToggleBtn0.onChange, this.OnToggleBtn0Change);
        EventDelegate.Add(mToggleBtn1.onChange, this.OnToggleBtn1Change);
        EventDelegate.Add(mToggleBtn2.onChange, this.OnToggleBtn2Change);
        EventDelegate.Add(mToggleBtn3.onChange, this.OnToggleBtn3Change);
        EventDelegate.Add(mToggleBtn4.onChange, this.OnToggleBtn4Change);
        EventDelegate.Add(mToggleBtn5.onChange, this.OnToggleBtn5Change);




        // Runs before the event subscriptions below. Selecting the toggle lets its change handler
        // build the list and pick the first equipped piece.
        ShowEquipment(mShowType);

        // The first handler tracks which piece the upgrade manager reports as selected; the second
        // refreshes after a successful upgrade. OnDestroy removes both.
        mEQUpMgr.OnUpgradeEquipmentSelectEvent += this.OnUpgradeEquipmentSelectEvent;
        mTMaster.EquipmentUpgradeSuccessEvent += this.EquipmentUpgradeSuccessEvent;
    }



    #region 按钮回调

    /// <summary>
    /// Started by name, so the string must match the coroutine's method name exactly; a rename
    /// fails only at run time.
    /// </summary>
    private void OnBtnCloseClick(GameObject obj)
    {
        StartCoroutine("DelayOpenOtherUI");
    }

    /// <summary>
    /// Restores the screen that opened this one, chosen by mOpenType, then destroys this screen.
    /// Yielding a plain value such as 2 makes Unity wait a single frame, not two seconds, before
    /// the destroy.
    /// </summary>
    IEnumerator DelayOpenOtherUI()
    {
        if (mOpenType == OpenUpgradeUIBeforeUIType.OPEN_UPGRADE_FROM_HADLL)
        {
            HallScene scene = SceneManager.Instance().GetCurScene() as HallScene;
            if (scene != null)
            {
                scene.ShowHallUI(true);
            }
        }
        else if (mOpenType == OpenUpgradeUIBeforeUIType.OPEN_UPGRADE_BACK)
        {
            HallScene scene = SceneManager.Instance().GetCurScene() as HallScene;
            if (scene != null)
            {
                scene.OpenPackUI();
            }
        }
        yield return 2;
        // Destroying triggers OnDestroy, which detaches the manager and master event handlers.
        GameObject.DestroyImmediate(gameObject, true);
        Utility.ClearMemory();
    }


    private void OnBtnBuyClick(GameObject obj)
    {
        PayMgr.Instance().OpenPayUI();
    }

    /// <summary>
    /// Sends an upgrade request for the selected piece after checking the target level's cost
    /// against the player's gold or rmb. The button is disabled after sending; it is enabled again
    /// by the success animation or by the next detail refresh.
    /// </summary>
    private void OnBtnUpgradeClick(GameObject obj)
    {
        if (mCurUpgradeEquipmentID == 0 || mTMaster == null)
        {
            return;
        }

        EquipMent ment = mTMaster.GetEquipMentDataByEquipID(mCurUpgradeEquipmentID);
        if (ment == null)
        {
            return;
        }

        if (mEQUpMgr.GetCanUpgrade(ment.GetUpLevel()) == false)
        {
            return;
        }
      
        // Target level starts at current level + 1 and is raised to the type's max level when
        // below it. Example: current 3, max 7 gives 4, then 7; current 9, max 7 gives 10.
        byte byLv = (byte)(ment.GetUpLevel() + 1);

        /***************新手*****************/
        if (GuideManager.Instance().m_CurrentStep == "13_4_UpgradeClothDo" && byLv == 5)
            GuideManager.Instance().m_CurrentStep = "16_2_UpgradeClothClose";


        // This level rule must match UpdateEquipmentAttribute, which uses the same rule for the
        // cost and level shown on the button.
        byte byMaxLv = mTMaster.GetEquipmentUpgradeMaxLevel(ment.GetItemTpData().GetItemType());

        if (byLv < byMaxLv)
        {
            byLv = byMaxLv;
        }

        EquipmentUpgradeCfg tfg = mEQUpMgr.GetEquipmentUpgradeCfg((int)ment.GetTypeItem(), byLv);
        if (tfg == null)
        {
            return;
        }

        // A config with mGold above 0 is paid in gold; otherwise it is paid in rmb, even when mRmb
        // is 0.
        bool bEnouph = false;

        if (tfg.mGold > 0)
        {
            if ((long)mTMaster.GetMasterGold() >= tfg.mGold)
            {
                bEnouph = true;
            }
            else
            {
                // Not enough currency opens the shortage popup tagged for the missing currency and
                // sends nothing.
                GameObject popObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Shop/GoldOrRmbLack");
                if (null != popObj)
                {
                    GoldOrRmbLack lack = popObj.GetComponent<GoldOrRmbLack>();
                    if (null != lack)
                    {
                        lack.SetBtnTag(GoldOrRmbLack.BtnType.BTN_GOLD);
                    }
                }
                return;
            }
        }
        else
        {
            if ((long)mTMaster.GetMasterRmb() >= tfg.mRmb)
            {
                bEnouph = true;
            }
            else
            {
                GameObject popObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Shop/GoldOrRmbLack");
                if (null != popObj)
                {
                    GoldOrRmbLack lack = popObj.GetComponent<GoldOrRmbLack>();
                    if (null != lack)
                    {
                        lack.SetBtnTag(GoldOrRmbLack.BtnType.BTN_RMB);
                    }
                }
                return;
            }
        }

        if (bEnouph)
        {
            // The final argument is always 0 from this screen.
            mEQUpMgr.CS_ITEM_UPGRADE(mTMaster.GetAccountID(), mCurUpgradeEquipmentID, byLv, 0);
            mUBtnUpgrade.isEnabled = false;
        }
    }

    /// <summary>
    /// Each toggle handler ignores the change that turns it off and acts only on the one that turns
    /// it on, so a category switch rebuilds the list once.
    /// </summary>
    private void OnToggleBtn0Change()
    {
        if (mToggleBtn0.value == false)
        {
            return;
        }
        mShowType = ShowUpgradeType.SHOW_UPGRADE_0;
        InitEquipmentItem();
    }

    private void OnToggleBtn1Change()
    {
        if (mToggleBtn1.value == false)
        {
            return;
        }
        mShowType = ShowUpgradeType.SHOW_UPGRADE_1;
        InitEquipmentItem();
    }

    private void OnToggleBtn2Change()
    {
        if (mToggleBtn2.value == false)
        {
            return;
        }
        mShowType = ShowUpgradeType.SHOW_UPGRADE_2;
        InitEquipmentItem();
    }

    private void OnToggleBtn3Change()
    {
        if (mToggleBtn3.value == false)
        {
            return;
        }
        mShowType = ShowUpgradeType.SHOW_UPGRADE_3;
        InitEquipmentItem();


        /***************新手*****************/
        if (GuideManager.Instance().m_CurrentStep == "13_3_UpgradeClothZhuangshi")
            GuideManager.Instance().m_CurrentStep = "13_4_UpgradeClothDo";
    }

    private void OnToggleBtn4Change()
    {
        if (mToggleBtn4.value == false)
        {
            return;
        }
        mShowType = ShowUpgradeType.SHOW_UPGRADE_4;
        InitEquipmentItem();
    }

    private void OnToggleBtn5Change()
    {
        if (mToggleBtn5.value == false)
        {
            return;
        }
        mShowType = ShowUpgradeType.SHOW_UPGRADE_5;
        InitEquipmentItem();
    }

    #endregion

    /// <summary>
    /// Only sets a toggle's value; the list itself is built by that toggle's change handler.
    /// Unknown values fall back to the first category.
    /// </summary>
    private void ShowEquipment(ShowUpgradeType showType)
    {
        switch (showType)
        {
            case ShowUpgradeType.SHOW_UPGRADE_0:
                {
                    mToggleBtn0.value = true;
                }
                break;
            case ShowUpgradeType.SHOW_UPGRADE_1:
                {
                    mToggleBtn1.value = true;
                }
                break;
            case ShowUpgradeType.SHOW_UPGRADE_2:
                {
                    mToggleBtn2.value = true;
                }
                break;
            case ShowUpgradeType.SHOW_UPGRADE_3:
                {
                    mToggleBtn3.value = true;
                }
                break;
            case ShowUpgradeType.SHOW_UPGRADE_4:
                {
                    mToggleBtn4.value = true;
                }
                break;
            case ShowUpgradeType.SHOW_UPGRADE_5:
                {
                    mToggleBtn5.value = true;
                }
                break;
            default:
                {
                    mToggleBtn0.value = true;
                }
                break;

        }
    }

    /// <summary>
    /// Picks the master's equipment list for mShowType and rebuilds the grid from it; an unknown
    /// category leaves the grid as it is.
    /// </summary>
    private void InitEquipmentItem()
    {
        Master mMaster = CharacterManager.Instance().GetMaster();
        if (null == mMaster)
        {
            return;
        }
      

        switch (mShowType)
        {
            case ShowUpgradeType.SHOW_UPGRADE_0:
                {
                    ShowEquipItem(mMaster.GetEquipTOPS());
                }
                break;
            case ShowUpgradeType.SHOW_UPGRADE_1:
                {
                    ShowEquipItem(mMaster.GetEquipBOTTOMS());
                }
                break;
            case ShowUpgradeType.SHOW_UPGRADE_2:
                {
                    ShowEquipItem(mMaster.GetEquipHEADS());
                }
                break;
            case ShowUpgradeType.SHOW_UPGRADE_3:
                {
                    ShowEquipItem(mMaster.GetEquipBEDECKS());
                }
                break;
            case ShowUpgradeType.SHOW_UPGRADE_4:
                {
                    ShowEquipItem(mMaster.GetEquipWEAPONS());
                }
                break;
            case ShowUpgradeType.SHOW_UPGRADE_5:
                {
                    ShowEquipItem(mMaster.GetEquipWHOLEDRESS());
                }
                break;

            default:
                {
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds the grid from one category's list. It keeps pieces whose GetISDisabled() is 0, puts
    /// equipped ones (GetIsUsing() == 1) first and sorts each group by buy time. The first equipped
    /// piece becomes the selection; if none is equipped, nothing is selected.
    /// </summary>
    private void ShowEquipItem(List<EquipMent> data)
    {
        // Clears the manager's selection before the old items are destroyed, so it never points at
        // a piece from the previous category.
        mEQUpMgr.SetUpgradeEquipment(0);


        if (mUIGrid == null || mDraggablePannel == null || mEquipmentUpgradeItem == null)
        {
            return;
        }

        // Children are collected first, then destroyed. Destroying immediately inside the
        // childCount loop would shift the indices and skip every other child.
        List<Transform> clonesItemList = new List<Transform>();             // 拷贝的Item对象列表
        for (int i = 0; i < mUIGrid.transform.childCount; i++)
        {
            clonesItemList.Add(mUIGrid.transform.GetChild(i));
        }
        for (int i = 0; i < clonesItemList.Count; i++)
        {
            DestroyImmediate(clonesItemList[i].gameObject, true);
        }
        mUIGrid.repositionNow = true;



        List<EquipMent> listUsedTep = new List<EquipMent>();
        List<EquipMent> listNonUsedTep = new List<EquipMent>();

        for (int i = 0; i < data.Count; i++)
        {
            if (data[i].GetISDisabled() == 0)
            {
                if (data[i].GetIsUsing() == 1)
                {
                    listUsedTep.Add(data[i]);
                }
                else
                {
                    listNonUsedTep.Add(data[i]);
                }
            }
        }

        SortEquipList(ref listUsedTep);
        SortEquipList(ref listNonUsedTep);

        bool bUping = false;
        if (listUsedTep.Count > 0)
        {
            bUping = true;
            // Selecting here refreshes the detail panel before the new items exist.
            SetCurUpgradeEquipment(listUsedTep[0].GetOnlyID());
        }
        else
        {
            
            mCurUpgradeEquipmentID = 0;
            SetCurUpgradeEquipment(0);
        }

        // The equipped list now holds both groups, equipped first, so index 0 is the selected
        // piece only when bUping is true.
        listUsedTep.AddRange(listNonUsedTep);

        for (int i = 0; i < listUsedTep.Count; i++)
        {
            GameObject clonesItem = GameObject.Instantiate(mEquipmentUpgradeItem) as GameObject;
            // Clones are named by index; only the first can be marked selected, and only when it
            // is an equipped piece.
            clonesItem.name = i.ToString();
            clonesItem.transform.parent = mUIGrid.transform;
            clonesItem.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            clonesItem.transform.localScale = new Vector3(1, 1, 1);

            EquipmentUpgradeItem item = clonesItem.transform.GetComponent<EquipmentUpgradeItem>();
            if (item != null)
            {
                if (i == 0)
                {
                    if (bUping)
                    {
                        item.SetData(listUsedTep[i], true);             //设置选中的只能让正在使用中装备为选中
                    }
                    else
                    {
                        item.SetData(listUsedTep[i], false);
                    }
                }
                else
                {
                    item.SetData(listUsedTep[i], false);
                }
            }

            mUIGrid.repositionNow = true;
        }


        // Scrolls the list back to its start after the content changed.
        mDraggablePannel.ResetPosition();


    }

    /// <summary>
    /// Bubble sort, largest GetBuyTime first; equal times are never swapped, so their order is
    /// kept. Example: times [1,3,2] become [3,1,2] then [3,2,1] in the first pass, and later passes
    /// change nothing. Lists with fewer than two entries are left as they are.
    /// </summary>
    private void SortEquipList(ref List<EquipMent> TList)
    {
        if (TList.Count < 2)
        {
            return;
        }
        for (int i = 1; i < TList.Count; i++)
        {
            for (int j = 0; j < TList.Count - 1; j++)
            {
                if (TList[j].GetBuyTime() < TList[j + 1].GetBuyTime())
                {
                    EquipMent temp = TList[j];
                    TList[j] = TList[j + 1];
                    TList[j + 1] = temp;
                }
            }
        }
    }

    /// <summary>
    /// Single path for changing the selection, so the id and the detail panel never disagree.
    /// </summary>
    private void SetCurUpgradeEquipment(uint nEquipmentID)
    {
        mCurUpgradeEquipmentID = nEquipmentID;
        UpdateEquipmentAttribute();
    }

    /// <summary>
    /// Hides every detail widget first. Id 0, a missing master or an unknown piece leaves the panel
    /// empty, including the upgrade button.
    /// </summary>
    private void UpdateEquipmentAttribute()
    {

        mAttr1.SetActive(false);
        mAttr2.SetActive(false);
        mAttr3.SetActive(false);
        mAttr4.SetActive(false);
        mICon.gameObject.SetActive(false);
        mLevelText.gameObject.SetActive(false);
        mBtnUpgrade.SetActive(false);

        if (mCurUpgradeEquipmentID == 0)
        {
            return;
        }

        Master mMaster = CharacterManager.Instance().GetMaster();
        if (null == mMaster)
        {
            return;
        }

        EquipMent ment = mMaster.GetEquipMentDataByEquipID(mCurUpgradeEquipmentID);
        if (ment == null)
        {
            Debug.LogError(string.Format("-----Get Equipment ID[{0}] is null", mCurUpgradeEquipmentID));
            return;
        }


        // The icon atlas is built from a texture at this folder plus the icon name; if that fails
        // the icon simply stays hidden.
        string strImageName = ItemTemplateMgr.Instance().GetIconImageName(mCurUpgradeEquipmentID);
        string strImagePath = "UI/Textures/Icon128/";
        UIAtlas tempAtlas = Utility.CreateUIAtlasFromTextures(strImagePath + strImageName);
        if (null != tempAtlas)
        {
            mICon.atlas = tempAtlas;
            mICon.spriteName = strImageName;
            mICon.MakePixelPerfect();
            mICon.gameObject.SetActive(true);
        }

        // The denominator is fixed at 100 rather than read from config.
        mLevelText.text = string.Format("{0}/{1}", ment.GetUpLevel(), 100);
        mLevelText.gameObject.SetActive(true);

        

        // cdata is the config for the current level and ndata for the target level, found by the
        // same raise-to-max rule as OnBtnUpgradeClick. A null ndata means the piece can go no
        // higher.
        EquipmentUpgradeCfg cdata = mEQUpMgr.GetEquipmentUpgradeCfg((int)ment.GetTypeItem(), ment.GetUpLevel());
        byte byLv =   (byte)(ment.GetUpLevel() + 1);
        byte byMaxLv = mTMaster.GetEquipmentUpgradeMaxLevel(ment.GetItemTpData().GetItemType());
        if (byLv < byMaxLv)
        {
            byLv = byMaxLv;
        }

        EquipmentUpgradeCfg ndata = mEQUpMgr.GetEquipmentUpgradeCfg((int)ment.GetTypeItem(), byLv);

        ShowCurEquipMentAttr(cdata, ndata, byLv);

       
    }

    /// <summary>
    /// Builds two parallel lists: index i of listCurAttr is the current text and index i of
    /// listNextAttr the next-level text (empty at max). It then fills the rows by count and sets up
    /// the upgrade button. A null curdata returns early, so the button stays hidden.
    /// </summary>
    private void ShowCurEquipMentAttr(EquipmentUpgradeCfg curdata, EquipmentUpgradeCfg nextdata,byte nextLv)
    {
        bool bMax = false;

        if (curdata == null)
        {
            Debug.LogError(string.Format("-----Get Equipment [{0}] Upgradedata fail", mCurUpgradeEquipmentID));
            return;
        }

        if (nextdata == null)
        {
            bMax = true;
        }

        List<string> listCurAttr = new List<string>();
        List<string> listNextAttr = new List<string>();



        // Only attributes whose current value is positive get a row, and the order of these checks
        // sets the row order.
        if (curdata.mSpeedOneKillScore > 0)
        {
            string Desc = StringManager.Instance().Get(3001);
            Desc = string.Format(Desc, curdata.mSpeedOneKillScore);
            listCurAttr.Add(Desc);

            if (bMax == false)
            {
                listNextAttr.Add(nextdata.mSpeedOneKillScore.ToString());
            }
            else
            {
                listNextAttr.Add(string.Empty);
            }
        }
        if (curdata.mMulItemExp > 0)
        {
            string Desc = StringManager.Instance().Get(3002);
            Desc = string.Format(Desc, curdata.mMulItemExp);
            listCurAttr.Add(Desc);

            if (bMax == false)
            {
                listNextAttr.Add(nextdata.mMulItemExp.ToString());
            }
            else
            {
                listNextAttr.Add(string.Empty);
            }
        }
        if (curdata.mSpeedOneItemTime > 0)
        {
            string Desc = StringManager.Instance().Get(3003);
            // Time values are divided by 1000 for display, e.g. 1500 shows as 1.5.
            Desc = string.Format(Desc, curdata.mSpeedOneItemTime * 1.0f / 1000);
            listCurAttr.Add(Desc);

            if (bMax == false)
            {
                string Desc1 = StringManager.Instance().Get(230);
                Desc1 = string.Format(Desc1, nextdata.mSpeedOneItemTime * 1.0f / 1000);
                listNextAttr.Add(Desc1);
            }
            else
            {
                listNextAttr.Add(string.Empty);
            }
        }
        if (curdata.mSingleGold > 0)
        {
            string Desc = StringManager.Instance().Get(3004);
            Desc = string.Format(Desc, curdata.mSingleGold);
            listCurAttr.Add(Desc);

            if (bMax == false)
            {
                listNextAttr.Add(nextdata.mSingleGold.ToString());
            }
            else
            {
                listNextAttr.Add(string.Empty);
            }
        }
        if (curdata.mSkillCD > 0)
        {
            string Desc = StringManager.Instance().Get(3005);
            Desc = string.Format(Desc, curdata.mSkillCD * 1.0f / 1000);
            listCurAttr.Add(Desc);

            if (bMax == false)
            {
                string Desc1 = StringManager.Instance().Get(230);
                Desc1 = string.Format(Desc1, nextdata.mSkillCD * 1.0f / 1000);
                listNextAttr.Add(Desc1);
            }
            else
            {
                listNextAttr.Add(string.Empty);
            }
        }
        if (curdata.mMulSpeed > 0)
        {
            string Desc = StringManager.Instance().Get(3006);
            // Divided by 100 for display, e.g. 150 shows as 1.5.
            Desc = string.Format(Desc, curdata.mMulSpeed * 1.0f / 100);
            listCurAttr.Add(Desc);

            if (bMax == false)
            {
                string Desc1 = StringManager.Instance().Get(231);
                Desc1 = string.Format(Desc1, nextdata.mMulSpeed * 1.0f / 100);
                listNextAttr.Add(Desc1);
            }
            else
            {
                listNextAttr.Add(string.Empty);
            }
        }

        // For config type 10007 the stage manager's description lines for the current level are
        // appended. At max level three empty next entries are added in place of the next-level
        // values.
        if (curdata.mType == 10007)
        {
            List<string> Desc = StageMgr.Instance().WeaponBossAttackDesc(curdata.mLevel);
            listCurAttr.AddRange(Desc);

            if (bMax == false)
            {
                List<string> Desc1 = StageMgr.Instance().WeaponBossAttackValue(nextdata.mLevel);
                listNextAttr.AddRange(Desc1);
            }
            else
            {
                listNextAttr.Add(string.Empty);
                listNextAttr.Add(string.Empty);
                listNextAttr.Add(string.Empty);
            }
        }


        mAttr1.SetActive(false);
        mAttr2.SetActive(false);
        mAttr3.SetActive(false);
        mAttr4.SetActive(false);

        // Row layout by count: one uses Attr3, two use Attr1 and Attr3, three use Attr1 to Attr3,
        // and four or more use all four rows and drop the rest. With no entries, no row is shown.
        if (listCurAttr.Count == 1)
        {
            mAttr3.SetActive(true);

            ShowOneEquipMentAttr(mAttr3, listCurAttr[0], listNextAttr[0], bMax);
        }
        else if (listCurAttr.Count == 2)
        {
            mAttr1.SetActive(true);
            mAttr3.SetActive(true);

            ShowOneEquipMentAttr(mAttr1, listCurAttr[0], listNextAttr[0], bMax);
            ShowOneEquipMentAttr(mAttr3, listCurAttr[1], listNextAttr[1], bMax);

        }
        else if (listCurAttr.Count == 3)
        {
            mAttr1.SetActive(true);
            mAttr2.SetActive(true);
            mAttr3.SetActive(true);

            ShowOneEquipMentAttr(mAttr1, listCurAttr[0], listNextAttr[0], bMax);
            ShowOneEquipMentAttr(mAttr2, listCurAttr[1], listNextAttr[1], bMax);
            ShowOneEquipMentAttr(mAttr3, listCurAttr[2], listNextAttr[2], bMax);

        }
        else if (listCurAttr.Count >= 4)
        {
            mAttr1.SetActive(true);
            mAttr2.SetActive(true);
            mAttr3.SetActive(true);
            mAttr4.SetActive(true);

            ShowOneEquipMentAttr(mAttr1, listCurAttr[0], listNextAttr[0], bMax);
            ShowOneEquipMentAttr(mAttr2, listCurAttr[1], listNextAttr[1], bMax);
            ShowOneEquipMentAttr(mAttr3, listCurAttr[2], listNextAttr[2], bMax);
            ShowOneEquipMentAttr(mAttr4, listCurAttr[3], listNextAttr[3], bMax);
        }

        // At max level the button is shown but disabled, its cost widgets are hidden and its text
        // is replaced with the max-level string.
        mBtnUpgrade.SetActive(true);
        mUBtnUpgrade.isEnabled = !bMax;
        mLevelDesc.text = string.Format(StringManager.Instance().Get(232), nextLv);
        mMoneyText.gameObject.SetActive(!bMax);
        mMoneyImage.gameObject.SetActive(!bMax);
        if (bMax)
        {
            mLevelDesc.text = StringManager.Instance().Get(233);
        }
        else
        {
            // Same currency rule as OnBtnUpgradeClick: gold when mGold is above 0, otherwise rmb,
            // with the matching sprite.
            if (nextdata.mGold > 0)
            {
                mMoneyText.text = nextdata.mGold.ToString();
                mMoneyImage.spriteName = "DT-jinbi";
            }
            else
            {
                mMoneyText.text = nextdata.mRmb.ToString();
                mMoneyImage.spriteName = "DT-baoshi";
            }
        }
    }

    /// <summary>
    /// Writes one row: the current text on the object's own label and the next-level text on its
    /// "Attr1add" child. At max level the next label and the "Sprite" marker are hidden. A row
    /// missing a label is hidden instead.
    /// </summary>
    private void ShowOneEquipMentAttr(GameObject attrObj, string curDesc, string nextDesc, bool bMax)
    {
        if (attrObj == null)
        {
            return;
        }
        UILabel cur = attrObj.GetComponent<UILabel>();
        UILabel next = attrObj.transform.FindChild("Attr1add").GetComponent<UILabel>();
        GameObject sign = attrObj.transform.FindChild("Sprite").gameObject;

        if (cur == null || next == null||sign == null)
        {
            attrObj.SetActive(false);
            return;
        }

        sign.SetActive(!bMax);
        next.gameObject.SetActive(!bMax);

        next.text = nextDesc;
        cur.text = curDesc;
    }

	/// <summary>
	/// Raised by the upgrade manager with the chosen piece's id; the detail panel follows it.
	/// </summary>
	void OnUpgradeEquipmentSelectEvent (uint nEquipmentID)
	{
		SetCurUpgradeEquipment (nEquipmentID);
	}



	void EquipmentUpgradeSuccessEvent (uint nEquipmentID, byte level)
	{
        StartCoroutine("DelayShowEquipmentUpgradeSuccessAni");

        if (nEquipmentID == mCurUpgradeEquipmentID)
		{
			UpdateEquipmentAttribute ();
            mUBtnUpgrade.isEnabled = false;
		}

        if (mUIGrid != null)
        {
            // Every item receives the id and decides itself whether it matches.
            for (int i = 0; i < mUIGrid.transform.childCount; i++)
            {
                Transform child = mUIGrid.transform.GetChild(i);
                if (child != null)
                {
                    EquipmentUpgradeItem item = child.GetComponent<EquipmentUpgradeItem>();
                    if (item != null)
                        item.UpdageUpgradeLevel(nEquipmentID, level);
                }
            }
        }
       
        
	}

    /// <summary>
    /// Resets both tweens and the sprite animation so they replay from the start. It keeps the
    /// upgrade button disabled for one second, then hides the animations and enables the button.
    /// </summary>
    IEnumerator DelayShowEquipmentUpgradeSuccessAni()
    {

        mUpgradeSuccess.SetActive(true);
        mSuccessTweenPosition.Reset();
        mSuccessTweenAlpha.Reset();
        mUBtnUpgrade.isEnabled = false;
        mUpgradeAni.SetActive(true);
        mUpgradeSuccAni.Reset();
        yield return new WaitForSeconds(1.0f);

        mUpgradeSuccess.SetActive(false);
        mUpgradeAni.SetActive(false);
        mUBtnUpgrade.isEnabled = true; 
    }

	/// <summary>
	/// Removes the handlers from the manager and master, which outlive this screen, so their events
	/// stop calling into a destroyed object.
	/// </summary>
	void OnDestroy ()
	{
        if (mEQUpMgr != null)
		{
			mEQUpMgr.OnUpgradeEquipmentSelectEvent -= this.OnUpgradeEquipmentSelectEvent;
		}

		if (mTMaster != null)
		{
			mTMaster.EquipmentUpgradeSuccessEvent -= this.EquipmentUpgradeSuccessEvent;
		}

	}

}
