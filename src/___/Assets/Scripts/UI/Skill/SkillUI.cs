/*
 * Drives a screen with three tabbed panels for skills, marks and gems. Awake finds child objects
 * by fixed paths and wires the button clicks, and Start reads the player character, registers for
 * four server message types and builds the skill items, mark buttons and gem grids from
 * SkillManager and ItemTemplateMgr data. While enabled, it listens to skill change, skill equip
 * and guide step events and redraws the matching item in place. m_ItemDic and m_SeletedType link
 * these steps: they are filled when Start builds the skill items, and later updates look items up
 * there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class SkillUIModel : MonoBehaviour
{

    public GameObject SkillItemPrefab;
    public GameObject GemItemPrefab;
    public GameObject GemDescItemPrefab;

    private GameObject m_HallUI;
    /// <summary>
    /// Maps a skill's cfg_Type to its list item. Only types below 100 get an entry, added in
    /// CreateSkillItem. SetSkillItem and OnSkillEquip read it with the indexer, which requires the
    /// key to be present.
    /// </summary>
    private Dictionary<byte, SkillItem> m_ItemDic = new Dictionary<byte, SkillItem>();

    private GameObject SkillPanel;
    private GameObject GemPanel;
    private GameObject MarkPanel;
    private GameObject GemDescPanel;

    UIPanel SkillRollPanel;
    GameObject ButtonPay;
    GameObject ButtonReturn;
    UIToggle m_ChkSkill;
    UIToggle m_ChkMark;
    UIToggle m_ChkGem;

    UIGrid skillGrid;
    UIGrid gemGrid;
    UIGrid gemDescGrid;

    GemItem Gem1Item;
    GemItem Gem2Item;
    UIButton Gem2Lock;
    UIButton GemAdd;
    UILabel GemNumText;
    UIButton GemItemTips;
    UIButton GemDescClose;

    FuwenItem FuwenLindong;
    FuwenItem FuwenTanlan;
    FuwenItem FuwenZhizhe;
    FuwenItem FuwenJiaohua;

    Master master;
    uint nAccountID;
    /// <summary>
    /// cfg_Type of the skill currently shown as equipped. CreateSkillItem and OnSkillEquip set it,
    /// and it decides which item is drawn as selected.
    /// </summary>
    byte m_SeletedType;
    Dictionary<ushort, SkillConfig> m_SkillDic;
    Dictionary<byte, SkillConfig> m_CurrentSkillDic;

    /// <summary>
    /// Upper bound for the displayed gem count and for gem purchases. Loaded from ItemTemplateMgr
    /// in InitGem.
    /// </summary>
    ushort nUpGemLimit;
    /// <summary>
    /// Default quantity offered by the add-gem dialog. OnGemAdd lowers it near the limit.
    /// </summary>
    ushort nBuyGemCount;

    GemItem Gem1Script;
    GemItem Gem2Script;

    /// <summary>
    /// 1 means the low-gem prompt may open. Read from the PlayerPrefs key "GemNotify", and 1 when
    /// that key is unset.
    /// </summary>
    int mIsNotify;

	SkillManager m_SkillManager;
	GuideManager m_GuideManager;
    GameObject m_GuideTip;

    /// <summary>
    /// Resource paths passed to Utility.CreateGameObjectFromPrefab by the dialog openers at the end
    /// of the class.
    /// </summary>
    String s_strSkillUIMessagePrefabs = "UI/Prefabs/Skill/MessageBoxSkillUI";
    String s_strGemUIMessagePrefabs = "UI/Prefabs/Skill/MessageBoxGemUI";

    /// <summary>
    /// Every reference is resolved here by a path relative to this object, so renaming or moving a
    /// child in the prefab means changing the matching string.
    /// </summary>
    void Awake()
    {
        SkillPanel = transform.FindChild("SkillPanel").gameObject;
        GemPanel = transform.FindChild("GemPanel").gameObject;
        MarkPanel = transform.FindChild("MarkPanel").gameObject;
        GemDescPanel = transform.FindChild("GemDescPanel").gameObject;

        ButtonPay = transform.FindChild("TopPanel/TopAnchor/ButtonPay").gameObject;
		ButtonReturn = transform.FindChild("TopPanel/TopAnchor/ButtonReturn").gameObject;
        if (ButtonReturn != null)
        {
		m_GuideTip = ButtonReturn.transform.FindChild("GuideTip").gameObject;
        }
        GameObject skillRoll = transform.FindChild("SkillPanel/SkillRoll").gameObject;
        if (skillRoll)
        {
            SkillRollPanel = skillRoll.GetComponent<UIPanel>();
        }

        GameObject go = transform.FindChild("SkillPanel/SkillRoll/SkillGrid").gameObject;
        if (go)
        {
            skillGrid = go.GetComponent<UIGrid>();   
        }

        go = transform.FindChild("GemPanel/GemRoll/GemGrid").gameObject;
        if (go)
        {
            gemGrid = go.GetComponent<UIGrid>();
        }

        go = transform.FindChild("GemDescPanel/GemDescRoll/GemDescGrid").gameObject;
        if (go)
        {
            gemDescGrid = go.GetComponent<UIGrid>();
        }

        go = transform.FindChild("GemPanel/Gem1/Gem1Item").gameObject;
        if (go)
        {
            Gem1Item = go.GetComponent<GemItem>();
        }

        go = transform.FindChild("GemPanel/Gem2/Gem2Item").gameObject;
        if (go)
        {
            Gem2Item = go.GetComponent<GemItem>();
        }

        go = transform.FindChild("GemPanel/Gem2/Lock").gameObject;
        if (go)
        {
            Gem2Lock = go.GetComponent<UIButton>();
        }

        go = transform.FindChild("GemPanel/ButtonAddGem").gameObject;
        if (go)
        {
            GemAdd = go.GetComponent<UIButton>();
        }

        go = transform.FindChild("GemPanel/GemNumText").gameObject;
        if (go)
        {
            GemNumText = go.GetComponent<UILabel>();
        }

        go = transform.FindChild("GemPanel/ButtonItemTips").gameObject;
        if (go)
        {
            GemItemTips = go.GetComponent<UIButton>();
        }

        go = transform.FindChild("GemDescPanel/ButtonClose").gameObject;
        if (go)
        {
            GemDescClose = go.GetComponent<UIButton>();
        }

        go = transform.FindChild("MarkPanel/ButtonLingdong").gameObject;
        if (go)
        {
            FuwenLindong = go.GetComponent<FuwenItem>();
        }

        go = transform.FindChild("MarkPanel/ButtonTanlan").gameObject;
        if (go)
        {
            FuwenTanlan = go.GetComponent<FuwenItem>();
        }

        go = transform.FindChild("MarkPanel/ButtonZhizhe").gameObject;
        if (go)
        {
            FuwenZhizhe = go.GetComponent<FuwenItem>();
        }

        go = transform.FindChild("MarkPanel/ButtonJiaohua").gameObject;
        if (go)
        {
            FuwenJiaohua = go.GetComponent<FuwenItem>();
        }

        go = transform.FindChild("TopPanel/TopAnchor/CheckboxSkill").gameObject;
        if (go)
        {
            m_ChkSkill = go.GetComponent<UIToggle>();
        }

        go = transform.FindChild("TopPanel/TopAnchor/CheckboxMark").gameObject;
        if (go)
        {
            m_ChkMark = go.GetComponent<UIToggle>();
        }

        go = transform.FindChild("TopPanel/TopAnchor/CheckboxGem").gameObject;
        if (go)
        {
            m_ChkGem = go.GetComponent<UIToggle>();
        }

        // If any reference is missing, the method logs and returns before any click is wired and
        // before the managers are cached. The buttons then do nothing, and OnEnable skips all
        // subscriptions because m_SkillManager stays null.
        if (!SkillRollPanel
            || !SkillPanel
            || !GemPanel
            || !MarkPanel
            || !ButtonPay
            || !ButtonReturn
            || !skillGrid
            || !gemGrid
            || !gemDescGrid
            || !SkillItemPrefab
            || !GemItemPrefab
            || !Gem1Item
            || !Gem2Item
            || !Gem2Lock
            || !GemAdd
            || !GemNumText
            || !GemItemTips
            || !GemDescClose
            || !FuwenLindong
            || !FuwenTanlan
            || !FuwenZhizhe
            || !FuwenJiaohua
            || !m_ChkSkill
            || !m_ChkMark
            || !m_ChkGem
            || !m_GuideTip
            )
        {
            Debug.LogError("SkillUIModel Init error");
            return;
        }

        if(ButtonReturn)
        {
            UIEventListener.Get(ButtonReturn).onClick += OnButtonReturn;
        }

        if (ButtonPay)
        {
            UIEventListener.Get(ButtonPay).onClick += OnButtonPay;
        }

        if(Gem2Lock)
        {
            UIEventListener.Get(Gem2Lock.gameObject).onClick += OnLockGem2;
        }

        if(GemAdd)
        {
            UIEventListener.Get(GemAdd.gameObject).onClick += OnGemAdd;
        }

        if(GemItemTips)
        {
            UIEventListener.Get(GemItemTips.gameObject).onClick += OnGemItemTips;
        }

        if(GemDescClose)
        {
            UIEventListener.Get(GemDescClose.gameObject).onClick += OnGemDescClose;
        }

        // Cached so OnEnable and OnDisable add and remove handlers on the same instances.
        m_SkillManager = SkillManager.Instance();
        m_GuideManager = GuideManager.Instance();
    }

    /// <summary>
    /// Order matters. master must be set before InitFuwen and InitGem read its level, and
    /// m_SkillDic must be loaded before InitSkill, because CreateSkillItem looks up next-level
    /// configs in it.
    /// </summary>
    void Start()
    {
        master = CharacterManager.Instance().GetMaster();
        if(master)
        {
        	nAccountID = master.GetAccountID();    
        }

        // Registers this object as a receiver for the four mystic-stone protocols.
        CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_MYSTICSTONE1, this);
        CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_MYSTICSTONE2, this);
        CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_OPEN_MYSTICSTONE2, this);
        CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_MYSTICSTONE_NUM, this);

        // m_SkillDic holds every config keyed by skill ID and is used to find each skill's next
        // level. m_CurrentSkillDic holds the player's current configs keyed by type.
        m_SkillDic = SkillManager.Instance().Get();

        m_CurrentSkillDic = SkillManager.Instance().GetCurrentSkillDic();

        InitSkill(m_CurrentSkillDic);

        InitFuwen();

        InitGem();
    }

    /// <summary>
    /// Paired with OnDisable. Removing a delegate matches on target and method, so the new delegate
    /// instances created there still detach these handlers.
    /// </summary>
    void OnEnable()
    {
        if(m_SkillManager)
        {
            m_SkillManager.OnSkillChange += new SkillManager.SkillChangeEvent(OnSkillUpdate);
            m_SkillManager.OnSkillEquip += new SkillManager.SkillEquipEvent(OnSkillEquip);
        }
        if(m_GuideManager)
        {
            m_GuideManager.OnStepChange += new GuideManager.StepChangeEvent(OnStepChange);
        }
    }

    void OnDisable()
    {
        if(m_SkillManager)
        {
            m_SkillManager.OnSkillChange -= new SkillManager.SkillChangeEvent(OnSkillUpdate);
            m_SkillManager.OnSkillEquip -= new SkillManager.SkillEquipEvent(OnSkillEquip);
        }

        if (m_GuideManager)
        {
            m_GuideManager.OnStepChange -= new GuideManager.StepChangeEvent(OnStepChange);
        }
    }

    /// <summary>
    /// The flag argument is ignored. Only the guide step name decides whether the tip on the return
    /// button appears.
    /// </summary>
    void OnStepChange(string step, bool flag)
    {
        if (step == "17_1_GetSkillSelectPrise" && m_GuideTip!=null)
        {
            m_GuideTip.SetActive(true);
        }
    }

    /// <summary>
    /// The mark tab toggle is shown when at least one of the four marks is unlocked at the master's
    /// level.
    /// </summary>
    void InitFuwen()
    {
        bool lindong = IsSkillEnabled(SkillType.SKILL_FUWEN_LINGDONG);
        bool tanlan = IsSkillEnabled(SkillType.SKILL_FUWEN_TANLAN);
        bool zhizhe = IsSkillEnabled(SkillType.SKILL_FUWEN_ZHIZHE);
        bool jiaohua = IsSkillEnabled(SkillType.SKILL_FUWEN_JIAOHUA);

        m_ChkMark.gameObject.SetActive(lindong || tanlan || zhizhe || jiaohua);
    }

    /// <summary>
    /// The gem tab is shown only when the master's level reaches the unlock level of the gem
    /// system. With no master, the toggle keeps its prefab state.
    /// </summary>
    void InitGem()
    {
        //init gem switch button
        if (master)
        {
            byte level = master.GetLevel();
            byte gemLevel = SkillManager.Instance().GetEventLevel(EvenType.EVENT_OPEN_GEM_SYSTEMS);

            m_ChkGem.gameObject.SetActive(level >= gemLevel);
        }

        //init ui
        nUpGemLimit = (ushort)ItemTemplateMgr.Instance().cfg_MysticStoneUpLimit;
        nBuyGemCount = (ushort)ItemTemplateMgr.Instance().cfg_MysticStoneBuyCount;
        // Each ID becomes a GemItem in gemGrid. A second ID list becomes description rows in
        // gemDescGrid.
        uint[] dRJids = ItemTemplateMgr.Instance().GetDuoRenDaoJuItemIDs();
        for (int i = 0; i < dRJids.Length; ++i )
        {
            InitGemItem(dRJids[i], gemGrid.transform);
        }

        uint[] dJids = ItemTemplateMgr.Instance().GetDaoJuItemIDs();
        for (int i = 0; i < dJids.Length; ++i)
        {
            InitGemDescItem(dJids[i], gemDescGrid.transform);
        }

        if (PlayerPrefs.HasKey("GemNotify"))
        {
            mIsNotify = PlayerPrefs.GetInt("GemNotify");
        }
        else
        {
            mIsNotify = 1;
        }
        SetGem12();
    }

    /// <summary>
    /// Returns false when there is no master. Otherwise it compares the level with the skill's
    /// unlock level: at level 10 with unlock 12 it returns false, and at 12 with unlock 12 it
    /// returns true.
    /// </summary>
    bool IsSkillEnabled(SkillType type)
    {
        bool flag = false;
        if (master)
        {
            byte level = master.GetLevel();
            byte skillLevel = SkillManager.Instance().GetSkillEventLevel(type);

            flag = level >= skillLevel;
        }
        return flag;
    }

    public void SetHallUI(GameObject obj)
    {
        m_HallUI = obj;
    }

    /// <summary>
    /// Shows both gem slots and the use count from the master. It opens the low-gem prompt when the
    /// count is below 3 and notifications are on, for example a count of 2 with mIsNotify 1.
    /// </summary>
    void SetGem12()
    {
        if(master)
        {
            SetGem1(master.nMysticStone1);
            SetGem2(master.nMysticStone2);
            SetGemNum(master.nMysticStoneUseNum);

            if (master.nMysticStoneUseNum < 3 && mIsNotify == 1)
            {
                OpenGemLessMessageBox();
            }
        }
    }

    /// <summary>
    /// Keys below 100 are list skills and get new items, with the equipped one marked. Keys of 100
    /// and up go to the four mark buttons, so key 101, for example, fills FuwenTanlan if that mark
    /// is unlocked.
    /// </summary>
    void InitSkill(Dictionary<byte, SkillConfig> currentSkillDic)
    {
        byte equipSkill = SkillManager.Instance().EquipSkill;
        foreach (byte key in currentSkillDic.Keys)
        {
            SkillConfig value = currentSkillDic[key];
            if (key < 100)
            {
                CreateSkillItem(value, key == equipSkill);
            }
            else
            {
                SetFuwenItem(value);
            }
        }

        // Asks the UIGrid to lay out the newly added children.
        skillGrid.repositionNow = true;
    }

    /// <summary>
    /// Requires cfg_NextSkillID to exist in m_SkillDic. The new item is parented to skillGrid and
    /// registered in m_ItemDic. When it is the equipped skill, it also becomes m_SeletedType.
    /// </summary>
    void CreateSkillItem(SkillConfig cfg, bool isEquiped)
    {
        SkillConfig next = m_SkillDic[cfg.cfg_NextSkillID];

        GameObject obj = GameObject.Instantiate(SkillItemPrefab) as GameObject;
        obj.transform.parent = skillGrid.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        SkillItem script = obj.GetComponent<SkillItem>();
        if (script)
        {
            script.SetItem(cfg, next, isEquiped);

            m_ItemDic[cfg.cfg_Type] = script;
        }

        if (isEquiped)
        {
            m_SeletedType = cfg.cfg_Type;
        }
    }

    /// <summary>
    /// Does nothing when the config's next ID is absent from m_SkillDic. Otherwise it redraws the
    /// existing item and keeps its selected state from m_SeletedType.
    /// </summary>
    void SetSkillItem(SkillConfig cfg)
    {
        if (m_SkillDic.ContainsKey(cfg.cfg_NextSkillID))
        {
            SkillConfig next = m_SkillDic[cfg.cfg_NextSkillID];
            SkillItem script = m_ItemDic[cfg.cfg_Type];
            if (script)
            {
                script.SetItem(cfg, next, m_SeletedType == cfg.cfg_Type);
            }
        }
    }

    /// <summary>
    /// Types 100 to 103 map to the four mark buttons, and each is filled only if its mark is
    /// unlocked. Any other type is ignored. The next-level lookup runs before the switch, so it
    /// needs the next ID even for ignored types.
    /// </summary>
    void SetFuwenItem(SkillConfig cfg)
    {
        if (!FuwenLindong || !FuwenTanlan || !FuwenZhizhe || !FuwenJiaohua)
        {
            Debug.LogError("Init fuwen error");
            return;
        }

        SkillConfig next = m_SkillDic[cfg.cfg_NextSkillID];
        switch (cfg.cfg_Type)
        {
            case 100:
                bool lindong = IsSkillEnabled(SkillType.SKILL_FUWEN_LINGDONG);
                if (lindong)
                {
                    FuwenLindong.SetItem(cfg, next);
                }
                break;

            case 101:
                bool tanlan = IsSkillEnabled(SkillType.SKILL_FUWEN_TANLAN);
                if (tanlan)
                {
                    FuwenTanlan.SetItem(cfg, next);
                }
                break;

            case 102:
                bool zhizhe = IsSkillEnabled(SkillType.SKILL_FUWEN_ZHIZHE);
                if(zhizhe)
                {
                    FuwenZhizhe.SetItem(cfg, next);
                }
                break;

            case 103:
                bool jiaohua = IsSkillEnabled(SkillType.SKILL_FUWEN_JIAOHUA);
                if(jiaohua)
                {
                    FuwenJiaohua.SetItem(cfg, next);
                }
                break;
        }
    }

    /// <summary>
    /// Clears the old highlight first. It then redraws the skill that SkillManager reports as
    /// equipped, not one looked up by the type argument. Equipping type 2 during guide step
    /// "16_2_SkillSelect" advances the guide to the next step.
    /// </summary>
    void OnSkillEquip(byte type)
    {
        if (m_ItemDic.ContainsKey(m_SeletedType))
        {
            m_ItemDic[m_SeletedType].SetSelected(false);
        }

		if(type == 2 && GuideManager.Instance().m_CurrentStep == "16_2_SkillSelect")
		{
			GuideManager.Instance().m_CurrentStep = "17_2_GetSkillSelectPriseClose";
        }

        m_SeletedType = type;
        SkillConfig cfg = SkillManager.Instance().GetEquipSkill();
        SkillConfig next = m_SkillDic[cfg.cfg_NextSkillID];

        SkillItem script = m_ItemDic[cfg.cfg_Type];
        if (script)
        {
            script.SetItem(cfg, next, true);
        }
    }

    /// <summary>
    /// Uses the same split as InitSkill: below 100 updates a list item, and otherwise a mark
    /// button.
    /// </summary>
    void OnSkillUpdate(SkillConfig cfg)
    {
        if(cfg.cfg_Type < 100)
        {
            SetSkillItem(cfg);
        }
        else
        {
            SetFuwenItem(cfg);
        }
    }

    /// <summary>
    /// Caps the displayed count: with a limit of 10, an input of 12 shows "10".
    /// </summary>
    public void SetGemNum(ushort num)
    {
        if(num > nUpGemLimit)
        {
            num = nUpGemLimit;
        }
        GemNumText.text = num.ToString();
    }

    /// <summary>
    /// 0 hides the slot, and a positive ID shows and fills it. A negative value leaves it
    /// unchanged.
    /// </summary>
    public void SetGem1(int itemId)
    {
        if (itemId == 0)
        {
            Gem1Item.gameObject.SetActive(false);
        }

        if (itemId > 0)
        {
            Gem1Item.gameObject.SetActive(true);
            Gem1Item.SetItem((uint)itemId, GemItemType.Gem1);
        }
    }

    /// <summary>
    /// 0 hides both the slot and its lock button. A positive ID shows the item but leaves the lock
    /// button as it was.
    /// </summary>
    public void SetGem2(int itemId)
    {
        if (itemId == 0)
        {
            Gem2Item.gameObject.SetActive(false);
            Gem2Lock.gameObject.SetActive(false);
        }
        else if (itemId > 0)
        {
            Gem2Item.gameObject.SetActive(true);
            Gem2Item.SetItem((uint)itemId, GemItemType.Gem2);
        }
    }

    /// <summary>
    /// Instantiate appends the 7-character "(Clone)" to the name. This strips it and appends the
    /// item ID, so a prefab named "GemItem" with ID 5 yields "GemItem5".
    /// </summary>
    void InitGemItem(uint itemId, Transform parentTrans)
    {
        GameObject gemObj = GameObject.Instantiate(GemItemPrefab) as GameObject;
        gemObj.transform.parent = parentTrans;
        gemObj.transform.localPosition = new Vector3(0, 0, 0);
        gemObj.transform.localScale = new Vector3(1, 1, 1);
        string objName = gemObj.name;
        gemObj.name = objName.Substring(0, objName.Length - 7) + itemId;

        GemItem gemItem = gemObj.GetComponent<GemItem>();
        if (gemItem)
        {
            gemItem.SetItem(itemId, GemItemType.Normal);
        }
    }

    /// <summary>
    /// Same naming and placement as InitGemItem, using the description prefab and GemDescItem.
    /// </summary>
    void InitGemDescItem(uint itemId, Transform parentTrans)
    {
        GameObject gemObj = GameObject.Instantiate(GemDescItemPrefab) as GameObject;
        gemObj.transform.parent = parentTrans;
        gemObj.transform.localPosition = new Vector3(0, 0, 0);
        gemObj.transform.localScale = new Vector3(1, 1, 1);
        string objName = gemObj.name;
        gemObj.name = objName.Substring(0, objName.Length - 7) + itemId;

        GemDescItem gemItem = gemObj.GetComponent<GemDescItem>();
        if (gemItem)
        {
            gemItem.SetItem(itemId);
        }
    }

	/// <summary>
	/// Restores the hall UI and task UI, then destroys this screen. Destroy takes effect at the end
	/// of the frame, so the lines after it still run.
	/// </summary>
	void OnButtonReturn(GameObject obj)
	{
        if(m_HallUI != null)
        {
		    m_HallUI.SetActive(true);
        }
		gameObject.SetActive (false);

        HallScene scene = SceneManager.Instance().GetCurScene() as HallScene;
        if(scene != null)
        {
            scene.ShowTaskUI(true);
        }

		Destroy(gameObject);

		Utility.ClearMemory ();
	}

    void OnButtonPay(GameObject obj)
    {
        PayMgr.Instance().OpenPayUI();
    }

    void OnLockGem2(GameObject obj)
    {
        OpenGem2Box(SkillMessageType.BuyGem2);
    }

    /// <summary>
    /// Offers nBuyGemCount unless that would pass the limit. With limit 10, buy count 5 and 7 used,
    /// 7 &gt; 5, so 3 is offered. At or above the limit, no dialog opens.
    /// </summary>
    void OnGemAdd(GameObject obj)
    {
        ushort num = nBuyGemCount;
        if(master && master.nMysticStoneUseNum < nUpGemLimit)
        {
            if(master.nMysticStoneUseNum > (ushort)(nUpGemLimit - nBuyGemCount))
            {
                num = (ushort)(nUpGemLimit - master.nMysticStoneUseNum);
            }
            OpenAddGemBox(SkillMessageType.AddGem, num);
        }
    }

    void OnGemItemTips(GameObject obj)
    {
        GemDescPanel.SetActive(true);
    }

    void OnGemDescClose(GameObject obj)
    {
        GemDescPanel.SetActive(false);
    }

    /// <summary>
    /// Each opener below instantiates a dialog prefab and initialises its script. A missing prefab
    /// or component is skipped silently.
    /// </summary>
    void OpenGem2Box(SkillMessageType type)
    {
        GameObject obj = Utility.CreateGameObjectFromPrefab(s_strSkillUIMessagePrefabs);
        if(obj != null)
        {
            SkillUIMessageBox script = obj.GetComponent<SkillUIMessageBox>();
            if(script != null)
            {
                script.OnInitBuyGem2(type);
            }
        }
    }

    void OpenAddGemBox(SkillMessageType type, ushort num)
    {
        GameObject obj = Utility.CreateGameObjectFromPrefab(s_strSkillUIMessagePrefabs);
        if (obj != null)
        {
            SkillUIMessageBox script = obj.GetComponent<SkillUIMessageBox>();
            if (script != null)
            {
                script.OnAddGem(type, num);
            }
        }
    }

    void OpenGemLessMessageBox()
    {
        GameObject obj = Utility.CreateGameObjectFromPrefab(s_strGemUIMessagePrefabs);
        if (obj != null)
        {
            GemUIMessageBox script = obj.GetComponent<GemUIMessageBox>();
            if (script != null)
            {
                script.OnInit();
            }
        }
    }
}
