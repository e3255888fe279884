/*
 * This logs a fixed message when the object's Awake runs.
 */
using UnityEngine;

public class startRoad : MonoBehaviour {
	void Awake()
   {
        Debug.Log("startRoad");
    }
}
