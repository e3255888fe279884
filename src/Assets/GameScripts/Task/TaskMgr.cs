/*
 * Keeps the client's view of the player's tasks: one main task and a list of random tasks. The CS_
 * methods send requests over SocketMessage, and the SC_ methods take server pushes, update the
 * shared state and raise events. On Start a coroutine loads three XML tables in a fixed order:
 * main tasks, random tasks, then reward and count settings. The lookup methods read those tables
 * together with the current task list. bMainTask and bFinishAllTask switch between main-task mode,
 * random-task mode and the all-finished state.
 */
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TaskMgr : MonoBehaviour 
{
	/// <summary>
	/// Filled by InitRandomTaskCountCfg. GetRandomTaskReward reads its reward factors, so until
	/// loading ends it holds TaskCfg's initial values.
	/// </summary>
	public TaskCfg   mTaskCfgData = new TaskCfg();

    /// <summary>
    /// Created on the first Instance() call and cached for every later call.
    /// </summary>
    static TaskMgr s_Instance;

	public delegate void MainTaskStatusChange( TaskData mainTask );
	public delegate void RandomTaskComplete( uint nTaskID );
	public delegate void RandomTaskCompleteAll();
	public delegate void RandomTaskInit();
	public delegate void RandomTaskRewardOK( uint nTaskID, TaskData nextData );
	public delegate void RandomTaskProgress( byte curCount, byte maxCount );

	public event MainTaskStatusChange MainTaskStatusChangeEvent;
	public event RandomTaskInit RandomTaskInitEvent;
	public event RandomTaskRewardOK RandomTaskRewardOKEvent;
	public event RandomTaskComplete RandomTaskCompleteEvent;
	public event RandomTaskProgress RandomTaskProgressEvent;
	public event RandomTaskCompleteAll RandomTaskCompleteAllEvent;

	/// <summary>
	/// Set true only as InitData's last step, after all three tables have loaded. GetIsInitialized
	/// exposes it.
	/// </summary>
	private bool m_bIsPrepared = false;

	/// <summary>
	/// Keyed by cfg_TaskID from cfg_maintask.xml. A repeated ID in that file replaces the earlier
	/// record.
	/// </summary>
	private Dictionary<uint, MainTask> mMainTaskList = new Dictionary<uint, MainTask>();
	/// <summary>
	/// Keyed by cfg_TaskID from cfg_randomtask.xml. Dictionary.Add throws on a repeated ID, which
	/// ends loading before m_bIsPrepared is set.
	/// </summary>
	private Dictionary<uint, RandTask>   mRandTaskList   = new Dictionary<uint, RandTask>();

	//主线以及奖励
	private TaskData			  mMainTaskData = null;
	/// <summary>
	/// True while a main task is active. SC_TASK_RANDOM and SC_TASK_TOTAL_REWARD set it false, and
	/// SC_TASK_MAIN sets it back to true.
	/// </summary>
	public bool		             bMainTask = true;

    //随机任务
	public bool		       bFinishAllTask = false;
	public ushort		       mResetCount = 0;
	public uint			        mAllExpReward = 0;
	public uint			       mAllGoldReward = 0;
	public uint			        mAllRmbReward = 0;
	/// <summary>
	/// After SC_TASK_RANDOM it points at the last element of the pushed list. SC_TASK_REWARD_OK
	/// does not change it.
	/// </summary>
	private TaskData		   mNextRandomTaskData = null;
	/// <summary>
	/// Holds the same TaskData objects the server push supplied, so SC_TASK_RANDOM_UPDATE changes
	/// those objects in place.
	/// </summary>
	private List<TaskData>	 mRandomTaskList = new List<TaskData>();
	/// <summary>
	/// Set only by SC_TASK_RANDOM_PROGRESS and used to fill string 116 in
	/// GetRandomTaskTotalProgress.
	/// </summary>
	public byte			   mRandomTaskCurCount = 0;
	public byte			   mRandomTaskMaxCount = 0;
	
    public static TaskMgr Instance()
    {
        if (null == s_Instance)
        {
            // The component is obtained through KernelManager rather than placed in a scene.
            s_Instance = KernelManager.Instance().AddKernel<TaskMgr>();
		}
		return s_Instance;
    }


	//获取主线任务信息
	public TaskData GetMainTaskData()
	{
		return this.mMainTaskData;
	}

	public List<TaskData> GetRandomTaskData()
	{
		return this.mRandomTaskList;
	}

	public TaskData GetNextRandomTaskData()
	{
		return this.mNextRandomTaskData;
	}

	public bool GetMainTaskISCompleted()
	{
		bool bCompleted = false;
		// Returns false until the first SC_TASK_MAIN push has created mMainTaskData.
		if (this.mMainTaskData != null && this.mMainTaskData.nTaskState == (byte)TaskFinishState.TASK_FINISH )
		{
			bCompleted = true;
		}
		return bCompleted;
	}

	public bool GetRandomTaskISCompleted()
	{
		bool bCompleted = false;
		// True if at least one random task is finished. An empty list gives false.
		for ( int i = 0; i < this.mRandomTaskList.Count; ++i )
		{
			if ( this.mRandomTaskList[i].nTaskState == (byte)TaskFinishState.TASK_FINISH )
			{
				bCompleted = true;
				break;
			}
		}
		return bCompleted;
	}

	//请求任务信息
	public void CS_APPLY_TASK(uint nAccid)
	{
		// Message 20120 on the "login" channel carries only the account ID. Each send is wrapped
		// in SendBegin and SendEnd.
		SocketMessage.SendBegin("login", 20120u);
		SocketMessage.SendUint(nAccid);
		SocketMessage.SendEnd();
		Debug.Log(string.Format("-----CS_APPLY_TASK [{0}]", nAccid));
	}

	//推送主线任务信息
	public void SC_TASK_MAIN(uint nTaskID, byte bState, uint nValue)
	{
		this.bMainTask = true;
		this.bFinishAllTask = false;
		// The same TaskData object is reused after the first push, so listeners holding it see
		// later changes.
		if ( null == this.mMainTaskData )
		{
			this.mMainTaskData = new TaskData();
		}
		this.mMainTaskData.bMainTask   = true;
		this.mMainTaskData.nTaskID     = nTaskID;
		this.mMainTaskData.nTaskState  = bState;
		this.mMainTaskData.nTaskValue  = nValue;
		if ( this.MainTaskStatusChangeEvent != null )
		{
			this.MainTaskStatusChangeEvent( this.mMainTaskData );
		}
	}

	//推送随机任务信息
	public void SC_TASK_RANDOM(List<TaskData> dataList )
	{
		this.bMainTask = false;
		this.bFinishAllTask = false;
		// Replaces the list wholesale. If dataList is empty, mNextRandomTaskData keeps its
		// previous value.
		mRandomTaskList.Clear();
		for ( int i = 0; i < dataList.Count; ++i )
		{
			mNextRandomTaskData = dataList[i];
			this.mRandomTaskList.Add( dataList[i] );
		}

		if ( this.RandomTaskInitEvent != null )
		{
			this.RandomTaskInitEvent();
		}
	}

	//请求奖励{ACCID, 任务ID}
	public void CS_TASK_REWARD(uint nAccid, uint nTaskID)
	{
		SocketMessage.SendBegin("login", 20123u);
		SocketMessage.SendUint(nAccid);
		SocketMessage.SendUint(nTaskID);
		SocketMessage.SendEnd();
		Debug.Log(string.Format("-----CS_TASK_REWARD Accid[{0}] Task[{1}]", nAccid, nTaskID));
	}

	//领取随机任务下一个随机任务
	public void SC_TASK_REWARD_OK(uint nTaskID, byte bState, uint nextID, uint nextVl, byte nextreward)
	{
		// Removes the first entry with this ID. If there is none, the list is unchanged but the
		// event below still fires.
		for ( int i = 0; i < this.mRandomTaskList.Count; ++i )
		{
			if ( this.mRandomTaskList[i].nTaskID == nTaskID )
			{
				this.mRandomTaskList.RemoveAt(i);
				break; 
			}
		}
		// A nextID of 0 means no follow-up task, and listeners then receive null instead of a new
		// TaskData.
		if ( nextID != 0)
		{
			TaskData nextRandomTask = new TaskData();
			nextRandomTask.bMainTask = false;
			nextRandomTask.nTaskID    = nextID;
			nextRandomTask.nTaskState = (byte)TaskFinishState.TASK_NOT_FINISH;
			nextRandomTask.nTaskValue = nextVl;
			nextRandomTask.nTaskReward= nextreward;

			this.mRandomTaskList.Add( nextRandomTask );
			if ( this.RandomTaskRewardOKEvent != null )
			{
				this.RandomTaskRewardOKEvent( nTaskID, nextRandomTask );
			}
		}
		else
		{
			if ( this.RandomTaskRewardOKEvent != null )
			{
				this.RandomTaskRewardOKEvent( nTaskID, null );
			}
		}
	}

	//随机任务作弊
	public void CS_TASK_CHEAT(uint nAccid, uint nTaskID)
	{
		SocketMessage.SendBegin("login", 20124u);
		SocketMessage.SendUint(nAccid);
		SocketMessage.SendUint(nTaskID);
		SocketMessage.SendEnd();
		Debug.Log(string.Format("-----CS_TASK_CHEAT Accid[{0}] Task[{1}]", nAccid, nTaskID));
	}

	//随机任务更新
	public void SC_TASK_RANDOM_UPDATE(uint nTaskID, byte bState, uint nValue)
	{
		// Updates only the first entry with a matching ID.
		for ( int i = 0; i < this.mRandomTaskList.Count; ++i )
		{
			if ( this.mRandomTaskList[i].nTaskID == nTaskID )
			{
				this.mRandomTaskList[i].nTaskState = bState;
				this.mRandomTaskList[i].nTaskValue = nValue;
				break;
			}
		}

		// The completion event depends only on bState, so it fires even when the ID was not found
		// in the list.
		if ( bState == (byte)TaskFinishState.TASK_FINISH )
		{
			Debug.Log(string.Format("-----RandomTask[{0}] Finish",nTaskID));
			if ( this.RandomTaskCompleteEvent != null )
			{
				this.RandomTaskCompleteEvent( nTaskID);
			}
		}
		
	}

	public void SC_TASK_RANDOM_PROGRESS(byte bCurCount, byte bMaxCount)
	{
		this.mRandomTaskCurCount = bCurCount;
		this.mRandomTaskMaxCount = bMaxCount;
		if ( this.RandomTaskProgressEvent != null )
		{
			this.RandomTaskProgressEvent( this.mRandomTaskCurCount, this.mRandomTaskMaxCount );
		}
	}

	//玩家获得随机任务总奖励
	public void SC_TASK_TOTAL_REWARD(uint nGold, uint nExp, uint nRmb)
	{
		// Sets the all-finished state, which makes ClientCanShowRandomTask return false until
		// SC_TASK_MAIN or SC_TASK_RANDOM clears bFinishAllTask.
		this.bMainTask = false;
		this.bFinishAllTask = true;
		this.mAllExpReward = nExp;
		this.mAllGoldReward = nGold;
		this.mAllRmbReward = nRmb;
		if ( this.RandomTaskCompleteAllEvent != null )
		{
			this.RandomTaskCompleteAllEvent();
		}
	}

	//玩家请求刷新随机任务
	public void CS_TASK_RESET(uint nAccid)
	{
		SocketMessage.SendBegin("login", 20125u);
		SocketMessage.SendUint(nAccid);
		SocketMessage.SendEnd();
		Debug.Log(string.Format("-----CS_TASK_RESET Accid[{0}]", nAccid));
	}

	/// <summary>
	/// Writes rewards through the ref arguments. An unknown ID leaves them unchanged and only logs
	/// an error.
	/// </summary>
	public void GetRandomTaskReward(uint nTaskID, byte nTaskReward, ref int nExp, ref int nGold, ref int nRmb)
	{
		// The master's level is read before the ID lookup, so a master must exist even when the ID
		// turns out to be unknown.
		byte btlevel = CharacterManager.Instance().GetMaster().GetLevel();
		if (this.mRandTaskList.ContainsKey(nTaskID))
		{
			if (this.mRandTaskList[nTaskID].mDegree == 0 || this.mRandTaskList[nTaskID].mDegree == 1) // 简单和中等任务给奖励金和经验
			{
                // Base = level*mRewardLv1 + level*(nTaskReward+1)*mfRewardLv2, then scaled and
                // truncated. For example, level 10, Lv1 5, Lv2 1.5 and nTaskReward 2 give 50 + 45
                // = 95, and a gold factor of 1.2 gives 114.
                nGold = (int)((btlevel * this.mTaskCfgData.mRewardLv1 + btlevel * (nTaskReward + 1) * this.mTaskCfgData.mfRewardLv2) * this.mTaskCfgData.mfTaskGoldRevise);
                nExp = (int)((btlevel * this.mTaskCfgData.mRewardLv1 + btlevel * (nTaskReward + 1) * this.mTaskCfgData.mfRewardLv2) * this.mTaskCfgData.mTaskExpRevise);
			}
			else  //困难的任务给奖励经验和钱
			{
                nExp = (int)((btlevel * this.mTaskCfgData.mRewardLv1 + btlevel * (nTaskReward + 1) * this.mTaskCfgData.mfRewardLv2) * this.mTaskCfgData.mTaskExpRevise);
                // With nTaskReward 19, nRmb = (20 - 15) * 2 = 10. nGold is not written on this
                // branch.
                nRmb = (nTaskReward + 1 - 15) * 2;
			}
		}
		else
		{
			Debug.LogError(string.Format("GetRandomReward Fail TaskID[{0}]", nTaskID));
		}
        return ;
	}

	public string GetRandomTaskTotalProgress()
	{
		string progress = StringManager.Instance().Get(116);
		progress = string.Format(progress, this.mRandomTaskCurCount, this.mRandomTaskMaxCount);
		return progress;
	}

	/// <summary>
	/// Linear search of the current random list. It logs an error and returns null when the ID is
	/// absent.
	/// </summary>
	private TaskData GetRandomTaskData( uint ntaskid )
	{
		for ( int i = 0; i < this.mRandomTaskList.Count; ++i )
		{
			if ( this.mRandomTaskList[i].nTaskID == ntaskid )
			{
				return this.mRandomTaskList[i];
			}
		}
		Debug.LogError(string.Format("-----No ID[{0}] random task data",ntaskid));
		return null;
	}

	/// <summary>
	/// Returns an empty string if the task is missing from either the current list or the config
	/// table.
	/// </summary>
	public string GetRandomTaskProgress(uint nTaskID)
	{
		string progress = StringManager.Instance().Get(116);
		TaskData taskData = GetRandomTaskData(nTaskID);
		if ( null == taskData)
		{
			return string.Empty;
		}
		if (this.mRandTaskList.ContainsKey(nTaskID))
		{
			uint unValue = 0;
			int nFinishValue = this.mRandTaskList[nTaskID].mFinishValue;
			// A finished task shows the larger of its reported value and the config finish value.
			// With finish value 10 and reported value 7, the first argument becomes 10.
			if ( (TaskFinishState)taskData.nTaskState == TaskFinishState.TASK_FINISH)
			{
				if( taskData.nTaskValue > this.mRandTaskList[nTaskID].mFinishValue)
				{
					unValue = taskData.nTaskValue;
				}
				else
				{
					unValue = (uint)nFinishValue;
				}
			}
			else
			{
				unValue = taskData.nTaskValue;
			}
			progress = string.Format(progress, unValue, nFinishValue);
			// For these task types no count is shown and the string becomes empty.
			switch ((TaskFinish)this.mRandTaskList[nTaskID].mTaskType)
			{
			case TaskFinish.TASK_FINISH_BEYOND_MYSELF:
			case TaskFinish.TASK_FINISH_GOLD_LESS_EQUAL:
			case TaskFinish.TASK_FINISH_DIE_LESS_EQUAL:
			case TaskFinish.TASK_FINISH_MONSTER_LESS_EQUAL:
			case TaskFinish.TASK_FINISH_NOTUSE_ITEM:
				progress = string.Empty;
				break;
			}
		}
		else
		{
			Debug.LogError(string.Format("TaskID[{0}] find fail",nTaskID));
			progress = string.Empty;
		}

		return progress;
	}

	public string GetRandomTaskDesc(uint nTaskID)
	{
		string strDesc = string.Empty;
		if (this.mRandTaskList.ContainsKey(nTaskID))
		{
			strDesc = this.mRandTaskList[nTaskID].strDesc;
		}
		else
		{
			Debug.LogError(string.Format("TaskID[{0}] find fail",nTaskID));
		}
		return strDesc;
	}

	/// <summary>
	/// Unlike the random-task lookups, an unknown ID here returns an empty string without logging.
	/// </summary>
	public string GetMainTaskDesc(uint nTaskID)
	{
		string strDesc = string.Empty;
		if (this.mMainTaskList.ContainsKey(nTaskID))
		{
			strDesc = this.mMainTaskList[nTaskID].strDesc;
		}
		return strDesc;
	}

	public string GetMainTaskMainDesc(uint nTaskID)
	{
		string desc = string.Empty;
		if (this.mMainTaskList.ContainsKey(nTaskID))
		{
			// Chooses the text by comparing the record's mTaskID to the MAIN_TASK values. Any
			// other ID leaves desc empty.
			switch(this.mMainTaskList[nTaskID].mTaskID)
			{
				case (uint)MAIN_TASK.MAIN_TASK_PLUNDER:
					desc = StringManager.Instance().Get(117);
					break;
				case (uint)MAIN_TASK.MAIN_TASK_PROTECT:
					desc = StringManager.Instance().Get(118);
					break;
				case (uint)MAIN_TASK.MAIN_TASK_PVP:
					desc = StringManager.Instance().Get(119);
					break;
				case (uint)MAIN_TASK.MAIN_TASK_DIE:
					desc = StringManager.Instance().Get(120);
					break;
				case (uint)MAIN_TASK.MAIN_TASK_ASSIST:
					desc = StringManager.Instance().Get(121);
					break;
				case (uint)MAIN_TASK.MAIN_TASK_KILL:
					desc = StringManager.Instance().Get(122);
					break;
			}
		}
		return desc;
	}

	/// <summary>
	/// An unknown ID leaves the ref arguments unchanged and only logs an error.
	/// </summary>
	public void GetMainTaskReward(uint nTaskid,  ref int nExp,  ref int nGold, ref int nRmb)
	{
		if (this.mMainTaskList.ContainsKey(nTaskid))
		{
			nExp = this.mMainTaskList[nTaskid].mExpReward;
			nGold = this.mMainTaskList[nTaskid].mGoldReward;
			nRmb = this.mMainTaskList[nTaskid].mRmbReward;
		}
		else
		{
			Debug.LogError(string.Format("-----Main Task[{0}] not exist", nTaskid));
		}
	}

	public TaskFinish GetMainTaskType(uint nTaskID)
	{
		// TASK_FINISH_Max is returned when the ID is not found.
		TaskFinish taskType = TaskFinish.TASK_FINISH_Max;
		if (this.mMainTaskList.ContainsKey(nTaskID))
		{
			taskType = (TaskFinish)this.mMainTaskList[nTaskID].mTaskType;
		}
		else
		{
			Debug.LogError(string.Format("-----Main Task[{0}] not exist", nTaskID));
		}
		return taskType;
	}

	public void ResetRandomTaskClientRemember()
	{

	}

	public void SetRandomTaskType(uint nRandomTaskID)
	{

	}

	public void UpdateRandTask(TaskFinish randomTaskType, int nValue)
	{

	}

	public bool CanUpdateRandomTask()
	{
		bool bUpdate = false;

		return bUpdate;
	}
	
	/// <summary>
	/// Returns false in main-task mode and after the all-finished push. Otherwise the result comes
	/// from CanUpdateRandomTask.
	/// </summary>
	public bool ClientCanShowRandomTask()
	{
		bool bshow = false;
		if ( this.bMainTask)
		{
			return false;
		}
		if ( this.bFinishAllTask)
		{
			return false;
		}
		bshow = CanUpdateRandomTask();
		return bshow;
	}
	
	public TaskGameModel GetRandomTaskGameModel(uint ntaskid)
	{
		// TASK_STATISTICS_COMMON is the result for an ID not in the random-task table.
		TaskGameModel gameModel = TaskGameModel.TASK_STATISTICS_COMMON;
		if (this.mRandTaskList.ContainsKey(ntaskid))
		{
			gameModel = (TaskGameModel)this.mRandTaskList[ntaskid].mGameModel;
		}
		return gameModel;
	}

	public bool GetIsInitialized()
	{
		return this.m_bIsPrepared;
	}

	private void Start()
	{
		// Loading runs as a coroutine so that WWW fetches can be waited on across frames.
		StartCoroutine(InitData());
	}

	public IEnumerator InitData()
	{
		//主线配置数据
		string filePath = Utility.GetFilePath("cfg_maintask.xml");
		string result = string.Empty;
		// A path containing "://" is fetched through WWW and awaited. Any other path is read from
		// disk at once.
		if( filePath.Contains("://") )
		{
		    WWW www = new WWW(filePath);
		    yield return www;
		    result = www.text;
		}
		else
		{
		    result = File.ReadAllText(filePath);
		}
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(result);
		// Expects a RECORDS root element. A missing root or field makes SelectSingleNode return
		// null and the read throws, and a non-numeric value makes Convert throw.
		XmlNodeList nodel = xmlDoc.SelectSingleNode("RECORDS").ChildNodes;
		this.mMainTaskList.Clear();
		foreach (XmlElement data in nodel) 
		{		
			MainTask Newdata = new MainTask();
			
			Newdata.mTaskID = System.Convert.ToUInt32(data.SelectSingleNode("cfg_TaskID").InnerText);
			Newdata.strDesc = data.SelectSingleNode("cfg_Desc").InnerText;
			Newdata.mExpReward = System.Convert.ToInt32(data.SelectSingleNode("cfg_ExpReward").InnerText);
			Newdata.mGoldReward = System.Convert.ToInt32(data.SelectSingleNode("cfg_GoldReward").InnerText);
			Newdata.mRmbReward = System.Convert.ToInt32(data.SelectSingleNode("cfg_RMBReward").InnerText);
			Newdata.mTaskType = System.Convert.ToByte(data.SelectSingleNode("cfg_TaskType").InnerText);
			Newdata.mFinishValue = System.Convert.ToInt32(data.SelectSingleNode("cfg_FinishValue").InnerText);
			Newdata.mGameModel = System.Convert.ToByte(data.SelectSingleNode("cfg_GameModel").InnerText);
		    if (this.mMainTaskList.ContainsKey(Newdata.mTaskID))
		    {
		        this.mMainTaskList[Newdata.mTaskID] = Newdata;
		    }
		    else
		    {
                this.mMainTaskList.Add(Newdata.mTaskID, Newdata);
		    }
		}

		//随机任务
		yield return StartCoroutine(InitRandomTaskDataCfg());
		//随机任务数目限制
		yield return StartCoroutine(InitRandomTaskCountCfg());

		m_bIsPrepared = true;
	}

	private IEnumerator InitRandomTaskDataCfg()
	{
		string filePath = Utility.GetFilePath("cfg_randomtask.xml");
		string result = string.Empty;
		if( filePath.Contains("://") )
		{
		    WWW www = new WWW(filePath);
		    yield return www;
		    result = www.text;
	    }
		else
		{
		    result = File.ReadAllText(filePath);
		}

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(result);
		XmlNodeList nodel	= xmlDoc.SelectSingleNode("RECORDS").ChildNodes;
		// Clearing first lets a repeat load start from an empty table.
		this.mRandTaskList.Clear();
		
		foreach (XmlElement data in nodel) 
		{
			RandTask NData = new RandTask();
			
			NData.mTaskID				= System.Convert.ToUInt32(data.SelectSingleNode("cfg_TaskID").InnerText);
			NData.strDesc				= data.SelectSingleNode("cfg_Desc").InnerText;
			NData.mDegree				= System.Convert.ToByte(data.SelectSingleNode("cfg_Degree").InnerText);
			NData.mTaskType				= System.Convert.ToByte(data.SelectSingleNode("cfg_TaskType").InnerText);
			NData.mFinishValue			= System.Convert.ToInt32(data.SelectSingleNode("cfg_FinishValue").InnerText);
			NData.mGameModel			= System.Convert.ToByte(data.SelectSingleNode("cfg_GameModel").InnerText);
			
			this.mRandTaskList.Add(NData.mTaskID, NData);
		}
	}

	private IEnumerator InitRandomTaskCountCfg()
	{
		//随机任务数目限制
		string filePath = Utility.GetFilePath("cfg_config.xml");
		string result = string.Empty;
		if( filePath.Contains("://") )
		{
		    WWW www = new WWW(filePath);
		    yield return www;
		    result = www.text;
	    }
		else
		{
		    result = File.ReadAllText(filePath);
		}
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(result);
		XmlNodeList nodel	= xmlDoc.SelectSingleNode("RECORDS").ChildNodes;
		
		// Every record writes the same fields of mTaskCfgData, so when there are several records
		// the last one's values remain.
		foreach (XmlElement data in nodel) 
		{
			this.mTaskCfgData.mTaskEasyCount		= System.Convert.ToByte(data.SelectSingleNode("cfg_RandTaskEasyCount").InnerText);
			this.mTaskCfgData.mTaskMediumCount		= (byte)System.Convert.ToByte(data.SelectSingleNode("cfg_RandTaskMedium").InnerText);
			this.mTaskCfgData.mTaskHardCount		= System.Convert.ToByte(data.SelectSingleNode("cfg_RandTaskHardCount").InnerText);
			this.mTaskCfgData.mRewardLv1			= System.Convert.ToByte(data.SelectSingleNode("cfg_RandRewardLv1").InnerText);
			this.mTaskCfgData.mfRewardLv2			= (float)System.Convert.ToDouble(data.SelectSingleNode("cfg_RandRewardLv2").InnerText);
			this.mTaskCfgData.mTaskExpRevise		= (float)System.Convert.ToDouble(data.SelectSingleNode("cfg_RandTaskExpRevise").InnerText);
			this.mTaskCfgData.mfTaskGoldRevise		= (float)System.Convert.ToDouble(data.SelectSingleNode("cfg_RandTaskGoldRevise").InnerText);
			this.mTaskCfgData.mRandRmb1				= System.Convert.ToByte(data.SelectSingleNode("cfg_RandRmb1").InnerText);
			this.mTaskCfgData.mResetRand			= System.Convert.ToByte(data.SelectSingleNode("cfg_ResetRand").InnerText);
			this.mTaskCfgData.mCheat				= System.Convert.ToByte(data.SelectSingleNode("cfg_Cheat").InnerText);
		}
	}
}
