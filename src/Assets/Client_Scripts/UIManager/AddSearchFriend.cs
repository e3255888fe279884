/*
 * One entry in a friend search list. Start wires the click of the AddBtn child and picks up the
 * Name and SignText labels. A click raises onAddFriend with the shown name, and ShowAddText writes
 * a note into the sign label and shows it.
 */
using UnityEngine;

public class AddSearchFriend : MonoBehaviour
{
    private GameObject m_addBtn;
    private UILabel m_name;
    public UILabel m_signText;

    public delegate void OnAddFriend(string name);
    public event OnAddFriend onAddFriend;

    void Start()
    {
        Transform temp = transform.FindChild("AddBtn");
        if (temp != null)
        {
            m_addBtn = temp.gameObject;
            UIEventListener.Get(m_addBtn).onClick += OnClickAdd;
        }

        temp = transform.FindChild("Name");
        if (temp != null)
        {
            UILabel label = temp.GetComponent<UILabel>();
            if (label != null)
                m_name = label;
        }

        temp = transform.FindChild("SignText");
        if (temp != null)
        {
            UILabel signText = temp.GetComponent<UILabel>();
            if (signText != null)
            {
                m_signText = signText;
            }
        }
    }
    void OnClickAdd(GameObject obj)
    {
        // The button is hidden before the event fires, so each entry can request an add only once.
        m_addBtn.SetActive(false);
        if (onAddFriend != null)
            onAddFriend(m_name.text);
    }

    public void ShowAddText(string text)
    {
        m_signText.text = text;
        m_signText.transform.gameObject.SetActive(true);
    }
}
