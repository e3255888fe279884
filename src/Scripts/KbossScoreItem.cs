/*
 * Hides its own game object when OnTweenEnd is called, ending the item's display.
 */
using UnityEngine;

public class KbossScoreItem : MonoBehaviour
{
	public void OnTweenEnd()
	{
		gameObject.SetActive(false);
	}
}
