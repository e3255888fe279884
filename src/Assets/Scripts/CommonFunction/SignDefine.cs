/*
 * Card reward data: a ratio per reward kind, the reward kinds, a value pair with its ratio, a
 * shown-card slot, and card kinds. CardRewardType runs from 0 to 7 and then jumps to 100 to 102,
 * so its values are not contiguous. CardType starts at 1.
 */
using UnityEngine;

public struct CardBigData
{
    public int nGoldRatio;
    public int nExpRatio;
    public int nRmbRatio;
    public int nToneRatio;
    public int nDGoldRatio;
    public int nDExpRatio;
    public int nItemRatio;
}

public enum CardRewardType
{
    CARD_REWARD_GOLD = 0,
    CARD_REWARD_EXP,
    CARD_REWARD_RMB,
    CARD_REWARD_MYSTICTONE,
    CARD_REWARD_CARDDOUBLEGOLD,
    CARD_REWARD_CARDDOUBLEEXP,
    CARD_REWARD_ITEM_MALE,
    CARD_REWARD_ITEM_FEMALE,
    CARD_REWARD_XM_HEADSET = 100,
    CARD_REWARD_XM_POWER = 101,
    CARD_REWARD_XM_PHONE = 102,
}

public struct CardRewardData
{
    public int nValue1;
    public int nValue2;
    public int nRatio;
}
/// <summary>
/// Copying this struct copies the GameObject reference, so both copies point at one card while each
/// keeps its own mShow.
/// </summary>
public struct CardShow
{
    public GameObject mCard; //翻转的时候镶嵌的卡牌
    public bool mShow; //表示是否已经显示出来了
}

public enum CardType
{
    CARD_GOLD = 1,
    CARD_EXP,
}
