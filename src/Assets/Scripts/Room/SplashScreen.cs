/*
 * Runs a fade-to-black transition as a coroutine that Unity starts after creation. Listeners must
 * subscribe to the two events before Start runs, or the events fire with no handler. The object
 * persists across scene loads and destroys itself after FadeFinishEvent.
 */
using UnityEngine;
using System;
using System.Collections;

//割接画面: 渐黑 -> FadeWaitingEvent(此时切换场景或摆放角色) -> 等待 -> 渐亮 -> FadeFinishEvent
public class SplashScreen : MonoBehaviour
{
    public float FadeOutTime = 0.5f;
    public float WaitTime = 1.0f;
    public float FadeInTime = 0.5f;

    public event EventHandler FadeWaitingEvent;
    public event EventHandler FadeFinishEvent;

    private GameObject mMask;

    void Awake()
    {
        //黑幕跨场景保留,新场景载入后再渐亮
        DontDestroyOnLoad(gameObject);

        mMask = transform.FindChild("Texture").gameObject;
        // Makes the mask fully transparent at once, before the fade out begins.
        TweenAlpha.Begin(mMask, 0f, 0f);
    }

    IEnumerator Start()
    {
        TweenAlpha.Begin(mMask, FadeOutTime, 1f);
        yield return new WaitForSeconds(FadeOutTime);

        if (FadeWaitingEvent != null)
        {
            FadeWaitingEvent(this, EventArgs.Empty);
        }

        yield return new WaitForSeconds(WaitTime);

        TweenAlpha.Begin(mMask, FadeInTime, 0f);
        yield return new WaitForSeconds(FadeInTime);

        if (FadeFinishEvent != null)
        {
            FadeFinishEvent(this, EventArgs.Empty);
        }

        Destroy(gameObject);
    }
}
