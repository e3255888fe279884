/*
 * Calls TriggerSpring on the controller of a master or robot character that enters this trigger,
 * at most once per account ID while the component stays enabled. The recorded IDs are cleared
 * whenever the component is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpringJumpTrigger : MonoBehaviour
{
    List<uint> m_triggerList;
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
        Character tmpCharacter = collisionInfo.transform.GetComponent<Character>();
        if (tmpCharacter == null)
        {
            Debug.LogError("SpringJumpTrigger character null");
            return;
        }
        // Repeat entries by the same account ID are ignored, so a character touching the collider
        // several times springs only once.
        if (m_triggerList.Exists((a) => { return a == tmpCharacter.GetAccountID(); }))
        {
            return;
        }
        // The ID is recorded before the type check, so characters of other types are also ignored
        // on later entries.
        m_triggerList.Add(tmpCharacter.GetAccountID());
        if (tmpCharacter.GetCharaterType() == CharacterType.MASTER ||
            tmpCharacter.GetCharaterType() == CharacterType.ROBOT)
        {
            CharGameController tmpCharController = tmpCharacter.gameObject.GetComponent<CharGameController>();
            if (tmpCharController != null)
            {
                tmpCharController.TriggerSpring();
            }
            else
            {
                Debug.LogError("SpringJumpTrigger CharGameController null");
            }
        }
    }
}
