/*
 * Each frame, this object is placed 10 units behind and 5 units above bossTrans without changing
 * its rotation.
 */
using UnityEngine;

public class cameramove : MonoBehaviour
{
    public Transform bossTrans;
    void Start()
    {

    }

    void Update()
    {
        this.transform.position = bossTrans.position + Vector3.back * 10 + Vector3.up * 5;
    }
}
