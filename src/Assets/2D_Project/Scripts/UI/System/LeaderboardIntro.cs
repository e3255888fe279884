/*
 * Destroys this intro object when the assigned button is clicked; with no button assigned, it
 * stays.
 */
using UnityEngine;

public class LeaderboardIntro : MonoBehaviour 
{
	public GameObject button;

	// Use this for initialization
	void Start () {
		if(button != null)
		{
			UIEventListener.Get(button).onClick += OnButtonClick;
		}
	}

	void OnButtonClick(GameObject obj)
	{
		Destroy(gameObject);
	}
}
