// Replacement for iTween (outside plug-in), written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

// Each running tween is an iTween component on the object it animates; it removes itself when done.
[Plugin]
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInCubic,
        easeInOutQuad,
    }

    /// <summary>
    /// Only none exists here, and Launch reads no looptype, so every tween runs once; iTween also
    /// has loop and pingPong.
    /// </summary>
    public enum LoopType
    {
        none,
    }

    enum Kind
    {
        Move,
        Shake,
        Color,
        Fade,
    }

    static readonly List<iTween> s_Live = new List<iTween>();
    static GameObject s_FadeObject;
    internal static float cameraFadeAmount;

    Kind m_Kind;
    string m_TweenName;
    float m_Delay;
    float m_Time = 1f;
    float m_Speed;
    float m_Elapsed;
    bool m_Begun;
    bool m_Done;
    bool m_Local;
    string m_Ease = "easeoutexpo";
    Vector3[] m_Path;
    Vector3 m_Look;
    Transform m_LookTarget;
    bool m_HasLook;
    Vector3 m_ShakeAmount;
    Vector3 m_ShakeOffset;
    Color m_ColorTo;
    Color[] m_ColorFrom;
    Material[] m_Materials;
    float m_FadeFrom;
    float m_FadeTo;
    string m_OnComplete;
    GameObject m_OnCompleteTarget;
    object m_OnCompleteParams;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        // An unpaired last value is dropped here; iTween's Hash logs an error for an odd count and
        // returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    // Moves the object to "position" or along "path" (Vector3s or Transforms) in "time" seconds or at "speed".
    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null)
            return;
        foreach (iTween other in target.GetComponents<iTween>())
            if (other.m_Kind == Kind.Move)
                other.Stop();
        iTween it = Launch(target, Kind.Move, args);
        object path = args["path"];
        if (path is Vector3[])
            it.m_Path = (Vector3[])((Vector3[])path).Clone();
        else if (path is Transform[])
        {
            Transform[] nodes = (Transform[])path;
            it.m_Path = new Vector3[nodes.Length];
            for (int i = 0; i < nodes.Length; i++)
                it.m_Path[i] = it.m_Local ? nodes[i].localPosition : nodes[i].position;
        }
        else if (args["position"] is Vector3)
            it.m_Path = new[] { (Vector3)args["position"] };
        else if (args["position"] is Transform)
            it.m_Path = new[] { ((Transform)args["position"]).position };
        else
            it.m_Path = new Vector3[0];
        if (args["looktarget"] is Vector3)
        {
            it.m_Look = (Vector3)args["looktarget"];
            it.m_HasLook = true;
        }
        else if (args["looktarget"] is Transform)
        {
            it.m_LookTarget = (Transform)args["looktarget"];
            it.m_HasLook = true;
        }
    }

    // Shakes the object by up to "amount" (or "x"/"y"/"z"), less and less, for "time"; then it is back where it was.
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        if (target == null || args == null)
            return;
        iTween it = Launch(target, Kind.Shake, args);
        Vector3 amount = args["amount"] is Vector3 ? (Vector3)args["amount"] : Vector3.zero;
        it.m_ShakeAmount = new Vector3(Number(args, "x", amount.x), Number(args, "y", amount.y), Number(args, "z", amount.z));
    }

    // Fades the colour of the object's renderers (and their children's) to color in time seconds.
    public static void ColorTo(GameObject target, Color color, float time)
    {
        if (target == null)
            return;
        iTween it = Launch(target, Kind.Color, Hash("time", time));
        it.m_ColorTo = color;
    }

    public static void StopByName(string name)
    {
        foreach (iTween it in s_Live.ToArray())
            if (it != null && it.m_TweenName == name)
                it.Stop();
    }

    // An editor gizmo: nothing to draw here.
    public static void DrawPath(Transform[] path)
    {
    }

    public static Texture2D CameraTexture(Color color)
    {
        // The color is ignored and an empty texture comes back; iTween's version returns a 1×1
        // texture filled with that color.
        return new Texture2D();
    }

    // The full-screen fade object (one at a time).
    public static GameObject CameraFadeAdd(Texture2D texture)
    {
        // The texture is ignored: the fade here is only the number cameraFadeAmount, with no
        // full-screen overlay drawn as iTween draws one.
        if (s_FadeObject == null)
        {
            s_FadeObject = new GameObject("iTween Camera Fade");
            cameraFadeAmount = 0f;
        }
        return s_FadeObject;
    }

    // Fades the screen to "amount" over "time" (after "delay"), then sends "oncomplete".
    public static void CameraFadeTo(Hashtable args)
    {
        if (args == null)
            return;
        iTween it = Launch(CameraFadeAdd(null), Kind.Fade, args);
        it.m_FadeTo = Number(args, "amount", 0f);
    }

    /// <summary>
    /// Only the keys read here and by the callers count; iTween keys such as onstart, onupdate,
    /// orienttopath and ignoretimescale are ignored in this stub.
    /// </summary>
    static iTween Launch(GameObject target, Kind kind, Hashtable args)
    {
        iTween it = target.AddComponent<iTween>();
        it.m_Kind = kind;
        it.m_TweenName = args["name"] as string;
        it.m_Time = Number(args, "time", 1f);
        it.m_Speed = Number(args, "speed", 0f);
        it.m_Delay = Number(args, "delay", 0f);
        it.m_Local = args["islocal"] is bool && (bool)args["islocal"];
        if (args["easetype"] != null)
            it.m_Ease = args["easetype"].ToString().ToLowerInvariant();
        it.m_OnComplete = args["oncomplete"] as string;
        it.m_OnCompleteTarget = args["oncompletetarget"] as GameObject;
        it.m_OnCompleteParams = args["oncompleteparams"];
        s_Live.Add(it);
        return it;
    }

    static float Number(Hashtable args, string key, float fallback)
    {
        object v = args[key];
        if (v == null)
            return fallback;
        try
        {
            return System.Convert.ToSingle(v, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return fallback;
        }
    }

    Vector3 Where
    {
        get { return m_Local ? transform.localPosition : transform.position; }
        set
        {
            if (m_Local)
                transform.localPosition = value;
            else
                transform.position = value;
        }
    }

    void Begin()
    {
        m_Begun = true;
        switch (m_Kind)
        {
            case Kind.Move:
                List<Vector3> points = new List<Vector3> { Where };
                foreach (Vector3 p in m_Path)
                    if ((p - points[points.Count - 1]).magnitude > 0f)
                        points.Add(p);
                m_Path = points.ToArray();
                if (m_Speed > 0f)
                    m_Time = PathLength() / m_Speed;
                break;
            case Kind.Color:
                List<Material> mats = new List<Material>();
                foreach (Renderer r in gameObject.GetComponentsInChildren<Renderer>())
                    if (r.material != null)
                        mats.Add(r.material);
                m_Materials = mats.ToArray();
                m_ColorFrom = new Color[m_Materials.Length];
                for (int i = 0; i < m_Materials.Length; i++)
                    m_ColorFrom[i] = m_Materials[i].color;
                break;
            case Kind.Fade:
                m_FadeFrom = cameraFadeAmount;
                break;
        }
    }

    void Update()
    {
        if (m_Done)
            return;
        if (m_Delay > 0f)
        {
            m_Delay -= Time.deltaTime;
            return;
        }
        if (!m_Begun)
            Begin();
        else
            m_Elapsed += Time.deltaTime;
        float t = m_Time > 0f ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f;
        Apply(t);
        if (t >= 1f)
            Finish();
    }

    void Apply(float t)
    {
        switch (m_Kind)
        {
            case Kind.Move:
                Where = PointAt(Ease(m_Ease, t));
                if (m_HasLook)
                {
                    Vector3 look = (m_LookTarget != null ? m_LookTarget.position : m_Look) - transform.position;
                    if (look.magnitude > 0.0001f)
                        transform.rotation = Quaternion.LookRotation(look, Vector3.up);
                }
                break;
            case Kind.Shake:
                Where = Where - m_ShakeOffset;
                m_ShakeOffset = Vector3.zero;
                if (t < 1f)
                {
                    float left = 1f - t;
                    m_ShakeOffset = new Vector3(UnityEngine.Random.Range(-m_ShakeAmount.x, m_ShakeAmount.x), UnityEngine.Random.Range(-m_ShakeAmount.y, m_ShakeAmount.y), UnityEngine.Random.Range(-m_ShakeAmount.z, m_ShakeAmount.z)) * left;
                    Where = Where + m_ShakeOffset;
                }
                break;
            case Kind.Color:
                float e = Ease(m_Ease, t);
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    Color a = m_ColorFrom[i];
                    m_Materials[i].color = new Color(Mathf.Lerp(a.r, m_ColorTo.r, e), Mathf.Lerp(a.g, m_ColorTo.g, e), Mathf.Lerp(a.b, m_ColorTo.b, e), Mathf.Lerp(a.a, m_ColorTo.a, e));
                }
                break;
            case Kind.Fade:
                cameraFadeAmount = Mathf.Lerp(m_FadeFrom, m_FadeTo, Ease(m_Ease, t));
                break;
        }
    }

    void Finish()
    {
        Stop();
        if (string.IsNullOrEmpty(m_OnComplete))
            return;
        GameObject target = m_OnCompleteTarget != null ? m_OnCompleteTarget : gameObject;
        if (target != null)
            target.SendMessage(m_OnComplete, m_OnCompleteParams, SendMessageOptions.DontRequireReceiver);
    }

    // Stops where it is (a shake takes its offset back) and removes the component.
    void Stop()
    {
        if (m_Done)
            return;
        m_Done = true;
        if (m_Kind == Kind.Shake && m_Begun)
        {
            Where = Where - m_ShakeOffset;
            m_ShakeOffset = Vector3.zero;
        }
        s_Live.Remove(this);
        Destroy(this);
    }

    void OnDestroy()
    {
        s_Live.Remove(this);
    }

    float PathLength()
    {
        float length = 0f;
        for (int i = 1; i < m_Path.Length; i++)
            length += (m_Path[i] - m_Path[i - 1]).magnitude;
        return length;
    }

    // The point at fraction f of the path's length (straight lines between its points).
    Vector3 PointAt(float f)
    {
        if (m_Path.Length == 1)
            return m_Path[0];
        // iTween by default follows a curve through a path's points; here each stretch between
        // them is a straight line, so the object passes the same points along a different route.
        float total = PathLength();
        if (total <= 0f)
            return m_Path[m_Path.Length - 1];
        float along = f * total;
        for (int i = 1; i < m_Path.Length; i++)
        {
            float seg = (m_Path[i] - m_Path[i - 1]).magnitude;
            if (along <= seg || i == m_Path.Length - 1)
                return Vector3.Lerp(m_Path[i - 1], m_Path[i], seg > 0f ? along / seg : 1f);
            along -= seg;
        }
        return m_Path[m_Path.Length - 1];
    }

    static float Ease(string ease, float t)
    {
        switch (ease)
        {
            case "linear":
                return t;
            case "easeinquad":
                return t * t;
            case "easeoutquad":
                return 1f - (1f - t) * (1f - t);
            case "easeinoutquad":
                return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case "easeincubic":
                return t * t * t;
            case "easeoutcubic":
                return 1f - (1f - t) * (1f - t) * (1f - t);
            case "easeinoutcubic":
                return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
            case "easeinsine":
                return 1f - (float)Math.Cos(t * Math.PI / 2);
            case "easeoutsine":
                return (float)Math.Sin(t * Math.PI / 2);
            case "easeinoutsine":
                return (1f - (float)Math.Cos(t * Math.PI)) / 2f;
            // Any other name, such as iTween's spring, bounce or elastic curves, falls back to
            // easeOutExpo here.
            default:
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
        }
    }
}
