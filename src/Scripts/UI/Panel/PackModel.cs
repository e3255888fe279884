/*
 * Drives an NGUI backpack screen that shows the player's owned equipment by category, the two
 * currently worn pieces of that category with their attributes, any active bonus cards, and gold
 * and currency totals. SetMainUI is the entry point: it creates the camera and background, hides
 * the map, looks up and wires every child widget, then selects a category toggle. Selecting a
 * toggle fires its handler, which sets the two slot types for the attribute panels and rebuilds
 * the item grid through OnChangeShowItem. UpdateDress, UpdateTakeoff and UpdateEquipmentISDisable
 * patch the grid items in place by finding them through a shared tag. Leaving through the return
 * or upgrade buttons destroys this object, and OnDestroy hands the character back to the hall
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PackModel : MonoBehaviour
{

    public GameObject Anchor_Bottom;
    /// <summary>
    /// Scroll panel holding the item grid; OnChangeShowItem resets its position after every rebuild
    /// so the new list starts at the top.
    /// </summary>
    public UIDraggablePanel chatdraggablePanel;

    private  GameObject m_ScrollView;
    private  GameObject m_ButtonReturn;

    private  GameObject m_BtnShop;
    private  GameObject m_ButtonPay;

    private UIToggle m_BtnSuit0;
    private UIToggle m_BtnSuit1;
    private UIToggle m_BtnSuit2;
    private UIToggle m_BtnSuit3;
    private UIToggle m_BtnSuit4;
    private UIToggle m_BtnSuit5;

    private UILabel LabelGold;  
    private UILabel LabelRMB;

    private UILabel mEquipName1;
    private UILabel mEquipAttribute1;
    private GameObject mEquipBackground1;
    private UISprite mEquipIcon1;

    private UILabel mEquipName2;
    private UILabel mEquipAttribute2;
    private GameObject mEquipBackground2;
    private UISprite mEquipIcon2;

    private UILabel mGlamourText;
    private GameObject mBtnAttribute;

    private GameObject mCard1;
    private GameObject mCard2;
    private GameObject mCard3;
    private GameObject mCard4;

    private GameObject mButtonUpgrade;
    private GameObject ScrollViewOutline;
    private GameObject ViewCamera;
    private GameObject m_uiGrid;

    private GameObject m_objMainCamera;               
    private GameObject m_objBackground; 

    private GameObject m_MapObject;

    private EItemType mUPEType;             //显示装备属性的一面上装
    private EItemType mDNRType;             //显示装备属性的一面下装

    /// <summary>
    /// Category currently selected; a toggle handler updates it, and OnButtonUpgrade passes it to
    /// the upgrade screen so that screen opens on the same category.
    /// </summary>
    private ShowUpgradeType mEquipUpgradeType;

    private Master mTmaster;
    private SceneManager mSceneMgr;

    /// <summary>
    /// Prefab instantiated once per grid entry in OnChangeShowItem.
    /// </summary>
    private string s_strPackItemPreafab = "UI/Prefabs/Item";
    /// <summary>
    /// Every lookup of grid entries (clearing, dress, take-off, disable updates) goes through
    /// FindGameObjectsWithTag with this tag, so only objects carrying it are reached.
    /// </summary>
    private string s_strPackItemTag = "TagPackItem";
    /// <summary>
    /// Prefix for every child path searched in UIIntialize.
    /// </summary>
    private string s_strRes = "Camera/Panel/";

    public PackModel() { }

    /// <summary>
    /// Sets which item type fills the first and second attribute panels; ShowEquipAttribute
    /// compares item types against these two values.
    /// </summary>
    void SetShowEquipUpAndDownEItemType(EItemType upEType, EItemType dnEType)
    {
        mUPEType = upEType;
        mDNRType = dnEType;
    }

    /// <summary>
    /// Routes an equipment entry to the panel whose slot type matches its item type, and does
    /// nothing if neither matches or the item has no template data.
    /// </summary>
    void ShowEquipAttribute(EquipMent nEquipdata, bool bShow)
    {
        ItemTemplate iTMp = nEquipdata.GetItemTpData();
        if (iTMp == null)
        {
            return;
        }

        EItemType type = iTMp.GetItemType();
        // Both checks run independently, so an item whose type equals both slot types would update
        // both panels.
        if (type == mUPEType)
        {
            ShowUPEquip(nEquipdata, bShow);
        }

        if (type == mDNRType)
        {
            ShowDNEquip(nEquipdata, bShow);
        }
    }

    /// <summary>
    /// Fills or clears the first attribute panel. With bShow false it only blanks the labels and
    /// hides the background and icon, returning before eqData is touched, so callers may pass null
    /// in that case.
    /// </summary>
    void ShowUPEquip(EquipMent eqData, bool bShow)
    {
        if (bShow == false)
        {
            mEquipName1.text = string.Empty;
            mEquipAttribute1.text = string.Empty;
            mEquipBackground1.SetActive(false);
            mEquipIcon1.gameObject.SetActive(false);
            return;
        }

        ItemTemplate iTMp = eqData.GetItemTpData();
        if (iTMp == null)
        {
            return;
        }

        // Attribute lines come from the upgrade manager for this item's type, upgrade level and
        // id; the rating line and expiry line are appended after them.
        List<string> attributeList = EquipmentUpgradeMgr.Instance().GetEquipMentAttributeDesc(eqData.GetTypeItem(), eqData.GetUpLevel(), eqData.GetOnlyID());

        // A rating of zero or less adds no rating line.
        int nCP = iTMp.GetUserCP();
        string strCP = StringManager.Instance().Get(102);
        if (nCP > 0)
            attributeList.Add(string.Format(strCP, nCP));


        // An expiry of -1 takes a fixed text entry instead of a day count; any other value is
        // treated as an absolute server timestamp in seconds.
        int expiry = eqData.GetExpiryTime();
        if (expiry == -1)
        {
            string strDesc = StringManager.Instance().Get(73);
            attributeList.Add(strDesc);
        }
        else
        {
            // Remaining seconds are divided by 86400 and rounded up, so 100000 seconds left gives
            // 1.157 and shows 2 days, while 3600 seconds gives 1 day. When the timestamp has
            // already passed, the negative difference becomes a large value through the uint cast,
            // which is why the check below forces the count back to 1.
            double nTimeCell = (uint)(expiry - (int)TimeManager.Instance().GetServerTime()) * 1.0d / (24 * 60 * 60);
            int nDayCount = Convert.ToInt32(Math.Ceiling(nTimeCell));
            if (nDayCount <= 1)
                nDayCount = 1;
            // Whatever was computed above, an expired item always shows a count of 1.
            if (expiry < (long)TimeManager.Instance().GetServerTime())
            {
                nDayCount = 1;
            }
            string strDesc = StringManager.Instance().Get(74);
            strDesc = string.Format(strDesc, nDayCount.ToString());
            attributeList.Add(strDesc);
        }

        // Each line is followed by a newline, the last one included, so three attribute lines give
        // three line breaks in the label.
        string attributeString = string.Empty;
        for (int nIdx = 0; nIdx < attributeList.Count; nIdx++)
        {
            attributeString += attributeList[nIdx] + "\n";
        }

        mEquipName1.text = iTMp.GetItemName();
        mEquipAttribute1.text = attributeString;

        mEquipBackground1.SetActive(true);
        mEquipIcon1.gameObject.SetActive(true);

        // The icon atlas is built from a 128-pixel texture named after the template's icon; if
        // building fails the sprite keeps whatever atlas and sprite it showed before.
        string strIconName = ItemTemplateMgr.Instance().GetIconImageName(iTMp.GetOnlyID());

        string strLoadPath = "UI/Textures/Icon128/";
        UIAtlas uiAtlas = Utility.CreateUIAtlasFromTextures(strLoadPath + strIconName);
        if (uiAtlas != null)
        {
            mEquipIcon1.atlas = uiAtlas;
            mEquipIcon1.spriteName = strIconName;
        }
    }

    /// <summary>
    /// Same steps as ShowUPEquip, writing to the second panel's name, attribute, background and
    /// icon widgets.
    /// </summary>
    void ShowDNEquip(EquipMent eqData, bool bShow)
    {
        if (bShow == false)
        {
            mEquipName2.text = string.Empty;
            mEquipAttribute2.text = string.Empty;
            mEquipBackground2.SetActive(false);
            mEquipIcon2.gameObject.SetActive(false);
            return;
        }

        ItemTemplate iTMp = eqData.GetItemTpData();
        if (iTMp == null)
        {
            return;
        }

        List<string> attributeList = EquipmentUpgradeMgr.Instance().GetEquipMentAttributeDesc(eqData.GetTypeItem(), eqData.GetUpLevel(), eqData.GetOnlyID());
        int nCP = iTMp.GetUserCP();
        string strCP = StringManager.Instance().Get(102);
        if (nCP > 0)
            attributeList.Add(string.Format(strCP, nCP));

        int expiry = eqData.GetExpiryTime();
        if (expiry == -1)
        {
            string strDesc = StringManager.Instance().Get(73);
            attributeList.Add(strDesc);
        }
        else
        {
            double nTimeCell = (uint)(expiry - (int)TimeManager.Instance().GetServerTime()) * 1.0d / (24 * 60 * 60);
            int nDayCount = Convert.ToInt32(Math.Ceiling(nTimeCell));
            if (nDayCount <= 1)
                nDayCount = 1;
            if (expiry < (long)TimeManager.Instance().GetServerTime())
            {
                nDayCount = 1;
            }
            string strDesc = StringManager.Instance().Get(74);
            strDesc = string.Format(strDesc, nDayCount.ToString());
            attributeList.Add(strDesc);
        }

        string attributeString = string.Empty;
        for (int nIdx = 0; nIdx < attributeList.Count; nIdx++)
        {
            attributeString += attributeList[nIdx] + "\n";
        }

        mEquipName2.text = iTMp.GetItemName();
        mEquipAttribute2.text = attributeString;

        mEquipBackground2.SetActive(true);
        mEquipIcon2.gameObject.SetActive(true);

        string strIconName = ItemTemplateMgr.Instance().GetIconImageName(iTMp.GetOnlyID());

        string strLoadPath = "UI/Textures/Icon128/";
        UIAtlas uiAtlas = Utility.CreateUIAtlasFromTextures(strLoadPath + strIconName);
        if (uiAtlas != null)
        {
            mEquipIcon2.atlas = uiAtlas;
            mEquipIcon2.spriteName = strIconName;
        }
    }

    /// <summary>
    /// Public entry point. Order matters: the master must be cached before UIIntialize reads it,
    /// and ShowEquipment must run after UIIntialize, because setting a toggle's value only loads
    /// the grid once the toggle handlers are registered.
    /// </summary>
    public void SetMainUI(GameObject MapObject,ShowUpgradeType ShowType) 
    {
        mEquipUpgradeType = ShowType;

        m_MapObject = MapObject;

        //生成测试摄像机
        m_objMainCamera = Utility.CreateGameObjectFromPrefab("UI/Prefabs/PackMainCamera");

        //创建背景
        m_objBackground = Utility.CreateGameObjectFromPrefab("UI/Prefabs/PackBackGround");
                                

        // Cached here because OnDestroy uses both to return the character to the hall scene.
        mTmaster = CharacterManager.Instance().GetMaster();
        mSceneMgr = SceneManager.Instance();

        // The map stays hidden while this screen is open; OnButtonReturn shows it again.
        if(null != m_MapObject)
        {
            m_MapObject.SetActive(false);
        }

        UIIntialize();

        // Selects the starting category; the toggle's change event then runs the matching
        // OnBtnSuit handler, which builds the grid.
        ShowEquipment(mEquipUpgradeType);
    }

    /// <summary>
    /// Resolves every widget by path under this transform, checks that the required ones were
    /// found, then registers click and toggle handlers, hides the bonus cards, fills in the money
    /// labels and moves the character into the hall view.
    /// </summary>
    void UIIntialize() 
    {
        Transform tran = null;

        // Lookups that fail leave the field null; the combined check below decides whether setup
        // continues.
        tran = transform.FindChild(s_strRes + "Anchor_TopRight/ButtonReturn");
        if (tran != null)
        {
            m_ButtonReturn = tran.gameObject;
        }

        tran = transform.FindChild(s_strRes + "Anchor_TopRight/ButtonShop");
        if (tran != null)
        {
            m_BtnShop = tran.gameObject;
        }

        tran = transform.FindChild(s_strRes + "Anchor_TopLeft/ButtonPay");
        if (tran != null)
        {
            m_ButtonPay = tran.gameObject;
        }
                                
        tran = transform.FindChild(s_strRes + "Anchor_Bottom/ToggleBtn0");
        if (tran != null)
        {
            m_BtnSuit0 = tran.GetComponent<UIToggle>();
        }

        tran = transform.FindChild(s_strRes + "Anchor_Bottom/ToggleBtn1");
        if (tran != null)
        {
            m_BtnSuit1 = tran.GetComponent<UIToggle>();
        }

        tran = transform.FindChild(s_strRes + "Anchor_Bottom/ToggleBtn2");
        if (tran != null)
        {
            m_BtnSuit2 = tran.GetComponent<UIToggle>();
        }

        tran = transform.FindChild(s_strRes + "Anchor_Bottom/ToggleBtn3");
        if (tran != null)
        {
            m_BtnSuit3 = tran.GetComponent<UIToggle>();
        }

        tran = transform.FindChild(s_strRes + "Anchor_Bottom/ToggleBtn4");
        if (tran != null)
        {
            m_BtnSuit4 = tran.GetComponent<UIToggle>();
        }

        tran = transform.FindChild(s_strRes + "Anchor_Bottom/ToggleBtn5");
        if (tran != null)
        {
            m_BtnSuit5 = tran.GetComponent<UIToggle>();
        }

        tran = transform.FindChild(s_strRes + "Anchor_Top/LabelGold");
        if (tran != null)
        {
            LabelGold = tran.GetComponent<UILabel>();
        }

        tran = transform.FindChild(s_strRes + "Anchor_Top/LabelRMB");
        if (tran != null)
        {
            LabelRMB = tran.GetComponent<UILabel>();
        }

         tran = transform.FindChild(s_strRes + "ScrollViewOutline");
         if (tran != null)
        {
            ScrollViewOutline = tran.gameObject;
        }
         tran = transform.FindChild(s_strRes + "Attribute1/EquipName1");
         if (tran != null)
         {
             mEquipName1 = tran.GetComponent<UILabel>();
         }
         tran = transform.FindChild(s_strRes + "Attribute1/EquipAttribute1");
         if (tran != null)
         {
             mEquipAttribute1 = tran.GetComponent<UILabel>();
         }
         tran = transform.FindChild(s_strRes + "Attribute1/EquioBackground1");
         if (tran != null)
         {
             mEquipBackground1 = tran.gameObject;
         }
         tran = transform.FindChild(s_strRes + "Attribute1/EquipIcon1");
         if (tran != null)
         {
             mEquipIcon1 = tran.GetComponent<UISprite>();
         }

         tran = transform.FindChild(s_strRes + "Attribute2/EquipName2");
         if (tran != null)
         {
             mEquipName2 = tran.GetComponent<UILabel>();
         }
         tran = transform.FindChild(s_strRes + "Attribute2/EquipAttribute2");
         if (tran != null)
         {
             mEquipAttribute2 = tran.GetComponent<UILabel>();
         }
         tran = transform.FindChild(s_strRes + "Attribute2/EquioBackground2");
         if (tran != null)
         {
             mEquipBackground2 = tran.gameObject;
         }
         tran = transform.FindChild(s_strRes + "Attribute2/EquipIcon2");
         if (tran != null)
         {
             mEquipIcon2 = tran.GetComponent<UISprite>();
         }

         tran = transform.FindChild(s_strRes + "Anchor_TopLeft/GlamourText");
         if (tran != null)
         {
             mGlamourText = tran.GetComponent<UILabel>();
         }
         tran = transform.FindChild(s_strRes + "Anchor_BottomLeft/Button");
         if (tran != null)
         {
             mBtnAttribute = tran.gameObject;
           }
        tran = transform.FindChild(s_strRes + "Anchor_Left/Card1");
        if (tran != null)
        {
            mCard1 = tran.gameObject;
        }
        tran = transform.FindChild(s_strRes + "Anchor_Left/Card2");
        if (tran != null)
        {
            mCard2 = tran.gameObject;
        }
        tran = transform.FindChild(s_strRes + "Anchor_Left/Card3");
        if (tran != null)
        {
            mCard3 = tran.gameObject;
        }
        tran = transform.FindChild(s_strRes + "Anchor_Left/Card4");
        if (tran != null)
        {
            mCard4 = tran.gameObject;
        }

        tran = transform.FindChild(s_strRes + "Anchor_Bottom/Panel_Scroll/MyGrid");
        if (tran != null)
        {
            m_uiGrid = tran.gameObject;
        }

        tran = transform.FindChild(s_strRes + "Anchor_BottomRight/ButtonUpgrade");
        if (tran != null)
        {
            mButtonUpgrade = tran.gameObject;
        }

        // If any listed widget is missing, setup stops here after logging, so no handlers are
        // registered and the character is not moved.
        if (m_ButtonReturn == null || m_BtnSuit0 == null || m_BtnSuit1 == null
                || m_BtnSuit0 == null || m_BtnSuit2 == null || m_BtnSuit3 == null || m_BtnSuit4 == null
                || mEquipName1 == null || mEquipAttribute1 == null || mEquipName2 == null || m_BtnSuit5 == null
                || LabelGold == null || LabelRMB == null || ScrollViewOutline == null || mEquipAttribute2 == null
                || null == m_ButtonPay
                || mGlamourText == null || mBtnAttribute == null || mEquipBackground1 == null || mEquipIcon1 == null
                || mEquipBackground2 == null || mEquipIcon2 == null
                 || mCard1 == null || mCard2 == null || mCard3 == null || mCard4 == null || null == m_uiGrid
                || mButtonUpgrade == null)
        {

            Debug.LogError("PackUIModel FindChild failed");
            return;
        }

        // All four cards start hidden; OnShowCardList activates only as many as there are cards.
        mCard1.SetActive(false);
        mCard4.SetActive(false);
        mCard3.SetActive(false);
        mCard2.SetActive(false);

        if (m_ButtonReturn)
        {
            UIEventListener.Get(m_ButtonReturn).onClick += OnButtonReturn;
        }

        UIEventListener.Get(m_ButtonPay).onClick += OnBtnPay;
        UIEventListener.Get(mBtnAttribute).onClick += OnBtnAttribute;
        UIEventListener.Get(mButtonUpgrade).onClick += OnButtonUpgrade;
        UIEventListener.Get(m_BtnShop).onClick += OnBtnShop;

        // NGUI calls these on both checking and unchecking; each handler returns early when its
        // toggle is off, so only the newly selected tab reloads.
        EventDelegate.Add(m_BtnSuit0.onChange, OnBtnSuit0Click);
        EventDelegate.Add(m_BtnSuit1.onChange, OnBtnSuit1Click);
        EventDelegate.Add(m_BtnSuit2.onChange, OnBtnSuit2Click);
        EventDelegate.Add(m_BtnSuit3.onChange, OnBtnSuit3Click);
        EventDelegate.Add(m_BtnSuit4.onChange, OnBtnSuit4Click);
        EventDelegate.Add(m_BtnSuit5.onChange, OnBtnSuit5Click);

        //show card
        if( mTmaster != null )
        {
            // Cards, currency labels and the rating text all come from the master's data at the
            // moment the screen opens.
            List<EquipMent> cardata = mTmaster.GetEquipCards();
            OnShowCardList(cardata);		//显示卡片

            uint nGold = mTmaster.GetMasterGold();
            uint nRmb = mTmaster.GetMasterRmb();

            if(null != LabelGold && null != LabelRMB)
            {
                LabelGold.text = nGold.ToString();
                LabelRMB.text = nRmb.ToString();
            }

            // The master's CharController is removed immediately and a MasterHallController added
            // in its place; OnDestroy removes the CharController again on the way out.
            CharController control = mTmaster.gameObject.GetComponent<CharController>();
            if( control != null )
            {
                DestroyImmediate(control);
            }

            mTmaster.gameObject.AddComponent<MasterHallController>();
            HallScene kHallScene = SceneManager.Instance().GetCurScene() as HallScene;
            if (kHallScene == null)
            {
                return;
            }

            // Places the master in the hall scene; if the current scene is not a HallScene, setup
            // returns before the rating text is filled in.
            kHallScene.SetMasterBorn2(mTmaster, (byte)0);

            int nCP = mTmaster.GetPlayerUserCP();
            string strGlamour = StringManager.Instance().Get(101);
            strGlamour = string.Format(strGlamour, nCP);
            mGlamourText.text = strGlamour;
        }
        else
        {
            Debug.LogError("master null");
        }
    }

    /// <summary>
    /// Restores the hall and task UI and the map, then destroys this object at once, which runs
    /// OnDestroy before ClearMemory is called.
    /// </summary>
    private void OnButtonReturn(GameObject go)
    {
        HallScene kHallScene = SceneManager.Instance().GetCurScene() as HallScene;
        if (kHallScene != null)
        {
            kHallScene.ShowHallUI(true);
            kHallScene.ShowTaskUI(true);
        }

        //主地图显示
        if(null != m_MapObject)
        {
            m_MapObject.SetActive(true);
        }

        DestroyImmediate(gameObject);

        //清内存
        Utility.ClearMemory();
    }


    /// <summary>
    /// Shows the waiting UI, then sends message 20189 with the account id on the "login" socket;
    /// nothing here hides the waiting UI again.
    /// </summary>
    private void OnBtnShop(GameObject obj)
    {
        SceneManager.Instance().ShowWaitingUI(true);

        SocketMessage.SendBegin("login", 20189u);
        SocketMessage.SendUint(mTmaster.GetAccountID());
        SocketMessage.SendEnd();
    }

    private void OnBtnPay(GameObject obj)
    {

        PayMgr.Instance().OpenPayUI();
    }


    /// <summary>
    /// Toggles the optional child named ShowTag; objects without that child are left unchanged.
    /// </summary>
    void SetShowTag(GameObject obj, bool bShow)
    {
        if (obj == null)
        {
            return;
        }

        if (obj.transform.FindChild("ShowTag"))
        {
            obj.transform.FindChild("ShowTag").gameObject.SetActive(bShow);
        }
    }

    /// <summary>
    /// Tops category: only the first panel has a slot type, with IT_MAX passed as the second type.
    /// </summary>
    private void OnBtnSuit0Click()
    {
        if (m_BtnSuit0.value == false) { return; }
        mEquipUpgradeType = ShowUpgradeType.SHOW_UPGRADE_0;
        Master kMaster = CharacterManager.Instance().GetMaster();
        if (kMaster != null)
        {
            List<EquipMent> equipmentlist = kMaster.GetEquipTOPS();
            // The slot types must be set before OnChangeShowItem, because that call fills the
            // attribute panels through ShowEquipAttribute.
            SetShowEquipUpAndDownEItemType(EItemType.IT_CLOTH, EItemType.IT_MAX);
            OnChangeShowItem(equipmentlist);
        }
    }

    private void OnBtnSuit1Click()
    {
        if (m_BtnSuit1.value == false) { return; }
        mEquipUpgradeType = ShowUpgradeType.SHOW_UPGRADE_1;
        Master kMaster = CharacterManager.Instance().GetMaster();
        if (kMaster != null)
        {
            List<EquipMent> equipmentlist = kMaster.GetEquipBOTTOMS();
            SetShowEquipUpAndDownEItemType(EItemType.IT_TROUSERS, EItemType.IT_MAX);
            OnChangeShowItem(equipmentlist);
        }
    }

    private void OnBtnSuit2Click()
    {
        if (m_BtnSuit2.value == false) { return; }
        mEquipUpgradeType = ShowUpgradeType.SHOW_UPGRADE_2;
        Master kMaster = CharacterManager.Instance().GetMaster();
        if (kMaster != null)
        {
            List<EquipMent> equipmentlist = kMaster.GetEquipHEADS();
            // Heads category uses both panels, hair in the first and face in the second.
            SetShowEquipUpAndDownEItemType(EItemType.IT_HAIR, EItemType.IT_FACE);
            OnChangeShowItem(equipmentlist);
        }
    }

    private void OnBtnSuit3Click()
    {
        if (m_BtnSuit3.value == false) { return; }
        mEquipUpgradeType = ShowUpgradeType.SHOW_UPGRADE_3;
        Master kMaster = CharacterManager.Instance().GetMaster();
        if (kMaster != null)
        {
            List<EquipMent> equipmentlist = kMaster.GetEquipBEDECKS();
            // Accessory category uses both panels, wing in the first and sprite in the second.
            SetShowEquipUpAndDownEItemType(EItemType.IT_WING, EItemType.IT_SPRITE);
            OnChangeShowItem(equipmentlist);
        }
    }

    private void OnBtnSuit4Click()
    {
        if (m_BtnSuit4.value == false) { return; }
        mEquipUpgradeType = ShowUpgradeType.SHOW_UPGRADE_4;
        Master kMaster = CharacterManager.Instance().GetMaster();
        if (kMaster != null)
        {
            List<EquipMent> equipmentlist = kMaster.GetEquipWEAPONS();
            SetShowEquipUpAndDownEItemType(EItemType.IT_WEAPON, EItemType.IT_MAX);
            OnChangeShowItem(equipmentlist);
        }
    }

    private void OnBtnSuit5Click()
    {
        if (m_BtnSuit5.value == false) { return; }
        mEquipUpgradeType = ShowUpgradeType.SHOW_UPGRADE_5;
        Master kMaster = CharacterManager.Instance().GetMaster();
        if (kMaster != null)
        {
            List<EquipMent> equipmentlist = kMaster.GetEquipWHOLEDRESS();
            SetShowEquipUpAndDownEItemType(EItemType.IT_WHOLEDRESS, EItemType.IT_MAX);
            OnChangeShowItem(equipmentlist);
        }
    }

    /// <summary>
    /// Checks the toggle for the requested category, which fires that toggle's handler; any value
    /// not listed falls back to the first tab.
    /// </summary>
    private void ShowEquipment(ShowUpgradeType showType)
    {
        switch (showType)
        {
            case ShowUpgradeType.SHOW_UPGRADE_0:
                m_BtnSuit0.value = true;
                break;
            case ShowUpgradeType.SHOW_UPGRADE_1:
                m_BtnSuit1.value = true;
                break;
            case ShowUpgradeType.SHOW_UPGRADE_2:
                m_BtnSuit2.value = true;
                break;
            case ShowUpgradeType.SHOW_UPGRADE_3:
                m_BtnSuit3.value = true;
                break;
            case ShowUpgradeType.SHOW_UPGRADE_4:
                m_BtnSuit4.value = true;
                break;
            case ShowUpgradeType.SHOW_UPGRADE_5:
                m_BtnSuit5.value = true;
                break;
            default:
                m_BtnSuit0.value = true;
                break;
        }
    }

    // 穿戴装备更新

    public void UpdateDress(uint nDreesID)
    {
        // Called after a dress change: shows the new item's attributes, flags it as in use in the
        // grid, clears the flag on other grid items of the same equip type, and refreshes the
        // rating text.
        EquipMent kEquip = CharacterManager.Instance().GetMaster().GetEquipMentDataByEquipID(nDreesID);           //得到此装备的数据
        if (kEquip != null)
        {
            ShowEquipAttribute(kEquip, true);
        }

        // The type is looked up from the id itself, so grid flags are updated even if the master
        // has no equipment data for this id.
        EItemType eType = ItemTemplateMgr.Instance().GetEquipTypeByOnlyID(nDreesID);//current equip type

        // Result: at most one grid entry per equip type is flagged as in use, and it is the entry
        // whose id matches.
        GameObject[] objs = GameObject.FindGameObjectsWithTag(s_strPackItemTag);
        for (int i = 0; i < objs.Length; i++)
        {
            PackItemClick kPackItemClick = objs[i].GetComponent<PackItemClick>();
            if (kPackItemClick != null)
            {
                if (kPackItemClick.GetOnlyID() == nDreesID)
                {
                    kPackItemClick.SetIsUsing(1);
                }
                else if (kPackItemClick.GetTypeEquip() == eType)
                {
                    kPackItemClick.SetIsUsing(0);
                }
            }
        }

        // The rating is read again because wearing an item can change it.
        int nCP = CharacterManager.Instance().GetMaster().GetPlayerUserCP();
        string strGlamour = StringManager.Instance().Get(101);
        strGlamour = string.Format(strGlamour, nCP);
        mGlamourText.text = strGlamour;
    }


    /// <summary>
    /// Called after an item is removed: clears its attribute panel and clears the in-use flag on
    /// every grid item of that type. Unknown ids return without touching the grid or the rating
    /// text.
    /// </summary>
    public void UpdateTakeoff(uint nDreesID)
    {
        EquipMent kEquip = CharacterManager.Instance().GetMaster().GetEquipMentDataByEquipID(nDreesID);           //得到此装备的数据

        if (kEquip == null)
        {
            return;
        }

        if (kEquip != null)
        {
            ShowEquipAttribute(kEquip, false);
        }

        GameObject[] objs = GameObject.FindGameObjectsWithTag(s_strPackItemTag);
        for (int i = 0; i < objs.Length; i++)
        {
            PackItemClick kPackItemClick = objs[i].GetComponent<PackItemClick>();
            if (kPackItemClick != null)
            {
                // The comparison uses the removed item's type, so every entry of that type is
                // cleared, not only the one removed.
                if(kPackItemClick.GetTypeEquip() == kEquip.GetTypeItem())
                kPackItemClick.SetIsUsing(0);
            }
        }

        //改变战斗力
        int nCP = CharacterManager.Instance().GetMaster().GetPlayerUserCP();
        string strGlamour = StringManager.Instance().Get(101);
        strGlamour = string.Format(strGlamour, nCP);
        mGlamourText.text = strGlamour;
    }

    /// <summary>
    /// Rebuilds the grid for one category: removes the old entries, splits the list into worn and
    /// owned items, sorts both newest first, fills the attribute panels from the worn items, then
    /// creates one entry per item with the worn ones first.
    /// </summary>
    void OnChangeShowItem( List<EquipMent> data)
    {
        UIGrid uigrid = m_uiGrid.GetComponent<UIGrid>();
        if (uigrid == null)
        {
            Debug.LogError(string.Format("m_uiGrid.GetComponent<UIGrid>() failed"));
            return;
        }

        // DestroyImmediate is used so the removed entries are gone before later tag lookups in
        // this frame; with a deferred Destroy, FindGameObjectsWithTag would still return them.
        GameObject[] objs = GameObject.FindGameObjectsWithTag(s_strPackItemTag);
        for (int i = 0; i < objs.Length; i++)
        {
            DestroyImmediate(objs[i]);
            uigrid.repositionNow = true;
        }

        //load new
        List<EquipMent> _Used = new List<EquipMent>();
        // Items whose in-use value is 1 count as worn; every other value goes to the owned list.
        List<EquipMent> _Have = new List<EquipMent>();
        for (int i = 0; i < data.Count; i++)
        {
            if (data[i].GetIsUsing() == 1)
            {
                _Used.Add(data[i]);
            }
            else
            {
                _Have.Add(data[i]);
            }
        }

        // Sorting first means the two panels show the two most recently bought worn items.
        SortEquipList(ref _Used);
        // With no worn item both panels are cleared; passing null is accepted because ShowUPEquip
        // and ShowDNEquip return before using the item when bShow is false.
        if (_Used.Count == 0)
        {
            ShowUPEquip(null, false);
            ShowDNEquip(null, false);
        }

        // With one worn item both panels are cleared first, so a panel left from the previous
        // category does not keep stale text, and then the matching one is filled.
        if (_Used.Count == 1)
        {
            ShowUPEquip(null, false);
            ShowDNEquip(null, false);
            ShowEquipAttribute(_Used[0], true);
        }

        // With two or more worn items only the first two are passed on, and each lands in
        // whichever panel matches its type.
        if (_Used.Count >= 2)
        {
            ShowEquipAttribute(_Used[0], true);
            ShowEquipAttribute(_Used[1], true);
        }

        // The owned items are appended to the worn list, so index order in the grid is worn items
        // then owned items, each newest first. For example, one worn item A and owned items B and
        // C give entries named 0, 1 and 2 for A, B and C.
        SortEquipList(ref _Have);
        for (int i = 0; i < _Have.Count; i++)
        {
            _Used.Add(_Have[i]);
        }

        for (int i = 0; i < _Used.Count; i++)
        {
            GameObject kItem = Utility.CreateGameObjectFromPrefab(s_strPackItemPreafab);
            if (null == kItem)
            {
                Debug.Log("PackModel Instantiate new GameObject failed");
            }
            else
            {
                // Entries are named by their index and parented to the grid with zeroed position
                // and unit scale; repositionNow lets the UIGrid lay them out.
                kItem.name = i.ToString();
                kItem.transform.parent = m_uiGrid.transform;
                kItem.transform.localPosition = new Vector3(0, 0, 0);
                kItem.transform.localScale = new Vector3(1, 1, 1);

                PackItemClick kPackItemClick = kItem.transform.GetComponent<PackItemClick>();
                if (kPackItemClick != null)
                {
                    kPackItemClick.SetItemData(_Used[i], _Used[i].GetOnlyID(), _Used[i].GetImageID(), _Used[i].GetTypeItem(), _Used[i].GetSex(), _Used[i].GetNeedLevel(), _Used[i].GetIsUsing());
                    uigrid.repositionNow = true;
                }
                else
                {
                    Debug.LogError("Item SetData failed");
                }
            }
        }

        // Scrolls the panel back to its start so the new list is shown from its first entry.
        chatdraggablePanel.ResetPosition();
    }


    /// <summary>
    /// Bubble sort by buy time, largest first. For buy times 5, 9, 7 the first pass swaps to 9, 5,
    /// 7 and then 9, 7, 5; the second pass makes no change. The strict comparison never swaps equal
    /// times, so ties keep their order.
    /// </summary>
    void SortEquipList(ref List<EquipMent> TList)
    {
        // Empty and single-element lists need no sorting.
        if (TList.Count < 2)
        {
            return;
        }

        for (int i = 1; i < TList.Count; i++)
        {
            for (int j = 0; j < (TList.Count - 1); j++)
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
    /// Opens the detail attribute screen on top of this one without closing it.
    /// </summary>
    private  void OnBtnAttribute(GameObject obj)
    {
        GameObject kDetailAttribute = Utility.CreateGameObjectFromPrefab("UI/Prefabs/DetailAttribute");
    }

    /// <summary>
    /// Opens the upgrade screen and closes this one, but only if the upgrade prefab was created;
    /// otherwise this screen stays open.
    /// </summary>
    private void OnButtonUpgrade(GameObject obj)
    {
        GameObject kAvatarUpgradeInstance = Utility.CreateGameObjectFromPrefab("UI/Prefabs/EquipUpgrade/AvatarUpgrade");
        if (kAvatarUpgradeInstance != null)
        {
            EquipmentUpgradeModel kEquipmentUpgradeModel = kAvatarUpgradeInstance.GetComponent<EquipmentUpgradeModel>();
            if (kEquipmentUpgradeModel != null)
            {
                // Passes the current category and the hidden map object so the upgrade screen can
                // come back to this view and restore the map.
                kEquipmentUpgradeModel.InitData(mEquipUpgradeType, OpenUpgradeUIBeforeUIType.OPEN_UPGRADE_BACK,m_MapObject);
            }

            // Destroy is deferred to the end of the frame, unlike the immediate destroy used by
            // the return button.
            Destroy(gameObject);

            Utility.ClearMemory();
        }
    }

    //show card
    private void OnShowCardList(List<EquipMent> cardlist)
    {
        // A null list leaves all cards hidden as set in UIIntialize.
        if (cardlist == null)
        {
            return;
        }

        // Cards fill slots 1 to 4 in list order; lists that are empty or have more than four
        // entries show no card.
        if (cardlist.Count == 1)
        {
            ShowCard(mCard1, cardlist[0], true);
        }

        if (cardlist.Count == 2)
        {
            ShowCard(mCard1, cardlist[0], true);
            ShowCard(mCard2, cardlist[1], true);
        }

        if (cardlist.Count == 3)
        {
            ShowCard(mCard1, cardlist[0], true);
            ShowCard(mCard2, cardlist[1], true);
            ShowCard(mCard3, cardlist[2], true);
        }

        if (cardlist.Count == 4)
        {
            ShowCard(mCard1, cardlist[0], true);
            ShowCard(mCard2, cardlist[1], true);
            ShowCard(mCard3, cardlist[2], true);
            ShowCard(mCard4, cardlist[3], true);
        }
    }

    /// <summary>
    /// Activates a card and starts a coroutine that fills its icon and text; the type of bonus and
    /// the choice between time and count come from the item's template and equipment data.
    /// </summary>
    private void ShowCard(GameObject objCard, EquipMent nEquip, bool bShow)
    {
        if (nEquip == null || objCard == null)
        {
            return;
        }

        // The card is activated before the template check, so a card whose template is missing
        // stays visible with its default content.
        objCard.SetActive(bShow);

        if (bShow == false) { return; }

        ItemTemplate iTmp = ItemTemplateMgr.Instance().GetItemData(nEquip.GetOnlyID());
        if (iTmp == null)
        {
            return;
        }

        // A positive gold bonus picks the gold-card icon; otherwise the experience-card icon is
        // used.
        int nGold = iTmp.GetAddGold();
        int nExperience = iTmp.GetAddExp();
        int nExp = nEquip.GetExpiryTime();
        int nCount = nEquip.GetLimitNumber();

        // For gold cards the time check and the count check are separate ifs, so a card with both
        // a non-negative expiry and a non-negative limit starts both coroutines on the same card.
        if (nGold > 0)
        {
            if (nExp >= 0)//time
            {
                StartCoroutine(DelayShowCard(objCard, true, false, nExp));
            }


            if (nCount >= 0)//count
            {
                StartCoroutine(DelayShowCard(objCard, true, true, nCount));
            }
        }
        else
        {
            // For other cards a negative expiry always leads to the count form, even if the count
            // is also negative.
            if (nExp >= 0)//time
            {
                StartCoroutine(DelayShowCard(objCard, false, false, nExp));
            }
            else//count
            {
                StartCoroutine(DelayShowCard(objCard, false, true, nCount));
            }
        }
    }

    /// <summary>
    /// Fills a card's icon and description. Count mode writes the text once and ends; time mode
    /// updates a countdown every second while the coroutine runs, which ends when this PackModel is
    /// destroyed or deactivated.
    /// </summary>
    IEnumerator DelayShowCard(GameObject objCard, bool bGold, bool bCount, int nTimeOrCount)
    {
        // Both children are required; if either one is missing the coroutine ends without changing
        // the card.
        var icon = (objCard.transform.FindChild("Sprite") != null) ? objCard.transform.FindChild("Sprite").GetComponent<UISprite>() : null;
        var desc = (objCard.transform.FindChild("Label") != null) ? objCard.transform.FindChild("Label").GetComponent<UILabel>() : null;

        if (icon == null || desc == null) { yield break; }

        if (bGold) { icon.spriteName = "BB-jinbika"; }
        else { icon.spriteName = "BB-jingyanka"; }

        string timeOrNumDesc = string.Empty;
        // Count mode formats the count into the template with one argument.
        if (bCount)
        {
            timeOrNumDesc = StringManager.Instance().Get(134);
            desc.text = string.Format(timeOrNumDesc, nTimeOrCount);
        }
        else
        {
            timeOrNumDesc = StringManager.Instance().Get(135);
            while (true)
            {
                string strDesc = string.Empty;
                // Remaining time is the expiry timestamp minus the current server time, in
                // seconds, computed as a long.
                long nTime = nTimeOrCount - TimeManager.Instance().GetServerTime();
                if (nTime > 0)
                {
                    // The seconds are split into days, hours, minutes and seconds; 90061 seconds
                    // gives 1, 1, 1, 1.
                    TimeSpan ts = TimeSpan.FromSeconds(nTime);
                    strDesc = string.Format(timeOrNumDesc, ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
                    // The template holds the two characters backslash and n as text, so they are
                    // replaced with a real line break before display.
                    strDesc = strDesc.Replace("\\n", "\n");
                }
                else
                {
                    // Once the time has run out, the countdown shows zeros and keeps refreshing
                    // each second.
                    strDesc = string.Format(timeOrNumDesc, 0, 0, 0, 0);
                    strDesc = strDesc.Replace("\\n", "\n");
                }

                desc.text = strDesc;
                yield return new WaitForSeconds(1);
            }
        }

    }

    /// <summary>
    /// Marks the grid entry with the given id by calling UpdateEquipmentIsDisable(0); entries with
    /// other ids are left as they are.
    /// </summary>
    public void UpdateEquipmentISDisable(uint nEquipmentID, int nTime, int nCount)
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag(s_strPackItemTag);
        for (int i = 0; i < objs.Length; i++)
        {
            PackItemClick kPackItemClick = objs[i].GetComponent<PackItemClick>();
            if (kPackItemClick != null)
            {
                if (kPackItemClick.GetOnlyID() == nEquipmentID)
                {
                    kPackItemClick.UpdateEquipmentIsDisable(0);
                }
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Registers this object for the dress, take-off and expiry-update protocols, but only when
        // the "login" socket exists and is connected; otherwise it just logs and no registration
        // happens.
        CommunicationMgr kComMgr = CommunicationMgr.Instance();
        SocketClient kClient = kComMgr.GetSocketClient("login");

        if (kClient != null && kClient.IsConnected())
        {
            kComMgr.RegisterMessageObject(PROTOCOL.SC_SWAP_DRESS, this);      //换装
            kComMgr.RegisterMessageObject(PROTOCOL.SC_TAKE_OFF, this);        //卸载
            kComMgr.RegisterMessageObject(PROTOCOL.SC_UPDATE_ITEM_EXPIRY, this);
        }
        else
        {
            Debug.Log("PackUIModel Hall no Socket connection!");
        }
    }

    /// <summary>
    /// Gives the character back to the hall scene and removes the camera and background created in
    /// SetMainUI. It runs on both exit paths, the immediate destroy from the return button and the
    /// deferred one from the upgrade button.
    /// </summary>
    void OnDestroy()
    {
        // The CharController is removed once more before CharacterBorn places the master back in
        // the hall scene.
        if (mTmaster != null)
        {
            CharController control = mTmaster.gameObject.GetComponent<CharController>();
            if (control != null)
            {
                DestroyImmediate(control);
            }

            if (mSceneMgr != null)
            {
                HallScene kHallScene = mSceneMgr.GetCurScene() as HallScene;
                if (kHallScene == null)
                {
                    return;
                }

                kHallScene.CharacterBorn(mTmaster, (byte)0);
            }
        }

        // The camera and background are destroyed only when both of them exist.
        if (null != m_objBackground && null != m_objMainCamera)
        {
            DestroyImmediate(m_objMainCamera);
            DestroyImmediate(m_objBackground);
        }

        Debug.Log(string.Format("-----1-----"));
    }
}
