// Replacement for NGUI's UIToggle (outside plug-in), written from the game's calls.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UIToggle : MonoBehaviour
{
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool m_Value;
    bool m_Started;

    public bool value
    {
        get { return m_Value; }
        set { Set(value); }
    }

    // A click turns the toggle over; a radio toggle that is on stays on.
    void OnClick()
    {
        if (!enabled)
            return;
        if (m_Value && GroupMates().Count > 0)
            return;
        Set(!m_Value);
    }

    // Before Start a value is only the starting state; Start applies it.
    void Set(bool state)
    {
        if (!m_Started)
        {
            m_Value = state;
            return;
        }
        if (m_Value == state)
            return;
        if (state)
            foreach (UIToggle mate in GroupMates())
                mate.Set(false);
        m_Value = state;
        Notify();
    }

    // NGUI applies a toggle's starting state at Start, which runs its onChange once.
    void Start()
    {
        m_Started = true;
        Notify();
    }

    void Notify()
    {
        UIToggle previous = current;
        current = this;
        try
        {
            EventDelegate.Execute(onChange);
        }
        finally
        {
            current = previous;
        }
    }

    // The prefabs' radio groups are not here, so a group is inferred from the callers: sibling toggles
    // that share a callback (the same method on the same object), or whose names are one stem with
    // different numbers (ToggleBtn0, ToggleBtn1, ...) and whose callbacks are on the same object.
    List<UIToggle> GroupMates()
    {
        List<UIToggle> mates = new List<UIToggle>();
        Transform parent = transform.parent;
        if (parent == null || !HasCallbacks(this))
            return mates;
        foreach (Transform sibling in parent)
        {
            if (sibling == transform)
                continue;
            foreach (UIToggle other in sibling.gameObject.GetComponents<UIToggle>())
                if (SharesCallback(this, other) || (NumberedAlike(name, other.name) && SharesTarget(this, other)))
                    mates.Add(other);
        }
        return mates;
    }

    static bool HasCallbacks(UIToggle t)
    {
        foreach (EventDelegate ed in t.onChange)
            if (ed != null && ed.callback != null)
                return true;
        return false;
    }

    static bool SharesCallback(UIToggle a, UIToggle b)
    {
        foreach (EventDelegate x in a.onChange)
            foreach (EventDelegate y in b.onChange)
                if (x != null && y != null && x.callback != null && x.callback == y.callback)
                    return true;
        return false;
    }

    static bool SharesTarget(UIToggle a, UIToggle b)
    {
        foreach (EventDelegate x in a.onChange)
            foreach (EventDelegate y in b.onChange)
                if (x != null && y != null && x.callback != null && y.callback != null && x.callback.Target != null && ReferenceEquals(x.callback.Target, y.callback.Target))
                    return true;
        return false;
    }

    static bool NumberedAlike(string a, string b)
    {
        string stemA = a.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
        string stemB = b.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
        return stemA.Length > 0 && stemA.Length < a.Length && stemB.Length < b.Length && stemA == stemB && a != b;
    }
}
