/*
 * Builds the login scene: the hall map is loaded as an inactive child of the scene object, the
 * login camera is created, background music starts, and several manager singletons are touched so
 * their configuration is loaded before later scenes need it. A saved preference then picks between
 * showing the login UI at once and playing an intro animation prefab, and both paths are handed
 * the same map object.
 */
using UnityEngine;

public class LoginScene : Scene
{
    private GameObject mShowObj;                                                        //播放视频动画对象
    private GameObject m_LoginMainCamera;                                               //登录摄影机

   

    public LoginScene()
        : base()
    {
    }

    string s_strLoginMainCameraPreafab = "UI/Prefabs/LoginMainCamera";
    string s_strUIPreafab = "UI/Prefabs/LoginUI";


    //场景物体
    GameObject m_MapObject = null;                                                        //整个场景物体（暂时用大厅）
    string s_strMapPreafab = "Scene/Prefabs/HallMap";                                   //场景物体预设

    public override void Create()
    {
        base.Create();
        // The map must exist before the branch below, since both the animation controller and the
        // login model receive m_MapObject; it stays null if the prefab fails to load.
        m_MapObject = Utility.CreateGameObjectFromPrefab(s_strMapPreafab);
        if (m_MapObject != null)
        {
            m_MapObject.transform.parent = m_SceneObject.transform;
            m_MapObject.SetActive(false);
        }
        SceneManager.Instance().ShowLoadingUI(false);

        m_LoginMainCamera = Utility.CreateGameObjectFromPrefab(s_strLoginMainCameraPreafab);

        //登录界面的背景音乐在创建时就播放
        AudioMgr.Instance().PlayBackGroundMusic(AudioType.AD_BACKGROUND);
        //登录期间加载道具配置, 收到角色数据时要用
        ItemTemplateMgr.Instance();
        //技能(经验)配置和每日奖励配置, 进入大厅时的技能信息、等级条和每日礼物要用
        SkillManager.Instance();
        RandomRewardMgr.Instance();
        //网络错误提示框要在连接可能出错前建好
        MessageBoxUIShowMgr.Instance();
        //商城配置也在登录期间加载, 大厅的商城信息和过期道具消息要用
        ShopManager.Instance();
        //登录期间加载跑道资源包, 进入游戏场景时要用
        RoadLoaderManager.Instance();
        //登录期间加载关卡配置, 收到服务器的关卡和Boss数据时要用
        StageMgr.Instance();
        //地图生成表也在登录期间加载, 进入房间时要用
        RoadManager.Instance();
        
        //判断是不是动画
        if (PlayerPrefs.HasKey("ShowAnimationKey"))
        {
            // The intro animation is skipped when the preference key is present.
            CreateLoginUI();
            //同步时间
            TimeManager.Instance().StopSync();
        }
        else
        {
            // The login UI is not built on this path; only the animation prefab is created.
            mShowObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Animation");
            if (mShowObj != null)
            {
                MovieController movieController = mShowObj.GetComponent<MovieController>();
                if (null != movieController)
                {
                    movieController.InitData(m_MapObject);
                }
            }
        }
    }

    public void CreateLoginUI()
    {
        SceneManager.Instance().ShowWaitingUI(false);
        GameObject uiGameObject = Utility.CreateGameObjectFromPrefab(s_strUIPreafab);
        if (uiGameObject != null)
        {
            // The UI prefab must contain a child named LoginModel; only a missing component is
            // checked for null.
            LoginModel loginModel = uiGameObject.transform.FindChild("LoginModel").GetComponent<LoginModel>();
            if (null != loginModel)
            {
                loginModel.InitMapObject(m_MapObject);
            }
        }
    }

	public override void Destroy()
	{
        // Removes the other-player characters registered under two fixed IDs.
        CharacterManager.Instance().DestroyOtherPlayer(10000);
        CharacterManager.Instance().DestroyOtherPlayer(20000);       
    }
}
