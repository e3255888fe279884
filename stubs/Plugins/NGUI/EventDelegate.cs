// Replacement for NGUI's EventDelegate (outside plug-in), written from the game's calls.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    internal readonly Callback callback;

    internal EventDelegate(Callback call)
    {
        callback = call;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null || callback == null)
            return null;
        foreach (EventDelegate existing in list)
            if (existing != null && existing.callback == callback)
                return existing;
        EventDelegate ed = new EventDelegate(callback);
        list.Add(ed);
        return ed;
    }

    // Runs every callback of the list (a copy, so callbacks may change the list).
    internal static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        foreach (EventDelegate ed in list.ToArray())
            if (ed != null && ed.callback != null)
                ed.callback();
    }
}
