/*
 * Shows a player's name and charm value, together with one of three figures picked at random for
 * the player's sex. InitData checks that every label and figure is assigned and hides them all.
 * ShowPlayerCharm then hides everything again, fills the labels and turns on a single figure.
 * CloseShowCharm destroys the whole object.
 */
using UnityEngine;

public class ShowCharm : MonoBehaviour 
{
    public UILabel     mName;
    public UILabel     mValue;
    public GameObject  mFemale1;
    public GameObject  mFemale2;
    public GameObject  mFemale3;
    public GameObject  mMale1;
    public GameObject  mMale2;
    public GameObject  mMale3;
    
    
    /////////////////////////////
    //-----Public
    public void InitData()
    {
        // ShowPlayerCharm and DisableAllShow dereference these fields without checks, so this is
        // the only place a missing reference is reported rather than thrown.
        if (mName  == null || mValue == null 
        || mFemale1 == null || mFemale2 == null || mFemale3 == null
        || mMale1 == null || mMale2 == null || mMale3 == null)
        {
            Debug.LogError(string.Format("ShowCharm fail,obj is null"));
            return;
        }
        
        DisableAllShow();
    }
    
    // Use this for initialization
    void Start () 
    {

    }
    
    public void ShowPlayerCharm(byte bSex, string strName, int nCharm)
    {
        Debug.Log(string.Format("-----Sex[{0}] Name[{1}] Charm[{2}]", bSex, strName, nCharm));
        
        DisableAllShow();
        
        mName.text  = strName;
        mValue.text = nCharm.ToString();
        
        mName.gameObject.SetActive(true);
        mValue.gameObject.SetActive(true);
        
        // Random.Range with int arguments excludes the upper bound, giving 0 to 99. Modulo 3 then
        // yields 0 for 34 of those values and 1 or 2 for 33 each. For example, 47 gives index 2
        // and shows the third figure.
        int nRandCharacterNum = UnityEngine.Random.Range(0, 100);
        
        int nIndex = nRandCharacterNum % 3;
        // Any sex value other than MALE takes the female branch.
        if (bSex == (byte)SEX.MALE)
        {//男性
            switch(nIndex)
            {
            case 0:
                {
                    mMale1.SetActive(true);
                    break;
                }
            case 1:
                {
                    mMale2.SetActive(true);
                    break;
                }
            case 2:
                {
                    mMale3.SetActive(true);
                    break;
                }
            default:
                break;
            }
        }
        else
        {
            switch(nIndex)
            {
            case 0:
                {
                    mFemale1.SetActive(true);
                    break;
                }
            case 1:
                {
                    mFemale2.SetActive(true);
                    break;
                }
            case 2:
                {
                    mFemale3.SetActive(true);
                    break;
                }
            default:
                break;
            }
        }
    }

    void DisableAllShow()
    {
        mName.gameObject.SetActive(false);
        mValue.gameObject.SetActive(false);
        
        mFemale1.SetActive(false);
        mFemale2.SetActive(false);
        mFemale3.SetActive(false);
        
        mMale1.SetActive(false);
        mMale2.SetActive(false);
        mMale3.SetActive(false);
    }

    public void CloseShowCharm()
    {
        DestroyImmediate(gameObject, true);
        Utility.ClearMemory();
    }
}
