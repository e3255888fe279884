/*
 * Shows a message with an OK button and an optional No button; each raises its event and then
 * closes the box. Awake finds the widgets by path and wires the No button only if that child
 * exists, so a box without one is OK-only. SetMessageBox sets the text, and during the
 * 14_7_ConfirmMoney guide step it also shows the guide tip and hides No.
 */
using UnityEngine;

public class MessageBoxUI : MonoBehaviour
{
    public delegate void ButtonEvent();

    private UILabel messageText;
    public event ButtonEvent OnNoPressed;
    public event ButtonEvent OnOkPressed;
    private UIButton m_Ok;
    private UIButton m_No;

    private GameObject m_GuideTip;

    private void Awake()
    {
        var target = transform.FindChild("Camera/Anchor/Panel/Message1").gameObject;
        if (target)
        {
            messageText = target.GetComponent<UILabel>();
        }

        target = transform.FindChild("Camera/Anchor/Panel/okButton").gameObject;
        if (target)
        {
            m_Ok = target.GetComponent<UIButton>();
        }

        var tm = transform.FindChild("Camera/Anchor/Panel/okButton/GuideTip");
        if (tm != null)
        {
            m_GuideTip = tm.gameObject;
        }

        // If the message label or OK button is missing, Awake stops here before wiring any button.
        if (!messageText || !m_Ok)
        {
            Debug.LogError("MessageBoxUI Init error");
            return;
        }

        if (m_Ok)
        {
            UIEventListener.Get(m_Ok.gameObject).onClick += OnButtonOk;
        }
        if (transform.FindChild("Camera/Anchor/Panel/noButton") != null)
        {
            target = transform.FindChild("Camera/Anchor/Panel/noButton").gameObject;
            if (target)
            {
                m_No = target.GetComponent<UIButton>();
            }
            if (m_No)
            {
                UIEventListener.Get(m_No.gameObject).onClick += OnButtonNo;
            }
        }
    }

    public void SetMessageBox(string mes)
    {
        if (messageText)
        {
            messageText.text = mes;
        }
        if (GuideManager.Instance().m_CurrentStep == "14_7_ConfirmMoney" && m_GuideTip != null)
        {
            m_GuideTip.SetActive(true);
            if (m_No != null)
            {
                m_No.gameObject.SetActive(false);
            }
        }
    }

    private void OnButtonOk(GameObject obj)
    {
        if (OnOkPressed != null)
            OnOkPressed();
        // Handlers run first. Deactivating then hides the box at once, since Destroy only takes
        // effect at the end of the frame.
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    private void OnButtonNo(GameObject obj)
    {
        if (OnNoPressed != null)
            OnNoPressed();
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
