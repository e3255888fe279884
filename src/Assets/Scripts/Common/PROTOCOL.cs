/// <summary>
/// Backed by ushort, so every value must fit 0 to 65535. A member without an explicit value is the
/// previous one plus one, so inserting or reordering renumbers everything up to the next explicit
/// assignment.
/// </summary>
public enum PROTOCOL : ushort
{
    /// <summary>
    /// 9998 and 9999 sit just below the login block, and CS_LOGIN is pinned to 10000 so the two
    /// never overlap.
    /// </summary>
    CS_HEARTBEAT = 9998,//心跳
    SC_HEARTBEAT = 9999,
    CS_LOGIN = 10000,     //主动请求获取数据
    SC_RETURN_INFO = 10001, //返回账号数据
    SC_LOGIN = 10002,//返回登陆信息
    /// <summary>
    /// Pinned to 10003. The platform session members that follow count on from here, ending at
    /// 10023 for SC_360_ANDROID_RESPONS_TOKEN_UPDATE.
    /// </summary>
    CS_SERVER_DELAY = 10003,//网络延迟
    SC_SERVER_DELAY,
    CS_PP_TOKEN_KEY,
    SC_PP_TOKEN_KEY,
    CS_553_ANDROID_KEY,
    SC_553_ANDROID_KEY,
    CS_XIAOMI_SESSION,
    SC_XIAOMI_SESSION,
    CS_TONGBU_SESSION,//同步推的适配请求session
    SC_TONGBU_SESSION,
    CS_UC_ANDROID_SESSION,
    SC_UC_ANDROID_SESSION,
    CS_360_ANDROID_REQUEST_TOKEN_LOGIN,
    SC_360_ANDROID_RESPONS_TOKEN_LOGIN,
    CS_360_ANDROID_REQUEST_TOKEN_UPDATE,
    SC_360_ANDROID_RESPONS_TOKEN_UPDATE,

    /// <summary>
    /// Starts the game block at 20000, leaving 10024 to 19999 unassigned. SC_ENTER_ROOM is 20001,
    /// and so on.
    /// </summary>
    CS_AUTO_MATCH = 20000,//请求自动匹配
    SC_ENTER_ROOM,//进入房间
    SC_ADD_PLAYER,//增加玩家
    SC_GAME_START,//开始游戏
    CS_QUIT_ROOM,//退出房间
    SC_DEL_PALYER,//删除玩家
    SC_ROOM_MER_FULL,//人满匹配成功
    CS_MOVE_ROOM,//请求换房间
    SC_MOVE_ROOM,//请求换房间结果
    CS_SWAP_DRESS,//请求换装
    SC_SWAP_DRESS,//换装结果
    CS_TAKE_OFF,//卸载装备
    SC_TAKE_OFF,//卸载装备返回
    CS_REQUEST_PACKAGE_ITEM,//请求背包数据
    SC_PACKAGE_ITEM,//当前背包数据
    CS_ACTION,//请求播放动作
    SC_ACTION_BROAD,//广播播放动作结果
    CS_ACTION_LAPSE,//请求丢弃价值 1000 的道具  服务器校验可否丢弃
    SC_ACTION_LAPSE,//回复结果
    CS_COLLECT_DATA,//游戏结算数据
    CS_GET_ITEM,//请求拾取道具
    CS_USE_ITEM,//请求使用道具
    SC_ITEM_OVER, //道具过期
    CS_COORD_SYNC,//客户端坐标值同步
    SC_COORD_SYNC,//服务器坐标值同步
    CS_COMBO,//请求记录连击数量
    CS_ENTER_ROOM,//玩家进入场景
    CS_ARRIVE_END,//玩家在服务器走到终点
    SC_READYSTART,//客户端准备完毕，可以开始游戏
    SC_CANCEL_READYSTART,//有客户端准备，告让其他客户端，关闭其他客户端等待的页面
    CS_ROOM_REVERT,//请求回到房间
    SC_SETTLE_ACCOUNT,//服务器结算 玩家名次,有玩家提前想终点进发的时间后跟半分钟，到达时间服务器会强制结束游戏，判定为最终结果
    CS_ENTER_ROOM_ID,//请求加入指定房间
    CS_USE_SKILL,//玩家使用技能
    SC_PLAYER_CASTSKILL,//玩家释放技能
    CS_LODING_READY,//Loding界面 准备完毕
    SC_READY_LODING,//返回其他客户端 准备完毕，消也其他客户端的等地状态
    SC_GET_ITEM,//玩家拾取道具
    CS_LAPSE_OVER,
    SC_LAPSE_OVER,
    SC_USE_ITEM,//玩家使用道具
    SC_GAME_RANK,//服务器广播更新自己玩家的名次，一起至终点以后不用传输
    CS_COMEBACK_ROOM,//玩家战斗结束后，返回房间
    CS_COMBO_SPEED_ADD,//请求加速
    SC_COMBO_SPEED_ADD,//通知客户端加速
    CS_ADD_PLAYERFRIEND,
    SC_ADD_PLAYERFRIEND,//好友申请结果
    CS_DEL_PLAYERFRIEND,//删除好友
    CS_REQUEST_FRIEND,//好友申请同意，不同意
    SC_REQUEST_FRIEND,//添加好友的申请
    CS_PRIVATE_CHAT,//在线输入聊天内容，这个是 全 频道， 如果是单聊，客户端必须带玩家的名字过来，服务器会转发给指定的玩家
    SC_PRIVATE_CHAT,
    SC_PRIVATE_CHAT_FAIL,//聊天失败
    CS_PUBLIC_CHAT,
    SC_PUBLIC_CHAT,
    CS_REQUEST_TIME,
    SC_ANSWER_TIME,
    CS_REQUEST_SKILL,//请求技能信息
    SC_SKILL_INFO,//技能信息
    CS_UPDATE_SKILL,//请求升级技能
    SC_UPDATE_SKILL,//返回技能升级结果
    CS_EQUIPMENT_SKILL,//装备技能
    SC_EQUIPMENT_SKILL,//返回装备技能
    SC_ADD_FRIEND,//返回添加好友结果
    SC_UPDATE_GOLD,//更新金币
    SC_UPDATE_RMB,//更新rmb
    SC_UPDATE_EXP,//更新经验值
    SC_UPDATE_LEVEL,//更新等级
    SC_SEND_SYSMSG,//返回系统消息
    WS_GM_MSG,//gm 返回信息
    SC_MYSTICSTONE_NUM,//返回宝石数量
    SC_MYSTICSTONE1, //魔魂石1宝石信息
    SC_MYSTICSTONE2, //魔魂石2宝石信息 
    CS_MYSTICSTONE1, //请求魔魂石1宝石信息
    CS_MYSTICSTONE2, //请求魔魂石2宝石信息
    CS_SYSMSG_NUMBER,//请求玩家未读系统消息数量
    CS_SHOP_SHOPPING,//请求 商城购买
    SC_SHOP_SHOPPING,//商城购物返回
    SC_SHOP_ASKFOR,//通知有好友索取的数据
    CS_SHOP_ASKFOR_OP,//请求：买，卸载，索取，被索取
    SC_ADD_ITEM_PACK,//添加一个道具到 背包
    SC_DEL_ITEM_PACK,//删除一个道具
    CS_OPEN_MYSTICSTONE2,//请求开启魔魂石2
    SC_OPEN_MYSTICSTONE2,//返回 魔魂石2 解锁
    CS_BUY_MYSTICSTONE,//请求购买魔魂石
    SC_DEL_SHOPASKFOR,//请求删除 索取
    CS_DEL_SHOPASKFOR,//返回 删除索取
    CS_SKILL_ADDSCORE,//技能加分数
    SC_UPDATE_ITEM_EXPIRY,//更新道具使用时间
    CS_SINGLE_MAP,//单机地图
    SC_SINGLE_MAP,//返回的单机地图数据
    CS_RANK_DATA,//请求玩家排名
    SC_RANK_DATA,//返回玩家排名
    SC_PHYSICAL_POWER, //返回玩家的体力
    CS_ROOM_CHAT,      //房间内的聊天
    SC_ROOM_CHAT,      //广播房间内的聊天（携带玩家的ID，以便服务器显示不需在显示该条消息）
    CS_RECEIVE_DAYGITF,   //请求领取每天的礼包
    SC_RECEIVE_DAYGITF,   //返回每天的礼包状态(领取成功)
    CS_READY_GAME,        //请求准备
    CS_CANCEL_READY_GAME, //请求取消准备放弃游戏
    SC_BROADCAST_READY_GAME, //广播准备
    SC_BROADCAST_CANCEL_READY,//广播取消准备
    SC_SYS_WARNING_READY,//_系统警告准备
    SC_GET_OUT_ROOM,   //玩家强制退出房间

    CS_APP_PAY_SUC,//IOS支付成功（数据）传给服务器验证
    SC_APP_PAY_RESULT,//返回支付验证结果

    SC_SKILL_OVER,//技能cd结束

    CS_DIAMON_SELL_INFO,//请求钻石专卖的信息
    SC_DIAMON_SELL_INFO,//返回钻石专卖的信息

    CS_GUIDE_UPGRADE,//请求其他引导事件
    CS_PAY_ORDERID,//请求支付订单号
    SC_PAY_ORDERID,//返回支付订单号

    CS_BUY_ENERGY,//请求购买体力
    SC_UPDATE_BUY_ENERGY,//刷新购买体力信息

     CS_GET_GUIDEREWARD,//请求新手引导奖励
    SC_GET_GUIDEREWARD,//新手引导引导奖励领取结果

    CS_CANCELLATION,//玩家匹配时取消游戏
    CS_EXPRESSION,//是否携带神器入账
    SC_EXPRESSION,//神器携带结果
    CS_DEL_SHOPASKFOR_ONE,//拒绝单个索取

    CS_APPLY_TASK,//申请主线任务
    SC_TASK_MAIN,//返回主线任务进度
    SC_TASK_RANDOM,//返回随机任务
    CS_TASK_REWARD,//领主线取任务奖励
    CS_TASK_CHEAT,//做弊
    CS_TASK_RESET, //重置随机任务
	SC_TASK_TOTAL_REWARD,//领取随机任务总奖励走到这一步就
    SC_TASK_RESET_COUNT,//已经领取的奖励

    CS_REQUEST_SERVER_TIME,//客户端向服务器请求服务器时间
    SC_SEND_SERVER_TIME,//服务器向玩家传递服务器时间
    CS_SINGLE_GAME_RELIVE,//单机游戏复活
    SC_SINGLE_GAME_RELIVE,//返回结果

    /// <summary>
    /// This is 20132, far from SC_PHYSICAL_POWER at 20093. A matching name does not mean an
    /// adjacent value.
    /// </summary>
    CS_PHYSICAL_POWER,//玩家的体力 点击加号按钮

    //签到系统升级

    SC_ACTIVE_INFO,//返回活动信息
    SC_CARDREWARD_INFO,//签到卡信息返回
    CS_RECEIVE_CARDREWARD,//领取签到卡

    CS_UPDATE_LOG,//同步棱彩守护,修炼场，好友数据(升级前一刻，传全业务数据)

    SC_UPDATE_LOG,//返回同步结果

    CS_BOSS_SCORE,//斩杀boss

    SC_SEND_MAP,//向玩家广播地图数据

    CS_USE_ITEM_EFFECT,//使用道具效果
    SC_USE_ITEM_EFFECT,//效果燃火
    CS_SEARCH_FRIEND, //模糊查找好友
    SC_SEARCH_FRIEND, //返回结果


    CS_BUILD_ROOM,//创建私人房间

    CS_FRIENDS_SEARCH,//好友搜索
    SC_FRIENDS_SEARCH,//返回好友搜搜结果

    CS_FRIENDS_INVITE,//邀请好友
    SC_FRIENDS_INVITE,//被邀请者弹框
    SC_FRIENDS_INVITE_SUCCESS,//返回邀请结果
    CS_FRIENDS_INVITE_REFUSAL,//邀请者拒绝邀请
    SC_FRIENDS_INVITE_REFUSAL,//被邀请者拒绝邀请结果

    CS_KICKOUT_PLAYER,//房主踢人

    CS_PLAYER_INFO,//客户端向服务器请求玩家信息
    SC_PLAYER_INFO,//返回请求玩家信息

    SC_INVITE_FAIL,//邀请玩家失败
    SC_AGREE_FAIL,//接受同意失败

    CS_CHECK_POINT,//副本请求选关
    SC_CHECK_POINT,//副本返回选关请求
    SC_CHECK_POINT_UPDATE,//副本更新选关数据

    CS_CHECK_POINT_AWARD_INFO,//副本数据请求
    SC_CHECK_POINT_AWARD_INFO,//副本请求返回
    CS_CHECK_POINT_GET_AWARD,//副本请求领取奖励
    SC_CHECK_POINT_AWARD_UPDATE,//副本奖励数据更新

    CS_START_CHECKPOINT_GAME,//副本开始游戏，开始计时
    CS_GAME_OVER_PVE,//副本结束游戏传数据

    SC_GAME_START_PVE,//推送开始游戏
    SC_GAME_RESULT_PVE,//游戏结算结果

    CS_CHECKPOINT_INFO,//副本信息（豆子与宝箱）
    SC_CHECKPOINT_INFO,//副本信息返回


    CS_ATTRACT_BOSS,//副本诱导boss
    CS_ACTIVATION_KEY,//兑换码
    WS_DEL_SYSMSG,                      //删除系统的消息
    WS_MODIFY_SYSMSG,                   //修改系统的消息
    SC_DEL_SYSMSG,                    //删除系统的消息
    SC_MODIFY_SYSMSG,                 //修改系统的消息 


    SC_CP_CONFIG,                       //副本数据
    SC_ACTIVATION_KEY,                  //兑换码返回结果
    /// <summary>
    /// Counts up to 20178, right below the explicit 20179 that follows. One more member anywhere
    /// from CS_AUTO_MATCH down to here would give this and CS_321GO_CDSTAR the same value, which C#
    /// accepts without error.
    /// </summary>
    SC_LOAD_GAME_SCENE,                 //通知客户端加载游戏场景（各玩家跑道与起跑位置）


    /// <summary>
    /// Pinned, so changes above leave the values from here to SC_SEND_CONFIG unchanged.
    /// </summary>
    CS_321GO_CDSTAR = 20179,            //第一次321Go之时的体力更新

    SC_ATTEFFECT_CONFIG,                //进入游戏后 传送属性变化的 Config
    CS_FRIST_RECHAGE_REWARD,            //请求首充奖励
    SC_FRIST_RECHAGE_REWARD,            //返回首充奖励信息
    CS_FRIST_RECHAGE_REWARD_REQUEST,    //领取首冲奖励
    SC_FRIST_RECHAGE_REWARD_REQUEST,    //返回领取首冲奖励结果

    CS_RMB_EXCHAGE_GOLD_CONFIG,         //钻石换金币配置数据
    SC_RMB_EXCHAGE_GOLD_CONFIG,         

    CS_EXCHAGE_GOLD,                    // 兑换金币
    SC_EXCHAGE_GOLD,                    // 兑换金币结果

    //商店的 
    CS_SHOP_ITEMINFO,                   //购买 神器信息
    SC_SHOP_ITEMINFO,                   //返回神器信息
    SC_SHOP_REFRESH,                    //商城道具更新
    SC_FUNCTION_LIST,                   //功能模块开启列表
    SC_BREAK_OFF,                       //服务器在玩家数据失同断开的客户端信息
    CS_DETECT_GEARBOX,                  //检测游戏器
    SC_AGREE_ASKFOR_FAIL,               //接受索取失败
    SC_APP_PAY_SUC,

    //体验反馈
    CS_REQUEST_FEEDBACK_DATA,           //请求体验反馈
    SC_REQUEST_FEEDBACK_DATA,           //返回体验反馈
    SC_RECEIVE_FEEDBACK_DATA,           //领取反馈
    CS_RECEIVE_FEEDBACK_DATA,           //领取反馈
    
    //领主等级礼包相关
    CS_REQUEST_LV_GIFT,                 //请求领主等级礼包
    SC_REQUEST_LV_GIFT,                 //返回领主等级礼包
    CS_ACHIEVE_LV_GIFT,                 //请求领取领主等级礼包

    CS_LOADING_FINISH,                  //Loading完成

    CS_CHANGE_GAME_MODE,                //请求切换游戏模式  
    SC_CHANGE_GAME_MODE,                //切换游戏模式

    CS_CROSSED_ADD_SPEED,               //周末加速
    SC_CROSSED_ADD_SPEED,               //周末加速广播

    //好友线上豆

    CS_FRIEND_ONLINE,                //一键领取好友线上豆
    SC_FRIEND_ONLINE,                //一键领取好友线上豆返回

    CS_FRIEND_ONLINE_AWARD_INFO,     //请求线上领取豆子以及还没有领取的豆子数量
    SC_FRIEND_ONLINE_AWARD_INFO,     //线上领取豆子以及还没有领取的豆子数量

    CS_GET_FRIEND_ONLINE_AWARD,      //领取好友豆
    SC_GET_FRIEND_ONLINE_AWARD,      //领取好友豆返回   

    CS_CHANGE_SKILL,                 //更换技能

    //闪电竞速

    SC_SPEED_GAME_TIME_OVER,         //每一局时间结束广播
    CS_SPEED_GAME_TIME_OVER,         //玩家比赛时间结束广播
    CS_SPEED_GAME_FAIL,              //玩家死亡
    SC_SPEED_GAME_FAIL,              //玩家死亡广播
    SC_SPEED_GAME_SETTLEMENT,        //闪电竞速结算

    SC_RESET_FRIEND_ONLINE_AWARD,      //重置好友豆奖励   

    SC_FRIEND_INTIMATE,             //好友亲密度

    SC_BREAKOFFSETTLEMENT,          //多人游戏，玩家奔溃，服务器结算

    // 所有的游戏配置
    SC_SEND_CONFIG,                 //服务器返回配置

    /// <summary>
    /// Pinned to 20259. The members after it run to 20271.
    /// </summary>
    CS_ITEM_EXPIRE = 20259,         //道具过期

    CS_ITEM_UPGRADE,                //道具升级
    SC_ITEM_UPGRADE,                //道具升级返回
    CS_ITEM_ADDSPEED,               //道具加速
    SC_SEND_ITEM_ADDSPEED,          //服务器下发道具加速效果
    
    SC_TASK_REWARD_OK,              //领取奖励成功 

    SC_TASK_RANDOM_UPDATE,          //随机任务更新

    SC_TASK_RANDOM_PROGRESS,        //主线范畴刷新进度
    SC_MONEY_ENOUGH,                //钱够用
    CS_SIMPLE_BUY,                  //购买药丸的东西
    SC_SIMPLE_BUY_FAIL,             //购买药丸的东西失败
    SC_WRESS_ROOM,                  //回到房间状态

    SC_FOREVERSALE_ITEMINFO,        //限时购买道具

    /// <summary>
    /// Is 20272, one past the last message. It is not a member count, since numbering starts at
    /// 9998 and has gaps, so it only bounds the largest value.
    /// </summary>
    PROTOCOL_MAX,
}
