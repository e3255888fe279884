/*
 * Shows a timed buff as an item icon above a draining bar. InitData resets the timer, swaps the
 * icon only when the image ID changes, activates the object and restarts ShowItemProgress. That
 * coroutine lowers the bar in ten equal steps. StopShow cancels the coroutine and hides the
 * object. Because the coroutine is started by its name, it must also be stopped by that name
 * before each restart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuffProgressUpdate : MonoBehaviour
{
    public UISprite mIcon;
    public UISlider mProgress;

    private float fMaxTime = 0.0f;
    private float fCurTime = 0.0f;
    private float fOnceTime = 0.0f;
    private int nImgResID = 0;

    private float fTime1 = 0.0f;
    private float fTime2 = 0.0f;
    private float fCTime = 0.0f;
    
    public void InitData(float fTime,int nImgID)
    {
        fMaxTime = fTime;
        fCurTime = fTime;
        // Each run always has ten ticks; for fTime 5 each wait is 0.5 seconds.
        fOnceTime = fTime / 10.0f;
        fCTime = fTime;

        if (mIcon == null || mProgress == null)
        {
            Debug.LogError(string.Format("BuffProgressUpdate InitData is fail"));
            return;
        }

        // nImgResID caches the last icon loaded, so repeated buffs with the same image skip
        // rebuilding the atlas. An ID of 0 on the first call matches the initial value and loads
        // nothing.
        if (nImgID != nImgResID)
        {
            nImgResID = nImgID;
            string res = "UI/Textures/Icon128/";
            string name = "item_";
            UIAtlas TUIAtlas = Utility.CreateUIAtlasFromTextures(res + name + nImgResID);
            if (TUIAtlas != null)
            {
                mIcon.atlas = TUIAtlas;
                mIcon.spriteName = name + nImgResID;
            }
        }

        gameObject.SetActive(true);
        mProgress.value = 1.0f;

        // Stopping first makes a second InitData restart the countdown instead of running two
        // loops on the same fields.
        StopCoroutine("ShowItemProgress");
        StartCoroutine("ShowItemProgress");
        fTime1 = Time.time;
    }

    public void StopShow()
    {
        fTime2 = Time.time;
        float fETime = fTime2 - fTime1;

        StopCoroutine("ShowItemProgress");
        gameObject.SetActive(false);
    }

    IEnumerator ShowItemProgress()
    {
        bool bTag = true;
        while (bTag)
        {
            // Trace for fTime 5: the bar shows 1.0, 0.9 … 0.1, one value per 0.5 s wait. fCurTime
            // then reaches 0 and the loop ends, leaving the bar at 0.1.
            mProgress.value = fCurTime / fMaxTime;
            yield return new WaitForSeconds(fOnceTime);
            fCurTime -= fOnceTime;
            if (fCurTime <= 0.0f)
            {
                bTag = false;
            }
        }
    }
}
