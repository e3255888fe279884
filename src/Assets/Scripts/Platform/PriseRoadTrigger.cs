/*
 * One-shot road pickup: when the master character enters while not in Crash, the object
 * deactivates itself and calls GetRoadPrise on the GameStateManager. A collider with no Character
 * logs an error.
 */
using UnityEngine;

public class PriseRoadTrigger : MonoBehaviour
{

    void OnTriggerEnter(Collider collisionInfo)
    {
        Character character = collisionInfo.transform.GetComponent<Character>();
        if (character == null)
        {
            Debug.LogError("PriseRoadTrigger character null");
            return;
        }

        if (character.GetCharaterType() == CharacterType.MASTER)
        {
            CharGameController m = character.gameObject.GetComponent<CharGameController>();
            if (m != null && m.m_MainState != MainState.Crash)
            {
                // Deactivating before notifying makes the pickup fire only once per activation.
                gameObject.SetActive(false);

                GameStateManager state = BaseStateManager.Instance() as GameStateManager;
                if (state != null)
                {
                    state.GetRoadPrise();
                }
            }
        }
    }
}
