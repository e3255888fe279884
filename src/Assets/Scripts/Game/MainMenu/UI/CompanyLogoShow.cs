/*
 * Start hides the description object, waitandShowDesc reveals it after half a second, and show
 * makes the logo object visible.
 */
using UnityEngine;
using System.Collections;

public class CompanyLogoShow : MonoBehaviour 
{
    public GameObject mlogo;
    public GameObject mDesc;

    private void show()
    {
        mlogo.SetActive(true);
    }

    public void waitandShowDesc()
    {
        StartCoroutine(WaitAndShowLogo(0.5f));
    }

    void Start()
    {
        mDesc.SetActive(false);
    }

    IEnumerator WaitAndShowLogo(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        mDesc.SetActive(true);
    }
}
