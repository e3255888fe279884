using UnityEngine;
using System.Collections;

//第一次进入游戏时播放的片头动画, 播完或点击跳过后显示登录界面
public class MovieController : MonoBehaviour
{
    public float PlayTime = 5.0f;

    private GameObject mMapObject;
    private bool mIsFinish = false;

    private string s_strUIPreafab = "UI/Prefabs/LoginUI";

    public void InitData(GameObject mapObject)
    {
        mMapObject = mapObject;

        UIEventListener.Get(gameObject).onClick = OnSkipClick;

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
        if (mIsFinish)
        {
            return;
        }
        mIsFinish = true;

        //动画只播放一次
        PlayerPrefs.SetInt("ShowAnimationKey", 1);

        SceneManager.Instance().ShowWaitingUI(false);
        GameObject uiGameObject = Utility.CreateGameObjectFromPrefab(s_strUIPreafab);
        if (uiGameObject != null)
        {
            LoginModel loginModel = uiGameObject.transform.FindChild("LoginModel").GetComponent<LoginModel>();
            if (null != loginModel)
            {
                loginModel.InitMapObject(mMapObject);
            }
        }
        TimeManager.Instance().StopSync();

        Destroy(gameObject);
    }
}
