/*
 * Holds friend search results as a list of UserInfoNode and hands them out in pages of eight,
 * starting at nOriIndex. AddInfosToList appends results, skips accounts already present and
 * numbers each new node with a running index. ClearListNode resets that index, the list and the
 * page start together. One instance is reached through Instance(), which creates it via
 * KernelManager.
 */
using UnityEngine; 
using System.Collections.Generic;
using System.Linq;

public class UserInfoNode
{
    public string sName;
    public byte byLevel;
    public byte bySex;
    public int nIndex;
    public bool bIsAdd;
    public uint nAccountID;
}

public class SearchFriendMgr : MonoBehaviour
{
    private static int s_Count = 0;
    public static byte s_nUserInfoNumberPerPackage = 8;   
    
    /// <summary>
    /// -1 means no page start is set, and GetUserInfoSubList then returns null.
    /// </summary>
    private int nOriIndex = -1;
    private static int s_index = 0;
    
    List<UserInfoNode> mUserInfoList;

    static SearchFriendMgr s_Instance = null;

    static public SearchFriendMgr Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = KernelManager.Instance().AddKernel<SearchFriendMgr>();
        }

        return s_Instance;
    }  

	void Awake()
	{	
		mUserInfoList = new List<UserInfoNode>();	
	}
	
	public void SetOriIndex(int index)
	{
		if (mUserInfoList == null)
			return;

		if (index >= mUserInfoList.Count)
		{
			Debug.LogError(string.Format("input index is outof list's length! index = {0} length = {1}", index, mUserInfoList.Count));
			return;
		}
		
		nOriIndex = index;
	}
	
	public int GetOriIndex()
	{
		return nOriIndex;
	}

	public int GetListLength()
	{
		if (mUserInfoList == null)
		{
			Debug.LogError("mUserInfoList is null!");
			return 0;
		}

		return mUserInfoList.Count();
	}

	public List<UserInfoNode> GetUserInfoList()
	{
		return mUserInfoList;
	}

    public List<UserInfoNode> GetUserInfoSubList()
    {
		if (nOriIndex == -1)
		{
			Debug.LogError("nOriIndex == -1");
			return null;
		}

		if (mUserInfoList == null)
		{
			Debug.LogError("mUserInfoList == null");
			return null;
		}
		
		if (mUserInfoList.Count == 0)
		{
			Debug.LogError("mUserInfoList.Count == 0");
			return null;
		}
		
		if (nOriIndex >= mUserInfoList.Count)
		{
			Debug.LogError("nOriIndex >= mUserInfoList.Count");
			return null;
		}
		
		List<UserInfoNode> list;
		
		// With 8 per page, 20 entries from index 16 give 16+8 >= 20, so the last 4 are returned;
		// 30 entries from index 8 give the 8 entries at indices 8 to 15.
		if (nOriIndex + s_nUserInfoNumberPerPackage >= mUserInfoList.Count)
		{
			list = mUserInfoList.GetRange(nOriIndex, mUserInfoList.Count - nOriIndex);
		}
		else
		{
			list = mUserInfoList.GetRange(nOriIndex, s_nUserInfoNumberPerPackage);
		}
		
		return list;
	}

	public bool isEndSubList()
	{
		// True when the current page reaches the end; with 12 entries and start 8, 16 >= 12, so
		// this is the last page.
		if (nOriIndex + s_nUserInfoNumberPerPackage >= mUserInfoList.Count)
		{
			return true;
		}

		return false;
	}

	public void AddInfosToList(List<UserInfoNode> list)
	{
		for(int i = 0; i < list.Count; ++i)
		{
            // An account already in the list is skipped, so the running index counts only new
            // entries; each entry that is kept is marked as not yet added.
            if (mUserInfoList.Exists(a => a.nAccountID == list[i].nAccountID))
				continue;

			list[i].nIndex = s_index;
			list[i].bIsAdd = false;

			mUserInfoList.Add(list[i]);
			++ s_index;
		}     
	}

    public void ClearListNode()
    {
		nOriIndex = -1;

		if (mUserInfoList != null)
			mUserInfoList.Clear();

		s_index = 0;
    }

    /// <summary>
    /// Appends the given number of entries with numbered names and level and sex set to 1, without
    /// setting nIndex or the account ID.
    /// </summary>
    public void AddNode(int number)
    {
		int i;
		UserInfoNode node;
		for(i = 0; i < number; i++)
		{
			s_Count++;
			node = new UserInfoNode();
			node.sName = "testNode" + s_Count;
			node.byLevel = 1;
			node.bySex = 1;
			mUserInfoList.Add(node);
		}
    }

	public UserInfoNode GetInfoNode(string name)
	{
		for (int i = 0; i < mUserInfoList.Count; ++i)
		{
			if (mUserInfoList[i].sName == name)
			{
				return mUserInfoList[i];
			}
		}

		return null;
	}
}
