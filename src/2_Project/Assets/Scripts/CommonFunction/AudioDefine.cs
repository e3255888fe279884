/*
 * Names the game's sound events and holds the configured music IDs for them. The event names live
 * in an enum. The IDs live in one struct whose fields are either a single int or a List<int>.
 * Nothing here links an enum member to a struct field, so that mapping is made wherever both are
 * used.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Members count up from 0 in declaration order. Inserting or reordering a member shifts every
/// later value, along with any number already stored or sent for it.
/// </summary>
public enum AudioType
    {
        AD_BACKGROUND = 0,
        AD_HOME,
        AD_ROLE_RUN,
        AD_READY,
        AD_READY_GO,
        AD_5SECONDS1,
        AD_5SECONDS2,
        AD_COMBO,
        AD_LOSE,
        AD_WIN,
        AD_GAMEOVER,
        AD_KILL,
        AD_SLIVER,
        AD_ITEM,
        AD_JUMP,
        AD_ROLL,
        AD_LEFT,
        AD_RIGHT,
        AD_IMPACT_DIE,
        AD_REBIRTH,
        AD_SKILL,
        AD_ITEM_USE,
        AD_ITEM_ATTACK,
        AD_UPLEVEL,
        AD_MOTO_IMPACT,
        AD_MONSTER_DOWN,
        AD_STAGE_FIRE_UP,
        AD_STAGE_LEI_UP,
        AD_STAGE_WIND_UP,
        AD_STAGE_FIRE_ATT, 
        AD_STAGE_LEI_ATT, 
        AD_STAGE_WIND_ATT, 
        AD_STAGE_START, 
        AD_STAGE_BOSS_ATT, 
        AD_STAGE_BOSS_LAST, 
        AD_STAGE_BOSS_USE_BUFF, 
        AD_STAGE_BOSS_TIME, 
        AD_STAGE_BOSS_KILL_HERO,
        AD_STAGE_BOSS_DIE,
        AD_STAGE_BOSS_MOVE,
        AD_STAGE_STARS,
        AD_DAILY_REWARD,
        AD_GUIDE_1,
        AD_GUIDE_2,
        AD_GUIDE_3,
        AD_GUIDE_4,
        AD_GUIDE_5,
        AD_GUIDE_6,
        AD_GUIDE_7,
        AD_ROOM_LAUGHTER,
        AD_ROOM_TIAOXIN,
        AD_ROOM_KISS,
        AD_GAME_SKILLSPEED,
        AD_GAME_SKILLGOLD,
        AD_GAME_SKILLCOMBO,
        AD_GAME_ZHANGAI_SPEED,
        AD_GAME_DEFENSE_DAOJU,
        AD_GAME_WIN,
        AD_GAME_LOSE
    };

/// <summary>
/// Because this is a struct, a default instance has null lists. Copying it copies the list
/// references, so two copies share and change the same lists, while the int fields are copied
/// separately.
/// </summary>
public struct MusicIDCfg
{
    public List<int> nBackGroundListID;
    public List<int> nReadyGo;
    public int n5Second1;
    public int n5Second2;
    public List<int> mComboMusicIDList;
    public int nKill;
    public int nGameOver;
    public List<int> nSilverMusicIDList;
    public int nDaoju;
    public List<int> nJump;
    public List<int> nDieOrImpactMusicIDList;
    public int nRebirth;
    public List<int> nSkillMusicIDList;
    public int nUseItem;
    public List<int> nItemToAttackMusicIDLiast;
    public int nUplevel;
    public int nLose;
    public int nWin;
    public List<int> mHomeWaitListID;
    public int nRun;
    public List<int> mStageBuffUpOrAtt;
    public int mStageStartMusicID;
    public int mStageBossAttMusicID;
    public int mStageBossKillMusicID;
    public int mStageBossUseBuffMusicID;
    public int mStageBossTime;
    public int mStageBossKillHero;
    public int mStageBoosDie;
    public int mStageBossMove;
    public int mStageResultStar;
    public int mStageDailyAward;
    public int mStageMonsterDown;
    public List<int> mGuideMusicID;
    public List<int> mRoomExpressionLaughter;
    public List<int> mRoomExpressionTiaoxin;
    public List<int> mRoomExpressionKiss;
    public List<int> mGameSkillSpeed;
    public List<int> mGameSkillGold;
    public List<int> mGameSkillCombo;
    public List<int> mGameZhangaiSpeed;
    public List<int> mGameDefenseDaoju;
    public List<int> mGameWinDialogue;
    public List<int> mGameLoseDialogue;
};
