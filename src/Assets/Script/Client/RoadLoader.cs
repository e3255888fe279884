/*
 * Builds road segments at run time from per-road XML layouts and a shared asset bundle, and also
 * drives the friend-room invitation list, the room camera and the room start countdown.
 * RoadLoaderManager loads the bundle once, then parses and caches each road's layout by ID. Each
 * RoadLoader waits on that parse, takes pooled instances from a static name-keyed cache or
 * instantiates prefabs from the bundle, parents them under its category nodes, and raises
 * RoadLoadCompletedEvent when done. Coins placed by any road are tracked in one static list.
 * InvitedMessage adds or refreshes one InvitedMessageItem row per account and room, and each row
 * runs its own ten-second timer that refuses the invite if nobody answers.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Put on a road segment whose children include Build, Enermy, Item, Block, Node, Trigger and
/// RandomObject nodes; placement starts from Start and runs across several frames as a coroutine.
/// </summary>
public class RoadLoader : MonoBehaviour
{
	public static bool IsShowItem = true;
	/// <summary>
	/// Key passed to RoadLoaderManager; it selects MapConfig/&lt;id&gt;.xml and the cached object
	/// list.
	/// </summary>
	public int m_RoadID;
	/// <summary>
	/// When non-zero, an extra item with this template ID is placed at the RandomObject node after
	/// the layout objects.
	/// </summary>
	public uint m_nRandomItemID;
	/// <summary>
	/// When true, PriseRoadTrigger objects are forced active even if the layout marks them
	/// inactive.
	/// </summary>
	public bool m_bIsBornRule;

	private Transform m_BuildTransform;
	private Transform m_EnermyTransform;
	private Transform m_ItemTransform;
	private Transform m_BlockTransform;
	private Transform m_RandomTransform;
	private Transform m_NodeTransform;
	private Transform m_TriggerTransform;
	
	/// <summary>
	/// Objects this road placed and still owns; moving monsters and traps are left out because they
	/// are detached from the road.
	/// </summary>
	private List<GameObject> m_ObjectCache = new List<GameObject>();
	/// <summary>
	/// Pool of parked instances shared by all roads, keyed by prefab name with any "(Clone)" suffix
	/// removed so it matches the layout's element names.
	/// </summary>
	public static Dictionary<string ,List<GameObject>> m_ObjectUnusedCache = 
			new Dictionary<string, List<GameObject>>();
	/// <summary>
	/// Parent for parked pool objects, found or created once and shared by all roads until Clear
	/// resets it.
	/// </summary>
	private static GameObject m_SceneIdleObj = null;
	/// <summary>
	/// Coins currently placed on any road; each RoadLoader adds its coins here and removes them in
	/// OnDestroy.
	/// </summary>
	private static List<GameObject> m_UsingCoinCache = new List<GameObject>();

	public event ObjectLoaded RoadLoadCompletedEvent;
	
	public static void ClearIdleObj()
	{
	}

	void Start()
	{
		// Only the first road to start resolves the idle parent; later roads reuse the static
		// reference.
		if(m_SceneIdleObj == null)
		{
			m_SceneIdleObj = GameObject.Find("SceneIdleObjects");
			if (m_SceneIdleObj == null)    
            {
                m_SceneIdleObj = new GameObject("SceneIdleObjects");
			}
		}
		
		// A missing node is only logged; records of that type are then skipped in LoadObject
		// because their parent comes out null.
		m_BuildTransform = Utility.FindChildFromRoot(gameObject.transform,"Build");
		if(m_BuildTransform == null)
		{
			Debug.LogError("Road " + m_RoadID + " haven't 'Build' node!");
		}

		m_EnermyTransform = Utility.FindChildFromRoot(gameObject.transform,"Enermy");
		if(m_EnermyTransform == null)
		{
			Debug.LogError("Road " + m_RoadID + " haven't 'Enermy' node!");
		}

		m_ItemTransform = Utility.FindChildFromRoot(gameObject.transform,"Item");
		if(m_ItemTransform == null)
		{
			Debug.LogError("Road " + m_RoadID + " haven't 'Item' node!");
		}

		m_BlockTransform = Utility.FindChildFromRoot(gameObject.transform,"Block");
		if(m_BlockTransform == null)
		{
			Debug.LogError("Road " + m_RoadID + " haven't 'Block' node!");
		}

		m_NodeTransform = Utility.FindChildFromRoot(gameObject.transform,"Node");
		if(m_NodeTransform == null)
		{
			Debug.LogError("Road " + m_RoadID + " haven't 'Node' node!");
		}

		m_TriggerTransform = Utility.FindChildFromRoot(gameObject.transform,"Trigger");
		if(m_TriggerTransform == null)
		{
			Debug.LogError("Road " + m_RoadID + " haven't 'Trigger' node!");
		}

		// The node lookups above must finish before this coroutine runs, since it reads these
		// transforms to parent each object.
		StartCoroutine(LoadObject());
	}

	void OnDestroy()
	{
		// Only coins need unregistering here because m_UsingCoinCache is static and would
		// otherwise keep references to this road's destroyed coins.
		for(int i = 0; i < m_ObjectCache.Count; i++)
		{
			if(m_ObjectCache[i] != null && (m_ObjectCache[i].name.Equals("coin") || m_ObjectCache[i].name.Equals("coin(Clone)")))
			{
				m_UsingCoinCache.Remove(m_ObjectCache[i]);
			}
		}
	}

	IEnumerator LoadObject()
	{
		// Waits for the layout to be read and cached; LoadRoad returns at once if this road ID was
		// parsed before.
		yield return StartCoroutine(RoadLoaderManager.Instance().LoadRoad(m_RoadID));
		List<RoadObjectInfo> objects = RoadLoaderManager.Instance().GetRoadObjects(m_RoadID);
		// Null means the XML was empty or had no RECORDS root, so nothing is placed and the
		// completion event is not raised.
		if(objects == null)
		{
			Debug.LogError("RoadLoader can't get objects in RoadLoadManager!");
			yield break;
		}

		Transform parentTrans = null;
		GameObject obj = null;
		// Each record yields either a bundle load or a one-frame wait, so a road with N records
		// takes at least N frames.
		for(int i = 0; i < objects.Count; ++i)
		{
			if(objects[i].strType.Equals("Build"))
			{
				parentTrans = m_BuildTransform;
			}
			else if(objects[i].strType.Equals("Enermy"))
			{
				parentTrans = m_EnermyTransform;
			}
			else if(objects[i].strType.Equals("Item"))
			{
				parentTrans = m_ItemTransform;
			}
			else if(objects[i].strType.Equals("Block"))
			{
				parentTrans = m_BlockTransform;
			}
			else if(objects[i].strType.Equals("Node"))
			{
				parentTrans = m_NodeTransform;
			}
			else if(objects[i].strType.Equals("Trigger"))
			{
				parentTrans = m_TriggerTransform;
			}
			if(parentTrans == null)
			{
				continue;
			}

			#region getIdleObject
			// Reuses a parked instance first; the bundle is only used when the pool for this name
			// is empty.
			obj = GetIdleObject(objects[i].strName);
			#endregion

			if(obj == null)
			{
				AssetBundleRequest abr = 
					RoadLoaderManager.Instance().RoadAssetBundle.LoadAsync(objects[i].strName,typeof(GameObject));
				// Yielding the request suspends until the asynchronous bundle load finishes.
				yield return abr;
				UnityEngine.Object newObj = abr.asset;
				if(newObj == null)
				{
					Debug.LogError(objects[i].strName + " is not exist in scene.unity3d!");
					// A missing prefab aborts the whole road, leaving later records unplaced and
					// the completion event unraised.
					yield break;
				}
				obj = GameObject.Instantiate(newObj) as GameObject;
			}
			else
			{
				// Keeps the pace of one record per frame when a pooled object is reused.
				yield return 0;
			}
			
			if(obj != null)
			{
				// Parent is set before the local transform values so they are read relative to the
				// category node.
				obj.transform.parent = parentTrans;
				obj.tag = objects[i].strTag;
				obj.layer = objects[i].iLayer;
				obj.isStatic = objects[i].bIsStatic;
				obj.isStatic = false;
				obj.transform.localPosition = objects[i].position;
				obj.transform.localRotation = objects[i].rotation;
				obj.transform.localScale = objects[i].scale;
				// bIsActive applies to pooled objects too, which were parked inactive.
				obj.SetActive(objects[i].bIsActive);

				// Moving monsters and traps are detached so they are not moved or destroyed with
				// the road, and they are not tracked in m_ObjectCache.
				if(obj.tag.Equals("RoadEnemyMoveMonster") || obj.tag.Equals("RoadMoveTrap"))
				{
					obj.transform.parent = null;
				}
				else
				{
					m_ObjectCache.Add(obj);

					// Matches the prefab name with or without the suffix that Instantiate adds.
					if(obj.name.Equals("coin") || obj.name.Equals("coin(Clone)"))
					{
						// While that skill flag is on, newly placed coins take the enlarged scale
						// instead of the layout scale.
						if(MasterGameController.s_bIsUsingSkillTanLanZhiXin)
						{
							obj.transform.localScale = MasterGameController.s_CoinBigScale;
						}
						m_UsingCoinCache.Add(obj);
					}
					else if(obj.name.Equals("PriseRoadTrigger") || obj.name.Equals("PriseRoadTrigger(Clone)"))
					{
						if(m_bIsBornRule)
						{
							obj.SetActive(true);
						}
					}
				}
			}
		}

		// Looked up only now, after the layout objects are placed.
		m_RandomTransform = Utility.FindChildFromRoot(gameObject.transform,"RandomObject");
		if(m_RandomTransform == null)
		{
			Debug.LogError("Road " + m_RoadID + " haven't 'RandomObject' node!");
		}
		// Zero means no random item for this road.
		if(m_nRandomItemID != 0 && m_RandomTransform != null)
		{
			parentTrans = m_ItemTransform;
			ItemTemplate item = ItemTemplateMgr.Instance().GetItemData(m_nRandomItemID);
			if(item == null)
			{
				Debug.LogError("Item[ID: " + m_nRandomItemID + "] is not exist!");
			}
			else
			{
				string strItemPrefab = item.GetItemModelName();
				// A model name of "0" is treated as missing and nothing is placed.
				if(strItemPrefab.Equals("0"))
				{
					Debug.LogError("Item[ID: " + m_nRandomItemID + "] don't have model name in database!");
				}
				else
				{
					//get idle object
					obj = GetIdleObject(strItemPrefab);
					if(obj == null)
					{
						AssetBundleRequest abr = 
							RoadLoaderManager.Instance().RoadAssetBundle.LoadAsync(strItemPrefab,typeof(GameObject));
						yield return abr;
						UnityEngine.Object newObj = abr.asset;
						if(newObj == null)
						{
							Debug.LogError(strItemPrefab + " is not exist in scene.unity3d!");
							yield break;
						}
						obj = GameObject.Instantiate(newObj) as GameObject;
					}
					//end

					if(obj != null)
					{
						ItemTrigger trigger = obj.GetComponent<ItemTrigger>();
						if(trigger != null)
						{
							// Tells the trigger which item it stands for; the template ID is
							// narrowed from uint to int.
							trigger.m_ItemID = (int)m_nRandomItemID;
						}
						obj.transform.parent = parentTrans;
						obj.isStatic = false;
						// Copies the marker's local position into the Item node's space, so the
						// item lines up with the marker when both nodes share a parent.
						obj.transform.localPosition = m_RandomTransform.localPosition;
						obj.SetActive(true);
					}
				}
			}
		}

		// Raised only when every step succeeded; the early yield break paths skip it.
		if(RoadLoadCompletedEvent != null)
		{
			RoadLoadCompletedEvent("RoadLoader",this);
		}
	}

	/// <summary>
	/// Takes the first parked instance for the name and removes it from the pool; returns null when
	/// the name has no entry or its list is empty.
	/// </summary>
	GameObject GetIdleObject(string name)
	{
		if(m_ObjectUnusedCache.ContainsKey(name) && m_ObjectUnusedCache[name].Count > 0)
		{
			GameObject objTemp = m_ObjectUnusedCache[name][0];
			m_ObjectUnusedCache[name].RemoveAt(0);
			return objTemp;
		}
		
		return null;
	}

	/// <summary>
	/// Parks an object for reuse: it is deactivated, moved under SceneIdleObjects and stored under
	/// its name without "(Clone)". Does nothing until a Start call has set up the idle parent.
	/// </summary>
	void BackIdleObject(GameObject obj)
	{
		if(obj == null ||m_SceneIdleObj == null)
		{
			return;
		}
		string strName = obj.name;
		if(strName.Contains("(Clone)"))
        {
            // LastIndexOf cuts at the final "(Clone)", so "coin(Clone)" is stored as "coin" and
            // "a(Clone)(Clone)" as "a(Clone)".
            int end = strName.LastIndexOf("(Clone)");
            strName = strName.Substring(0, end);
        }

		obj.SetActive(false);
		obj.transform.parent = m_SceneIdleObj.transform;

		if(!m_ObjectUnusedCache.ContainsKey(strName))
		{
			m_ObjectUnusedCache.Add(strName,new List<GameObject>());
		}
		m_ObjectUnusedCache[strName].Add(obj);
	}

	/// <summary>
	/// Returns the live shared list, so callers see coins added and removed later.
	/// </summary>
	public static List<GameObject> GetUsingCoins()
	{
		return m_UsingCoinCache;
	}

	/// <summary>
	/// Resets all static road state; parked objects are dropped from the pool but not destroyed
	/// here.
	/// </summary>
	public static void Clear()
	{
		m_SceneIdleObj = null;
		IsShowItem = true;

		m_ObjectUnusedCache.Clear();
		m_UsingCoinCache.Clear();
	}
}

/// <summary>
/// One placement record parsed from a road XML element; ParseRoadXml overwrites every default.
/// </summary>
public class RoadObjectInfo
{
    public int iLayer;

    public string strName = string.Empty;
    public string strType = string.Empty;
    public string strTag = "Untagged";

    public bool bIsStatic = true;
    public bool bIsActive = true;

    public Vector3 position = Vector3.zero;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 scale = Vector3.one;
}
/// <summary>
/// Singleton that loads the shared scene bundle and caches each road's parsed layout by road ID.
/// </summary>
public class RoadLoaderManager : MonoBehaviour
{
	static RoadLoaderManager s_Instance;
	bool m_bIsPrepared = false;
	public AssetBundle RoadAssetBundle = null;
	Dictionary<int, List<RoadObjectInfo>> m_RoadObjectCache = new Dictionary<int, List<RoadObjectInfo>>();
	
	public static RoadLoaderManager Instance()
	{
		if(s_Instance == null)
		{
			// Created on first use through KernelManager; its Start, which begins the bundle load,
			// runs after the component is added.
			s_Instance = KernelManager.Instance().AddKernel<RoadLoaderManager>();
		}
		return s_Instance;
	}
	
	/// <summary>
	/// True only after the bundle loaded without error.
	/// </summary>
	public bool GetIsInitialized()
	{
		return m_bIsPrepared;
	}
	
	public List<RoadObjectInfo> GetRoadObjects(int iRoadID)
	{
		if(m_RoadObjectCache.ContainsKey(iRoadID))
		{
			return m_RoadObjectCache[iRoadID];
		}

		return null;
	}
	
	void Start()
	{
		StartCoroutine(InitRoadData());
	}
	
	/// <summary>
	/// RoadAssetBundle stays null and m_bIsPrepared false if the download reports an error or
	/// yields no bundle.
	/// </summary>
	IEnumerator InitRoadData()
	{
		string filePath = Utility.GetFilePath("AssetBundles/scene.unity3d");
		WWW wwwBundle = new WWW(filePath);
		yield return wwwBundle;
		if(wwwBundle.error != null)
		{
			Debug.LogError(wwwBundle.error);
			yield break;
		}
		RoadAssetBundle = wwwBundle.assetBundle;
		if(RoadAssetBundle == null)
		{
			Debug.LogError("RoadAssetBundle is null!");
			yield break;
		}

		m_bIsPrepared = true;
	}
	
	public IEnumerator LoadRoad(int iRoadID)
	{
		// Parsed layouts stay cached for the life of the manager, so each road file is read at
		// most once after a successful parse.
		if(m_RoadObjectCache.ContainsKey(iRoadID))
		{
			yield break;
		}

		#region whether use the .txt file
		string strXml = "MapConfig/" + iRoadID + ".xml";
		string strFullPathName = Utility.GetFilePath(strXml);
		string strResult = string.Empty;
		// Paths with a scheme go through WWW; plain file paths are read synchronously.
		if(strFullPathName.Contains("://"))
		{
			WWW www = new WWW(strFullPathName);
			yield return www;
			strResult = www.text;
		}
		else
		{
			strResult = File.ReadAllText(strFullPathName);
		}
		// An empty result leaves no cache entry, so GetRoadObjects returns null and a later call
		// tries again.
		if(string.IsNullOrEmpty(strResult))
		{
			yield break;
		}
		#endregion

		// ParseRoadXml contains no yield return, so it runs to completion inside this call.
		yield return StartCoroutine(ParseRoadXml(iRoadID,strResult));
	}
	
	IEnumerator ParseRoadXml(int iRoadID,string strXmlResult)
	{
		XmlDocument xmlDoc = new XmlDocument();
		// Malformed XML throws here, ending the coroutine.
		xmlDoc.LoadXml(strXmlResult);
		XmlNode xmlRoot = xmlDoc.SelectSingleNode("RECORDS");
		if(xmlRoot == null)
		{
			Debug.LogError("Xml '" + iRoadID + ".xml' is error!");
			yield break;
		}
		
		List<RoadObjectInfo> objects = new List<RoadObjectInfo>();
		// The list is cached before the loop fills it.
		m_RoadObjectCache[iRoadID] = objects;
		foreach(XmlNode subNode in xmlRoot.ChildNodes)
		{
			RoadObjectInfo info = new RoadObjectInfo();
			// The element name is the prefab name loaded from the bundle and used as the pool key.
			info.strName = subNode.Name;
			// Every record needs all these child elements; a missing one makes SelectSingleNode
			// return null and the InnerText access throws.
			info.strType = subNode.SelectSingleNode("Type").InnerText;
			info.strTag = subNode.SelectSingleNode("Tag").InnerText;
			info.iLayer = Convert.ToInt32(subNode.SelectSingleNode("Layer").InnerText);
			info.bIsStatic = Convert.ToBoolean(subNode.SelectSingleNode("IsStatic").InnerText);
			info.bIsActive = Convert.ToBoolean(subNode.SelectSingleNode("IsActive").InnerText);
			
			info.position.x = Convert.ToSingle(subNode.SelectSingleNode("PositionX").InnerText);
			info.position.y = Convert.ToSingle(subNode.SelectSingleNode("PositionY").InnerText);
			info.position.z = Convert.ToSingle(subNode.SelectSingleNode("PositionZ").InnerText);
			// Components are copied as written, without normalisation.
			info.rotation.x = Convert.ToSingle(subNode.SelectSingleNode("RotationX").InnerText);
			info.rotation.y = Convert.ToSingle(subNode.SelectSingleNode("RotationY").InnerText);
			info.rotation.z = Convert.ToSingle(subNode.SelectSingleNode("RotationZ").InnerText);
			info.rotation.w = Convert.ToSingle(subNode.SelectSingleNode("RotationW").InnerText);
			
			info.scale.x = Convert.ToSingle(subNode.SelectSingleNode("ScaleX").InnerText);
			info.scale.y = Convert.ToSingle(subNode.SelectSingleNode("ScaleY").InnerText);
			info.scale.z = Convert.ToSingle(subNode.SelectSingleNode("ScaleZ").InnerText);
			
			objects.Add(info);
		}
	}
}

#region messageShow
//c the invite various message such as the beinvited data, the item and the message refresh
public class InvitedMessage : MonoBehaviour
{
	public GameObject mBtnClose;
	public Transform mGridTF;
	public UIGrid mGrid;
	
	/// <summary>
	/// Name for the next row; rows are named "0", "1", "2" in creation order.
	/// </summary>
	private int nObjIndex = 0;
	/// <summary>
	/// Set by the close button so OnDestroy does not clear invites a second time.
	/// </summary>
	private bool bAllDispose = false;

	public void InitData(BeInvitedData data)
	{
		// If any reference is missing, the panel destroys itself at once instead of showing.
		if(data == null || mBtnClose == null || mGridTF == null || mGrid == null)
		{
			Debug.LogError(string.Format("InvitedMessage InitData fail,obj is null"));
			GameObject.DestroyImmediate(gameObject,true);
			Utility.ClearMemory();
			return;
		}

		UIEventListener.Get(mBtnClose).onClick += OnBtnCloseClick;
		AddOneMessage(data.nAccount,data.strName,data.nRoomID,data.fCDTime);
	}

	/// <summary>
	/// Keeps one row per account and room pair; a repeat invite refreshes that row and restarts its
	/// timer instead of adding another.
	/// </summary>
	public void UpdateData(BeInvitedData data)
	{
		bool isFind = false;
			for(int nIndex = 0;nIndex < mGridTF.childCount;nIndex++)
			{
				Transform child = mGridTF.GetChild(nIndex);
				if(child != null)
				{
					InvitedMessageItem item = child.GetComponent<InvitedMessageItem>();
					if(item != null && item.nAccount == data.nAccount && item.nRoomID == data.nRoomID)
					{
						item.UpdateMessage(data.nAccount,data.strName,data.nRoomID,data.fCDTime);
						isFind = true;
						break;
					}
				}
			}
		
		if(!isFind)
		{
			AddOneMessage(data.nAccount,data.strName,data.nRoomID,data.fCDTime);
		}
	}
	
	private void AddOneMessage(uint nAccid,string strName,uint nRoom,float fTime)
	{
		if(mGridTF == null || mGrid == null)
		{
			Debug.LogError(string.Format("AddOneMessage fail,obj is null"));
			return;
		}
		GameObject obj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Room/RefuseItem");

		if(obj == null)
		{
			return;
		}

		obj.name = nObjIndex.ToString();
		obj.transform.parent = mGridTF;
		obj.transform.localPosition = new Vector3(0f,0f,0f);
		obj.transform.localScale = new Vector3(1f,1f,1f);

		InvitedMessageItem item = obj.GetComponent<InvitedMessageItem>();
		if(item != null)
		{
			item.InitData(nAccid,strName,nRoom,fTime);
		}

		//next object is add by index
		nObjIndex ++;

		// Asks the grid to lay out its children again, including the new row.
		mGrid.repositionNow = true;
	}

	private void OnBtnCloseClick(GameObject obj)
	{
		// Set before Destroy so OnDestroy skips its own DeleteAllInvited call.
		bAllDispose = true;
		RoomForFriendMgr.Instance().DeleteAllInvited();
		Destroy(gameObject);
		Utility.ClearMemory();
	}
	
	public void UpdateAgreeFailMessage(uint nRoom)
	{
		if(mGridTF == null)
		{
			return;
		}
		
		// Only the first row with this room ID is updated.
		for(int nIndex = 0;nIndex < mGridTF.childCount;nIndex++)
		{
			Transform child = mGridTF.GetChild(nIndex);
			if(child != null)
			{
				InvitedMessageItem item = child.GetComponent<InvitedMessageItem>();
				if(item != null && item.nRoomID == nRoom)
				{
					item.UpdateAgreeFailMessage(nRoom);
					break;
				}
			}
		}
	}

	void OnDestroy()
	{
		// Any other way the panel is destroyed still clears the pending invites.
		if(!bAllDispose)
		{
			RoomForFriendMgr.Instance().DeleteAllInvited();
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		// SC_AGREE_FAIL is registered only when the login socket is already connected.
		SocketClient socket = CommunicationMgr.Instance().GetSocketClient("login");
		if(socket != null && socket.IsConnected())
		{
			CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_AGREE_FAIL,this);	
		}
	}
}

/// <summary>
/// One invite row with accept and refuse buttons, a countdown label and a result label;
/// bSendMessage lets only one answer be sent, whether by a button or by the timer.
/// </summary>
public class InvitedMessageItem : MonoBehaviour
{
	public GameObject mBtnAccept;
	public GameObject mBtnRefuse;
	public UILabel mNameText;
	public UILabel mTimeText;
	public UILabel mResultText;
	public uint nAccount{get;set;}
	public uint nRoomID{get;set;}
	
	private string sName = null;
	private float fCDTime = 0f;
	private bool bSendMessage = false;
	/// <summary>
	/// Seconds left on the visible countdown; it always restarts at 10.
	/// </summary>
	private int nCDTime = 0;
	
	public void InitData(uint nAccid,string strName,uint nRoom,float fTime)
	{
		nAccount = nAccid;
		sName = strName;
		nRoomID = nRoom;
		fCDTime = fTime;
		nCDTime = 10;
		
		if(mBtnAccept == null || mBtnRefuse == null || mNameText == null || mTimeText == null || mResultText == null)
		{
			Debug.LogError(string.Format("InvitedMessageItem InitData fail,obj is null"));
			return;
		}
		
		// Calling InitData again would add a second handler to each button; UpdateMessage
		// refreshes a row without doing so.
		UIEventListener.Get(mBtnAccept).onClick += OnBtnAcceptClick;
		UIEventListener.Get(mBtnRefuse).onClick += OnBtnRefuseClick;
		
		mNameText.text = strName;
		mResultText.gameObject.SetActive(false);
		
		// Stopping by name first keeps only one timer running when a row is reset.
		StopCoroutine("DelayShowCDTime");
		StartCoroutine("DelayShowCDTime");
	}

	public void UpdateMessage(uint nAccid,string strName,uint nRoom,float fTime)
	{
		nAccount = nAccid;
		sName = strName;
		nRoomID = nRoom;
		fCDTime = fTime;
		nCDTime = 10;

		mNameText.text = strName;
		// Clears the answered flag so a refreshed row can be answered again.
		bSendMessage = false;
		mResultText.gameObject.SetActive(false);
		
		mBtnAccept.SetActive(true);
		mBtnRefuse.SetActive(true);

		StopCoroutine("DelayShowCDTime");
		StartCoroutine("DelayShowCDTime");
	}

	public void UpdateAgreeFailMessage(uint nRoom)
	{
		if(nRoomID == nRoom)
		{
			// Changes only the result text; the label is shown by whichever answer path ran
			// before.
			mResultText.text = StringManager.Instance().Get(168);
		}
	}

	private void OnBtnAcceptClick(GameObject obj)
	{
		// Ignores clicks after an answer has been sent.
		if(bSendMessage)
		{
			return;
		}
		bSendMessage = true;
		mBtnAccept.SetActive(false);
		mBtnRefuse.SetActive(false);
		
		mResultText.text = StringManager.Instance().Get(165);
		mResultText.gameObject.SetActive(true);
		
		RoomForFriendMgr.Instance().AgreeInvited(nAccount,nRoomID);
	}
	
	private void OnBtnRefuseClick(GameObject obj)
	{
		if(bSendMessage)
		{
			return;
		}
		bSendMessage = true;
		mBtnAccept.SetActive(false);
		mBtnRefuse.SetActive(false);
		
		mResultText.text = StringManager.Instance().Get(166);
		mResultText.gameObject.SetActive(true);
		
		RoomForFriendMgr.Instance().RefuseInvited(nAccount,nRoomID);
	}
	
	IEnumerator DelayShowCDTime()
	{
		// Example: from 10 the label shows 10 down to 1, one second apart; after the tenth wait
		// the count reaches 0.
		while(nCDTime > 0)
		{
			if(mTimeText != null)
			{
				mTimeText.text = nCDTime.ToString();
			}

			yield return new WaitForSeconds(1f);
			nCDTime --;

			// The timer sends a refusal only if neither button was pressed first.
			if(nCDTime == 0 && !bSendMessage)
			{
				bSendMessage = true;
				
				mResultText.text = StringManager.Instance().Get(167);
				mBtnAccept.SetActive(false);
				mBtnRefuse.SetActive(false);
				mResultText.gameObject.SetActive(true);
				
				RoomForFriendMgr.Instance().RefuseInvited(nAccount,nRoomID);
			}
		}
	}
}
#endregion

/// <summary>
/// Slides the camera sideways to follow the master while it stays near the room's center, until
/// IsReadyStart is set.
/// </summary>
public class RoomCamera : MonoBehaviour {
	public Transform MasterTransform;
	private Transform CenterTransform;
	public float MaxMoveX = 0.4f;

	public bool IsReadyStart = false;	
	public float RotateSpeed = 50;

	private Transform m_transDes;
	private bool m_bIsOverCamera = false;

	// Use this for initialization
	void Start () 
	{
		// Without a master or main camera CenterTransform stays null and LateUpdate does nothing.
		if(MasterTransform == null || Camera.main == null)
		{
			return;
		}
		GameObject obj = GameObject.Find("Scene");
		if(obj != null)
		{
			CenterTransform = Utility.FindChildFromRoot(obj.transform,"center");
			if(CenterTransform == null)
			{
				Debug.LogError("Room scene can't find 'center' node!");
			}
		}
	}

	void LateUpdate()
	{
		if(MasterTransform == null || CenterTransform == null)
		{
			return;
		}
		if(!IsReadyStart)
		{
			// Both points are taken in the camera's own space, so x is the sideways offset from
			// the camera.
			float fX = transform.InverseTransformPoint(CenterTransform.position).x;
			float fMasterX = transform.InverseTransformPoint(MasterTransform.position).x;
			// Example with MaxMoveX 0.4: center at x 0.1 and master at 0.3 differ by 0.2, so the
			// camera moves 0.3 and centres the master; a master at 0.6 differs by 0.5 and the
			// camera stays.
			if(Mathf.Abs(fX - fMasterX) > Mathf.Abs(MaxMoveX))
			{
				m_bIsOverCamera = true;
			}
			else
			{
				m_bIsOverCamera = false;
			}
			Vector3 vecOffset = Vector3.zero;
			if(!m_bIsOverCamera)
			{
				vecOffset.x = fMasterX;
			}
			// A master already at local x 0, or out of range, needs no move.
			if(vecOffset == Vector3.zero)
			{
				return;
			}
			transform.Translate(vecOffset,Space.Self);
		}
	}
}

public class RoomCountDown : MonoBehaviour {


	public GameObject  m_CountDown;
	public UILabel     m_UILabel;

	private bool       m_bISStart = false;
	
	/// <summary>
	/// m_CountDown must be assigned in the inspector, since it is hidden here without a check.
	/// </summary>
	void Awake () {
		m_CountDown.SetActive (false);
	}

	/// <summary>
	/// Passing false only clears the flag, which ends a running countdown at its next loop check.
	/// </summary>
	public void StartShowCountDown(bool bStart)
	{
		m_bISStart = bStart;
		if (m_bISStart) {
						m_CountDown.SetActive(true);
						// Background volume is halved while the countdown runs.
						AudioMgr.Instance().SetBackGroundMusicVolume(0.5f);
						StartCoroutine(OnCountdown(5));
		}
	}

	public void StopShowCountDown()
	{
		m_bISStart = false;
		if(!m_bISStart)
		{
			m_CountDown.SetActive(false);
		}
	}


	IEnumerator OnCountdown(int delayTim)
	{
		while (delayTim > 0 && m_bISStart)
		{
			// Each tick snaps the label to 308 by 308 and then tweens it to 154 over 0.1 seconds,
			// so every number shrinks into place.
			TweenWidth.Begin (m_UILabel, 0, 308);
			TweenHeight.Begin (m_UILabel, 0, 308);

			m_UILabel.text = delayTim.ToString();

			TweenWidth.Begin (m_UILabel, 0.1f, 154);
			TweenHeight.Begin (m_UILabel, 0.1f, 154);
			// The last number plays a different sound from the others.
			if(delayTim == 1)
			{
				AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_5SECONDS2);
			}else{
				AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_5SECONDS1);
			}
			
			yield return new WaitForSeconds(1f);

			// After the final second the countdown hides and, if the master is in a room, sends
			// message 20030 on the login socket with the account ID and room ID, then switches to
			// the home background music.
			if(delayTim == 1)
			{
				m_CountDown.SetActive (false);

				Master Tmaster = CharacterManager.Instance ().GetMaster ();
				if (null != Tmaster)
				{
					uint nRoomID = Tmaster.GetMasterCurRoomID();
					
					if(nRoomID > 0)
					{
						SocketMessage.SendBegin("login", 20030);
						SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
						SocketMessage.SendUint(nRoomID);
						SocketMessage.SendEnd();

						AudioMgr.Instance().PlayBackGroundMusic(AudioType.AD_HOME);
					}
				}

				m_bISStart = false;
			}
			
			delayTim -- ;
			
		}
	}
}
