/*
 * Shows two leaderboards, friends and server-wide, in separate scroll panels that two toggles
 * switch between. Awake finds the panels, grids, toggles and buttons by path and caches
 * SkillManager, whose OnRankChange event is subscribed only while this object is enabled. Each
 * rank event fills one grid with LeaderboardItem rows built from RankItemPrefab. One second later,
 * ShowMaster scrolls each panel to the local player's row if that row is below the top five.
 * OnButtonOk only raises OnOkPressed and does not hide or destroy anything itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardUI : MonoBehaviour 
{
	public GameObject RankItemPrefab;

	private UIPanel PlayersRollPanel;
	private UIPanel FriendsRollPanel;
	private UIGrid playersRankGrid;
	private UIGrid friendsRankGrid;
	
	private UIToggle m_ChkFriends;
	private UIToggle m_ChkPlayers;
	
	private GameObject m_OK;
	private GameObject m_Share;

	private SkillManager m_SkillManager;

    private LeaderboardItem m_FriendMaster;
    private LeaderboardItem m_PlayerMaster;

	public delegate void ButtonEvent();
	public event ButtonEvent OnOkPressed;
	
	
	void Awake()
	{
		GameObject target = transform.FindChild("Camera/Anchor/PlayersScrollPanel").gameObject;
		if(target)
		{
			PlayersRollPanel = target.GetComponent<UIPanel>();
		}

		target = transform.FindChild("Camera/Anchor/FriendsScrollPanel").gameObject;
		if(target)
		{
			FriendsRollPanel = target.GetComponent<UIPanel>();
		}

		target = transform.FindChild("Camera/Anchor/FriendsScrollPanel/Grid").gameObject;
		if(target)
		{
			friendsRankGrid = target.GetComponent<UIGrid>();	
		}

		target = transform.FindChild("Camera/Anchor/PlayersScrollPanel/Grid").gameObject;
		if(target)
		{
			playersRankGrid = target.GetComponent<UIGrid>();
		}

		target = transform.FindChild("Camera/Anchor/Panel/FriendLeaderboard").gameObject;
		if(target)
		{
			m_ChkFriends = target.GetComponent<UIToggle>();
		}

		target = transform.FindChild("Camera/Anchor/Panel/ServerLeaderboard").gameObject;
		if(target)
		{
			m_ChkPlayers = target.GetComponent<UIToggle>();
		}

		m_OK = transform.FindChild("Camera/Anchor/Panel/ButtonOK").gameObject;
		m_Share = transform.FindChild("Camera/Anchor/Panel/ButtonShare").gameObject;

        if (!PlayersRollPanel || !FriendsRollPanel || !friendsRankGrid || !playersRankGrid ||
            !m_ChkFriends || !m_ChkPlayers || !m_OK || !m_Share)
        {
            Debug.LogError("LeaderboardUI Init error");
            return;
        }
		
		EventDelegate.Add(m_ChkFriends.onChange,new EventDelegate.Callback(onStateChange));
		EventDelegate.Add(m_ChkPlayers.onChange,new EventDelegate.Callback(onStateChange));

        if (m_OK)
		{
			UIEventListener.Get(m_OK).onClick += OnButtonOk;
		}
		
		if(m_Share)
		{
			UIEventListener.Get(m_Share).onClick += OnButtonShare;
		}

        // Awake runs before the first OnEnable, so the subscription there already sees this
        // reference; if Awake returned early above, it stays null and rank events are never
        // received.
        m_SkillManager = SkillManager.Instance();
	}
	
	void OnEnable()
	{
		if(m_SkillManager)
		{
			m_SkillManager.OnRankChange += OnRankChange;
		}
	}
	
	void OnDisable()
	{
		if(m_SkillManager)
		{
			m_SkillManager.OnRankChange -= OnRankChange;
		}
	}
	
	/// <summary>
	/// Both toggles report changes here, and only the one whose value is true decides which panel
	/// is shown.
	/// </summary>
	void onStateChange()
	{  		
		if( m_ChkFriends.value )
		{
			OnActivateFriends ();
		}
		if( m_ChkPlayers.value )
		{
			OnActivatePlayers ();
		}
	}
	
	void OnActivateFriends()
	{
		PlayersRollPanel.gameObject.SetActive (false);
		FriendsRollPanel.gameObject.SetActive (true);
	}
	
	void OnActivatePlayers()
	{	
		PlayersRollPanel.gameObject.SetActive (true);
		FriendsRollPanel.gameObject.SetActive (false);
	}
	
	void OnRankChange(byte nType)
	{
		List<LeaderRankData> rankData = SkillManager.Instance().GetRankData(nType);

		if(nType == 0)
		{
           // Friend data (type 0) is sorted by descending score here, while type 1 keeps the order
           // it arrived in.
           rankData.Sort(delegate(LeaderRankData p1, LeaderRankData p2)
			    {
                    return p2.nScore.CompareTo(p1.nScore);
			    });
		}

        string name = CharacterManager.Instance().GetMaster().GetName();
		for(int i = 0; i < rankData.Count; ++i)
		{
			LeaderRankData data = rankData[i];
			if(nType == 0)
            {
                // For friends the list index is added to nRank, so an entry in third place that
                // arrives with nRank 0 ends with nRank 2 and is shown as rank 3.
                data.nRank += (uint)i;
			}
            // The row whose name matches the local player's name is flagged as the master row.
            bool master = name.CompareTo(data.name) == 0;
            CreateRankItem(data, nType, master);
		}

		if(nType == 0)
		{
			// Setting repositionNow makes the grid lay out the newly added children on its next
			// update.
			friendsRankGrid.repositionNow = true;
		}
        else if(nType == 1)
		{
			playersRankGrid.repositionNow = true;
		}
        StartCoroutine(ShowMaster());
	}
	
	void OnLeaderboardCreateComplete(GameObject draggablePanel, UIGrid grid, LeaderboardItem master)
	{
		// Converts the master row's world position into the panel's local space, adds two cell
		// heights to y and springs the panel to the negated point, so the row settles two cell
		// heights lower than the raw offset alone would place it.
		Vector3 localPos = draggablePanel.transform.worldToLocalMatrix.MultiplyPoint3x4(master.transform.position);
		localPos.y += 2*grid.cellHeight;
		SpringPanel.Begin(draggablePanel,-localPos, 8);
	}
	
	void CreateRankItem(LeaderRankData data , byte nType, bool master)
	{
		GameObject RankObj = UnityEngine.Object.Instantiate(RankItemPrefab) as GameObject;
		
		if(nType == 0)
		{
			RankObj.transform.parent = friendsRankGrid.transform;
		}
        else if(nType == 1)
		{
			RankObj.transform.parent = playersRankGrid.transform;
		}

		RankObj.transform.localPosition = new Vector3(0, 0, 0);
		RankObj.transform.localScale = new Vector3(1, 1, 1); // parent scale will make child scale not (1,1,1)

		LeaderboardItem item = RankObj.GetComponent<LeaderboardItem>();
		if (item)
		{
			item.SetItem(data, master);
		    if (master)
		    {
		        // Only rows with nRank above 4, shown as rank 6 or lower, are remembered for
		        // scrolling; top-five rows are left where the grid puts them.
		        if (nType == 0 && data.nRank > 4)
		        {
		            m_FriendMaster = item;
		        }
		        else if (nType == 1 && data.nRank > 4)
		        {
		            m_PlayerMaster = item;
		        }
		    }
		}
	}
	
	void OnButtonOk(GameObject obj)
	{
	    if (OnOkPressed != null)
	    {
            OnOkPressed();
	    }
	}
	
	void OnButtonShare(GameObject obj)
	{
	}

    IEnumerator ShowMaster()
    {
        // Row positions are read one second after the rows were created and the grids were told to
        // reposition.
        yield return new WaitForSeconds(1.0f);
        if (m_FriendMaster != null && FriendsRollPanel != null && friendsRankGrid != null)
        {
            OnLeaderboardCreateComplete(FriendsRollPanel.gameObject, friendsRankGrid, m_FriendMaster);
        }
        if (m_PlayerMaster != null && PlayersRollPanel != null && playersRankGrid != null)
        {
            OnLeaderboardCreateComplete(PlayersRollPanel.gameObject, playersRankGrid, m_PlayerMaster);
        }
    }
}
