/*
 * Reads the hall tips config for a show duration, a hide duration and a list of tip strings, then
 * cycles a tip panel. A random tip scales in, stays for the show time and disappears, and after
 * the hide time another random tip appears. Update does nothing until ReadCfg has loaded
 * everything and picked a first tip.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class TipsLabelScript : MonoBehaviour
{
    private GameObject m_object;
    private UILabel m_label;
    private float   m_showTime;
    private float   m_showTimePassed;
    private float   m_hideTime;
    private float   m_hideTimePassed;
    
    /// <summary>
    /// Set only when the config has loaded with at least one tip, and until then Update stays idle.
    /// </summary>
    private bool m_isReadOver;
    private bool m_isShowTips;
    private List<string> m_tipList = new List<string>();

    void Start()
    {
        m_object = transform.FindChild("Tips").gameObject;
        if (m_object == null)
        {
            Debug.LogError("TipLabelScript 获取 Tips 对象失败");
            return;
        }

        m_label = m_object.transform.FindChild("Label").GetComponent<UILabel>();
        if (m_label == null)
        {
            Debug.LogError("TipLabelScript 获取 UILabel 组件对象失败");
            return;
        }

        StartCoroutine(ReadCfg());
    }
    IEnumerator ReadCfg()
    {
        string filePath = Utility.GetFilePath("cfg_hallTips.xml");
        string result = string.Empty;
        // URL-style paths are fetched through WWW, while plain file paths are read directly from
        // disk.
        if (filePath.Contains("://"))
        {
            WWW www = new WWW(filePath);
            yield return www; 
            result = www.text;
        }
        else
        {
            result = File.ReadAllText(filePath);
        }
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, the parser does not fetch external DTDs or entities that the file
        // references.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(result); 

        XmlNode nodeShow = xmlDoc.SelectSingleNode("RECORDS/Time/Show");
        if( nodeShow == null)
        {
            // Leaving early keeps m_isReadOver false, so no tip is ever shown.
            yield break;
        }
        // int.Parse throws on non-numeric text, and the value is compared in seconds against
        // summed Time.deltaTime.
        m_showTime = int.Parse( nodeShow.InnerText );

        XmlNode nodeHide = xmlDoc.SelectSingleNode("RECORDS/Time/Hide");
        if( nodeHide == null)
        {
            yield break;
        }
        m_hideTime = int.Parse( nodeHide.InnerText );

        XmlNodeList nodeList = xmlDoc.SelectSingleNode("RECORDS/RandomString").ChildNodes;
        if( nodeList == null)
        {
            yield break;
        }

        m_tipList.Clear();
        foreach( XmlElement data in nodeList)
        {    
            m_tipList.Add(data.InnerText);
        }

        // An empty tip list yields -1 here, so the cycle never starts.
        int index = RandomIndex(m_tipList.Count);
        if(index >= 0)
        {
            m_isReadOver = true;
            m_isShowTips = true;
            m_object.SetActive(true);
            TweenScale.Begin(m_object, 0.2f, new Vector3(1f,1f,1f));
            m_label.text = m_tipList[index];
        }
    }
    void Update()
    {
        if( m_isReadOver)
        {
            if(m_isShowTips)
            {
                m_showTimePassed += Time.deltaTime;
                if(m_showTimePassed >= m_showTime)
                {
                    m_isShowTips = false;
                    m_showTimePassed = 0;
                    // The zero-duration tween snaps the panel to a tenth of its size, so the next
                    // show scales up from there.
                    TweenScale.Begin(m_object, 0.0f, new Vector3(0.1f,0.1f,0.1f));
                    m_object.SetActive(false);
                }
            }
            else
            {
                m_hideTimePassed += Time.deltaTime;
                if(m_hideTimePassed >= m_hideTime)
                {
                    int index = RandomIndex(m_tipList.Count);
                    if(index >= 0)
                    {
                        m_isShowTips = true;
                        m_hideTimePassed = 0;
                        m_label.text = m_tipList[index];
                        m_object.SetActive(true);
                        TweenScale.Begin(m_object, 0.2f, new Vector3(1f,1f,1f));
                    }
                    else
                    {
                        Debug.LogError("get tips string for list is fail!");
                    }
                }
            }
        }
    }
    private int RandomIndex( int max)
    {
         if(max <= 0)
         {
             return -1;
         }
         // The integer overload excludes max, so a max of 4 gives an index from 0 to 3.
         return Random.Range(0, max);
    }
}
