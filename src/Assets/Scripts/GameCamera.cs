/*
 * Extends the base camera manager with reactions to the master's main-state changes. These cover
 * halting the stop tween, crash-up, a tweened flight along a tagged path for the final boss, and a
 * timed approach to the kill-boss spot. Update then runs the per-frame behaviour that matches both
 * the game state and the main state. Every eleventh knife hit shakes the camera.
 */
using UnityEngine;

public class GameCamera : BaseCameraManager
{ 
    /// <summary>
    /// Look offset: the camera aims 1.5 units above the master.
    /// </summary>
    private Vector3 m_face = new Vector3(0, 1.5f, 0);
    private GameObject m_obj;
    private GameObject m_finalBoss;
    private Transform[] m_path;
    float       finalMoveTime = 1f;
    /// <summary>
    /// Seconds for the kill-boss lerp; at 2.0, each frame adds half of its delta time to m_LerpT.
    /// </summary>
    float       killMoveTime = 2.0f;

    /// <summary>
    /// Set on the first GuideNPCStop; from then on, Stop no longer halts the stop tween.
    /// </summary>
    private bool m_isUseGuideArray;
    private Knife m_knife;

    private Transform m_faceTarget;

    protected override void Awake()
    {
        base.Awake();

        m_knife = transform.GetComponent<Knife>();
        if (m_knife == null)
        {
            Debug.LogError("camera object null");
            // Without a Knife, the hit handler is never subscribed.
            return;
        }
        m_knife.onKnifHit += onKnifHit;
    }
    
    private void OnDrawGizmos()
    {
        if (m_path != null)
        {
            iTween.DrawPath(m_path);
        }
    }

    protected override void onMasterMainStateChange(MainState state)
    {
        base.onMasterMainStateChange(state);

        if (state == MainState.Stop)
        {
            // The stop tween is halted only when the game is not won and the guide path has not
            // been used.
            if (m_rc != null && m_rc.m_isWin == false && m_isUseGuideArray == false)
            {
                stopTween(m_stopArray);
            }
        }
        else if (state == MainState.CrashUp)
        {
            if (m_rc != null)
            {
                CrashUp(m_rc.m_CrashUpStart, m_rc.m_CrashUpTarget);
            }
        }
        else if (state == MainState.FinalBoss)
        {
            SetFinalBoss();
        }
        else if (state == MainState.KillBoss)
        {
            SetKillBoss();
        }
        else if (state == MainState.GuideNPCStop)
        {
            if (!m_isUseGuideArray)
            {
                m_isUseGuideArray = true;
            }
           
        }
    }

    protected override void Update()
    {
        base.Update();

        if (m_rc == null)
        {
            return;
        }

        // Crash-up motion is updated only while gaming; the final follow and boss approach run
        // only after the final is passed.
        if (m_GameState == GameState.GAMING)
        {
            switch (m_state)
            {
                case MainState.CrashUp:
                    {
                        CrashUpState();
                    }
                    break;
            }
        }
        else if (m_GameState == GameState.PASSFINAL)
        {
            switch (m_state)
            {
                case MainState.Final:
                    {
                        followState();
                        break;
                    }

                case MainState.KillBoss:
                case MainState.InBoss:
                    {
                        KillBossState();
                        break;
                    }
            }
        }
        else if (m_GameState == GameState.STARTGO)
        {
            if (m_state == MainState.GuideNPCShowRun)
            {
                followState();
            }
        }
    }

    private void tweenTrans(Transform[] inputPath)
    {
        if (inputPath.Length == 0)
        {
            return;
        }

        // The path is kept so OnDrawGizmos can show it in the editor.
        m_path = inputPath;
        // With a controller, both the camera object and this object follow the path, and the
        // camera looks at m_faceTarget. Otherwise, the camera alone takes 5 seconds and looks at a
        // fixed point.
        if (m_rc != null)
        {
            iTween.MoveTo(m_CameraObj, iTween.Hash("path", inputPath, "time", finalMoveTime, "looktarget", m_faceTarget, "looktime",
                0.1, "easetype", "easeInOutSine"));

            iTween.MoveTo(gameObject, iTween.Hash("path", inputPath, "time", finalMoveTime,
                "easetype", "easeInOutSine"));
        }
        else
        {
            iTween.MoveTo(m_CameraObj, iTween.Hash("path", inputPath, "time", 5, "looktarget",
                new Vector3(0, 2, 15), "looktime", 0.1, "easetype", "easeOutCubic"));
        }
    }

    private void KillBossState()
    {
        // Clamp01 holds the camera at the target once reached; at 60 frames per second with
        // killMoveTime 2, that takes about 120 frames.
        m_LerpT = Mathf.Clamp01(m_LerpT + Time.smoothDeltaTime / killMoveTime);
        transform.position = Vector3.Lerp(m_LerpStart, m_LerpTarget, m_LerpT);
        if (m_CameraObj != null)
        {
            m_CameraObj.transform.position = transform.position;
        }
        SmoothLookAt();
    }

    private void SetFinalBoss()
    {
        GameObject[] go = GameObject.FindGameObjectsWithTag("CameraPathPt");
        if (go.Length == 0)
        {
            return;
        }

        Transform[] pathTemp = new Transform[go.Length];

        //摄像机插值点按照帧顺序排列
        for (int i = 0; i < go.Length; ++i)
        {
            // The sixth character of each name is a 1-based slot, so a '3' there goes to index 2.
            // Slots outside the array are skipped, leaving null entries, and int.Parse throws if
            // that character is not a digit.
            int nNum = int.Parse(go[i].name.Substring(5, 1));
            nNum = nNum - 1;
            if (nNum >= 0 && nNum < go.Length)
            {
                pathTemp[nNum] = go[i].transform;

            }
        }

        m_faceTarget = m_rc.transform.FindChild("Avatar/Bip/Effect01");
        if (m_faceTarget == null)
        {
            Debug.LogError("m_faceTarget == null");
        }
        tweenTrans(pathTemp);
    }

    private void SetKillBoss()
    {
        // Detaching lets the camera object be placed in world space independent of its parent.
        m_CameraObj.transform.parent = null;
        m_LerpStart = transform.position;
        m_finalBoss = GameObject.FindWithTag("RoadFinalBoss");

        if (m_finalBoss != null)
        {
            // Stops 6 units behind and 3 above the boss; with no boss, it stops 12 units ahead at
            // x 0 and height 3.8.
            m_LerpTarget = m_finalBoss.transform.position + Vector3.back * 6 + Vector3.up * 3.0f;
            Debug.Log(m_LerpTarget + " " + m_LerpStart);
        }
        else
        {
            Vector3 temp = transform.position;
            temp.x = 0;
            temp.y = 3.8f;
            temp.z += 12.0f;

            m_LerpTarget = temp;
            Debug.Log("GameCamera SetkillBoss m_finalBoss null, this is temply");
        }

        // Restarts the lerp that KillBossState advances.
        m_LerpT = 0.0f;
    }

    private void SmoothLookAt()
    {
        if (m_CameraObj == null)
        {
            return;
        }
        Transform obj = CharacterManager.Instance().GetMaster().gameObject.transform;
        Vector3 relation = obj.position + m_face - transform.position;
        Quaternion toQuat = Quaternion.LookRotation(relation, Vector3.up);
        // Turns part of the way each frame toward the master rather than snapping.
        m_CameraObj.transform.rotation = Quaternion.Lerp(
            m_CameraObj.transform.rotation, toQuat, rotationSmooth * Time.smoothDeltaTime / killMoveTime);
    }

    private void onKnifHit(int hits, Vector2 pos, Vector2 direction,Vector3 knifePos)
    {
        // Shakes on hit counts 11, 22, 33 and so on.
        if ((hits % 11) == 0)
        {
            CrashBackShake();
        }
    }
}
