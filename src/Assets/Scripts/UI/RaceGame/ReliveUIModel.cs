/*
 * Looks up a message label and OK/No buttons under fixed child paths on Awake and forwards their
 * clicks to the OnOkPressed and OnNoPressed events; SetMessageBox changes the text. Pressing No
 * also destroys the dialog, while OK leaves closing to subscribers.
 */
using UnityEngine;

public class ReliveUIModel : MonoBehaviour
{
	private UILabel messageText;
    private UIButton m_Ok;
    private UIButton m_No;

    public delegate void ButtonEvent();

    public event ButtonEvent OnOkPressed;
    public event ButtonEvent OnNoPressed;

    void Awake()
    {
        GameObject messageObject = transform.FindChild("Camera/Anchor/Panel/Message1").gameObject;
        if (messageObject)
        {
            messageText = messageObject.GetComponent<UILabel>();
        }

        GameObject okObject = transform.FindChild("Camera/Anchor/Panel/okButton").gameObject;
        if(okObject)
        {
            m_Ok = okObject.GetComponent<UIButton>();
        }

		// If the label or OK button is missing, this returns before any click handlers are
		// attached, including the No button's.
		if (!(messageText && m_Ok))
		{
			Debug.LogError("MessageBoxUI Init error");
			return;
		}

        if (m_Ok != null)
        {
            UIEventListener.Get(m_Ok.gameObject).onClick += OnButtonOk;
        }

        // The No button is optional; its path is checked before use.
        if (transform.FindChild("Camera/Anchor/Panel/noButton") != null)
        {
            GameObject noObject = transform.FindChild("Camera/Anchor/Panel/noButton").gameObject;
            if (noObject)
            {
                m_No = noObject.GetComponent<UIButton>();
            }

            if (m_No != null)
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
	}

    private void OnButtonOk(GameObject obj)
    {
        if (OnOkPressed != null)
        {
            OnOkPressed();
        }

    }

    private void OnButtonNo(GameObject obj)
    {
        if (OnNoPressed != null)
        {
            OnNoPressed();
        }
        // Deactivated and destroyed only after subscribers have run, so they still see a live
        // object.
        gameObject.SetActive(false);
        Destroy(gameObject);
        
    }
}
