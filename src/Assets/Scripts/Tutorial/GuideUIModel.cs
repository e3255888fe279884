/*
 * Shows the first tutorial steps and the closing gift panel. Awake indexes the step panels under
 * GuidePanel, caches the gift panel's labels, icons and button, and hooks OnGiftOk to the button.
 * OnEnable and OnDisable add and remove OnStepChange on the manager's step event. A step change
 * opens the gift panel for "9_1", toggles a step panel directly when the manager reports no step
 * time, or otherwise shows the panel for that many seconds through a coroutine. Confirming the
 * gift disables the button, notifies the manager, sends account messages and switches to the Hall
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuideUIModel : MonoBehaviour
{
	private GameObject m_TutorialGiftPanel;
	private GameObject m_GiftButton;

	private Dictionary<string, GameObject> m_Steps = new Dictionary<string, GameObject>();
    private bool m_allowTouch;

    private GuideManager m_GuideManager;
    private string m_step;

	private UISprite					m_GiftIcon1;
	private UISprite					m_GiftIcon2;
	private UISprite					m_GiftIcon3;

	private UILabel						m_GiftText1;
	private UILabel						m_GiftText2;
	private UILabel						m_GiftText3;

	private UIButton					m_BtnGift;

    void Awake()
    {
        Transform guidePanel = transform.FindChild("GuidePanel");
        if (!guidePanel)
        {
            Debug.LogError("GuidePanel null");
            return;
        }

        GameObject stepPanel;
        for (int i = 0; i < guidePanel.childCount; ++i)
        {
            stepPanel = guidePanel.GetChild(i).gameObject;
            if (stepPanel != null)
            {
                // Drops the first four characters of the child's name, so "Step3_2" is keyed
                // "3_2". A later child with the same key replaces the earlier one.
                string stepNum = stepPanel.name.Substring(4);
                m_Steps[stepNum] = stepPanel;
            }
            else
            {
                Debug.LogError("Step index " + i + " error");
            }
        }

		m_TutorialGiftPanel = transform.FindChild("TutorialGiftPanel").gameObject;
		m_GiftButton = transform.FindChild("TutorialGiftPanel/okButton").gameObject;
		if ( m_GiftButton != null )
			m_BtnGift = m_GiftButton.transform.GetComponent<UIButton>();
		stepPanel = transform.FindChild("TutorialGiftPanel/Item1/Name").gameObject;
		if (stepPanel != null)
			m_GiftText1 = stepPanel.GetComponent<UILabel>();
		stepPanel = transform.FindChild("TutorialGiftPanel/Item2/Name").gameObject;
		if (stepPanel != null)
			m_GiftText2 = stepPanel.GetComponent<UILabel>();
		stepPanel = transform.FindChild("TutorialGiftPanel/Item3/Name").gameObject;
		if (stepPanel != null)
			m_GiftText3 = stepPanel.GetComponent<UILabel>();
		stepPanel = transform.FindChild("TutorialGiftPanel/Item1/Icon").gameObject;
		if (stepPanel != null)
			m_GiftIcon1 = stepPanel.GetComponent<UISprite>();
		stepPanel = transform.FindChild("TutorialGiftPanel/Item2/Icon").gameObject;
		if (stepPanel != null)
			m_GiftIcon2 = stepPanel.GetComponent<UISprite>();
		stepPanel = transform.FindChild("TutorialGiftPanel/Item3/Icon").gameObject;
		if (stepPanel != null)
			m_GiftIcon3 = stepPanel.GetComponent<UISprite>();
		// Logs one combined error if any cached part is missing, and Awake carries on regardless.
		if (m_TutorialGiftPanel == null || m_GiftButton == null || m_BtnGift == null || m_GiftText1 == null 
		    || m_GiftText2 == null || m_GiftText3 == null || m_GiftIcon1 == null || m_GiftIcon2 == null || m_GiftIcon3 == null)
			Debug.LogError ("GuideUIModel null error");

		UIEventListener.Get(m_GiftButton).onClick += new UIEventListener.VoidDelegate(OnGiftOk);

        // Awake runs before OnEnable, so the manager is cached in time for the first subscription.
        m_GuideManager = GuideManager.Instance();
        m_step = m_GuideManager.m_CurrentStep;
    }

    void OnEnable()
    {
        // Skipped when Awake returned early for a missing GuidePanel, because the manager is then
        // never cached.
        if (m_GuideManager)
            m_GuideManager.OnStepChange += OnStepChange;
    }

    void OnDisable()
    {
        if (m_GuideManager)
            m_GuideManager.OnStepChange -= OnStepChange;
    }

    /// <summary>
    /// Hides every step panel, then shows the matching one only when show is true; an unknown step
    /// just hides them all.
    /// </summary>
    private void SetStepUI(string step, bool show)
    {
        foreach (string s in m_Steps.Keys)
        {
            m_Steps[s].SetActive(false);
            if (step == s)
            {                
                m_Steps[s].SetActive(show);
            }
        }
    }

	/// <summary>
	/// Shows a step for the time the manager gives, then hides it; a step with no panel ends at
	/// once.
	/// </summary>
	IEnumerator ShowStepUI(string step)
	{
		if (!m_Steps.ContainsKey (step)) {
			yield break;
		}
		m_Steps[step].SetActive(true);
		float time = GuideManager.Instance().GetStepTime(step);
		yield return new WaitForSeconds(time);
		m_Steps[step].SetActive(false);
	}

	private void SetGiftPanel()
	{
		Master master = CharacterManager.Instance ().GetMaster ();
		if (master == null || m_TutorialGiftPanel == null || m_GiftText1 == null || m_GiftText2 == null || m_GiftText3 == null 
		    || m_GiftIcon1 == null || m_GiftIcon2 == null || m_GiftIcon3 == null) {
			Debug.LogError("GuideManager master null");
			return;
		}
		// The master's sex selects the first gift's icon and name. Items two and three get only
		// their text, from GetGoldText and GetRMBText.
		byte sex = master.GetSex ();
		string path = "UI/Textures/Icon128/";
		string icon1Name = GuideManager.Instance().GetIconImageName(sex, 1);
		UIAtlas icon1Atlas = Utility.CreateUIAtlasFromTextures (path + icon1Name);
		// If no atlas is built, the icon keeps its previous sprite but the texts are still set.
		if (icon1Atlas != null) {
			m_GiftIcon1.atlas = icon1Atlas;
			m_GiftIcon1.spriteName = icon1Name;
		}
		m_GiftText1.text = GuideManager.Instance().GetGiftName (sex, 1);
		m_GiftText2.text = GuideManager.Instance().GetGoldText ();
		m_GiftText3.text = GuideManager.Instance().GetRMBText ();
		if (m_TutorialGiftPanel)
			m_TutorialGiftPanel.SetActive (true);
	}

    public void OnStepChange(string step, bool flag)
    {
        m_step = step;
		// Step "9_1" is handled by the gift panel alone and ignores flag.
		if (step == "9_1") {
			SetGiftPanel ();
		} else if (GuideManager.Instance().GetStepTime(step) == 0) {
            SetStepUI(step, flag);
		} else {
			StartCoroutine(ShowStepUI(step));
		}
    }

    void OnGiftOk(GameObject obj)
	{
		// Disabling first blocks further clicks while the messages go out.
		if (m_BtnGift)
			m_BtnGift.isEnabled = false;
		GuideManager.Instance ().OnGiftOk ();
		Master master = CharacterManager.Instance().GetMaster ();
		// Without a master nothing is sent and the panel stays open, though the manager has
		// already been told and the button stays disabled.
		if (master == null) {
			Debug.LogError("GuideUIModel master null");
			return;
		}
		uint accountId = master.GetAccountID ();
		// Two messages carrying the account ID go out before the scene switch and two after; the
		// last one also carries the platform ID from the base config.
		SocketMessage.SendBegin("login", 20114);
		SocketMessage.SendUint(accountId);
		SocketMessage.SendEnd();
		SocketMessage.SendBegin("login", 20109);
		SocketMessage.SendUint(accountId);
		SocketMessage.SendEnd();
		if (m_TutorialGiftPanel)
			m_TutorialGiftPanel.SetActive(false);

		SceneManager.Instance ().SwitchScene ("Hall");
		SocketMessage.SendBegin ("login", 20013);
		SocketMessage.SendUint (accountId);
		SocketMessage.SendEnd ();
		SocketMessage.SendBegin ("login", 20107);
		SocketMessage.SendUint (accountId);
		SocketMessage.SendString (BaseCfgMgr.Instance ().mPlatfromId);
		SocketMessage.SendEnd ();
	}
}
