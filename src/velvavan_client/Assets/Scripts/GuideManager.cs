/*
 * Runs a scripted tutorial as a chain of named steps, where each step string such as
 * "3_2_Description" carries a major number, a minor number and an optional label. Every write to
 * m_CurrentStep is stored in PlayerPrefs under a per-account key built by SetPrefKey and raised
 * through OnStepChange, so SetPrefKey has to run before any step is written for the step to be
 * saved under the right account. Trigger touches (OnTouchEventPoint, OnGoOnTouchCollider,
 * NPCTouchStep5) pick the next step, and iTween camera fades chain callbacks: FadeOut or FadeOut2
 * stage characters and cameras for the step, then FadeIn starts a coroutine that advances the step
 * and starts the next fade. Start loads reward settings from XML, which the gift methods later
 * read to fill UI text and send a dress request to the server.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

/// <summary>
/// Single instance obtained through Instance(); holds the master, robot, their controllers and both
/// cameras, which InitGuide fills and the fade callbacks use.
/// </summary>
public class GuideManager : MonoBehaviour
{
    /// <summary>
    /// Listeners receive the step and true whenever m_CurrentStep is assigned, and the current step
    /// with false from OnMasterInput.
    /// </summary>
    public delegate void StepChangeEvent(string step,bool flag);
    public event StepChangeEvent OnStepChange;

    /// <summary>
    /// Cached by Instance() so the component is added only once.
    /// </summary>
    private static GuideManager s_Instance;

    /// <summary>
    /// Prefix joined with the account ID in SetPrefKey; the result, m_nRefKey, is the PlayerPrefs
    /// key the step setter writes to.
    /// </summary>
    private string m_nRefKeyBase = "GuideStep";
    private string m_nRefKey;

    /// <summary>
    /// Backing field of m_CurrentStep; SetPrefKey writes it directly, which restores a step without
    /// saving it again or raising OnStepChange.
    /// </summary>
    string _CurrentStep;

    /// <summary>
    /// Character ID used by GetItem to find and move the extra Player and by OnGiftOk to destroy
    /// it.
    /// </summary>
    public uint PlayerID = 123456;
    public uint MasterID = 2000102;

    //having Levelup UI flag. confuse master to equip.
    public bool m_levelUpFlag = false;
    /// <summary>
    /// When true, UpdateLevel shows no level-up UI.
    /// </summary>
    public bool m_GameStaticFlag = false;

    public Vector3 m_GuideTipPos { get; set; }

    /// <summary>
    /// Reward values parsed from the first RECORD of cfg_guiderewardconfig.xml by InitGiftData;
    /// DressGifts, GetIconImageName and GetGiftName read only the first male or female item, and
    /// GetGoldText and GetRMBText format the gold and RMB amounts.
    /// </summary>
    public struct GuideRewardConfig
    {
        public int cfg_RMB;
        public int cfg_Gold;
        public int cfg_Exp;
        public uint cfg_maleItem1;
        public uint cfg_maleItem2;
        public uint cfg_maleItem3;
        public uint cfg_femaleItem1;
        public uint cfg_femaleItem2;
        public uint cfg_femaleItem3;
    }
    GuideRewardConfig guideRewardCfg;

    //two important character
    private Master m_master = null ;
    private Robot m_robot = null ;

    /// <summary>
    /// Fetched in InitGuide; pausing and resuming a character works by setting m_MainState on these
    /// controllers.
    /// </summary>
    private MasterGameController m_masterGameController = null;
    private RobotGameController m_robotGameController = null;

    /// <summary>
    /// FadeOut switches between these two cameras by toggling their active state.
    /// </summary>
    GameObject m_mainCamera ;
    GameObject m_GuideCamera ;

    GuideCamera m_GuideCameraScript ;

    /// <summary>
    /// Position of the born point for the current stage; m_TempPt is scratch space for offsets from
    /// it.
    /// </summary>
    Vector3 m_GuideBornPt;
    Vector3 m_TempPt;

    Vector3 m_TempCameraPt = new Vector3(-0.69f, 1, 0);
    Quaternion m_TempCameraRo = Quaternion.Euler(16.5f, 90, 0);

    Vector3 m_TempCameraPt1 = new Vector3(0f, 2.5f, -4.7f);
    Quaternion m_TempCameraRo1 = Quaternion.Euler(16.5f, 0, 0);

    //guide ui
    GuideUIModelAfter m_GuideUIModelAfter;
    string s_strGameTutorialAfterPreafab = "UI/Prefabs/TutorialUIAfter";

    /// <summary>
    /// Objects on the first road named "9900" and its sibling road "9901"; InitGuide hides the 9901
    /// block and PlayFistGuideAnimation swaps which set is visible.
    /// </summary>
    GameObject m_9900Block;
    GameObject m_9900Enemy;
    GameObject m_9901Block;

    //switch characters between mainCamera and guide camera parent
    Transform m_NPCAvatar = null;
    /// <summary>
    /// Avatar and shadow children; in one FadeOut mode SwitchNPCParent and SwitchMasterParent make
    /// each avatar the root and hang its character under it.
    /// </summary>
    Transform m_NPCShadow = null;
    Transform m_MasterAvatar = null;

    /// <summary>
    /// Set by SetGuideBoss during "4_0_showBoss", and FadeOut2 at "5_0_killBoss" clears its show
    /// flag, so the boss show has to run first.
    /// </summary>
    Animator m_GuideBossAnimator = null ;

    //step time dictionary
    public Dictionary<string, float> m_StepTimeDic = new Dictionary<string, float>();

    // step -> map
    private Dictionary<string, int> m_StepRoadDic = new Dictionary<string, int>
    {
        {"0",0},
        {"1",0},
        {"2",0},
        {"3",0},
        {"4",0},
    };
    /// <summary>
    /// Returns the position of the first object tagged "StepBorn" found in the scene.
    /// </summary>
    private Vector3 GetGuideStartPos(string step)
    {
        Vector3 resultPos = Vector3.zero;

        GameObject fourthGuideBorn = GameObject.FindWithTag("StepBorn");
        resultPos = fourthGuideBorn.transform.position;
        return resultPos;
    }

    /// <summary>
    /// Reads the leading number of a step: "10_1_OnePMode" gives 10, while a step with no
    /// underscore such as "4" gives 0.
    /// </summary>
    public int GetStepSquenceNum(string step)
    {
        string[] strs = step.Split('_');
        if (strs.Length > 1)
        {
            return Convert.ToInt32(strs[0]);
        }
        else 
        {
            return 0;
        }
    }

    /// <summary>
    /// Level 3 or higher counts as finished even mid-tutorial; writing the end step here also saves
    /// it and raises OnStepChange.
    /// </summary>
    public bool IsGuideFinish()
    {
        if (m_CurrentStep == "22_1_GuideEnd")
        {
            return true;
        }

        if (m_master != null && m_master.GetLevel() >= 3)
        {
            m_CurrentStep = "22_1_GuideEnd";
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reads fall back to "0_1" while nothing is set, so an empty step behaves like the first one.
    /// </summary>
    public string m_CurrentStep
    {
        get
        {
            if (!string.IsNullOrEmpty(_CurrentStep))
            {
                return _CurrentStep;
            }
            return "0_1";
        }
        set
        {
            _CurrentStep = value;
            //save to local
            PlayerPrefs.SetString(m_nRefKey, value);
            if (OnStepChange != null)
            {
                OnStepChange(value,true);
            }
            Debug.Log("Guide set " + value);
        }
    }


    /// <summary>
    /// Looks up the table by the first character only, so "10_1_OnePMode" is looked up as "1";
    /// every entry in the table maps to 0 and missing keys also give 0.
    /// </summary>
    public int GetMapIndex(string step)
    {
        string curstep = step.Substring(0, 1);
        if (m_StepRoadDic.ContainsKey(curstep))
        {
            return m_StepRoadDic[curstep];
        }
        else
        {
            return 0;
        }
    }

    //Singleton
    public static GuideManager Instance()
    {
        // Created on first call through KernelManager, then reused.
        if (null == s_Instance)
        {
            s_Instance = KernelManager.Instance().AddKernel<GuideManager>();
        }
        return s_Instance;
    }

    /// <summary>
    /// Builds the key "GuideStep" plus the account ID. A saved step restarts at minor 1 of its
    /// major step, so "3_2_Description" comes back as "3_1_Description"; a saved value without an
    /// underscore leaves the field unchanged. With nothing saved, level 2 starts at "10_1_OnePMode"
    /// and every other level is marked finished.
    /// </summary>
    public void SetPrefKey(uint nAccountID ,byte nLevel)
    {
        m_nRefKey = m_nRefKeyBase + nAccountID.ToString();
        if (PlayerPrefs.HasKey(m_nRefKey))
        {
            string StepPref = PlayerPrefs.GetString(m_nRefKey);
            string[] strs = StepPref.Split('_');
            if (strs.Length > 1)
            {
                strs[1] = "1";
                _CurrentStep = string.Join("_", strs);
            }
        }
        else
        {
            //show pve as default
            if (nLevel == 2)
            {
                _CurrentStep = "10_1_OnePMode";
            }
            else
            {
                _CurrentStep = "22_1_GuideEnd";
            }
        }
    }

    /// <summary>
    /// Caches the two characters and their controllers, finds the cameras and the 9900/9901 scene
    /// objects, then places both characters at "StepBornPoint1(Clone)". A missing master, robot or
    /// controller stops setup early and leaves later references unset; a missing avatar or camera
    /// is only logged.
    /// </summary>
    public void InitGuide(Master master, Robot robot)
    {
        if (master == null)
        {
            Debug.LogError("GuideManager InitGuide master null");
            return;
        }
        m_master = master;
        m_master.BendRunner(true);
        m_masterGameController = master.gameObject.GetComponent<MasterGameController>();
        if (m_masterGameController == null)
        {
            Debug.LogError("GuideManager InitGuide m_masterGameController null");
            return;
        }

        m_MasterAvatar = m_master.transform.FindChild("Avatar");
        if (m_MasterAvatar == null)
        {
            Debug.LogError("npc avatar null");
        }

        if (robot == null)
        {
            Debug.LogError("GuideManager InitGuide master null");
            return;
        }
        m_robot = robot;
        m_robot.BendRunner(true);
        m_robotGameController = robot.gameObject.GetComponent<RobotGameController>();
        if (m_robotGameController == null)
        {
            Debug.LogError("GuideManager InitGuide m_masterGameController null");
            return;
        }

        m_NPCAvatar = m_robot.transform.FindChild("Avatar");
        if (m_NPCAvatar == null)
        {
            Debug.LogError("npc avatar null");
        }

        m_NPCShadow = m_robot.transform.FindChild("Shadow");
        if (m_NPCShadow != null)
        {
            m_NPCShadow.gameObject.SetActive(true);
        }

        // The guide camera is a child of the BaseStateManager object; the main camera sits under
        // "GameCamera".
        m_GuideCamera = BaseStateManager.Instance().transform.FindChild("GuideCamera").gameObject;
        if (m_GuideCamera == null)
        {
            Debug.LogError("GuideManager InitGuide m_GuideCamera null");
        }
        else
        {
            m_GuideCameraScript = m_GuideCamera.GetComponent<GuideCamera>();
        }

        //main camera
        GameObject gameCamera = GameObject.Find("GameCamera");
        if (gameCamera != null)
        {
            m_mainCamera = gameCamera.transform.FindChild("Main Camera").gameObject;
            if (m_mainCamera == null)
            {
                Debug.LogError("GuideManager InitGuide m_mainCamera null");
            }
        }

        //show step five block
        GameObject fistBornRoad = RoadManager.Instance().GetFirstRoad();
        // Only when the first road is "9900" are the block objects looked up; the 9901 block
        // starts hidden.
        if (fistBornRoad != null && fistBornRoad.name == "9900")
        {
            m_9900Block = fistBornRoad.transform.FindChild("Map/Block").gameObject;
            m_9900Enemy = fistBornRoad.transform.FindChild("Map/Enermy").gameObject;
            
            Transform nine901 = fistBornRoad.transform.parent.FindChild("9901");
            if (nine901 != null)
            {
                m_9901Block = nine901.FindChild("Map/Block").gameObject;
                if (m_9901Block != null)
                {
                    m_9901Block.SetActive(false);
                }
            }
        }
        if (m_9900Block == null || m_9900Enemy == null || m_9901Block == null)
        {
            Debug.LogError("init 9900 9901 error null");
        }

        // AlwaysAnimate keeps both animators running when off screen; root motion stays on while
        // the characters are staged from the born point.
        m_master.SetAnimatorCullingMode(AnimatorCullingMode.AlwaysAnimate);
        m_robot.SetAnimatorCullingMode(AnimatorCullingMode.AlwaysAnimate);
        m_master.SetAnimatorRootMotion(true);
        m_robot.SetAnimatorRootMotion(true);

        GameObject fourthGuideBorn = GetGuideBornPoint("StepBornPoint1(Clone)");
        if (fourthGuideBorn != null)
        {
            // The master ends 1.9 above the born point with x plus 0.3, the robot 1.9 above with x
            // minus 0.25, and the guide camera at the point itself.
            m_GuideBornPt = fourthGuideBorn.transform.position;
            m_TempPt = m_GuideBornPt;
            m_TempPt.y += 1.9f;
            m_TempPt.x += 0.3f;
            // Moving the master first also moves its avatar, which is still its child;
            // SwitchMasterParent then detaches the avatar at that spot and places the master at
            // the avatar's origin.
            m_master.transform.position = m_TempPt;
            SwitchMasterParent(true);
            m_TempPt = m_GuideBornPt;
            m_TempPt.y += 1.9f;
            m_TempPt.x -= 0.25f;
            m_robot.transform.position = m_TempPt;
            SwitchNPCParent(true);
            m_GuideCamera.transform.position = m_GuideBornPt;
        }
    }

    /// <summary>
    /// With flag true the avatar becomes a root object and the robot its child at local zero, so
    /// the robot follows wherever the avatar is placed; with false the robot is a root again and
    /// the avatar returns under it at local zero. Nothing happens if either is missing.
    /// </summary>
    private void SwitchNPCParent(bool flag)
    {
        if (m_robot != null && m_NPCAvatar != null)
        {
            if (flag)
            {
                //on the car
                m_NPCAvatar.parent = null;
                m_robot.transform.parent = m_NPCAvatar;
                m_robot.transform.localPosition = Vector3.zero;
            }
            else
            {
                m_robot.transform.parent = null;
                m_NPCAvatar.parent = m_robot.transform;
                m_NPCAvatar.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Same hierarchy swap as SwitchNPCParent, for the master and its avatar.
    /// </summary>
    private void SwitchMasterParent(bool flag)
    {
        if (m_master != null && m_MasterAvatar != null)
        {
            if (flag)
            {
                m_MasterAvatar.parent = null;
                m_master.transform.parent = m_MasterAvatar;
                m_master.transform.localPosition = Vector3.zero;
            }
            else
            {
                m_master.transform.parent = null;
                m_MasterAvatar.parent = m_master.transform;
                m_MasterAvatar.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Points the game camera at the robot and switches on its weapon joint.
    /// </summary>
    public void NPCTouchBorn2()
    {
        BaseStateManager.Instance().ChangeCameraView(m_robot);
        m_robot.SwitchWeaponJoint(true);

    }

    public void MasterTouchBorn2()
    {
    }

    /// <summary>
    /// Sends the step back to minor 1 of the same major step, e.g. "3_2_Description" becomes
    /// "3_1_Description"; unlike SetPrefKey this goes through the property, so it is saved and
    /// OnStepChange fires. A step without an underscore is left as is.
    /// </summary>
    public void ResetMajorStep()
    {
        string[] strs = m_CurrentStep.Split('_');
        if (strs.Length > 1)
        {
            strs[1] = "1";
            m_CurrentStep = string.Join("_", strs); //delegate this will call now
        }
    }

    /// <summary>
    /// Split always yields at least one part, so the leading part is parsed; "4" gives 4 and
    /// "3_0MasterNpcRunTogether" gives 3.
    /// </summary>
    private int MajorStep(string step)
    {
        string[] strs = step.Split('_');
        if (strs.Length > 0)
        {
            return Convert.ToInt32(strs[0]);
        }
        return 0;
    }
    /// <summary>
    /// Parses the digits at the start of the second part and ignores a label glued to them:
    /// "3_0MasterNpcRunTogether" gives 0, "3_2_Description" gives 2. With no second part or no
    /// leading digits it returns 1.
    /// </summary>
    private int MinorStep(string step)
    {
        string[] strs = step.Split('_');
        if (strs.Length > 1)
        {
            string minor = strs[1];
            int len = 0;
            while (len < minor.Length && minor[len] >= '0' && minor[len] <= '9')
            {
                len++;
            }
            if (len > 0)
            {
                return Convert.ToInt32(minor.Substring(0, len));
            }
        }
        return 1;
    }

    /// <summary>
    /// Accepts a step in the same major group whose minor number is not ahead of the current one.
    /// With the current step "3_2_Description", "3_1" passes (3 equals 3, 1 is at most 2) and
    /// becomes the current step, while "3_3" and "4_1" are refused.
    /// </summary>
    public bool CheckIsShowStep(string step)
    {
        if (MajorStep(step) == MajorStep(m_CurrentStep)
            && MinorStep(step) <= MinorStep(m_CurrentStep))
        {
            m_CurrentStep = step;//write here not good approach
            return true;
        }
        return false;
    }

    private void parseStepIndex(string step)
    {
        string[] strs = step.Split('_');
        
    }

    /// <summary>
    /// Seconds recorded for a step, or 0 if none was recorded.
    /// </summary>
    public float GetStepTime(string step)
    {
        float fStepTime = 0;
        if (m_StepTimeDic.ContainsKey(step))
        {
            fStepTime = m_StepTimeDic[step];
        }
        return fStepTime;
    }

    /// <summary>
    /// Sets the first step, which is saved and announced, before loading the "Game" scene.
    /// </summary>
    public void StartGuide()
    {
        m_CurrentStep = "0_1";
        SceneManager.Instance().SwitchScene("Game");
    }

    /// <summary>
    /// Strips the first 14 and last 7 characters of the trigger name; for a 30-character name that
    /// keeps 9 characters starting at index 14. If the rest splits on 'T' into exactly two parts,
    /// as in "3_2T1.5", the first becomes the step and the second its time in seconds (1.5);
    /// otherwise the whole rest is the step and the master is paused.
    /// </summary>
    public void OnTouchEventPoint(string eventName)
    {
        string key = eventName.Substring(14, eventName.Length - 21);
        string[] keys = key.Split('T');
        if (keys.Length == 2)
        {
            float temptime = float.Parse(keys[1]);
            m_StepTimeDic[keys[0]] = temptime;
            m_CurrentStep = keys[0];
        }
        else
        {
            m_CurrentStep = key;
            PauseMaster();
        }

        // The switch reads the step just written, and the "2_5" and "4" cases overwrite it again
        // before starting a fade whose FadeOut callback stages the next scene.
        switch (m_CurrentStep)
        {
            // Steps 2_1 to 2_4 only unlock guided movement for the master.
            case "2_1":
            case "2_2":
            case "2_3":
            case "2_4":
                CheckMasterMove(true);
                break;
            case "2_5":
                {
                    if (m_master != null)
                    {
                        m_master.Idle();
                    }
                    //prepare for 3_0 display guidemaster run and npc speak.
                    m_CurrentStep = "3_0MasterNpcRunTogether";
                    iTween.CameraFadeTo(iTween.Hash("amount", 0.5f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "FadeOut"));
                }
                break;
            case "3_1":
                PauseNPC();
                break;
            // At 3_2 both characters stop; the description step follows after the time stored for
            // "3_2", if the trigger name gave one.
            case "3_2":
                PauseMaster();
                PauseNPC();
                StartCoroutine(Show3_2DescriptionLater());
                AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_GUIDE_7, SEX.FEMALE);
                break;
            case "3_3":
                PauseNPC();
                break;
            case "4"://jump to bossshow
                {
                    m_CurrentStep = "4_0_showBoss";
                    //idle master
                    if (m_master != null)
                    {
                        m_master.Idle();
                    }
                    //start oper 4_0_showBoss
                    iTween.CameraFadeTo(iTween.Hash("amount", 0.5f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "FadeOut"));
                }
                break;
            default:
                break;
        }
    }

    //master show dead skill over
    IEnumerator endGuideLater()
    {
        // Waits 2 seconds, stops the master through its controller and moves on to step "9_1".
        yield return new WaitForSeconds(2f);
        SetMasterStopState();
        m_CurrentStep = "9_1";
    }

    //clickGo
    public void StartGo()
    {
        // Starts the game state in guide mode.
        BaseStateManager.Instance().DoGameStateStart((byte)GameMode.GAME_MODE_GUIDE);
    }

    /// <summary>
    /// Fetches the master from CharacterManager on each call instead of using the cached one, and
    /// puts its controller into the stop state.
    /// </summary>
    private void SetMasterStopState()
    {
        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            Debug.LogError("GuideManager master null");
            return;
        }
        MasterGameController masterGameController = master.gameObject.GetComponent<MasterGameController>();
        if (masterGameController == null)
        {
            Debug.LogError("GuideManager MasterGameController null");
            return;
        }
        masterGameController.SetStopState();
    }

    /// <summary>
    /// Pausing writes a guide-specific main state; ResumeMaster writes Normal back, while ResumeNPC
    /// asks the robot controller to start running again.
    /// </summary>
    private void PauseMaster()
    {
        if(m_masterGameController != null)
        {
            m_masterGameController.m_MainState = MainState.GuideMasterStop;
        }
    }

    private void ResumeMaster()
    {
        if(m_masterGameController != null)
        {
            m_masterGameController.m_MainState = MainState.Normal;
        }
    }

    private void PauseNPC()
    {
        if(m_robotGameController != null)
        {
            m_robotGameController.m_MainState = MainState.GuideNPCStop;
        }
    }

    private void ResumeNPC()
    {
        if(m_robotGameController != null)
        {
            m_robotGameController.ReStartGo();
        }
    }

    /// <summary>
    /// Allows or forbids guided movement on the master's controller; logs and does nothing if the
    /// master or controller is missing.
    /// </summary>
    public void CheckMasterMove(bool flag)
    {
        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            Debug.LogError("GuideManager master null");
            return;
        }
        MasterGameController masterGameController = master.gameObject.GetComponent<MasterGameController>();
        if (masterGameController == null)
        {
            Debug.LogError("GuideManager MasterGameController null");
            return;
        }
        masterGameController.SetGuideAllowMove(flag);
    }

    /// <summary>
    /// Only during steps 3_1, 3_2_Description and 3_3 does input also restart the robot. The master
    /// always loses guided movement and resumes, and listeners get the current step with false.
    /// </summary>
    public void OnMasterInput()
    {
        if (m_CurrentStep == "3_1" || m_CurrentStep == "3_2_Description" || m_CurrentStep == "3_3")
        {
            ResumeNPC();
        }
        CheckMasterMove(false);
        ResumeMaster();
        if (OnStepChange != null)
        {
            OnStepChange(m_CurrentStep,false);
        }
    }

    /// <summary>
    /// Has the master pick up the guide item and places the Player 10 units ahead of the master in
    /// z, at x -1.6 and y 0.1, then starts it running.
    /// </summary>
    private void GetItem()
    {
        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            Debug.LogError("GuideManager master null");
            return;
        }
        MasterGameController masterGameController = master.gameObject.GetComponent<MasterGameController>();
        if (masterGameController != null)
        {
            masterGameController.GuideGetItem();
        }

        Player player = CharacterManager.Instance().GetCharacter(PlayerID) as Player;
        if (player != null)
        {
            player.transform.position = new Vector3(-1.6f, 0.1f, master.transform.position.z + 10);
            PlayerGameController playerGameController = player.gameObject.GetComponent<PlayerGameController>();
            if (playerGameController != null)
            {
                playerGameController.StartGo();
            }
        }
    }

    /// <summary>
    /// Level 1 and the m_GameStaticFlag case show nothing and leave m_levelUpFlag as it is;
    /// otherwise a level-up UI is created and kept across scene loads by DontDestroyOnLoad.
    /// </summary>
    public void  UpdateLevel(byte level)
    {
        if (level == 1 || m_GameStaticFlag == true)
        {
            return;
        }
        GameObject prefab_LevelupUI1 = Utility.CreateGameObjectFromPrefab("UI/Prefabs/LevelupUI");
        if (prefab_LevelupUI1 != null)
        {
            DontDestroyOnLoad(prefab_LevelupUI1);
            LevelUpUI levelUI1 = prefab_LevelupUI1.GetComponent<LevelUpUI>();
            if (levelUI1 != null)
            {
                levelUI1.SetLevel(level);
            }
        }

        m_levelUpFlag = false;
    }

    void Start()
    {
        StartCoroutine(InitGiftData());
    }

    /// <summary>
    /// Paths containing "://" are fetched through WWW and the coroutine waits for it; plain paths
    /// are read synchronously with File. Only the first RECORDS/RECORD node is used, and every
    /// field in it must exist and parse as a number.
    /// </summary>
    public IEnumerator InitGiftData()
    {
        string filePath = Utility.GetFilePath("cfg_guiderewardconfig.xml");
        string result = string.Empty;
        if (filePath.Contains("://"))
        {
            WWW www = new WWW(filePath);
            yield return www;
            result = www.text;
        }
        else
        {
            result = File.ReadAllText(filePath);
        }
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(result);
        
        XmlNode config = xmlDoc.SelectSingleNode("RECORDS/RECORD");
        guideRewardCfg.cfg_RMB = int.Parse(config.SelectSingleNode("cfg_RMB").InnerText);
        guideRewardCfg.cfg_Gold = int.Parse(config.SelectSingleNode("cfg_Gold").InnerText);
        guideRewardCfg.cfg_Exp = int.Parse(config.SelectSingleNode("cfg_Exp").InnerText);
        guideRewardCfg.cfg_maleItem1 = uint.Parse(config.SelectSingleNode("cfg_maleItem1").InnerText);
        guideRewardCfg.cfg_maleItem2 = uint.Parse(config.SelectSingleNode("cfg_maleItem2").InnerText);
        guideRewardCfg.cfg_maleItem3 = uint.Parse(config.SelectSingleNode("cfg_maleItem3").InnerText);
        guideRewardCfg.cfg_femaleItem1 = uint.Parse(config.SelectSingleNode("cfg_femaleItem1").InnerText);
        guideRewardCfg.cfg_femaleItem2 = uint.Parse(config.SelectSingleNode("cfg_femaleItem2").InnerText);
        guideRewardCfg.cfg_femaleItem3 = uint.Parse(config.SelectSingleNode("cfg_femaleItem3").InnerText);
    }

    /// <summary>
    /// Sex 1 gets the first male item and sex 2 the first female item; any other value sends
    /// nothing.
    /// </summary>
    public void DressGifts()
    {
        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            Debug.LogError("GuideManager master null");
            return;
        }
        byte nSex = master.GetSex();
        uint nAccoutId = master.GetAccountID();
        if (nSex == 1)
        {
            DressGift(nAccoutId, guideRewardCfg.cfg_maleItem1);
        }
        else if (nSex == 2)
        {
            DressGift(nAccoutId, guideRewardCfg.cfg_femaleItem1);
        }
    }
    /// <summary>
    /// Message fields go between SendBegin and SendEnd in this order: account ID, then dress ID.
    /// </summary>
    private void DressGift(uint nAccountID , uint dressId)
    {
        SocketMessage.SendBegin("login", 20009);
        SocketMessage.SendUint(nAccountID);
        SocketMessage.SendUint(dressId);
        SocketMessage.SendEnd();
    }

    /// <summary>
    /// Only index 1 maps to an item; other indexes and sexes return an empty string.
    /// </summary>
    public string GetIconImageName(byte bSex,int i)
    {
        string iconName = string.Empty;
        switch (bSex)
        {
            case 1:
                switch (i)
                {
                    case 1:
                        iconName = ItemTemplateMgr.Instance().GetIconImageName(guideRewardCfg.cfg_maleItem1);
                        break;
                    default:
                        break;
                }
                break;
            case 2:
                switch (i)
                {
                    case 1:
                        iconName = ItemTemplateMgr.Instance().GetIconImageName(guideRewardCfg.cfg_femaleItem1);
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
        Debug.Log("GetIconImageName " + iconName);
        return iconName;
    }

    /// <summary>
    /// The template starts as an empty ItemTemplate, so unmatched sex or index values read the name
    /// of that empty template; a lookup that returns null gives an empty string.
    /// </summary>
    public string GetGiftName(byte nSex, int i)
    {
        string giftName = string.Empty;
        ItemTemplate tempTittle = new ItemTemplate();
        switch (nSex)
        {
            case 1:
                switch (i)
                {
                    case 1:
                        tempTittle = ItemTemplateMgr.Instance().GetItemData(guideRewardCfg.cfg_maleItem1);
                        break;
                    default:
                        break;
                }
                break;
            case 2:
                switch (i)
                {
                    case 1:
                        tempTittle = ItemTemplateMgr.Instance().GetItemData(guideRewardCfg.cfg_femaleItem1);
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;

        }
        if (tempTittle != null)
        {
            giftName = tempTittle.GetItemName();
        }
        Debug.Log("GetGiftName " + giftName);
        return giftName;
    }

    /// <summary>
    /// Formats the configured amount, which stays 0 until InitGiftData has finished.
    /// </summary>
    public string GetGoldText()
    {
        return guideRewardCfg.cfg_Gold.ToString();
    }

    public string GetRMBText()
    {
        return guideRewardCfg.cfg_RMB.ToString();
    }
    /// <summary>
    /// Delays guided movement by 0.3 seconds after a touch.
    /// </summary>
    IEnumerator CheckMoveLater()
    {
        yield return new WaitForSeconds(0.3f);
        Debug.Log(" CheckMoveLater ");
        CheckMasterMove(true);
    }

    /// <summary>
    /// At "0_1" a white camera-fade overlay is added and faded to half, with FadeOut as the
    /// callback; the later CameraFadeTo calls fade this overlay. At 3_1 and 3_3 a voice line plays,
    /// and every step other than "0_1" re-enables movement after the delay.
    /// </summary>
    public void OnGoOnTouchCollider()
    {
        if (m_CurrentStep == "0_1")
        {
            Texture2D tex = iTween.CameraTexture(Color.white);
            iTween.CameraFadeAdd(tex);
            iTween.CameraFadeTo(iTween.Hash("amount", 0.5f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "FadeOut"));
        }
        else if (m_CurrentStep == "3_1")
        {
            AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_GUIDE_5, SEX.FEMALE);
            StartCoroutine(CheckMoveLater());
        }
        else if (m_CurrentStep == "3_3")
        {
            AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_GUIDE_6, SEX.FEMALE);
            StartCoroutine(CheckMoveLater());
        }
        else
        {
            StartCoroutine(CheckMoveLater());
        }
    }

    /// <summary>
    /// Linear search among "StepBorn"-tagged objects; returns the first with a matching name, or
    /// null.
    /// </summary>
    private GameObject GetGuideBornPoint(string aname)
    {
        GameObject[] ttt = GameObject.FindGameObjectsWithTag("StepBorn");
        foreach (GameObject temp in ttt)
        {
            if (temp.name == aname)
            {
                return temp;
            }
        }
        return null;
    }

    /// <summary>
    /// Callback of the fade-to-dark calls. Each call flips between two modes: if the main camera
    /// was active, the guide camera takes over, root motion turns on and avatars become parents;
    /// otherwise the reverse. The step then decides how characters are staged, and a fade back to
    /// clear calls FadeIn, except at "5_0_killBoss", which ends at "9_1" without fading back.
    /// </summary>
    void FadeOut()
    {
        //check to change camera
        if (m_master == null || m_robot == null || m_GuideCameraScript == null 
            || m_MasterAvatar == null || m_NPCAvatar == null)
        {
            Debug.LogError("FadeOut null error");
            return;
        }
        Debug.Log("FadeOut");

        // The mode is read from the main camera's state, so each FadeOut undoes the previous one;
        // the step chain relies on this alternation to know which camera is active.
        bool flag = m_mainCamera.activeSelf;
        m_GuideCamera.SetActive(flag);
        m_mainCamera.SetActive(!flag);

        m_master.SetAnimatorRootMotion(flag);
        m_robot.SetAnimatorRootMotion(flag);
        
        SwitchMasterParent(flag);
        SwitchNPCParent(flag);

        // "0_1" puts both characters into their on-the-car state with weapons off, and the guide
        // camera follows the car.
        if (m_CurrentStep == "0_1")// prepare for 0_2 step //real step 1
        {
            m_master.SwitchWeaponJoint(false);
            m_robot.SwitchWeaponJoint(false);

            m_master.SetCharacterGuideOnTheCarPlayer(true);
            m_robot.SetCharacterGuideOnTheCarNpc(true);

            m_GuideCameraScript.SetGuideOnTheCar(true);
        }
        // "0_5_MasterGuideOp" aims the game camera at the master, ends follow mode, restarts the
        // master and moves the robot 1.6 to the left of where it stands, off the car.
        if (m_CurrentStep == "0_5_MasterGuideOp")//prepare for 2_1 //real step 2 ,master step one over;
        {
            m_master.SwitchWeaponJoint(true);
            if (m_NPCShadow != null)
            {
                m_NPCShadow.gameObject.SetActive(false);
            }

            BaseStateManager.Instance().ChangeCameraView(m_master);
            m_master.SetCharacterGuideFollow(false);
            m_masterGameController.ReStartGo();

            m_TempPt = m_robot.transform.position;
            m_TempPt.x -= 1.6f;
            m_robot.transform.position = m_TempPt;
            m_robot.SetCharacterGuideOnTheCarNpc(false);
        }
        else if (m_CurrentStep == "3_0MasterNpcRunTogether")
        {
            m_robot.SwitchWeaponJoint(true);
            if (m_NPCShadow != null)
            {
                m_NPCShadow.gameObject.SetActive(true);
            }
            // The master avatar goes to the third born point, the robot avatar 0.6 to its left,
            // and the guide camera to the point; both characters then start the run-together
            // animation.
            GameObject thirdGuideBorn = GetGuideBornPoint("StepBornPoint3(Clone)");
            if (thirdGuideBorn != null)
            {
                m_GuideBornPt = thirdGuideBorn.transform.position;
                m_MasterAvatar.position = m_GuideBornPt;
                m_TempPt = m_GuideBornPt;
                m_TempPt.x -= 0.6f;
                m_NPCAvatar.position = m_TempPt;
                m_TempPt = m_GuideBornPt;
                m_GuideCamera.transform.position = m_TempPt;

                //start run
                m_master.SetCharacterGuideRunTogetherPlayer(true);
                m_robot.SetCharacterGuideRunTogetherNpc(true);
                m_GuideCameraScript.SetRunTogether(true);
            }
            else 
            {
                Debug.LogError("FadeOut BornPt null");
            }
        }
        else if (m_CurrentStep == "3_0_NPCRunSay")
        {
            //continue master run.
            m_master.SetCharacterGuideRunTogetherPlayer(false);
            // Ends the run together and restarts both characters, with the robot placed 1.6 left
            // of and 6 ahead in z of the master.
            m_robot.SetCharacterGuideRunTogetherNpc(false);
            m_masterGameController.ReStartGo();

            // After this FadeOut the avatars are children again, so zeroing their local positions
            // puts them back on their characters.
            m_MasterAvatar.transform.localPosition = Vector3.zero;
            m_TempPt = m_master.transform.position;
            m_TempPt.x -= 1.6f;
            m_TempPt.z += 6;
            m_robot.transform.position = m_TempPt;

            m_NPCAvatar.transform.localPosition = Vector3.zero;
            m_robotGameController.ReStartGo();
        }
        else if (m_CurrentStep == "4_0_showBoss")//show boss let master run to kill boss
        {
            //prepare for 4_0_showBoss
            GameObject fourthGuideBorn = GetGuideBornPoint("StepBornPoint4(Clone)");
            // The master avatar goes to the fourth born point; SetGuideBoss turns the camera to
            // the boss and the robot stands 1.6 left of the point.
            if (fourthGuideBorn != null)
            {
                m_GuideBornPt = fourthGuideBorn.transform.position;
                m_MasterAvatar.position = m_GuideBornPt;

                SetGuideBoss(fourthGuideBorn);

                m_TempPt = fourthGuideBorn.transform.position;
                m_TempPt.x -= 1.6f;
                m_robot.transform.position = m_TempPt;

                m_GuideCameraScript.SetGuideBossShow(true);
            }
            else
            {
                Debug.LogError("FadeOut BornPt null");
            }
        }
        else if (m_CurrentStep == "5_0_killBoss")
        {
            // Ending the guide here skips the fade back, so FadeIn is not called for this step.
            m_CurrentStep = "9_1";
            return;
        }

        iTween.CameraFadeTo(iTween.Hash("amount", 0f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "FadeIn"));
    }

    /// <summary>
    /// Callback for fades that stage a step without switching cameras; like FadeOut it fades back
    /// to clear with FadeIn as the callback.
    /// </summary>
    void FadeOut2()
    {
        if (m_master == null || m_robot == null || m_GuideCameraScript == null)
        {
            Debug.LogError("FadeOut null error");
            return;
        }

        Debug.Log("FadeOut2 " + m_CurrentStep);
        if (m_CurrentStep == "0_2_NPCGuideOpSay")// 2nd step over switch to step 3 //real step 1=>2
        {
            m_robot.SwitchWeaponJoint(false);
            AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_GUIDE_3, SEX.FEMALE);

        }
        // Aims the game camera at the master, starts the game state in guide mode and freezes both
        // characters, then puts the master into follow mode with the guide camera at the first
        // born point.
        if (m_CurrentStep == "0_3_NPCSayFollow")//real step 2 
        {
            BaseStateManager.Instance().ChangeCameraView(m_master);
            BaseStateManager.Instance().DoGameStateStart((byte)GameMode.GAME_MODE_GUIDE);
            PauseMaster();
            PauseNPC();
            m_master.Idle();

            m_GuideCamera.transform.position = m_GuideBornPt;

            m_GuideCameraScript.SetGuideFollow(true);

            m_master.SetCharacterGuideOnTheCarPlayer(false);

            m_master.SetCharacterGuideFollow(true);
        }
        else if (m_CurrentStep == "5_0_killBoss")
        {
            // Needs m_GuideBossAnimator, set by SetGuideBoss during "4_0_showBoss".
            m_GuideCamera.transform.position = m_master.transform.position;
            m_GuideCameraScript.SetRunToBoss(true);
            m_master.SetCharacterGuideRunToBoss(true);
            m_GuideBossAnimator.SetBool("GuideDiablo1Show", false);
        }
        iTween.CameraFadeTo(iTween.Hash("amount", 0f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "FadeIn"));
    }
    /// <summary>
    /// Callback after a fade back to clear; starts the coroutine for the current step, and steps
    /// not listed here do nothing.
    /// </summary>
    void FadeIn()
    {
        Debug.Log("FadeIn");
        if (m_CurrentStep == "0_1")
        {
            StartCoroutine(PlayFistGuideAnimation());
        }
        else if (m_CurrentStep == "0_2_NPCGuideOpSay")
        {
            StartCoroutine(NPCSayFollowMe());
        }
        else if (m_CurrentStep == "0_3_NPCSayFollow")
        {
            StartCoroutine(MasterSayFollow());
        }
        else if (m_CurrentStep == "3_0MasterNpcRunTogether")//prepare fo 3_0MasterNpcRunTogether play masterAnimation run and npcSay
        {
            StartCoroutine(MasterNpcRunOperation());
        }
        else if (m_CurrentStep == "4_0_showBoss")
        {
            StartCoroutine(ShowBossOperation());
        }
        else if (m_CurrentStep == "5_0_killBoss")
        {
            StartCoroutine(MasterKillBossOperation());
        }
    }
    IEnumerator PlayFistGuideAnimation()
    {
        // The time is stored before the step so it is already available when OnStepChange fires.
        // After 2.5 seconds the 9900 block and enemy hide and the 9901 block appears; 1 second
        // later the step moves to "0_2_NPCGuideOp" with 2 seconds.
        m_StepTimeDic["0_2_NPCFisrtTalk"] = 3f;
        m_CurrentStep = "0_2_NPCFisrtTalk";//trigger below show
        AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_GUIDE_1, SEX.FEMALE);
        yield return new WaitForSeconds(2.5f);
        if(m_9900Block != null  && m_9900Enemy != null && m_9901Block)
        {
            m_9900Block.SetActive(false);
            m_9900Enemy.SetActive(false);
            m_9901Block.SetActive(true);
        }
        yield return new WaitForSeconds(1f);

        m_StepTimeDic["0_2_NPCGuideOp"] = 2f;
        m_CurrentStep = "0_2_NPCGuideOp";
        AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_GUIDE_2, SEX.FEMALE);
        yield return new WaitForSeconds(1f);
    }

    public void NPCTouchStep5()
    {
        //5 step touch npc
        if (m_CurrentStep == "0_2_NPCGuideOp")
        {
            // Acts only at "0_2_NPCGuideOp", so repeated touches do nothing after the first.
            m_CurrentStep = "0_2_NPCGuideOpSay";
            iTween.CameraFadeTo(iTween.Hash("amount", 0.8f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "FadeOut2"));
        }
    }

    /// <summary>
    /// Holds "0_3_NPCSayFollow" for 2 seconds before the FadeOut2 that puts the master into follow
    /// mode.
    /// </summary>
    IEnumerator NPCSayFollowMe()
    {
        m_StepTimeDic["0_3_NPCSayFollow"] = 2f;
        m_CurrentStep = "0_3_NPCSayFollow";//trigger below show
        yield return new WaitForSeconds(2f);
        iTween.CameraFadeTo(iTween.Hash("amount", 0.5f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "FadeOut2"));
    }

    /// <summary>
    /// Holds "0_4_MasterSayFollow" for 2 seconds, then fades with FadeOut, which runs its
    /// "0_5_MasterGuideOp" branch.
    /// </summary>
    IEnumerator MasterSayFollow()
    {
        m_CurrentStep = "0_4_MasterSayFollow";
        yield return new WaitForSeconds(2f);

        m_CurrentStep = "0_5_MasterGuideOp";
        iTween.CameraFadeTo(iTween.Hash("amount", 0.1f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "FadeOut"));
    }

    /// <summary>
    /// Holds "3_0_NPCRunSay" for 3 seconds with its voice line; the next FadeOut runs the
    /// "3_0_NPCRunSay" branch, which restarts both characters.
    /// </summary>
    IEnumerator MasterNpcRunOperation()
    {
        m_StepTimeDic["3_0_NPCRunSay"] = 3f;
        m_CurrentStep = "3_0_NPCRunSay";//trigger below show.
        AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_GUIDE_4, SEX.FEMALE);
        yield return new WaitForSeconds(3f);

        iTween.CameraFadeTo(iTween.Hash("amount", 0.1f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "FadeOut"));
    }

    /// <summary>
    /// Starts the run to the boss, and after 2 seconds detaches the guide camera from its parent
    /// and starts a 2-second fade whose FadeOut ends the guide at "9_1".
    /// </summary>
    IEnumerator MasterKillBossOperation()
    {
        m_master.SetCharacterGuideRunToBoss(true);
        m_GuideCameraScript.SetRunToBoss(true);
        yield return new WaitForSeconds(2f);

        m_GuideCamera.transform.parent = null;
        iTween.CameraFadeTo(iTween.Hash("amount", 0.8f, "time", 2f, "oncompletetarget", gameObject, "oncomplete", "FadeOut"));
    }
    /// <summary>
    /// Shows the boss for 3 seconds, then sets "5_0_killBoss" so the FadeOut2 callback starts the
    /// run to the boss.
    /// </summary>
    IEnumerator ShowBossOperation()
    {
        yield return new WaitForSeconds(3f);
        m_CurrentStep = "5_0_killBoss";
        if (m_master != null)
        {
            m_master.Idle();
        }
        iTween.CameraFadeTo(iTween.Hash("amount", 0.5f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "FadeOut2"));
        
    }

    /// <summary>
    /// Without a time stored for "3_2" the description step is never reached and movement is not
    /// re-enabled here.
    /// </summary>
    IEnumerator Show3_2DescriptionLater()
    {
        if (m_StepTimeDic.ContainsKey("3_2"))
        {
            yield return new WaitForSeconds(m_StepTimeDic["3_2"]);
            m_CurrentStep = "3_2_Description";
            CheckMasterMove(true);
        }
        else
        {
            yield break;
        }
    }

    /// <summary>
    /// Stops the run to the boss and root motion, and removes the Player with PlayerID.
    /// </summary>
    public void OnGiftOk()
    {
        m_master.SetCharacterGuideRunToBoss(false);
        m_master.SetAnimatorRootMotion(false);
        m_GuideCameraScript.SetRunToBoss(false);
        CharacterManager.Instance().DestroyCharacter(PlayerID);
    }

    /// <summary>
    /// Creates the guide UI on first use; if creation fails the step is only logged.
    /// </summary>
    public void ShowGuideUIAfter(string step , bool show)
    {
        if (InitGuideUI())
        {
            m_GuideUIModelAfter.SetStepUI(step, show);
        }
        Debug.Log("ShowGuideUIAfter " + step);
    }

    /// <summary>
    /// Returns true if the UI already exists or was just created with its GuideUIModelAfter
    /// component; false if the prefab or component is missing.
    /// </summary>
    public bool InitGuideUI()
    {
        if (m_GuideUIModelAfter == null)
        {
            GameObject prefabGuideUIAfter = Utility.CreateGameObjectFromPrefab(s_strGameTutorialAfterPreafab);
            if (prefabGuideUIAfter != null)
            {
                // The UI becomes a child of this manager's object.
                prefabGuideUIAfter.transform.parent = transform;
                m_GuideUIModelAfter = prefabGuideUIAfter.GetComponent<GuideUIModelAfter>();
                if(m_GuideUIModelAfter == null)
                {
                    Debug.LogError("m_GuideUIModelAfter null");
                    return false;
                }
                return true;
            }
            else
            {
                Debug.LogError("guideUIafter gameObject null");
                return false;
            }
        }
        return true;
    }

    //destroy guide trigger
    public void DestroyGuideUI()
    {
        // Destroy takes effect at the end of the frame; afterwards Unity's null check on the field
        // is true, so InitGuideUI would build a new instance.
        if (m_GuideUIModelAfter != null)
        {
            Debug.Log("Destroy m_GuideUIModelAfter");
            Destroy(m_GuideUIModelAfter.gameObject);
        }
    }

    /// <summary>
    /// The boss is looked up at "Enermy/Diablo1-3(Clone)" under the grandparent of the born point.
    /// The guide camera moves to the boss and the animator's "GuideDiablo1Show" flag is set, which
    /// FadeOut2 clears at "5_0_killBoss".
    /// </summary>
    void SetGuideBoss(GameObject fourthGuideBorn)
    {
        if (fourthGuideBorn != null)
        {
            GameObject GuideBoss = fourthGuideBorn.transform.parent.transform.parent.FindChild("Enermy/Diablo1-3(Clone)").gameObject;
            if (GuideBoss != null)
            {
                m_GuideCamera.transform.position = GuideBoss.transform.position;
                m_GuideBossAnimator = GuideBoss.GetComponent<Animator>();
                if(m_GuideBossAnimator != null)
                {
                    m_GuideBossAnimator.SetBool("GuideDiablo1Show", true);
                }
            }
            else
            {
                Debug.LogError("guide boss null");
            }
        }
    }

    /// <summary>
    /// Does nothing until the guide UI has been created.
    /// </summary>
    public void CloseOneVOnePrepareTip()
    {
        if (m_GuideUIModelAfter != null)
        {
            m_GuideUIModelAfter.CloseOneVOnePrepareTip();
        }
    }
}
