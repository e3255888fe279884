/*
 * Drives a PVE boss that stays a fixed distance ahead of the player's character and moves between
 * three lanes (left, middle, right). Initialize loads the skin, reads timings from a StageBoosInfo
 * config and subscribes to game-state changes from BaseStateManager. While the state is GAMING,
 * Update runs several steps each frame: lane switching, timed enemy drops through PVEEnemyManager,
 * periodic item throws reported to the server, and following the player on z. In PVETIMEOUT it
 * only follows. HitBoss lowers life, which raises onBossLifeChange, then shows a pooled damage
 * number, briefly tints the shared material and reports a kill to PVEGameScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PVEBossController : MonoBehaviour
{
    /// <summary>
    /// Prefab instantiated under Skin/BossHit when every pooled DamageScoreItem is already active.
    /// </summary>
    public GameObject m_DamageItemPrefab;
    /// <summary>
    /// Alpha of the preset tint colours; HitColor subtracts 1 from it, so with this value of 1 the
    /// flashed alpha is 0.
    /// </summary>
    const float m_fHitColorA = 1f;

    public delegate void BossLifeEvent(int life);
    /// <summary>
    /// Raised with the new value on every assignment to m_BossLife, including the starting life set
    /// in Initialize.
    /// </summary>
    public event BossLifeEvent onBossLifeChange;

    public delegate void BossThrowItemCountdownEvent(int id, int time);
    /// <summary>
    /// Raised at the start of each throw cycle with the chosen item id and the countdown in
    /// milliseconds.
    /// </summary>
    public event BossThrowItemCountdownEvent onBossThrowItemCountdownEvent;

    public int m_BossLife
    {
        get { return _BossLife; }
        // Fires the event on every assignment, even when the value does not change.
        set 
        {
            _BossLife = value;
            if (onBossLifeChange != null)
            {
                onBossLifeChange(value);
            }
        }
    }
    /// <summary>
    /// Lane-switch phases: Stand is idle, MoveTip waits out the delay before the jump, MoveX
    /// interpolates to the new lane.
    /// </summary>
    enum BossXState
    {
        Stand,
        MoveTip,
        MoveX
    }
    Transform m_LeftPos;
    Transform m_RightPos;
    Transform m_MiddlePos;
    Transform m_BossSkinPos;
    Transform m_MasterPos;
    PVEMasterGameController m_MasterController;
    uint m_MasterId;
    uint m_RoomId;
    GameObject m_BossSkin;
    GameState m_GameState;
    BaseStateManager m_GameStateManager;
    BossXState m_BossXState;
    /// <summary>
    /// Z offset ahead of the player, read from PVEWeaponManager once in Initialize and reused by
    /// folloMasterState.
    /// </summary>
    float m_Distance;

    //角色移动X轴的位置
    int m_xPos;

    //移动方向
    int m_Direction;
    /// <summary>
    /// Interpolation fraction from m_MoveStart to m_MoveTarget; it grows by smoothDeltaTime /
    /// m_XMoveTime in each MoveX frame.
    /// </summary>
    float m_MoveT;
    Vector3 m_MoveStart;
    Vector3 m_MoveTarget;
    /// <summary>
    /// Counts up from m_xWaitTime during MoveTip; the jump starts once it passes 0.
    /// </summary>
    float m_xMoveTime;
    /// <summary>
    /// Seconds the MoveX interpolation takes; at a steady 60 fps m_MoveT reaches 1 after about 15
    /// frames.
    /// </summary>
    readonly float m_XMoveTime = 0.25f;
    /// <summary>
    /// Negative start value for m_xMoveTime, which gives a 0.5 second pause between choosing a lane
    /// and jumping.
    /// </summary>
    readonly float m_xWaitTime = -0.5f;

    //和玩家同路多久后，移动
    float m_SameLineTime;
    /// <summary>
    /// Seconds the boss may share the player's lane before it moves (config milliseconds / 1000).
    /// </summary>
    float m_SameLineTimeMax;

    //和玩家不走同一条路条路后，移动
    float m_UnSameLineTime;
    /// <summary>
    /// Seconds spent off the player's lane before the boss moves again.
    /// </summary>
    float m_UnSameLineTimeMax;
    /// <summary>
    /// Accumulates until it passes m_AttackTimeMax, which opens a burst; a max of 0 disables
    /// attacks.
    /// </summary>
    float m_AttackTime;
    float m_AttackTimeMax;
    /// <summary>
    /// Shots started so far in the current burst; compared against m_AttackCountMax.
    /// </summary>
    int m_AttackCount;
    int m_AttackCountMax;
    float m_AttackInterval;
    /// <summary>
    /// Time since the previous shot in a burst, compared with m_AttackInterval.
    /// </summary>
    float m_AttackIntervalTime;
    /// <summary>
    /// Throw-cycle timer; a value of exactly 0 marks the start of a cycle, when the item is chosen
    /// and the countdown is raised.
    /// </summary>
    float m_ThrowItemTime;
    float m_ThrowItemInterval;
    /// <summary>
    /// Candidate item ids from the config; 0 means the slot is empty.
    /// </summary>
    int m_ThrowValue1;
    int m_ThrowValue2;
    //boss原始颜色
    Color m_srcColor = new Color(1f, 1f , 1f, m_fHitColorA);
    //boss当前颜色
    Color m_curColor = new Color(1f, 1f, 1f, m_fHitColorA);
    //boss袍子色（打火器打中后染红的颜色）
    Color m_FireColor = new Color(1f, 0.2f, 0.2f, m_fHitColorA);
    /// <summary>
    /// Tint for weapon type 2; it holds the same values as m_LightColor, which is used for type 3.
    /// </summary>
    Color m_WinColor = new Color(1f, 1f, 1f, m_fHitColorA);
    Color m_LightColor = new Color(1f, 1f, 1f, m_fHitColorA);

    /// <summary>
    /// Damage-number pool made of the BossHit children found in Awake plus any created later; an
    /// item counts as free while its GameObject is inactive.
    /// </summary>
    List<DamageScoreItem> m_DamageScoreItems = new List<DamageScoreItem>();
    Transform m_BossHit;

    //对boss的伤害
    int m_hit = 0;
    int _BossLife;
    PVEGameScene m_Scene;
    //boss动画
    Animator m_animator;
    /// <summary>
    /// Resource path prefix; Initialize appends the config model id to it.
    /// </summary>
    readonly string s_strBossModel = "Avatar/Prefabs/";

    /// <summary>
    /// Animator parameter ids copied from HashIDs in Awake.
    /// </summary>
    int m_JumpLeftId;
    int m_JumpRightId;
    int m_AttackId;
    int m_HitId;
    int m_HurtId;
    int m_DeadId;
    int m_SkillId;
    int m_ShowId;
    CharacterEffect m_Effect;

    //随机投掷的道具
    int m_randomItemID;

    Transform m_BossShowCamPos;
    Animator m_bossCamAnimator;

    Camera m_BossCamera;

    /// <summary>
    /// Material shared by the skin's first child renderer; because it is the shared material,
    /// tinting it changes every object that uses it.
    /// </summary>
    Material m_material;

    /// <summary>
    /// Finds the lane anchors, the skin anchor and the boss camera by child path, and pre-fills the
    /// damage-number pool from BossHit's children. A missing object only logs an error.
    /// </summary>
    void Awake()
    {
        m_LeftPos = transform.FindChild("LeftPos");
        m_RightPos = transform.FindChild("RightPos");
        m_MiddlePos = transform.FindChild("MiddlePos");
        m_BossSkinPos = transform.FindChild("Skin");
        m_BossHit = transform.FindChild("Skin/BossHit");
        if (m_BossHit != null)
        {
            // Only children that carry a DamageScoreItem join the pool.
            for(int i = 0; i<m_BossHit.childCount; i++)
            {
                Transform ChildTransform = m_BossHit.GetChild(i);
                if(ChildTransform != null)
                {
                    DamageScoreItem item = ChildTransform.GetComponent<DamageScoreItem>();
                    if(item)
                    {
                        m_DamageScoreItems.Add(item);
                    }
                }
                else
                {
                    Debug.LogError("DamageScoreItems null");
                }
            }
        }

        m_BossShowCamPos = transform.FindChild("Skin/Camera");
        if(m_BossShowCamPos)
        {
            m_bossCamAnimator = m_BossShowCamPos.GetComponent<Animator>();
        }

        Transform bc = transform.FindChild("Skin/Camera/Camera");
        if(bc != null)
        {
            m_BossCamera = bc.GetComponent<Camera>();
        }
       

        if (!m_LeftPos || !m_RightPos || !m_MiddlePos || !m_BossSkinPos || !m_BossHit || !m_BossShowCamPos || !m_bossCamAnimator || !m_BossCamera)
        {
            Debug.LogError("PVEBossController null error");
        }
        m_JumpLeftId = HashIDs.Instance().JumpLeftBool;
        m_JumpRightId = HashIDs.Instance().JumpRightBool;
        m_AttackId = HashIDs.Instance().AttackBool;
        m_HitId = HashIDs.Instance().HitBool;
        m_HurtId = HashIDs.Instance().HurtBool;
        m_DeadId = HashIDs.Instance().DeadBool;
        m_SkillId = HashIDs.Instance().SkillBool;
        m_ShowId = HashIDs.Instance().ShowBool;
    }

    /// <summary>
    /// Does nothing until Initialize has found the skin's Animator.
    /// </summary>
    void SetAnimatorBool(int id, bool open) 
    {
        if (m_animator != null)
        {
            m_animator.SetBool(id, open);
        }
    }

    /// <summary>
    /// Holds the bool true for a single frame so the Animator can react to it, then clears it,
    /// which makes it act like a trigger.
    /// </summary>
    IEnumerator DoAnimOnce(int id)
    {
        SetAnimatorBool(id, true);
        yield return null;
        SetAnimatorBool(id, false);
    }

    /// <summary>
    /// Keeps the bool true for the given number of seconds; STARTSHOW uses 1 s.
    /// </summary>
    IEnumerator DoAnimSomeTime(int id, float time)
    {
        SetAnimatorBool(id, true);
        yield return new WaitForSeconds(time);
        SetAnimatorBool(id, false);

    }

    /// <summary>
    /// Does nothing when the camera animator was not found in Awake.
    /// </summary>
    IEnumerator DoCameraAnimSomeTime(int id, float time)
    {
        if(m_bossCamAnimator != null)
        {
            m_bossCamAnimator.SetBool(id, true);
            yield return new WaitForSeconds(time);
            m_bossCamAnimator.SetBool(id, false);
        }
    }

	/// <summary>
	/// Must run after Awake, because it parents the skin under m_BossSkinPos. Config times arrive
	/// in milliseconds and are divided by 1000; for example, nBoosMove 3000 gives
	/// m_UnSameLineTimeMax of 3 s. Each early return skips every later step, including the
	/// game-state subscription at the end, so the boss then never receives state changes.
	/// </summary>
	public void Initialize(StageBoosInfo cfg, PVEMasterGameController masterController, PVEGameScene pvescene)
    {
        m_Scene = pvescene;
        //创建boss皮肤
        string strBossModel = s_strBossModel + cfg.strBoosModelID;
        m_BossSkin = Utility.CreateGameObjectFromPrefab(strBossModel);
        if (m_BossSkin == null)
        {
            Debug.LogError("PVEBossController m_BossSkin null error");
            return;
        }
        //初始化boss生命值，并通知血条boss进入关卡
        m_BossLife = (int)cfg.nBoosLife;
        m_BossSkin.transform.parent = m_BossSkinPos;
        m_BossSkin.transform.localPosition = Vector3.zero;
        m_BossSkin.transform.localRotation = Quaternion.identity;
        m_BossSkin.transform.localScale = Vector3.one;
        //初始化boss的动画
        m_animator = m_BossSkin.GetComponent<Animator>();
        if (m_animator == null)
        {
            Debug.LogError("PVEBossController m_animator null error");
            return;
        }
        Renderer r = m_BossSkin.GetComponentInChildren<Renderer>();
        if (r != null)
        {
            // The original _Color is copied so HitColor can restore it after a tint.
            m_material = r.sharedMaterial;
            Color color = m_material.GetColor("_Color");
            m_srcColor.r = color.r;
            m_srcColor.g = color.g;
            m_srcColor.b = color.b;
            m_srcColor.a = color.a;
        }

        m_Effect = this.gameObject.GetComponent<CharacterEffect>();
        if (m_Effect == null)
        {
            Debug.LogError("null character effect component!");
        }
        //初始化boss移动参数
        m_UnSameLineTimeMax = ((float)cfg.nBoosMove )/ 1000f;
        m_SameLineTimeMax = ((float)cfg.nBoosDodgeAttack )/ 1000f;

       //初始化boss发射小怪
        bool isHaveTheBuff = StageMgr.Instance().GetIsHaveTheBuff(POINT_BUFF.POINT_BUFF_BNA);
        // With the POINT_BUFF_BNA buff, both maxima are set to 0, which switches off attacks and
        // item throws because RandomAttactState and RandomThrowItem return early on 0. The burst
        // and throw fields are then left at their defaults.
        if (isHaveTheBuff)
        {
            m_AttackTimeMax = 0;
            m_ThrowItemInterval = 0;
        }
        else
        {
            m_AttackTimeMax = (float)cfg.nBoosAttackTime / 1000f;
            m_AttackCountMax = (int)cfg.nBoosOneAttackCount;
            m_AttackInterval = (float)cfg.nBoosOneAttackInterval / 1000f;
            //初始化boss发射道具
            m_ThrowItemInterval = (float)cfg.nBoosThrowItem / 1000f;
            m_ThrowValue1 = (int)cfg.nBoosThrowID1;
            m_ThrowValue2 = (int)cfg.nBoosThrowID2;
        }
        //初始化跟随玩家的游戏状态
        if (masterController == null)
        {
            Debug.LogError("masterController null");
            return;
        }
        m_MasterController = masterController;
        m_MasterId = CharacterManager.Instance().GetMaster().GetAccountID();
        m_RoomId = CharacterManager.Instance().GetMaster().GetMasterCurRoomID();
        m_MasterPos = m_MasterController.transform;
        // Places the boss m_Distance ahead of the player on z; folloMasterState keeps this offset
        // afterwards.
        Vector3 pos = m_MasterPos.position;
        m_Distance = PVEWeaponManager.Instance().GetDistance();
        pos.z += m_Distance;
        transform.position = pos;
        //获取游戏状态同步器
        m_GameStateManager = BaseStateManager.Instance();
        if (m_GameStateManager != null)
        {
            m_GameStateManager.onGameStateChange += OnGameStateChange;
        }
    }

    /// <summary>
    /// Unsubscribes so the state manager's event no longer holds a handler on this destroyed boss.
    /// </summary>
    void OnDestroy()
    {
        if(m_GameStateManager != null)
        {
            m_GameStateManager.onGameStateChange -= OnGameStateChange;
        }
    }

    /// <summary>
    /// Order matters here. Life is lowered first, which raises onBossLifeChange, then the damage
    /// number, effect and hit pulse play, and only then does the kill check run. OnKillBoss is
    /// called on every hit that leaves life at or below 0; for example, life 50 and Damage 60 gives
    /// -10 and a kill call.
    /// </summary>
    public void HitBoss(int Damage, int weaponType, bool critical, uint effect)
    {
        m_BossLife -= Damage;
        SetBosshit(Damage, critical);
        if (m_Effect != null)
        {
            m_Effect.StartEffect(effect);
        }
        StartCoroutine(DoAnimOnce(m_HitId));
        if(m_BossLife <= 0)
        {
            m_Scene.OnKillBoss();

        }
        // Tints the material by weapon type for 0.1 s.
        OnHit(weaponType);
    }
    /// <summary>
    /// 游戏状态改变的时候，相应的状态处理
    /// </summary>
    protected virtual void OnGameStateChange(GameState gameState)
    {
        m_GameState = gameState;
        switch (gameState)
        {
            case GameState.STARTSHOW:
                StartCoroutine(DoCameraAnimSomeTime(m_ShowId, 1.0f));
                StartCoroutine(DoAnimSomeTime(m_ShowId, 1.0f));
                break;
            case GameState.STARTGO:
                // Hides the boss close-up camera when play starts; PASSFINAL shows it again.
                m_BossCamera.gameObject.SetActive(false);
                break;

            case GameState.PASSFINAL:
                // Clears both jump flags before the one-frame hurt pulse.
                SetAnimatorBool(m_JumpLeftId, false);
                SetAnimatorBool(m_JumpRightId, false);
                StartCoroutine(DoAnimOnce(m_HurtId));
                m_BossCamera.gameObject.SetActive(true);
                AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_STAGE_BOSS_DIE);
                break;
        }
    }

    /// <summary>
    /// Drops an enemy on each of the three lanes twice, with distanceZ 0 and 5.
    /// PVEFallDownEnemy.Initialize adds another 5, so the enemies land 5 and 10 units ahead of the
    /// lane anchors on z. The skill animation then plays once.
    /// </summary>
    public void onTimeOut()
    {
        PVEEnemyManager.Instance().fire(XposToTransfrom(-1), 0);
        PVEEnemyManager.Instance().fire(XposToTransfrom(0), 0);
        PVEEnemyManager.Instance().fire(XposToTransfrom(1), 0);

        PVEEnemyManager.Instance().fire(XposToTransfrom(-1), 5);
        PVEEnemyManager.Instance().fire(XposToTransfrom(0), 5);
        PVEEnemyManager.Instance().fire(XposToTransfrom(1), 5);

        AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_STAGE_BOSS_LAST);

        StartCoroutine(DoAnimOnce(m_SkillId));

    }
    /// <summary>
    /// Lane changes are clamped to -1..1, but the direction is stored and the effect and sound play
    /// even when the move is refused. For example, at m_xPos 1 a direction of 1 gives newX 2, so
    /// the lane and state stay unchanged while effect 45 and the move sound still run.
    /// </summary>
    void MoveTarget(int direction)
    {
        m_Direction = direction;
        int newX = m_xPos + direction;
        if ((newX <= 1) && (newX >= -1))//判断x轴移动是否超出范围
        {
            m_xPos = newX;
            // Keeps the skin's current y and z and takes only x from the lane anchor.
            Vector3 newTargetPosition = m_BossSkinPos.transform.localPosition;
            Transform targetTransform = XposToTransfrom(newX);
            newTargetPosition.x = targetTransform.localPosition.x;
            SetMoveTargetPosition(newTargetPosition);
        }

        if (direction == -1)
        {
            if (m_Effect != null)
            {
                m_Effect.StartEffect(44);
            }
        }
        else if (direction == 1)
        {
            if (m_Effect != null)
            {
                m_Effect.StartEffect(45);
            }
        }

        AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_STAGE_BOSS_MOVE);

    }
    /// <summary>
    /// Resets the interpolation and starts the 0.5 s MoveTip delay; a call during a move restarts
    /// from the skin's current position.
    /// </summary>
    void SetMoveTargetPosition(Vector3 newTargetPosition)
    {
        m_BossXState = BossXState.MoveTip;
        m_MoveStart = this.m_BossSkinPos.transform.localPosition;
        m_MoveTarget = newTargetPosition;
        m_MoveT = 0;
        m_xMoveTime = m_xWaitTime;
    }

    /// <summary>
    /// Runs once per GAMING frame. MoveTip waits for m_xMoveTime to pass 0, sets the jump flag for
    /// the stored direction and switches to MoveX. MoveX then lerps the skin until m_MoveT reaches
    /// 1 and clears both jump flags.
    /// </summary>
    void MoveBossSkinState() 
    {
        if (m_BossXState == BossXState.MoveTip)
        {
            m_xMoveTime += Time.smoothDeltaTime;
            if (m_xMoveTime > 0)
            {
                if (m_Direction == -1)
                {
                    SetAnimatorBool(m_JumpLeftId, true);
                }
                else if (m_Direction == 1)
                {
                    SetAnimatorBool(m_JumpRightId, true);
                }
                m_BossXState = BossXState.MoveX;
            }
        }
        else if (m_BossXState == BossXState.MoveX)
        {
            //计算到达时间比例,开始位置和目标位置
            m_MoveT += (Time.smoothDeltaTime / m_XMoveTime);
            // Vector3.Lerp clamps m_MoveT to 1, so the last frame lands exactly on the target even
            // when m_MoveT overshoots.
            this.m_BossSkinPos.transform.localPosition = Vector3.Lerp(m_MoveStart, m_MoveTarget, m_MoveT);
            //判断是否到达距离，如果大于，则为站立状态
            if (m_MoveT >= 1f)
            {
                m_BossXState = BossXState.Stand;
                if (m_animator != null)
                {
                    m_animator.SetBool(m_JumpLeftId, false);
                    m_animator.SetBool(m_JumpRightId, false);
                }
            }
        }
    }

    /// <summary>
    /// KeyboardInput runs in every state. The AI steps run only in GAMING, and PVETIMEOUT keeps
    /// just the z-follow, so the boss stays ahead of the player without acting.
    /// </summary>
    void Update()
    {
        KeyboardInput();
        if(m_GameState == GameState.GAMING)
        {
            RandomMoveXState();
            RandomAttactState();
            MoveBossSkinState();
            RandomThrowItem();
            folloMasterState();
        }
        if (m_GameState == GameState.PVETIMEOUT)
        {
            folloMasterState();
        }
    }

    /// <summary>
    /// Only the timer that matches the current alignment with the player's target lane advances,
    /// and neither timer is cleared when the alignment changes, so both accumulate across separate
    /// stretches. For example, with m_SameLineTimeMax of 2 s, sharing the lane for 1.5 s, leaving,
    /// and then sharing it for 0.6 s more triggers a move.
    /// </summary>
    void RandomMoveXState() 
    {
        //和玩家在同一条直线上走一段时间
        if (m_MasterController.targetXPos == m_xPos)
        {
            m_SameLineTime += Time.deltaTime;
            if (m_SameLineTime > m_SameLineTimeMax)
            {
                MoveTarget(GetRandomDirection());
                m_SameLineTime = 0f;
            }
        }
        else
        {
            m_UnSameLineTime += Time.deltaTime;
            if(m_UnSameLineTime > m_UnSameLineTimeMax)
            {
                MoveTarget(GetRandomDirection());
                m_UnSameLineTime = 0f;
            }
        }
    }
    /// <summary>
    /// Maps -1 to the left anchor and 1 to the right anchor; 0 and any other value give the middle
    /// anchor.
    /// </summary>
    Transform XposToTransfrom(int xpos)
    {
        Transform transform = m_MiddlePos;
        switch (xpos)
        {
            case -1:
                transform = m_LeftPos;
                break;
            case 1:
                transform = m_RightPos;
                break;
            case 0:
                transform = m_MiddlePos;
                break;
        }
        return transform;
    }
    /// <summary>
    /// A burst opens once m_AttackTime exceeds m_AttackTimeMax. Inside the burst a shot starts each
    /// time m_AttackIntervalTime passes m_AttackInterval, until m_AttackCountMax shots have
    /// started; then both counters reset. For example, an interval of 0.5 s and a count of 3 gives
    /// three DoOneAttack starts about 0.5 s apart, the first one about one interval after the burst
    /// opens.
    /// </summary>
    void RandomAttactState()
    {
        if (m_AttackTimeMax == 0)
        {
            return;
        }
        if (m_AttackTime > m_AttackTimeMax)
        {
            // With fewer than two shots per burst, a distanceZ 2 drop is fired at the current lane
            // and the cycle timer is reset.
            if (m_AttackCountMax < 2)
            {
                PVEEnemyManager.Instance().fire(XposToTransfrom(m_xPos), 2);
                m_AttackTime = 0;
            }
            if (m_AttackCount < m_AttackCountMax)
            {
                if (m_AttackIntervalTime > m_AttackInterval)
                {
                    StartCoroutine(DoOneAttack());
                    m_AttackCount++;
                    m_AttackIntervalTime = 0;
                }
                else
                {
                    m_AttackIntervalTime += Time.deltaTime;
                }
            }
            else
            {
               
                m_AttackTime = 0;
                m_AttackCount = 0;
            }
        }
        else
        {
            m_AttackTime += Time.deltaTime;
        }
    }
    /// <summary>
    /// Holds the attack flag through a 2 s wind-up, then drops an enemy at the lane the boss
    /// occupies at that moment, not the lane it held when the wind-up began.
    /// </summary>
    IEnumerator DoOneAttack()
    {
        SetAnimatorBool(m_AttackId, true);
        yield return new WaitForSeconds(2f);
        PVEEnemyManager.Instance().fire(XposToTransfrom(m_xPos), 0);
        AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_STAGE_BOSS_ATT);
        SetAnimatorBool(m_AttackId, false);


    }

    /// <summary>
    /// A cycle begins whenever m_ThrowItemTime is exactly 0. At that point the item is picked and
    /// the countdown is raised, but only if onBossThrowItemCountdownEvent has a subscriber; without
    /// one, m_randomItemID stays 0 and no throw happens. After m_ThrowItemInterval seconds the
    /// chosen item is thrown and the timer returns to 0.
    /// </summary>
    void RandomThrowItem()
    {
        if(m_ThrowItemInterval == 0)
        {
            return;
        }
        if(m_ThrowItemTime == 0)
        {
            if (onBossThrowItemCountdownEvent != null)
            {
                // If both slots are set, the choice is 50/50, since Random.Range(0, 2) on ints
                // returns 0 or 1. If only one slot is set, that one is used. If neither is set,
                // the id keeps its previous value.
                if (m_ThrowValue1 != 0 && m_ThrowValue2 != 0)
                {
                    m_randomItemID = UnityEngine.Random.Range(0, 2) == 1 ? m_ThrowValue1 : m_ThrowValue2;
                }
                else if(m_ThrowValue1 != 0 && m_ThrowValue2 == 0)
                {
                    m_randomItemID = m_ThrowValue1;
                }
                else if(m_ThrowValue2 != 0 && m_ThrowValue1 == 0)
                {
                    m_randomItemID = m_ThrowValue2;
                }
                // The countdown is in milliseconds; for example, an interval of 8 s sends 8000.
                onBossThrowItemCountdownEvent(m_randomItemID, (int)(m_ThrowItemInterval * 1000f));
            }
        }
        if (m_ThrowItemTime > m_ThrowItemInterval)
        {
            if (m_randomItemID != 0)
            {
                StartCoroutine(ThrowOneITem(m_randomItemID));
                m_randomItemID = 0;

            }
            m_ThrowItemTime = 0;
        }
        else
        {
            m_ThrowItemTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Uses the same 2 s wind-up as DoOneAttack, then reports the item use to the server.
    /// </summary>
    IEnumerator ThrowOneITem(int id)
    {
        SetAnimatorBool(m_AttackId, true);
        yield return new WaitForSeconds(2f);
        SendUseItem((uint)id);
        AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_STAGE_BOSS_USE_BUFF);
        SetAnimatorBool(m_AttackId, false);

    }

    /// <summary>
    /// Sends only when both the account id and the room id read in Initialize are non-zero. The
    /// fields go out in this order: a zero, the room id, the item id, the account id and the server
    /// time.
    /// </summary>
    void SendUseItem(uint id)
    {
        if(m_MasterId>0 && m_RoomId > 0)
        {
            uint time = TimeManager.Instance().LocalTime2ServerTime();
            SocketMessage.SendBegin("login", 20021u);
            SocketMessage.SendUint(0);
            SocketMessage.SendUint(m_RoomId);
            SocketMessage.SendUint(id);//行为id
            SocketMessage.SendUint(m_MasterId);
            SocketMessage.SendUint(time);
            SocketMessage.SendEnd();
        }
    }
    /// <summary>
    /// Edge lanes always step inward, so moves chosen here are never refused by MoveTarget's clamp;
    /// the middle lane picks -1 or 1 with equal odds.
    /// </summary>
    int GetRandomDirection()
    {
        if(m_xPos == -1)
        {
            return 1;
        }
        else if(m_xPos == 1)
        {
            return -1;
        }
        else
        {
            return UnityEngine.Random.Range(0, 2) == 1 ? -1 : 1;
        }
    }
    /// <summary>
    /// Updates only z, setting it to the player's z plus m_Distance; x and y of the root stay where
    /// Initialize placed them.
    /// </summary>
    void folloMasterState() 
    {
        if(m_MasterPos != null)
        {
            Vector3 pos = transform.position;
            pos.z = m_MasterPos.position.z + m_Distance;
            transform.position = pos;
        }
    }

    #region boss损伤

    //受到伤害
    public void SetBosshit(int hit, bool bCritial)
    {
        int damage = (-1) * hit;
        string strDamage = damage.ToString();
        // Reuses an inactive pooled item or creates a new one; if neither works, the number is
        // skipped, but the life change in HitBoss has already happened.
        DamageScoreItem item = GetAvailiableDamageItem();
        if (item == null)
        {
            Debug.Log("no availiable DamageScoreItem");
            return;
        }
        item.SetBosshit(hit, bCritial);

    }
    /// <summary>
    /// Returns the first inactive item in list order; otherwise it grows the pool by one.
    /// </summary>
    DamageScoreItem GetAvailiableDamageItem()
    {
        for(int i = 0; i<m_DamageScoreItems.Count; i++)
        {
            if (!(m_DamageScoreItems[i].gameObject.activeSelf))
            {
                return m_DamageScoreItems[i];
            }
        }
        return CreateNewDamageScoreItem();
    }
    /// <summary>
    /// Returns null when the prefab or BossHit is missing, or when the new instance has no
    /// DamageScoreItem. In that last case the instance still exists under BossHit but is not added
    /// to the pool.
    /// </summary>
    DamageScoreItem CreateNewDamageScoreItem()
    {
        if(m_DamageItemPrefab == null || m_BossHit == null)
        {
            Debug.Log("CreateNewDamageScoreItem null");
            return null;
        }
        GameObject prefab = (GameObject)GameObject.Instantiate(m_DamageItemPrefab, m_BossHit.position, Quaternion.identity);
        prefab.transform.parent = m_BossHit;
        DamageScoreItem item = prefab.GetComponent<DamageScoreItem>();
        if(item != null)
        {
            m_DamageScoreItems.Add(item);
        }
        return item;
    }
    #endregion

    #region 模拟输入

    //模拟输入

    void KeyboardInput()
    {
        // These keys work in every state: C and Z force a lane move through MoveTarget, F drops an
        // enemy at the skin's position, and M and N show a growing test damage number (critical
        // and normal) without changing life.
        if (Input.GetKeyDown(KeyCode.C))
        {
            MoveTarget(1);
        }
        if (Input.GetKeyDown(KeyCode.Z))
        {
            MoveTarget(-1);
        }
        if (Input.GetKeyDown(KeyCode.F))
        {
            PVEEnemyManager.Instance().fire(m_BossSkin.transform, 0);
        }
        if (Input.GetKeyDown(KeyCode.M))
        {
            m_hit++;
            SetBosshit(m_hit, true);
        }
        if (Input.GetKeyDown(KeyCode.N))
        {
            m_hit++;
            SetBosshit(m_hit, false);
        }

    }

    #endregion

    /// <summary>
    /// Skipped when Initialize found no renderer.
    /// </summary>
    void OnHit(int weaponType)
    {
        if(m_material != null)
        {
            StartCoroutine(HitColor(weaponType));
        }
    }

    /// <summary>
    /// Picks a tint by weapon type (1, 2 or 3, otherwise the original colour), lowers its alpha by
    /// 1 and applies it, then restores the original colour after 0.1 s. When hits overlap, each
    /// coroutine restores the colour after its own 0.1 s.
    /// </summary>
    IEnumerator HitColor(int weaponType)
    {
        if (weaponType == 1)
        {
            m_curColor = m_FireColor;
        }
        else if (weaponType == 2)
        {
            m_curColor = m_WinColor;
        }
        else if (weaponType == 3)
        {
            m_curColor = m_LightColor;
        }
        else
        {
            m_curColor = m_srcColor;
        }
        m_curColor.a -= 1f;
        m_material.SetColor("_Color", m_curColor);
        yield return new WaitForSeconds(0.1f);
        m_material.SetColor("_Color", m_srcColor);
    }
    
}
