using UnityEngine;

public enum SEX : uint
{
    /// <summary>
    /// NORMOL is 0, so a new or default SEX reads as NORMOL rather than either gender.
    /// </summary>
    NORMOL = 0,
    MALE,
    FEMALE,

}
public enum WeaponType : uint
{
    /// <summary>
    /// NULL is 0, the value an unset WeaponType takes.
    /// </summary>
    NULL = 0,
    SWORD,      //剑
    SICKLE,     //镰刀
}
public enum RoomType : byte
{
    ROOM_PUBLIC = 0,
    ROOM_PRIVATE = 1
}
//房间状态
public enum RoomState
{
    WAIT = 0,
    SHOW = 1,
    PLAY = 2,
}
/// <summary>
/// 商品类型id
/// </summary>
public enum ShopItemType
{
    /// <summary>
    /// Values jump from 2 to 11. Casting 3 to 10 still gives a ShopItemType, just one with no name
    /// here.
    /// </summary>
    SHOP_ITEM_7=0,     //7天体验卡
    SHOP_ITEM_30=1,    //30天体验卡
    SHOP_ITEM_FOREVER=2,//永久
    SHOP_CARD_DAY_1=11,//日礼包1
    SHOP_CARD_DAY_2=12,//日礼包2
    SHOP_CARD_NUM_1=13,//数量礼包1
    SHOP_CARD_NUM_2=14,//数量礼包2
    
}
public enum ShopItemOP
{
    SHOP_OP_BUY=0,
    SHOP_OP_GIVEAS=1,
    SHOP_OP_ASKFOR=2,
    SHOP_OP_BEGIVES=3,

}

/// <summary>
/// Backed by byte, so values stay within 0 to 255. No member is 0, so default(SkillType) has no
/// name.
/// </summary>
public enum SkillType : byte
{
    SKILL_QUMOAOYI=1,
    SKILL_LINGHUNJUEXING=2,
    SKILL_TANLANZHIXIN=3,
    /// <summary>
    /// Shares 3 with SKILL_TANLANZHIXIN, so the two are equal and cannot be told apart at run time.
    /// A switch listing both as cases does not compile.
    /// </summary>
    WangluoType=3,
    /// <summary>
    /// The rune skills start at 100, apart from the base skills at 1 to 3.
    /// </summary>
    SKILL_FUWEN_LINGDONG=100,//灵动豆符文
    SKILL_FUWEN_TANLAN=101,//贪婪符文
    SKILL_FUWEN_ZHIZHE=102,//执着符文
   SKILL_FUWEN_JIAOHUA=103,//狡猾符文
   
}




public struct PlayerRankInfo
{
    public int nRank;
    public string strName;

}

public struct PlayerCardReward
{
    public uint nAccount;
    public uint nRewardType;
    public uint nRewardCount;
    public uint nTime;
    public bool mCanGive;
}

//排名类型
public enum RankType : byte
{
    FRIEND_RANK = 0,
    WORLD_RANK = 1
}

//副本数据
//associate with Tb.checkpoint.xml
//副本章节状态
public enum StageState : byte
{
    STAGE_STATE_LOCK = 0,
    STAGE_STATE_DOING = 1,
    STAGE_STATE_PASS = 2
}
//副本关卡评价
public enum StageRank : byte
{
    STAGERANK_OUT = 0,
    STAGERANK_1 = 1,
    STAGERANK_2 = 2,
    STAGERANK_3 = 3,
}

public struct ResultData
{
    public byte m_bRank;
    public string m_strName;
    public bool m_bIsMaster;//是否是房主
    public uint mCard;//用着的神器
}
public enum SeverAction : byte//正负改变以后，服务器要改
{
    /// <summary>
    /// Starts at 1, so 0 is left as a byte value with no action name.
    /// </summary>
    GAME_ACTION_UP = 1,
    GAME_ACTION_DOWN = 2,
    GAME_ACTION_LEFT = 3,
    GAME_ACTION_RIGHT = 4
}
public struct PlayerDistance
{
    public uint AccountID;
    public float fDistance;
    public bool bIsOnline;
}

public enum SkillMessageType
{
    UpdateTip = 0,
    UpdateFuwenTip = 1,
    UpdateGemTip = 2,
    BuyGem2 = 3,
    AddGem = 4,
}


public struct ScoreConfig
{
    public int cfg_StandMonster;    //奔跑状态 普通怪：  100分
    public int cfg_UpMonster;       //跳跃状态  普通怪 ： 50
    public int cfg_DownMonster;     //翻身状态 普通怪： 50
    public double cfg_Combo;        //           连击        100%
	public int cfg_GoldMod;         //			 剑之光		  100%
    public int cfg_ExpMod;          //           经验光环     100%

    public double cfg_No1;
    public double cfg_No2;
    public double cfg_No3;
    public double cfg_No4;
    public int cfg_ComboScoreUpLimit;

    public int mReliveCost;


    public int cfg_MoveMonster;     //土拨鼠：          500分
    public int cfg_WudiMonster;     //无敌怪： 200分
    public int cfg_GoldScore;       //金币 分数
}


//技能配置数据
public struct SkillConfig
{
    public ushort cfg_SkillID;              //技能ID	无符号16位整数
    public string cfg_Name;                 //技能名称	string
    public byte cfg_Level;                  //技能等级	无符号8位整数
    public byte cfg_Type;                   //技能类型	无符号8位整数
    public int cfg_Duration;                //技能持续时间 有符号32位整数
    public int cfg_Value;                   //技能参数值	有符号32位整数
    public ushort cfg_NeedSoul;             //技能升级需要的经验资源	无符号16位整数
    public uint cfg_NeedGold;               //技能升级需要的游戏金币资源	无符号32位整数
    public ushort cfg_NeedRMB;              //技能升级需要的钻石资源 	无符号16位整数
    public int cfg_Probability;             //暴击触发概率	有符号32位整数
    public ushort cfg_NextSkillID;          //下一级技能ID	无符号16位整数
}


public enum ShowUpgradeType
{
    SHOW_UPGRADE_0 = 0,
    SHOW_UPGRADE_1,
    SHOW_UPGRADE_2,
    SHOW_UPGRADE_3,
    SHOW_UPGRADE_4,
    SHOW_UPGRADE_5,
}


//任务
public enum TaskFinish
{
    TASK_FINISH_NULL = 0,             //没有完成条件
    TASK_FINISH_GOLD = 1,             //获得金币
    TASK_FINISH_USEITEM = 2,          //使用道具
    TASK_FINISH_SCORE = 3,            //获得积分
    TASK_FINISH_COMBO = 4,            //连击次数
    TASK_FINISH_JUMP = 5,             //跳跃次数
    TASK_FINISH_ROLL = 6,             //翻滚次数
    TASK_FINISH_COMMON_MONSTER = 7,   //跑步状态杀怪
    TASK_FINISH_JUMP_MONSTER = 8,     //跳跃状态杀怪
    TASK_FINISH_ROLL_MONSTER = 9,     //翻滚状态杀怪
    TASK_FINISH_USE_SKILL = 10,       //使用技能
    TASK_FINISH_BEYOND_MYSELF = 11,   //超越自己
    TASK_FINISH_WARDOFF_ITEM = 12,    //击落右侧道具
    TASK_FINISH_GOLD_LESS_EQUAL = 13, //获得金币小于等于
    TASK_FINISH_DIE_LESS_EQUAL = 14,  //死亡次数
    TASK_FINISH_MONSTER_LESS_EQUAL = 15,    //被怪兽击中次数小于等于
    TASK_FINISH_NOTUSE_ITEM = 16,   //不使用道具
    TASK_FINISH_PICK_ITEM = 17, //获得某道具
    TASK_FINISH_UP_LEVEL = 18,  //升级
    TASK_FINISH_BUY_DRESS = 19, //购买形象
    TASK_FINISH_CHANGE_SKILL = 20,  //更换技能
    TASK_FINISH_WIN = 21,   //游戏获胜
    TASK_FINISH_SPEED = 22, //闪电竞速
    TASK_FINISH_ITEMUPGRADE = 23,   //神器升级
    TASK_CHECKPOINT_DEKARON = 24,   //击倒牛魔王
    TASK_CHECKPOINT_WIN = 25,   //获胜场数统计
    TASK_CHECKPOINT_WIN_SCORE = 26, //获胜积分统计
    TASK_SPEED_RUNDISTANCE = 27,    //闪电竞速跑步距离
    TASK_SPEED_HURDLE = 28, //闪电竞速跳跃
    TASK_ADDFRIEND = 29,    //添加好友
    TASK_RELIFE = 30,   //次数免费复活
    TASK_USE_SKILL_RUN = 31,//使用技能跑多少米
    TASK_ITEM_MATCH = 32,   //道具赛胜场
    TASK_SINGLE_MATCH = 33, //单人赛
    TASK_SPEED_MATCH = 34, //竞速赛
    /// <summary>
    /// Is 35, one past TASK_SPEED_MATCH. Since values run 0 to 34 with no gap, it also equals the
    /// number of task kinds.
    /// </summary>
    TASK_FINISH_Max,
}

//任务状态
public enum TaskFinishState
{
    TASK_NOT_FINISH = 0,    //没完成
    TASK_FINISH = 1,    //完成，未领取
    TASK_RECEIVE = 2,   //已领取
}

public enum MAIN_TASK : uint
{
    /// <summary>
    /// Starts at 1, so the members run 1 to 6 and 0 is unnamed.
    /// </summary>
    MAIN_TASK_PLUNDER = 1,
    MAIN_TASK_PROTECT,
    MAIN_TASK_PVP,
    MAIN_TASK_DIE,
    MAIN_TASK_ASSIST,
    MAIN_TASK_KILL,
}

//随机任务难度
public enum TaskNandu
{
    RAND_TASK_EASY = 0,     //简单
    RAND_TASK_MEDIUM = 1,   //中等
    RAND_TASK_HARD = 2,   //困难
}

//游戏模式统计
public enum TaskGameModel
{
    TASK_STATISTICS_COMMON = 0,     //常规模式完成场次
    TASK_STATISTICS_SINGLE = 1,     //无尽模式完成场次
    TASK_STATISTICS_MUL = 2,   //多人模式完成场次
    TASK_STATISTICS_TOTAL = 3,   //全部完成场次
    TASK_STATISTICS_MIXMODEL = 4,   //混战模式完成场次
}


//更新对象上报给状态
public enum UpdateState
{
    /// <summary>
    /// Numbered 0 to 5 with ERROR last, so FINISH is not the largest value.
    /// </summary>
    CHECK_VERSION = 0,//检查版本
    DOWNLOAD_PACKAGE = 1,//从服务器下载版本列表
    GET_FILELIST = 2,//得到需要下载的文件列表
    DOWNLOAD_FILE = 3,//从服务器下载文件
    FINISH = 4,     //完成
    ERROR = 5,
}

public delegate void onUpdateAfoulEvent(int nScore, Vector3 pos);
