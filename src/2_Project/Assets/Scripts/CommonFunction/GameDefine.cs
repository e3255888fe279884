/*
 * Shared enums, small config records and change-notification delegates for buffs, movement, traps,
 * game modes and states, return codes, rewards, experience levels and leaderboard rows. Most enums
 * count from 0 in order. Several start at 1 or use explicit values, so any code that stores or
 * compares the raw numbers must match these exactly.
 */
using System;

/// <summary>
/// The sequential members run from 0 to 17, and BuFCount is 18. The explicit members break this
/// pattern. BUF_OBSTACLE_CRASH shares 5 with BUF_ENERGY_TRANSFER, and BUF_ITEM_FLASH shares 6 with
/// BUF_SKILL_QUMOAOYI, so neither pair can both appear as switch cases. BUF_GOLD_FLASH is 21, which
/// is above BuFCount.
/// </summary>
public enum BufferType : uint
{
    BUF_NORMO = 0,
    BUF_ROLLBACK,
    BUF_QUMO,
    BUF_CHARM,
    BUF_TIMESTOP,
    BUF_ENERGY_TRANSFER,
    BUF_SKILL_QUMOAOYI,
    BUF_SKILL_LINGHUNJUEXING,
    BUF_SKILL_TANLANZHIXIN,
    BUF_COMBO_SPEEDUP,
    BUF_WUDI,
    BUF_ZHEZHAO,
    BUF_MAGNET,
    BUF_MOTO,
    BUF_PVEWEAPON,
    BUF_CROSS_SPEEDUP,
    BUF_RACE_SUPPER_SPEED,
    BUF_TOOL_SPEED_TRIGGER,
    BuFCount,
    BUF_OBSTACLE_CRASH = 5,
    BUF_GOLD_FLASH = 21,
    BUF_ITEM_FLASH = 6,
};

internal enum EActiveJoinObject
{
    ACTIVE_OBJ_ALL = 0,
};

public enum EIapItemType
{
    IAP_1 = 0,
    IAP_2,
    IAP_3,
    IAP_4,
    IAP_5,
};

public enum EMoveCarState
{
    MOVE_CAR_WHEEL = 0,
    MOVE_CAR_LINE,
    MOVE_CAR_BRAKE,
    MOVE_CAR_STOP,
};

public enum EMoveDirection
{
    MOVE_DIRECTION_STOP = 0,
    MOVE_DIRECTION_DOWN,
    MOVE_DIRECTION_DOWN_WAIT,
    MOVE_DIRECTION_UP,
    MOVE_DIRECTION_UP_WAIT,
    MOVE_DIRECTION_BACK,
};

public enum EMoveMonsterState
{
    MOVE_MONSTER_NOMAL = 0,
    MOVE_MONSTER_SPEEDUP,
};

public enum EPVEFallEnemyState
{
    PVE_ENEMY_MOVE_DIRECTION_STOP = 0,
    PVE_ENEMY_MOVE_DIRECTION_DOWN,
    PVE_ENEMY_MOVE_DIRECTION_DOWN_WAIT,
    PVE_ENEMY_MOVE_DIRECTION_MOVE,
};

public enum EQUIPLVEFFECT
{
    EQUIP_LVEFFECT_NULL = 0,
    EQUIP_LVEFFECT_BLUE,
    EQUIP_LVEFFECT_GREEN,
    EQUIP_LVEFFECT_GOLD,
    EQUIP_LVEFFECT_ZISE,
    EQUIP_LVEFFECT_RED,
};

public enum ETrapNailState
{
    TRAPNAIL_STAND1 = 0,
    TRAPNAIL_JUMP,
    TRAPNAIL_STAND2,
};

public struct ExpConfig
{
    public byte cfg_Level;
    public uint cfg_Exp;
};

public enum FCMGTYPE
{
    FCMGTYPE_BUY = 0,
    FCMGTYPE_UPLV,
    FCMGTYPE_UPSKILL,
    FCMGTYPE_UPFUWEN,
    FCMGTYPE_DIKANG,
    FCMGTYPE_BUYBUFF,
    FCMGTYPE_MAX,
};

public enum FIRSTAWARD
{
    RECHAGE_REWARD_GOLD = 1,
    RECHAGE_REWARD_EXP,
    RECHAGE_REWARD_RMB,
    RECHAGE_REWARD_MYSTICTONE,
    CARD_REWARD_CARDDOUBLEGOLD,
    CARD_REWARD_CARDDOUBLEEXP,
    RECHAGE_REWARD_ITEM,
};

/// <summary>
/// This enum is not marked [Flags]. The first four values are single bits, but GAME_MODE_TEST (65)
/// is GAME_MODE_GUIDE (64) plus bit 1. A bitwise test for GUIDE or SPEED_ONE therefore also matches
/// TEST.
/// </summary>
public enum GameMode : byte
{
    GAME_MODE_NULL = 0,
    GAME_MODE_SPEED_ONE = 1,
    GAME_MODE_SPEED_MULTI = 2,
    GAME_MODE_ITEM_MULTI = 4,
    GAME_MODE_PVE_ONE = 8,
    GAME_MODE_GUIDE = 64,
    GAME_MODE_TEST = 65,
};

/// <summary>
/// 0 has no name, and 5 through 8 are skipped, so default(GameSceneStyle) matches no member.
/// </summary>
public enum GameSceneStyle
{
    SEASTRAND = 1,
    NIGHTCITY = 2,
    NIGHTFALL = 3,
    PRISE = 4,
    GUID = 9,
};

public enum GameState
{
    WAIT = 0,
    STARTSHOW,
    STARTGO,
    GAMING,
    PASSFINAL,
    GAMEOVER,
    SHOW,
    END,
    PVETIMEOUT,
    PVECRASH,
    ELIMINATION,
    VIEW,
    PRISEROAD,
};

/// <summary>
/// Codes start at 1, and INFOTYPE_MAX is 11, one past the last code.
/// </summary>
public enum INFOTYPE : byte
{
    RETURN_NO_ROLE = 1,
    RETURN_CREATE_ACCOUNT_FAILED,
    RETURN_ONLINE_OVERLOAD,
    RETURN_ROLE_NAME_REPEAT,
    RETURN_ROLE_NAME_WRONGFUL,
    RETURN_FREEZE_ACCOUNT,
    RETURN_DISPLACE_ACCOUNT,
    RETURN_ACCOUNT_ERROR,
    RETURN_PLATFORM_ERROR,
    RETURN_FORBID_LOGIN,
    INFOTYPE_MAX,
};

public struct LeaderRankData
{
    public string name;
    public uint nRank;
    public uint nScore;
};

public enum MainState
{
    Stop = 0,
    Normal,
    Crash,
    Final,
    KillBoss,
    InBoss,
    FinalBoss,
    CrashUp,
    FinalWin,
    elimination,
    view,
    GuideNPCShowRun,
    GuideNPCStop,
    GuideMasterStop,
    SpringFly,
    RocketFly,
};

public delegate void MasterPowerChange();
public delegate void MasterValueChange<T>(T v);

public enum OpenMallUIType
{
    OPEN_HALL = 0,
    OPEN_PACK,
};


/// <summary>
/// Each member is one bit, so values combine: POINT_BUFF_FIRATT | POINT_BUFF_WINDATT is 3, and a
/// mask tests each bit on its own.
/// </summary>
[Flags]
public enum POINT_BUFF
{
    POINT_BUFF_NULL = 0,
    POINT_BUFF_FIRATT = 1 << 0,
    POINT_BUFF_WINDATT = 1 << 1,
    POINT_BUFF_MINEATT = 1 << 2,
    POINT_BUFF_CO = 1 << 3,
    POINT_BUFF_BNA = 1 << 4,
};
