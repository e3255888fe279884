/*
 * A confirmation popup for skill upgrades, rune upgrades and mystic stone purchases. A caller
 * instantiates it and calls one of OnInitSkillData, OnInitFuwenData, OnInitBuyGem2 or OnAddGem,
 * which records mType and fills mTip. Pressing OK routes by mType to a method that checks the
 * master's gold or RMB, then either sends a request on the "login" socket or opens a secondary
 * MessageBoxUI prompt. Awake caches localized format strings, so OnInitFuwenData must run after
 * Awake. The popup removes itself with SetActive(false) followed by Destroy.
 */
using UnityEngine;

public class SkillUIMessageBox : MonoBehaviour
{
    public GameObject mOK;
    public GameObject mNO;
    public UILabel mTip;
    /// <summary>
    /// Set by every init method and read by OnOkButton to choose the confirm action.
    /// </summary>
    private SkillMessageType mType;
    /// <summary>
    /// Quantity used only by the AddGem action; other init methods leave it untouched.
    /// </summary>
    private ushort mNum;

    private string format1, format2, format3, format4, format5,format6;

    /// <summary>
    /// The skill being upgraded, read by OkUpdate, so OnInitSkillData or OnInitFuwenData must run
    /// before OK is pressed on an update popup.
    /// </summary>
    private SkillConfig m_CurrentCfg;

    /// <summary>
    /// Prefab path for the secondary not-enough-currency prompts.
    /// </summary>
    private string s_strUIMessagePrefabs = "UI/Prefabs/MessageBoxUI2";

    void Awake()
    {
        UIEventListener.Get(mOK).onClick += OnOkButton;
        UIEventListener.Get(mNO).onClick += OnNoButton;
        format1 = StringManager.Instance().Get((int)LanguageId.SkillManagerFormat1);
        format2 = StringManager.Instance().Get((int)LanguageId.SkillManagerFormat2);
        format3 = StringManager.Instance().Get((int)LanguageId.SkillManagerFormat3);
        format4 = StringManager.Instance().Get((int)LanguageId.SkillManagerFormat4);
        format5 = StringManager.Instance().Get((int)LanguageId.SkillManagerFormat5);
        format6 = StringManager.Instance().Get((int)LanguageId.SkillManagerFormat6);
    }
    /// <summary>
    /// Update types close the box only on success or on the gold-shortfall path. AddGem always
    /// closes after its attempt, and any other type does nothing and leaves the box open.
    /// </summary>
    private void OnOkButton(GameObject obj)
    {
        switch (mType)
        {
            case SkillMessageType.UpdateTip:
            case SkillMessageType.UpdateFuwenTip:
                OkUpdate();
                break;
            case SkillMessageType.BuyGem2:
                OkBuyGem2();
                break;
            case SkillMessageType.AddGem:
                OkAddGem(mNum);
                CloseSkillUIMessageBox();
                break;
        }
    }
    private void OnNoButton(GameObject obj)
    {
        // Hidden first so it disappears at once, because Destroy takes effect later in the frame.
        gameObject.SetActive(false);
        Destroy(transform.gameObject);
    }
    public void OnAddGem(SkillMessageType type, ushort num)
    {
        mType = type;
        mNum = num;
        int cost = ItemTemplateMgr.Instance().cfg_MysticStoneMoney;
        // The first argument is the total price and the second the count: num 3 at cost 50 gives
        // 150.
        mTip.text = string.Format(StringManager.Instance().Get((int)LanguageId.SkillManagerAddGemUI), num * cost, num);
    }
    public void OnInitBuyGem2(SkillMessageType type)
    {
        mType = type;
        mTip.text = StringManager.Instance().Get((int)LanguageId.SkillManagerBuyGem2);
    }
    public void OnInitSkillData(SkillConfig config, SkillMessageType type)
    {
        mType = type;
        m_CurrentCfg = config;
        string tipformat = StringManager.Instance().Get((int)LanguageId.SkillManagerUpdateSkillTip1);
        // Upgrades with no RMB cost use a template with gold, name and target level; otherwise the
        // RMB cost is inserted after gold. The level shown is the next one, so a level-4 skill
        // reads 5.
        if (config.cfg_NeedRMB == 0)
        {
            tipformat = StringManager.Instance().Get((int)LanguageId.SkillManagerUpdateSkillTip1);
            mTip.text = string.Format(tipformat, config.cfg_NeedGold, config.cfg_Name, config.cfg_Level + 1);
        }
        else
        {
            tipformat = StringManager.Instance().Get((int)LanguageId.SkillManagerUpdateSkillTip2);
            mTip.text = string.Format(tipformat, config.cfg_NeedGold, config.cfg_NeedRMB, config.cfg_Name, config.cfg_Level + 1);
        }
    }
    public void OnInitFuwenData(SkillConfig config, SkillConfig configNext, SkillMessageType type)
    {
        mType = type;
        SetFuwenTip(config, configNext);
    }
    private void SetFuwenTip(SkillConfig config, SkillConfig configNext)
    {
        string value = string.Empty;
        string value2 = string.Empty;
        m_CurrentCfg = config;
        // Only the Lingdong type divides its value by 100, so 250 shows as 2.5. The other three
        // rune types show the raw value, and any other type leaves both strings empty.
        switch (config.cfg_Type)
        {
            case (byte)SkillType.SKILL_FUWEN_LINGDONG:
                value = string.Format(format1, config.cfg_Value / 100.0f);
                value2 = string.Format(format1, configNext.cfg_Value / 100.0f);
                break;
            case (byte)SkillType.SKILL_FUWEN_TANLAN:
                value = string.Format(format2, config.cfg_Value);
                value2 = string.Format(format2, configNext.cfg_Value);
                break;
            case (byte)SkillType.SKILL_FUWEN_ZHIZHE:
                value = string.Format(format3, config.cfg_Value);
                value2 = string.Format(format3, configNext.cfg_Value);
                break;
            case (byte)SkillType.SKILL_FUWEN_JIAOHUA:
                value = string.Format(format4, config.cfg_Value);
                value2 = string.Format(format4, configNext.cfg_Value);
                break;
            default:
                break;
        }
        string tipformat = string.Empty;
        string rmbLabel = string.Empty;
        // Left empty when no RMB is needed, so that part drops out of the text.
        if (config.cfg_NeedRMB > 0)
        {
            rmbLabel = string.Format(format6, config.cfg_NeedRMB);
        }

        // format5 takes gold, the RMB label, the success percentage, the current value and the
        // next value, in that order.
        tipformat = string.Format(format5, config.cfg_NeedGold, rmbLabel, TransP(config.cfg_Probability), value, value2);
        // Turns literal backslash-n sequences from the localized text into real line breaks.
        mTip.text = tipformat.Replace("\\n", "\n");
    }
    /// <summary>
    /// Divides by 100 for display, so 5000 becomes 50, and 0 is shown as 100.
    /// </summary>
    private float TransP(int Probability)
    {
        if(Probability == 0)
        {
            return 100;
        }
        return Probability / 100.0f;
    }

    /// <summary>
    /// The payload is the account ID followed by the skill ID written as a 16-bit short; the cast
    /// keeps the bit pattern.
    /// </summary>
    private void CS_UPDATE_SKILL(uint accountId, ushort skillid)
    {
        SocketMessage.SendBegin("login", (ushort)PROTOCOL.CS_UPDATE_SKILL);
        SocketMessage.SendUint(accountId);
        SocketMessage.SendShort((short)skillid);
        SocketMessage.SendEnd();
    }

    public void OkUpdate()
    {
        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            Debug.LogError("master null");
            return;
        }

        uint MasterGold = master.GetMasterGold();
        uint MasterRMB = master.GetMasterRmb();
        uint accountId = master.GetAccountID();

        // Gold is checked before RMB. A gold shortfall opens the gold prompt and closes this box.
        // An RMB shortfall or an account ID of 0 opens the RMB prompt and keeps this box, so that
        // prompt's handlers can close it.
        if (MasterGold >= m_CurrentCfg.cfg_NeedGold)
        {
            if (MasterRMB >= m_CurrentCfg.cfg_NeedRMB && accountId > 0)
            {
                CS_UPDATE_SKILL(accountId, m_CurrentCfg.cfg_SkillID);
                CloseSkillUIMessageBox();

            }
            else
            {
                openRMBNotEnoughMessageBox();
            }
        }
        else
        {
            openGoldNotEnoughMessageBox();
            CloseSkillUIMessageBox();
        }
    }
    private void CloseSkillUIMessageBox()
    {
        gameObject.SetActive(false);
        Destroy(transform.gameObject);
    }
    private void openRMBNotEnoughMessageBox()
    {
        GameObject gameObject = Utility.CreateGameObjectFromPrefab(s_strUIMessagePrefabs);
        if (gameObject != null)
        {
            MessageBoxUI MessageBoxScript = gameObject.GetComponent<MessageBoxUI>();
            if (MessageBoxScript != null)
            {
                string strMessage = StringManager.Instance().Get((int)LanguageId.SkillManagerUIRMBNotEnough);
                MessageBoxScript.SetMessageBox(strMessage);
                // Both buttons of the RMB prompt close this popup, and OK also opens the payment
                // screen.
                MessageBoxScript.OnOkPressed += OnMessageOk;
                MessageBoxScript.OnNoPressed += OnMessageNo;
            }
        }
    }
    private void openGoldNotEnoughMessageBox()
    {
        GameObject instance = Utility.CreateGameObjectFromPrefab(s_strUIMessagePrefabs);
        if (instance != null)
        {
            GameObject gameObject = (GameObject)instance;
            MessageBoxUI MessageBoxScript = gameObject.GetComponent<MessageBoxUI>();
            if (MessageBoxScript != null)
            {
                string strMessage = StringManager.Instance().Get((int)LanguageId.SkillManagerUIGoldNotEnough);
                MessageBoxScript.SetMessageBox(strMessage);
                // Only OK is wired; it opens gold exchange and does not close this popup.
                MessageBoxScript.OnOkPressed += OnGoldNotEnoughMessageOk;
            }
        }
    }
    void OnMessageOk()
    {
        PayMgr.Instance().OpenPayUI();
        CloseSkillUIMessageBox();
    }
    void OnMessageNo()
    {
        CloseSkillUIMessageBox();
    }
    void OnGoldNotEnoughMessageOk()
    {
        PayMgr.Instance().OpenGoldExchangeUI();
    }

    private void OkBuyGem2()
    {
        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            Debug.LogError("master null");
            return;
        }

        uint MasterRMB = master.GetMasterRmb();
        uint accountId = master.GetAccountID();
        // Opening the second stone slot costs RMB only, compared against the configured price.
        if (MasterRMB >= ItemTemplateMgr.Instance().cfg_OpenMysticStone2)
        {
            CS_OPEN_MYSTICSTONE2(accountId);
            CloseSkillUIMessageBox();

        }
        else
        {
            openRMBNotEnoughMessageBox();
        }
    }
    private void OkAddGem(ushort num)
    {
        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            Debug.LogError("master null");
            return;
        }

        uint MasterGold = master.GetMasterGold();
        int cost = ItemTemplateMgr.Instance().cfg_MysticStoneMoney;

        uint accountId = master.GetAccountID();
        // The request is sent without closing here. OnOkButton closes the box afterward in both
        // branches, so a gold prompt outlives this popup.
        if (MasterGold >= num * cost)
        {

            CS_BUY_MYSTICSTONE(accountId, num);

        }
        else
        {
            openGoldNotEnoughMessageBox();
        }
    }
    /// <summary>
    /// The payload is the account ID and the quantity as a 16-bit short.
    /// </summary>
    private void CS_BUY_MYSTICSTONE(uint accountId, ushort num)
    {
        SocketMessage.SendBegin("login", (ushort)PROTOCOL.CS_BUY_MYSTICSTONE);
        SocketMessage.SendUint(accountId);
        SocketMessage.SendShort((short)num);
        SocketMessage.SendEnd();
    }
    /// <summary>
    /// Carries only the account ID, with no price or quantity.
    /// </summary>
    private void CS_OPEN_MYSTICSTONE2(uint accountId)
    {
        SocketMessage.SendBegin("login", (ushort)PROTOCOL.CS_OPEN_MYSTICSTONE2);
        SocketMessage.SendUint(accountId);
        SocketMessage.SendEnd();
    }

}
