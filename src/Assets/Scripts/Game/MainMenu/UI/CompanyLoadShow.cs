/*
 * After half a second, fades this object's alpha to zero over two seconds, hides the logo and
 * shows the loading object.
 */
using UnityEngine;
using System.Collections;

public class CompanyLoadShow : MonoBehaviour
{
    public GameObject mLogo;
    public GameObject mLoad;

    void waitandShowLoad()
    {
        StartCoroutine(WaitAndShowLoad(0.5F));
    }

    IEnumerator WaitAndShowLoad(float waitTime)
    {yield return new WaitForSeconds(waitTime);
        TweenAlpha.Begin(gameObject, 2, 0);
        mLogo.SetActive(false);
        mLoad.SetActive(true);
    }
}
