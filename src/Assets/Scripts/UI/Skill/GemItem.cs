/*
 * Shows one gem slot or gem entry and turns clicks into socket requests that set or clear one of
 * the master's two mystic stone slots. SetItem records the item ID and type, then draws the name
 * and icon. OnClickItem branches on the stored type. Empty-slot clicks check the master's current
 * nMysticStone1/nMysticStone2 to choose which slot request to send, and gem clicks send 0 for
 * their own slot. nAccountID comes from Start, so requests sent before Start carry account 0.
 */
using UnityEngine;
using System.Collections;

public class GemItem : MonoBehaviour {

	private UILabel NameText;
	private UISprite	GemIcon;
	private UIButton	ItemButton;

	private GemItemType m_Type = GemItemType.Normal;
	private uint m_ItemID;
	private uint nAccountID = 0;

	void Awake()
	{
		GameObject temp = null;

		temp = transform.FindChild("NameText").gameObject;
		if (temp)
		{
			NameText = temp.GetComponent<UILabel>();
		}

		temp = transform.FindChild("GemIcon").gameObject;
		if (temp)
		{
			GemIcon = temp.GetComponent<UISprite>();
		}
		
		ItemButton = gameObject.GetComponent<UIButton> ();
		
		if (!NameText || !GemIcon)
		{
			Debug.LogError("GemItem init error!");
		}
		
		UIEventListener.Get(gameObject).onClick += OnClickItem;


		//如果每个格子的类型不为“未知”且对应的道具号不为0，则进行初始化
		if (m_Type != GemItemType.Normal && m_ItemID != 0) 
		{
			SetItem(m_ItemID, m_Type);
		}
	}

	// Use this for initialization
	void Start () {

		Master tempMaster = CharacterManager.Instance().GetMaster();
		if (tempMaster == null)
		{
			Debug.LogError("master null");
			return;
		}
		
		nAccountID = tempMaster.GetAccountID();
	}

	public void SetItem(uint nItemID, GemItemType type)
	{
		m_Type = type;
		m_ItemID = nItemID;

		// A missing label stops the setup. The error is logged only for the Normal type, and the
		// type and ID are still stored.
		if (!NameText || !GemIcon )
		{
			if(type ==  GemItemType.Normal)
			{
				Debug.LogError("GemItem init error!");
			}

			return;
		}
		
		ItemTemplate data = ItemTemplateMgr.Instance().GetItemData(m_ItemID);
		if (data == null) 
		{
			Debug.LogError("buffer null ID[" + nItemID + "]");
			return;
		}
		
		NameText.text = data.GetItemName();
		ItemButton.isEnabled = true;
		
		string imgname = "item_" + data.GetImageID();
		string path = "UI/Textures/Icon128/";
		UIAtlas atlas = Utility.CreateUIAtlasFromTextures(path + imgname);
		if(atlas != null)
		{
			GemIcon.atlas = atlas;
			GemIcon.spriteName = imgname;
			GemIcon.MakePixelPerfect();
		}
	}

	//点击格子象框
	void OnClickItem(GameObject obj)
	{
		Debug.Log("click item " + m_Type);
		switch(m_Type)
		{
			//点击空格子时
		case GemItemType.Normal:
			onClickNormal();
			break;
			//点击宝石时
		case GemItemType.Gem1:
			onClickGem1();
			break;
		case GemItemType.Gem2:
			onClickGem2();
			break;
		default:
			break;
		}
		
		StartCoroutine(DisableButton(ItemButton));
	}
	
	//点击空格子时的反应
	private void onClickNormal()
	{
		Debug.Log("onClickNormal");
		Master tempMaster = CharacterManager.Instance().GetMaster();
		if (tempMaster == null)
		{
			Debug.LogError("master null");
			return;
		}

		//如果目前第一格没东西，第二个也不是当前宝石，则进行宝石镶嵌协议
		//发生点击，服务器消息对应是CS_MYSTICSTONE
		if(tempMaster.nMysticStone1 == 0 && tempMaster.nMysticStone2!= m_ItemID)
		{
			CS_MYSTICSTONE1(nAccountID, m_ItemID);
		}
		//如果目前第一格有东西，第2个不是则进行镶嵌2格护符宝石协议
		//发生点击，服务器消息对应是CS_MYSTICSTONE2
		else if(tempMaster.nMysticStone1 > 0 && tempMaster.nMysticStone2 == 0 && tempMaster.nMysticStone1 != m_ItemID)
		{
			CS_MYSTICSTONE2(nAccountID, m_ItemID);
		}
	}

	//点击第一格宝石时的反应
	private void onClickGem1()
	{
		Master tempMaster = CharacterManager.Instance().GetMaster();
		if (tempMaster == null)
		{
			Debug.LogError("master null");
			return;
		}

		// Sends 0 for slot 1 only when slot 1 currently holds a stone.
		if(tempMaster.nMysticStone1 > 0)
		{
			CS_MYSTICSTONE1(nAccountID, 0);
		}
	}

	//点击第二格宝石时的反应
	private void onClickGem2()
	{
		Master tempMaster = CharacterManager.Instance().GetMaster();
		if (tempMaster == null)
		{
			Debug.LogError("master null");
			return;
		}

		Debug.Log("onClickGem2 " + tempMaster.nMysticStone2);
		// The same as onClickGem1, but for slot 2.
		if(tempMaster.nMysticStone2 > 0)
		{
			CS_MYSTICSTONE2(nAccountID, 0);
		}


	}

	#region 协议发送
	/// <summary>
	/// /镶嵌第一Gem
	/// </summary>
	/// <param name="accountId">Account identifier.</param>
	/// <param name="nItemTempID">N item temp I.</param>
	public static void CS_MYSTICSTONE1(uint accountId, uint nItemTempID)
	{
		SocketMessage.SendBegin("login", 20073u);
		SocketMessage.SendUint (accountId);
		SocketMessage.SendUint (nItemTempID);
		SocketMessage.SendEnd ();
	}

	/// <summary>
	/// /镶嵌第二Gem
	/// </summary>
	/// <param name="accountId">Account identifier</param>
	/// <param name="nItemTempID">N item temp I</param>
	private void CS_MYSTICSTONE2(uint accountId, uint nItemTempID)
	{
		SocketMessage.SendBegin("login", 20074u);
		SocketMessage.SendUint (accountId);
		SocketMessage.SendUint (nItemTempID);
		SocketMessage.SendEnd ();
	}

	#endregion 协议发送

	//许多操作的CD
	IEnumerator DisableButton(UIButton btn)
	{
		Debug.Log("start disable");
		btn.isEnabled = false;
		yield return new WaitForSeconds(0.1f);
		Debug.Log("end disable");
		btn.isEnabled = true;
	}
}
