/*
 * Runs a PVE stage's timeline. A start coroutine moves m_GameState through STARTSHOW, STARTGO and
 * GAMING after fixed waits, starts time sync and sends the master's room ID to the socket layer.
 * At the end, UpdateStageResult hides the given UI, waits, sets GAMEOVER and hands every result
 * field to StageMgr.
 */
using System.Collections;
using UnityEngine;

public class PVEGameStateManager : BaseStateManager {

    private Camera m_mainCamera;
    private byte m_gamemode;
    /// <summary>
    /// Seconds held in STARTSHOW; with the 2.5 s STARTGO wait, GAMING begins about 8.5 s after
    /// DoGameStateStart.
    /// </summary>
    private float m_WaitShowTime = 6 /*跑道动画时间*/;

    protected override void Awake()
    {
        base.Awake();
        m_mainCamera = Camera.main;
    }

    public override void DoGameStateStart(byte gamemode)
    {
        m_gamemode = gamemode;
        StartCoroutine(OnGameStateStart(gamemode));
    }
    IEnumerator OnGameStateStart(byte gamemode)
    {
        m_GameState = GameState.STARTSHOW;
        AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_STAGE_START);
        yield return new WaitForSeconds(m_WaitShowTime);

        m_GameState = GameState.STARTGO;
        float waitTime = 2.5f;
        yield return new WaitForSeconds(waitTime);

        m_GameState = GameState.GAMING;

        TimeManager.Instance().StartSync();

        Master master = CharacterManager.Instance().GetMaster();
        // Without a master, the coroutine stops after GAMING is set and sync has started, so no
        // room message is sent.
        if (master == null)
        {
            Debug.LogError("PVEGameScene is create but master is null");
            yield break;
        }

        // The begin, uint and end calls build one message in this order, with the room ID as its
        // only payload.
        SocketMessage.SendBegin("login", 20179u);
        SocketMessage.SendUint(master.GetMasterCurRoomID());
        SocketMessage.SendEnd();
    }
    public void UpdateStageResult(GameObject ui, uint nTime, byte nStar, byte bResult, ushort nStageID, 
        uint nBuffList, uint nGold, byte bRecond, byte bHistoryStar, uint nBlood)
    {
        if (ui != null)
        {
            ui.SetActive(false);
        }

        // A nonzero bResult waits 3.8 s and zero waits 2.0 s before GAMEOVER and the result
        // update.
        if(bResult > 0)
        {
            StartCoroutine(ShowResultUI(3.8f, nTime, nStar, bResult, nStageID, nBuffList, nGold, bRecond, bHistoryStar, nBlood));
        }
        else
        {
            StartCoroutine(ShowResultUI(2.0f, nTime, nStar, bResult, nStageID, nBuffList, nGold, bRecond, bHistoryStar, nBlood));
        }
    }
    IEnumerator ShowResultUI(float waitTime, uint nTime, byte nStar, byte bResult, ushort nStageID,
         uint nBuffList, uint nGold, byte bRecond, byte bHistoryStar, uint nBlood)
    {
        yield return new WaitForSeconds(waitTime);

        m_GameState = GameState.GAMEOVER;
        StageMgr.Instance().UpdateStageResult(nTime, nStar, bResult, nStageID, nBuffList, nGold, bRecond, bHistoryStar, nBlood);
    }
}
