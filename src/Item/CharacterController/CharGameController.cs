/*
 * Drives one runner in a lane-based race: each frame `Controll` picks a movement routine from the
 * current game state and `m_MainState`, and that routine fills `m_move` and hands it to the
 * CharacterController. Sideways moves go through `XInput`, `DoXItem` and `SetVX`. Jumps and slides
 * go through `YInput`, `DoYItem` and `SetVY`. Forward speed comes from `nBaseZSpeed` scaled by a
 * ratio in hundredths of a percent, summed from timed buffers, skills, triggers and flight.
 * Buffers are kept per type in a dictionary and expire through coroutines. Their start and stop
 * hooks change the speed fields, effects, the frozen flag and the invulnerable flag. Distance
 * along z is turned into road indexes, which raise pass-road and final-road callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharGameController : PlayerController
{
    #region event

    /// <summary>
    /// Each event fires from a property setter on every assignment, even when the value does not
    /// change. `onComboSpeedup` receives the combo ratio after it has been multiplied by 100.
    /// </summary>
    public event RoadDataEvent<int> onComboSpeedup;
    public event RoadDataEvent<MainState> onMainStateChange;
    public event RoadDataEvent<uint> onItemUpdate;
    public delegate void ItemEffectEvent(BufferType type, float time, int imageID);
    public event ItemEffectEvent onITemEffect;

    protected void RaiseITemEffect(BufferType type, float time, int imageID)
    {
        if (onITemEffect != null)
        {
            onITemEffect(type, time, imageID);
        }
    }
    #endregion

    #region CharacterParam

    /// <summary>
    /// Holds one list per buffer type. `Initialize` fills it, and every other lookup indexes it
    /// directly, so a type with no entry would throw. Because `AddBuffer` clears a type before
    /// adding, each list normally holds at most one buffer.
    /// </summary>
    protected Dictionary<BufferType, List<Buffer>> m_BufferDictionary = new Dictionary<BufferType, List<Buffer>>();
    protected BaseStateManager m_GameStateManager = null;
    protected GameState m_GameState;
    /// <summary>
    /// Set for one second after the app resumes. During that window `AddBuffer` rejects the three
    /// skill buffer types.
    /// </summary>
    private bool m_IsTimePaused = false;
    protected int nCurrentRoadIndex = 0;                      //当前的道路
    protected int nCurrentPriseRoadIndex = 0;


    /// <summary>
    /// Lower bound on forward speed. It keeps a large negative speed ratio from stopping the runner
    /// or moving it backwards.
    /// </summary>
    private float m_minZspeed = 1f;
    public float nBaseZSpeed = 7.5f;                                //ZS基础移动速度
    public float jumpSpeed = 6.4f;
    public float m_SpringJumpSpeed = 8f;
    public float m_SpringSlowGravity = 6.3f;
    protected int nSingleRoadSpeedUp = 80;                          //SingleRoadUP百分比，SingleRoadUP,现在是80%,即乘以0.8
    public float m_NormalGravity = 13f;                             //重力改变
    private float m_SlowGravity = 5f;
    private float zSlowSpeed = -8f;
    private float m_SingleRoadLength = 50;  //现在是50，    //单路距离为zS随时间变化速度 * 0.3(走完一个单路的时间)

    protected float XUnit = 1.6f;                       //每个道路位置 1.6f或者2.5f
    public Vector3 m_move = Vector3.zero;

    /// <summary>
    /// Lane-change rate, in lanes per second. At 5, one lane takes about 0.2 s.
    /// </summary>
    protected float xTInverse = 5f;
    /// <summary>
    /// Rate, in ratio units per second, at which a finished speed trigger's ratio is pulled back to
    /// zero. At a 0.02 s frame this is 50 units per frame.
    /// </summary>
    private int nTriggerSlowSpeed = 2500;

    protected uint m_StartTime;         //跑步开始的时间

    protected byte nIsArraive = 0;//到达终点的标识

    private float m_XPercent;                  //横向插值系数
    #endregion

    #region xAxisValue
    protected uint m_playerId = 0;
    public bool m_IsWudi = false;           //在触发陷进时，服务器会把你置为无敌,有这个属性你不会死亡,客户端不显示
    public bool m_IsCrashRange = false;     //客户端显示死亡过程
    protected bool m_IsFrozen = false;                   //在这个状态下，动画不再播放，纵横坐标不再改变

    public bool m_IsOutOfSight = false;     //true的时候飘悬挂在空中，不掉入地面进行计算 ,下坠被挂起，向上飘动

    protected bool m_pass = false;
    private SkillConfig m_Equipcfg;
    protected int m_iSpeedDown = 0;
    protected int m_iMotoAddSpeed = 0;
    protected bool m_bIsMotoBump = false;
    protected int nSkillSpeedUp = 0;                                //技能加速的速度,由服务器设置过来的
    private int _nComboSpeedUP = 0;                                //连击加速的比例,由服务器设置过来的
    private int nCrossSpeedUP = 0;                                //跨服加速buffer 比例
    private int nSuperSpeedUP = 0;
    protected int nFlySpeedUP = 0;
    public Vector3 m_CrashUpStart = Vector3.zero;
    public Vector3 m_CrashUpTarget = Vector3.zero;
    private float m_CrashUpT = 0f;
    private float m_UpStart = 0f;
    private float m_UpTarget = 0f;
    private float m_UpT = 0f;
    /// <summary>
    /// Incremented by each flight start. An older `DoSingleFly` coroutine that finds a different
    /// value exits without ending the newer flight.
    /// </summary>
    private int m_FlyToken = 0;
    protected int nTriggerChangeSpeed = 0;                  //触发器改变速度
    protected bool m_TriggerSpeedFlag = false;              //触发器改变速度的方式。True=加速，false=减速
    private bool m_isSlowDownTriggerSpeed = false;          //当触发器状态结束，将触发器的速度置0的时候使用
    #endregion



    #region zAxisValue
    protected enum CrashType : byte
    {
        Ground = 0,
        PlaneFly,
        TrapNail,
        TrapBridge,
        TrapCollapse
    }
    #endregion

    #region yAxisValue

    /*======c# 中的enum默认为int型======*/
    public enum CharYState
    {
        Down = -1,
        Run,
        Jump,
        SlideDown
    };

    /// <summary>
    /// For X items, `speed` is a lane direction: -1 is left, 1 is right and 0 is none. For Y items
    /// it holds a `CharYState` value cast to int. `postion` is the position when the input was
    /// given.
    /// </summary>
    protected struct QueueItem
    {
        public int speed;
        public Vector3 postion;
    };

    /// <summary>
    /// Buffer inputs that arrive while a lane change or a jump/slide is still running. `RunXQueue`
    /// and `RunYQueue` replay them once the current action finishes.
    /// </summary>
    protected Queue<QueueItem> m_XQuene = new Queue<QueueItem>();
    protected Queue<QueueItem> m_YQuene = new Queue<QueueItem>();
    #endregion

    private Vector3 m_TempVector;

    public float m_XPos
    {
        get;
        set;
    }

    public bool m_isWin
    {
        get;
        set;
    }

    public MainState _MainState;
    /// <summary>
    /// Every state change goes through this setter, so listeners of `onMainStateChange` see each
    /// transition, including a re-assignment of the same state.
    /// </summary>
    public MainState m_MainState
    {
        get { return _MainState; }
        set { _MainState = value; if (onMainStateChange != null) { onMainStateChange(value); } }
    }
    public int targetXPos = 0;                                              //目标X路线
    protected int m_CharXSpeed = 0;

    public CharYState m_CharYState = CharYState.Run;
    private float m_DownPercent = 0;

    private uint _CurItemID;
    public uint m_CurItemID
    {
        get { return _CurItemID; }
        set { _CurItemID = value; if (onItemUpdate != null) { onItemUpdate(value); } }
    }
    private int nComboSpeedUP
    {
        get { return _nComboSpeedUP; }
        set { _nComboSpeedUP = value; if (onComboSpeedup != null) { onComboSpeedup(value);} }
    }
    /// <summary>
    /// Gravity, facing direction and the starting lane come from the spawn position. `targetXPos`
    /// is the spawn x rounded to a lane index. The method also builds the buffer lists and
    /// subscribes to game state changes, which `Uninitialize` later unsubscribes.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        if (m_Character != null)
        {
            m_playerId = m_Character.GetAccountID();
        }

        m_Gravity = m_NormalGravity;
        m_vecDirection = Vector3.forward;
        targetXPos = findNearestPos(transform.position.x);

        nCurrentRoadIndex = 0;

        nIsArraive = 0;

        m_CurItemID = 0;

        // Creates the lists for BufferType values 0 through 17. Any type used later must fall in
        // this range, or the dictionary lookups in `AddBuffer` and `RemoveBufferType` throw.
        for (uint i = 0; i < 18; ++i)
        {
            List<Buffer> bufferList = new List<Buffer>();
            m_BufferDictionary[(BufferType)i] = bufferList;
        }
        if (m_Character)
        {
            m_Character.SwitchWeaponJoint(true);
            m_Character.BendRunner(true);
            m_Character.SetAttackLayerWeight();
            SetStopState();
        }
        m_GameStateManager = BaseStateManager.Instance();
        if (m_GameStateManager != null)
        {
            m_GameStateManager.onGameStateChange+=OnGameStateChange;
        }
        m_IsTimePaused = false;
    }

    /// <summary>
    /// Reverses the weapon-joint and bend settings made in `Initialize`, and removes the game-state
    /// handler so the manager no longer calls back into this object.
    /// </summary>
    protected override void Uninitialize()
    {
        base.Uninitialize();

        m_Character.SwitchWeaponJoint(false);
        m_Character.BendRunner(false);
        if (m_GameStateManager != null)
        {
            m_GameStateManager.onGameStateChange-=OnGameStateChange;
        }

    }

    /// <summary>
    /// Only a resume (`pauseStatus` false) starts the one-second window in which skill buffers are
    /// ignored.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            this.StartCoroutine(resetTimePauseState());
        }
    }

    IEnumerator resetTimePauseState()
    {
        this.m_IsTimePaused = true;
        yield return new WaitForSeconds(1f);
        this.m_IsTimePaused = false;
    }

    /// <summary>
    /// Replaces any active buffer of the same type: the old one is cleared and gets its stop hook,
    /// then the new one gets its start hook. When an active `BUF_QUMO` is replaced, its stop branch
    /// runs too, which sets the Crash state.
    /// </summary>
    public void AddBuffer(BufferType nID, Buffer buf)
    {
        if (this.m_IsTimePaused == true)
        { 
            if(nID == BufferType.BUF_SKILL_LINGHUNJUEXING || nID == BufferType.BUF_SKILL_QUMOAOYI || nID == BufferType.BUF_SKILL_TANLANZHIXIN)
            return;
        }
        //同类Buffer清理
        RemoveBufferType(nID);
        // The list was just cleared, so the new buffer is its only entry. The `GetCurrent...`
        // readers take the last entry.
        m_BufferDictionary[nID].Add(buf);

        OnBufferStart(nID, buf);

        StartCoroutine(RemoveBufferLater(nID, buf));
    }

    /// <summary>
    /// Waits out the buffer's own duration. If the buffer was replaced or cleared meanwhile,
    /// `Remove` returns false and the stop hook is not fired a second time.
    /// </summary>
    IEnumerator RemoveBufferLater(BufferType nID, Buffer buf)
    {
        float time = buf.GetTime();
        yield return new WaitForSeconds(time);
        if (m_BufferDictionary[nID].Remove(buf))
        {
            OnBufferStop(nID);
        }
    }

    public void RemoveBufferType(BufferType bufType)
    {
        if (m_BufferDictionary[bufType].Count > 0)
        {
            m_BufferDictionary[bufType].Clear();
            OnBufferStop(bufType);
        }
    }

    /// <summary>
    /// Only the list contents change, never the dictionary's keys, so enumerating `Keys` while
    /// removing is allowed. Types with no active buffer get no stop hook.
    /// </summary>
    public void ClearBuffer()
    {
        //清除所有buffer
        foreach (BufferType bufferType in m_BufferDictionary.Keys)
        {
            RemoveBufferType(bufferType);
        }
    }

    /// <summary>
    /// Returns 0 when no combo buffer is active. Otherwise it returns the last buffer's value,
    /// which callers multiply by 100 into ratio units. For example, 20 becomes 2000, or +20% speed.
    /// </summary>
    public byte GetCurrentComboSpeed()
    {
        int count = m_BufferDictionary[BufferType.BUF_COMBO_SPEEDUP].Count;
        if (count == 0)
        {
            return 0;
        }
        ComboSpeedup comboUp = m_BufferDictionary[BufferType.BUF_COMBO_SPEEDUP][count - 1] as ComboSpeedup;
        return comboUp.GetComboSpeedup();
    }
    public int GetCurrentCrossAddSpeed()
    {
        int count = m_BufferDictionary[BufferType.BUF_CROSS_SPEEDUP].Count;
        if (count == 0)
        {
            return 0;
        }
        CrossSpeedup crossUp = m_BufferDictionary[BufferType.BUF_CROSS_SPEEDUP][count - 1] as CrossSpeedup;
        return crossUp.GetCrossSpeedup();
    }

    public int GetCurrentSuperAddSpeed()
    {
        int count = m_BufferDictionary[BufferType.BUF_RACE_SUPPER_SPEED].Count;
        if (count == 0)
        {
            return 0;
        }
        RaceAddSpeed raceUp = m_BufferDictionary[BufferType.BUF_RACE_SUPPER_SPEED][count - 1] as RaceAddSpeed;
        return raceUp.GetSpeedChange();
    }
    public int GetCurrentSpeedTrigerSpeed()
    {
        int count = m_BufferDictionary[BufferType.BUF_TOOL_SPEED_TRIGGER].Count;
        if (count == 0)
        {
            return 0;
        }
        SpeedChangeTrigger comboUp = m_BufferDictionary[BufferType.BUF_TOOL_SPEED_TRIGGER][count - 1] as SpeedChangeTrigger;
        return comboUp.GetSpeedChange();
    }
    /// <summary>
    /// Applies a buffer's effect when it starts. Speed buffers write their ratio field, and the
    /// others start a visual effect or set a flag. If `m_Effect` is missing, nothing is applied at
    /// all, speed changes included.
    /// </summary>
    protected virtual void OnBufferStart(BufferType bufType, Buffer buf)
    {
        if (m_Effect == null)
        {
            Debug.LogError("OnBufferStart m_Effect null");
            return;
        }
        switch (bufType)
        {
            case BufferType.BUF_COMBO_SPEEDUP:
                // Scales to hundredths of a percent, the unit `GetAddRatio` and `SetVZ` expect.
                nComboSpeedUP = GetCurrentComboSpeed() *100 ;
                break;

            case BufferType.BUF_CROSS_SPEEDUP:
                nCrossSpeedUP = GetCurrentCrossAddSpeed() * 100;
                break;
            case BufferType.BUF_ROLLBACK:
                m_Effect.StartEffect(9);
                break;
            case BufferType.BUF_TIMESTOP:
                m_IsFrozen = true;
                m_Character.SetAnimatorSpeed(0f);
                m_Effect.StartEffect(17);
                break;
            case BufferType.BUF_WUDI:
                m_IsWudi = true;
                m_Effect.StartEffect(4);
                break;
            case BufferType.BUF_QUMO:
                m_Effect.StartEffect(18);
                break;
            case BufferType.BUF_CHARM:
                m_Effect.StartEffect(15);
                Charm charm = buf as Charm;
                if (charm != null)
                {
                    m_iSpeedDown = charm.GetSpeedDown();
                }
                break;
            case BufferType.BUF_MOTO:
                m_Effect.StartEffect(37);
                Moto moto = buf as Moto;
                if (moto != null)
                {
                    m_iMotoAddSpeed = moto.GetSpeedChange();
                    m_bIsMotoBump = true;
                }
                m_Character.SetCharacterSpeed(4f);
                m_Character.SetCharacterMoTuoTrigger();
                break;
            case BufferType.BUF_SKILL_QUMOAOYI:
                if (m_Effect)
                {
                    m_Effect.StartEffect(7);
                }
                break;
            case BufferType.BUF_SKILL_LINGHUNJUEXING:
                SkillBuffer skillBuffer = buf as SkillBuffer;
                nSkillSpeedUp = skillBuffer.cfg.cfg_Value;
                if (m_Effect)
                {
                    m_Effect.StartEffect(23);
                }
                break;
            case BufferType.BUF_SKILL_TANLANZHIXIN:
                if (m_Effect)
                {
                    m_Effect.StartEffect(8);
                }
                break;
            case BufferType.BUF_RACE_SUPPER_SPEED:
                // Unlike combo and cross, this value is used without scaling by 100.
                nSuperSpeedUP = GetCurrentSuperAddSpeed();
                if (m_Effect)
                {
                    Debug.Log("播放超级加速道具特效");
                    m_Effect.StartEffect(51);
                }
                break;
            case BufferType.BUF_TOOL_SPEED_TRIGGER:
                this.m_isSlowDownTriggerSpeed = false;
                // Cancels any wind-down still in progress, and stores whether this trigger speeds
                // up or slows down, which selects the branch `SlowDownTriggerSpeed` takes later.
                SpeedChangeTrigger trrigerAdd = buf as SpeedChangeTrigger;
                if (trrigerAdd != null)
                {
                    this.m_TriggerSpeedFlag = trrigerAdd.m_AddFlag;
                    nTriggerChangeSpeed = GetCurrentSpeedTrigerSpeed();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Undoes what `OnBufferStart` did. Called after the buffer has left its list, so recomputed
    /// speeds fall back to 0 when no buffer of that type remains.
    /// </summary>
    protected virtual void OnBufferStop(BufferType bufType)
    {
        if (m_Effect == null)
        {
            Debug.LogError("OnBufferStop m_Effect null");
            return;
        }
        switch (bufType)
        {
            case BufferType.BUF_COMBO_SPEEDUP:
                nComboSpeedUP = GetCurrentComboSpeed() * 100;
                break;
            case BufferType.BUF_CROSS_SPEEDUP:
                nCrossSpeedUP = GetCurrentCrossAddSpeed() * 100;
                break;
            case BufferType.BUF_ROLLBACK:
                m_Effect.EndEffect(9);
                break;
            case BufferType.BUF_TIMESTOP:
                m_IsFrozen = false;
                m_Effect.EndEffect(17);
                m_Character.SetAnimatorSpeed(1f);
                break;
            case BufferType.BUF_WUDI:
                m_IsWudi = false;
                m_Effect.EndEffect(4);
                break;
            case BufferType.BUF_QUMO:
                {
                    // Ending this buffer crashes the runner. The visual effect lingers 2 s, and
                    // `SetBoomState` then resets or stops the runner.
                    StartCoroutine(EndEffectLater(2f,18));
                    m_MainState = MainState.Crash;
                    StartCoroutine(SetBoomState());
                }
                break;
            case BufferType.BUF_CHARM:
                m_Effect.EndEffect(15);
                m_iSpeedDown = 0;
                break;
            case BufferType.BUF_MOTO:
                m_Effect.EndEffect(37);
                m_iMotoAddSpeed = 0;
                m_bIsMotoBump = false;
                m_Character.SetCharacterSpeed(2f);
                break;

            case BufferType.BUF_SKILL_QUMOAOYI:
                if (m_Effect)
                {
                    m_Effect.EndEffect(7);
                }
                break;
            case BufferType.BUF_SKILL_LINGHUNJUEXING:
                nSkillSpeedUp = 0;
                if (m_Effect)
                {
                    m_Effect.EndEffect(23);
                }
                break;

            case BufferType.BUF_SKILL_TANLANZHIXIN:
                if (m_Effect)
                {
                    m_Effect.EndEffect(8);
                }
                break;
            case BufferType.BUF_RACE_SUPPER_SPEED:
                nSuperSpeedUP = GetCurrentSuperAddSpeed();
                if (m_Effect)
                {
                    m_Effect.EndEffect(51);
                }
                break;
            case BufferType.BUF_TOOL_SPEED_TRIGGER:
                this.m_isSlowDownTriggerSpeed = true;
                nTriggerChangeSpeed = GetCurrentSpeedTrigerSpeed();
                break;
        }
    }

    IEnumerator EndEffectLater(float time, uint nEffectId)
    {
        yield return new WaitForSeconds(time);
        if (m_Effect)
        {
            m_Effect.EndEffect(nEffectId);
        }
    }


    /// <summary>
    /// Entering Crash drops all pending lane and jump inputs, so nothing queued replays after
    /// recovery.
    /// </summary>
    protected virtual void CrashThings(CrashType type)
    {
        m_MainState = MainState.Crash;
        m_XQuene.Clear();
        m_YQuene.Clear();
    }

    public void StartEffect(uint id)
    {
        if (m_Effect == null)
        {
            Debug.LogError("OnBufferStop m_Effect null");
            return;
        }
        m_Effect.StartEffect(id);
    }

    /// <summary>
    /// Repeated calls return early, so the idle, win and lose animations are set only once. In
    /// PASSFINAL with game mode 4, the win or lose pose follows `m_isWin`.
    /// </summary>
    public void SetStopState()
    {
        if (m_MainState == MainState.Stop)
        {
            return;
        }
        SetYRunState();
        m_MainState = MainState.Stop;
        m_Character.Idle();

        if (m_GameState == GameState.PASSFINAL)
        {
            Master master = CharacterManager.Instance().GetMaster();
            if (master != null)
            {
                if (master.nGameMode == 4)
                {
                    if (m_isWin)
                    {
                        m_Character.SetCharacterWin(true);
                    }
                    else
                    {
                        m_Character.SetCharacterLose(true);
                    }
                }
            }
            else
            {
                Debug.LogError("SetStopState() 被调用时角色管理器里找不到master");
            }
        }
    }
    public void SetEliminationState()
    {
        SetYRunState();
        m_MainState = MainState.elimination;
        m_Character.Idle();
        m_Character.SetCharacterLose(true);
        m_Effect.ClearEffect();
    }
    /// <summary>
    /// Records the start time in server time and puts the runner on road 0 in `RoadManager`. A zero
    /// `m_playerId` skips that registration.
    /// </summary>
    public void StartGo()
    {
        m_MainState = MainState.Normal;
        m_Character.SetCharacterSpeed(2f);
        m_StartTime = TimeManager.Instance().LocalTime2ServerTime();
        if (m_playerId > 0)
        {
            RoadManager.Instance().SetCharacterRoad(m_playerId ,0);
        }
    }
    public void ReStartGo()
    {
        m_MainState = MainState.Normal;
        m_Character.SetCharacterSpeed(2f);
    }
    #region CharacterBehaviour Input

    #region XBehaviour

    /// <summary>
    /// Converts world x into a lane index. For example, x = 2.5 with `XUnit` 1.6 gives 1.5625,
    /// which rounds to 2. `Mathf.RoundToInt` sends exact halves to the even integer.
    /// </summary>
    private int findNearestPos(float xPos)
    {
        float xValue = xPos / XUnit;
        return Mathf.RoundToInt(xValue);

    }


    protected virtual void OnGameStateChange(GameState gameState)
    {
        m_GameState = gameState;
        switch (gameState)
        {
            case GameState.GAMING:
                StartGo();
                break;
            case GameState.PASSFINAL:
                OnFirstPlayerGameWin();
                break;
            case GameState.GAMEOVER:
                GameOverDoClear();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Per-frame dispatcher. While frozen, nothing moves. In GAMING and ELIMINATION/VIEW, road
    /// progress is tracked after the move. In PASSFINAL it is not, and PRISEROAD uses its own road
    /// counter.
    /// </summary>
    protected override void Controll()
    {
        if (this.m_IsFrozen)
        {
            return;
        }
        if (m_GameState == GameState.GAMING)
        {

            switch (m_MainState)
            {
                case MainState.SpringFly:
                case MainState.Normal:
                    HandleInput();
                    Range();
                    break;

                case MainState.Crash:
                    CrashState();
                    break;
                case MainState.CrashUp:
                    CrashUpState();
                    break;
                case MainState.Final:
                    FinalState();
                    break;
                case MainState.GuideNPCStop:
                    GuideNPCStopState();
                    break;
                case MainState.RocketFly:
                    HandleInput();
                    RocketFlyState();
                    break;
                default:
                    break;
            }
            // The trigger ratio winds down before `UpdateZDistance`, so the next frame's `SetVZ`
            // reads the reduced ratio.
            SlowDownTriggerSpeed();
            UpdateZDistance();
        }
        else if (m_GameState == GameState.PASSFINAL)
        {
            switch (m_MainState)
            {
                case MainState.Crash:
                    CrashState();
                    break;
                case MainState.CrashUp:
                    CrashUpState();
                    break;
                case MainState.Normal:
                case MainState.Final:
                case MainState.FinalWin:
                    FinalState();
                    break;
                case MainState.KillBoss:
                case MainState.FinalBoss:
                    FinalBossState();
                    break;
                default:
                    break;
            }
        }
        else if (m_GameState == GameState.ELIMINATION
                       || m_GameState == GameState.VIEW)
        {
            switch (m_MainState)
            {
                case MainState.Normal:
                    HandleInput();
                    Range();
                    break;
                case MainState.Crash:
                    CrashState();
                    break;
                case MainState.CrashUp:
                    CrashUpState();
                    break;
                case MainState.Final:
                    FinalState();
                    break;
                case MainState.GuideNPCStop:
                    GuideNPCStopState();
                    break;
                default:
                    break;
            }
            UpdateZDistance();
        }
        else if (m_GameState == GameState.PRISEROAD)
        {
            switch (m_MainState)
            {
                case MainState.SpringFly:
                case MainState.Normal:
                    HandleInput();
                    PriseRoadRange();
                    break;
                case MainState.RocketFly:
                    HandleInput();
                    PriseRoadRocketFlyState();
                    break;
                default: break;
            }
            UpdatePriseRoadZDistance();
        }
    }

    protected virtual void HandleInput()
    {

    }

    /// <summary>
    /// After a speed trigger ends, moves its ratio toward zero by 2500 per second, then clears the
    /// flag. For example, 1000 at 0.02 s per frame reaches 0 after 20 frames. Speed-up triggers
    /// count down and slow-down triggers count up.
    /// </summary>
    private void SlowDownTriggerSpeed()
    {
        if (this.m_isSlowDownTriggerSpeed == true)
        {
            if (this.m_TriggerSpeedFlag == true)
            {
                if (nTriggerChangeSpeed > 0)
                {
                    nTriggerChangeSpeed -= (int)(nTriggerSlowSpeed * Time.smoothDeltaTime);
                }
                else
                {
                    nTriggerChangeSpeed = 0;
                    this.m_isSlowDownTriggerSpeed = false;
                }
            }
            else
            {
                if (nTriggerChangeSpeed < 0)
                {
                    nTriggerChangeSpeed += (int)(nTriggerSlowSpeed * Time.smoothDeltaTime);
                }
                else
                {
                    nTriggerChangeSpeed = 0;
                    this.m_isSlowDownTriggerSpeed = false;
                }
            }
        }
    }

    /// <summary>
    /// Moves sideways toward `targetXPos`. `m_XPercent` is 1 minus the remaining distance in lanes.
    /// If the remaining distance is less than one frame's step, movement stops and the snap to the
    /// lane center happens next frame. Otherwise the runner moves one step.
    /// </summary>
    private void SetVX()
    {
        if (m_CharXSpeed != 0)
        {
            float nearXPos = transform.position.x / XUnit;
            m_XPercent = 1f - Mathf.Abs(targetXPos - nearXPos);
           
            // Example at 0.016 s: the step is 0.08 lane. A remaining 0.05 lane is under that, so
            // the lane change ends here instead of overshooting.
            bool isBefor = (1 - m_XPercent) < Mathf.Clamp01(Time.smoothDeltaTime * xTInverse);

            if (isBefor)  //xtInverse = 5  differ= 0.2, time{0: 0.2},time{0.016: 0.131},time{0.032: 0.015} 可能到达中点
            {
                m_CharXSpeed = 0;

                StartCoroutine(forceRoadCenterLater());
            }
            else
            {
                float dt = Mathf.Clamp01(Time.smoothDeltaTime * xTInverse);
                // Limits the step so that `m_XPercent` never passes 1. For example, a percent of
                // 0.95 with a step of 0.08 yields 0.05 lane, or 0.08 units at an `XUnit` of 1.6.
                dt = Mathf.Clamp01(m_XPercent + dt) - m_XPercent;
                m_move.x = m_CharXSpeed * dt * XUnit;
            }
        }
        else
        {
            m_move.x = 0;
        }
    }

    /// <summary>
    /// Waits one frame so the last `Move` has been applied, then snaps x onto the lane center,
    /// clears the turn animation and starts any queued lane change.
    /// </summary>
    IEnumerator forceRoadCenterLater()
    {
        yield return null;
        transform.position = forceRoadCenter(transform.position);
        m_Character.SetCharacterLeft(false);
        m_Character.SetCharacterRight(false);
        RunXQueue();
    }

    /// <summary>
    /// Input in the current direction is queued behind the running move. A different direction
    /// during a move drops the queue and redirects at once. When idle, the input position is
    /// snapped to a lane center first, so the target is computed from a whole lane.
    /// </summary>
    protected void XInput(QueueItem item)
    {
        if(m_MainState != MainState.Stop)
        {
            if(item.speed == m_CharXSpeed)
            {
                m_XQuene.Enqueue(item);
            }
            else if(item.speed != m_CharXSpeed && m_CharXSpeed != 0)
            {
                m_XQuene.Clear();
                DoXItem(item);  
            }
            else
            {
                item.postion = forceRoadCenter(item.postion);
                DoXItem(item);
            }
        }
    }

    private void XAnimation(int speed)
    { 
	    if(speed == -1)                           
	    {
		    m_Character.SetCharacterLeft(true);
		    m_Character.SetCharacterRight(false);
	    }
	    else if(speed == 1)
	    {
            m_Character.SetCharacterLeft(false);
            m_Character.SetCharacterRight(true);
	    }
	    else
	    {
		    m_Character.SetCharacterLeft(false);
		    m_Character.SetCharacterRight(false);
	    }
    }

    private void RunXQueue()
    {
        if (m_XQuene.Count > 0)
        {
            QueueItem item = m_XQuene.Dequeue();
            item.postion = forceRoadCenter(item.postion);
            DoXItem(item);
        }
    }

    /// <summary>
    /// Chooses the next lane boundary in the given direction. Direction 0 leaves the target
    /// unchanged and only stops sideways motion and the turn animation.
    /// </summary>
    protected virtual void DoXItem(QueueItem inputItem)
    {
        Vector3 vec = inputItem.postion;
        float xValue =  vec.x / XUnit;
        int speed = inputItem.speed;
        if (speed != 0)
        {
            // For right (1) this is floor(x)+1, and for left (-1) it is ceil(x)-1. From lane 0
            // this gives 1 or -1. From 0.3 it gives 1 going right and 0 going left.
            targetXPos = speed * Mathf.FloorToInt(speed * (xValue + speed));
        }

        m_CharXSpeed = speed;
        XAnimation(m_CharXSpeed);
    }


    /// <summary>
    /// Also writes the snapped x into `m_XPos`, so that property follows the last lane center
    /// computed, even for queued input positions.
    /// </summary>
    protected Vector3 forceRoadCenter(Vector3 inputPos)
    {
        m_TempVector = inputPos;
        int nearPosInt = findNearestPos(inputPos.x);
        m_TempVector.x = nearPosInt * XUnit;

        m_XPos = m_TempVector.x;
        return m_TempVector;
    }

    #endregion

    #region YBehaviour

    /// <summary>
    /// Vertical motion. While crashing or out of sight, y is held still. A runner that leaves the
    /// ground while running becomes SlideDown. Landing clears vertical speed and ends a jump, and
    /// the jump path also ends SpringFly and FinalBoss.
    /// </summary>
    private void SetVY()
    {
        if (m_IsCrashRange || m_IsOutOfSight)
        {
            m_move.y = 0;
            return;
        }

        if (m_CharYState == CharYState.Down)
        {
            CheckDownState();
        }

        if ((m_CharYState == CharYState.Run) && (m_vecDirection.y < 0) && (m_CharController.isGrounded == false))
        {
            m_CharYState = CharYState.SlideDown;
        }

        // Landing also restores normal gravity, ending the lower gravity set by a spring or a
        // crash recovery.
        if (m_vecDirection.y < 0 && m_CharController.isGrounded)
        {
            m_Gravity = m_NormalGravity;
            m_vecDirection.y = 0;
            m_move.y = 0;
            /*落地则清除Y方向速度*/
            if (m_CharYState == CharYState.Jump)
            {
                m_CharYState = CharYState.Run;
                m_Character.SetCharacterJump(false);
                if (m_MainState == MainState.FinalBoss)
                {
                    m_MainState = MainState.FinalWin;
                    m_YQuene.Clear();
                }
                else if (m_MainState == MainState.SpringFly)
                {
                    m_MainState = MainState.Normal;
                    m_YQuene.Clear();
                }
                // A jump or slide buffered during the jump starts on the frame of landing.
                RunYQueue();
            }
            else if (m_CharYState == CharYState.SlideDown)
            {
                m_CharYState = CharYState.Run;
            }

        }
        else
        {
            // Uses the average of the old and new speed for this frame's height change. For
            // example, vy 6.4, gravity 13 and dt 0.02 give nextY 6.14 and a move of 0.1254.
            float dt = Time.smoothDeltaTime;
            float nextY = m_vecDirection.y - m_Gravity * dt;
            m_move.y = 0.5f * (m_vecDirection.y + nextY) * dt;

            m_vecDirection.y = nextY;
        }
        DealUnderGround();
    }

    /// <summary>
    /// Recovers a runner that fell below the floor limit: -20 normally, or 80 on the prize road. It
    /// resets the vertical state, then looks up to 30 units above. If the hit object is tagged
    /// Terrain, the runner goes 5 above that object's origin; for any other hit, it goes to
    /// limit+5. If nothing is hit, only the speed is reset.
    /// </summary>
    private void DealUnderGround()
    {
        float cutValue = 0;
        if (m_GameState == GameState.PRISEROAD)
        {
            cutValue = 100;
        }
        if (transform.position.y < cutValue - 20)
        {
            SetYRunState();
            m_vecDirection.y = 0;
            m_move.y = 0;
            RaycastHit hit;
            if (Physics.Raycast(transform.position, Vector3.up, out hit, 30))
            {
                if (hit.transform.tag == "Terrain")
                {
                    transform.position = hit.transform.position + 5 * Vector3.up;
                }
                else
                {
                    m_TempVector = transform.position;
                    m_TempVector.y =  (cutValue + 5);
                    transform.position = m_TempVector;
                }
            }
        }
    }

    protected virtual void YInput(QueueItem item)
    {
        
    }

    

    /// <summary>
    /// Only the oldest buffered Y action runs. Anything queued after it is discarded.
    /// </summary>
    private void RunYQueue()
    {
        if (m_YQuene.Count > 0)
        {
            QueueItem item = m_YQuene.Dequeue();
            DoYItem(item);
            m_YQuene.Clear();
        }
    }

    /// <summary>
    /// Applies a jump or slide. A slide in the air forces a fall at jump speed. A jump from Run
    /// starts at once, while one requested during a slide or a fall is queued until landing or
    /// until the slide ends. The state is then set to the requested value.
    /// </summary>
    protected virtual void DoYItem(QueueItem inputItem)
    {
        CharYState state = (CharYState)inputItem.speed;
        if (state == CharYState.Down)
        {
		    
            if (m_CharController.isGrounded == false)
            {
                m_vecDirection.y = -1f * this.jumpSpeed;
            }
            else
            {
                m_Character.SetCharacterJump(false);
            }

            m_Character.SetCharacterDownTrigger();
            UseColliderHeight(true);
            m_DownPercent = 0;
        }
        if (state == CharYState.Jump)
        {
		    if (m_CharYState == CharYState.Run)    
            {
                m_vecDirection.y = this.jumpSpeed;

                // The jump animation flag is raised one frame later.
                StartCoroutine(DoJumpAnimLater());
                UseColliderHeight(false);
            }
            else if (m_CharYState == CharYState.Down)
		    {
                if (m_CharController.isGrounded && m_vecDirection.y < 0)
                {
                    m_vecDirection.y = this.jumpSpeed;

                    m_Character.SetCharacterJump(true);
                    UseColliderHeight(false);
                }
                else
                {
                    m_YQuene.Enqueue(inputItem);
                }
		    }
            else if (m_CharYState == CharYState.SlideDown)
            {
                m_YQuene.Enqueue(inputItem);
            }
        }

        m_CharYState = state;
    }

    IEnumerator DoJumpAnimLater()
    {
        yield return null;
        m_Character.SetCharacterJump(true);
    }

    /// <summary>
    /// `GetDownStage` is positive while the slide animation plays. The first frame it reads 0 after
    /// having been positive marks the end of the slide, which starts a queued Y action or returns
    /// to Run.
    /// </summary>
    private void CheckDownState()
    {
        float downvalue = m_Character.GetDownStage();
        if (downvalue > 0)
        {
            m_DownPercent = downvalue;
        }
        else if (m_DownPercent > 0)
        {
            if (m_YQuene.Count > 0)
            {
                RunYQueue();
            }
            else
            {
                SetYRunState();
            }
            m_DownPercent = 0;
        }
    }

    protected void SetYRunState()
    {
	    m_CharYState = CharYState.Run;
	    UseColliderHeight(false);
        m_Character.SetCharacterJump(false);
	    m_YQuene.Clear();
    }

    private void SetDownFinish()
    {
        /*没按着Down直接起身*/
        m_CharYState = CharYState.Run;
        UseColliderHeight(false);
    }

    /// <summary>
    /// Both shapes keep the collider's bottom at the origin: center 0.2 minus half of height 0.4 is
    /// 0, and so is 0.5 minus half of 1. The sliding collider shrinks without lifting the feet.
    /// </summary>
    private void UseColliderHeight(bool isDown)
    {
        if (isDown)
        {
            m_CharController.height = 0.4f;
            m_TempVector = Vector3.zero;
            m_TempVector.y = 0.2f;
            m_CharController.center = m_TempVector;
        }
        else
        {
            m_CharController.height = 1f;
            m_TempVector = Vector3.zero;
            m_TempVector.y = 0.5f;
            m_CharController.center = m_TempVector;
        }
    }
    #endregion

    #region ZBehaviour

    /// <summary>
    /// Sums all speed modifiers in hundredths of a percent. Negative terms such as `m_iSpeedDown`
    /// can bring the total below zero.
    /// </summary>
    protected virtual int GetAddRatio()
    {
        return nComboSpeedUP + (int)m_Character.nSpeedRaito + nSkillSpeedUp + m_iSpeedDown 
            + m_iMotoAddSpeed + this.nCrossSpeedUP + this.nSuperSpeedUP 
            + this.nTriggerChangeSpeed + this.nFlySpeedUP;
    }

    public float resetStage0 = 0.1f;
    public float resetStagelieDown = 3.4f;
    public float resetStageUp = 0.5f;
    public float resetStageDown = 2f;
    public float resetStageSlide = 1.3f;
    private float CrashRangeSpeed = 10f;
    private float resetAfterBoomTime = 2f;
    private Vector3 resetPathbase = 3.1f * Vector3.up;
    private Vector3 PlaneFlyPathbase = 7f * Vector3.up;
    private int m_DistanceTipLength = 500;//每多少米回调一次

    private void SetVZ()
    {
        int rdFinalRatio = GetAddRatio();
        // For example, a ratio of 2000 gives 7.5 × 2000 / 10000 = 1.5, for a speed of 9. Flight's
        // 10000 doubles the speed to 15. A ratio of -9000 gives 0.75, which the minimum raises to
        // 1.
        float fRealRatio = (nBaseZSpeed * rdFinalRatio) / 10000f;
        m_vecDirection.z = nBaseZSpeed + fRealRatio;

        if (m_vecDirection.z < m_minZspeed)
        {
            m_vecDirection.z = m_minZspeed;
        }
        if (this.m_IsCrashRange)
        {
            // During a crash the extra forward speed is added after the minimum clamp.
            m_vecDirection.z += CrashRangeSpeed;
        }
        m_move.z = m_vecDirection.z * Time.smoothDeltaTime;
    }

    /// <summary>
    /// X, then Y, then Z are computed, and one `Move` call applies all three.
    /// </summary>
    public virtual void Range()
    {
        SetVX();
        SetVY();
        SetVZ();
        m_CharController.Move(m_move);
    }

    /// <summary>
    /// Road progress only ever increases. Entering any road except the last calls `OnPassRoadEnd`,
    /// and the last road calls `OnPassRoadFinal` once. For example, with 10 roads, indexes 1 to 8
    /// pass and 9 finishes. Crossing several roads in one frame reports only the newest.
    /// </summary>
    private void UpdateZDistance()
    {
        int nCurrentRoad = GetCurrentRoadNum(transform.position.z);
        if (nCurrentRoad > nCurrentRoadIndex)
        {
            nCurrentRoadIndex = nCurrentRoad;
            RoadManager.Instance().CheckGameSceneStyle(nCurrentRoadIndex);
            int nMaxRoadNum = RoadManager.Instance().GetRoadCount();
            if (nCurrentRoadIndex < (nMaxRoadNum - 1))
            {
                OnPassRoadEnd();
            }
            else if (nCurrentRoadIndex == (nMaxRoadNum - 1) && nIsArraive == 0)
            {
                OnPassRoadFinal();
            }
        }
    }

    protected virtual void GetOneDistanceTip(int distance)
    {

    }

    /// <summary>
    /// Each road is 50 units long, so z = 137.4 is road 2. A distance tip fires while floor(z) is a
    /// multiple of 500, which can happen on more than one frame at low speed.
    /// </summary>
    private int GetCurrentRoadNum(float z)
    {
        int nTempValue = Mathf.FloorToInt(z);
        if ((nTempValue % m_DistanceTipLength) == 0)
        {
            GetOneDistanceTip(nTempValue);
        }
        return Mathf.FloorToInt(z / m_SingleRoadLength);
    }

    /// <summary>
    /// Same progress logic for the prize road, with its own counter. `RoadManager` is told about
    /// every prize road crossed.
    /// </summary>
    private void UpdatePriseRoadZDistance()
    {
        int nCurrentRoad = GetCurrentRoadNum(transform.position.z);
        if (nCurrentRoad > nCurrentPriseRoadIndex)
        {
            nCurrentPriseRoadIndex = nCurrentRoad;
            RoadManager.Instance().OnPassPriseRoadEnd(nCurrentPriseRoadIndex);
            int nMaxRoadNum = RoadManager.Instance().GetPriseRoadCount();
            if (nCurrentPriseRoadIndex < (nMaxRoadNum - 1))
            {
                OnPassPriseRoadEnd();
            }
            else if (nCurrentPriseRoadIndex == (nMaxRoadNum - 1))
            {
                OnPassPriseRoadFinal();
            }
        }
    }
    #endregion
    #endregion

    #region Action
    /// <summary>
    /// `Random.Range` with int bounds excludes the maximum, so `type` is 0 or 1. Each attack flag
    /// stays up for exactly one frame.
    /// </summary>
    protected IEnumerator DoAttack()
    {
        int type = UnityEngine.Random.Range(0, 2);
        if (type == 0)
        {
            m_Character.SetCharacterAttack1(true);
            m_Effect.StartEffect(20);
        }
        else
        {
            m_Character.SetCharacterAttack2(true);
            m_Effect.StartEffect(22);
        }
        yield return null;
        if (type == 0)
        {
            m_Character.SetCharacterAttack1(false);
        }
        else
        {
            m_Character.SetCharacterAttack2(false);
        }
    }

    protected IEnumerator DoDownAttack()
    {
        m_Character.SetCharacterDownAttack(true);
        m_Effect.StartEffect(20);
        yield return null;
        m_Character.SetCharacterDownAttack(false);
    }

    
    /// <summary>
    /// Crash sequence: a death pose, then lying down, then rising to the reset path over
    /// `resetStageUp`, then a slide with the effect on, then the end. `nTime` is a server timestamp
    /// in ms, and the time already elapsed shortens the lie-down. For example, 1.5 s elapsed leaves
    /// 1.9 s. If `m_IsCrashRange` is cleared meanwhile, the sequence stops at the next check and
    /// plays the stand animation.
    /// </summary>
    protected IEnumerator SetCrashState(byte crashType, Vector3 StartPos, uint nTime)
    {
        
        m_IsCrashRange = true;
        m_vecDirection.y = -1;
        transform.position = StartPos;
        //这里是去做动画,擦除掉跳跃动画
        SetYRunState();

        switch (crashType)
        {
            case (byte)CrashType.Ground:
                {
                    m_Character.SetCharacterDead1(true);
                    yield return new WaitForSeconds(resetStage0);
                    m_Character.SetCharacterDead1(false);
                }
                break;
            case (byte)CrashType.TrapNail:
                {
                    m_Character.SetCharacterDead1(true);
                    yield return new WaitForSeconds(resetStage0);
                    m_Character.SetCharacterDead1(false);
                }
                break;
            case (byte)CrashType.TrapCollapse:
                {
                    m_Character.SetCharacterDead1(true);
                    yield return new WaitForSeconds(resetStage0);
                    m_Character.SetCharacterDead1(false);
                }
                break;
            case (byte)CrashType.TrapBridge:
                {
                    m_Character.SetCharacterDead1(true);
                    yield return new WaitForSeconds(resetStage0);
                    m_Character.SetCharacterDead1(false);
                }
                break;
        }

    
        float temp = resetStagelieDown;
        if (nTime != 0)
        {
            // If 3.4 s or more has already passed, `temp` keeps the full lie-down time.
            float timeTransfer = (float)(TimeManager.Instance().LocalTime2ServerTime() - nTime) / 1000f;
            if (resetStagelieDown - timeTransfer > 0)
            {
                temp = resetStagelieDown - timeTransfer;
            }
        }
        
        yield return new WaitForSeconds(temp);
        if (!m_IsCrashRange)
        {
            StartCoroutine(DoStand());
            UnityEngine.Debug.Log ("-----SetCrashState Canel befor up " + m_vecDirection.z);
            yield break;
        }
        m_vecDirection.y = 0;

        Vector3 resetPos = setResetPath(crashType,StartPos);
        // Switches the main state to CrashUp, so `Controll` runs `CrashUpState`, which moves the
        // runner toward the reset position.
        SetCrashUpTargetPosition(resetPos);

        yield return new WaitForSeconds(resetStageUp);
        if (!m_IsCrashRange)
        {
            StartCoroutine(DoStand());
            UnityEngine.Debug.Log("-----SetCrashState Canel befor slide " + m_vecDirection.z);
            yield break;
        }
        m_Character.SetCharacterDead2(true);
        m_Effect.StartEffect(4);
        // Returns to Normal so input and forward motion resume while the slide phase still plays.
        LevelReset();

        yield return new WaitForSeconds(this.resetStageSlide);
        EndCrashSlide();
    }

    /// <summary>
    /// Runs only while a crash is active, so repeated calls, for example from `OnPassRoadFinal`,
    /// are harmless. Afterwards the lower gravity stays in effect until the next landing.
    /// </summary>
    protected void EndCrashSlide()
    {
        if (m_IsCrashRange)
        {
            m_Character.SetCharacterDead2(false);
            m_IsCrashRange = false;
            if (m_Effect)
            {
                m_Effect.EndEffect(4);
            }
            m_Gravity = m_SlowGravity;
        }
    }

    /// <summary>
    /// The interpolation value advances by dt / 0.5, reaching the target after `resetStageUp`
    /// seconds, the same time `SetCrashState` waits.
    /// </summary>
    private void CrashUpState()
    {
        m_CrashUpT = Mathf.Clamp01(m_CrashUpT + Time.smoothDeltaTime / resetStageUp);
        transform.position = Vector3.Lerp(this.m_CrashUpStart, this.m_CrashUpTarget, m_CrashUpT);
    }

    private void SetCrashUpTargetPosition(Vector3 newTargetPosition)
    {
        m_CrashUpStart = transform.position;
        m_CrashUpTarget = newTargetPosition;
        m_CrashUpT = 0.0f;
        m_MainState = MainState.CrashUp;
    }

    IEnumerator DoStand()
    {
        m_Character.SetCharacterStand(true);
        yield return null;
        m_Character.SetCharacterStand(false);
    }

    /// <summary>
    /// Raises the boom animation flag for one frame. After 2 s, a runner that has not arrived is
    /// reset to Normal, and one that has arrived is stopped.
    /// </summary>
    protected IEnumerator SetBoomState()
    {
        m_Character.SetCharacterBoom(true);
        yield return null;
        m_Character.SetCharacterBoom(false);

        yield return new WaitForSeconds(resetAfterBoomTime);
        if (nIsArraive == 0)
        {
            LevelReset();
        }
        else
        {
            SetStopState();
        }
    }

    //触发弹簧垫
    IEnumerator DoSpringJump()
    {
        m_Character.SetCharacterSpringJump(true);
        // Yielding an ordinary value waits one frame, like `yield return null`.
        yield return 1;
        m_Character.SetCharacterSpringJump(false);
    }

    /// <summary>
    /// Pending inputs are dropped only when the state actually changes.
    /// </summary>
    public virtual void LevelReset()
    {
        if (m_MainState != MainState.Normal)
        {
            m_MainState = MainState.Normal;
            m_YQuene.Clear();
            m_XQuene.Clear();
        }
    }

    /// <summary>
    /// The height is rebuilt from y = 0. Ground crashes use the road's fly height from
    /// `RoadManager`, PlaneFly (1) adds 7, and trap types add 3.1.
    /// </summary>
    protected Vector3 setResetPath(byte crashType, Vector3 start)
    {
        start.y = 0;
        if (crashType == (byte)CrashType.Ground)
        {
            float yOffset = RoadManager.Instance().GetCharacterRoadFlyHeight(this.m_playerId);
            Vector3 groundResetPath = start + yOffset * Vector3.up;
            return groundResetPath;
        }
        else if (crashType == (byte)CrashType.PlaneFly)
        {
            Vector3 planeResetPath = start + PlaneFlyPathbase;
            return planeResetPath;
        }
        else
        {
            Vector3 trapResetPath = start + resetPathbase;
            return trapResetPath;
        }
        
    }

    /// <summary>
    /// During a crash, sideways motion continues, y falls at the set vertical speed while above
    /// 0.3, and z is held still. `Move` is skipped when the controller is disabled.
    /// </summary>
    private void CrashState()
    {
        SetVX();
        if (transform.position.y > 0.3)
        {
            m_move.y = this.m_vecDirection.y * Time.smoothDeltaTime;
        }
        else
        {
            m_move.y = 0;
        }
        DealUnderGround();
     
        m_move.z = 0;
        if (m_CharController.enabled)
        {
            m_CharController.Move(m_move);
        }
    }

    #endregion

    #region Trigger event
    /// <summary>
    /// Reaching the boss while in KillBoss makes the runner jump (Y value 1 is Jump). The end
    /// trigger finishes the race only once, guarded by `nIsArraive`.
    /// </summary>
    protected virtual void OnTriggerEnter(Collider other)
    {
        if (other.tag == "RoadFinalBoss" && m_MainState == MainState.KillBoss)
        {
            QueueItem item;
            item.postion = transform.position;
            item.speed = 1;
            YInput(item);

            m_Character.SetCharacterKillBoss(true);
        }
        else if (other.tag == "RoadFinalEnd" && nIsArraive == 0)
        {
            OnPassRoadFinal();
        }

    }

    protected virtual void OnPassRoadEnd()
    {
    }

    /// <summary>
    /// Arrival caps forward speed at the base value, ends any crash slide and restores normal
    /// gravity, so `FinalState` decelerates from a known speed.
    /// </summary>
    protected virtual void OnPassRoadFinal()
    {
        nIsArraive = 1;
        m_MainState = MainState.Final;
        if (m_vecDirection.z > nBaseZSpeed)
        {
            m_vecDirection.z = nBaseZSpeed;
        }
        EndCrashSlide();
        m_Gravity = m_NormalGravity;
    }

    protected virtual void OnPassPriseRoadEnd()
    {
    }

    protected virtual void OnPassPriseRoadFinal()
    {
    }
    #endregion

    #region finalState
    public virtual void GameOverDoClear()
    {
        ClearBuffer();
        ClearEffect();
    }
    private void FinalState()
    {
        SetVY();
        SlowZ(zSlowSpeed);
        m_CharController.Move(m_move);
    }

    /// <summary>
    /// Lowers forward speed by `addSpeed` per second. When it reaches 0, the runner stops. For
    /// example, from 7.5 at -8 the stop comes after about 0.94 s, and at -80 (guide NPC) after
    /// about 0.09 s.
    /// </summary>
    private void SlowZ(float addSpeed)
    {
        if (m_vecDirection.z > 0)
        {
            m_vecDirection.z += addSpeed * Time.smoothDeltaTime;
        }
        else
        {
            m_vecDirection.z = 0;

            /*结算*/
            SetStopState();
        }
        m_move.z = m_vecDirection.z * Time.smoothDeltaTime;
    }


    /// <summary>
    /// Sideways and vertical motion are computed normally, but z keeps the fixed speed set when the
    /// state was entered.
    /// </summary>
    private void FinalBossState()
    {
        SetVX();
        SetVY();

        m_move.z = m_vecDirection.z * Time.smoothDeltaTime;
        m_CharController.Move(m_move);
    }

    /// <summary>
    /// Only the runner whose id matches a non-zero first-place id goes on to the boss. Every other
    /// runner finishes normally if it has not arrived yet.
    /// </summary>
    public virtual void OnFirstPlayerGameWin()
    {
        if (BaseStateManager.Instance().m_FirstId != 0 && BaseStateManager.Instance().m_FirstId == m_playerId)
        {
            m_isWin = true;
            SetKillBossState();
        }
        else
        {
            m_isWin = false;
            if (nIsArraive == 0)
            {
                OnPassRoadFinal();
            }
        }
    }

    /// <summary>
    /// Clears lane input and steers toward lane 0 from whichever side the runner is on. A runner
    /// already at x = 0 gets no sideways speed.
    /// </summary>
    public virtual void SetKillBossState()
    {
        m_MainState = MainState.KillBoss;
        m_vecDirection.z = 8f;
        m_XQuene.Clear();
        XAnimation(0);

        targetXPos = 0;
        if (transform.position.x > 0 )
        {
            m_CharXSpeed = -1;
        }
        else if (transform.position.x < 0)
        {
            m_CharXSpeed = 1;
        }
    }

    /// <summary>
    /// Fallback stop after 7 s that also puts the runner on the ground. It does nothing if the
    /// runner has already stopped.
    /// </summary>
    IEnumerator SetForceStop()
    {
        yield return new WaitForSeconds(7f);
        if (m_MainState != MainState.Stop)
        {
            Debug.Log("SetForceStop!!!!!!!!!!!!!!!!!!!");
            SetStopState();
            ForceGround();
        }
        
    }

    /// <summary>
    /// Casts down up to 50 units, against the Terrain layer only.
    /// </summary>
    private void ForceGround()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, 50f, 1 << LayerMask.NameToLayer("Terrain")))
        {
            transform.position = hit.point;
        }
    }

    protected virtual void SetFinalBossState()
    {
        m_vecDirection.z = 6f;
        m_MainState = MainState.FinalBoss;
    }

    public void StopFinalAction()
    {
        m_Character.SetCharacterWin(false);
        m_Character.SetCharacterLose(false);
    }
    #endregion

    #region 连线相关操作
    #region LevelResetNetwork 角色倒地，走板子等事情
    //服务器下发 CrashThings
    public virtual void onServerCrash(byte nLapseType, Vector3 s, uint nTime)
    {

    }
    #endregion


    #region Sprite1Attack

    public void DoSprite1Attack()
    { 
        StartCoroutine(Sprite1Attack());
    }
	/*精灵攻击*/
    IEnumerator Sprite1Attack()
    {
        m_Character.SetCharacterSpirit1Attack(true);
        yield return null;
        m_Character.SetCharacterSpirit1Attack(false);
    }
    #endregion
    #endregion

    #region gameGuide

    public void GuidePause(bool flag)
    {
        m_IsFrozen = flag;
    }
    private void GuideNPCStopState()
    {
        SetVY();
        SlowZ(10f * zSlowSpeed);
        m_CharController.Move(m_move);
    }
    #endregion


    #region 添加速度
    /// <summary>
    /// The speed is level times the configured step, before the ×100 in `OnBufferStart`. For
    /// example, level 2 with a step of 5 gives 10, which becomes 1000, or +10%.
    /// </summary>
    public void RaceCrossAddSpeed(ushort nlevel, int time)
    {
        int speed = nlevel * (int)GameInfoCfgMgr.Instance().m_crossAddSpeedOne;
        CrossSpeedup crossSpeedRace = new CrossSpeedup();
        crossSpeedRace.SetCrossSpeedup(speed);
        crossSpeedRace.SetTime(time);
        AddBuffer(crossSpeedRace.GetBufferType(), crossSpeedRace);
    }
    public void TriggerChangeSpeed(int speed, float time, bool addflag)
    {
        SpeedChangeTrigger speedTrigger = new SpeedChangeTrigger();
        speedTrigger.SetSpeedChange(speed);
        speedTrigger.SetTime(time);
        speedTrigger.m_AddFlag = addflag;
        AddBuffer(speedTrigger.GetBufferType(), speedTrigger);
    }
    #endregion
    #region 新地图负载
    public void RemoveMyMap()
    {
        RoadManager.Instance().PlayerDisconnectRemoveMap(m_playerId, nCurrentRoadIndex);
    }
    #endregion
    #region 触发弹簧
    /// <summary>
    /// The higher launch speed and lower gravity give a longer arc: 8 / 6.3 ≈ 1.27 s to the top,
    /// against 6.4 / 13 ≈ 0.49 s for a jump. The Jump state makes landing in `SetVY` restore Normal
    /// and normal gravity.
    /// </summary>
    public void TriggerSpring()
    {
        m_MainState = MainState.SpringFly;
        m_YQuene.Clear();
        m_vecDirection.y = this.m_SpringJumpSpeed;
        m_Gravity = m_SpringSlowGravity;
        StartCoroutine(DoSpringJump());
        m_Character.SetCharacterJump(false);
        this.UseColliderHeight(false);
        m_CharYState = CharYState.Jump;

    }
    #endregion

    #region 飞行器
    public void TriggerFlying(float flyTime)
    {
        StartCoroutine(DoSingleFly(flyTime));
    }


    /// <summary>
    /// Ends any motorbike buffer first, then rises to the PlaneFly reset height and doubles forward
    /// speed through `nFlySpeedUP`. When the time is up, only the newest flight resets its speed
    /// and effects, and it returns to Normal only if the runner is still flying.
    /// </summary>
    IEnumerator DoSingleFly(float flytime)
    {
        RemoveBufferType(BufferType.BUF_MOTO);
        m_vecDirection.y = 0;
        Vector3 resetPos = this.setResetPath(1, transform.position);
        m_UpStart = transform.position.y;
        m_UpTarget = resetPos.y;
        m_UpT = 0;


        m_MainState = MainState.RocketFly;
        m_Character.SetCharacterJump(false);
        m_Character.SetCharacterSpeed(3f);
        m_Character.SetCharacterPlaneFly();
        m_Effect.StartEffect(52);
        nFlySpeedUP = 10000;
        // The local copy lets this coroutine tell whether a later flight has started.
        int flyToken = ++m_FlyToken;

        yield return new WaitForSeconds(flytime);
        if (flyToken != m_FlyToken)
        {
            yield break;
        }
        nFlySpeedUP = 0;
        m_Character.SetCharacterSpeed(2f);
        m_Effect.EndEffect(52);
        if (m_MainState == MainState.RocketFly)
        {
            m_MainState = MainState.Normal;
        }
    }

    private void RocketFlyState()
    {
        SetVX();
        SetVZ();
        SetFlyVY();
        m_CharController.Move(m_move);
    }
    /// <summary>
    /// Each frame moves y exactly to the interpolated height, so the climb takes `resetStageUp`
    /// seconds. After that, y stays put, with no gravity, until the flight ends.
    /// </summary>
    private void SetFlyVY()
    {
        m_UpT += Time.smoothDeltaTime / resetStageUp;
        if (m_UpT < 1)
        {
            m_move.y = Mathf.Lerp(m_UpStart, m_UpTarget, m_UpT) - transform.position.y;
        }
        else
        {
            m_move.y = 0;
        }
    }

    #endregion

    #region 添加到集中的关卡
    /// <summary>
    /// Prize-road speed is fixed at twice the base speed, 15 by default, and ignores every buffer
    /// and ratio.
    /// </summary>
    private void PriseRoadRange()
    {
        SetVX();
        SetVY();
        m_vecDirection.z = this.nBaseZSpeed + nBaseZSpeed;
        m_move.z = m_vecDirection.z * Time.smoothDeltaTime;
        m_CharController.Move(m_move);
    }

    private void PriseRoadRocketFlyState()
    {
        SetVX();
        SetFlyVY();
        m_vecDirection.z = this.nBaseZSpeed + nBaseZSpeed;
        m_move.z = m_vecDirection.z * Time.smoothDeltaTime;
        m_CharController.Move(m_move);
    }
    #endregion
}
