/*
 * Shows the intro for PlayTime seconds, or until the object is clicked. It then records that the
 * intro was shown, asks the current LoginScene to create the login UI, stops TimeManager syncing
 * and destroys itself.
 */
using UnityEngine;
using System.Collections;

//第一次进入游戏时播放的片头动画, 播完或点击跳过后显示登录界面
public class MovieController : MonoBehaviour
{
    public float PlayTime = 5.0f;

    private bool mIsFinish = false;

    //mapObject: 登录场景的地图, 登录界面由LoginScene创建时交给它
    public void InitData(GameObject mapObject)
    {
        UIEventListener.Get(gameObject).onClick = OnSkipClick;

        // Started by name so that OnSkipClick can stop it by name.
        StartCoroutine("PlayMovie");
    }

    IEnumerator PlayMovie()
    {
        yield return new WaitForSeconds(PlayTime);
        OnMovieFinish();
    }

    void OnSkipClick(GameObject obj)
    {
        StopCoroutine("PlayMovie");
        OnMovieFinish();
    }

    void OnMovieFinish()
    {
        // Makes sure the finish steps run only once, whether the click or the timer comes first.
        if (mIsFinish)
        {
            return;
        }
        mIsFinish = true;

        //动画只播放一次
        PlayerPrefs.SetInt("ShowAnimationKey", 1);

        LoginScene loginScene = SceneManager.Instance().GetCurScene() as LoginScene;
        if (loginScene != null)
        {
            loginScene.CreateLoginUI();
        }
        TimeManager.Instance().StopSync();

        Destroy(gameObject);
    }
}
