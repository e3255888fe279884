/*
 * Preloads pools of PVE weapon objects, one pool per weapon type in the stage's weapon config, and
 * fires them from the player's character toward bone points on the boss. Start fetches the config
 * dictionary, and Initialize, which needs it, binds the boss and player controllers and fills
 * m_WeaponsDic through AddWeapon. A subscription to the game state manager keeps m_GameState
 * current. fire only switches the firing flag and the chosen type; Update, each frame in GAMING,
 * lets fireState count time and launch the first disabled instance of that type every interval.
 */
using UnityEngine;
using System.Collections.Generic;
//武器管理类
public class PVEWeaponManager : MonoBehaviour {

    private static PVEWeaponManager s_Instance = null;

    /// <summary>
    /// Used both to size the pools and passed to every weapon; GetDistance exposes it.
    /// </summary>
    private float m_relativeDistance = 18f;

    private Dictionary<int, WeaponCfg> m_WeaponCfgDic;

    protected Transform m_BossTransform = null;
    protected Transform m_MasterTransform = null;
    protected Transform m_MasterSpriteTransform = null;
    //是否处于发射状态
    private bool m_firing = false;

    //发射间隔
    private float m_fireInterval;
    //发射累计时间
    private float m_fireTime;
    //发射武器种类
    private int m_currentFireType = 0;
    /// <summary>
    /// Pools keyed by weapon type; an instance counts as free while its PVEWeapon component is
    /// disabled.
    /// </summary>
    protected Dictionary<int, List<PVEWeapon>> m_WeaponsDic = new Dictionary<int, List<PVEWeapon>>();
    //负责开火的角色的起始位置
    protected Dictionary<int, Transform> m_StartPtDic = new Dictionary<int, Transform>();
    //目标位置.武器击打的目标位置.
    protected Dictionary<int, Transform> m_HitBossPtDic = new Dictionary<int, Transform>();
    //预载武器栈坐标
    private Vector3 stackPosition = new Vector3(0, 0, -10);

    //绑定角色
    private CharGameController m_MasterController;
    private PVEBossController m_BossController;

    //预制的路径
    private string m_strPrefab = "Avatar/Prefabs/PVEWeapon-";

    private BaseStateManager m_GameStateManager = null;
    private GameState m_GameState;

    /// <summary>
    /// Searches the scene with FindObjectOfType only while the cache is null, so it can still
    /// return null if no PVEWeaponManager exists.
    /// </summary>
    public static PVEWeaponManager Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = GameObject.FindObjectOfType(typeof(PVEWeaponManager)) as PVEWeaponManager;
        }
        return s_Instance;
    }


    void Start()
    {
        m_WeaponCfgDic = StageMgr.Instance().GetWeaponCfgDic();
        // Moves the manager to the same stack position where AddWeapon spawns idle instances.
        transform.position = stackPosition;
    }

    void OnEnable()
    {
        // Reuses a manager found on an earlier enable, otherwise looks it up; if none exists yet,
        // no state events arrive and m_GameState keeps its current value.
        if (m_GameStateManager != null)
        {
            m_GameStateManager.onGameStateChange += new BaseStateManager.GameDataEvent<GameState>(onGameStateChange);
        }
        else
        {
            m_GameStateManager = BaseStateManager.Instance();
            if (m_GameStateManager != null)
            {
                m_GameStateManager.onGameStateChange += new BaseStateManager.GameDataEvent<GameState>(onGameStateChange);
            }
        }
    }

    void OnDisable()
    {
        if (m_GameStateManager != null)
        {
            // Removing a newly built delegate works because delegates to the same method on the
            // same object compare equal.
            m_GameStateManager.onGameStateChange -= new BaseStateManager.GameDataEvent<GameState>(onGameStateChange);
        }
    }

    void onGameStateChange(GameState gameState)
    {
        m_GameState = gameState;
    }

    /// <summary>
    /// Must run after Start, since it walks the config keys Start loaded; a null boss aborts before
    /// any pool is built, and a null player controller falls back to the master character's
    /// controller.
    /// </summary>
    public void Initialize(PVEBossController bossController, PVEMasterGameController masterControler)
    {
        if (bossController == null)
        {
            Debug.LogError("PVEBossController null");
            return;
        }
        m_BossController = bossController;
        m_BossTransform = bossController.transform;

        if (masterControler == null)
        {
            m_MasterController = CharacterManager.Instance().GetMaster().GetController() as CharGameController;
        }
        else
        {
            m_MasterController = masterControler;
        }
        m_MasterTransform = m_MasterController.transform;

        //加入武器实例
        foreach (int weaponType in m_WeaponCfgDic.Keys)
        {
            m_WeaponsDic[weaponType] = AddWeapon(weaponType);
        }
    }

    //获取开始位置
    private Transform GetStartPt(int type) {

        if (!m_WeaponCfgDic.ContainsKey(type)) {
            return null;
        }

        //获取开火起始位置
        if (m_MasterTransform == null) {
            // Only reached when Initialize has not set the player transform; with no master, the
            // manager's own transform becomes the start point.
            Master master = CharacterManager.Instance().GetMaster();
            if( master != null )
                this.m_MasterTransform = master.transform;
            else
                return this.transform;

        }
        Transform startPt = m_MasterTransform;
        string startPoint = m_WeaponCfgDic[type].cfg_StartPoint;
        //有sprite时在sprite下查找，否则在m_MasterTransform下查找

        Transform spriteTransform = m_MasterTransform.Find("Sprite");
        Transform startPtBone = null;
        // Bones are searched under the child named Sprite when it exists, else under the whole
        // player; if the configured bone is missing, the player root is used.
        if (spriteTransform != null) {
            startPtBone = Utility.FindChildFromRoot(spriteTransform, startPoint);
        }
        else {
            startPtBone = Utility.FindChildFromRoot(m_MasterTransform, startPoint);
        }
        if (startPtBone != null) {
            startPt = startPtBone;
        }
        return startPt;
    }

    //获取被击打目标位置
    private Transform GetBossHitPt(int type)
    {
        if (!m_WeaponCfgDic.ContainsKey(type))
        {
            return null;
        }

        //获取Boss位置
        if (m_BossTransform == null)
        {
            // The boss is looked up by object name only when Initialize has not bound it; the
            // result is null if either the boss or the configured bone is missing.
            GameObject boss0 = GameObject.Find("PVEBoss");
            if (boss0 != null)
                this.m_BossTransform = boss0.transform;
            else
                return null;

        }

        string bossTargetPoint = m_WeaponCfgDic[type].cfg_TargetPoint;
        Transform bossEffectPoint = Utility.FindChildFromRoot(m_BossTransform, bossTargetPoint);
        return bossEffectPoint;
    }

    //获取PVEWeapon的最大实例数
    private int GetMaxInstanceCount(int type) {
        if (!m_WeaponCfgDic.ContainsKey(type))
        {
            return 0;
        }
        //保证最少可以有一发子弹在飞
        int count = 2;

        // Pool size covers the shots in flight plus two spares. Example: distance 18, speed 6,
        // interval 0.5 s gives t = 3, 3 / 0.5 = 6, so 8 instances for type 2.
        if (type == 2)
        {//飞行式武器
            float speed = m_WeaponCfgDic[type].cfg_Flyspeed;
            float t = m_relativeDistance / speed;

            float interval = GetFireInterval(type);
            if (interval > 0)
            {
                count = Mathf.CeilToInt(t / interval) + 2;
            }
        }
        else if ((type == 3)||(type == 1)){//尸体拖刀类,激光武器类
            float speed = m_WeaponCfgDic[type].cfg_Flyspeed;
            // Types 1 and 3 use twice the distance: with the same numbers t = 6, giving 14
            // instances. Other types, and any zero interval, keep the count at 2.
            float t = 2 * m_relativeDistance / speed;

            float interval = GetFireInterval(type);
            if (interval > 0) {
                count = Mathf.CeilToInt(t / interval) + 2;
            }
        }
        return count;
    }

    //预载武器
    private List<PVEWeapon> AddWeapon(int type) {

        if (!m_WeaponCfgDic.ContainsKey(type))
        {
            return null;
        }
        List<PVEWeapon> weaponList = new List<PVEWeapon>();
        Transform startPt = GetStartPt(type);
        Transform bossHitPt = GetBossHitPt(type);

        // Loaded once and shared by all instances of this type; the start point, hit point and
        // buff damage are likewise computed once per type.
        Object weaponPrefab = GetWeaponPrefab(type);

        int count = GetMaxInstanceCount(type);

        int buffDamage = StageMgr.Instance().GetBuffDamage(m_WeaponCfgDic[type].cfg_AttEffectBuff);

        for (int i = 0; i < count; i++) {
            // Each copy spawns at the stack position and is disabled after Initialize, which marks
            // it free for GetNextAvailiableInstance.
            GameObject weaponObj = Instantiate(weaponPrefab, stackPosition, Quaternion.identity) as GameObject;
            PVEWeapon weapon = weaponObj.GetComponent<PVEWeapon>();
            weapon.Initialize(m_WeaponCfgDic[type], buffDamage, startPt, bossHitPt, transform, m_BossController, m_relativeDistance);
            weaponList.Add(weapon);
            weapon.enabled = false;
        }

        return weaponList;
    }

    //发射武器
    public void fire(int type, bool isStart) {

        // Outside GAMING, start and stop requests are both dropped, so m_firing keeps its previous
        // value.
        if (m_GameState != GameState.GAMING)
        {//不是进行阶段，不能发射武器
            return;
        }
        m_firing = isStart;
        // Resetting the timer means the first shot comes one full interval after firing starts.
        m_fireTime = 0;
        if (isStart) { 
            m_currentFireType = type;
            m_fireInterval = GetFireInterval(type);
        }
    }

    //发射状态转换
    private void fireState() {
        if (m_firing) {
            m_fireTime += Time.deltaTime;
            if (m_fireTime > m_fireInterval) {
                // When every instance is busy, no weapon launches, but the character still plays
                // its attack and the timer restarts.
                PVEWeapon weapon = GetNextAvailiableInstance(m_currentFireType);
                // Only the z component of the player's facing vector is passed to the weapon.
                float dir = m_MasterController.m_vecDirection.z;
                if (weapon != null) {
                    weapon.fire(dir);
                }
                //角色同时攻击
                m_MasterController.DoSprite1Attack();
                m_fireTime = 0;
            }
        }
    }

    //获取开火间隔
    private float GetFireInterval(int type) {
        if (!m_WeaponCfgDic.ContainsKey(type))
        {
            return 0;
        }
        // The config value is divided by 1000 so it can be compared with the Time.deltaTime sum,
        // e.g. 500 becomes 0.5 s; unknown types give 0.
        return m_WeaponCfgDic[type].cfg_FireInterval / 1000.0f;
    }

    void Update() {
        if (m_GameState == GameState.GAMING)
        {
            fireState();
        }
    }

    //获取下一个可用的武器实例
    private PVEWeapon GetNextAvailiableInstance(int type) {

        if (!m_WeaponsDic.ContainsKey(type))
        {
            Debug.LogError("GetNextAvailiableInstance null" + type);
            return null;
        }
        List<PVEWeapon> weaponList = m_WeaponsDic[type];
        if (weaponList == null)
        {
            return null;
        }
        // A linear scan returns the first disabled instance, so lower indices are reused first.
        for (int i = 0; i < weaponList.Count; i++) {
            PVEWeapon w = weaponList[i];
            if (!w.enabled) {
                return w;
            }
        }
        return null;
    }

    //获取武器预制体名
    private string GetPrefabName(int type) {
        // Type 2 resolves to Avatar/Prefabs/PVEWeapon-2, which Resources.Load looks up under a
        // Resources folder.
        return m_strPrefab + type.ToString();
    }
    //获取武器预制体
    private Object GetWeaponPrefab(int type) {
        Object obj = Resources.Load(GetPrefabName(type));
        return obj;
    }

    //获取玩家实际与枪口杀手距离
    public float GetDistance()
    {
        return m_relativeDistance;
    }
}
