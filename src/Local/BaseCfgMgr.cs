/*
 * Reads BaseConfig.xml on Awake into public connection and version fields, and exposes the
 * activation code switch through CanShowCode. It is a lazily created singleton component on the
 * KernelManager object.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;

public class BaseCfgMgr : MonoBehaviour
{
    static BaseCfgMgr s_Instance = null;

    public string mPlatfromId = string.Empty;     // 平台id
    public string mLSID = string.Empty;
    public string mGSID = string.Empty;
    public string mHttpIP = string.Empty;         // 账号服务器
    public string mHttpPort = string.Empty;
    public string mSocketServerIP = string.Empty; // 游戏服务器
    public int mSocketServerPort = 0;
    public string mVersion = string.Empty;        // 版本号
    bool m_bShowCode = false;                     // 是否显示激活码

    public static BaseCfgMgr Instance()
    {
        if (s_Instance == null)
            s_Instance = KernelManager.Instance().AddKernel<BaseCfgMgr>();
        return s_Instance;
    }

    void Awake()
    {
        string strTextAll = File.ReadAllText(Utility.GetFilePath("BaseConfig.xml"));

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(strTextAll);
        XmlNodeList nodel = xmlDoc.SelectSingleNode("RECORDS").ChildNodes;
        // Each record overwrites the fields, so with several records the last one wins. With none,
        // the fields keep their empty defaults and the port stays 0.
        foreach (XmlElement xl1 in nodel)
        {
            mPlatfromId = xl1.SelectSingleNode("cfg_PlatfromId").InnerText;
            mLSID = xl1.SelectSingleNode("cfg_LSID").InnerText;
            mGSID = xl1.SelectSingleNode("cfg_GSID").InnerText;
            mHttpIP = xl1.SelectSingleNode("cfg_HttpIP").InnerText;
            mHttpPort = xl1.SelectSingleNode("cfg_HttpPort").InnerText;
            mSocketServerIP = xl1.SelectSingleNode("cfg_SocketServerIP").InnerText;
            // A missing node or a non-numeric port throws, and the fields after it are not loaded.
            mSocketServerPort = Convert.ToInt32(xl1.SelectSingleNode("cfg_SocketServerPort").InnerText);
            mVersion = xl1.SelectSingleNode("cfg_Version").InnerText;
            // Only the value 1 turns the code display on; any other number turns it off.
            m_bShowCode = Convert.ToInt32(xl1.SelectSingleNode("cfg_ShowCode").InnerText) == 1;
        }
    }

    public bool CanShowCode()
    {
        return m_bShowCode;
    }
}
