/*
 * Starts a flight of m_FlyTime seconds for masters and robots, once per account ID until the
 * trigger is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyingTrigger : MonoBehaviour {
	private List<uint> m_triggerList = null;
	public float m_FlyTime = 3.0f;

	void Awake()
	{
		m_triggerList = new List<uint>();
	}

	void OnDisable()
	{
		m_triggerList.Clear();
	}

	void OnTriggerEnter(Collider collisionInfo)
	{
		Character character = collisionInfo.transform.GetComponent<Character>();
		if (character == null)
		{
			Debug.LogError("SpringJumpTrigger character null");
			return;
		}
		if (m_triggerList.Exists((uint a) => { return a == character.GetAccountID(); }))
		{
			return;
		}
		// The ID is recorded before the type check, so characters of other types are also marked
		// as seen.
		m_triggerList.Add(character.GetAccountID());
		if (character.GetCharaterType() == CharacterType.MASTER || character.GetCharaterType() == CharacterType.ROBOT)
		{
			CharGameController rb = character.gameObject.GetComponent<CharGameController>();
			if (rb != null)
			{
				//触发飞行
				rb.TriggerFlying(m_FlyTime);
			}
			else
			{
				Debug.LogError("SpringJumpTrigger CharGameController null");
			}
		}
	}
    
}
