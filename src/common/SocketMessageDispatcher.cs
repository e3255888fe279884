/*
 * Routes each incoming server package to a static handler chosen by its protocol number. Each
 * handler decodes the payload and pushes the values into the client's singleton managers, the
 * master character and whatever UI script was passed in. Decoding goes through SocketMessage's
 * shared reader: ReceiveBegin on the payload, typed reads in the server's exact field order, then
 * ReceiveEnd, so every handler must mirror the server's layout field for field. The MonoBehaviour
 * argument is whatever script the caller supplies; handlers cast it with 'as' and update UI only
 * when it is the expected type, while manager and character state is updated either way. Some
 * handlers reply to the server at once through SocketMessage.SendBegin/SendEnd or switch scenes,
 * so the current scene and the master's game mode also decide what a message does.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds no instance state: every member is static, so all handlers share SocketMessage's single
/// reader and the global manager singletons, and one handler must finish its
/// ReceiveBegin/ReceiveEnd pair before the next starts.
/// </summary>
public class SocketMessageDispatcher
{
    //服务器数据到达
    public static void Dispatcher(SocketPackage package, MonoBehaviour script)
    {
        // The flag is cleared for every package before the switch runs, heartbeats and unmatched
        // protocol numbers included, so any traffic at all resets it.
        CommunicationMgr.Instance().bDetectionHeartbeat = false;
        // The receive log prints the clock parts without zero padding, so 09:05:03 appears as
        // 9:5:3.
        DLogView.Log("R msg=" + package.Protocol + ",time=" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second);
        // Each case casts its PROTOCOL member to int to compare with package.Protocol; a protocol
        // number with no case falls out of the switch and the package is dropped without any
        // decoding or log beyond the line above.
        switch (package.Protocol)
        {
            // The heartbeat case ignores the payload entirely; only CommunicationMgr is told that
            // a beat arrived.
            case (int)PROTOCOL.SC_HEARTBEAT: OnHeartBeat(package.Data);
                break;
            case (int)PROTOCOL.SC_RETURN_INFO: OnLoginReturnInfo(package.Data, script);
                break;
            case (int)PROTOCOL.SC_LOGIN: OnLoginHall(package.Data, script);
                break;
            case (int)PROTOCOL.SC_ENTER_ROOM: OnEnterRoom(package.Data, script);
                break;
            case (int)PROTOCOL.SC_ADD_PLAYER: OnAddPlayer(package.Data, script);
                break;
            case (int)PROTOCOL.SC_GAME_START: OnGameStart(package.Data, script);
                break;
            case (int)PROTOCOL.SC_SETTLE_ACCOUNT: OnGameOver(package.Data, script);
                break;
            case (int)PROTOCOL.SC_DEL_PALYER: OnDelPlayer(package.Data, script);
                break;
            case (int)PROTOCOL.SC_ROOM_MER_FULL: OnRoomMerFull(package.Data, script);
                break;
            case (int)PROTOCOL.SC_MOVE_ROOM: OnRoomPlayerMove(package.Data, script);
                break;
            case (int)PROTOCOL.SC_SWAP_DRESS: OnPlayerSwapDress(package.Data, script);
                break;
            case (int)PROTOCOL.SC_TAKE_OFF: OnPlayerTakeoff(package.Data, script);
                break;
            case (int)PROTOCOL.SC_PACKAGE_ITEM: OnPlayerPackageItem(package.Data, script);
                break;
            // The two ready-countdown cases pass no payload, so their handlers never open the
            // reader and depend only on the game mode and the script.
            case (int)PROTOCOL.SC_READYSTART: OnReadyStart(script);
                break;
            case (int)PROTOCOL.SC_CANCEL_READYSTART: OnCancelReadStart(script);
                break;
            // Loading the game scene needs no script; the handler finds its target either through
            // the master's mode or by looking up a scene object by name.
            case (int)PROTOCOL.SC_LOAD_GAME_SCENE: OnLoadingGameScene(package.Data);
                break;
            case (int)PROTOCOL.SC_ACTION_BROAD: OnActionBroad(package.Data, script);
                break;
            case (int)PROTOCOL.SC_ACTION_LAPSE: OnActionLAPSE(package.Data, script);
                break;
            case (int)PROTOCOL.SC_COORD_SYNC: OnCoordSync(package.Data, script);
                break;
            case (int)PROTOCOL.SC_LAPSE_OVER: OnResetFromCrash(package.Data, script);
                break;
            case (int)PROTOCOL.SC_GET_ITEM: OnGetOneRandomItem(package.Data, script);
                break;
            case (int)PROTOCOL.SC_USE_ITEM: OnUseOneGameItem(package.Data, script);
                break;
            case (int)PROTOCOL.SC_ITEM_OVER: OnGameItemEffectDisappear(package.Data, script);
                break;
            case (int)PROTOCOL.SC_GAME_RANK: OnGameOverBefore5(package.Data, script);
                break;
            case (int)PROTOCOL.SC_PLAYER_CASTSKILL: OnPlayerUseSkill(package.Data, script);
                break;
            case (int)PROTOCOL.SC_COMBO_SPEED_ADD: OnComboAddSpeed(package.Data, script);
                break;
            case (int)PROTOCOL.SC_ADD_PLAYERFRIEND: OnAddFriendNotice(package.Data, script);
                break;
            case (int)PROTOCOL.SC_REQUEST_FRIEND: OnScRequestFriend(package.Data, script);
                break;
            case (int)PROTOCOL.SC_PRIVATE_CHAT: OnPrivateChat(package.Data, script);
                break;
            case (int)PROTOCOL.SC_PRIVATE_CHAT_FAIL: OnPrivateChatFail(package.Data, script);
                break;
            case (int)PROTOCOL.SC_PUBLIC_CHAT: OnPublicChat(package.Data, script);
                break;
            case (int)PROTOCOL.SC_SKILL_INFO: OnSkillInfo(package.Data, script);
                break;
            case (int)PROTOCOL.SC_UPDATE_SKILL: OnUpdateSkill(package.Data, script);
                break;
            case (int)PROTOCOL.SC_EQUIPMENT_SKILL: OnEquipSkill(package.Data, script);
                break;
            case (int)PROTOCOL.SC_ADD_FRIEND: OnAddFriendSuccess(package.Data, script);
                break;
            case (int)PROTOCOL.SC_UPDATE_GOLD: OnUpdateGold(package.Data, script);
                break;
            case (int)PROTOCOL.SC_UPDATE_RMB: OnUpdateRMB(package.Data, script);
                break;
            case (int)PROTOCOL.SC_UPDATE_EXP: OnUpdateEXP(package.Data, script);
                break;
            case (int)PROTOCOL.SC_UPDATE_LEVEL: OnUpdateLevel(package.Data, script);
                break;
            case (int)PROTOCOL.SC_MYSTICSTONE1: OnMysticStone1(package.Data, script);
                break;
            case (int)PROTOCOL.SC_MYSTICSTONE2: OnMysticStone2(package.Data, script);
                break;
            case (int)PROTOCOL.SC_SHOP_SHOPPING: OnShopShoppint(package.Data, script);
                break;
            case (int)PROTOCOL.SC_SHOP_ASKFOR: OnShopAskfor(package.Data, script);
                break;
            case (int)PROTOCOL.SC_ADD_ITEM_PACK: OnAddItemPack(package.Data, script);
                break;
            // The handler for removed pack items is the only one here not named after its
            // protocol; it disables or deletes the listed items and may raise the expired-items
            // UI.
            case (int)PROTOCOL.SC_DEL_ITEM_PACK: DeleteLoseEquip(package.Data, script);
                break;
            case (int)PROTOCOL.SC_OPEN_MYSTICSTONE2: OnOpenMysticstone2(package.Data, script);
                break;
            case (int)PROTOCOL.SC_MYSTICSTONE_NUM: OnMysticstoneNumUpdate(package.Data, script);
                break;
            case (int)PROTOCOL.SC_DEL_SHOPASKFOR: ONScDelShopAskfor(package.Data, script);
                break;
            case (int)PROTOCOL.SC_SEND_SYSMSG: OnSendSysmsg(package.Data, script);
                break;
            case (int)PROTOCOL.SC_UPDATE_ITEM_EXPIRY: OnScUpdateItemExpiry(package.Data, script);
                break;
            case (int)PROTOCOL.SC_ANSWER_TIME: OnInitServerTime(package.Data, script);
                break;
            case (int)PROTOCOL.SC_SINGLE_MAP: OnSingleMap(package.Data, script);
                break;
            case (int)PROTOCOL.SC_RANK_DATA: OnRankData(package.Data, script);
                break;
            case (int)PROTOCOL.SC_PHYSICAL_POWER: OnPhysicalPower(package.Data, script);
                break;
            case (int)PROTOCOL.SC_ROOM_CHAT: OnRoomChat(package.Data, script);
                break;
            case (int)PROTOCOL.SC_RECEIVE_DAYGITF: OnReceiveDayGift(package.Data, script);
                break;
            case (int)PROTOCOL.SC_BROADCAST_READY_GAME: OnScBroadcastReadyGame(package.Data, script);
                break;
            case (int)PROTOCOL.SC_BROADCAST_CANCEL_READY: OnScBroadcastCancelGame(package.Data, script);
                break;
            case (int)PROTOCOL.SC_SYS_WARNING_READY: OnScSysWarningReady(package.Data, script);
                break;
            case (int)PROTOCOL.SC_GET_OUT_ROOM: OnGetOutRoom(package.Data, script);
                break;
            case (int)PROTOCOL.SC_APP_PAY_RESULT: OnAppPayResult(package.Data, script);
                break;
            case (int)PROTOCOL.SC_SKILL_OVER: OnSkillOver(package.Data, script);
                break;
            case (int)PROTOCOL.SC_DIAMON_SELL_INFO: OnDiamonSellInfo(package.Data, script);
                break;
            case (int)PROTOCOL.SC_PAY_ORDERID: OnScPayOrderID(package.Data, script);
                break;
            case (int)PROTOCOL.SC_UPDATE_BUY_ENERGY: OnUpdateBuyEnergy(package.Data, script);
                break;
            case (int)PROTOCOL.SC_PP_TOKEN_KEY: OnPPTokenKey(package.Data, script);
                break;
            case (int)PROTOCOL.SC_553_ANDROID_KEY: On553AndroidKey(package.Data, script);
                break;
            case (int)PROTOCOL.SC_GET_GUIDEREWARD: OnGetGuideReward(package.Data, script);
                break;
            case (int)PROTOCOL.SC_EXPRESSION: OnScExpression(package.Data, script);
                break;
            case (int)PROTOCOL.SC_TASK_MAIN: OnScTaskMain(package.Data, script);
                break;
            case (int)PROTOCOL.SC_TASK_RANDOM: OnScTaskRandom(package.Data, script);
                break;
            case (int)PROTOCOL.SC_TASK_TOTAL_REWARD: OnScTaskTotalReward(package.Data, script);
                break;
            case (int)PROTOCOL.SC_TASK_RESET_COUNT: OnScTaskResetCount(package.Data, script);
                break;
            case (int)PROTOCOL.SC_SEND_SERVER_TIME: OnScSendServerTime(package.Data, script);
                break;
            case (int)PROTOCOL.SC_SINGLE_GAME_RELIVE: OnSingleGameReliveSuccess(package.Data, script);
                break;
            case (int)PROTOCOL.SC_XIAOMI_SESSION: OnXiaoMiSession(package.Data, script);
                break;
            case (int)PROTOCOL.SC_UC_ANDROID_SESSION: OnUCAndroidSession(package.Data, script);
                break;
            case (int)PROTOCOL.SC_ACTIVE_INFO: OnActiveInfo(package.Data, script);
                break;
            case (int)PROTOCOL.SC_SEND_MAP: OnGetMapIDs(package.Data, script);
                break;
            case (int)PROTOCOL.SC_UPDATE_LOG: OnUpdateLogInfo(package.Data, script);
                break;
            case (int)PROTOCOL.SC_CARDREWARD_INFO: OnScCardRewardInfo(package.Data, script);
                break;
            case (int)PROTOCOL.SC_SEARCH_FRIEND: OnSearchFriendInfo(package.Data, script);
                break;
            case (int)PROTOCOL.SC_FRIENDS_SEARCH: OnScFriendSearch(package.Data, script);
                break;
            case (int)PROTOCOL.SC_FRIENDS_INVITE: OnScFriendInvite(package.Data, script);
                break;
            case (int)PROTOCOL.SC_FRIENDS_INVITE_SUCCESS: OnScFriendInviteSuccess(package.Data, script);
                break;
            case (int)PROTOCOL.SC_FRIENDS_INVITE_REFUSAL: OnScFriendInviteRefusal(package.Data, script);
                break;
            // Player-info replies are decoded without the script, so their result goes only to the
            // master's personal-info store.
            case (int)PROTOCOL.SC_PLAYER_INFO: OnScPlayerInfo(package.Data);
                break;
            case (int)PROTOCOL.SC_INVITE_FAIL: OnScInvitedFailMessage(package.Data, script);
                break;
            case (int)PROTOCOL.SC_AGREE_FAIL: UpdateAgreeFailMessage(package.Data, script);
                break;
            // From here the checkpoint, PVE and configuration handlers mostly take only the
            // payload and write straight into managers, with no UI model involved.
            case (int)PROTOCOL.SC_CHECK_POINT: SC_CHECK_POINT(package.Data);
                break;
            case (int)PROTOCOL.SC_CHECK_POINT_UPDATE: SC_CHECK_POINT_UPDATE(package.Data);
                break;
            case (int)PROTOCOL.SC_CHECK_POINT_AWARD_INFO: SC_CHECK_POINT_AWARD_INFO(package.Data);
                break;
            case (int)PROTOCOL.SC_CHECK_POINT_AWARD_UPDATE: SC_CHECK_POINT_AWARD_UPDATE(package.Data);
                break;
            case (int)PROTOCOL.SC_GAME_START_PVE: OnPVEGameStart(package.Data);
                break;
            case (int)PROTOCOL.SC_CHECKPOINT_INFO: SC_CHECKPOINT_INFO(package.Data);
                break;
            case (int)PROTOCOL.SC_GAME_RESULT_PVE: SC_GAME_RESULT_PVE(package.Data);
                break;
            case (int)PROTOCOL.SC_ACTIVATION_KEY: SC_ACTIVATION_KEY(package.Data, script);
                break;
            case (int)PROTOCOL.SC_CP_CONFIG: SC_CP_CONFIG(package.Data);
                break;
            case (int)PROTOCOL.SC_DEL_SYSMSG: SC_DEL_SYSMSG(package.Data);
                break;
            case (int)PROTOCOL.SC_MODIFY_SYSMSG: SC_MODIFY_SYSMSG(package.Data);
                break;
            case (int)PROTOCOL.SC_ATTEFFECT_CONFIG: SC_ATTEFFECT_CONFIG(package.Data);
                break;
            case (int)PROTOCOL.SC_FRIST_RECHAGE_REWARD: SC_FRIST_RECHAGE_REWARD(package.Data);
                break;
            case (int)PROTOCOL.SC_FRIST_RECHAGE_REWARD_REQUEST: SC_FRIST_RECHAGE_REWARD_REQUEST(package.Data);
                break;
            case (int)PROTOCOL.SC_RMB_EXCHAGE_GOLD_CONFIG: SC_RMB_EXCHAGE_GOLD_CONFIG(package.Data);
                break;
            case (int)PROTOCOL.SC_EXCHAGE_GOLD: SC_EXCHAGE_GOLD(package.Data, script);
                break;
            case (int)PROTOCOL.SC_TONGBU_SESSION: SC_TONGBU_SESSION(package.Data, script);
                break;
            case (int)PROTOCOL.SC_360_ANDROID_RESPONS_TOKEN_LOGIN: SC_360_ANDROID_RESPONS_TOKEN_LOGIN(package.Data, script);
                break;
            case (int)PROTOCOL.SC_360_ANDROID_RESPONS_TOKEN_UPDATE: SC_360_ANDROID_RESPONS_TOKEN_UPDATE(package.Data, script);
                break;
            case (int)PROTOCOL.SC_SHOP_ITEMINFO: SC_SHOP_ITEMINFO(package.Data);
                break;
            case (int)PROTOCOL.SC_SHOP_REFRESH: SC_SHOP_REFRESH(package.Data, script);
                break;
            case (int)PROTOCOL.SC_FUNCTION_LIST: SC_FUNCTION_LIST(package.Data, script);
                break;
            case (int)PROTOCOL.SC_AGREE_ASKFOR_FAIL: SC_AGREE_ASKFOR_FAIL(package.Data, script);
                break;
            case (int)PROTOCOL.SC_APP_PAY_SUC: SC_APP_PAY_SUC(package.Data);
                break;
            case (int)PROTOCOL.SC_REQUEST_FEEDBACK_DATA: SC_REQUEST_FEEDBACK_DATA(package.Data);
                break;
            case (int)PROTOCOL.SC_RECEIVE_FEEDBACK_DATA: SC_RECEIVE_FEEDBACK_DATA(package.Data);
                break;
            case (int)PROTOCOL.SC_REQUEST_LV_GIFT: SC_REQUEST_LV_GIFT(package.Data, script);
                break;
            // This case carries a CS_-named protocol but is decoded like the server messages
            // around it; its handler marks another player's loading as finished.
            case (int)PROTOCOL.CS_LOADING_FINISH: CS_LOADING_FINISH(package.Data);
                break;
            case (int)PROTOCOL.SC_FRIEND_ONLINE: SC_FRIEND_ONLINE(package.Data);
                break;
            case (int)PROTOCOL.SC_FRIEND_ONLINE_AWARD_INFO: SC_FRIEND_ONLINE_AWARD_INFO(package.Data);
                break;
            case (int)PROTOCOL.SC_GET_FRIEND_ONLINE_AWARD: SC_GET_FRIEND_ONLINE_AWARD(package.Data);
                break;
            case (int)PROTOCOL.SC_RESET_FRIEND_ONLINE_AWARD: SC_RESET_FRIEND_ONLINE_AWARD(package.Data);
                break;
            case (int)PROTOCOL.SC_FRIEND_INTIMATE: SC_FRIEND_INTIMATE(package.Data);
                break;
            case (int)PROTOCOL.SC_SPEED_GAME_TIME_OVER: SC_SPEED_GAME_TIME_OVER(package.Data, script);
                break;
            case (int)PROTOCOL.SC_SPEED_GAME_FAIL: SC_SPEED_GAME_FAIL(package.Data, script);
                break;
            case (int)PROTOCOL.SC_SPEED_GAME_SETTLEMENT: SC_SPEED_GAME_SETTLEMENT(package.Data, script);
                break;
            case (int)PROTOCOL.SC_CROSSED_ADD_SPEED: SC_CROSSED_ADD_SPEED(package.Data, script);
                break;
            case (int)PROTOCOL.SC_BREAKOFFSETTLEMENT: SC_BREAKOFFSETTLEMENT(package.Data, script);
                break;
            case (int)PROTOCOL.SC_SEND_CONFIG: SC_SEND_CONFIG(package.Data, script);
                break;
            case (int)PROTOCOL.SC_CHANGE_GAME_MODE: SC_CHANGE_GAME_MODE(package.Data, script);
                break;
            case (int)PROTOCOL.SC_ITEM_UPGRADE: SC_ITEM_UPGRADE(package.Data);
                break;
            case (int)PROTOCOL.SC_SEND_ITEM_ADDSPEED: SC_SEND_ITEM_ADDSPEED(package.Data);
                break;
            case (int)PROTOCOL.SC_TASK_REWARD_OK: SC_TASK_REWARD_OK(package.Data);
                break;
            case (int)PROTOCOL.SC_TASK_RANDOM_UPDATE: SC_TASK_RANDOM_UPDATE(package.Data);
                break;
            case (int)PROTOCOL.SC_TASK_RANDOM_PROGRESS: SC_TASK_RANDOM_PROGRESS(package.Data);
                break;
            case (int)PROTOCOL.SC_MONEY_ENOUGH: SC_MONEY_ENOUGH(package.Data);
                break;
            case (int)PROTOCOL.SC_SIMPLE_BUY_FAIL: SC_SIMPLE_BUY_FAIL(package.Data);
                break;
            case (int)PROTOCOL.SC_WRESS_ROOM: SC_WRESS_ROOM(package.Data);
                break;
            case (int)PROTOCOL.SC_FOREVERSALE_ITEMINFO: SC_FOREVERSALE_ITEMINFO(package.Data);
                break;
        }
    }

    #region 收到服务器协议处理

    /// <summary>
    /// 收到服务器返回登录协议
    /// </summary>
    public static void OnLoginReturnInfo(byte[] data, MonoBehaviour script)
    {
        // The login result payload is a single byte; nothing else is read before the reader is
        // closed.
        SocketMessage.ReceiveBegin(data);

        byte ucResult = SocketMessage.ReceiveByte();

        SocketMessage.ReceiveEnd();

        Debug.Log(string.Format("-----OnLoginReturnInfo [{0}] = ", ucResult));
        // LoginModel derives from MonoBehaviour, so 'if (loginModel)' uses Unity's object truth
        // test, which is false both for a failed cast and for a destroyed component.
        LoginModel loginModel = script as LoginModel;
        if (loginModel)
        {
            loginModel.OnLoginReturnInfo(ucResult);
        }
        // The account-replaced prompt is shown no matter which script was passed, after the login
        // model (if any) has been told the result.
        if (ucResult == (byte)INFOTYPE.RETURN_DISPLACE_ACCOUNT)
        {
            MessageBoxUIShowMgr.Instance().ShowAccountReplaced();
        }
    }

    /// <summary>
    /// 服务器发送心跳包
    /// </summary>
    public static void OnHeartBeat(byte[] data)
    {
        // The payload is not read; the call always reports a received beat with true.
        CommunicationMgr.Instance().ReceiveHeartBeat(true);
    }

    /// <summary>
    /// 收到大厅主角数据
    /// </summary>
    public static void OnLoginHall(byte[] data, MonoBehaviour script)
    {
        // Field order on the wire is account, name, sex, level, then nine equipment template IDs
        // (cloth, trousers, hair, face, wing, tail, weapon, sprite, suit); this order differs from
        // the assignment order further down, so edits must follow the reads, not the assignments.
        SocketMessage.ReceiveBegin(data);

        uint nAccountID = SocketMessage.ReceiveUint();
        string strName = SocketMessage.ReceiveString();
        byte nSex = SocketMessage.ReceiveByte();
        byte nLevel = SocketMessage.ReceiveByte();
        uint nClothID = SocketMessage.ReceiveUint();
        uint nTrousersID = SocketMessage.ReceiveUint();
        uint nHairID = SocketMessage.ReceiveUint();
        uint nFaceID = SocketMessage.ReceiveUint();
        uint nWingID = SocketMessage.ReceiveUint();
        uint nTailID = SocketMessage.ReceiveUint();
        uint nWeaponID = SocketMessage.ReceiveUint();
        uint nSpriteID = SocketMessage.ReceiveUint();
        uint nSuitID = SocketMessage.ReceiveUint();
        uint gold = SocketMessage.ReceiveUint();
        uint exp = SocketMessage.ReceiveUint();
        uint rmb = SocketMessage.ReceiveUint();
        // The two mystic stone values are read as signed ints, while the use count and the later
        // counts arrive as shorts cast to ushort, so a raw 0xFFFF short reads as 65535.
        int nMysticStone1 = SocketMessage.ReceiveInt();
        int nMysticStone2 = SocketMessage.ReceiveInt();
        ushort nMysticStoneUseNum = (ushort)SocketMessage.ReceiveShort();
        byte nDailyNum = SocketMessage.ReceiveByte();
        ushort energyBuyNum = (ushort)SocketMessage.ReceiveShort();
        // dailyRewardNum is the loop bound for the list that follows; zero gives an empty list and
        // the reader moves straight on to the trailing fields.
        ushort dailyRewardNum = (ushort)SocketMessage.ReceiveShort();
        List<DailyRewardRandom> dailyList = new List<DailyRewardRandom>();
        // Each daily reward entry is three uints in the order type, count, time; all of them must
        // be consumed before the trailing fields below can be read at the right place.
        for (int i = 0; i < dailyRewardNum; i++)
        {
            DailyRewardRandom daily = new DailyRewardRandom();
            daily.nRewardType = SocketMessage.ReceiveUint();
            daily.nRewardCount = SocketMessage.ReceiveUint();
            daily.nTime = SocketMessage.ReceiveUint();
            dailyList.Add(daily);
        }
        // These four fields follow the variable-length list, which is why they are only read after
        // the loop has run to the count the server sent.
        byte bFirstRechargeGive = SocketMessage.ReceiveByte();
        uint rechargeForFirstAwrad = SocketMessage.ReceiveUint();
        uint equipmentUpLevel = SocketMessage.ReceiveUint();
        byte isXiaomiActive = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();
        // Daily rewards are handed over before the master character exists, so RandomRewardMgr
        // gets its data even if character creation below fails.
        RandomRewardMgr.Instance().InitDailyReward(nDailyNum, dailyList);
        Debug.Log(string.Format("OnLoginHall ID[{0}] Name[{1}] Sex[{2}]  LV[{3}] Gold[{4}] Exp[{5}] Rmb[{6}]Stone[{7},{8}]StoneUseNum[{9}] Daily[{10}]", nAccountID, strName, nSex, nLevel, gold, exp, rmb, nMysticStone1, nMysticStone2, nMysticStoneUseNum, nDailyNum));

        // MasterData keeps two copies of each equipment slot: the m-prefixed fields hold the raw
        // template IDs from the server, while the n-prefixed fields start as template IDs and are
        // replaced with model IDs just below.
        MasterData masterData = new MasterData();
        masterData.nAccountID = nAccountID;
        masterData.eSex = (SEX)nSex;
        masterData.nClothID = nClothID;
        masterData.nFaceID = nFaceID;
        masterData.nHairID = nHairID;
        masterData.nTrousersID = nTrousersID;
        masterData.nTailID = nTailID;
        masterData.nWeaponID = nWeaponID;
        masterData.nWingID = nWingID;
        masterData.strName = strName;
        masterData.nSpriteID = nSpriteID;
        masterData.nLevel = nLevel;
        masterData.nSuitID = nSuitID;

        // The m-prefixed fields are never converted, so later code can still map the worn item
        // back to its template.
        masterData.mClothID = nClothID;
        masterData.mFaceID = nFaceID;
        masterData.mHairID = nHairID;
        masterData.mTrousersID = nTrousersID;
        masterData.mTailID = nTailID;
        masterData.mWeaponID = nWeaponID;
        masterData.mWingID = nWingID;
        masterData.mSpriteID = nSpriteID;
        masterData.mSuitID = nSuitID;

        // 模板ID
        if (nClothID > 0)
        {
            // Only non-zero IDs go through GetModelIDbyTemplateID; a zero slot stays 0 in both
            // copies.
            masterData.nClothID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nClothID);
        }
        if (nFaceID > 0)
        {
            masterData.nFaceID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nFaceID);
        }
        if (nHairID > 0)
        {
            masterData.nHairID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nHairID);
        }
        if (nTrousersID > 0)
        {
            masterData.nTrousersID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nTrousersID);
        }
        if (nTailID > 0)
        {
            masterData.nTailID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nTailID);
        }
        // The weapon slot is the only one that also sets a derived value: the weapon type comes
        // from the template when an ID is present.
        if (nWeaponID > 0)
        {
            masterData.nWeaponID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nWeaponID);
            masterData.eWeaponType = (WeaponType)ItemTemplateMgr.Instance().GetWeaponTypeByTemplateID(nWeaponID);
        }
        else
        {
            // With weapon ID 0 the type falls back to SWORD, so eWeaponType is always set
            // whichever branch runs.
            masterData.eWeaponType = WeaponType.SWORD;
        }
        if (nWingID > 0)
        {
            masterData.nWingID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nWingID);
        }
        if (nSpriteID > 0)
        {
            masterData.nSpriteID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nSpriteID);
        }
        if (nSuitID > 0)
        {
            masterData.nSuitID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nSuitID);
        }
        // The first argument is true here and false in OnAddPlayer; this is the call that builds
        // the local player's character from the login data.
        Character t = CharacterManager.Instance().CreateCharacter(true, masterData);
        if (t != null)
        {
            // The new character starts hidden with its head name off; the scene switch or guide
            // below decides when it appears.
            t.gameObject.SetActive(false);
            t.SetCharacterHeadName(strName);
            t.ShowHeadName(false);
            // Currency, experience, stones and recharge state are only stored when the created
            // character is a Master; otherwise just the name and visibility steps above apply.
            Master m = t as Master;
            if (null != m)
            {
                m.SetMasterGold(gold);
                m.SetMasterRmb(rmb);
                m.SetMasterExp(exp);
                m.SetPlayerLevel(nLevel);
                m.nMysticStone1 = nMysticStone1;
                m.nMysticStone2 = nMysticStone2;
                m.nMysticStoneUseNum = nMysticStoneUseNum;
                // 体力
                m.nEnergyBuyNum = energyBuyNum;
                // The login layer is fixed to "Hero0"; OnEnterRoom later replaces it with "Hero"
                // plus the room position.
                m.SetMaterLayer("Hero0");
                m.bFirstRechargeGive = bFirstRechargeGive;
                m.SetRMBRecharge(rechargeForFirstAwrad);
                // 装备升级
                m.nEquipmentUpLevel = (int)equipmentUpLevel;
                m.UpdateEquipmentLVEffect(equipmentUpLevel);
                m.misXiaomiActive = isXiaomiActive;

                // The guide preference key is set for every level before branching, so the guide
                // manager knows the account even when no guide starts.
                GuideManager.Instance().SetPrefKey(nAccountID, nLevel);
                // A level-1 master is put in guide mode and the guide starts instead of the hall;
                // any higher level goes straight to the "Hall" scene.
                if (nLevel == 1)
                {
                    m.nGameMode = (int)GameMode.GAME_MODE_GUIDE;  // 不适用道具和技能
                    GuideManager.Instance().StartGuide();
                }
                else
                {
                    SceneManager.Instance().SwitchScene("Hall");
                }
            }
        }
        // These three calls run even if character creation failed: the waiting UI is hidden, the
        // time manager is reset, and only then is a fresh server time requested, so the reply
        // lands in a cleared state.
        SceneManager.Instance().ShowWaitingUI(false);
        TimeManager.Instance().ResetTimeManagerParam();
        TimeManager.Instance().SendRequestServerTime();
    }

    /// <summary>
    /// 收到进入房间数据
    /// </summary>
    public static void OnEnterRoom(byte[] data, MonoBehaviour script)
    {
        // The room-entry payload is a fixed layout of one byte, one uint, one byte, two uints, one
        // byte and seven uints; nothing in it is variable-length.
        SocketMessage.ReceiveBegin(data);

        byte ucGameMode = SocketMessage.ReceiveByte();
        uint uiRoomID = SocketMessage.ReceiveUint();
        byte ucRoomPos = SocketMessage.ReceiveByte();
        uint uiSpeed = SocketMessage.ReceiveUint();
        uint uiSoul = SocketMessage.ReceiveUint();
        byte byRoomType = SocketMessage.ReceiveByte();
        uint uiFirstMap = SocketMessage.ReceiveUint();
        uint uiFirstMapRandom = SocketMessage.ReceiveUint();
        uint uiMutiPeopleGameNumber = SocketMessage.ReceiveUint();
        uint nCDTime = SocketMessage.ReceiveUint();
        uint speedOneScore = SocketMessage.ReceiveUint();
        uint speedOneCoin = SocketMessage.ReceiveUint();
        uint exp = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("=====2=====SC_ENTER_ROOM OnEnterRoom nGameMode {0} nRoomID {1} nRoomPos {2} nSpeedRaito {3} nSoulRatio {4} Time[{5}] RoomType[{6}] nFirstMapID[{7}] nFirstMapRanddomItemID[{8}] nMutiPeopleGameNumber[{9}]", ucGameMode, uiRoomID, ucRoomPos, uiSpeed, uiSoul, Time.time, byRoomType, uiFirstMap, uiFirstMapRandom, uiMutiPeopleGameNumber));

        // Roads are cleared before the master lookup, so even the early return on a missing master
        // leaves RoadManager empty.
        RoadManager.Instance().Clear();
        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            Debug.LogError("master null");
            return;
        }
        // Every room-tuning value from the packet is copied onto the master, and the ready state
        // is reset to 0 on each room entry.
        master.nGameMode = ucGameMode;
        master.SetBornPos(ucRoomPos);
        master.nSpeedRaito = uiSpeed;
        master.nSoulRatio = uiSoul;
        master.nSkillCD = nCDTime;
        master.nSpeedOneKillScore = speedOneScore;
        master.nSpeedOneGold = speedOneCoin;
        master.SetPlayerReadyGame(0);
        master.nMulItemExp = exp;
        // The layer name is built from the room position, e.g. position 2 gives "Hero2"; it is
        // applied after the ownership checks below.
        string strLayer = "Hero" + ucRoomPos;
        // A non-zero room ID is stored and marks a first entry; room ID 0 only clears the
        // first-entry flag and leaves the stored room ID unchanged.
        if (uiRoomID > 0)
        {
            master.SetCurRoomID(uiRoomID);
            master.SetMasterFirstEnterRoom(true);
        }
        else
        {
            master.SetMasterFirstEnterRoom(false);
        }

        // Ownership is set true only when room type is 1 and the position is 0; any room type
        // other than 1 clears it.
        master.bHeadIndex = ucRoomPos;
        master.bRoomType = byRoomType;
        if (master.bRoomType == 1)
        {
            if (ucRoomPos == 0)
            {
                master.bHomeownes = true;
            }
        }
        else
        {
            master.bHomeownes = false;
        }

        master.SetMaterLayer(strLayer);
        // Single-player speed matches build their roads locally; every other mode seeds
        // RoadManager with exactly one first map and one random item, and further pairs arrive
        // later through OnGetMapIDs, which in turn refuses to run in single speed mode.
        if (ucGameMode == (int)GameMode.GAME_MODE_SPEED_ONE)    // 单人匹配
        {
            RoadManager.Instance().GenerateSingleMatchRoadIDs();
        }
        else
        {
            List<uint> firstids = new List<uint>();
            firstids.Add(uiFirstMap);
            List<uint> randomids = new List<uint>();
            randomids.Add(uiFirstMapRandom);
            RoadManager.Instance().SetRoadIDs(firstids, randomids);
        }
        // reset game info
        RandomRewardMgr.Instance().ResetPlayerGameInfo();

        // Disconnected players are dropped first, then every remaining player is marked as not
        // loaded; CS_LOADING_FINISH later flips each one back to loaded.
        CharacterManager.Instance().ClearDisconnectPlayers();
        Dictionary<uint, Player> players = CharacterManager.Instance().GetPlayers();
        foreach (KeyValuePair<uint, Player> pair in players)
        {
            pair.Value.UpdatePlayerLoadState(false);
        }
        // The first-multiplayer flag is touched only in the two multiplayer modes: a server game
        // count of 0 sets it, any other count clears it.
        if (ucGameMode == (int)GameMode.GAME_MODE_SPEED_MULTI || ucGameMode == (int)GameMode.GAME_MODE_ITEM_MULTI)
        {
            if (uiMutiPeopleGameNumber == 0)
            {
                master.isFristMutiPeopleGame = true;
            }
            else
            {
                master.isFristMutiPeopleGame = false;
            }
        }
        // For single speed and single PVE modes the client answers at once with the account ID and
        // then the room ID instead of opening the room scene; the send order must stay account
        // first, room second.
        if (ucGameMode == (int)GameMode.GAME_MODE_SPEED_ONE || ucGameMode == (int)GameMode.GAME_MODE_PVE_ONE)
        {
            SocketMessage.SendBegin("login", 20026u);
            SocketMessage.SendUint(master.GetAccountID());
            SocketMessage.SendUint(master.GetMasterCurRoomID());
            SocketMessage.SendEnd();
        }
        else
        {
            // Every other mode switches to the "Room" scene, where OnAddPlayer and the ready
            // messages take over.
            SceneManager.Instance().SwitchScene("Room");
        }
    }

    /// <summary>
    /// 收到玩家进入房间数据
    /// </summary>
    public static void OnAddPlayer(byte[] data, MonoBehaviour script)
    {
        //角色进入房间UI
        RoomScene scene = SceneManager.Instance().GetCurScene() as RoomScene;
        // The scene check comes before ReceiveBegin, so outside a RoomScene the payload is never
        // decoded and the player is not created.
        if (scene == null)
        {
            //非法消息
            return;
        }

        // The layout repeats OnLoginHall's account, name, sex, level and nine equipment IDs in the
        // same order, then adds birth position, speed, three position floats, skill cooldown,
        // ready flag and equipment upgrade level.
        SocketMessage.ReceiveBegin(data);
        uint nAccountID = SocketMessage.ReceiveUint();
        string strName = SocketMessage.ReceiveString();
        byte nSex = SocketMessage.ReceiveByte();
        byte nLevel = SocketMessage.ReceiveByte();
        uint nClothID = SocketMessage.ReceiveUint();
        uint nTrousersID = SocketMessage.ReceiveUint();
        uint nHairID = SocketMessage.ReceiveUint();
        uint nFaceID = SocketMessage.ReceiveUint();
        uint nWingID = SocketMessage.ReceiveUint();
        uint nTailID = SocketMessage.ReceiveUint();
        uint nWeaponID = SocketMessage.ReceiveUint();
        uint nSpriteID = SocketMessage.ReceiveUint();
        uint nSuitID = SocketMessage.ReceiveUint();
        byte byBornPos = SocketMessage.ReceiveByte();
        uint speed = SocketMessage.ReceiveUint();
        float x = SocketMessage.ReceiveFloat();
        float y = SocketMessage.ReceiveFloat();
        float z = SocketMessage.ReceiveFloat();
        uint cdTime = SocketMessage.ReceiveUint();
        byte ready = SocketMessage.ReceiveByte();
        uint equipmentUpLevel1 = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        // PlayerData is filled the same way as the master's data: n-prefixed slots become model
        // IDs below, m-prefixed slots keep the template IDs.
        PlayerData playerData = new PlayerData();
        playerData.nAccountID = nAccountID;
        playerData.eSex = (SEX)nSex;
        playerData.nClothID = nClothID;
        playerData.nFaceID = nFaceID;
        playerData.nHairID = nHairID;
        playerData.nTrousersID = nTrousersID;
        playerData.nTailID = nTailID;
        playerData.nWeaponID = nWeaponID;
        playerData.nWingID = nWingID;
        playerData.strName = strName;
        playerData.byBornPos = byBornPos;
        playerData.nSuitID = nSuitID;
        playerData.nSpriteID = nSpriteID;
        playerData.nLevel = nLevel;
        playerData.fx = x;
        playerData.fy = y;
        playerData.fz = z;

        playerData.mClothID = nClothID;
        playerData.mFaceID = nFaceID;
        playerData.mHairID = nHairID;
        playerData.mTrousersID = nTrousersID;
        playerData.mTailID = nTailID;
        playerData.mWeaponID = nWeaponID;
        playerData.mWingID = nWingID;
        playerData.mSpriteID = nSpriteID;
        playerData.mSuitID = nSuitID;

        //模板ID
        if (nClothID > 0)
        {
            playerData.nClothID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nClothID);
        }
        if (nFaceID > 0)
        {
            playerData.nFaceID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nFaceID);
        }
        if (nHairID > 0)
        {
            playerData.nHairID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nHairID);
        }
        if (nTrousersID > 0)
        {
            playerData.nTrousersID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nTrousersID);
        }
        if (nTailID > 0)
        {
            playerData.nTailID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nTailID);
        }
        // As with the master, a missing weapon defaults the weapon type to SWORD.
        if (nWeaponID > 0)
        {
            playerData.nWeaponID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nWeaponID);
            playerData.eWeaponType = (WeaponType)ItemTemplateMgr.Instance().GetWeaponTypeByTemplateID(nWeaponID);
        }
        else
        {
            playerData.eWeaponType = WeaponType.SWORD;
        }
        if (nWingID > 0)
        {
            playerData.nWingID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nWingID);
        }
        if (nSpriteID > 0)
        {
            playerData.nSpriteID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nSpriteID);
        }
        if (nSuitID > 0)
        {
            playerData.nSuitID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nSuitID);
        }
        // The character is created with false, unlike the true used for the master, and is then
        // placed in the room by birth position.
        Character t = CharacterManager.Instance().CreateCharacter(false, playerData);

        scene.CharacterBorn(t, byBornPos);

        t.bHeadIndex = byBornPos;
        // A non-negative y is treated as a live position and the player is sent moving towards it
        // with the same StartRange call OnRoomPlayerMove uses; a negative y skips the move.
        if (y >= 0f)
        {
            Player player = t as Player;
            if (player == null || player.GetCharaterType() == CharacterType.MASTER)
            {
                return;
            }
            PlayerRoomController ctrl = player.GetController() as PlayerRoomController;
            if (ctrl == null)
            {
                return;
            }
            ctrl.StartRange(new Vector3(x, y, z), Vector3.zero);
        }
        // The player's layer follows the birth position, e.g. position 3 gives "Hero3", matching
        // the "Hero" plus position rule OnEnterRoom uses for the master.
        Player p = t as Player;
        if (p != null)
        {
            p.SetPlayerReadyGame(ready);
            p.SetCharacterHeadName(strName);
            p.ShowHeadName(true);
            string player_layer = "Hero" + byBornPos;
            p.SetPlayerLayer(player_layer);
            p.nSpeedRaito = speed;
            p.nSkillCD = cdTime;
            p.nEquipmentUpLevel = (int)equipmentUpLevel1;
            p.UpdateEquipmentLVEffect(equipmentUpLevel1);
        }

        // 头像
        HeadPhotoMgr.Instance().AddPlayerHeadPhoto(nAccountID);
        // Both the head photo and the skid texture are registered by account ID; OnDelPlayer
        // removes the same pair when the player leaves.
        HeadPhotoMgr.Instance().AddPlayerSkidTexture(nAccountID);
        // The room UI hears about the arrival only when the passed script is a RoomUIModel;
        // character creation above happens either way.
        if (script != null)
        {
            RoomUIModel uiModel = script as RoomUIModel;
            if (uiModel != null)
            {
                uiModel.PlayerEnterRoom(nAccountID);
            }
        }

        // 发出的好友邀请，收到对方进入房间协议后
        if (CharacterManager.Instance().GetMaster().bHomeownes)
        {
            // Only a room owner reports the newcomer's name to the invite manager, which matches
            // it against friends it invited.
            RoomForFriendMgr.Instance().UpdateSuccessInvitedFriend(strName);
        }
    }

    /// <summary>
    /// 游戏开始
    /// </summary>
    public static void OnGameStart(byte[] data, MonoBehaviour script)
    {
        // The server start time is stored before the rank list is read, so it is kept even if a
        // listed player is missing.
        SocketMessage.ReceiveBegin(data);

        uint uiTime = SocketMessage.ReceiveUint();
        TimeManager.Instance().m_StartTime = uiTime;
        // count is a signed short; each entry is a uint account ID followed by one rank byte.
        short count = SocketMessage.ReceiveShort();
        for (int i = 0; i < count; i++)
        {
            uint nAccountID = SocketMessage.ReceiveUint();
            byte nRank = SocketMessage.ReceiveByte();
            // A player not found is logged and skipped, but its two fields have already been read,
            // so the following entries stay aligned.
            Player player = CharacterManager.Instance().GetCharacter(nAccountID) as Player;
            if (player != null)
            {
                player.SetPlayerRank(nRank);
            }
            else
            {
                Debug.LogError("Can't find character[" + nAccountID + "] in SC_GAME_START!");
            }
        }

        SocketMessage.ReceiveEnd();
        Debug.Log("=====7=====Server SC_GAME_START Player Number [" + count + "] Time["+Time.time+" nTime "+uiTime+"]");
        // Per-game counters are reset here, the random-task memory and the master's relive count,
        // before the state manager starts the game.
        TaskMgr.Instance().ResetRandomTaskClientRemember();
        CharacterManager.Instance().GetMaster().nSingleRelive = 0;

        // The mode passed to the state manager is the one OnEnterRoom stored on the master.
        byte nMode = CharacterManager.Instance().GetMaster().nGameMode;
        BaseStateManager.Instance().DoGameStateStart(nMode);
    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    public static void OnGameOver(byte[] data, MonoBehaviour script)
    {
        // The result layout is fourteen uints: four (account, speed) pairs for places one to four,
        // then five best-of values, then the game ID.
        SocketMessage.ReceiveBegin(data);

        uint firstPlayerID = SocketMessage.ReceiveUint();
        uint firstSpeed = SocketMessage.ReceiveUint();
        uint secondPlayerID = SocketMessage.ReceiveUint();
        uint secondSpeed = SocketMessage.ReceiveUint();
        uint thirdPlayerID = SocketMessage.ReceiveUint();
        uint thirdSpeed = SocketMessage.ReceiveUint();
        uint fourthPlayerID = SocketMessage.ReceiveUint();
        uint fourthSpeed = SocketMessage.ReceiveUint();
        uint maxMonsters = SocketMessage.ReceiveUint();
        uint maxCombos = SocketMessage.ReceiveUint();
        uint maxExp = SocketMessage.ReceiveUint();
        uint maxGold = SocketMessage.ReceiveUint();
        uint maxScore = SocketMessage.ReceiveUint();
        uint gameID = SocketMessage.ReceiveUint();

        SocketMessage.ReceiveEnd();

        // Ranks are assigned purely by position in the packet: the first account read gets 1, the
        // fourth gets 4.
        RandomRewardMgr.Instance().UpdatePlayerRankInfo(firstPlayerID, 1);
        RandomRewardMgr.Instance().UpdatePlayerRankInfo(secondPlayerID, 2);
        RandomRewardMgr.Instance().UpdatePlayerRankInfo(thirdPlayerID, 3);
        RandomRewardMgr.Instance().UpdatePlayerRankInfo(fourthPlayerID, 4);

        Debug.Log(string.Format("=====GameOver Ac1[{0}] Ac2[{1}] Ac3[{2}] Ac4[{3}] Time[{4}]", firstPlayerID, secondPlayerID, thirdPlayerID, fourthPlayerID, Time.time));

        // All fourteen values are forwarded in read order; the state manager decides what the
        // result screen shows.
        BaseStateManager.Instance().OnGameOver(firstPlayerID, firstSpeed, secondPlayerID, secondSpeed, thirdPlayerID, thirdSpeed, fourthPlayerID, fourthSpeed, maxMonsters, maxCombos, maxExp, maxGold, maxScore, gameID);
    }

    /// <summary>
    /// 玩家退出房间
    /// </summary>
    public static void OnDelPlayer(byte[] data, MonoBehaviour script)
    {
        // The payload is just the departing account ID.
        SocketMessage.ReceiveBegin(data);

        uint uiAccountID = SocketMessage.ReceiveUint();

        SocketMessage.ReceiveEnd();

        Debug.Log(string.Format("===== =====Server del player[{0}]===Time[{1}]", uiAccountID, Time.time));
        // If the removed account is the master, the client itself has left the room and is sent
        // back to the hall.
        if (uiAccountID == CharacterManager.Instance().GetMaster().GetAccountID())
        {
            //主角回房间列表
            CharacterManager.Instance().GetMaster().SetCurRoomID(0);
            CharacterManager.Instance().GetMaster().ShowHeadName(false);
            CharacterManager.Instance().GetMaster().bHomeownes = false;
            HeadPhotoMgr.Instance().ClearPlayerHeadPhoto();
            SceneManager.Instance().SwitchScene("Hall");
            if (!CharacterManager.Instance().IsSingleMode())
            {
                CharacterManager.Instance().DestroyAllCharacters(false);
            }
            RoadManager.Instance().Clear();
            CharacterManager.Instance().GetMaster().SetPlayerRank(0);
        }
        else
        {
            // For another player the outcome depends on the current scene: a race scene flags the
            // player as disconnected and tells the scene, a game scene flags them and tells
            // GameUIModel, a room scene tells RoomUIModel and destroys the character, and any
            // other scene just destroys it; in both game scenes the character object is kept.
            if (SceneManager.Instance().GetCurScene() is RaceGameScene)
            {
                Debug.Log(string.Format("==========Delete Player [{0}]", uiAccountID));
                CharacterManager.Instance().SetPlayerDisConnect(uiAccountID);
                RaceGameScene scene = SceneManager.Instance().GetCurScene() as RaceGameScene;
                scene.OnPlayerDisConnect(uiAccountID);
            }
            else if (SceneManager.Instance().GetCurScene() is GameScene)
            {
                CharacterManager.Instance().SetPlayerDisConnect(uiAccountID);
                if (null != script)
                {
                    GameUIModel uiGameModel = script as GameUIModel;
                    if (uiGameModel != null)
                    {
                        uiGameModel.DelPlayer(uiAccountID);
                    }
                }
            }
            else if (SceneManager.Instance().GetCurScene() is RoomScene)
            {
                if (null != script)
                {
                    RoomUIModel uimocel = script as RoomUIModel;
                    if (uimocel != null)
                    {
                        uimocel.PlayerQuitRoom(uiAccountID);
                    }
                }
                CharacterManager.Instance().DestroyOtherPlayer(uiAccountID);
            }
            else
            {
                CharacterManager.Instance().DestroyOtherPlayer(uiAccountID);
            }

            // 头像
            HeadPhotoMgr.Instance().DeletePlayerHeadPhoto(uiAccountID);
			HeadPhotoMgr.Instance().DelPlayerSkidTexture(uiAccountID);
        }
    }

    /// <summary>
    /// 房间人满可以开始
    /// </summary>
    public static void OnRoomMerFull(byte[] data, MonoBehaviour script)
    {
        // The payload is never read; this handler only logs.
        Debug.Log("OnRoomMerFull OK");
    }

    /// <summary>
    /// 广播房间人物走动数据
    /// </summary>
    public static void OnRoomPlayerMove(byte[] data, MonoBehaviour script)
    {
        // The move is decoded before the scene check, so the reader is always opened and closed
        // even when the move is then ignored.
        SocketMessage.ReceiveBegin(data);

        uint nAccountID = SocketMessage.ReceiveUint();
        float x = SocketMessage.ReceiveFloat();
        float y = SocketMessage.ReceiveFloat();
        float z = SocketMessage.ReceiveFloat();

        SocketMessage.ReceiveEnd();

        // Moves are only applied while a RoomScene is current.
        RoomScene scene = SceneManager.Instance().GetCurScene() as RoomScene;
        if (scene == null)
        {
            return;
        }

        Player player = CharacterManager.Instance().GetCharacter(nAccountID) as Player;
        // The master's own echoed moves are ignored, and only a player whose controller is a
        // PlayerRoomController can be moved.
        if (player == null || player.GetCharaterType() == CharacterType.MASTER)
        {
            return;
        }
        PlayerRoomController ctrl = player.GetController() as PlayerRoomController;
        if (ctrl == null)
        {
            return;
        }
        // The target comes from the packet and the second vector is always Vector3.zero, the same
        // call OnAddPlayer makes for a newly placed player.
        ctrl.StartRange(new Vector3(x, y, z), Vector3.zero);
    }

    /// <summary>
    /// 收到穿装备协议
    /// </summary>
    public static void OnPlayerSwapDress(byte[] data, MonoBehaviour script)
    {
        // The payload is the account that changed clothes and the item template ID it now wears.
        SocketMessage.ReceiveBegin(data);

        uint nAccountID = SocketMessage.ReceiveUint();
        uint nItemID = SocketMessage.ReceiveUint();

        SocketMessage.ReceiveEnd();
        // A missing master stops the handler before any lookup, even when the message concerns
        // another player.
        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            return;
        }
        // Three template lookups turn the item ID into its fashion slot, its model ID and its
        // small type, which is cast to WeaponType for the Dress call.
        CharacterElement element = ItemTemplateMgr.Instance().GetItemFashionType(nItemID);
        uint nModelID = ItemTemplateMgr.Instance().GetItemModelID(nItemID);
        byte byType = ItemTemplateMgr.Instance().GetItemSmallType(nItemID);

        // For the master, the model is changed, the master's own dress record is updated with the
        // item ID, and the pack UI is refreshed when the script is a PackModel; other players only
        // get the model change.
        if (nAccountID == master.GetAccountID())
        {
            master.Dress(element, nModelID, (WeaponType)byType);
            master.OnMasterDress(element, nItemID);
            PackModel item = script as PackModel;
            if (item != null)
            {
                item.UpdateDress(nItemID);
            }
        }
        else
        {
            Player player = CharacterManager.Instance().GetCharacter(nAccountID) as Player;
            if (player != null)
            {
                player.Dress(element, nModelID, (WeaponType)byType);
            }
        }
    }

    /// <summary>
    /// 玩家脱下装备
    /// </summary>
    public static void OnPlayerTakeoff(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);

        uint nAccountID = SocketMessage.ReceiveUint();
        uint nItemID = SocketMessage.ReceiveUint();

        SocketMessage.ReceiveEnd();
        // The take-off payload has the same account and item layout as the dress message.
        Debug.Log(string.Format("=====OnPlayerTakeoff[{0}] Dress[{1}]", nAccountID, nItemID));
        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            return;
        }
        CharacterElement element = ItemTemplateMgr.Instance().GetItemFashionType(nItemID);
        uint nModelID = ItemTemplateMgr.Instance().GetItemModelID(nItemID);
        byte byType = ItemTemplateMgr.Instance().GetItemSmallType(nItemID);

        if (nAccountID == master.GetAccountID())
        {
            // Model ID 0 is passed to Dress to clear the slot; the weapon type still comes from
            // the item being removed.
            master.Dress(element, 0, (WeaponType)byType);
            master.OnMasterTakeoff(element, nItemID);
            Debug.Log(string.Format("=====OnPlayerTakeoff[{0}]", nItemID));
            // Only a PackModel script gets the pack refresh; otherwise a log line records that no
            // pack UI was present.
            PackModel item = script as PackModel;
            if (item != null)
            {
                item.UpdateTakeoff(nItemID);
            }
            else
            {
                Debug.Log("*****OnPlayerTakeoff pack null");
            }
        }
        else
        {
            Player player = CharacterManager.Instance().GetCharacter(nAccountID) as Player;
            if (player != null)
            {
                player.Dress(element, 0, (WeaponType)byType);
            }
        }
    }

    //接收所有装备信息
    public static void OnPlayerPackageItem(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);

        // Each item record is six fields in the order template, buy time, expiry, limit number,
        // in-use byte, upgrade level byte; count is a signed short, so the loop runs zero times
        // for 0 or a negative value.
        short count = SocketMessage.ReceiveShort();
        List<ItemNetData> list = new List<ItemNetData>();
        for (int i = 0; i < count; i++)
        {
            ItemNetData node = new ItemNetData();
            node.nTemplateID = SocketMessage.ReceiveUint();
            node.nBuyTime = SocketMessage.ReceiveUint();
            node.nExpiryTime = SocketMessage.ReceiveInt();
            node.nLimitNumber = SocketMessage.ReceiveInt();
            node.nIsUsing = SocketMessage.ReceiveByte();
            node.nUpLevel = SocketMessage.ReceiveByte();
            list.Add(node);
        }

        SocketMessage.ReceiveEnd();
        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            Debug.LogError("Get Master null");
            return;
        }
        // The whole list is handed to the master at once after the reader is closed; with no
        // master the decoded list is discarded after logging.
        master.InitEquipList(list);
    }

    /// <summary>
    /// 游戏开始准备
    /// </summary>
    private static void OnReadyStart(MonoBehaviour script)
    {
        // In single and single-PVE modes the client confirms straight back to the server with
        // account ID then room ID; in every other mode it only starts the room countdown, and only
        // when the script is a RoomUIModel.
        if (CharacterManager.Instance().IsSingleMode() || CharacterManager.Instance().IsSinglePVEMode())
        {
            // 收到游戏开始协议后，给服务器发送确认消息
            SocketMessage.SendBegin("login", 20030u);
            SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
            SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetMasterCurRoomID());
            SocketMessage.SendEnd();
        }
        else
        {
            if (script == null)
            {
                return;
            }
            RoomUIModel model = script as RoomUIModel;
            if (model == null)
            {
                return;
            }
            model.StartShowCountDown();
        }
    }

    /// <summary>
    /// 服务器通知客户端取消倒计时开始游戏
    /// </summary>
    /// <param name="script"></param>
    private static void OnCancelReadStart(MonoBehaviour script)
    {
        // Both the countdown stop and the time-sync stop sit behind the RoomUIModel check, so with
        // any other script neither happens.
        if (script == null)
        {
            return;
        }
        RoomUIModel model = script as RoomUIModel;
        if (model == null)
        {
            return;
        }
        model.StopShowCountDown();
        TimeManager.Instance().StopSync();
    }

    /// <summary>
    /// 点击所有玩家的开始按钮，通知客户端加载游戏场景
    /// </summary>
    private static void OnLoadingGameScene(byte[] data)
    {
        // In single mode the count is read but only one entry follows and is read; the master's
        // track index and start position are stored before switching to "Game".
        if (CharacterManager.Instance().IsSingleMode())
        {
            SocketMessage.ReceiveBegin(data);
            short count = SocketMessage.ReceiveShort();

            uint accID = SocketMessage.ReceiveUint();
            byte index = SocketMessage.ReceiveByte();
            byte runPos = SocketMessage.ReceiveByte();

            SocketMessage.ReceiveEnd();

            CharacterManager.Instance().GetMaster().nTrackIndex = index;
            CharacterManager.Instance().GetMaster().nStartRunPos = runPos;

            SceneManager.Instance().SwitchScene("Game");
        }
        else if (CharacterManager.Instance().IsSinglePVEMode())
		{
			// Single PVE mode decodes the identical single-entry layout and differs only in
			// switching to "PVEGame".
			SocketMessage.ReceiveBegin(data);
			short count = SocketMessage.ReceiveShort();
			
			uint accID = SocketMessage.ReceiveUint();
			byte index = SocketMessage.ReceiveByte();
			byte runPos = SocketMessage.ReceiveByte();
			
			SocketMessage.ReceiveEnd();
			
			CharacterManager.Instance().GetMaster().nTrackIndex = index;
			CharacterManager.Instance().GetMaster().nStartRunPos = runPos;
			
			SceneManager.Instance().SwitchScene("PVEGame");
		}
        else
        {
            // 先开启加载界面
            GameObject overallManagerObj = GameObject.Find("RoomStateManager");
            // In multiplayer the RoomStateManager object is looked up by name, and both failure
            // returns happen before ReceiveBegin, so the payload is then never decoded.
            if (overallManagerObj == null)
            {
                Debug.LogError("Game object 'RoomStateManager' is not exist in room scene!");
                return;
            }
            RoomStateManager manager = overallManagerObj.GetComponent<RoomStateManager>();
            if (manager == null)
            {
                Debug.LogError("Game object 'RoomStateManager' is not have 'RoomStateManager' script!");
                return;
            }
            // Prepare runs before any player is added, which is the order the existing comment's
            // loading screen depends on.
            manager.Prepare();
            // 消息处理
            SocketMessage.ReceiveBegin(data);
            short count = SocketMessage.ReceiveShort();

            // Four parallel arrays sized by count hold, per entry, the account, track index, run
            // position and the player's CP value looked up locally.
            uint[] aounts = new uint[count];
            byte[] index = new byte[count];
            byte[] runPos = new byte[count];
            int[] cpValue = new int[count];
            for (int i = 0; i < count; i++)
            {
                aounts[i] = SocketMessage.ReceiveUint();
                index[i] = SocketMessage.ReceiveByte();
                runPos[i] = SocketMessage.ReceiveByte();

                // The CP value comes from the local character; an account with no local player
                // counts as CP 0, and only found players get their track index set here.
                Player player = CharacterManager.Instance().GetCharacter(aounts[i]) as Player;
                if (player != null)
                {
                    cpValue[i] = player.GetPlayerUserCP();
                    player.g_nTrackIndex = index[i];
                }
                else
                {
                    cpValue[i] = 0;
                }
            }

            SocketMessage.ReceiveEnd();

            // maxNum starts from the first entry's CP (or 0 when count is 0) and the loop raises
            // it to the largest value.
            int maxNum = count > 0 ? cpValue[0] : 0;
            for (int i = 1; i < count; i++)
            {
                if (cpValue[i] > maxNum) maxNum = cpValue[i];
            }

            // Exactly one entry, the first with the highest CP, is added with true; e.g. CP values
            // [5, 9, 9, 3] add index 1 with true and indices 0, 2 and 3 with false.
            bool isToxi = false;
            for (int i = 0; i < count; i++)
            {
                if (cpValue[i] == maxNum && !isToxi)
                {
                    manager.AddPlayer(aounts[i], index[i], true);
                    isToxi = true;
                }
                else
                {
                    manager.AddPlayer(aounts[i], index[i], false);
                }
            }
        }
    }

    #region Game Scene

    /// <summary>
    /// 服务器广播玩家走动数据
    /// </summary>
    public static void OnActionBroad(byte[] data, MonoBehaviour script)
    {
        // Layout: account, three position floats, index byte, a time short, then a level uint; the
        // time short must be read to keep the level aligned.
        SocketMessage.ReceiveBegin(data);

        uint uiAccountID = SocketMessage.ReceiveUint();
        float x = SocketMessage.ReceiveFloat();
        float y = SocketMessage.ReceiveFloat();
        float z = SocketMessage.ReceiveFloat();
        byte cIndex = SocketMessage.ReceiveByte();
        ushort time = (ushort)SocketMessage.ReceiveShort();

        uint level = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();
        Player player = CharacterManager.Instance().GetCharacter(uiAccountID) as Player;
        // The master's own echo is ignored, and only a player driven by a PlayerGameController
        // receives the server move.
        if (player == null || player.GetCharaterType() == CharacterType.MASTER)
        {
            return;
        }
        PlayerGameController ctrl = player.GetController() as PlayerGameController;
        if (ctrl == null)
        {
            return;
        }
        Vector3 coord = new Vector3(x, y, z);
        // The index byte, the position and the level are handed over unchanged.
        ctrl.onServerRange(cIndex, coord, level);
    }

    /// <summary>
    /// 服务器广播玩家框中数据
    /// </summary>
    public static void OnActionLAPSE(byte[] data, MonoBehaviour script)
    {
        // Same layout as the move broadcast: account, position, index byte, time short, level.
        SocketMessage.ReceiveBegin(data);

        uint uiAccountID = SocketMessage.ReceiveUint();
        float x = SocketMessage.ReceiveFloat();
        float y = SocketMessage.ReceiveFloat();
        float z = SocketMessage.ReceiveFloat();

        byte cIndex = SocketMessage.ReceiveByte();
        ushort time = (ushort)SocketMessage.ReceiveShort();

        uint level = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();
        // Unlike the move and sync handlers, this one does not skip the master and accepts any
        // CharGameController, so the local character also receives crash notices.
        Player player = CharacterManager.Instance().GetCharacter(uiAccountID) as Player;
        if (player == null)
        {
            return;
        }
        CharGameController ctrl = player.GetController() as CharGameController;
        if (ctrl == null)
        {
            return;
        }
        Vector3 coord = new Vector3(x, y, z);
        ctrl.onServerCrash(cIndex, coord, level);
    }

    /// <summary>
    /// 服务器广播怪物和玩家的位置信息
    /// </summary>
    public static void OnCoordSync(byte[] data, MonoBehaviour script)
    {
        // This layout has no index byte: account, three floats, a time short, then the level.
        SocketMessage.ReceiveBegin(data);

        uint uiAccountID = SocketMessage.ReceiveUint();
        float x = SocketMessage.ReceiveFloat();
        float y = SocketMessage.ReceiveFloat();
        float z = SocketMessage.ReceiveFloat();
        ushort time = (ushort)SocketMessage.ReceiveShort();

        uint level = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        Player player = CharacterManager.Instance().GetCharacter(uiAccountID) as Player;
        // Master and non-PlayerGameController players are skipped, as in the move broadcast.
        if (player == null || player.GetCharaterType() == CharacterType.MASTER)
        {
            return;
        }
        PlayerGameController ctrl = player.GetController() as PlayerGameController;
        if (ctrl == null)
        {
            return;
        }
        Vector3 coord = new Vector3(x, y, z);
        ctrl.SetCoordSync(coord, level);
    }

    /// <summary>
    /// 服务器通知玩家被唐僧撞死
    /// </summary>
    private static void OnResetFromCrash(byte[] data, MonoBehaviour script)
    {
        // The payload is only the account that was reset.
        SocketMessage.ReceiveBegin(data);

        uint uiAccountID = SocketMessage.ReceiveUint();

        SocketMessage.ReceiveEnd();
        Debug.Log("Server OnResetFromCrash crash " + uiAccountID);
        Player player = CharacterManager.Instance().GetCharacter(uiAccountID) as Player;
        // The reset applies only to other players with a PlayerGameController; a reset of the
        // master's account is logged and then skipped.
        if (player == null || player.GetCharaterType() == CharacterType.MASTER)
        {
            return;
        }
        PlayerGameController ctrl = player.GetController() as PlayerGameController;
        if (ctrl == null)
        {
            return;
        }
        ctrl.LevelReset();
    }

    /// <summary>
    /// 服务器通知客户端玩家获取随机道具
    /// </summary>
    private static void OnGetOneRandomItem(byte[] data, MonoBehaviour script)
    {
        // The item ID comes before the account ID in this packet.
        SocketMessage.ReceiveBegin(data);

        uint item = SocketMessage.ReceiveUint();
        uint uiAccountID = SocketMessage.ReceiveUint();

        SocketMessage.ReceiveEnd();
        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            Debug.LogError("master is null when call function OnGetOneRandomItem");
        }
        else { 
            // The master gets the item through its MasterGameController; a different controller
            // type drops the item without a log.
            if (master.GetAccountID() == uiAccountID)
            {
                MasterGameController masterCtrl = master.GetController() as MasterGameController;
                if(null != masterCtrl)
                {
                    masterCtrl.AddOneRandomItem(item);
                }
            }
            else
            {
                // Other accounts are found by scanning the player dictionary and comparing account
                // IDs; only robots may receive items.
                Dictionary<uint, Player> players = CharacterManager.Instance().GetPlayers();
                foreach(KeyValuePair<uint, Player> pair in players)
                {
                    if(pair.Value.GetAccountID() == uiAccountID)
                    {
                        if (pair.Value.GetCharaterType() == CharacterType.ROBOT)
                        {
                            RobotGameController ctrl = pair.Value.GetController() as RobotGameController;
                            if (null != ctrl)
                            {
                                ctrl.AddOneRandomItem(item);
                            }
                            else
                            {
                                Debug.LogError("The Robot is not have a RobotGameController when the game is running");
                            }
                        }
                        else
                        {
                            // A matching account that is not a robot is logged and the scan stops
                            // at that point.
                            Debug.LogError("server note player(not master) pick a item but the accountID it send is not belong to a robot");
                            break;
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// 服务器通知客户端使用一个道具
    /// </summary>
    public static void OnUseOneGameItem(byte[] data, MonoBehaviour script)
    {
        Debug.Log("服务器通知客户端使用一个道具");
        SocketMessage.ReceiveBegin(data);

        // Layout: target account, item template, source account, type byte, then a time uint.
        uint targetAccount = SocketMessage.ReceiveUint();
        uint itemTemplateID = SocketMessage.ReceiveUint();
        uint srcAccount = SocketMessage.ReceiveUint();
        byte type = SocketMessage.ReceiveByte();
        uint time = SocketMessage.ReceiveUint();

        SocketMessage.ReceiveEnd();
        // Type 0 is a normal use; any other type is handled as a defence in the else branch.
        if (type == 0)
        {
            // When the item targets someone else, the source gets a one-time skill camera unless
            // the source is the master, and the target shows the item's effect ID from its
            // template.
            if (targetAccount != srcAccount)
            {
                Player p = CharacterManager.Instance().GetCharacter(srcAccount) as Player;
                if (p == null)
                {
                    return;
                }
                if (srcAccount != CharacterManager.Instance().GetMaster().GetAccountID())
                {
                    p.OpenSkillCameraOnce();
                }

                p = CharacterManager.Instance().GetCharacter(targetAccount) as Player;
                if (p != null)
                {
                    CharGameController ctrl = p.GetController() as CharGameController;
                    if (ctrl != null)
                    {
						ItemTemplate Template = ItemTemplateMgr.Instance().GetItemData(itemTemplateID);
						if (Template != null)
						{
							ctrl.StartEffect((uint)Template.GetItemEffectID());
						}
                    }
                }
            }
            // The buff is put on the source account in every type-0 case, whether or not a
            // separate target exists.
            SetBuffer(srcAccount, itemTemplateID);
        }
        else
        {
            // For a non-zero type the source player shows effect 16, plays the defence sound for
            // its sex, and the ward-off random task advances by 1.
            Player p = CharacterManager.Instance().GetCharacter(srcAccount) as Player;
            if (p == null)
            {
                return;
            }
            CharGameController ctrl = p.GetController() as CharGameController;
            if (ctrl == null)
            {
                return;
            }
            ctrl.StartEffect(16);
            AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_GAME_DEFENSE_DAOJU, (SEX)p.GetSex());
            TaskMgr.Instance().UpdateRandTask(TaskFinish.TASK_FINISH_WARDOFF_ITEM, 1);
        }
    }

    // 给玩家添加 道具作用
    public static void SetBuffer(uint nAccountID, uint nItemID)
    {
        // 道具作用
        ItemTemplate Template = ItemTemplateMgr.Instance().GetItemData(nItemID);
        // An unknown template is logged and ends the call before any player lookup.
        if (Template == null)
        {
            Debug.LogError("buffer null ID[" + nItemID + "]");
            return;
        }
        // Both the player and its CharGameController must exist; either missing ends the call
        // silently.
        Player p = CharacterManager.Instance().GetCharacter(nAccountID) as Player;
        if (p == null)
        {
            return;
        }
        CharGameController ctrl = p.GetController() as CharGameController;
        if (ctrl == null)
        {
            return;
        }
        // Each handled item type creates its own buffer object, copies duration and icon from the
        // template and registers it under the buffer's own type; item types without a case add
        // nothing.
        EItemType buffType = Template.GetItemType();
        switch (buffType)
        {
            case EItemType.IT_ITEM_ROLLBACK:
                {
                    RollBack buffer = new RollBack();
                    buffer.SetTime(Template.GetTimeSeconds());
                    buffer.nBuffImgID = Template.GetImageID();
                    ctrl.AddBuffer(buffer.GetBufferType(), buffer);
                }
                break;
            case EItemType.IT_ITEM_FROZEN:
                {
                    TimeStop buffer = new TimeStop();
                    buffer.SetTime(Template.GetTimeSeconds());
                    buffer.nBuffImgID = Template.GetImageID();
                    ctrl.AddBuffer(buffer.GetBufferType(), buffer);
                }
                break;
            case EItemType.IT_ITEM_CRASH:
                {
                    Qumo buffer = new Qumo();
                    buffer.SetTime(Template.GetTimeSeconds());
                    buffer.nBuffImgID = Template.GetImageID();
                    ctrl.AddBuffer(buffer.GetBufferType(), buffer);
                }
                break;
            case EItemType.IT_ITEM_SLOW:
                {
                    // The slow buff is the only one here that also takes a speed reduction, read
                    // from the template's add-speed value.
                    Charm buffer = new Charm();
                    buffer.SetTime(Template.GetTimeSeconds());
                    buffer.SetSpeedDown(Template.GetAddSpeed());
                    buffer.nBuffImgID = Template.GetImageID();
                    ctrl.AddBuffer(buffer.GetBufferType(), buffer);
                }
                break;
            case EItemType.IT_ITEM_ZHEZHAO:
                {
                    Zhezhao buffer = new Zhezhao();
                    buffer.SetTime(Template.GetTimeSeconds());
                    buffer.nBuffImgID = Template.GetImageID();
                    ctrl.AddBuffer(buffer.GetBufferType(), buffer);
                }
                break;
            case EItemType.IT_ITEM_MAGNET:
                {
                    Magnet buffer = new Magnet();
                    buffer.SetTime(Template.GetTimeSeconds());
                    buffer.nBuffImgID = Template.GetImageID();
                    ctrl.AddBuffer(buffer.GetBufferType(), buffer);
                }
                break;
            // The ride and race-speed buffs take the template's add-speed as their speed change,
            // set before the duration.
            case EItemType.IT_ITEM_MOTO:
                { 
                    Moto item = new Moto();
                    item.SetSpeedChange(Template.GetAddSpeed());
                    item.SetTime(Template.GetTimeSeconds());
                    item.nBuffImgID = Template.GetImageID();
                    ctrl.AddBuffer(item.GetBufferType(), item);               
                }
                break;
            case EItemType.IT_ITEM_RACE_SUPPER_SPEED:
                {
                    RaceAddSpeed item = new RaceAddSpeed();
                    item.SetSpeedChange(Template.GetAddSpeed());
                    item.SetTime(Template.GetTimeSeconds());
                    item.nBuffImgID = Template.GetImageID();
                    ctrl.AddBuffer(item.GetBufferType(), item);
                }
                break;
            case EItemType.IT_ITEM_SPEED_CHANGE_TRIGER:
                {
                    // This trigger buff gets no icon ID, and its direction flag is only set for
                    // template IDs 135 and 136; any other ID leaves m_AddFlag at whatever the new
                    // object holds.
                    SpeedChangeTrigger item = new SpeedChangeTrigger();
                    item.SetSpeedChange(Template.GetAddSpeed());
                    item.SetTime(Template.GetTimeSeconds());

                    if (nItemID == 135)// add
                    {
                        item.m_AddFlag = true;
                    }
                    else if(nItemID == 136)// back
                    {
                        item.m_AddFlag = false;
                    }              

                    ctrl.AddBuffer(item.GetBufferType(), item);
                }
                break;
        }
    }

    //通知客户端取消技能作用
    public static void OnGameItemEffectDisappear(byte[] data, MonoBehaviour script)
    {
        // The payload is the account and the item whose effect ended.
        SocketMessage.ReceiveBegin(data);
        uint uiAccountID = SocketMessage.ReceiveUint();
        uint itemID = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();
        // The UI is told only when the account is the master and the script is a GameUIModel; the
        // buff removal below runs for any player.
        if (uiAccountID == CharacterManager.Instance().GetMaster().GetAccountID())
        {
            if (null != script)
            {
                GameUIModel uiModel = script as GameUIModel;
                if (null != uiModel)
                {
                    uiModel.ItemEffectDisappear(itemID);
                }
            }
        }

        Player p = CharacterManager.Instance().GetCharacter(uiAccountID) as Player;
        if (p == null)
        {
            return;
        }
        CharGameController ctrl = p.GetController() as CharGameController;
        if (ctrl == null)
        {
            return;
        }
        // BuFCount is used as the "no buffer for this item" result; only a real buffer type is
        // removed.
        BufferType buffType = ItemTemplateMgr.Instance().GetBufferTypeFromTemplate(itemID);
        if (buffType != BufferType.BuFCount)
        {
            ctrl.RemoveBufferType(buffType);
        }
    }

    /// <summary>
    /// Ends a skill's effect only on the master's own character; skill ends for other accounts are
    /// decoded and dropped.
    /// </summary>
    public static void OnSkillOver(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint accid = SocketMessage.ReceiveUint();
        ushort skillID = (ushort)SocketMessage.ReceiveShort();
        SocketMessage.ReceiveEnd();
        if (accid == CharacterManager.Instance().GetMaster().GetAccountID())
        {
            Player p = CharacterManager.Instance().GetCharacter(accid) as Player;
            if (p == null)
            {
                return;
            }
            CharGameController ctrl = p.GetController() as CharGameController;
            if (ctrl == null)
            {
                return;
            }

            // A temporary SkillBuffer is built from the skill's config only to learn which buffer
            // type to remove from the controller.
            SkillConfig cfg = SkillManager.Instance().Get()[skillID];
            SkillBuffer buff = new SkillBuffer()
            {
                 cfg = cfg,
            };

            BufferType buffType = buff.GetBufferType();
            if (buffType != BufferType.BuFCount)
            {
                ctrl.RemoveBufferType(buffType);
            }
        }        
    }
    // 提前 5 秒 结束游戏
    public static void OnGameOverBefore5(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);

        uint firstPlayerID = SocketMessage.ReceiveUint();
        byte result = SocketMessage.ReceiveByte();

        SocketMessage.ReceiveEnd();

        // All three conditions must hold: not single mode, a script present and result 0;
        // otherwise neither the UI nor the state manager hears of the early finish.
        if (false == CharacterManager.Instance().IsSingleMode() 
            && null != script 
            && 0 == result)
        {           
            GameUIModel uiModel = script as GameUIModel;
            if(null != uiModel)
            {
                // The state manager is notified inside the same check, so without a script present
                // it is not told either.
                uiModel.OnFirstPlayerGameWin();
            }

            // 游戏的最速者完成比赛
            BaseStateManager.Instance().OnFirstPlayerGameWin(firstPlayerID);
        }
    }

    /// <summary>
    /// 服务器通知客户端收到玩家使用技道具
    /// </summary>
    public static void OnPlayerUseSkill(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint accID = SocketMessage.ReceiveUint();
        uint skillID = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        // Skills whose config type is 2 add their buff to whichever player cast them; any other
        // type is applied only when the caster is the master.
        SkillConfig cfg = SkillManager.Instance().GetConfig((ushort)skillID);
        if (cfg.cfg_Type == 2)
        {
            SkillBuffer buff = new SkillBuffer();
            buff.cfg = cfg;
            // cfg_Duration is in milliseconds and SetTime takes seconds, e.g. 3500 becomes 3.5.
            float time = cfg.cfg_Duration / 1000f;
            buff.SetTime(time);

            Player p = CharacterManager.Instance().GetCharacter(accID) as Player;
            if (p != null)
            {
                CharGameController ctrl = p.GetController() as CharGameController;
                if (ctrl != null)
                {
                    ctrl.AddBuffer(buff.GetBufferType(), buff);
                }
            }
        }       
        else if (accID == CharacterManager.Instance().GetMaster().GetAccountID())
        {
            SkillBuffer buff = new SkillBuffer();
            buff.cfg = cfg;
            float time = cfg.cfg_Duration / 1000f;
            buff.SetTime(time);

            CharGameController ctrl =CharacterManager.Instance().GetMaster().GetController() as CharGameController;
            if (ctrl != null)
            {
                // In single speed mode the master's skill buff is dropped while the controller is
                // in the Crash state; in every other mode it is always added.
                if (CharacterManager.Instance().GetMaster().nGameMode == (int)GameMode.GAME_MODE_SPEED_ONE)
                {
                    if (ctrl.m_MainState != MainState.Crash)
                    {
                        ctrl.AddBuffer(buff.GetBufferType(), buff);
                    }
                }
                else
                {
                    ctrl.AddBuffer(buff.GetBufferType(), buff);
                }
            }
        }
    }

    /// <summary>
    /// 服务器通知客户端玩家获取Combo加速道具的时间
    /// </summary>
    public static void OnComboAddSpeed(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint accID = SocketMessage.ReceiveUint();
        byte addSpeed = SocketMessage.ReceiveByte();
        // The count uint must be read to consume the packet even though only the speed byte feeds
        // the buff.
        uint count = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        Player p = CharacterManager.Instance().GetCharacter(accID) as Player;
        if (p != null)
        {
            CharGameController ctrl = p.GetController() as CharGameController;
            if (ctrl != null)
            {
                // The buff's duration comes from the shared combo config, while its strength is
                // the per-message speed byte.
                ComboSpeedupData data1 = ItemTemplateMgr.Instance().GetComboSpeedupData();
                ComboSpeedup buffer = new ComboSpeedup();

                buffer.SetComboSpeedup(addSpeed);
                buffer.SetTime(data1.cfg_SpeedTime);
                ctrl.AddBuffer(buffer.GetBufferType(), buffer);
            }
        }
    }

    /// <summary>
    /// 服务器通知客户端有玩家要加好友
    /// </summary>
    public static void OnAddFriendNotice(byte[] data, MonoBehaviour script)
    {
        // Name comes before the account ID in this packet, the reverse of most others here.
        SocketMessage.ReceiveBegin(data);
        string szName = SocketMessage.ReceiveString();
        uint uAccountID = SocketMessage.ReceiveUint();
        byte bySex = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();

        PrivateChatdata chatdata = new PrivateChatdata();
        chatdata.mAccountID = uAccountID;
        chatdata.mStrName = szName;
        // String 58 is formatted with the requester's name as its first argument to build the
        // notice text.
        string str = StringManager.Instance().Get(58);
        str = string.Format(str, szName);
        chatdata.mStrChatData = str;
        chatdata.mSex = bySex;
        // The notice goes into ChatManager's system messages unconditionally; a ChatModel script
        // additionally shows it immediately.
        ChatManager.Instance().AddSystemMsgByPrivataData(chatdata);

        if (script != null)
        {
            ChatModel model = script as ChatModel;
            if (model != null)
            {
                model.AddSysMsg(chatdata);
            }
        }
    }

    /// <summary>
    /// 服务器通知客户端添加好友信息
    /// </summary>
    public static void OnScRequestFriend(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        // The count is cast to ushort, and each friend is seven fields: head ID, sex, name, level,
        // signature, online byte, intimacy.
        ushort count = (ushort)SocketMessage.ReceiveShort();
        for (int i = 0; i < count; ++i)
        {
            Friend friend = new Friend();
            friend.nHeadID = SocketMessage.ReceiveUint();
            friend.nSex = SocketMessage.ReceiveByte();
            friend.strName = SocketMessage.ReceiveString();
            friend.nLevel = SocketMessage.ReceiveByte();
            friend.strSign = SocketMessage.ReceiveString();
            friend.bIsOnline = SocketMessage.ReceiveByte();
            friend.nQinMiDu = SocketMessage.ReceiveUint();
            // Friends are stored keyed by name, and LoadFriendComplete runs once after the whole
            // list has been added.
            CharacterManager.Instance().GetMaster().AddFriend(friend.strName, friend);
        }
        SocketMessage.ReceiveEnd();
        CharacterManager.Instance().GetMaster().LoadFriendComplete();
    }
    /// <summary>
    /// 服务器通知客户端有好友聊天
    /// </summary>
    public static void OnPrivateChat(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint uAccountID = SocketMessage.ReceiveUint();
        byte bySex = SocketMessage.ReceiveByte();
        string szName = SocketMessage.ReceiveString();
        string szShowName = SocketMessage.ReceiveString();
        string szMsg = SocketMessage.ReceiveString();
        uint nServerTime = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        // The text is filtered in place before it reaches either the UI or the chat history.
        ChatManager.Instance().MsgFilter(ref szMsg);

        // bMaster just records whether the message is the master's own, which decides whether any
        // UI sees it.
        bool bMaster = false;

        if (uAccountID != CharacterManager.Instance().GetMaster().GetAccountID())
        {
            bMaster = false;
        }
        else
        {
            bMaster = true;
        }
        // Only messages from others reach the UI, either as a private-channel line in a ChatModel
        // or as a room line in a RoomUIModel.
        if (script != null)
        {
            ChatModel model = script as ChatModel;
            if (model != null && !bMaster)
            {
                model.AddOneChatMessage(uAccountID, bySex, szName, szMsg, nServerTime, ChatChannel.CHAT_CHANNEL_PRIVATE);
            }

            if (!bMaster)
            {
                RoomUIModel uiModel = script as RoomUIModel;
                if (uiModel != null)
                {
                    uiModel.AddOtherPrivateChat(szName, szMsg);
                }
            }
        }

        // The history stores every message, own ones included, and is the only consumer of the
        // separate show name.
        ChatManager.Instance().AddPrivateChatData(uAccountID, bySex, szName, szShowName, szMsg, nServerTime);
    }

    /// <summary>
    /// 服务器通知客户端有好友聊天错误消息
    /// </summary>
    public static void OnPrivateChatFail(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint uAccountID = SocketMessage.ReceiveUint();
        byte bySex = SocketMessage.ReceiveByte();
        string szName = SocketMessage.ReceiveString();
        string szMsg = SocketMessage.ReceiveString();
        uint nServerTime = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        // The failed message is not filtered or stored; only a ChatModel script receives it.
        if (null != script)
        {
            ChatModel model = script as ChatModel;
            if (null != model)
            {
                model.UpSendPrivateChatErr(uAccountID, bySex, szName, szMsg, nServerTime);
            }
        }
    }

    /// <summary>
    ///  服务器通知客户端收到所有聊天
    /// </summary>
    public static void OnPublicChat(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint uAccountID = SocketMessage.ReceiveUint();
        byte bySex = SocketMessage.ReceiveByte();
        string szName = SocketMessage.ReceiveString();
        string szMsg = SocketMessage.ReceiveString();
        byte byChannel = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();

        // Public messages are filtered in place like private ones before display and storage.
        ChatManager.Instance().MsgFilter(ref szMsg);

        // Own messages skip the UI; others go to a ChatModel with time 0 and the channel byte cast
        // to ChatChannel.
        if (uAccountID != CharacterManager.Instance().GetMaster().GetAccountID()&&script != null)
        {
            ChatModel model = script as ChatModel;
            if (model != null)
            {     

                model.AddOneChatMessage(uAccountID, bySex, szName, szMsg, 0, (ChatChannel)byChannel);
            }
        }

        // Every public message is stored with the raw channel byte, including the master's own.
        ChatManager.Instance().AddPublicChatData(uAccountID, bySex, szName, szMsg, byChannel);
    }

    /// <summary>
    /// 技能升级--服务器返回拥有的技能
    /// </summary>
    public static void OnSkillInfo(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        // The count is a single byte, so at most 255 skills; each entry is a short ID followed by
        // a bool.
        byte skillCount = SocketMessage.ReceiveByte();
        ushort[] skillID = new ushort[skillCount];
        // index keeps the position of the last entry flagged as equipped; e.g. flags [false, true,
        // true] give 2, and no flags leave -1.
        int index = -1;
        for (int i = 0; i < skillCount; ++i)
        {
            skillID[i] = (ushort)SocketMessage.ReceiveShort();
            bool equiped = SocketMessage.ReceiveBool();
            if (equiped)
            {
                index = i;
            }
        }
        SocketMessage.ReceiveEnd();

        SkillManager.Instance().SetSkillIDs(skillID, index);
    }

    /// <summary>
    /// 技能升级--服务器技能升级返回
    /// </summary>
    public static void OnUpdateSkill(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        ushort prevSkillID = (ushort)SocketMessage.ReceiveShort();
        bool succeed = SocketMessage.ReceiveBool();
        SocketMessage.ReceiveEnd();
        // On success the new current skill is the previous skill's cfg_NextSkillID from its
        // config; a failure changes nothing.
        if (succeed)
        {
            // 升级成功后，用新技能ID替换原有技能
            SkillConfig cfg = SkillManager.Instance().Get()[prevSkillID];
            SkillManager.Instance().SetCurrentSkillID(cfg.cfg_NextSkillID);
        }
    }

    /// <summary>
    /// 技能升级--服务器返回装备技能
    /// </summary>
    public static void OnEquipSkill(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        ushort equipSkillID = (ushort)SocketMessage.ReceiveShort();
        bool succeed = SocketMessage.ReceiveBool();
        SocketMessage.ReceiveEnd();
        // Only a successful equip updates SkillManager; the ID is ignored on failure.
        if (succeed)
        {
            SkillManager.Instance().SetEquipSkillID(equipSkillID);
        }
    }

    /// <summary>
    /// 服务器通知客户端添加好友成功给两个玩家添加好友
    /// </summary>
    public static void OnAddFriendSuccess(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        ushort count = (ushort)SocketMessage.ReceiveShort();
        // szName ends up holding the last friend's name, or stays empty when the count is 0.
        string szName = string.Empty;
        for (int i = 0; i < count; ++i)
        {
            Friend friend = new Friend();
            friend.nHeadID = SocketMessage.ReceiveUint();
            friend.nSex = SocketMessage.ReceiveByte();
            friend.strName = SocketMessage.ReceiveString();
            szName = friend.strName;
            friend.nLevel = SocketMessage.ReceiveByte();
            friend.strSign = SocketMessage.ReceiveString();
            friend.bIsOnline = SocketMessage.ReceiveByte();
            friend.nQinMiDu = SocketMessage.ReceiveUint();
            CharacterManager.Instance().GetMaster().AddFriend(friend.strName, friend);
        }
        SocketMessage.ReceiveEnd();

        //如果聊天界面还开着的话
        if (null != script)
        {
            ChatModel model = script as ChatModel;
            if (null != model)
            {
                model.AddFriendSuccessful(szName);
            }
        }

        // 邀请好友返回结果
        if (null != script)
        {
            RoomUIModel model = script as RoomUIModel;
            if (null != model)
            {
                model.AddFriendSuccess(szName);
            }
        }

        // 添加好友
        if (null != script)
        {
            SearchFriendUI model = script as SearchFriendUI;
            if (null != model)
            {
                model.OnAddFriendResponse(true, szName);
            } 
        }
    }


    /// <summary>
    /// 服务器更新玩家金币
    /// </summary>
    public static void OnUpdateGold(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint uiGold = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        Master master = CharacterManager.Instance().GetMaster();
        // Gold is replaced with the server value, not added to it.
        if (null != master)
        {
            master.SetMasterGold(uiGold);
        }
    }

    /// <summary>
    /// 服务器更新玩家水晶
    /// </summary>
    public static void OnUpdateRMB(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        // Despite its name, the first value is the RMB balance passed to SetMasterRmb; the second
        // is the recharge total.
        uint uiGold = SocketMessage.ReceiveUint();
        uint uiRechargeMoney = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        Master master = CharacterManager.Instance().GetMaster();
        if (null != master)
        {
            master.SetMasterRmb(uiGold);
            master.SetRMBRecharge(uiRechargeMoney);
        }
    }

    public static void OnUpdateEXP(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint exp = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        Master master = CharacterManager.Instance().GetMaster();
        // Experience is replaced with the server value, using Unity's object truth test for the
        // master check.
        if (master)
        {
            master.SetMasterExp(exp);
        }

    }



    public static void OnUpdateLevel(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        byte Level = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();

        Master master = CharacterManager.Instance().GetMaster();
        if (master)
        {
            master.SetPlayerLevel(Level);
        }

        // Any level above 1 marks a level-up for the guide and passes the new level on; level 1
        // only updates the master.
        if (Level > 1)
        {
            GuideManager.Instance().m_levelUpFlag = true;
            GuideManager.Instance().UpdateLevel(Level);
        }
    }

    public static void OnMysticStone1(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint ID = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();
        Debug.Log("OnMysticStone1  " + ID);

        Master master = CharacterManager.Instance().GetMaster();
        if (master)
        {
            // The uint from the packet is stored as an int on the master and shown as the first
            // gem when the script is a SkillUIModel.
            master.nMysticStone1 = (int)ID;
        }
        SkillUIModel skillModel = script as SkillUIModel;
        if (skillModel)
        {
            if (ID >= 0)
            {
                skillModel.SetGem1((int)ID);
            }
        }
    }

    public static void OnMysticStone2(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint ID = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();
        Debug.Log("OnMysticStone2  " + ID);

        Master master = CharacterManager.Instance().GetMaster();
        if (master)
        {
            // The second stone slot is updated the same way as the first, with SetGem2 for the UI.
            master.nMysticStone2 = (int)ID;
        }
        SkillUIModel skillModel = script as SkillUIModel;
        if (skillModel)
        {
            if (ID >= 0)
            {
                skillModel.SetGem2((int)ID);
            }
        }
    }


    public static void OnShopShoppint(byte[] data, MonoBehaviour script)
    {
        // Layout: sender account, name and sex, receiver account, name and sex, shop type, then a
        // ushort-counted list of item IDs.
        SocketMessage.ReceiveBegin(data);
        uint dwAccountID = SocketMessage.ReceiveUint();
        string ssenderName = SocketMessage.ReceiveString();
        byte senderSex = SocketMessage.ReceiveByte();
        uint dwAccountOther = SocketMessage.ReceiveUint();
        string sotherName = SocketMessage.ReceiveString();
        byte sotherSex = SocketMessage.ReceiveByte();
        byte shopType = SocketMessage.ReceiveByte();
        ushort shopListNum = (ushort)SocketMessage.ReceiveShort();
        List<uint> shopShoplist = new List<uint>();
        for (int i = 0; i < shopListNum; i++)
        {
            uint nItemID = SocketMessage.ReceiveUint();
            shopShoplist.Add(nItemID);
        }
        SocketMessage.ReceiveEnd();
        // Sender equal to receiver marks a purchase for oneself.
        if (dwAccountID == dwAccountOther)          //自己
        {
            if (ShopManager.Instance().mBSaveSelfImage)//策划让自己买的东西 自己也能看见
            {
                // The flag is cleared before the loop, so a second purchase message does not send
                // the cart again; each cart entry goes to the server as one message with the
                // account and the entry's value.
                ShopManager.Instance().mBSaveSelfImage = false;
                Dictionary<uint, uint> tempList = ShopManager.Instance().GetCurCartList(true);
                foreach (KeyValuePair<uint, uint> var in tempList)
                {
                    SocketMessage.SendBegin("login", 20009u);
                    SocketMessage.SendUint(dwAccountID);//玩家账号
                    SocketMessage.SendUint(var.Value);//玩家所穿的装备id
                    SocketMessage.SendEnd();
                }
            }
        }
        else
        {
            // For a gift the chat line is string 45 followed by the item names, separated by "、"
            // with a "." after the last, e.g. [A, B, C] gives "A、B、C."; IDs with no template are
            // left out.
            PrivateChatdata privateChatdata = new PrivateChatdata();
            privateChatdata.bAskfor = false;
            string strTempInfo = StringManager.Instance().Get(45);
            for (int i = 0; i < shopShoplist.Count; i++)
            {
                ItemTemplate dataItem = ItemTemplateMgr.Instance().GetItemData(shopShoplist[i]);
                if (dataItem != null)
                {
                    string strChatText = string.Empty;
                    if (i == shopShoplist.Count - 1)
                    {
                        strChatText = string.Format("{0}.", dataItem.GetItemName());
                    }
                    else
                    {
                        strChatText = string.Format("{0}、", dataItem.GetItemName());
                    }
                    strTempInfo += strChatText;
                }
            }
            privateChatdata.mStrChatData = strTempInfo;

            // The master as sender stores the line as sent, labelled with the receiver's name;
            // otherwise it is stored as received, labelled with the sender's name.
            if (dwAccountID == CharacterManager.Instance().GetMaster().GetAccountID())
            {
                privateChatdata.mAccountID = dwAccountID;
                privateChatdata.mSex = senderSex;
                privateChatdata.mStrName = ssenderName;

                ChatManager.Instance().AddAskOrSendPrivateChatData(privateChatdata, true, sotherName);
            }
            else
            {
                privateChatdata.mAccountID = dwAccountID;
                privateChatdata.mSex = senderSex;
                privateChatdata.mStrName = ssenderName;
                ChatManager.Instance().AddAskOrSendPrivateChatData(privateChatdata, false, ssenderName);
            }

            // When the master is the receiver, a gift notice with request ID 0 is queued and the
            // hall scene, if current, is told to show it.
            if (dwAccountOther == CharacterManager.Instance().GetMaster().GetAccountID())
            {
                AskOrGiveMessage askInfo = new AskOrGiveMessage();
                askInfo.bAskFor = false;
                askInfo.bShopTime = shopType;
                askInfo.nAskID = 0;
                askInfo.Name = ssenderName;
                askInfo.mShopList = shopShoplist;
                ChatManager.Instance().AddAskOrGiveMss(askInfo);

                HallScene hallScene = SceneManager.Instance().GetCurScene() as HallScene;

                if (hallScene != null)
                {
                    hallScene.AskOrGiveMessage();
                }
            }
        }
    }

    public static void OnShopAskfor(byte[] data, MonoBehaviour script)
    {
        // Layout: request ID, requester account, name and sex, other account, name and sex, agree
        // byte, shop type, then a ushort-counted item list.
        SocketMessage.ReceiveBegin(data);
        uint AskforID = SocketMessage.ReceiveUint();
        uint dwAccountMaster = SocketMessage.ReceiveUint();
        string ssenderName = SocketMessage.ReceiveString();
        byte senderSex = SocketMessage.ReceiveByte();
        uint dwAccountOther = SocketMessage.ReceiveUint();
        string sotherName = SocketMessage.ReceiveString();
        byte sotherSex = SocketMessage.ReceiveByte();
        byte isAgree = SocketMessage.ReceiveByte();
        byte shopType = SocketMessage.ReceiveByte();
        ushort shopListNum = (ushort)SocketMessage.ReceiveShort();
        List<uint> shopShoplist = new List<uint>();
        for (int i = 0; i < shopListNum; i++)
        {
            uint nItemID = SocketMessage.ReceiveUint();
            shopShoplist.Add(nItemID);
        }

        SocketMessage.ReceiveEnd();

        // 自己请求变通知服务器所有请求结果都返回被请求方
        if (dwAccountMaster == CharacterManager.Instance().GetMaster().GetAccountID())
        {
            PrivateChatdata privateChatdata = new PrivateChatdata();
            privateChatdata.mAccountID = dwAccountMaster;
            privateChatdata.mSex = senderSex;
            privateChatdata.mStrName = ssenderName;
            privateChatdata.bAskfor = true;
            privateChatdata.nAskForID = AskforID;   // 请求ID
            privateChatdata.bAgree = isAgree;       // 请求后的值可更改
            // The item names are built first and then prefixed by string 46 formatted with item
            // count, RMB price and gold price, in that order.
            string strTempInfo = string.Empty;
            for (int i = 0; i < shopShoplist.Count; i++)
            {
                ItemTemplate dataItem = ItemTemplateMgr.Instance().GetItemData(shopShoplist[i]);
                if (dataItem != null)
                {
                    string strChatText = string.Empty;
                    if (i == shopShoplist.Count - 1)
                    {
                        strChatText = string.Format("{0}.", dataItem.GetItemName());
                    }
                    else
                    {
                        strChatText = string.Format("{0}、", dataItem.GetItemName());
                    }
                    strTempInfo += strChatText;
                }
            }
            int nGoldMoney = 0;
            int nRmbMoney = 0;
            // The price helper takes the RMB total before the gold total, both by ref, so the
            // argument order must match.
            ShopManager.Instance().GetGoldAndRmbPrice(shopType, shopShoplist, ref nRmbMoney, ref nGoldMoney);
            string strmsg = StringManager.Instance().Get(46);
            strmsg = string.Format(strmsg, shopShoplist.Count, nRmbMoney, nGoldMoney);
            strTempInfo = strmsg + strTempInfo;   // 礼物名称
            privateChatdata.mStrChatData = strTempInfo;

            ChatManager.Instance().AddAskOrSendPrivateChatData(privateChatdata, true, sotherName);

            // The same request is also stored as AskforData under its ID, which ONScDelShopAskfor
            // and the UI use later.
            AskforData ad = new AskforData();
            ad.nAskForID = AskforID;
            ad.mAskName = ssenderName;
            ad.mBeAskName = sotherName;
            ad.mCount = shopShoplist.Count;
            ad.mGold = nGoldMoney;
            ad.mRmb = nRmbMoney;
            ChatManager.Instance().AddAskforData(AskforID, ad);

            // 被求方，不处理，因为不关注，只显示
            if (isAgree == 1)   // 只有值为1时才显示
            {
                AskOrGiveMessage askInfo = new AskOrGiveMessage();
                askInfo.bAskFor = true;
                askInfo.bShopTime = shopType;
                askInfo.nAskID = AskforID;
                askInfo.Name = sotherName;
                askInfo.mShopList = shopShoplist;
                ChatManager.Instance().AddAskOrGiveMss(askInfo);

                HallScene hallScene = SceneManager.Instance().GetCurScene() as HallScene;

                if (hallScene != null)
                {
                    hallScene.AskOrGiveMessage();
                }
            }

            // A ChatModel script gets both the chat line and the request data.
            ChatModel model = script as ChatModel;
            if (null != model)
            {
                model.UpdateSC_SHOP_ASKFOR(privateChatdata, ad);
            }
        }
        else    // 自己请求好友通知服务器所有请求结果都返回被请求方
        {
            // 被赠方
            PrivateChatdata privateChatdata = new PrivateChatdata();
            // When the master is the other side, the line is built in a different order: string 46
            // with the prices, then string 44, then the item names.
            privateChatdata.mAccountID = dwAccountMaster;
            privateChatdata.mSex = senderSex;
            privateChatdata.mStrName = ssenderName;
            privateChatdata.bAskfor = true;
            privateChatdata.nAskForID = AskforID;   // 请求ID
            privateChatdata.bAgree = isAgree;       // 请求后的值可更改
            string strmsg = StringManager.Instance().Get(46);
            int nGoldMoney = 0;
            int nRmbMoney = 0;
            ShopManager.Instance().GetGoldAndRmbPrice(shopType, shopShoplist, ref nRmbMoney, ref nGoldMoney);
            strmsg = string.Format(strmsg, shopShoplist.Count, nRmbMoney, nGoldMoney);
            
            string strTempInfo = StringManager.Instance().Get(44);
            // 点击打开UI显示，格式为：【xx赠送您xx物品x钻石x金币，请及时领取。】
            strTempInfo = strmsg + strTempInfo;
            for (int i = 0; i < shopShoplist.Count; i++)
            {
                ItemTemplate dataItem = ItemTemplateMgr.Instance().GetItemData(shopShoplist[i]);
                if (dataItem != null)
                {
                    string strChatText = string.Empty;
                    if (i == shopShoplist.Count - 1)
                    {
                        strChatText = string.Format("{0}.", dataItem.GetItemName());
                    }
                    else
                    {
                        strChatText = string.Format("{0}、", dataItem.GetItemName());
                    }
                    strTempInfo += strChatText;
                }
            }

            privateChatdata.mStrChatData = strTempInfo;

            // This side stores the line with the false flag, and both branches use the other
            // party's name as the label.
            ChatManager.Instance().AddAskOrSendPrivateChatData(privateChatdata, false, sotherName);

            AskforData ad = new AskforData();
            ad.nAskForID = AskforID;
            ad.mAskName = ssenderName;
            ad.mBeAskName = sotherName;
            ad.mCount = shopShoplist.Count;
            ad.mGold = nGoldMoney;
            ad.mRmb = nRmbMoney;
            ChatManager.Instance().AddAskforData(AskforID, ad);

            ChatModel model = script as ChatModel;
            if (null != model)
            {
                model.UpdateSC_SHOP_ASKFOR(privateChatdata, ad);
            }
        }
    }

    public static void OnAddItemPack(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        // The added item carries five fields; the upgrade level is not in this packet, so nUpLevel
        // keeps the new object's value.
        uint nTemplateID = SocketMessage.ReceiveUint();
        uint nBuyTime = SocketMessage.ReceiveUint();
        int nExpiryTime = SocketMessage.ReceiveInt();
        int nLimitNumber = SocketMessage.ReceiveInt();
        byte isUsing = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();

        ItemNetData itemNetData = new ItemNetData();
        itemNetData.nTemplateID = nTemplateID;
        itemNetData.nBuyTime = nBuyTime;
        itemNetData.nExpiryTime = nExpiryTime;
        itemNetData.nLimitNumber = nLimitNumber;
        itemNetData.nIsUsing = isUsing;

        if (CharacterManager.Instance().GetMaster() != null)
        {
            CharacterManager.Instance().GetMaster().AddEquipItem(itemNetData);
        }
    }

    public static void DeleteLoseEquip(byte[] data, MonoBehaviour script)
    {
        // The master is fetched before decoding, and each item below is disabled or deleted on it
        // only when it exists.
        Master master = CharacterManager.Instance().GetMaster();
        SocketMessage.ReceiveBegin(data);
        ushort loseShopCount = (ushort)SocketMessage.ReceiveShort();
        int dirsableCount = 0;
        // Each listed ID is looked up in the shop; gold/exp card items are deleted outright, every
        // other type is marked disabled and counted.
        for (int i = 0; i < loseShopCount; i++)
        {
            uint nItemID = SocketMessage.ReceiveUint();
            ShopItem Node = ShopManager.Instance().GetShopDataByShopID(nItemID);
            if (Node == null)
            {
                return;
            }
            if (Node.mItemType != EItemType.IT_CARD_GOLD_EXP)
            {
                ShopManager.Instance().AddDisableShop(nItemID);
                dirsableCount++;

                if (master != null)
                {
                    master.DisabledEquipItem(nItemID);
                }
            }
            else
            {
                if (master != null)
                {
                    master.DeleteEquipItem(nItemID);
                }
            }
        }
        SocketMessage.ReceiveEnd();

        // Any disabled item sets the disabled-dress flag and, once the guide is finished and the
        // hall is current, opens the expired-items UI; a list with only cards or no entries clears
        // the flag.
        if (dirsableCount > 0)
        {
            ShopManager.Instance().bHaveDisableDress = true;
            HallScene hallScene = SceneManager.Instance().GetCurScene() as HallScene;
            if (hallScene != null && GuideManager.Instance().IsGuideFinish())
            {
                hallScene.CreateExpiredUI();
            }
        }
        else
        {
            ShopManager.Instance().bHaveDisableDress = false;
        }
    }

    //开启mysticstone2
    public static void OnOpenMysticstone2(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        // The byte is only logged; opening the second stone always sets its value to 0 on the
        // master and the UI.
        byte ID = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();
        Debug.Log("OnOpenMysticstone2 " + ID);

        Master master = CharacterManager.Instance().GetMaster();
        if (master)
        {
            master.nMysticStone2 = 0;
        }
        SkillUIModel skillModel = script as SkillUIModel;
        if (skillModel)
        {
            skillModel.SetGem2(0);
        }
    }

    //mysticstone 使用次数
    public static void OnMysticstoneNumUpdate(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        // The use count is read as a short and cast to ushort before reaching the master and the
        // skill UI.
        ushort ID = (ushort)SocketMessage.ReceiveShort();
        SocketMessage.ReceiveEnd();

        Master master = CharacterManager.Instance().GetMaster();
        if (master)
        {
            master.nMysticStoneUseNum = ID;
        }
        SkillUIModel skillModel = script as SkillUIModel;
        if (skillModel)
        {
            skillModel.SetGemNum(ID);
        }
    }

    public static void ONScDelShopAskfor(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);

        uint nAskforID = SocketMessage.ReceiveUint();
        string strSenderName = SocketMessage.ReceiveString();
        string strOtherName = SocketMessage.ReceiveString();

        SocketMessage.ReceiveEnd();

        // The request is removed by sender name, other name and request ID together.
        ChatManager.Instance().DeleteShopAskfor(strSenderName, strOtherName, nAskforID);
    }

    public static void OnSendSysmsg(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);

        // Layout: start time, message text, then the system message ID.
        uint stime = SocketMessage.ReceiveUint();
        string ssysmg = SocketMessage.ReceiveString();
        uint nSysID = SocketMessage.ReceiveUint();

        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("=====SC_SEND_SYSMSG=====Msg[{0}] ID[{1}]", ssysmg, nSysID));

        // 系统消息
        PrivateChatdata privateChatdata = new PrivateChatdata();
        // Two records are made: a chat entry flagged as system and named by string 56, and a
        // SystemMsg keyed by ID that SC_DEL_SYSMSG and SC_MODIFY_SYSMSG later act on.
        privateChatdata.mAccountID = nSysID;
        privateChatdata.mStrName = StringManager.Instance().Get(56);
        privateChatdata.mStrChatData = ssysmg;
        privateChatdata.mTime = stime;
        privateChatdata.bSysMasg = true;
        ChatManager.Instance().AddSystemMsgByPrivataData(privateChatdata);
        //更新公共系统信息表
        SystemMsg systemmsg = new SystemMsg();
        systemmsg.nMsgID = nSysID;
        systemmsg.nBeginTime = stime;
        systemmsg.strSysMsg = ssysmg;
        ChatManager.Instance().AddSystemMsg(nSysID, systemmsg);

        // ChatModel and RoomUIModel are checked separately, so either kind of script shows the new
        // message.
        if (null != script)
        {
            ChatModel model = script as ChatModel;
            if (null != model)
            {
                model.AddSysMsg(privateChatdata);
            }
            RoomUIModel model1 = script as RoomUIModel;
            if (null != model1)
            {
                model1.AddSystemMessage(privateChatdata.mStrName, ssysmg);
            }

        }
    }

    public static void OnScUpdateItemExpiry(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);

        uint nItemID = SocketMessage.ReceiveUint();
        int nExpiryTime = SocketMessage.ReceiveInt();
        int nLimitNumber = SocketMessage.ReceiveInt();

        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("----------ID[{0}] Time[{1}] Count[{2}]", nItemID, nExpiryTime, nLimitNumber));

        // Expiry and limit are updated on the master's item first, then on the pack UI when the
        // script is a PackModel.
        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
            master.UpdateEquipExpiry(nItemID, nExpiryTime, nLimitNumber);
        }

        PackModel uiModel = script as PackModel;
        if (uiModel != null)
        {
            uiModel.UpdateEquipmentISDisable(nItemID, nExpiryTime, nLimitNumber);
        }
    }

    public static void OnInitServerTime(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint serverTime = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        // The uint server time is handed over unchanged.
        TimeManager.Instance().UpdateServerTime(serverTime);
    }

    public static void OnSingleMap(byte[] data, MonoBehaviour script)
    {
        // The payload is not read; this protocol only logs an error.
        Debug.LogError("Error - single map should not receive map id!");
    }

    public static void OnRankData(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        byte bgameMode = SocketMessage.ReceiveByte();
        ushort icount = (ushort)SocketMessage.ReceiveShort();
        // A zero count decodes nothing and leaves SkillManager's previous rank data untouched;
        // otherwise each entry is name, rank, score.
        if (icount > 0)
        {
            LeaderRankData[] rankDataList = new LeaderRankData[icount];
            for (int i = 0; i < icount; i++)
            {
                rankDataList[i].name = SocketMessage.ReceiveString();
                rankDataList[i].nRank = SocketMessage.ReceiveUint();
                rankDataList[i].nScore = SocketMessage.ReceiveUint();
            }
            SkillManager.Instance().SetRankData(rankDataList, bgameMode);
        }
        SocketMessage.ReceiveEnd();
    }

    public static void OnPhysicalPower(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint timer = SocketMessage.ReceiveUint();
        byte power = SocketMessage.ReceiveByte();
        ushort buynum = (ushort)SocketMessage.ReceiveShort();
        SocketMessage.ReceiveEnd();

        Master master = CharacterManager.Instance().GetMaster();
        if (master)
        {
            // Power time, power and buy count all replace the master's values.
            master.nPowerTime = timer;
            master.nPower = power;
            master.nEnergyBuyNum = buynum;
        }
    }

    public static void OnRoomChat(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint ID = SocketMessage.ReceiveUint();
        string msg = SocketMessage.ReceiveString();
        SocketMessage.ReceiveEnd();

        // The message is filtered before any checks, then dropped without a script, without a
        // master, or when it is the master's own.
        ChatManager.Instance().MsgFilter(ref msg);

        if (script == null)
        {
            return;
        }

        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            return;
        }
        if (master.GetAccountID() == ID)
        {
            return;
        }

        RoomUIModel model = script as RoomUIModel;
        if (model == null)
        {
            return;
        }
        model.AddOtherChat(ID, msg);
    }

    public static void OnReceiveDayGift(byte[] data, MonoBehaviour script)
    {
        Debug.Log(string.Format("=====daily Reward OnReceiveDayGift OK"));
        // No payload is read; the daily reward state is updated directly.
        RandomRewardMgr.Instance().UpdateDailyReward();
    }

    public static void OnScBroadcastReadyGame(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint speeds = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        // The value named speeds is used as an account ID; the ready state is set to 1 on that
        // character before the UI check, so it updates even without a room UI.
        Player player = CharacterManager.Instance().GetCharacter(speeds) as Player;
        if (player != null)
        {
            player.SetPlayerReadyGame(1);
        }

        if (script == null)
        {
            return;
        }
        RoomUIModel roomModel = script as RoomUIModel;
        if (roomModel == null)
        {
            return;
        }
        roomModel.PlayerReadyGame(speeds);
    }

    public static void OnScBroadcastCancelGame(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint nAccountID = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        // Cancelling mirrors the ready broadcast: the character's state goes to 0 first, then a
        // RoomUIModel is told.
        Player player = CharacterManager.Instance().GetCharacter(nAccountID) as Player;
        if (player != null)
        {
            player.SetPlayerReadyGame(0);
        }

        if (script == null)
        {
            return;
        }
        RoomUIModel roomModle = script as RoomUIModel;
        if (roomModle == null)
        {
            return;
        }
        roomModle.PlayerCancelGame(nAccountID);
    }

    public static void OnScSysWarningReady(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint setimer = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        if (script == null)
        {
            return;
        }
        RoomUIModel roomModel = script as RoomUIModel;
        if (roomModel == null)
        {
            return;
        }
        // The warning time is passed to the room UI only when a RoomUIModel script is present.
        roomModel.WarningReadyGame(setimer);
    }

    public static void OnGetOutRoom(byte[] data, MonoBehaviour script)
    {
        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
            // The payload is not read; the master is only flagged as put out of the game.
            master.bGetOutGame = true;
        }
    }

    public static void OnAppPayResult(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        byte byType = SocketMessage.ReceiveByte();
        string strResult = SocketMessage.ReceiveString();
        SocketMessage.ReceiveEnd();
    }

    public static void OnDiamonSellInfo(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        // The count is a byte, so at most 255 price entries; each is a float price, two uints and
        // two strings.
        byte count = SocketMessage.ReceiveByte();
        List<PayInfo> listInfo = new List<PayInfo>();
        for (int i = 0; i < count; i++)
        {
            PayInfo node = new PayInfo();
            node.fRMBPrice = SocketMessage.ReceiveFloat();
            node.nDiamond = SocketMessage.ReceiveUint();
            node.nResend = SocketMessage.ReceiveUint();
            node.itemAppName = SocketMessage.ReceiveString();
            node.itemName = SocketMessage.ReceiveString();
            listInfo.Add(node);
        }
        SocketMessage.ReceiveEnd();

        // The whole decoded list replaces the pay information in PayMgr.
        PayMgr.Instance().UpdateMasterPayInfo(listInfo);

        Debug.Log(string.Format("=====PayInfo size [{0}]", count));
    }

    /// <summary>
    /// 服务器反馈的唯一支付订单号
    /// </summary>
    /// <param name="data"></param>
    /// <param name="script"></param>
    public static void OnScPayOrderID(byte[] data, MonoBehaviour script)
    {
        Debug.Log("服务器反馈支付订单号 is run");
        SocketMessage.ReceiveBegin(data);
        string sOrderID = SocketMessage.ReceiveString();
        SocketMessage.ReceiveEnd();

        // 轉播
        PayUIModel Model = script as PayUIModel;
        // The order ID goes to a PayUIModel script when present; the platform check below runs
        // independently of it.
        if (Model != null)
        {
            Debug.Log("SetPayOrderID is will run");
            Model.SetPayOrderID(sOrderID);
        }
        if (BaseCfgMgr.Instance().mPlatfromId == "108")//553设备
        {
            PayMgr.Instance().mPayModel.Show553PayView(sOrderID);
        }
        
    }

    public static void OnPPTokenKey(byte[] data, MonoBehaviour script)
    {
        byte nResult;
        uint keyState = 0;
        SocketMessage.ReceiveBegin(data);
        nResult = SocketMessage.ReceiveByte();
        // The key state uint is only present when the result is 1; for any other result it is not
        // read and stays 0.
        if (nResult == 1)
        {
            keyState = SocketMessage.ReceiveUint();
        }
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("Server notice PP Token_key result[{0}] status[{1}]", nResult, keyState));

        LoginModel Model = script as LoginModel;
        if (Model != null)
        {
            Model.OnPPTokenKey(nResult, keyState);
        }
        else
        {
            Debug.LogError(string.Format("LoginModel is null"));
        }
    }

    public static void On553AndroidKey(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        byte nResult = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("Android 553 keyResult[{0}]", nResult));
        // 轉播
        LoginModel Model = script as LoginModel;
        if (Model != null)
        {
            // The one-byte verification result is forwarded to a LoginModel script.
            Model.On553AndroidTokenKey(nResult);
        }
    }

    /// <summary>
    /// 领取新手引导奖励
    /// </summary>
    /// <param name="data"></param>
    /// <param name="script"></param>
    public static void OnGetGuideReward(byte[] data, MonoBehaviour script)
    {
        // The payload is empty, but the begin/end pair is still called before the guide gifts are
        // dressed.
        SocketMessage.ReceiveBegin(data);
        SocketMessage.ReceiveEnd();
        Debug.Log("OnGetGuideReward");
        GuideManager.Instance().DressGifts();
    }

    public static void OnScExpression(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint speeds = SocketMessage.ReceiveUint();
        byte index = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();

        RoomUIModel roomModel = script as RoomUIModel;
        if (roomModel != null)
        {
            // The first value is the account ID and the byte selects the expression shown in the
            // room UI.
            roomModel.OnSCNoticeExpression(speeds, index);
        }
    }

    /// <summary>
    /// 增加体力
    /// </summary>
    /// <param name="data"></param>
    /// <param name="script"></param>
    public static void OnUpdateBuyEnergy(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        SocketMessage.ReceiveEnd();

        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            Debug.LogError("master null");
            return;
        }
        // The payload is empty; receipt alone resets the master's energy purchase count to 0.
        master.nEnergyBuyNum = 0;
    }

    /// <summary>
    /// 主线任务
    /// </summary>
    /// <param name="data"></param>
    public static void OnScTaskMain(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint taskID = SocketMessage.ReceiveUint();
        byte state = SocketMessage.ReceiveByte();
        uint value = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        Debug.Log(string.Format("=====MainTaskID[{0}] state[{1}] Value[{2}]", taskID, state, value));

        // Task ID, state and value are passed straight to TaskMgr.
        TaskMgr.Instance().SC_TASK_MAIN(taskID, state, value);
    }

    /// <summary>
    /// 随机任务
    /// </summary>
    /// <param name="data"></param>
    public static void OnScTaskRandom(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        short count = SocketMessage.ReceiveShort();
        List<TaskData> list1 = new List<TaskData>();
        for (int i = 0; i < count; i++)
        {
            // Each entry is marked as a random task and read as ID, state byte, value, reward
            // byte; the list goes to TaskMgr whole.
            TaskData node = new TaskData();
            node.bMainTask = false;
            node.nTaskID = SocketMessage.ReceiveUint();
            node.nTaskState = SocketMessage.ReceiveByte();
            node.nTaskValue = SocketMessage.ReceiveUint();
            node.nTaskReward = SocketMessage.ReceiveByte();
            list1.Add(node);
        }
        SocketMessage.ReceiveEnd();

        TaskMgr.Instance().SC_TASK_RANDOM(list1);
    }

    /// <summary>
    /// 随机任务全部完成
    /// </summary>
    /// <param name="data"></param>
    public static void OnScTaskTotalReward(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint addGold = SocketMessage.ReceiveUint();
        uint addExp = SocketMessage.ReceiveUint();
        uint addRmb = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        Debug.Log(string.Format("=====AllRandom Task Complate"));

        // The gold, experience and RMB rewards are passed in the order read.
        TaskMgr.Instance().SC_TASK_TOTAL_REWARD(addGold, addExp, addRmb);
    }

    /// <summary>
    /// 请求任务次数
    /// </summary>
    /// <param name="data"></param>
    /// <param name="script"></param>
    public static void OnScTaskResetCount(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        ushort taskCount = (ushort)SocketMessage.ReceiveShort();
        SocketMessage.ReceiveEnd();

        // The ushort reset count replaces TaskMgr's value.
        TaskMgr.Instance().mResetCount = taskCount;
    }

    public static void OnScSendServerTime(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        float fTime = SocketMessage.ReceiveFloat();
        uint time = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        // A float time comes before a uint time; both are passed to TimeManager in that order.
        TimeManager.Instance().OnScSendServerTime(fTime, time);
    }

    /// <summary>
    /// 单机模式复活
    /// </summary>
    public static void OnSingleGameReliveSuccess(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        byte nTrackIndex = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();

        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
            // The controller is fetched with GetComponent here, not through GetController as in
            // most handlers, and receives the track index.
            MasterGameController ctrl = master.gameObject.GetComponent<MasterGameController>();
            if (ctrl != null)
            {
                ctrl.OnReliveSuccess(nTrackIndex);
            }
        }
    }

    /// <summary>
    /// 小米 session 验证结果返回
    /// </summary>
    public static void OnXiaoMiSession(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        byte cResult = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("Android OnXiaoMiSession Result[{0}]", cResult));
        // 轉播
        LoginModel Model = script as LoginModel;
        // The verification result byte is forwarded to a LoginModel script.
        if (Model != null)
        {
            Model.OnXiaoMiSession(cResult);
        }
    }

    public static void OnUCAndroidSession(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        // A short state and a uint ID are read and forwarded to a LoginModel script.
        ushort state = (ushort)SocketMessage.ReceiveShort();
        uint ucID = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("Android OnUCAndroidSession state[{0}] ucID[{1}]", state, ucID));
        // 轉播
        LoginModel Model = script as LoginModel;
        if (Model != null)
        {
            Model.OnUCAndroidSession(state, ucID);
        }
    }

    /// <summary>
    /// 活动信息返回数据
    /// </summary>
    /// <param name="data"></param>
    /// <param name="script"></param>
    public static void OnActiveInfo(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        ushort allNum = (ushort)SocketMessage.ReceiveShort();
        List<ActiveInfoNode> list1 = new List<ActiveInfoNode>();
        for (int i = 0; i < allNum; i++)
        {
            // Each entry is seven fields: type, object type byte, begin and end time, name,
            // description and a signed value.
            ActiveInfoNode node = new ActiveInfoNode();
            node.nActiveType = SocketMessage.ReceiveUint();
            node.nActiveObjType = SocketMessage.ReceiveByte();
            node.beginTime = SocketMessage.ReceiveUint();
            node.endTime = SocketMessage.ReceiveUint();
            node.name = SocketMessage.ReceiveString();
            node.description = SocketMessage.ReceiveString();
            node.nActiveValue = SocketMessage.ReceiveInt();
            list1.Add(node);
        }
        SocketMessage.ReceiveEnd();
        ActiveMgr.Instance().SetActiveInfo(list1);
    }

    public static void OnGetMapIDs(byte[] data, MonoBehaviour script)
    {
        // Single speed mode builds its roads locally in OnEnterRoom, so here the message is
        // rejected before the payload is opened.
        if (CharacterManager.Instance().GetMaster().nGameMode == (int)GameMode.GAME_MODE_SPEED_ONE)
        {
            Debug.LogError("Error - single speed mode should not receive map id!");
            return;
        }
        SocketMessage.ReceiveBegin(data);
        short roadNum = SocketMessage.ReceiveShort();
        // Zero or a negative road count closes the reader and logs; nothing is appended.
        if (roadNum <= 0)
        {
            SocketMessage.ReceiveEnd();
            Debug.LogError(string.Format("Road id is error in db! nMapNumber = [{0}]", roadNum));
            return;
        }
        if (roadNum > 0)
        {
            // Each road is a pair of uints, first ID then random ID, appended after the single
            // pair OnEnterRoom seeded.
            uint[] firstIDs = new uint[roadNum];
            uint[] randomIDs = new uint[roadNum];
            for (int i = 0; i < roadNum; i++)
            {
                firstIDs[i] = SocketMessage.ReceiveUint();
                randomIDs[i] = SocketMessage.ReceiveUint();
            }
            RoadManager.Instance().AppendRoad(firstIDs, randomIDs);
        }
        SocketMessage.ReceiveEnd();
    }

    public static void OnUpdateLogInfo(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        ushort count = (ushort)SocketMessage.ReceiveShort();

        List<UpdateLogInfoNode> list = new List<UpdateLogInfoNode>();

        // Each update-log entry is a title and a description string; the list goes to UpdateLogMgr
        // after the reader closes.
        for (int i = 0; i < count; i++)
        {
            UpdateLogInfoNode node = new UpdateLogInfoNode();
            node.title = SocketMessage.ReceiveString();
            node.description = SocketMessage.ReceiveString();
            list.Add(node);
        }

        SocketMessage.ReceiveEnd();
        UpdateLogMgr.Instance().SetUpdateLogInfo(list);
    }
    public static void OnScCardRewardInfo(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        ushort count = (ushort)SocketMessage.ReceiveShort();

        for (int i = 0; i < count; ++i)
        {
            uint nIconID = SocketMessage.ReceiveUint();
            uint nScore = SocketMessage.ReceiveUint();
            uint nRule = SocketMessage.ReceiveUint();
            uint nTime = SocketMessage.ReceiveUint();

            // Each card reward is pushed to RandomRewardMgr as soon as it is read, before the
            // reader is closed.
            RandomRewardMgr.Instance().UpdatePlayerReward(nIconID, nScore, nRule, nTime);
        }
        SocketMessage.ReceiveEnd();
    }
    public static void OnSearchFriendInfo(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        ushort nNum = (ushort)SocketMessage.ReceiveShort();
        List<UserInfoNode> listInfo = new List<UserInfoNode>();
        for (int i = 0; i < nNum; ++i)
        {
            UserInfoNode Node = new UserInfoNode();
            // Each search result is name, level, sex, account; results reach only a SearchFriendUI
            // script.
            Node.sName = SocketMessage.ReceiveString();
            Node.byLevel = SocketMessage.ReceiveByte();
            Node.bySex = SocketMessage.ReceiveByte();
            Node.nAccountID = SocketMessage.ReceiveUint();
            listInfo.Add(Node);
        }
        SocketMessage.ReceiveEnd();
        SearchFriendUI searchFriendUI = script as SearchFriendUI;
        if (searchFriendUI != null)
        {
            searchFriendUI.OnReceiveServerData(listInfo);
        }
    }

    public static void OnScFriendSearch(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        short Size = (short)SocketMessage.ReceiveShort();
        Dictionary<string, FriendRoomData> newDic = new Dictionary<string, FriendRoomData>();

        for (int i = 0; i < Size; i++)
        {
            FriendRoomData roomNode = new FriendRoomData();
            roomNode.nAccount = SocketMessage.ReceiveUint();
            roomNode.strName = SocketMessage.ReceiveString();
            roomNode.bSex = SocketMessage.ReceiveByte();
            roomNode.bLevel = SocketMessage.ReceiveByte();
            roomNode.nRoomID = SocketMessage.ReceiveUint();
            // Rooms are keyed by friend name with Dictionary.Add, which throws ArgumentException
            // if the server sends the same name twice.
            newDic.Add(roomNode.strName, roomNode);
        }
        SocketMessage.ReceiveEnd();

        RoomForFriendMgr.Instance().UpdateFriendRoomDataList(newDic);
    }

    /// <summary>
    /// 被邀请者收到这个协议，认为对方成功被邀请
    /// </summary>
    /// <param name="data"></param>
    /// <param name="script"></param>
    public static void OnScFriendInviteSuccess(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        string strName = SocketMessage.ReceiveString();
        SocketMessage.ReceiveEnd();
        // The invited friend's name is added to the invite cooldown list.
        RoomForFriendMgr.Instance().AddOneFriendToCDList(strName);
        Debug.Log(string.Format("=====A-1---OnScFriendInviteSuccess [{0}]", strName));
    }

    /// <summary>
    /// 被邀请的好友正在游戏中 -- fail
    /// </summary>
    /// <param name="data"></param>
    /// <param name="script"></param>
    public static void OnScInvitedFailMessage(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        string strName = SocketMessage.ReceiveString();
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("=====A-2=OnScInvitedFailMessage [{0}]", strName));
        // The name of the friend who is in a game is passed to the invite manager as a failed
        // invitation.
        RoomForFriendMgr.Instance().InvitedFailForFriendGaming(strName);
    }

    /// <summary>
    /// 被邀请的好友拒绝 -- fail
    /// </summary>
    /// <param name="data"></param>
    /// <param name="script"></param>
    public static void OnScFriendInviteRefusal(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        string strName = SocketMessage.ReceiveString();
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("=====OnScFriendInviteRefusal [{0}]", strName));
        // The name of the friend who refused is passed to the invite manager as a failed
        // invitation.
        RoomForFriendMgr.Instance().InvitedFailForFriendRefuse(strName);
    }

    /// <summary>
    /// 通知被邀请者谁邀请他 -- 被邀请协议
    /// </summary>
    /// <param name="data"></param>
    /// <param name="script"></param>
    public static void OnScFriendInvite(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        BeInvitedData node = new BeInvitedData();
        node.nAccount = SocketMessage.ReceiveUint();
        node.strName = SocketMessage.ReceiveString();
        node.nRoomID = SocketMessage.ReceiveUint();
        // The cooldown start is stamped with the local Time.time at receipt, not a server time.
        node.fCDTime = Time.time;
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("=====OnScFriendInvite Acc[{0}] Name[{1}] RoomID[{2}]", node.nAccount, node.strName, node.nRoomID));
        // Invitations received while the guide is unfinished are dropped.
        if (GuideManager.Instance().IsGuideFinish())
        {
            RoomForFriendMgr.Instance().UpdateBeInvitedData(node.nAccount, node);
        }
    }

    public static void UpdateAgreeFailMessage(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);

        uint nAccountID = SocketMessage.ReceiveUint();

        SocketMessage.ReceiveEnd();

        InvitedMessage model = script as InvitedMessage;
        if (model != null)
        {
            // The failed agreement's account reaches only an InvitedMessage script.
            model.UpdateAgreeFailMessage(nAccountID);
        }
        Debug.Log(string.Format("=====B---UpdateAgreeFailMessage [{0}]", nAccountID));
    }

    //角色信息
    public static void OnScPlayerInfo(byte[] data)
    {
        PersonalInfo personalobj = new PersonalInfo();
        SocketMessage.ReceiveBegin(data);
        personalobj.mnAccountID = SocketMessage.ReceiveUint();
        personalobj.mbLevel = SocketMessage.ReceiveByte();
        personalobj.mstrName = SocketMessage.ReceiveString();
        personalobj.mSex = SocketMessage.ReceiveByte();
        personalobj.mbHeadIconNum = SocketMessage.ReceiveShort();
        personalobj.nSingleGameNum = SocketMessage.ReceiveUint();
        personalobj.nHistoryMaxScore = SocketMessage.ReceiveUint();
        personalobj.nHistoryComboScore = SocketMessage.ReceiveUint();
        personalobj.nHistoryDistance = SocketMessage.ReceiveUint();
        personalobj.nHistoryMultiplayer = SocketMessage.ReceiveUint();
        personalobj.nHistorySuccessNum = SocketMessage.ReceiveUint();
        // Losses are derived, not sent: multiplayer games minus wins, e.g. 10 games and 7 wins
        // give 3.
        personalobj.mHistoryFailNum = personalobj.nHistoryMultiplayer - personalobj.nHistorySuccessNum;

        // The win ratio is wins over games, e.g. 7 of 10 gives 0.7; zero games give 0 instead of
        // dividing by zero.
        if (personalobj.nHistoryMultiplayer > 0)
        {
            personalobj.mfOdds = (float)personalobj.nHistorySuccessNum * 1.0f / ((float)personalobj.nHistoryMultiplayer * 1.0f);
        }
        else
        {
            personalobj.mfOdds = 0.0f;
        }
        // The remaining bonus fields follow in a fixed order, all as uints, before the four race
        // counters.
        personalobj.mnMeiliValue = SocketMessage.ReceiveUint();
        personalobj.mfAddExp = SocketMessage.ReceiveUint();
        personalobj.mfAddGold = SocketMessage.ReceiveUint();
        personalobj.mfAddSpeed = SocketMessage.ReceiveUint();
        personalobj.mfAddSoul = SocketMessage.ReceiveUint();
        personalobj.mfSkillAddCombo = SocketMessage.ReceiveUint();
        personalobj.mfSkillAddSpeed = SocketMessage.ReceiveUint();
        personalobj.mfSkillAddShouyi = SocketMessage.ReceiveUint();
        personalobj.mfFuwenAddSpeed = SocketMessage.ReceiveUint();
        personalobj.mnFuwenAddMonster = SocketMessage.ReceiveUint();
        personalobj.mfFuwenAddExp = SocketMessage.ReceiveUint();
        personalobj.mfFuwenAddGold = SocketMessage.ReceiveUint();
        //赛车
        personalobj.mRaceAllNum = SocketMessage.ReceiveUint();
        personalobj.mRaceWinNum = SocketMessage.ReceiveUint();
        personalobj.mRaceFenceAllNum = SocketMessage.ReceiveUint();
        personalobj.mRaceFenceMax = SocketMessage.ReceiveUint();
      
        SocketMessage.ReceiveEnd();
        // The race ratio is computed after the reader closes, e.g. 4 wins of 16 races give 0.25,
        // and 0 races give 0.
        if (personalobj.mRaceAllNum > 0)
        {
            personalobj.mfRaceOdds = (float)personalobj.mRaceWinNum * 1.0f / ((float)personalobj.mRaceAllNum * 1.0f);
        }
        else
        {
            personalobj.mfRaceOdds = 0.0f;
        }

        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
            // The finished record is stored on the master under the account ID it describes.
            master.UpdatePersonalInfo(personalobj.mnAccountID, personalobj);
        }
    }

    /// <summary>
    /// 关卡数据
    /// </summary>
    /// <param name="data"></param>
    public static void SC_CHECK_POINT(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        ushort count = (ushort)SocketMessage.ReceiveShort();
        Dictionary<ushort, StageData> stageDic = new Dictionary<ushort, StageData>();
        for (int i = 0; i < count; i++)
        {
            StageData stage = new StageData();
            // Each stage is a short ID and three bytes; stages are keyed by ID with
            // Dictionary.Add, which throws if an ID repeats.
            stage.nStageID = (ushort)SocketMessage.ReceiveShort();
            stage.nStageState = SocketMessage.ReceiveByte();
            stage.nStageStars = SocketMessage.ReceiveByte();
            stage.nStageRank = SocketMessage.ReceiveByte();
            stageDic.Add(stage.nStageID, stage);
        }
        SocketMessage.ReceiveEnd();
        // The full dictionary replaces StageMgr's stage data after decoding.
        StageMgr.Instance().InitStageData(stageDic);
    }

    /// <summary>
    /// 关卡数据更新
    /// </summary>
    /// <param name="data"></param>
    public static void SC_CHECK_POINT_UPDATE(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        StageData stage = new StageData();
        stage.nStageID = (ushort)SocketMessage.ReceiveShort();
        stage.nStageState = SocketMessage.ReceiveByte();
        stage.nStageStars = SocketMessage.ReceiveByte();
        stage.nStageRank = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();
        // A single stage record with the same four fields updates one entry in StageMgr.
        StageMgr.Instance().UpdateStageData(stage);
    }

    /// <summary>
    /// 关卡星级奖励信息
    /// </summary>
    /// <param name="data"></param>
    public static void SC_CHECK_POINT_AWARD_INFO(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        ushort nStars = (ushort)SocketMessage.ReceiveShort();
        uint nAward = (ushort)SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("=====SC_CHECK_POINT_AWARD_INFO Stars[{0}] Award[{1}]", nStars, nAward));
        // Star count and award value are logged and then handed to StageMgr as the initial reward
        // state.
        StageMgr.Instance().InitStageStarsRewardData(nStars, nAward);
    }

    /// <summary>
    /// 关卡星级奖励更新
    /// </summary>
    /// <param name="data"></param>
    public static void SC_CHECK_POINT_AWARD_UPDATE(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        ushort nStars = (ushort)SocketMessage.ReceiveShort();
        uint nAward = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("=====SC_CHECK_POINT_AWARD_UPDATE Stars[{0}] Award[{1}]", nStars, nAward));
        // The update carries the same star and award pair as the info message.
        StageMgr.Instance().UpdateStageRewardData(nStars, nAward);
    }

    /// <summary>
    /// 关卡游戏开始
    /// </summary>
    /// <param name="data"></param>
    public static void OnPVEGameStart(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        uint nStartTime = SocketMessage.ReceiveUint();
        ushort nStageID = (ushort)SocketMessage.ReceiveShort();
        uint nStageParam = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        // The stage and start time are stored before the scene check, so they are kept even when
        // the PVE scene is not current.
        StageMgr.Instance().UpdateCurEnterStage(nStageID, nStageParam);
        TimeManager.Instance().m_StartTime = nStartTime;
        PVEGameScene scene = SceneManager.Instance().GetCurScene() as PVEGameScene;
        if (scene == null)
        {
            Debug.LogError("收到服务器通知游戏开始协议，获取PVEGameScene对象 为空!");
            return;
        }
        scene.StartGame(nStageID, nStageParam);
    }

    /// <summary>
    /// 当前关卡信息
    /// </summary>
    /// <param name="data"></param>
    public static void SC_CHECKPOINT_INFO(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        ushort nStageID = (ushort)SocketMessage.ReceiveShort();
        uint nParam1 = SocketMessage.ReceiveUint();
        string strParam1 = SocketMessage.ReceiveString();
        uint nParam2 = SocketMessage.ReceiveUint();
        string strParam2 = SocketMessage.ReceiveString();
        uint nParam3 = SocketMessage.ReceiveUint();
        string strParam3 = SocketMessage.ReceiveString();
        uint nParam4 = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        // The fields alternate uint and string three times, then end with a fourth uint; all eight
        // go to StageMgr in that order.
        StageMgr.Instance().UpdateCurStageInfo(nStageID, nParam1, strParam1, nParam2, strParam2, nParam3, strParam3, nParam4);
    }

    /// <summary>
    /// 关卡游戏结算
    /// </summary>
    /// <param name="data"></param>
    public static void SC_GAME_RESULT_PVE(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        uint nResult1 = SocketMessage.ReceiveUint();
        byte bResult2 = SocketMessage.ReceiveByte();
        byte bResult3 = SocketMessage.ReceiveByte();
        ushort nResult4 = (ushort)SocketMessage.ReceiveShort();
        uint nResult5 = SocketMessage.ReceiveUint();
        uint nResult6 = SocketMessage.ReceiveUint();
        byte bResult7 = SocketMessage.ReceiveByte();
        byte bResult8 = SocketMessage.ReceiveByte();
        uint nResult9 = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        // The nine result values are passed positionally and only while a PVEGameScene is current.
        PVEGameScene scene = SceneManager.Instance().GetCurScene() as PVEGameScene;
        if (scene != null)
        {
            scene.UpdateStageResult(nResult1, bResult2, bResult3, nResult4, nResult5, nResult6, bResult7, bResult8, nResult9);
        }
    }

    /// <summary>
    /// 激活码奖励返回
    /// </summary>
    /// <param name="data"></param>
    /// <param name="script"></param>
    public static void SC_ACTIVATION_KEY(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        byte result = SocketMessage.ReceiveByte();
        ushort count = (ushort)SocketMessage.ReceiveShort();
        List<ActivationReward> rewardList = new List<ActivationReward>();
        for (int i = 0; i < count; i++)
        {
            ActivationReward reward = new ActivationReward();
            reward.nRewardType = SocketMessage.ReceiveUint();
            reward.nRewardCount = SocketMessage.ReceiveUint();
            reward.nTime = SocketMessage.ReceiveUint();
            rewardList.Add(reward);
            Debug.Log(string.Format("Type[{0}] ID[{1}] Time[{2}]", reward.nRewardType, reward.nRewardCount, reward.nTime));
        }
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("=====SC_ACTIVATION_KEY Result[{0}] Size[{1}]", result, count));

        // RandomRewardMgr gets the rewards and result before any UI, and an ActiveUIModel script
        // is then told the result.
        RandomRewardMgr.Instance().InitActivationReward(rewardList, result);
        ActiveUIModel model = script as ActiveUIModel;
        if (model != null)
        {
            model.UpdateActivationResult(result);
        }
    }

    public static void SC_CP_CONFIG(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);

        ushort count = (ushort)SocketMessage.ReceiveShort();
        for (int i = 0; i < count; i++)
        {
            StageBoosInfo obj = new StageBoosInfo();

            // Each boss record is a short ID followed by ten uints, and it is stored in StageMgr
            // as soon as it is read.
            obj.nBoosID = (ushort)SocketMessage.ReceiveShort();
            obj.nBoosLife = SocketMessage.ReceiveUint();
            obj.nBoosMove = SocketMessage.ReceiveUint();
            obj.nBoosDodgeAttack = SocketMessage.ReceiveUint();
            obj.nBoosAttackTime = SocketMessage.ReceiveUint();
            obj.nBoosOneAttackCount = SocketMessage.ReceiveUint();
            obj.nBoosOneAttackInterval = SocketMessage.ReceiveUint();
            obj.nBoosThrowItem = SocketMessage.ReceiveUint();
            obj.nBoosThrowID1 = SocketMessage.ReceiveUint();
            obj.nBoosThrowID2 = SocketMessage.ReceiveUint();
            obj.nBoosSecindKillID = SocketMessage.ReceiveUint();

            StageMgr.Instance().UpdateBossData(obj.nBoosID, obj);
        }
        SocketMessage.ReceiveEnd();
    }

    /// <summary>
    /// 服务器删除系统消息
    /// </summary>
    /// <param name="data"></param>
    public static void SC_DEL_SYSMSG(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        uint nID = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        // The system message is removed from history by its ID.
        ChatManager.Instance().DeleteSystemMsgByHistory(nID);
    }

    /// <summary>
    /// 服务器修改系统消息
    /// </summary>
    /// <param name="data"></param>
    public static void SC_MODIFY_SYSMSG(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        uint nMsgID = SocketMessage.ReceiveUint();
        uint procTime = SocketMessage.ReceiveUint();
        string strConent = SocketMessage.ReceiveString();
        SocketMessage.ReceiveEnd();
        // ID, time and new text are passed to ChatManager in that order.
        ChatManager.Instance().ModifyOneSysMessage(nMsgID, procTime, strConent);
    }

    /// <summary>
    /// 强化配置
    /// </summary>
    /// <param name="data"></param>
    public static void SC_ATTEFFECT_CONFIG(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);

        ushort count = (ushort)SocketMessage.ReceiveShort();

        for (int i = 0; i < count; ++i)
        {
            WeaponCfg cfg = new WeaponCfg();
            // Each uint is cast to int; with the default unchecked conversion a value above
            // int.MaxValue wraps, e.g. 4294967295 becomes -1.
            cfg.cfg_AttEffectID = (int)SocketMessage.ReceiveUint();
            cfg.cfg_BaseDamage = (int)SocketMessage.ReceiveUint();
            cfg.cfg_DamageUpgradeLvMod = (int)SocketMessage.ReceiveUint();
            cfg.cfg_CritRatioLvMod = (int)SocketMessage.ReceiveUint();
            cfg.cfg_CritDamageMod = (int)SocketMessage.ReceiveUint();
            cfg.cfg_CritDamageLvMod = (int)SocketMessage.ReceiveUint();
            StageMgr.Instance().UpdateWeaponCfg(cfg.cfg_AttEffectID, cfg);
        }
        SocketMessage.ReceiveEnd();
    }

    //首充奖励
    public static void SC_FRIST_RECHAGE_REWARD(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);

        ushort count = (ushort)SocketMessage.ReceiveShort();

        List<FirstAward> listFirst = new List<FirstAward>();
        for (int i = 0; i < count; ++i)
        {
            FirstAward obj = new FirstAward();
            obj.mAwardType = SocketMessage.ReceiveByte();
            obj.mAwardID = SocketMessage.ReceiveUint();
            obj.mAwardCD = SocketMessage.ReceiveUint();
            obj.mAwardLimit = SocketMessage.ReceiveByte();
            obj.mAwardDesc = SocketMessage.ReceiveString();
            listFirst.Add(obj);
        }
        // The first-recharge flag follows the variable-length award list, so the whole list must
        // be read first.
        byte isFirst = SocketMessage.ReceiveByte();

        SocketMessage.ReceiveEnd();

        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
            // The flag and the award list are set on the master together.
            master.bFirstRechargeGive = isFirst;
            master.InitFirstAward(listFirst);
        }
    }

    //请求领取首充奖励返回
    public static void SC_FRIST_RECHAGE_REWARD_REQUEST(byte[] data)
    {
        //'0'表示成功  '1'表示首充已领取
        SocketMessage.ReceiveBegin(data);
        byte bResult = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();

        // Any non-zero result forces the master's flag to 1; result 0 leaves the flag as it was.
        if (bResult > 0)
        {
            Master master = CharacterManager.Instance().GetMaster();
            if (master != null)
            {
                //保留首充状态为 1
                master.bFirstRechargeGive = 1;
            }
        }
        HallScene hallScene = SceneManager.Instance().GetCurScene() as HallScene;
        if (hallScene != null)
        {
            // The hall scene, when current, gets the raw result byte.
            hallScene.UpdateFirstAwardGet(bResult);
        }
    }
    //兑换金币配置数据
    public static void SC_RMB_EXCHAGE_GOLD_CONFIG(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);

        ushort count = (ushort)SocketMessage.ReceiveShort();
        List<GoldData> list = new List<GoldData>();
        for (int i = 0; i < count; i++)
        {
            GoldData obj = new GoldData();
            // Each exchange option is a type byte and three uints; the list replaces the master's
            // gold config.
            obj.bType = SocketMessage.ReceiveByte();
            obj.nRmb = SocketMessage.ReceiveUint();
            obj.nGold = SocketMessage.ReceiveUint();
            obj.nPercent = SocketMessage.ReceiveUint();
            list.Add(obj);
        }
        SocketMessage.ReceiveEnd();

        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
            master.UpdateGoldCfgData(list);
        }
    }
    //兑换请求返回
    public static void SC_EXCHAGE_GOLD(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        //0：兑换成功，1：钻石不足，  2：兑换次数达到当天上限，3：兑换次数达到本月上限
        byte isResult = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();
        ConvertGold uiComm = script as ConvertGold;
        if (uiComm != null)
        {
            // The result byte reaches only a ConvertGold script.
            uiComm.UpdateResult(isResult);
        }
    }

    public static void SC_TONGBU_SESSION(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        // The session result is a signed short passed to a LoginModel script.
        short isResult = SocketMessage.ReceiveShort();
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("=====TB SC_TONGBU_SESSION Result[{0}]", isResult));
        // 处理
        LoginModel Model = script as LoginModel;
        if (Model != null)
        {
            Model.SC_TONGBU_SESSION_Result(isResult);
        }
    }

    //'手机360' 根据Token换用户信息返回
    public static void SC_360_ANDROID_RESPONS_TOKEN_LOGIN(byte[] data, MonoBehaviour script)
    {
        Debug.Log("SC_360_ANDROID_RESPONS_TOKEN_LOGIN is  run 1");
        SocketMessage.ReceiveBegin(data);
        string szjsonData = SocketMessage.ReceiveString();
        string sz360Id = SocketMessage.ReceiveString();

        string sz360URL = SocketMessage.ReceiveString();
        SocketMessage.ReceiveEnd();
        Debug.Log(" id360 = " + sz360Id);
        Debug.Log(" url = " + sz360URL);
        // 登录请求返回的数据
        LoginModel Model = script as LoginModel;
        if (Model != null)
        {
            // The three strings are forwarded to a LoginModel script in the order read.
            Model.ResponsAccessToken(szjsonData, sz360Id, sz360URL);
        }
    }

    // '手机360’刷新accesstoken返回
    public static void SC_360_ANDROID_RESPONS_TOKEN_UPDATE(byte[] data, MonoBehaviour script)
    {
        Debug.Log("SC_360_ANDROID_RESPONS_TOKEN_LOGIN is  run 1");
        SocketMessage.ReceiveBegin(data);
        string szjsonData = SocketMessage.ReceiveString();
        SocketMessage.ReceiveEnd();

        // The refreshed token JSON goes to the pay model without any script check.
        PayMgr.Instance().mPayModel.OnReciveNewToken(szjsonData);
    }

    public static void SC_SHOP_ITEMINFO(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);

        ushort count = (ushort)SocketMessage.ReceiveShort();
        for (int i = 0; i < count; i++)
        {
            uint nItemID = SocketMessage.ReceiveUint();
            byte nOffState = SocketMessage.ReceiveByte();
            ushort nOffValue = (ushort)SocketMessage.ReceiveShort();
            // Each entry is item ID, state byte and a short value, applied to ShopManager as it is
            // read.
            ShopManager.Instance().UpdateShopItemData(nItemID, nOffState, nOffValue);
        }

        byte result = SocketMessage.ReceiveByte();

        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("=====Result[{0}] Size[{1}]", result, count));
        // Result 1 opens the mall in the hall scene and hides the waiting UI; any other result
        // leaves the waiting UI as it is.
        if (result == 1)
        {
            HallScene hall = SceneManager.Instance().GetCurScene() as HallScene;
            if (hall != null)
            {
                hall.OpenMallUI();
            }
            SceneManager.Instance().ShowWaitingUI(false);
        }
    }

    public static void SC_SHOP_REFRESH(byte[] data, MonoBehaviour script)
    {
        // The payload is not read; only a MallUIModel script is told to refresh.
        MallUIModel uimodel = script as MallUIModel;
        if (uimodel != null)
        {
            uimodel.SC_SHOP_REFRESH();
        }
    }

    public static void SC_FUNCTION_LIST(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint allFun = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        // The uint is a FunctionList bit mask; only the gearbox-defence bit is tested, and this
        // handler only ever sets the flag to true, so a cleared bit leaves the earlier value.
        FunctionList fun = (FunctionList)allFun;
        if ((fun & FunctionList.FUNC_DEFENSE_GEARBOX) == FunctionList.FUNC_DEFENSE_GEARBOX)
        {
            TimeManager.Instance().m_IsDEFENSE_GEARBOX_On = true;
        }
    }

    public static void SC_AGREE_ASKFOR_FAIL(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint nAskforID = SocketMessage.ReceiveUint();
        uint nAgreeID = SocketMessage.ReceiveUint();
        uint nNotAgreeID = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        ChatModel chatmodel = script as ChatModel;
        if (chatmodel != null)
        {
            // The request ID and the two account IDs reach only a ChatModel script.
            chatmodel.Update_SC_AGREE_ASKFOR_FAIL(nAskforID, nAgreeID, nNotAgreeID);
        }
    }

    /// <summary>
    /// 苹果平台 支付成功返回订单号
    /// </summary>
    /// <param name="data"></param>
    public static void SC_APP_PAY_SUC(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        string containNO = SocketMessage.ReceiveString();
        SocketMessage.ReceiveEnd();
        // The paid order number is passed for deletion only when a pay model exists.
        if (PayMgr.Instance().mPayModel != null)
        {
            //返回有一条订单号数据，游戏服务器做好业务逻辑交易成功后，需要js去掉存储中相对订单号数据
            PayMgr.Instance().mPayModel.DeleteAppstorePaySuccessBillNO(containNO);
        }

    }
    /// <summary>
    /// 请求反馈奖励
    /// </summary>
    /// <param name="data"></param>
    public static void SC_REQUEST_FEEDBACK_DATA(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        uint nMoney = SocketMessage.ReceiveUint();
        uint nDiamond = SocketMessage.ReceiveUint();
        uint nGetOK = SocketMessage.ReceiveUint();//0:表示接收数据完成可以领取，1：已领取
        SocketMessage.ReceiveEnd();

        // 关闭等待界面
        SceneManager.Instance().ShowWaitingUI(false);

        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
            master.UpdataRechargeReward(nMoney, nDiamond, nGetOK);
        }
    }

    /// <summary>
    /// 领取水晶后的反馈
    /// </summary>
    /// <param name="data"></param>
    public static void SC_RECEIVE_FEEDBACK_DATA(byte[] data)
    {
        // 关闭等待界面
        SceneManager.Instance().ShowWaitingUI(false);

        // No payload is read; the waiting UI is closed and the master's recharge reward is marked
        // as collected.
        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            return;
        }

        master.UpdateRmbRechargeGetOK(1);//0:表示接收数据完成可以领取，1：已领取
    }

    /// <summary>
    /// 等级奖励
    /// </summary>
    /// <param name="data"></param>
    /// <param name="script"></param>
    public static void SC_REQUEST_LV_GIFT(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        byte lv = SocketMessage.ReceiveByte();
        string gifts = SocketMessage.ReceiveString();
        SocketMessage.ReceiveEnd();

        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
            // A non-empty gift string records the level on the master; an empty one sets -1.
            if (gifts != string.Empty)
            {
                master.getGiftNeedLevel = lv;
            }
            else
            {
                master.getGiftNeedLevel = -1;
            }
        }

        // RewardLevelItem and LeveLGiftUIScript are checked independently, and the hall button
        // animation is updated whenever the hall is current.
        RewardLevelItem item = script as RewardLevelItem;
        if (item != null)
        {
            item.OnReciveLevelGift(gifts, lv);
        }
        LeveLGiftUIScript lvGiftUI = script as LeveLGiftUIScript;
        if (lvGiftUI != null)
        {
            lvGiftUI.OnReciveLevelGift(gifts, lv);
        }

        HallScene hallScene = SceneManager.Instance().GetCurScene() as HallScene;
        if (hallScene != null)
        {
            hallScene.OnSetLvGiftBtnAni();
        }
    }

    public static void CS_LOADING_FINISH(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        uint uiAccountID = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("=====PL[{0}] LoadOK", uiAccountID));

        // The loaded state is set only for characters that are not the master; this pairs with
        // OnEnterRoom marking every player as not loaded.
        Player player = CharacterManager.Instance().GetCharacter(uiAccountID) as Player;
        if (player == null)
        {
            return;
        }
        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            return;
        }

        if (uiAccountID == master.GetAccountID())
        {
            return;
        }
        player.UpdatePlayerLoadState(true);
    }

    /// <summary>
    /// 好友上线，服务器下发
    /// </summary>
    /// <param name="data"></param>
    public static void SC_FRIEND_ONLINE(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        byte nAward = SocketMessage.ReceiveByte();
        byte ResetAward = SocketMessage.ReceiveByte();
        byte FriendAwardNum = SocketMessage.ReceiveByte();
        string strName = SocketMessage.ReceiveString();
        SocketMessage.ReceiveEnd();

        // The three bytes and the friend name are passed to FriendMgr in the order read.
        FriendMgr.Instance().UpdateFriendOnlineAwardNum(nAward, ResetAward, FriendAwardNum, strName);
    }

    /// <summary>
    /// 好友上下线信息,来自SC_FRIEND_ONLINE
    /// </summary>
    /// <param name="data"></param>
    public static void SC_FRIEND_ONLINE_AWARD_INFO(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        ushort count = (ushort)SocketMessage.ReceiveShort();

        List<FriendOnlineAward> listInfo = new List<FriendOnlineAward>();
        for (int i = 0; i < count; ++i)
        {
            // Each award entry is seven fields: head ID, sex, name, level, intimacy, award type
            // byte and award value.
            FriendOnlineAward obj = new FriendOnlineAward();
            obj.nHeadID = SocketMessage.ReceiveUint();
            obj.nSex = SocketMessage.ReceiveByte();
            obj.strName = SocketMessage.ReceiveString();
            obj.nLevel = SocketMessage.ReceiveByte();
            obj.nIntimate = SocketMessage.ReceiveUint();
            obj.bAwardType = SocketMessage.ReceiveByte();
            obj.nAward = SocketMessage.ReceiveUint();
            listInfo.Add(obj);
        }
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("=====SC_FRIEND_ONLINE_AWARD_INFO size[{0}]", count));
        FriendMgr.Instance().UpdateSC_FRIEND_ONLINE_AWARD_INFO(listInfo);
    }

    public static void SC_GET_FRIEND_ONLINE_AWARD(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        string strName = SocketMessage.ReceiveString();
        byte nResult = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("=====SC_GET_FRIEND_ONLINE_AWARD Name[{0}] Result[{1}]", strName, nResult));
        // Friend name and result byte are passed to FriendMgr.
        FriendMgr.Instance().UpdateFriendOnlineAwardGetSuccess(strName, nResult);
    }

    /// <summary>
    /// 次数刷新
    /// </summary>
    public static void SC_RESET_FRIEND_ONLINE_AWARD(byte[] data)
    {
        Debug.Log(string.Format("=====SC_RESET_FRIEND_ONLINE_AWARD----"));
        // No payload is read; FriendMgr resets its award counts.
        FriendMgr.Instance().SC_RESET_FRIEND_ONLINE_AWARD();
    }

    public static void SC_FRIEND_INTIMATE(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        string strName = SocketMessage.ReceiveString();
        uint nQin = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("=====SC_FRIEND_INTIMATE Name[{0}] Qin[{1}]", strName, nQin));
        string strQinNum = string.Empty;
        string strQinName = string.Empty;
        uint confNum = 0;
        // FriendMgr fills the intimacy text by ref, and string 216 is formatted with the friend's
        // name and that text.
        FriendMgr.Instance().GetFriendIntimateNameColourMaxValue(nQin, ref strQinNum, ref strQinName, ref confNum);
        string strmsg = StringManager.Instance().Get(216);
        strmsg = string.Format(strmsg, strName, strQinNum);

        // The notice is stored as a system message with account ID 0 and string 56 as its name.
        PrivateChatdata privateChatdata = new PrivateChatdata();
        privateChatdata.mAccountID = 0;
        privateChatdata.mStrName = StringManager.Instance().Get(56);
        privateChatdata.mStrChatData = strmsg;
        ChatManager.Instance().AddSystemMsgByPrivataData(privateChatdata);
    }

    public static void SC_SPEED_GAME_TIME_OVER(byte[] data, MonoBehaviour script)
    {
        // The current state manager is used only if it is a RaceGameStateManager; in any other
        // state the timeout is ignored.
        RaceGameStateManager manager = BaseStateManager.Instance() as RaceGameStateManager;
        if (manager)
        {
            manager.OnServerTimeout();
        }
    }

    /// <summary>
    /// 除了主人公的玩家失败
    /// </summary>
    /// <param name="data"></param>
    /// <param name="script"></param>
    public static void SC_SPEED_GAME_FAIL(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint nAccountID = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        // The eliminated account goes to the race state manager, if that is the current state
        // manager.
        RaceGameStateManager manager = BaseStateManager.Instance() as RaceGameStateManager;
        if (manager)
        {
            manager.OnServerPlayerElimination(nAccountID);
        }
    }

    /// <summary>
    /// 提速
    /// </summary>
    /// <param name="data"></param>
    /// <param name="script"></param>
    public static void SC_CROSSED_ADD_SPEED(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        uint nAccount = SocketMessage.ReceiveUint();
        ushort cMultiple = (ushort)SocketMessage.ReceiveShort();
        SocketMessage.ReceiveEnd();

        // The account and the speed multiplier reach the race state manager only when it is
        // current.
        RaceGameStateManager manager = BaseStateManager.Instance() as RaceGameStateManager;
        if (manager)
        {
            manager.OnServerPlayerChangeSpeed(nAccount, cMultiple);
        }
    }

    /// <summary>
    /// 结算
    /// </summary>
    /// <param name="data"></param>
    /// <param name="script"></param>
    public static void SC_SPEED_GAME_SETTLEMENT(byte[] data, MonoBehaviour script)
    {
        SocketMessage.ReceiveBegin(data);
        // Unlike OnGameOver's (account, speed) pairs, this layout sends the four speeds first and
        // then the four players, followed by six more values.
        uint nFirstSpeeds = SocketMessage.ReceiveUint();
        uint nSecondSpeeds = SocketMessage.ReceiveUint();
        uint nThridSpeeds = SocketMessage.ReceiveUint();
        uint nFourthSpeeds = SocketMessage.ReceiveUint();
        uint nFirstPlayer = SocketMessage.ReceiveUint();
        uint nSecondPlayer = SocketMessage.ReceiveUint();
        uint nThridPlayer = SocketMessage.ReceiveUint();
        uint nFourthPlayer = SocketMessage.ReceiveUint();
        uint nUseMaxCrosssID = SocketMessage.ReceiveUint();
        uint nAddRMB = SocketMessage.ReceiveUint();
        ushort nAddExpNumber = (ushort)SocketMessage.ReceiveShort();
        ushort nAddGoldNumber = (ushort)SocketMessage.ReceiveShort();
        uint iExp = SocketMessage.ReceiveUint();
        uint iCoin = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();
        RaceGameStateManager manager = BaseStateManager.Instance() as RaceGameStateManager;
        if (manager)
        {
            // All fourteen values are forwarded in read order.
            manager.OnServerResult(nFirstSpeeds, nSecondSpeeds, nThridSpeeds, nFourthSpeeds, nFirstPlayer, nSecondPlayer, nThridPlayer, nFourthPlayer, nUseMaxCrosssID, nAddRMB, nAddExpNumber, nAddGoldNumber, iExp, iCoin);
        }
    }

    /// <summary>
    /// 退出游戏(当与主人公对战时)
    /// </summary>
    /// <param name="data"></param>
    /// <param name="script"></param>
    public static void SC_BREAKOFFSETTLEMENT(byte[] data, MonoBehaviour script)
    {
        Debug.Log("收到竞速中玩家退出游戏协议");
        SocketMessage.ReceiveBegin(data);
        uint nAccountID = SocketMessage.ReceiveUint();
        uint nUseMaxCrosssID = SocketMessage.ReceiveUint();
        uint iExp = SocketMessage.ReceiveUint();
        ushort nAddExpNumber = (ushort)SocketMessage.ReceiveShort();
        ushort nAddGoldNumber = (ushort)SocketMessage.ReceiveShort();
        byte cIndex = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();

        RaceGameStateManager manager = BaseStateManager.Instance() as RaceGameStateManager;
        if (manager)
        {
            // The six decoded values are forwarded in read order to the race state manager.
            manager.OnServerMasterExitGame(nAccountID, nUseMaxCrosssID, iExp, nAddExpNumber, nAddGoldNumber, cIndex);
        }
    }

    public static void SC_SEND_CONFIG(byte[] data, MonoBehaviour script)
    {
        Debug.Log("收到服务器发送的配置数据");
        SocketMessage.ReceiveBegin(data);
        uint crossAddSpeedOne = SocketMessage.ReceiveUint();
        uint crossAddSpeedMax = SocketMessage.ReceiveUint();
        uint crossAddSpeedTime = SocketMessage.ReceiveUint();
        uint eliminationtimeout = SocketMessage.ReceiveUint();

        uint afterDistance = SocketMessage.ReceiveUint();
        uint addAfterOneMap = SocketMessage.ReceiveUint();
        uint raceGameTime = SocketMessage.ReceiveUint();
        uint superSpeedID = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        // Both speed values are divided by 100 with uint division, so 250 becomes 2 and any
        // remainder is dropped.
        GameInfoCfgMgr.Instance().m_crossAddSpeedOne = crossAddSpeedOne / 100;
        GameInfoCfgMgr.Instance().m_crossAddSpeedMax = crossAddSpeedMax / 100;
        GameInfoCfgMgr.Instance().m_crossAddSpeedTime = crossAddSpeedTime;
        GameInfoCfgMgr.Instance().m_eliminationtimeout = eliminationtimeout;

        GameInfoCfgMgr.Instance().m_afterDistance = afterDistance;
        GameInfoCfgMgr.Instance().m_beforeDistance = afterDistance;
        GameInfoCfgMgr.Instance().m_addSpeedAfterOneMap = addAfterOneMap;
        GameInfoCfgMgr.Instance().m_raceGameTime = raceGameTime;

        // The remaining values are stored as sent, without scaling.
        GameInfoCfgMgr.Instance().m_superSpeedID = superSpeedID;
    }

    public static void SC_CHANGE_GAME_MODE(byte[] data, MonoBehaviour script)
    {
        Debug.Log("收到服务器通知游戏模式改变");
        SocketMessage.ReceiveBegin(data);
        byte nMode = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();

        // The new mode byte reaches only a RoomUIModel script.
        if (script != null)
        {
            RoomUIModel model = script as RoomUIModel;
            if (model != null)
            {
                model.OnServerModelChange(nMode);
            }
        }
    }

    /// <summary>
    /// 服务器通知客户端道具升级成功
    /// </summary>
    /// <param name="data"></param>
    public static void SC_ITEM_UPGRADE(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        uint itemID = SocketMessage.ReceiveUint();
        byte lv = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("=====SC_ITEM_UPGRADE ID[{0}] Lv[{1}]", itemID, lv));

        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            return;
        }

        // The waiting UI is hidden only when a master exists, then the upgrade is applied.
        SceneManager.Instance().ShowWaitingUI(false);
        master.UpdateEquipmentUpgradeSuccess(itemID, lv);
    }

    public static void SC_SEND_ITEM_ADDSPEED(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        uint nTargetAccount = SocketMessage.ReceiveUint();
        uint nTemplateID = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        // A zero account or template skips the buff; otherwise SetBuffer applies the item to the
        // target account itself.
        if (nTargetAccount > 0 && nTemplateID > 0)
        {
            SetBuffer(nTargetAccount, nTemplateID);
        }
    }

    //SC_TASK_REWARD_OK
    public static void SC_TASK_REWARD_OK(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        uint taskID = SocketMessage.ReceiveUint();
        byte state = SocketMessage.ReceiveByte();
        uint nexID = SocketMessage.ReceiveUint();
        uint nexValue = SocketMessage.ReceiveUint();
        byte nexState = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("=====Task[{0}] State[{1}] Next[{2}] Vl[{3}] St[{4}]", taskID, state, nexID, nexValue, nexState));

        // The finished task and the next task's ID, value and state are passed to TaskMgr
        // together.
        TaskMgr.Instance().SC_TASK_REWARD_OK(taskID, state, nexID, nexValue, nexState);
    }

    //SC_TASK_RANDOM_UPDATE
    public static void SC_TASK_RANDOM_UPDATE(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        uint taskID = SocketMessage.ReceiveUint();
        byte state = SocketMessage.ReceiveByte();
        uint nexValue = SocketMessage.ReceiveUint();
        SocketMessage.ReceiveEnd();

        // Task ID, state and value go to TaskMgr unchanged.
        TaskMgr.Instance().SC_TASK_RANDOM_UPDATE(taskID, state, nexValue);
    }

    //SC_TASK_RANDOM_PROGRESS
    public static void SC_TASK_RANDOM_PROGRESS(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        byte ucType = SocketMessage.ReceiveByte();
        byte ucValue = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();

        // The two progress bytes are passed to TaskMgr in the order read.
        TaskMgr.Instance().SC_TASK_RANDOM_PROGRESS(ucType, ucValue);
    }

    //SC_MONEY_ENOUGH
    public static void SC_MONEY_ENOUGH(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        byte result = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();
        // The waiting UI is hidden before the master check; the result byte goes to the master's
        // upgrade-failure event.
        SceneManager.Instance().ShowWaitingUI(false);
        Debug.Log(string.Format("=====SC_MONEY_ENOUGH=====Result[{0}]", result));
        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
            master.OnEquipmentUpgradeFailEvent(result);
        }
    }

    /// <summary>
    /// 服务器发送快速购买失败
    /// </summary>
    /// <param name="data"></param>
    public static void SC_SIMPLE_BUY_FAIL(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        byte result = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();
        // As with the money message, the waiting UI is closed first and the result byte is then
        // sent to the master's quick-buy failure event.
        SceneManager.Instance().ShowWaitingUI(false);

        Debug.Log(string.Format("=====SC_SIMPLE_BUY_FAIL=====Result[{0}]", result));
        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
            master.OnFastShoppingFailEvent(result);
        }
    }

    /// <summary>
    /// 服务器更新强化影响
    /// </summary>
    /// <param name="data"></param>
    public static void SC_WRESS_ROOM(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        uint nAccountID = SocketMessage.ReceiveUint();
        uint nkills = SocketMessage.ReceiveUint();
        uint nMultipleMonsterExperience = SocketMessage.ReceiveUint();
        uint nSoul = SocketMessage.ReceiveUint();
        uint nBounty = SocketMessage.ReceiveUint();
        uint nCDTime = SocketMessage.ReceiveUint();
        uint speeds = SocketMessage.ReceiveUint();

        SocketMessage.ReceiveEnd();
        Debug.Log(string.Format("=====SC_WRESS_ROOM==ID[{0}] Skill[{1}] Speed[{2}]", nAccountID, nBounty, nCDTime, speeds));
        // Any player with the account is updated, not only the master; the fields are the same
        // tuning values OnEnterRoom sets on the master, but in a different wire order.
        Player master = CharacterManager.Instance().GetCharacter(nAccountID) as Player;
        if (master != null)
        {
            master.nSkillCD = nCDTime;
            master.nSpeedOneKillScore = nkills;
            master.nSpeedOneGold = nBounty;
            master.nMulItemExp = nMultipleMonsterExperience;

            master.nSpeedRaito = speeds;
            master.nSoulRatio = nSoul;
        }
    }

    /// <summary>
    /// 【0:限时抢购】
    /// Itemtype:限时类型, 0:永久 1：限时 2：折扣 3：即将开始限时  4：即将开始折扣 5：限时 已结束
    /// nOffValue:折扣：2000（2000/1000=6.6折）   限时：单位 小时
    /// nOffTime:限时   有剩余时间，单位：秒
    /// nCDTime:折扣和限时 CD时间: 单位 秒
    /// 注：限时CD跟着服务器走，折扣要自己计算结束
    /// </summary>
    /// <param name="data"></param>
    public static void SC_FOREVERSALE_ITEMINFO(byte[] data)
    {
        SocketMessage.ReceiveBegin(data);
        // Discount data is reset before the count is read, so even an empty list clears the
        // previous sale state.
        ShopManager.Instance().ReSetShopOffData();
        ushort nNum = (ushort)SocketMessage.ReceiveShort();
        for (int i = 0; i < nNum; i++)
        {
            uint nItemID = SocketMessage.ReceiveUint();
            ushort nItemOffType = (ushort)SocketMessage.ReceiveShort();
            uint nOffTime = SocketMessage.ReceiveUint();
            uint nCDTime = SocketMessage.ReceiveUint();
            ShopManager.Instance().UpdateShopItemOff(nItemID, nItemOffType, nOffTime, nCDTime);
        }
        // The result byte follows the list; only result 1 triggers ShopItemOffResult.
        byte result = SocketMessage.ReceiveByte();
        SocketMessage.ReceiveEnd();

        Debug.Log(string.Format("=====SC_FOREVERSALE_ITEMINFO Size[{0}] Result[{1}]", nNum, result));
        if (result == 1)
        {
            ShopManager.Instance().ShopItemOffResult();
        }
    }
    #endregion
    #endregion
}
