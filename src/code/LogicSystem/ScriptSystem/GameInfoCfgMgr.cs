/*
 * Holds speed and race tuning values in a component singleton, created on first access through
 * KernelManager. Start launches a coroutine that loads cfg_mutiSpeed.xml and walks the children of
 * its RECORDS root.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Xml;

public class GameInfoCfgMgr: MonoBehaviour
{
	private static GameInfoCfgMgr	s_Instance		= null;
    public uint m_crossAddSpeedOne;			//一次
    public uint m_crossAddSpeedMax;			//最大
    public uint m_crossAddSpeedTime;			//计算间隔
    public uint m_afterDistance;				//后方落后距离
    public uint m_beforeDistance;				//前方落后距离
    public uint m_eliminationtimeout;			//淘汰间隔
    public uint m_addSpeedAfterOneMap;		//之后减少
    public uint m_superSpeedID;
    public uint m_raceGameTime = 300;  //竞速模式持续时间

	public static GameInfoCfgMgr Instance()
	{
		if (s_Instance == null)
		{
			// Created on first call; later calls return the same component.
			s_Instance = KernelManager.Instance().AddKernel<GameInfoCfgMgr>();
		}
		return s_Instance;
	}

	public void InitServerData()
	{	
	}
	
	IEnumerator ReadConfig()
	{
		string filePath = Utility.GetFilePath("cfg_mutiSpeed.xml");
		
		string result = string.Empty;
		// Paths containing a scheme are fetched with WWW while the coroutine waits; plain paths
		// are read from disk synchronously.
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
		// A null resolver stops the parser from fetching external entities or DTDs.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(result);
		// The document root must be named RECORDS.
		XmlNodeList nodes = xmlDoc.SelectSingleNode("RECORDS").ChildNodes;
		if (nodes == null)
		{
			yield break;
		}
		
		foreach (XmlElement data in nodes)
		{
		}
	}

	void Start()
	{
		StartCoroutine(ReadConfig());
	}

	void Update()
	{
		
	}
}
