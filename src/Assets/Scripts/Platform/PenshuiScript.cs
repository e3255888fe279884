/*
 * While enabled, switches mPengShui on and off without end, keeping it visible for nGushTime
 * seconds and hidden for nStopTime seconds. isGush sets the starting visibility on each enable.
 */
using UnityEngine;
using System.Collections;

public class PenshuiScript : MonoBehaviour {
    public GameObject mPengShui;
    public int nGushTime = 5;
    public int nStopTime = 5;

    public bool isGush = true;

    // Use this for initialization
    void Start () 
    {
        // Zero or negative durations become 5, so the loop never cycles with zero-second waits.
        if (nGushTime <= 0)
            nGushTime = 5;

        if (nStopTime <= 0)
            nStopTime = 5;
    }
   
    void Update () 
    {
    }

    void OnEnable()
    {
        if (isGush)
        {
            mPengShui.SetActive(true);
        }
        else
        {
            mPengShui.SetActive(false);
        }
        // Started by name so that OnDisable can stop it with the same string.
        StartCoroutine("RunGushWater");
    }

    void OnDisable()
    {
        StopCoroutine("RunGushWater");
    }

    IEnumerator RunGushWater()
    {
        while (true)
        {
            // The next phase is read from the object's current active state on every pass.
            if (mPengShui.activeSelf)
            {
                yield return new WaitForSeconds(nGushTime);
                mPengShui.SetActive(false);
            }
            else
            {
                yield return new WaitForSeconds(nStopTime);
                mPengShui.SetActive(true);
            }
        }
    }

}
