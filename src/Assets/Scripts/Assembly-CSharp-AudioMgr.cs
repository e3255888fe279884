/*
 * Runs the game's sound from one component: a persistent object with 23 audio sources, a table of
 * sound IDs read from an XML config, and a cache of effect clips loaded up front. Awake starts a
 * coroutine that reads the config, loads every effect clip into mAudioClip, creates the sources
 * and then applies the saved on/off settings from PlayerPrefs. Effects are played by turning an
 * AudioType into a sound ID and a source index, then calling PlayOneShot with the cached clip.
 * Background music uses source 0 and loads its clip from Resources on each request. Callers should
 * wait for GetIsInitialized before playing anything, because most methods index m_AudioSources
 * directly.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Only one instance is meant to exist, and it is reached through Instance(); Awake starts the
/// setup coroutine, so the lists below stay empty until that coroutine has finished.
/// </summary>
public class AudioMgr : MonoBehaviour
{
    /// <summary>
    /// Public, so Unity serializes it and a value set in the Inspector replaces this default; the
    /// setup coroutine passes it to Utility.GetFilePath to find the config file.
    /// </summary>
    public string s_strMusicIDCfg = "cfg_musicid.xml";

    /// <summary>
    /// Cached by Instance() on its first call and returned on every later call.
    /// </summary>
    private static AudioMgr s_Instance;

    /// <summary>
    /// Filled once by InitBackGroundAudioSource with 23 sources in the order they were added; the
    /// code reaches them by fixed index, with 0 for background music, 2 for running, 3 for short
    /// cues, 13 for skills, 14 to 18 for item attacks and 22 for game-start voices.
    /// </summary>
    private List<AudioSource> m_AudioSources = new List<AudioSource>();

    /// <summary>
    /// Holds the sound IDs read from the config; every lookup in GetMusicIDByAudioType and the
    /// Play* methods reads from it.
    /// </summary>
    private MusicIDCfg m_MusicCfgID = new MusicIDCfg();

    /// <summary>
    /// Effect clips keyed by sound ID, filled during setup; the background and home-wait lists are
    /// not preloaded, so those IDs are never in this table.
    /// </summary>
    private Dictionary<int, AudioClip> mAudioClip = new Dictionary<int, AudioClip>();

    /// <summary>
    /// Position 0 to 6 in the seven-step silver sequence; PlaySilverEffectMusic advances it and
    /// stops advancing at 6.
    /// </summary>
    private int m_SilverEffectBeginMusicID = 0;

    /// <summary>
    /// When true, the next PlaySilverEffectMusic call takes the start branch and plays the current
    /// step without checking the time gap.
    /// </summary>
    private bool m_bIsStartSilver = true;

    /// <summary>
    /// Time passed to the previous PlaySilverEffectMusic call; each call overwrites it, so the 1.5
    /// gap is measured from the last call and not from the start of the run.
    /// </summary>
    float m_CurTime = 0.0f;

    /// <summary>
    /// Becomes true only as the last step of InitBackGroundAudioSource, after the sources exist and
    /// the settings are read.
    /// </summary>
    bool m_bIsPrepared = false;

    /// <summary>
    /// Background music plays only while this is true (PlayBackGroundMusic returns early when it is
    /// false); it is saved as 1 or 0 under the "MusicOff" key.
    /// </summary>
    bool mISBackMusicOff = true;
    /// <summary>
    /// Effects play only while this is true (PlayEffectMusic returns early when it is false); it is
    /// saved under the "SoundEffect" key.
    /// </summary>
    bool mISEffectMusic = true;

    /// <summary>
    /// Lazy singleton. The first call stores whatever KernelManager.AddKernel returns, and every
    /// later call returns that stored reference.
    /// </summary>
    public static AudioMgr Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = KernelManager.Instance().AddKernel<AudioMgr>();
        }
        return s_Instance;
    }

    /// <summary>
    /// True once setup has completed; until then m_AudioSources is empty and calls that index it
    /// directly throw.
    /// </summary>
    public bool GetIsInitialized()
    {
        return m_bIsPrepared;
    }

    /// <summary>
    /// Returns the enable flag as stored: true means background music is allowed.
    /// </summary>
    public bool GetBackGroundMusicOff()
    {
        return mISBackMusicOff;
    }

    /// <summary>
    /// Returns the effect enable flag: true means effects are allowed.
    /// </summary>
    public bool GetSoundEffectOff()
    {
        return mISEffectMusic;
    }

    /// <summary>
    /// Changes the flag and saves it at once, so the next setup run restores it; this does not stop
    /// music that is already playing.
    /// </summary>
    public void SetBackGroundMusicOff(bool bMusicOff)
    {
        mISBackMusicOff = bMusicOff;
        if (mISBackMusicOff)
            PlayerPrefs.SetInt("MusicOff", 1);
        else
            PlayerPrefs.SetInt("MusicOff", 0);
    }

    /// <summary>
    /// Changes the effect flag and saves it; this does not stop effects already playing, and
    /// StopAllEffectMusic does that.
    /// </summary>
    public void SetSoundEffectOff(bool bSoundEffect)
    {
        mISEffectMusic = bSoundEffect;
        if (mISEffectMusic)
            PlayerPrefs.SetInt("SoundEffect", 1);
        else
            PlayerPrefs.SetInt("SoundEffect", 0);
    }

    /// <summary>
    /// Turns a comma-separated config value into a list of IDs, keeping their order; for example
    /// "101,102,103" gives [101, 102, 103].
    /// </summary>
    public List<Int32> GetMusicListID(string strMusicID)
    {
            List<Int32> MusicList = new List<Int32>();

        string[] strSplit;
        // A string with no comma gives one element; an empty string gives one empty element, and
        // the conversion below then throws.
        strSplit = strMusicID.Split(',');
        for (int i = 0; i < strSplit.Length; i++)
        {
            // Convert.ToInt32 accepts spaces around a number, so "1, 2" parses, but any text that
            // is not a number throws FormatException and ends the caller.
            Int32 nCurID = Convert.ToInt32(strSplit[i]);
            MusicList.Add(nCurID);
        }

        return MusicList;
    }

    /// <summary>
    /// 背景音乐
    /// </summary>
    /// <param name="backgroundMusicType"></param>
    public void PlayBackGroundMusic(AudioType backgroundMusicType)
    {
        // Background music loops by default.
        PlayBackGroundMusic(backgroundMusicType, true);          
    }

    /// <summary>
    /// Picks an ID for the type, loads that clip into source 0 and starts it from the beginning,
    /// replacing whatever was playing there.
    /// </summary>
    public void PlayBackGroundMusic(AudioType backgroundMusicType, bool bLoop)
    {
        // Checked first so that no clip is loaded while music is switched off.
        if (!mISBackMusicOff)
            return;

        // For AD_BACKGROUND and AD_HOME this is a random pick, so calling twice may change the
        // track.
        int nMusicID = GetMusicIDByAudioType(backgroundMusicType);
        // If loading fails, source 0 keeps its old clip and is neither restarted nor given a new
        // loop setting.
        if(LoadBackGroundMusic(nMusicID))
        {               
            LoopBackGroundMusic(bLoop);            
            m_AudioSources[0].Play();
        }
    }

    /// <summary>
    /// Loads "Audio/&lt;id&gt;" from Resources each time it is called, with no caching, and puts
    /// the clip on source 0 without playing it; the return value tells the caller whether to go on.
    /// </summary>
    bool LoadBackGroundMusic(int nMusicID)
    {
        bool bResult = false;  
        string strRes = "Audio/" + nMusicID.ToString();
        AudioClip TAudiocilp = Resources.Load(strRes, typeof(AudioClip)) as AudioClip;
        // Unity objects convert to false when missing, so this is false when Resources found no
        // AudioClip at that path.
        if (TAudiocilp)
        {
            m_AudioSources[0].clip = TAudiocilp;
            bResult = true;
        }
        else
        {
            Debug.LogError("load background music id: " + nMusicID + " failed");
        }

        return bResult;
    }

    void LoopBackGroundMusic(bool bLoop)
    {
        //循环背景音乐
        m_AudioSources[0].loop = bLoop;        
    }

    /// <summary>
    /// 停止背景音乐播放
    /// </summary>
    public void StopBackGroundMusic()
    {
        // Stop is called only when something is playing; a paused source is not playing, so it is
        // left paused.
        if (m_AudioSources[0].isPlaying)
        {
            m_AudioSources[0].Stop();
        }
    }

    /// <summary>
    /// 暂停方法
    /// </summary>
    public void PauseBackGroundMusic()
    {
        // Pauses only a playing source; the no-argument PlayBackGroundMusic later calls Play on it
        // again.
        if (m_AudioSources[0].isPlaying)
        {
            m_AudioSources[0].Pause();
        }
    }

    /// <summary>
    /// 动态设置背景音乐音量
    /// </summary>
    /// <param name="fVolume"></param>
    public void SetBackGroundMusicVolume(float fVolume)
    {
        // Changes volume only for a value in (0, 1] and only while music is playing: 0.5 is
        // applied, but 0, 1.2 or any call while paused are ignored without notice.
        if (fVolume > 0 && fVolume <= 1 && m_AudioSources[0].isPlaying)
        {
            m_AudioSources[0].volume = fVolume;
        }
    }

    /// <summary>
    /// 通过声音类型获得声音ID
    /// </summary>
    /// <param name="adType"></param>
    /// <returns></returns>
    public Int32 GetMusicIDByAudioType(AudioType adType)
    {
        // Uses SEX.NORMOL, which is not MALE, so the sex-based cases below pick the second entry
        // of their pairs.
        return GetMusicIDByAudioType(adType, SEX.NORMOL);
    }

    /// <summary>
    /// Maps a sound type to an ID from the config. Types with no case, such as AD_COMBO and
    /// AD_SLIVER, return 0. The Ready and Jump groups return 0 when their list length is wrong. The
    /// other list cases index without any check and throw if the list is too short.
    /// </summary>
    public Int32 GetMusicIDByAudioType(AudioType adType, SEX nSex)
    {
        Int32 nResult = 0;

        switch (adType)
        {
            #region 公共
            case AudioType.AD_BACKGROUND:
                {
                    // Range with int arguments excludes the upper bound, so this is 0 to 99.
                    int Index = UnityEngine.Random.Range(0, 100);
                    // Example: with three IDs and Index 58, 58 % 3 = 1 picks the second ID; an
                    // empty list makes this modulo throw DivideByZeroException.
                    int mod = Index % m_MusicCfgID.nBackGroundListID.Count;
                    nResult = m_MusicCfgID.nBackGroundListID[mod];
                }
                break;

            case AudioType.AD_IMPACT_DIE:
                {
                    // The die/impact list holds at least two IDs: 0 is the die or impact sound and
                    // 1 is the motorbike impact.
                    nResult = m_MusicCfgID.nDieOrImpactMusicIDList[0];
                }
                break;

            case AudioType.AD_MOTO_IMPACT:
                {
                    nResult = m_MusicCfgID.nDieOrImpactMusicIDList[1];
                }
                break;

            case AudioType.AD_HOME:
                {
                    int Index = UnityEngine.Random.Range(0, 100);
                    int mod = Index % m_MusicCfgID.mHomeWaitListID.Count;
                    nResult = m_MusicCfgID.mHomeWaitListID[mod];
                }
                break;

            case AudioType.AD_ROLE_RUN:
                {
                    nResult = m_MusicCfgID.nRun;
                }
                break;

            case AudioType.AD_READY:
                {
                    // Both ready cues need exactly two IDs, [ready, go]; any other count leaves
                    // the result at 0.
                    if (m_MusicCfgID.nReadyGo.Count == 2)
                    {
                        nResult = m_MusicCfgID.nReadyGo[0];
                    }
                }
                break;


            case AudioType.AD_READY_GO:
                {
                    if (m_MusicCfgID.nReadyGo.Count == 2)
                    {
                        nResult = m_MusicCfgID.nReadyGo[1];
                    }
                }
                break;

            case AudioType.AD_5SECONDS1:
                {
                    nResult = m_MusicCfgID.n5Second1;
                }
                break;

            case AudioType.AD_5SECONDS2:
                {
                    nResult = m_MusicCfgID.n5Second2;
                }
                break;


            case AudioType.AD_LOSE:
                {
                    nResult = m_MusicCfgID.nLose;
                }
                break;
            case AudioType.AD_WIN:
                {
                    nResult = m_MusicCfgID.nWin;
                }
                break;
            case AudioType.AD_GAMEOVER:
                {
                    nResult = m_MusicCfgID.nGameOver;
                }
                break;
            case AudioType.AD_KILL:
                {
                    nResult = m_MusicCfgID.nKill;
                }
                break;
            case AudioType.AD_ITEM:
                {
                    nResult = m_MusicCfgID.nDaoju;
                }
                break;

            case AudioType.AD_JUMP:
                {
                    // Jump, roll, left and right share one list that must hold exactly four IDs in
                    // that order; any other count gives 0 for all four.
                    if (m_MusicCfgID.nJump.Count == 4)
                    {
                        nResult = m_MusicCfgID.nJump[0];
                    }
                }
                break;

            case AudioType.AD_ROLL:
                {
                    if (m_MusicCfgID.nJump.Count == 4)
                    {
                        nResult = m_MusicCfgID.nJump[1];
                    }
                }
                break;

            case AudioType.AD_LEFT:
                {
                    if (m_MusicCfgID.nJump.Count == 4)
                    {
                        nResult = m_MusicCfgID.nJump[2];
                    }
                }
                break;

            case AudioType.AD_RIGHT:
                {
                    if (m_MusicCfgID.nJump.Count == 4)
                    {
                        nResult = m_MusicCfgID.nJump[3];
                    }
                }
                break;

            case AudioType.AD_REBIRTH:
                {
                    nResult = m_MusicCfgID.nRebirth;
                }
                break;

            case AudioType.AD_ITEM_USE:
                {
                    nResult = m_MusicCfgID.nUseItem;
                }
                break;

            case AudioType.AD_UPLEVEL:
                {
                    nResult = m_MusicCfgID.nUplevel;
                }
                break;

            case AudioType.AD_MONSTER_DOWN:
                {
                    nResult = m_MusicCfgID.mStageMonsterDown;
                }
                break;
            #endregion
            #region 关卡玩法
            case AudioType.AD_STAGE_FIRE_UP:
                {
                    // The buff list alternates per element: fire up 0 and attack 1, lei up 2 and
                    // attack 3, wind up 4 and attack 5, so it needs at least six IDs.
                    nResult = m_MusicCfgID.mStageBuffUpOrAtt[0];
                }
                break;
            case AudioType.AD_STAGE_LEI_UP:
                {
                    nResult = m_MusicCfgID.mStageBuffUpOrAtt[2];
                }
                break;
            case AudioType.AD_STAGE_WIND_UP:
                {
                    nResult = m_MusicCfgID.mStageBuffUpOrAtt[4];
                }
                break;
            case AudioType.AD_STAGE_FIRE_ATT:
                {
                    nResult = m_MusicCfgID.mStageBuffUpOrAtt[1];
                }
                break;
            case AudioType.AD_STAGE_LEI_ATT:
                {
                    nResult = m_MusicCfgID.mStageBuffUpOrAtt[3];
                }
                break;
            case AudioType.AD_STAGE_WIND_ATT:
                {
                    nResult = m_MusicCfgID.mStageBuffUpOrAtt[5];
                }
                break;
            case AudioType.AD_STAGE_START:
                {
                    nResult = m_MusicCfgID.mStageStartMusicID;
                }
                break;
            case AudioType.AD_STAGE_BOSS_ATT:
                {
                    nResult = m_MusicCfgID.mStageBossAttMusicID;
                }
                break;
            case AudioType.AD_STAGE_BOSS_LAST:
                {
                    nResult = m_MusicCfgID.mStageBossKillMusicID;
                }
                break;
            case AudioType.AD_STAGE_BOSS_USE_BUFF:
                {
                    nResult = m_MusicCfgID.mStageBossUseBuffMusicID;
                }
                break;
            case AudioType.AD_STAGE_BOSS_TIME:
                {
                    nResult = m_MusicCfgID.mStageBossTime;
                }
                break;
            case AudioType.AD_STAGE_BOSS_KILL_HERO:
                {
                    nResult = m_MusicCfgID.mStageBossKillHero;
                }
                break;
            case AudioType.AD_STAGE_BOSS_DIE:
                {
                    nResult = m_MusicCfgID.mStageBoosDie;
                }
                break;
            case AudioType.AD_STAGE_BOSS_MOVE:
                {
                    nResult = m_MusicCfgID.mStageBossMove;
                }
                break;
            case AudioType.AD_STAGE_STARS:
                {
                    nResult = m_MusicCfgID.mStageResultStar;
                }
                break;
            case AudioType.AD_DAILY_REWARD:
                {
                    nResult = m_MusicCfgID.mStageDailyAward;
                }
                break;

            case AudioType.AD_GUIDE_1:
                {
                    // The guide cues read entries 0 to 6 of mGuideMusicID, so that list needs
                    // seven IDs.
                    nResult = m_MusicCfgID.mGuideMusicID[0];
                }
                break;

            case AudioType.AD_GUIDE_2:
                {
                    nResult = m_MusicCfgID.mGuideMusicID[1];
                }
                break;

            case AudioType.AD_GUIDE_3:
                {
                    nResult = m_MusicCfgID.mGuideMusicID[2];
                }
                break;

            case AudioType.AD_GUIDE_4:
                {
                    nResult = m_MusicCfgID.mGuideMusicID[3];
                }
                break;

            case AudioType.AD_GUIDE_5:
                {
                    nResult = m_MusicCfgID.mGuideMusicID[4];
                }
                break;

            case AudioType.AD_GUIDE_6:
                {
                    nResult = m_MusicCfgID.mGuideMusicID[5];
                }
                break;

            case AudioType.AD_GUIDE_7:
                {
                    nResult = m_MusicCfgID.mGuideMusicID[6];
                }
                break;
            #endregion
            #region 房间互动
            case AudioType.AD_ROOM_LAUGHTER:
                {
                    // Each voice pair is [male, other]; any value of nSex except MALE, NORMOL
                    // included, takes entry 1.
                    if (nSex == SEX.MALE)
                    {
                        nResult = m_MusicCfgID.mRoomExpressionLaughter[0];
                    }
                    else
                    {
                        nResult = m_MusicCfgID.mRoomExpressionLaughter[1];
                    }
                }
                break;

            case AudioType.AD_ROOM_TIAOXIN:
                {
                    if (nSex == SEX.MALE)
                    {
                        nResult = m_MusicCfgID.mRoomExpressionTiaoxin[0];
                    }
                    else
                    {
                        nResult = m_MusicCfgID.mRoomExpressionTiaoxin[1];
                    }
                }
                break;

            case AudioType.AD_ROOM_KISS:
                {
                    if (nSex == SEX.MALE)
                    {
                        nResult = m_MusicCfgID.mRoomExpressionKiss[0];
                    }
                    else
                    {
                        nResult = m_MusicCfgID.mRoomExpressionKiss[1];
                    }
                }
                break;
            #endregion
            #region 开始游戏引导
            case AudioType.AD_GAME_SKILLSPEED:
                {
                    if (nSex == SEX.MALE)
                    {
                        nResult = m_MusicCfgID.mGameSkillSpeed[0];
                    }
                    else
                    {
                        nResult = m_MusicCfgID.mGameSkillSpeed[1];
                    }
                }
                break;

            case AudioType.AD_GAME_SKILLGOLD:
                {
                    if (nSex == SEX.MALE)
                    {
                        nResult = m_MusicCfgID.mGameSkillGold[0];
                    }
                    else
                    {
                        nResult = m_MusicCfgID.mGameSkillGold[1];
                    }
                }
                break;

            case AudioType.AD_GAME_SKILLCOMBO:
                {
                    if (nSex == SEX.MALE)
                    {
                        nResult = m_MusicCfgID.mGameSkillCombo[0];
                    }
                    else
                    {
                        nResult = m_MusicCfgID.mGameSkillCombo[1];
                    }
                }
                break;

            case AudioType.AD_GAME_ZHANGAI_SPEED:
                {
                    if (nSex == SEX.MALE)
                    {
                        nResult = m_MusicCfgID.mGameZhangaiSpeed[0];
                    }
                    else
                    {
                        nResult = m_MusicCfgID.mGameZhangaiSpeed[1];
                    }
                }
                break;

            case AudioType.AD_GAME_DEFENSE_DAOJU:
                {
                    if (nSex == SEX.MALE)
                    {
                        nResult = m_MusicCfgID.mGameDefenseDaoju[0];
                    }
                    else
                    {
                        nResult = m_MusicCfgID.mGameDefenseDaoju[1];
                    }
                }
                break;

            case AudioType.AD_GAME_WIN:
                {
                    if (nSex == SEX.MALE)
                    {
                        nResult = m_MusicCfgID.mGameWinDialogue[0];
                    }
                    else
                    {
                        nResult = m_MusicCfgID.mGameWinDialogue[1];
                    }
                }
                break;

            case AudioType.AD_GAME_LOSE:
                {
                    if (nSex == SEX.MALE)
                    {
                        nResult = m_MusicCfgID.mGameLoseDialogue[0];
                    }
                    else
                    {
                        nResult = m_MusicCfgID.mGameLoseDialogue[1];
                    }
                }
                break;
            #endregion

            // Unlisted types leave the result at 0, which PlayEffectMusic plays only if 0 happens
            // to be a preloaded ID.
            default:
                break;
        }


        return nResult;
    }

    /// <summary>
    /// Returns the source used for a sound type, or null for unmapped types or before setup has
    /// created all 23 sources; PlayEffectMusic does nothing when given null.
    /// </summary>
    public AudioSource GetAudioSource(AudioType musicType)
    {
        AudioSource audiaSource = null;

        // The same 23 that setup checks for; this guard is why calls made during setup return null
        // here rather than throwing.
        if(m_AudioSources.Count != 23)
        {
            Debug.LogError(string.Format("-----AudioSources count is err",1));
            return null;
        }

        switch(musicType)
        {
            // Background and home-wait music share source 0, which LoadBackGroundMusic also fills.
            case AudioType.AD_BACKGROUND:
                {
                    audiaSource = m_AudioSources[0];
                }
                break;

            case AudioType.AD_HOME:
                {
                    audiaSource = m_AudioSources[0];
                }
                break;

            case AudioType.AD_ROLE_RUN:
                {
                    audiaSource = m_AudioSources[2];
                }
                break;

            // Source 3 carries many short cues (ready, countdown, combo, win, lose, stage start,
            // monster down); PlayOneShot lets them overlap on it.
            case AudioType.AD_READY:
                {
                    audiaSource = m_AudioSources[3];
                }
                break;


            case AudioType.AD_READY_GO:
                {
                    audiaSource = m_AudioSources[3];
                }
                break;

            case AudioType.AD_5SECONDS1:
                {
                    audiaSource = m_AudioSources[3];
                }
                break;

            case AudioType.AD_5SECONDS2:
                {
                    audiaSource = m_AudioSources[3];
                }
                break;

            // Mapped to a source, but GetMusicIDByAudioType has no AD_COMBO case and returns 0;
            // combo sounds are played through PlayComboEffectMusic.
            case AudioType.AD_COMBO:
                {
                    audiaSource = m_AudioSources[3];
                }
                break;

            case AudioType.AD_LOSE:
                {
                    audiaSource = m_AudioSources[3];
                }
                break;
            case AudioType.AD_WIN:
                {
                    audiaSource = m_AudioSources[3];
                }
                break;
            case AudioType.AD_GAMEOVER:
                {
                    audiaSource = m_AudioSources[4];
                }
                break;
            case AudioType.AD_KILL:
                {
                    audiaSource = m_AudioSources[5];
                }
                break;
            // GetMusicIDByAudioType has no case for this type either; the silver sound is played
            // through PlaySilverEffectMusic on this same source 6.
            case AudioType.AD_SLIVER:
                {
                    audiaSource = m_AudioSources[6];
                }
                break;
            case AudioType.AD_ITEM:
                {
                    audiaSource = m_AudioSources[7];
                }
                break;

            // All four movement cues share source 8.
            case AudioType.AD_JUMP:
                {
                    audiaSource = m_AudioSources[8];
                }
                break;

            case AudioType.AD_ROLL:
                {
                    audiaSource = m_AudioSources[8];
                }
                break;

            case AudioType.AD_LEFT:
                {
                    audiaSource = m_AudioSources[8];
                }
                break;

            case AudioType.AD_RIGHT:
                {
                    audiaSource = m_AudioSources[8];
                }
                break;

            case AudioType.AD_IMPACT_DIE:
                {
                    audiaSource = m_AudioSources[9];
                }
                break;

            case AudioType.AD_MOTO_IMPACT:
                {
                    audiaSource = m_AudioSources[9];
                }
                break;

            case AudioType.AD_REBIRTH:
                {
                    audiaSource = m_AudioSources[10];
                }
                break;

            case AudioType.AD_ITEM_USE:
                {
                    audiaSource = m_AudioSources[11];
                }
                break;

            case AudioType.AD_UPLEVEL:
                {
                    audiaSource = m_AudioSources[12];
                }
                break;

            case AudioType.AD_MONSTER_DOWN:
                {
                    audiaSource = m_AudioSources[3];
                }
                break;

            // Buff-up cues reuse source 7, shared with AD_ITEM and AD_ROOM_KISS.
            case AudioType.AD_STAGE_FIRE_UP:
                {
                    audiaSource = m_AudioSources[7];
                }
                break;
            case AudioType.AD_STAGE_LEI_UP:
                {
                    audiaSource = m_AudioSources[7];
                }
                break;
            case AudioType.AD_STAGE_WIND_UP:
                {
                    audiaSource = m_AudioSources[7];
                }
                break;
            case AudioType.AD_STAGE_FIRE_ATT:
                {
                    audiaSource = m_AudioSources[19];
                }
                break;
            case AudioType.AD_STAGE_LEI_ATT:
                {
                    audiaSource = m_AudioSources[19];
                }
                break;
            case AudioType.AD_STAGE_WIND_ATT:
                {
                    audiaSource = m_AudioSources[19];
                }
                break;
            case AudioType.AD_STAGE_START:
                {
                    audiaSource = m_AudioSources[3];
                }
                break;
            case AudioType.AD_STAGE_BOSS_ATT:
                {
                    audiaSource = m_AudioSources[20];
                }
                break;
            case AudioType.AD_STAGE_BOSS_LAST:
                {
                    audiaSource = m_AudioSources[20];
                }
                break;
            case AudioType.AD_STAGE_BOSS_USE_BUFF:
                {
                    audiaSource = m_AudioSources[21];
                }
                break;
            case AudioType.AD_STAGE_BOSS_TIME:
                {
                    audiaSource = m_AudioSources[4];
                }
                break;
            case AudioType.AD_STAGE_BOSS_KILL_HERO:
                {
                    audiaSource = m_AudioSources[20];
                }
                break;
            case AudioType.AD_STAGE_BOSS_DIE:
                {
                    audiaSource = m_AudioSources[20];
                }
                break;
            case AudioType.AD_STAGE_BOSS_MOVE:
                {
                    audiaSource = m_AudioSources[12];
                }
                break;
            case AudioType.AD_STAGE_STARS:
                {
                    audiaSource = m_AudioSources[5];
                }
                break;
            case AudioType.AD_DAILY_REWARD:
                {
                    audiaSource = m_AudioSources[6];
                }
                break;

            case AudioType.AD_GUIDE_1:
                {
                    audiaSource = m_AudioSources[12];
                }
                break;

            case AudioType.AD_GUIDE_2:
                {
                    audiaSource = m_AudioSources[12];
                }
                break;

            case AudioType.AD_GUIDE_3:
                {
                    audiaSource = m_AudioSources[12];
                }
                break;

            case AudioType.AD_GUIDE_4:
                {
                    audiaSource = m_AudioSources[12];
                }
                break;

            case AudioType.AD_GUIDE_5:
                {
                    audiaSource = m_AudioSources[12];
                }
                break;

            case AudioType.AD_GUIDE_6:
                {
                    audiaSource = m_AudioSources[12];
                }
                break;

            case AudioType.AD_GUIDE_7:
                {
                    audiaSource = m_AudioSources[12];
                }
                break;

            case AudioType.AD_ROOM_LAUGHTER:
                {
                    audiaSource = m_AudioSources[5];
                }
                break;
            case AudioType.AD_ROOM_TIAOXIN:
                {
                    audiaSource = m_AudioSources[6];
                }
                break;
            case AudioType.AD_ROOM_KISS:
                {
                    audiaSource = m_AudioSources[7];
                }
                break;

            // All seven game-start voice lines share source 22.
            case AudioType.AD_GAME_SKILLSPEED:
                {
                    audiaSource = m_AudioSources[22];
                }
                break;

            case AudioType.AD_GAME_SKILLGOLD:
                {
                    audiaSource = m_AudioSources[22];
                }
                break;

            case AudioType.AD_GAME_SKILLCOMBO:
                {
                    audiaSource = m_AudioSources[22];
                }
                break;

            case AudioType.AD_GAME_ZHANGAI_SPEED:
                {
                    audiaSource = m_AudioSources[22];
                }
                break;

            case AudioType.AD_GAME_DEFENSE_DAOJU:
                {
                    audiaSource = m_AudioSources[22];
                }
                break;

            case AudioType.AD_GAME_WIN:
                {
                    audiaSource = m_AudioSources[22];
                }
                break;

            case AudioType.AD_GAME_LOSE:
                {
                    audiaSource = m_AudioSources[22];
                }
                break;

            // Any other type leaves the result null.
            default:
                break;

        }
     

        return audiaSource;
    }

    /// <summary>
    /// The shared play step: it checks the effect flag, looks up the preloaded clip and plays it as
    /// a one-shot. A null source or an ID with no cached clip does nothing.
    /// </summary>
    void PlayEffectMusic(AudioSource audiosource, int nEffectID)
    {
        if (!mISEffectMusic)
            return;

        if (audiosource != null)
        {
            AudioClip audioclip = GetAudioClipByEffectMusicID(nEffectID);
            if (audioclip != null)
            {
                // Source volume also scales PlayOneShot, so resetting it here plays each effect at
                // full source volume whatever was set on it before.
                audiosource.volume = 1.0f;
                audiosource.PlayOneShot(audioclip);
            }
        }
    }

    /// <summary>
    /// Reads only the preloaded cache and never loads on demand; an unknown ID, or an ID whose load
    /// failed during setup and was stored as null, gives null.
    /// </summary>
    public AudioClip GetAudioClipByEffectMusicID(int nEffectID)
    {
        AudioClip audioClip = null;

        if (mAudioClip.ContainsKey(nEffectID))
        {
            audioClip = mAudioClip[nEffectID];
            return audioClip;
        }

        return null;
    }

    /// <summary>
    /// 银币音效
    /// </summary>
    public void SetSilverIsBegin()
    {
        // Resets the silver sequence so the next PlaySilverEffectMusic call plays step 0 again.
        m_bIsStartSilver = true;
        m_SilverEffectBeginMusicID = 0;
    }

    /// <summary>
    /// Plays a rising seven-step sound on source 5 for quick repeated calls. Trace: calls at times
    /// 0, 1, 2 play steps 0, 1, 2; further quick calls climb to step 6 and then keep repeating step
    /// 6. A call more than 1.5 after the previous one (in fTime's units) goes back to step 0.
    /// </summary>
    public void PlaySilverEffectMusic(float fTime)
    {
        // Without exactly seven IDs the method returns without a message, so no silver sound
        // plays.
        if (m_MusicCfgID.nSilverMusicIDList.Count != 7)
        {
            return;
        }

        // Start branch: plays the current step (0 after a reset) without checking the gap, then
        // advances.
        if (m_bIsStartSilver)
        {
            m_bIsStartSilver = false;
            
            m_CurTime = fTime;
            
            int nResult = m_SilverEffectBeginMusicID % 7;
            PlayEffectMusic(m_AudioSources[5], m_MusicCfgID.nSilverMusicIDList[nResult]);
            m_SilverEffectBeginMusicID++;
        }
        else
        {
            // Gap branch: a pause longer than 1.5 restarts at step 0 and sets the start flag, so
            // the next call goes through the start branch and plays step 1.
            if (fTime - m_CurTime > 1.5f)
            {               
                m_CurTime = fTime;
                m_bIsStartSilver = true;
                m_SilverEffectBeginMusicID = 0;

                int nResult = m_SilverEffectBeginMusicID % 7;
                PlayEffectMusic(m_AudioSources[5], m_MusicCfgID.nSilverMusicIDList[nResult]);
                m_SilverEffectBeginMusicID++;
            }
            else
            {                
                m_CurTime = fTime;

                // At step 6 the counter stops advancing, so every quick call after it repeats the
                // seventh ID.
                if (m_SilverEffectBeginMusicID == 6)
                {
                    int nResult = m_SilverEffectBeginMusicID % 7;
                    PlayEffectMusic(m_AudioSources[5], m_MusicCfgID.nSilverMusicIDList[nResult]);
                }
                else
                {
                    int nResult = m_SilverEffectBeginMusicID % 7;
                    PlayEffectMusic(m_AudioSources[5], m_MusicCfgID.nSilverMusicIDList[nResult]);
                    m_SilverEffectBeginMusicID++;
                }      
            }
        }
    }

    /// <summary>
    /// combo连击音效
    /// </summary>
    /// <param name="nCombo"></param>
    public void PlayComboEffectMusic(int nCombo)
    {
        // Integer division groups combos by 50: 50-99 gives 1 and the first ID, 137 gives 2 and
        // the second, 250-299 gives 5 and the fifth; below 50 or from 300 up nothing plays.
        int nIndex = nCombo / 50;
        // The list is not length-checked, so it needs at least as many IDs as the highest group
        // reached, up to five.
        switch (nIndex)
        {
            case 1:
                PlayEffectMusic(m_AudioSources[3], m_MusicCfgID.mComboMusicIDList[0]);
                break;

            case 2:
                PlayEffectMusic(m_AudioSources[3], m_MusicCfgID.mComboMusicIDList[1]);
                break;

            case 3:
                PlayEffectMusic(m_AudioSources[3], m_MusicCfgID.mComboMusicIDList[2]);
                break;

            case 4:
                PlayEffectMusic(m_AudioSources[3], m_MusicCfgID.mComboMusicIDList[3]);
                break;

            case 5:
                PlayEffectMusic(m_AudioSources[3], m_MusicCfgID.mComboMusicIDList[4]);
                break;
        }
        
    }

    /// <summary>
    /// Plays one of three skill sounds on source 13, chosen by the buffer type; other buffer types
    /// play nothing.
    /// </summary>
    public void PlaySkillEffectMusic(BufferType type)
    {
        // The list must hold exactly three IDs, in the order of the three skill cases below; any
        // other count logs an error and plays nothing.
        if(m_MusicCfgID.nSkillMusicIDList.Count != 3)
        {
            Debug.LogError(string.Format("-----nSkillMusicIDList count is err",1));
            return;
        }

        switch(type)
        {
            case BufferType.BUF_SKILL_QUMOAOYI:
                {
                    PlayEffectMusic(m_AudioSources[13], m_MusicCfgID.nSkillMusicIDList[0]);
                }
                break;

            case BufferType.BUF_SKILL_LINGHUNJUEXING:
                {
                    PlayEffectMusic(m_AudioSources[13], m_MusicCfgID.nSkillMusicIDList[1]);
                }
                break;

            case BufferType.BUF_SKILL_TANLANZHIXIN:
                {
                    PlayEffectMusic(m_AudioSources[13], m_MusicCfgID.nSkillMusicIDList[2]);
                }
                break;
        }
    }

    /// <summary>
    /// Plays an item-attack sound, with the list entry and source both chosen by the buffer type;
    /// unlisted types play nothing.
    /// </summary>
    public void PlayItemAttackEffectMusic(BufferType type)
    {
        // Exactly seven IDs are required, one per case below in the order shown.
        if(m_MusicCfgID.nItemToAttackMusicIDLiast.Count != 7)
        {
            Debug.LogError(string.Format("-----nItemToAttackMusicIDLiast count is err", 1));
            return;
        }

        // Seven cues are spread over sources 14-18: MAGNET shares 17 with QUMO and MOTO shares 16
        // with CHARM, so those pairs overlap on one source.
        switch(type)
        {
            case BufferType.BUF_TIMESTOP:
                {
                    PlayEffectMusic(m_AudioSources[14], m_MusicCfgID.nItemToAttackMusicIDLiast[0]);
                }
                break;

            case BufferType.BUF_ROLLBACK:
                {
                    PlayEffectMusic(m_AudioSources[15], m_MusicCfgID.nItemToAttackMusicIDLiast[1]);
                }
                break;

            case BufferType.BUF_CHARM:
                {
                    PlayEffectMusic(m_AudioSources[16], m_MusicCfgID.nItemToAttackMusicIDLiast[2]);
                }
                break;

            case BufferType.BUF_QUMO:
                {
                    PlayEffectMusic(m_AudioSources[17], m_MusicCfgID.nItemToAttackMusicIDLiast[3]);
                }
                break;

            case BufferType.BUF_ZHEZHAO:
                {
                    PlayEffectMusic(m_AudioSources[18], m_MusicCfgID.nItemToAttackMusicIDLiast[4]);
                }
                break;

            case BufferType.BUF_MAGNET:
                {
                    PlayEffectMusic(m_AudioSources[17], m_MusicCfgID.nItemToAttackMusicIDLiast[5]);

                }
                break;

            case BufferType.BUF_MOTO:
                {
                    PlayEffectMusic(m_AudioSources[16], m_MusicCfgID.nItemToAttackMusicIDLiast[6]);
                }
                break;
        }
    }

    /// <summary>
    /// Starts source 0 with the clip it already has. It skips the mStart flag check that the other
    /// overload makes, and it does nothing if music is already playing.
    /// </summary>
    public void PlayBackGroundMusic()
    {
        if (!m_AudioSources[0].isPlaying)
        {
            m_AudioSources[0].Play();
        }            
    }

    #region 通过type播放特效音乐
    /// <summary>
    /// Effect path for sounds that do not depend on sex: the ID and source are looked up from the
    /// same AudioType, then played through PlayEffectMusic.
    /// </summary>
    public void PlayEffectMusicByAudioType(AudioType effectMusicType)
    {
        Int32 nMusicID = GetMusicIDByAudioType(effectMusicType, SEX.NORMOL);
        AudioSource audiosource = GetAudioSource(effectMusicType);
        PlayEffectMusic(audiosource, nMusicID);
    }

    /// <summary>
    /// Same as PlayEffectMusicByAudioType, but nSex picks the male or the other entry for the voice
    /// types.
    /// </summary>
    public void PlayHeroSoundByAudioType(AudioType effectMusicType, SEX nSex)
    {
        Int32 nMusicID = GetMusicIDByAudioType(effectMusicType, nSex);
        AudioSource audiosource = GetAudioSource(effectMusicType);
        PlayEffectMusic(audiosource, nMusicID);
    }
    #endregion

    #region 特效声音播放
    /// <summary>
    /// 停止所有特效声音
    /// </summary>
    public void StopAllEffectMusic()
    {
        // Starts at 3, so sources 0 (background), 1 and 2 (running) keep playing; Stop also ends
        // one-shots in progress on the others.
        for (int i = 3; i < m_AudioSources.Count; ++i)
        {
            m_AudioSources[i].Stop();
        }
    }
    #endregion
    

    /// <summary>
    /// Setup is asynchronous, so the manager is unusable until the coroutine finishes.
    /// </summary>
    void Awake()
    {
        StartCoroutine(InitBackGroundAudioSource());
    }

    /// <summary>
    /// Setup in a fixed order: read the config, fill m_MusicCfgID, preload effect clips, create and
    /// check the 23 sources, read saved settings, then set the ready flag. Any exception on the way
    /// ends the coroutine with m_bIsPrepared still false.
    /// </summary>
    public IEnumerator InitBackGroundAudioSource()
    {
        string filePath = Utility.GetFilePath(s_strMusicIDCfg);
        string result = string.Empty;
        XmlDocument xmlDoc = new XmlDocument();
        // A path with "://" is a URL that File cannot read, so WWW fetches it and the coroutine
        // yields until the download is done.
        if (filePath.Contains("://"))
        {
            var www = new WWW (filePath);
            yield return www;
            result = www.text;
        }
        else
        {
            // Local paths are read at once, in the same frame.
            result = File.ReadAllText(filePath);
        }
        xmlDoc.LoadXml(result);
        // The root must be <RECORDS>; each child element is one record of config values.
        XmlNodeList nodel = xmlDoc.SelectSingleNode("RECORDS").ChildNodes;
        // Each record overwrites every field, so with several records only the last one takes
        // effect.
        foreach (XmlElement data in nodel)
        {
            
            // A missing element makes SelectSingleNode return null, so reading InnerText throws
            // and setup stops here.
            m_MusicCfgID.nBackGroundListID = GetMusicListID(data.SelectSingleNode("cfg_BackGroundMusicID").InnerText);
            m_MusicCfgID.mHomeWaitListID = GetMusicListID(data.SelectSingleNode("cfg_HomeWaitMusicID").InnerText);
            m_MusicCfgID.nReadyGo = GetMusicListID(data.SelectSingleNode("cfg_ReadyGoMusicID").InnerText);

            // Single-ID fields go through Convert.ToInt32, so each of these elements must hold
            // exactly one number.
            m_MusicCfgID.n5Second1 = Convert.ToInt32(data.SelectSingleNode("cfg_HomeStartMusicID").InnerText);
            m_MusicCfgID.n5Second2 = Convert.ToInt32(data.SelectSingleNode("cfg_HomeEndMusicID").InnerText);

            m_MusicCfgID.mComboMusicIDList = GetMusicListID(data.SelectSingleNode("cfg_ComboMusicID").InnerText);
            m_MusicCfgID.nKill = Convert.ToInt32(data.SelectSingleNode("cfg_KillMusicID").InnerText);
            m_MusicCfgID.nGameOver = Convert.ToInt32(data.SelectSingleNode("cfg_GameJiesuanMusicID").InnerText);
            m_MusicCfgID.nSilverMusicIDList = GetMusicListID(data.SelectSingleNode("cfg_SilverMusicID").InnerText);
            m_MusicCfgID.nDaoju = Convert.ToInt32(data.SelectSingleNode("cfg_ItemMusicID").InnerText);
            m_MusicCfgID.nJump = GetMusicListID(data.SelectSingleNode("cfg_JumpRollMusicID").InnerText);
            m_MusicCfgID.nDieOrImpactMusicIDList = GetMusicListID(data.SelectSingleNode("cfg_ImpactDieMusicID").InnerText);
            m_MusicCfgID.nRebirth = Convert.ToInt32(data.SelectSingleNode("cfg_ReBirthMusicID").InnerText);
            m_MusicCfgID.nSkillMusicIDList = GetMusicListID(data.SelectSingleNode("cfg_SkillMusicID").InnerText);
            m_MusicCfgID.nUseItem = Convert.ToInt32(data.SelectSingleNode("cfg_ItemUseMusicID").InnerText);

            m_MusicCfgID.nItemToAttackMusicIDLiast = GetMusicListID(data.SelectSingleNode("cfg_ItemAttackMusicID").InnerText);

            m_MusicCfgID.nUplevel = Convert.ToInt32(data.SelectSingleNode("cfg_UpLevelMusicID").InnerText);
            m_MusicCfgID.nLose = Convert.ToInt32(data.SelectSingleNode("cfg_GameLoseMusicID").InnerText);
            m_MusicCfgID.nWin = Convert.ToInt32(data.SelectSingleNode("cfg_GameWinMusicID").InnerText);
            m_MusicCfgID.nRun = Convert.ToInt32(data.SelectSingleNode("cfg_RoleRunMusicID").InnerText);

            m_MusicCfgID.mStageBuffUpOrAtt = GetMusicListID(data.SelectSingleNode("cfg_StageBuffUpOrAtt").InnerText);
            m_MusicCfgID.mStageStartMusicID = Convert.ToInt32(data.SelectSingleNode("cfg_StageStartMusicID").InnerText);
            m_MusicCfgID.mStageBossAttMusicID = Convert.ToInt32(data.SelectSingleNode("cfg_StageBossAttMusicID").InnerText);
            m_MusicCfgID.mStageBossKillMusicID = Convert.ToInt32(data.SelectSingleNode("cfg_StageBossKillMusicID").InnerText);
            m_MusicCfgID.mStageBossUseBuffMusicID = Convert.ToInt32(data.SelectSingleNode("cfg_StageBossUseBuffMusicID").InnerText);
            m_MusicCfgID.mStageBossTime = Convert.ToInt32(data.SelectSingleNode("cfg_StageBossTime").InnerText);

            m_MusicCfgID.mStageBossKillHero = Convert.ToInt32(data.SelectSingleNode("cfg_StageBossKillHero").InnerText);
            m_MusicCfgID.mStageBoosDie = Convert.ToInt32(data.SelectSingleNode("cfg_StageBoosDie").InnerText);
            m_MusicCfgID.mStageBossMove = Convert.ToInt32(data.SelectSingleNode("cfg_StageBossMove").InnerText);
            m_MusicCfgID.mStageResultStar = Convert.ToInt32(data.SelectSingleNode("cfg_StageResultStar").InnerText);

            m_MusicCfgID.mStageDailyAward = Convert.ToInt32(data.SelectSingleNode("cfg_StageDailyAward").InnerText);
            m_MusicCfgID.mStageMonsterDown = Convert.ToInt32(data.SelectSingleNode("cfg_StageMonsterDown").InnerText);

            m_MusicCfgID.mGuideMusicID = GetMusicListID(data.SelectSingleNode("cfg_GuideMusicID").InnerText);
            
            m_MusicCfgID.mRoomExpressionLaughter = GetMusicListID(data.SelectSingleNode("cfg_RoomExpressionLaughter").InnerText);
            m_MusicCfgID.mRoomExpressionTiaoxin = GetMusicListID(data.SelectSingleNode("cfg_RoomExpressionTiaoxin").InnerText);
            m_MusicCfgID.mRoomExpressionKiss = GetMusicListID(data.SelectSingleNode("cfg_RoomExpressionKiss").InnerText);

            m_MusicCfgID.mGameSkillSpeed = GetMusicListID(data.SelectSingleNode("cfg_GameSkillSpeed").InnerText);
            m_MusicCfgID.mGameSkillGold = GetMusicListID(data.SelectSingleNode("cfg_GameSkillGold").InnerText);
            m_MusicCfgID.mGameSkillCombo = GetMusicListID(data.SelectSingleNode("cfg_GameSkillCombo").InnerText);

            m_MusicCfgID.mGameZhangaiSpeed = GetMusicListID(data.SelectSingleNode("cfg_GameZhangaiSpeed").InnerText);
            m_MusicCfgID.mGameDefenseDaoju = GetMusicListID(data.SelectSingleNode("cfg_GameDefenseDaoju").InnerText);

            m_MusicCfgID.mGameWinDialogue = GetMusicListID(data.SelectSingleNode("cfg_GameWinDialogue").InnerText);
            m_MusicCfgID.mGameLoseDialogue = GetMusicListID(data.SelectSingleNode("cfg_GameLoseDialogue").InnerText);
        }


        // Collects every effect ID to preload, in the order below; the background and home-wait
        // lists are left out because LoadBackGroundMusic loads those clips on request.
        List<Int32> TMusicIDList = new List<int>();
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.n5Second1);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.n5Second2);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.nDaoju);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.nGameOver);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.nJump);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.nKill);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.nLose);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.nRebirth);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.nRun);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.nUplevel);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.nUseItem);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.nWin);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.nReadyGo);

        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mStageBuffUpOrAtt);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mStageStartMusicID);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mStageBossAttMusicID);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mStageBossKillMusicID);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mStageBossUseBuffMusicID);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mStageBossTime);

        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mStageBossKillHero);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mStageBoosDie);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mStageBossMove);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mStageResultStar);

        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mStageDailyAward);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mStageMonsterDown);

        //特殊队列
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.nSilverMusicIDList);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mComboMusicIDList);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.nSkillMusicIDList);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.nItemToAttackMusicIDLiast);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.nDieOrImpactMusicIDList);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mGuideMusicID);

        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mRoomExpressionLaughter);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mRoomExpressionTiaoxin);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mRoomExpressionKiss);

        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mGameSkillSpeed);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mGameSkillGold);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mGameSkillCombo);

        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mGameZhangaiSpeed);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mGameDefenseDaoju);

        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mGameWinDialogue);
        AddMusicIDToLoadAudioClipList(ref TMusicIDList, m_MusicCfgID.mGameLoseDialogue);

        // Emptied first, so the cache holds only IDs from the config just read.
        mAudioClip.Clear();

        for (int i = 0; i < TMusicIDList.Count; ++i)
        {
            string strRes = "Audio/" + TMusicIDList[i].ToString();
            // Loaded from "Audio/<id>"; a missing resource gives null, which is still stored
            // below, so later lookups also return null and play nothing.
            AudioClip TAudiocilp = Resources.Load(strRes, typeof(AudioClip)) as AudioClip;
            // IDs that appear in more than one config field are kept once, with the first load
            // winning; the duplicate loads still happen.
            if (!mAudioClip.ContainsKey(TMusicIDList[i]))
            {
                mAudioClip.Add(TMusicIDList[i], TAudiocilp);
            }
        }


        // All sources live on one object that is kept across scene loads, so playback and the
        // indices stay valid after a scene change.
        GameObject BackGroundMusic = new GameObject("Music");
        DontDestroyOnLoad(BackGroundMusic);
        
        
        //背景音乐
        BackGroundMusic.AddComponent<AudioSource>();

        // Index 1; every source after this takes the next index, matching the numbers used in
        // GetAudioSource and the Play* methods.
        BackGroundMusic.AddComponent<AudioSource>();
        //角色跑步声音
        BackGroundMusic.AddComponent<AudioSource>();
        //出现通知： 5秒            
        BackGroundMusic.AddComponent<AudioSource>();
        //游戏结算音效
        BackGroundMusic.AddComponent<AudioSource>();
        //击杀签音效
        BackGroundMusic.AddComponent<AudioSource>();
        //银币(结果页弹板声音)
        BackGroundMusic.AddComponent<AudioSource>();
        //道具音效
        BackGroundMusic.AddComponent<AudioSource>();

        //跳跃 翻滚 包括左右移动
        BackGroundMusic.AddComponent<AudioSource>();
        //死亡  打到障碍物 摩托车拦下
        BackGroundMusic.AddComponent<AudioSource>();
        //复活
        BackGroundMusic.AddComponent<AudioSource>();
        //道具使用
        BackGroundMusic.AddComponent<AudioSource>();
        //升级，经验
        BackGroundMusic.AddComponent<AudioSource>();

        //Skill
        BackGroundMusic.AddComponent<AudioSource>();
        //道具作用于弹框
        BackGroundMusic.AddComponent<AudioSource>();
        // With the source just above at index 14, this and the next three are indices 15-18, the
        // item-attack sources used by PlayItemAttackEffectMusic.
        BackGroundMusic.AddComponent<AudioSource>();
        BackGroundMusic.AddComponent<AudioSource>();
        BackGroundMusic.AddComponent<AudioSource>();
        BackGroundMusic.AddComponent<AudioSource>();

        //关卡UI音乐
        BackGroundMusic.AddComponent<AudioSource>();
        // Index 20, shared by boss attack, last hit, kill hero and boss die; 19 just above takes
        // the element attack cues, and 21 below the boss buff cue.
        BackGroundMusic.AddComponent<AudioSource>();
        BackGroundMusic.AddComponent<AudioSource>();

        //开始游戏声音
        BackGroundMusic.AddComponent<AudioSource>();

        // The code treats the order GetComponents returns as the order the sources were added, and
        // every fixed index depends on it.
        AudioSource[] audioSources = BackGroundMusic.GetComponents<AudioSource>();
        for (int i = 0; i < audioSources.Length; ++i)
        {
            // Only index 0, the background source, keeps its default playOnAwake setting.
            if (i > 0)
            {
                //不能循环播出的声音全不播放
                audioSources[i].playOnAwake = false;
            }
            m_AudioSources.Add(audioSources[i]);
        }

        // Ends setup before the saved settings are read; both flags then keep their field defaults
        // (true) and m_bIsPrepared stays false.
        if (m_AudioSources.Count != 23)
        {
            Debug.LogError("m_AudioSources null, audiolenght:" + m_AudioSources.Count);
            yield break;
        }

        //设置
        if (PlayerPrefs.HasKey("MusicOff"))
        {
            // Only a stored 0 turns music off; any other stored value, or no key at all, leaves it
            // on.
            int bremember = PlayerPrefs.GetInt("MusicOff", 0);
            if (bremember == 0)
                mISBackMusicOff = false;
            else
                mISBackMusicOff = true;

        }
        else
        {
            mISBackMusicOff = true;
        }

        if (PlayerPrefs.HasKey("SoundEffect"))
        {
            // Any positive stored value turns effects on; 0 or a negative value turns them off; no
            // key leaves them on.
            int nResult = PlayerPrefs.GetInt("SoundEffect", 0);
            if(nResult > 0)
            {
                mISEffectMusic = true;
            }
            else
            {
                mISEffectMusic = false;
            }
        }
        else
        {
            mISEffectMusic = true;
        }

        // Set last, so a true result from GetIsInitialized means the config, clips, sources and
        // settings are all in place.
        m_bIsPrepared = true;
    }

    /// <summary>
    /// Adds a single ID; the ref is not needed to add to the list but matches the list overload.
    /// </summary>
    private void AddMusicIDToLoadAudioClipList(ref List<Int32> loadList, Int32 nMusicID)
    {
        loadList.Add(nMusicID);
    }

    /// <summary>
    /// Adds a whole list in order, duplicates included; the cache loop removes those later.
    /// </summary>
    private void AddMusicIDToLoadAudioClipList(ref List<Int32> loadList, List<Int32> nMusicIDList)
    {
        for (int i = 0; i < nMusicIDList.Count; ++i)
        {
            loadList.Add(nMusicIDList[i]);
        }
    }
}
