/*
 * Each instance picks a random id in [-1, 1] on Awake and logs it whenever a collider enters its
 * trigger.
 */
using UnityEngine;

public class trigger : MonoBehaviour {
    public float id;
    void Awake()
    {
        id = Random.Range(-1.0f, 1.0f);
    }
    void OnTriggerEnter(Collider other)
    {
        Debug.Log(id);
    }
}
