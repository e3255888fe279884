/*
 * Redirects each character once per account ID, using the configured swipe direction. Robots get
 * OnChangeDirection, and masters in guide mode get SetTolerant. The recorded IDs are cleared on
 * disable, so re-enabling the volume lets everyone trigger it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class FaultTolerantScript : MonoBehaviour 
{
	private MasterGameController				m_rc;
	private List<uint>							m_triggerList		= null;
	public FingerGestures.SwipeDirection 		m_changeDirection;

	void Awake()
	{
		m_triggerList = new List<uint>();
	}

	void OnDisable()
	{
		m_triggerList.Clear();
	}

	void OnTriggerEnter(Collider other)
	{
		Character character = other.transform.GetComponent<Character>();
		// An ID already in the list ends the call before any redirect.
		if (character != null && m_triggerList.Exists((uint a) => { return a == character.GetAccountID(); }))
		{
			return;
		}
		if (character != null)
		{
			if (character.GetCharaterType() == CharacterType.ROBOT)
			{
				Robot robot = character as Robot;

                // PlayerIsFrist returns false, so every robot is redirected.
                if (!PlayerIsFrist(robot))
                {
                    RobotGameController rc = robot.GetController() as RobotGameController;
                    if (null != rc)
                    {
                        rc.OnChangeDirection(m_changeDirection);
                    }
                    else
                    {
                        Debug.LogError("robot's RobotGameController is null when game is run");
                    }
                }
			}
			else if (character.GetCharaterType() == CharacterType.MASTER)
			{
				Master master = character as Master;
				if (master != null)
				{
					if (master.nGameMode == (byte)(GameMode.GAME_MODE_GUIDE))
					{
						MasterGameController rb = master.gameObject.GetComponent<MasterGameController>();
						if (rb != null)
						{
							rb.SetTolerant(m_changeDirection);
						}
					}
				}
			}
			// The ID is recorded for any character, including masters outside guide mode.
			m_triggerList.Add(character.GetAccountID());
		}
	}

	private bool PlayerIsFrist(Character character)
	{
		return false;
	}
}
