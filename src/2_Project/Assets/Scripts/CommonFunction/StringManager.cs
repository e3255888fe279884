/*
 * Loads cfg_string.xml into an id-to-text map when the component wakes. Lookups go through a
 * lazily created singleton that lives on the KernelManager object.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

// 文字表管理: cfg_string.xml 的 ID -> 文字
public class StringManager : MonoBehaviour
{
    static StringManager s_Instance = null;

    private Dictionary<int, string> m_StringDic = new Dictionary<int, string>();

    public static StringManager Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = KernelManager.Instance().AddKernel<StringManager>();
        }
        return s_Instance;
    }

    void Awake()
    {
        LoadStringData();
    }

    // 读取文字表 (同步, 调用者创建后马上取文字)
    private void LoadStringData()
    {
        m_StringDic.Clear();

        string strTextAll = File.ReadAllText(Utility.GetFilePath("cfg_string.xml"));

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(strTextAll);
        XmlNodeList nodel = xmlDoc.SelectSingleNode("RECORDS").ChildNodes;
        foreach (XmlElement xl1 in nodel)
        {
            int nID = System.Convert.ToInt32(xl1.SelectSingleNode("ID").InnerText);
            // A later record with the same ID overwrites an earlier one. A non-numeric ID throws
            // during the load.
            m_StringDic[nID] = xl1.SelectSingleNode("Text").InnerText;
        }
    }

    public string Get(int id)
    {
        // An id that is not in the table throws KeyNotFoundException.
        return m_StringDic[id];
    }

    public string Get(ulong id)
    {
        // The cast is unchecked by default, so ids above int.MaxValue wrap instead of failing.
        return Get((int)id);
    }
}
