/*
 * Keeps a running combo count for one player and room and scores each hit. Initialize must run
 * first: it loads the score config and resets the count and the multiplier. Each UpdateCombo call
 * adds 1 for a gold hit or the current multiplier otherwise, or restarts the count if more than
 * 1.5 seconds passed since the last hit, in which case the finished run is passed to
 * SendComboCount. Skill start/end and player death also pass the current run there, change the
 * multiplier or count, and set flags that the next UpdateCombo consumes. Every write to the count
 * raises onComboUpdate, and each hit may trigger combo audio.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComboController
{
  public const int MaxDataCount = 1000;

  private ScoreConfig m_ScoreConfig = new ScoreConfig();
  private uint nMasterID;
  private uint nRoomID;

  //是否是使用技能回合连击
  private bool m_Begin_Use_SkillExorcism;
  //是否结束技能回合
  private bool m_End_Use_ShillExorcism;
  //表示主角之前已经死亡，刚刚转生  连接跟着断掉了
  private bool m_MasterWhetherDeath;
  //开始连击的个数
  private short m_ComboStartCount;
  private short _m_nComoboScore;

  /// <summary>
  /// Writes go through this setter so listeners see every value, including intermediate ones: a
  /// timed-out gold hit sets 0 and then 1, so onComboUpdate fires twice.
  /// </summary>
  public short m_nComoboScore
  {
    get
    {
      return _m_nComoboScore;
    }
    set
    {
      _m_nComoboScore = value;
      if (onComboUpdate != null)
      {
        onComboUpdate(value);
      }
    }
  }
  /// <summary>
  /// Receives the new combo count, widened from short to int.
  /// </summary>
  public delegate void ComboEvent(int v);
  public event ComboEvent onComboUpdate;
  /// <summary>
  /// Gets one entry per hit in UpdateCombo: 1 for a gold hit, 2 for any other.
  /// </summary>
  private List<byte> m_ComboList = new List<byte>();
  private Queue<byte> m_ComboQueue = new Queue<byte>();
  private int mPlayComboMusicCount;
  /// <summary>
  /// Amount a non-gold hit adds to the count. It is 1 outside a skill and is set from the skill
  /// value during one.
  /// </summary>
  private byte m_ComboRatio;
  /// <summary>
  /// Time.time of the last hit, compared against the 1.5 second window in UpdateCombo.
  /// </summary>
  private float fOldTime;

  public void Initialize(uint MasterID, uint RoomID)
  {
    fOldTime = 0;
    m_nComoboScore = 0;
    m_ComboRatio = 1;
    nMasterID = MasterID;
    nRoomID = RoomID;
    m_bIsGameOver = false;
    // Replaces the default ScoreConfig created at field initialisation; its cfg_Combo value
    // multiplies the count to give each hit's score.
    m_ScoreConfig = ItemTemplateMgr.Instance().GetScoreConfig();
  }

  public void StartUseSkill(int skillValue)
  {
    // The run up to this moment is reported with the old multiplier before the skill's multiplier
    // takes effect.
    SendComboCount(m_ComboStartCount, m_nComoboScore, m_ComboRatio);

    // The cast keeps only the low 8 bits, so a skill value of 300 becomes a multiplier of 44.
    m_ComboRatio = (byte)skillValue;
    m_ComboStartCount = m_nComoboScore;

    m_Begin_Use_SkillExorcism = true;
  }

  public void EndUseSkill()
  {
    SendComboCount(m_ComboStartCount, m_nComoboScore, m_ComboRatio);
    m_ComboRatio = 1;
    // With a count of 20, the next run is recorded as starting at 21 under multiplier 1.
    m_ComboStartCount = (short)(m_nComoboScore + 1);

    m_End_Use_ShillExorcism = true;
  }
  public void OnPlayerDeathSendCombo()
  {
    //主角死亡  提前结算下
    SendComboCount(m_ComboStartCount, m_nComoboScore, m_ComboRatio);
    //主角死亡
    m_MasterWhetherDeath = true;
    // Going through the setter tells listeners the count is 0, and the next UpdateCombo then
    // restarts the timer.
    m_nComoboScore = 0;
  }

  /// <summary>
  /// On the first hit the count is 0, so the first branch is skipped and the 200-or-less branch
  /// runs. The timer was just reset, so the gap is not over 1.5 seconds and the count rises to 1
  /// for gold or to the multiplier otherwise. For example, with multiplier 3 and count 10 within
  /// the window, the count becomes 13 and 13 × cfg_Combo is added to m_TMScore.
  /// </summary>
  public int UpdateCombo(bool bIsGold)
  {
    int iscore = 0;
    if (m_nComoboScore == 0)
    {
      fOldTime = Time.time;
      // A fresh run is recorded as starting at the multiplier, which is what a non-gold first hit
      // adds.
      m_ComboStartCount = m_ComboRatio;
    }
    if ((m_nComoboScore > 0) && (m_nComoboScore <= 100))
    {
      // After a pause longer than 1.5 seconds the run is closed: a pending skill or death flag
      // first rewrites the start, for example to 2 × count, and then the run is reported.
      if ((Time.time - fOldTime) > 1.50f)
      {
        fOldTime = Time.time;

        if (m_Begin_Use_SkillExorcism)
        {
          m_ComboStartCount = (short)(m_nComoboScore + m_nComoboScore);
          m_Begin_Use_SkillExorcism = false;
        }
        if (m_End_Use_ShillExorcism)
        {
          m_ComboStartCount = (short)(m_nComoboScore + m_nComoboScore);
          m_End_Use_ShillExorcism = false;
        }
        if (m_MasterWhetherDeath)
        {
          m_ComboStartCount = (short)(m_nComoboScore + m_nComoboScore);
          m_MasterWhetherDeath = false;
        }
        SendComboCount(m_ComboStartCount, m_nComoboScore, m_ComboRatio);

        // The new run starts with this hit alone, so the start and the count are equal: 1 for gold
        // or the multiplier otherwise.
        if (bIsGold == true)
        {
          m_nComoboScore = 0;
          m_nComoboScore++;
          m_ComboStartCount = m_nComoboScore;
        }
        else
        {
          m_nComoboScore = 0;
          m_nComoboScore += m_ComboRatio;
          m_ComboStartCount = m_nComoboScore;
        }

        iscore += (int)(m_nComoboScore * m_ScoreConfig.cfg_Combo);
        m_TMScore += iscore;

        if (bIsGold == true)
        {
          m_ComboList.Add(1);
        }
        else
        {
          m_ComboList.Add(2);
        }
      }
      else
      {
        fOldTime = Time.time;
        if (bIsGold == true)
        {
          m_nComoboScore++;
        }
        else
        {
          m_nComoboScore += m_ComboRatio;
        }

        iscore += (int)(m_nComoboScore * m_ScoreConfig.cfg_Combo);
        m_TMScore += iscore;

        if (bIsGold == true)
        {
          m_ComboList.Add(1);
        }
        else
        {
          m_ComboList.Add(2);
        }

        // Inside the window a pending flag only moves the run start to the count just reached, and
        // then clears the flag.
        if (m_Begin_Use_SkillExorcism)
        {
          m_ComboStartCount = m_nComoboScore;
          m_Begin_Use_SkillExorcism = false;
        }
        if (m_End_Use_ShillExorcism)
        {
          m_ComboStartCount = m_nComoboScore;
          m_End_Use_ShillExorcism = false;
        }
        if (m_MasterWhetherDeath)
        {
          m_ComboStartCount = m_nComoboScore;
          m_MasterWhetherDeath = false;
        }
      }
    }
    else if (m_nComoboScore <= 200)
    {
      // In this band a pending skill-start flag sets the start to count plus multiplier rather
      // than double the count.
      if ((Time.time - fOldTime) > 1.50f)
      {
        fOldTime = Time.time;

        if (m_Begin_Use_SkillExorcism)
        {
          m_ComboStartCount = (short)(m_nComoboScore + m_ComboRatio);
          m_Begin_Use_SkillExorcism = false;
        }
        if (m_End_Use_ShillExorcism)
        {
          m_ComboStartCount = (short)(m_nComoboScore + m_nComoboScore);
          m_End_Use_ShillExorcism = false;
        }
        if (m_MasterWhetherDeath)
        {
          m_ComboStartCount = (short)(m_nComoboScore + m_nComoboScore);
          m_MasterWhetherDeath = false;
        }
        SendComboCount(m_ComboStartCount, m_nComoboScore, m_ComboRatio);

        if (bIsGold == true)
        {
          m_ComboList.Add(1);
        }
        else
        {
          m_ComboList.Add(2);
        }

        if (bIsGold == true)
        {
          m_nComoboScore = 0;
          m_nComoboScore++;
          m_ComboStartCount = m_nComoboScore;
        }
        else
        {
          m_nComoboScore = 0;
          m_nComoboScore += m_ComboRatio;
          m_ComboStartCount = m_nComoboScore;
        }

        iscore += (int)(m_nComoboScore * m_ScoreConfig.cfg_Combo);
        m_TMScore += iscore;

        if (bIsGold == true)
        {
          m_ComboList.Add(1);
        }
        else
        {
          m_ComboList.Add(2);
        }
      }
      else
      {
        fOldTime = Time.time;
        if (bIsGold == true)
        {

          m_nComoboScore++;
        }
        else
        {
          m_nComoboScore += m_ComboRatio;
        }

        iscore += (int)(m_nComoboScore * m_ScoreConfig.cfg_Combo);
        m_TMScore += iscore;

        if (bIsGold == true)
        {
          m_ComboList.Add(1);
        }
        else
        {
          m_ComboList.Add(2);
        }

        if (m_Begin_Use_SkillExorcism)
        {
          m_ComboStartCount = m_nComoboScore;
          m_Begin_Use_SkillExorcism = false;
        }
        if (m_End_Use_ShillExorcism)
        {
          m_ComboStartCount = m_nComoboScore;
          m_End_Use_ShillExorcism = false;
        }
        if (m_MasterWhetherDeath)
        {
          m_ComboStartCount = m_nComoboScore;
          m_MasterWhetherDeath = false;
        }
      }
    }
    else
    {
      //超过200   间隔1.5秒
      if ((Time.time - fOldTime) > 1.50f)
      {
        fOldTime = Time.time;

        if (m_Begin_Use_SkillExorcism)
        {
          m_ComboStartCount = (short)(m_nComoboScore + m_ComboRatio);
          m_Begin_Use_SkillExorcism = false;
        }
        if (m_End_Use_ShillExorcism)
        {
          m_ComboStartCount = (short)(m_nComoboScore + m_nComoboScore);
          m_End_Use_ShillExorcism = false;
        }
        if (m_MasterWhetherDeath)
        {
          m_ComboStartCount = (short)(m_nComoboScore + m_nComoboScore);
          m_MasterWhetherDeath = false;
        }
        SendComboCount(m_ComboStartCount, m_nComoboScore, m_ComboRatio);

        if (bIsGold == true)
        {
          m_nComoboScore = 0;
          m_nComoboScore++;
          m_ComboStartCount = m_nComoboScore;
        }
        else
        {
          m_nComoboScore = 0;
          m_nComoboScore += m_ComboRatio;
          m_ComboStartCount = m_nComoboScore;
        }

        iscore += (int)(m_nComoboScore * m_ScoreConfig.cfg_Combo);
        m_TMScore += iscore;

        if (bIsGold == true)
        {
          m_ComboList.Add(1);
        }
        else
        {
          m_ComboList.Add(2);
        }
      }
      else
      {
        fOldTime = Time.time;
        if (bIsGold == true)
        {
          m_nComoboScore++;
        }
        else
        {
          m_nComoboScore += m_ComboRatio;
        }

        iscore += (int)(m_nComoboScore * m_ScoreConfig.cfg_Combo);
        m_TMScore += iscore;

        if (bIsGold == true)
        {
          m_ComboList.Add(1);
        }
        else
        {
          m_ComboList.Add(2);
        }

        if (m_Begin_Use_SkillExorcism)
        {
          m_ComboStartCount = m_nComoboScore;
          m_Begin_Use_SkillExorcism = false;
        }
        if (m_End_Use_ShillExorcism)
        {
          m_ComboStartCount = m_nComoboScore;
          m_End_Use_ShillExorcism = false;
        }
        if (m_MasterWhetherDeath)
        {
          m_ComboStartCount = m_nComoboScore;
          m_MasterWhetherDeath = false;
        }
      }
    }

    PlayComboEffectMusic();
    return 0;
  }

  private int nCount;
  private bool m_bIsGameOver;

  private void SendMaxDataComboCount1000(short nStartCount, short nEndCount, byte nIndex)
  {

  }

  public void SendComboCount(short nStartCount, short nEndCount, byte nIndex)
  {
  }

  /// <summary>
  /// Reports the last open run and marks the game as over.
  /// </summary>
  public void LastSendCombo()
  {
    SendComboCount(m_ComboStartCount, m_nComoboScore, m_ComboRatio);
    m_bIsGameOver = true;
  }

  /// <summary>
  /// Plays once per new multiple of 50. Because mPlayComboMusicCount is never reset, a combo that
  /// drops and climbs back to the same band (say 50–99 after a reset) does not replay the effect.
  /// </summary>
  void PlayComboEffectMusic()
  {

    // For example, a count of 120 gives band 2, and audio plays only if the last band played was
    // not 2.
    int currentCombInt = m_nComoboScore / 50;
    if (currentCombInt > 0 && mPlayComboMusicCount != currentCombInt)
    {
      mPlayComboMusicCount = currentCombInt;
      AudioMgr.Instance().PlayComboEffectMusic(m_nComoboScore);
    }
  }

  /// <summary>
  /// Total of the per-hit scores added in UpdateCombo.
  /// </summary>
  private int m_TMScore;
  private int m_ComboScoreTotal;
}
