/*
 * Keeps one shared list of ActiveInfoNode records behind a lazily created singleton component;
 * callers replace the whole list with SetActiveInfo and read it back with GetActiveInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActiveInfoNode
{
	public uint nActiveType;
    public byte nActiveObjType;
	public uint beginTime;
	public uint endTime;
	public string name;
	public string description;
	public int nActiveValue;
}

public class ActiveMgr : MonoBehaviour {

	List<ActiveInfoNode> mActiveInfoList;

	static ActiveMgr s_Instance = null;
	public static ActiveMgr Instance()
	{
		// The first call creates the component through KernelManager and seeds an empty list, so
		// GetActiveInfo returns a non-null list until someone passes null to SetActiveInfo.
		if(s_Instance == null)
		{
			s_Instance = KernelManager.Instance().AddKernel<ActiveMgr>();
			s_Instance.SetActiveInfo(new List<ActiveInfoNode>());
		}
		return s_Instance;
	}

	public void SetActiveInfo(List<ActiveInfoNode> list)
	{
		// Stores the caller's list reference itself, so later changes the caller makes to that
		// list show through GetActiveInfo.
		mActiveInfoList = list;
	}

	public List<ActiveInfoNode> GetActiveInfo()
	{
		return mActiveInfoList;
	}
}
