/// <summary>
/// Plain data holders. MainTask and RandTask describe configured tasks, TaskCfg holds shared task
/// settings, and TaskData carries one row's live state, which TaskItem copies into its own fields.
/// </summary>
public class MainTask
{
    public uint mTaskID;
    public string strDesc;
    public int mExpReward;
    public int mGoldReward;
    public int mRmbReward;
    public byte mTaskType;
    public int mFinishValue;
    public byte mGameModel;
}

public class RandTask
{
    public uint mTaskID;
    public string strDesc;
    public byte mDegree;
    public byte mTaskType;
    public int mFinishValue;
    public byte mGameModel;
}

public class TaskCfg
{
    public byte mTaskEasyCount;
    public byte mTaskMediumCount;
    public byte mTaskHardCount;
    public byte mRewardLv1;
    public float mfRewardLv2;
    public float mTaskExpRevise;
    public float mfTaskGoldRevise;
    public byte mRandRmb1;
    public byte mResetRand;
    /// <summary>
    /// TaskItem compares this with the master's Rmb balance and shows it as the cost in the confirm
    /// box.
    /// </summary>
    public byte mCheat;
}

public class TaskData
{
    public bool bMainTask;
    public uint nTaskID;
    public byte nTaskState;
    public uint nTaskValue;
    public byte nTaskReward;
}
