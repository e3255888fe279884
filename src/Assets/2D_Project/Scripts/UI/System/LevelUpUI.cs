/*
 * Shows the level-up panel. A level with a matching child named SpecialLevel plus a number has
 * that child shown; any other level gets a generic number label instead. The panel depth is also
 * set from the level, the level-up sound is played, and the object destroys itself when OK is
 * pressed.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelUpUI : MonoBehaviour
{
    private readonly Dictionary<byte, GameObject> m_TipDic = new Dictionary<byte, GameObject>();
    private UIPanel m_Panel;
    private GameObject m_OK;
    private GameObject m_Level;
    private UILabel m_LevelText;
    private UILabel m_LableText;
    private readonly string strSpLv = "SpecialLevel";

    private void Awake()
    {
        var parentTm = transform.FindChild("AwardPanel");
        m_Panel = parentTm.GetComponent<UIPanel>();
        if (m_Panel == null)
        {
            Debug.LogError("AwardPanel null");
        }

        foreach (Transform child in parentTm)
        {
            if (child.name.Contains(strSpLv))
            {
                // "SpecialLevel" is 12 characters, so Substring(12) takes the number after it:
                // "SpecialLevel10" maps level 10 to that child.
                var num = (byte) System.Convert.ToInt32(child.name.Substring(12));
                m_TipDic[num] = child.gameObject;
            }
        }

        m_OK = transform.FindChild("AwardPanel/Bottom/Button_OK").gameObject;
        if (m_OK)
        {
            UIEventListener.Get(m_OK).onClick += OnButtonOk;
        }
        else
        {
            Debug.LogError("OnButtonOk error");
        }

        m_Level = transform.FindChild("AwardPanel/Level").gameObject;
        var go = transform.FindChild("AwardPanel/Level/LevelText").gameObject;
        if (go)
        {
            m_LevelText = go.GetComponent<UILabel>();
        }
        go = transform.FindChild("AwardPanel/Level/Label").gameObject;
        if (go)
        {
            m_LableText = go.GetComponent<UILabel>();
        }

        if (!m_Level || !m_LevelText || !m_LableText)
        {
            Debug.LogError("LevelUpUI null UI object");
            return;
        }
    }

    public void SetLevel(byte level)
    {
        if (m_TipDic.ContainsKey(level))
        {
            m_TipDic[level].SetActive(true);
        }
        else
        {
            SetNum(level);
        }
        if (m_Panel != null)
        {
            // Depth cycles through 1 to 8: level 10 gives 8 - 2 = 6, and level 8 gives 8.
            m_Panel.depth = 8 - level % 8;
        }

        AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_UPLEVEL);
    }

    private void SetNum(byte level)
    {
        if (!m_Level || !m_LevelText || !m_LableText)
        {
            Debug.LogError("LevelUpUI null UI object");
            return;
        }
        m_Level.SetActive(true);

        m_LevelText.text = level.ToString();
        // String 125 receives the level divided by five and rounded up: level 7 gives 2, level 10
        // gives 2 and level 11 gives 3.
        m_LableText.text = string.Format(StringManager.Instance().Get(125),
            Mathf.CeilToInt(level/5.0f));
    }

    private void OnButtonOk(GameObject obj)
    {
        Destroy(gameObject);
    }
}
