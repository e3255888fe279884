/*
 * Passes this object's local Y to RoadManager as the fly height each time it is enabled.
 */
using UnityEngine;

public class RoadFlyHeight : MonoBehaviour 
{
	void OnEnable()
	{
		RoadManager.Instance().SetFlyHeight(transform.localPosition.y);
	}
}
