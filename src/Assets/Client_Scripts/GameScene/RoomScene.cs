/*
 * Builds the room scene and places characters in it. Create first lets the base class find or make
 * the scene root. It then loads the room map under that root and resolves named child nodes for
 * four born slots, six show positions and a show camera. It places the local player's character,
 * loads the room UI prefab and hands its RoomSocket to RoomUIModel. CharacterBorn is the one path
 * that moves a character onto a born slot and attaches the controller for its type. The
 * show-position and show-camera accessors read what Create stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomScene : Scene
{
    UnityEngine.GameObject m_MapObject = null;
    UnityEngine.GameObject m_ShowCameraObj = null;

    private RoomSocket roomSocket = null;
    private uint nRoomID;
    private byte nGameMode;
    private UnityEngine.GameObject m_UIObject = null;
    private UnityEngine.GameObject m_RoomPanel = null;
    private UnityEngine.GameObject m_SettingButton = null;
    private UnityEngine.GameObject m_CountDown = null;
    private RoomScene _RoomSceneModel = null;
    private string s_strUIPreafab = "UI/Prefabs/Room/RoomUI";

    /// <summary>
    /// Sized from the static name arrays, so there are four born joints and six show positions;
    /// Create fills them in the same index order as the names.
    /// </summary>
    Transform[] m_BornTransforms = new Transform[s_strBornJoints.Length];
    Transform[] m_ShowPosTransforms = new Transform[s_strShowPosJoints.Length];
    private static string[] s_strBornJoints = new string[] { "Born0", "Born1", "Born2", "Born3" };
    private static string[] s_strShowPosJoints = new string[] { "ShowPos0", "ShowPos1", "ShowPos2", "ShowPos3", "ShowPos4", "ShowPos5" };
    private static string s_strShowCameraName = "ShowCamera";

    public override void Create()
    {
        // Runs first so that m_SceneObject exists before the map is parented under it.
        base.Create();

		m_MapObject = Utility.CreateGameObjectFromPrefab("Scene/Prefabs/room");

        if (m_MapObject != null)
        {
            m_MapObject.transform.parent = m_SceneObject.transform;

            for (int i = 0; i < s_strBornJoints.Length; ++ i)
            {
                m_BornTransforms[i] = Utility.FindChildFromRoot(m_MapObject.transform, s_strBornJoints[i]);

                // A missing joint is replaced by an empty object at the world origin, parented to
                // the map, so later lookups get a transform rather than null; the error log is the
                // only sign.
                if (m_BornTransforms[i] == null)
                {
                    m_BornTransforms[i] = new GameObject(s_strBornJoints[i]).transform;
                    m_BornTransforms[i].parent = m_MapObject.transform;
                    Debug.LogError("Can't find Born" + i + " in room!");
                }
            }

            for (int i = 0; i < s_strShowPosJoints.Length; ++i)
            {
                m_ShowPosTransforms[i] = Utility.FindChildFromRoot(m_MapObject.transform, s_strShowPosJoints[i]);

                if (m_ShowPosTransforms[i] == null)
                {
                    m_ShowPosTransforms[i] = new GameObject(s_strShowPosJoints[i]).transform;
                    m_ShowPosTransforms[i].parent = m_MapObject.transform;
                    Debug.LogError("Can't find ShowPos" + i + " in room!");
                }
            }

            Transform showCameraTm = Utility.FindChildFromRoot(m_MapObject.transform, s_strShowCameraName);

            if (showCameraTm != null)
            {
                m_ShowCameraObj = showCameraTm.gameObject;
            }
            else
            {
                m_ShowCameraObj = new GameObject(s_strShowCameraName);
                m_ShowCameraObj.AddComponent<Camera>();
                m_ShowCameraObj.transform.parent = m_MapObject.transform;
                m_ShowCameraObj.SetActive(false);
                Debug.LogError("Can't find " + s_strShowCameraName + " in room!");
            }

            // The local player's character is placed at its own born slot as soon as the map
            // exists.
            Master firstMaster = CharacterManager.Instance().GetMaster();

            if (firstMaster != null)
                CharacterBorn(firstMaster, firstMaster.GetBornPos());
        }

        CharacterManager.Instance().ClearDisconnectPlayers();

        m_UIObject = Utility.CreateGameObjectFromPrefab(s_strUIPreafab);

        if (m_UIObject == null)
        {
            Debug.LogError(string.Format("roomui obj is null,strres[{0}]", s_strUIPreafab));
            return;
        }

        RoomUIModel ui = m_UIObject.GetComponent<RoomUIModel>();

        roomSocket = m_UIObject.GetComponent<RoomSocket>();

        // Both components must be on the UI prefab. If either is missing, Create stops here, so
        // the UI is never initialised and the background music does not start.
        if (roomSocket == null || ui == null)
        {
            Debug.LogError(string.Format("roomSocket or roomuimodel is null"));
            return;
        }

        if (roomSocket)
        {
            Master firstMaster = CharacterManager.Instance().GetMaster();

            if (firstMaster != null)
            {
                firstMaster.Idle();
                // On first entry the stored room ID is sent through roomSocket. On a return to the
                // room, every known player is placed again at the slot in its PlayerData and set
                // idle, and an extra UI prefab is created.
                if (firstMaster.GetMasterIsFirstEnterRoom())
                {
                    roomSocket.CS_ENTER_ROOM(firstMaster.GetMasterCurRoomID());
                }
                else
                {
                    Dictionary<uint, Player> players = CharacterManager.Instance().GetPlayers();

                    foreach (KeyValuePair<uint, Player> pair in players)
                    {
                        Player player = pair.Value;

                        if (player != null)
                        {
                            PlayerRoomController controller = player.GetController() as PlayerRoomController;
                            PlayerData pd = player.GetCharacterData() as PlayerData;
                            CharacterBorn(player, pd.byBornPos);
                            player.Idle();
                        }
                    }
                    Utility.CreateGameObjectFromPrefab("UI/Prefabs/UIFastChongZhi");
                }
            }
        }

        ui.UIIntialize(roomSocket);

        AudioMgr.Instance().PlayBackGroundMusic(AudioType.AD_HOME);
    }

    public override void Destroy()
    {
        // The map is destroyed before the base call tears down the scene root it is parented
        // under.
        if (m_MapObject != null)
            UnityEngine.Object.DestroyImmediate(m_MapObject);

        base.Destroy();
    }

    public Transform GetShowPosTranform(int iPosNumber)
    {
        // Valid indices are 0 to 5; any index of 6 or more logs an error and returns null.
        if (iPosNumber >= m_ShowPosTransforms.Length)
        {
            Debug.LogError("ShowPos" + iPosNumber + " is over m_ShowPosTransforms number!");
            return null;
        }

        return m_ShowPosTransforms[iPosNumber];
    }

    public void ActiveShowCamera()
    {
        // The main camera's object is switched off before the show camera is switched on, so only
        // the show camera stays active of the two.
        if (Camera.main != null)
            Camera.main.gameObject.SetActive(false);

        m_ShowCameraObj.SetActive(true);
    }

    public Transform GetShowCameraTransform()
    {
        if (m_ShowCameraObj == null)
            return null;

        return m_ShowCameraObj.transform;
    }

    public override void CharacterBorn(Character character, byte nPos)
    {
        // The base call strips any CharController first. A slot of 4 or more gets only that, with
        // no placement and no new controller.
        base.CharacterBorn(character, nPos);

        if (character != null && nPos < m_BornTransforms.Length)
        {
            Transform m_transform = character.gameObject.transform;
            // For example, nPos 2 copies position, scale and rotation from Born2.
            m_transform.position = m_BornTransforms[nPos].transform.position;
            m_transform.localScale = m_BornTransforms[nPos].localScale;
            m_transform.rotation = m_BornTransforms[nPos].rotation;

            switch(character.GetCharaterType())
            {
                case CharacterType.PLAYER:
                case CharacterType.ROBOT:
                    {
                        character.gameObject.AddComponent<PlayerRoomController>();
                    }
                    break;

                case CharacterType.MASTER:
                    {
                        character.gameObject.AddComponent<MasterRoomController>();

                        // The RoomCamera object is looked up by name only when Camera.main exists.
                        // It is pointed at the master and moved to the BornCamera child of the
                        // same born joint, or onto the master's position when that child is
                        // absent.
                        if (Camera.main == null)
                        {
                            Debug.LogError("Main camera is not exist in room!");
                        }
                        else
                        {
                            GameObject cameraObj = GameObject.Find("RoomCamera");

                            if (cameraObj == null)
                            {
                                Debug.LogError("Gameobject 'Camera' is not exist in room scene!");
                            }
                            else
                            {
                                RoomCamera roomCamera = cameraObj.GetComponent<RoomCamera>();

                                if (roomCamera == null)
                                {
                                    Debug.LogError("Main camera has not 'RoomCamera' script in room!");
                                }
                                else
                                {
                                    roomCamera.MasterTransform = character.gameObject.transform;
									Transform cameraTransform = m_BornTransforms[nPos].FindChild("BornCamera");
									if(cameraTransform != null){
										cameraObj.transform.position = cameraTransform.position;
									} else {
										Debug.LogError("Can't find 'BornCamera' node in born node of room scene");
										cameraObj.transform.position = character.gameObject.transform.position;
									}
                                }
                            }
                        }                        
                    }
                    break;
            }
        }
    }

    public void OnSWITCHRoomUI(bool bShow)
    {
        // Does nothing if the UI prefab failed to load in Create.
        if (m_UIObject)
            m_UIObject.SetActive(bShow);
    }
}
