/*
 * Lazily created singleton that owns a persistent socket-error message box and the back-key exit
 * prompt. Start builds the box once from a prefab, keeps it across scene loads, hides it and wires
 * its button to OnAccountReplaced. The show methods reveal the box with one of its two labels, and
 * m_CurType records which one. An account-replaced message is not overwritten by the next socket
 * error. Confirming the box, or a logout elsewhere, runs DestroyAllGameData to return to the Login
 * scene. Holding Escape opens an exit prompt, and confirming it disables all cameras and quits
 * half a second later.
 */
using UnityEngine;
using System.Collections;

public class MessageBoxUIShowMgr : MonoBehaviour
{
    static MessageBoxUIShowMgr s_Instance = null;
    /// <summary>
    /// ERR_2 is set only by ShowAccountReplaced; every other path, including closing the box,
    /// resets the type to ERR_1.
    /// </summary>
    public enum SocketErrType : uint
    {
        ERR_1 = 0,//默认错误提示
        ERR_2 = 1,//暂时只有账号被顶
    }

    GameObject m_SocketErrUI = null;
    UILabel mSocketErrMessage1 = null;
    UILabel mSocketErrMessage2 = null;
    string s_strMessageBoxUIPreafab = "UI/Prefabs/MessageBoxUI";
    string s_strMessageBoxUICenterPreafab = "UI/Prefabs/MessageBoxUI2Center";
    /// <summary>
    /// Path under the box prefab's root where the button and both message labels are looked up.
    /// </summary>
    string s_strRes = "Camera/Anchor/Panel/";

    bool m_IsExitUIShow = false;

    /// <summary>
    /// socket error ui tip is show 
    /// </summary>
    SocketErrType m_CurType = SocketErrType.ERR_1;

    public static MessageBoxUIShowMgr Instance()
    {
        if (s_Instance == null)
        {
            s_Instance =(MessageBoxUIShowMgr) KernelManager.Instance().AddKernel<MessageBoxUIShowMgr>();
        }

        return s_Instance;
    }

    void Start()
    {
        if (false == OnInitUI())
        {
            Debug.LogError("Init MessageBoxUIShowMgr failed");
        }
    }

    bool OnInitUI()
    {
        bool bFlag = OnInitSocketErrUI();

        return bFlag;
    }

    bool OnInitSocketErrUI()
    {
        // The build runs only while no box exists, so a second call returns true without
        // rebuilding.
        if (null == m_SocketErrUI)
        {
            m_SocketErrUI = Utility.CreateGameObjectFromPrefab(s_strMessageBoxUIPreafab);
            if (null == m_SocketErrUI)
            {
                Debug.LogError(string.Format("OnInitSocketErrUI failed"));
                return false;
            }

            // The box is kept across scene loads so it can still be shown after the switch to
            // Login.
            DontDestroyOnLoad(m_SocketErrUI);
            m_SocketErrUI.SetActive(false);
            m_CurType = SocketErrType.ERR_1;

            GameObject obj = null;

            // Each child is found once to test it and again to fetch it. A missing child leaves
            // its reference null and fails the check below.
            if (m_SocketErrUI.transform.FindChild(s_strRes + "Button"))
            {
                obj = m_SocketErrUI.transform.FindChild(s_strRes + "Button").gameObject;
            }

            if (m_SocketErrUI.transform.FindChild(s_strRes + "Message1"))
            {
                mSocketErrMessage1 = m_SocketErrUI.transform.FindChild(s_strRes + "Message1").GetComponent<UILabel>();
            }

            if (m_SocketErrUI.transform.FindChild(s_strRes + "Message2"))
            {
                mSocketErrMessage2 = m_SocketErrUI.transform.FindChild(s_strRes + "Message2").GetComponent<UILabel>();
            }

            if(null == obj ||null == mSocketErrMessage1 || null == mSocketErrMessage2)
            {
                Debug.LogError(s_strMessageBoxUIPreafab +"find child button failed");
                return false;
            }
            UIEventListener.Get(obj).onClick += this.OnAccountReplaced;
        }

        return true;
    }

    /// <summary>
    /// Requires a successful Start, because the box and both labels are used here without null
    /// checks.
    /// </summary>
    public void ShowAccountReplaced()
    {
        GuideManager.Instance().DestroyGuideUI();

        m_CurType = SocketErrType.ERR_2;
        m_SocketErrUI.SetActive(true);
        mSocketErrMessage1.gameObject.SetActive(false);
        mSocketErrMessage2.gameObject.SetActive(true);
    }
    void OnAccountReplaced(GameObject obj)
    {
        DestroyAllGameData();

        m_SocketErrUI.SetActive(false);

        m_CurType = SocketErrType.ERR_1;
    }

    public void DestroyAllGameData()
    {
        // Characters, chat data and effect sounds are cleared before the switch to Login, and time
        // sync is stopped last.
        CharacterManager.Instance().DestroyAllCharacters(true);
        ChatManager.Instance().DestoryAllData();
        
        AudioMgr.Instance().StopAllEffectMusic();     
        SceneManager.Instance().SwitchScene("Login");  
               
        //停止时间同步
        TimeManager.Instance().StopSync();
         
    }
    public void ShowSocketErrUI(string strSocketErrDesc)
    {
        GuideManager.Instance().DestroyGuideUI();

        // While the account-replaced message is visible, the first socket error is dropped. The
        // type is still reset to ERR_1, so a second error arriving before the box closes replaces
        // the message.
        if(m_CurType == SocketErrType.ERR_2 && m_SocketErrUI.activeSelf == true)
        {
            m_CurType = SocketErrType.ERR_1;
            return;//如果这个UI已经显示不能再弹出提示UI
        }

        m_CurType = SocketErrType.ERR_1;
        m_SocketErrUI.SetActive(true);
        // Message1 gets the caller's text here. The parameterless overload below shows Message1
        // with whatever text it already holds.
        mSocketErrMessage1.text = strSocketErrDesc;
        mSocketErrMessage1.gameObject.SetActive(true);
        mSocketErrMessage2.gameObject.SetActive(false);
    }

    public void ShowSocketErrUI()
    {
        GuideManager.Instance().DestroyGuideUI();

        if (m_CurType == SocketErrType.ERR_2 && m_SocketErrUI.activeSelf == true)
        {
            m_CurType = SocketErrType.ERR_1;
            return;//如果这个UI已经显示不能再弹出提示UI
        }
        m_CurType = SocketErrType.ERR_1;
        m_SocketErrUI.SetActive(true);
        mSocketErrMessage1.gameObject.SetActive(true);
        mSocketErrMessage2.gameObject.SetActive(false);
    }

    void Update()
    {
        // GetKey is true on every frame the key is held, so m_IsExitUIShow is what limits this to
        // one prompt. Either prompt button clears the flag again.
        if (Input.GetKey(KeyCode.Escape) && m_IsExitUIShow == false)
        {
            Debug.Log("android esc pressed");
            m_IsExitUIShow = true;
            ShowExitMessageBox();
        }
    }

    void ShowExitMessageBox()
    {
        GameObject ojbMessageBox = Utility.CreateGameObjectFromPrefab(s_strMessageBoxUICenterPreafab);
        if (ojbMessageBox != null)
        {
            Debug.Log("android esc pressed ShowExitMessageBox");
            // The prompt is parented under this manager's transform.
            ojbMessageBox.transform.parent = this.transform;
            MessageBoxUI messageBoxUI = ojbMessageBox.GetComponent<MessageBoxUI>();

            if (null != messageBoxUI)
            {
                Debug.Log("android esc pressed ShowExitMessageBox model not null");
                string s = StringManager.Instance().Get(139);
                messageBoxUI.SetMessageBox(s);

                messageBoxUI.OnOkPressed += this.OnExitOkPressed;
                messageBoxUI.OnNoPressed += this.OnExitNoPressed;
            }
        }
    }


   void OnExitOkPressed()
    {
       Debug.Log("Android exit ok");
       m_IsExitUIShow = false;
       if (null != PayMgr.Instance().mPayModel)
       {
            PayMgr.Instance().mPayModel.OnExitUCDoClear();
       }

       // Quitting runs as a coroutine on this component so the cameras can be disabled before the
       // app quits.
       StartCoroutine(DoAndroidExit());
    }

   void OnExitNoPressed()
    {
        Debug.Log("Android exit no");
        m_IsExitUIShow = false;
    }

    IEnumerator DoAndroidExit()
    {
        foreach (Camera c in Camera.allCameras)
        {
            c.enabled = false;
        }
        // WaitForSeconds counts scaled game time, so the 0.5 s delay follows Time.timeScale.
        yield return new WaitForSeconds(0.5f);
        Application.Quit();
    }
}
