/*
 * Drives the level gift dialog: it asks the server about a level gift, shows the gift's gold and
 * diamond amounts, and lets the player claim it once their level is high enough. Start registers
 * this object for SC_REQUEST_LV_GIFT on the login socket and sends the request. Init finds the
 * widgets, clears them and shows the waiting UI. Replies arrive through OnReciveLevelGift: the
 * first one only fills the labels, while later ones also play a 1.5-second animation showing the
 * previous amounts. Guide steps advance as the dialog is opened, claimed and closed.
 */
using System.Collections;
using MiniJSON;
using UnityEngine;

public class LeveLGiftUIScript : MonoBehaviour
{
    private UILabel m_money;
    private UILabel m_diamond;
    private UILabel m_info;
    private UIButton m_getBtnUI;
    private GameObject m_getBtn;
    private GameObject m_closeBtn;
    private GameObject m_animaterController;
    private UILabel m_moneyMove;
    private UILabel m_diamondMove;

    private GameObject m_GuideTip;
    private GameObject m_GuideTip2;

    /// <summary>
    /// True until the first reply has been handled; Init sets it and OnReciveLevelGift clears it.
    /// </summary>
    private bool m_isFristRecive;

    private void Start()
    {
        CommunicationMgr cmr = CommunicationMgr.Instance();
        SocketClient gameSocket = cmr.GetSocketClient("login");
        if (gameSocket != null && gameSocket.IsConnected())
        {
            // Registration happens only with a live login connection, yet the request below is
            // sent either way.
            cmr.RegisterMessageObject(PROTOCOL.SC_REQUEST_LV_GIFT, this);
        }
        else
        {
            Debug.Log("PackUIModel Hall no Socket connection!");
        }

        SocketMessage.SendBegin("login", 20201u);
        SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
        SocketMessage.SendEnd();
    }

    public void Init()
    {
        Transform trans = null;
        trans = transform.FindChild("Camera/Anchor/Panel/Button");
        if (trans != null)
        {
            m_closeBtn = trans.gameObject;
        }

        trans = transform.FindChild("Camera/Anchor/Panel/okButton");
        if (trans != null)
        {
            m_getBtn = trans.gameObject;
            m_getBtnUI = trans.gameObject.GetComponent<UIButton>();
        }

        trans = transform.FindChild("Camera/Anchor/Panel/Item1/NumText");
        if (trans != null)
        {
            m_money = trans.gameObject.GetComponent<UILabel>();
        }

        trans = transform.FindChild("Camera/Anchor/Panel/Item2/NumText");
        if (trans != null)
        {
            m_diamond = trans.gameObject.GetComponent<UILabel>();
        }

        trans = transform.FindChild("Camera/Anchor/Panel/Label");
        if (trans != null)
        {
            m_info = trans.gameObject.GetComponent<UILabel>();
        }

        trans = transform.FindChild("Camera/Anchor/Panel/Ani");
        if (trans != null)
        {
            m_animaterController = trans.gameObject;
        }

        trans = transform.FindChild("Camera/Anchor/Panel/Ani");
        if (trans != null)
        {
            m_animaterController = trans.gameObject;
        }

        trans = transform.FindChild("Camera/Anchor/Panel/Ani/NumTextGold");
        if (trans != null)
        {
            m_moneyMove = trans.gameObject.GetComponent<UILabel>();
        }

        trans = transform.FindChild("Camera/Anchor/Panel/Ani/NumTextDiamond");
        if (trans != null)
        {
            m_diamondMove = trans.gameObject.GetComponent<UILabel>();
        }
        trans = transform.FindChild("Camera/Anchor/Panel/Button/GuideTip");
        if (trans != null)
        {
            m_GuideTip = trans.gameObject;
        }
        trans = transform.FindChild("Camera/Anchor/Panel/okButton/GuideTip2");
        if (trans != null)
        {
            m_GuideTip2 = trans.gameObject;
        }

        if (m_closeBtn == null || m_getBtn == null || m_money == null ||
            m_diamond == null || m_info == null || m_getBtnUI == null ||
            m_animaterController == null || m_moneyMove == null || m_diamondMove == null ||
            m_GuideTip == null || m_GuideTip2 == null)
        {
            Debug.LogError("LeveLGiftUIScript null UI object");
            return;
        }

        UIEventListener.Get(m_closeBtn).onClick += OnClickClose;
        UIEventListener.Get(m_getBtn).onClick += OnClickGetGift;

        m_money.text = string.Empty;
        m_diamond.text = string.Empty;
        m_info.text = string.Empty;
        // The claim button stays disabled until a reply shows the player has reached the gift's
        // level.
        m_getBtnUI.isEnabled = false;
        m_isFristRecive = true;

        SceneManager.Instance().ShowWaitingUI(true);

        // Guide step strings are compared exactly: Init moves 18_1_GrowPrise to 18_3_GrowPriseGet,
        // OnClickGetGift moves that to 19_2_GrowPriseClose, and OnClickClose moves that to
        // 19_1_DailyGift.
        if (GuideManager.Instance().m_CurrentStep == "18_1_GrowPrise")
        {
            GuideManager.Instance().m_CurrentStep = "18_3_GrowPriseGet";
        }
    }

    public void OnReciveLevelGift(string jsonstr, byte level)
    {
        SceneManager.Instance().ShowWaitingUI(false);
        // A non-empty jsonstr is read as an object with integer "gold" and "rmb" fields, which
        // MiniJSON returns as long. An empty one shows "--" amounts and string 208, and leaves the
        // button disabled.
        if (jsonstr != string.Empty)
        {
            Debug.Log("jsonstr = " + jsonstr);
            var dict = Json.Deserialize(jsonstr) as IDictionary;
            var money = (long) dict["gold"];
            var diamond = (long) dict["rmb"];
            // Format string 207 receives level for both its first and second placeholders.
            var str = string.Format(StringManager.Instance().Get(207), level, level);

            SetMoneyDiamond(money.ToString(), diamond.ToString(), str);
            m_getBtnUI.isEnabled = false;
            m_getBtnUI.UpdateColor(false, true);
            // On the first reply the button is enabled at once if the player's level is at least
            // level, e.g. player level 10 against gift level 10. Later replies leave that check to
            // PlayAnimation.
            if (!m_isFristRecive)
            {
                StartCoroutine(PlayAnimation(level));
            }
            else
            {
                m_isFristRecive = false;
                var currLevel = CharacterManager.Instance().GetMaster().GetLevel();
                if (currLevel >= level)
                {
                    m_getBtnUI.isEnabled = true;
                }
            }
        }
        else
        {
            var str = string.Format(StringManager.Instance().Get(208));
            SetMoneyDiamond("--", "--", str);
            m_getBtnUI.isEnabled = false;
            m_getBtnUI.UpdateColor(false, true);
        }

        var currMaster = CharacterManager.Instance().GetMaster();
        if (currMaster != null)
        {
            if (jsonstr != string.Empty)
            {
                currMaster.getGiftNeedLevel = level;
            }
            else
            {
                // getGiftNeedLevel holds the gift's level, or -1 when the reply was empty.
                currMaster.getGiftNeedLevel = -1;
            }
        }
    }

    private void SetMoneyDiamond(string money, string diamond, string info)
    {
        // The current texts are copied to the animated labels first, so the animation shows the
        // old amounts while the static labels already show the new ones.
        m_moneyMove.text = m_money.text;
        m_diamondMove.text = m_diamond.text;

        m_money.text = money;
        m_diamond.text = diamond;
        m_info.text = info;
    }

    private void SendAddGiftToServer()
    {
        SocketMessage.SendBegin("login", 20203u);
        SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
        SocketMessage.SendEnd();
    }

    private void OnClickClose(GameObject obj)
    {
        Destroy(gameObject);
        // Destroy takes effect only at the end of the frame, so the lines below still run.
        Utility.ClearMemory();
        var curScene = SceneManager.Instance().GetCurScene() as HallScene;
        if (curScene != null)
        {
            curScene.OnSetLvGiftBtnAni();
        }

        if (GuideManager.Instance().m_CurrentStep == "19_2_GrowPriseClose")
        {
            GuideManager.Instance().m_CurrentStep = "19_1_DailyGift";
        }
    }

    private void OnClickGetGift(GameObject obj)
    {
        SceneManager.Instance().ShowWaitingUI(true);
        // Disabling the button at once keeps a second claim from being sent before a reply
        // arrives.
        m_getBtnUI.isEnabled = false;
        SendAddGiftToServer();

        if (GuideManager.Instance().m_CurrentStep == "18_3_GrowPriseGet")
        {
            GuideManager.Instance().m_CurrentStep = "19_2_GrowPriseClose";
        }
    }

    private IEnumerator PlayAnimation(byte level)
    {
        m_animaterController.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        m_animaterController.SetActive(false);
        var currLevel = CharacterManager.Instance().GetMaster().GetLevel();
        if (currLevel >= level)
        {
            m_getBtnUI.isEnabled = true;
        }
    }
}
