/*
 * Chat channel and chat UI kinds, each numbered from zero in declaration order.
 */
using UnityEngine;

public enum ChatChannel
{
    CHAT_CHANNEL_WORLD = 0,//世界
    CHAT_CHANNEL_EXP,//经验复活
    CHAT_CHANNEL_FRIEND,//道具喇叭
    CHAT_CHANNEL_SYSTEM,    //系统公告
    CHAT_CHANNEL_PRIVATE,//私聊
};

public enum ChatUIType
{
    CHATUI_SOCIAL = 0,
    CHATUI_FRIEND,
    CHATUI_HALLUI,
};
