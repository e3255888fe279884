/*
 * Ties the client's clock to the server, checks that local time passes at the same rate as server
 * time, and drives the periodic sync messages. Update sends a timing request every second while
 * sync is on. Each reply reaches OnScSendServerTime, which rebases on the shortest round trip
 * seen. When the check is on, it also compares elapsed server and local time and reports a
 * mismatch through events and one CS_DETECT_GEARBOX message. Resuming from pause clears the base.
 * UpdateServerTime and GetServerTime keep a separate clock counted in seconds.
 */
using UnityEngine;

//管理客户端时钟,软件错误检测
public class TimeManager : MonoBehaviour
{
    public delegate void TimeManagerEvent();
    public delegate void TimeManagerErrorEvent(int state); //错误报告
    public delegate void TimeManagerErrorShowEvent(uint a, uint b, float c, float d1, float d2, float d3, float d4, float d5,float d6,float d7); //错误报告
    public event TimeManagerEvent OnApplicationPauseTimeReset;
    public event TimeManagerErrorEvent OnTimeErrorFind;
    public event TimeManagerErrorShowEvent OnTimeErrorFindShow;
    static TimeManager s_Instance = null;  
  
    
    public static TimeManager Instance()  
    {  
        if (s_Instance == null)  
        {
            s_Instance = KernelManager.Instance().AddKernel<TimeManager>();
        }
        return s_Instance;  
    }

    //软件错误检测
    public bool m_IsDEFENSE_GEARBOX_On { get; set; }
    bool m_isBased = false;
    uint m_LastnServerTime = 0;
    float m_LastfServerTime = 0;
    float m_LastfSendTime = 0;
    float m_LastfRecieveTime = 0;
    bool m_bApplicationBack = false;
    bool m_isSendError = false;

    public uint m_StartTime { get; set; }

    //客户端心跳相关
    float m_ShortTimeCycle = 0;
    float m_TwoMinsTimeCycle = 0;
    bool m_Syncflag = true;  //客户端时钟校正开关
    float m_SyncTime = 1.0f;

    //同步客户端时间
    public void SendTimeSync()
    {       
        // Sends the current realtimeSinceStartup; OnScSendServerTime treats its fTime argument as
        // this send time.
        SocketMessage.SendBegin("login", (int)PROTOCOL.CS_REQUEST_SERVER_TIME);
        SocketMessage.SendFloat(Time.realtimeSinceStartup);
        SocketMessage.SendEnd();
    }
    //服务器保证时间不变的时间周期
    float m_minDelta = 10.0f;   //取小的时间周期
    /// <summary>
    /// Seconds of slack allowed on either side of the rate check in DefenseGearBox.
    /// </summary>
    float m_rongyu = 2;       //网络误差宽容值


    const int TIME_REBASE_CYCLE = 60;
    public void OnScSendServerTime(float fTime, uint nServerTime)
    {
        // After a resume, the first reply becomes the base no matter how long its round trip was,
        // and OnApplicationPauseTimeReset fires.
        if (m_bApplicationBack)
        {
            ReBaseTime(fTime, Time.realtimeSinceStartup, nServerTime);         

            m_bApplicationBack = false;
            if(OnApplicationPauseTimeReset != null)
            {
                OnApplicationPauseTimeReset();
            }
        }

        // Rebases when no base exists or when this round trip beats the shortest one so far;
        // m_minDelta starts at 10 s. Example: a request sent at 100.0 and answered at 100.4 gives
        // 0.4 s, and only a later reply under 0.4 s moves the base again.
        if (!m_isBased || Time.realtimeSinceStartup - fTime < m_minDelta)
        {
            ReBaseTime(fTime, Time.realtimeSinceStartup, nServerTime);
        }
        
        if (m_IsDEFENSE_GEARBOX_On && m_Syncflag)
        {
            // When this reply has just become the base, the check compares it with itself and both
            // deltas are near zero, so only replies that did not rebase can raise an error.
            if(DefenseGearBox(fTime, nServerTime))
            {
                return;
            }
        }
    }

    void ReBaseTime(float sendTime, float receiveTime, uint nServerTime)
    {
        m_LastfSendTime = sendTime;
        m_LastfRecieveTime = receiveTime;
        m_minDelta = receiveTime - sendTime;
        // Assumes the server stamped its time at the midpoint of the round trip: a send at 100.0
        // and a receive at 100.4 store 100.2 as the local moment matching nServerTime.
        m_LastfServerTime = (sendTime + receiveTime)/2;
        m_LastnServerTime = nServerTime;
        m_isBased = true;
    }

    bool DefenseGearBox(float fTime, uint nServerTime)
    {
        if (!m_isBased || m_LastfSendTime == 0 || m_LastfRecieveTime == 0 || m_LastnServerTime == 0)
        {
            return false;
        }
        // Server times are in milliseconds, so this is seconds of server time since the base.
        // deltaT1 (base receive to this send) is the least local time that can have passed, and
        // deltaT3 (base send to now) the most. Example: a base sent at 100.0 and received at
        // 100.4, with this request sent at 110.0 and answered at 110.3, gives 9.6 and 10.3. With
        // the 2 s slack, server deltas from 7.6 to 12.3 pass.
        float deltaServerTime = (nServerTime - m_LastnServerTime) / 1000f;
        float deltaT2 = Time.realtimeSinceStartup - fTime;
        float deltaT1 = fTime - m_LastfRecieveTime;
        float deltaT3 = Time.realtimeSinceStartup - m_LastfSendTime;

        if (OnTimeErrorFindShow != null)
        {
            OnTimeErrorFindShow(nServerTime, m_LastnServerTime, deltaServerTime, m_LastfSendTime, m_LastfRecieveTime, fTime, Time.realtimeSinceStartup, deltaT2, deltaT1, deltaT3);
        }

        // Less server time than the local lower bound means the local clock ran fast.
        if (deltaServerTime < deltaT1 - m_rongyu)
        {
            if (OnTimeErrorFind != null)
            {
                OnTimeErrorFind((int)GEARBOX_REASON.REASON_SPEED_UP);
            } 
            CS_DETECT_GEARBOX((byte)GEARBOX_REASON.REASON_SPEED_UP);
            return true;
        }
            
        // More server time than the local upper bound means the local clock ran slow.
        if (deltaServerTime > deltaT3 + m_rongyu)
        {
            if (OnTimeErrorFind != null)
            {
                OnTimeErrorFind((int)GEARBOX_REASON.REASON_SPEED_DOWN);
            }
            CS_DETECT_GEARBOX((byte)GEARBOX_REASON.REASON_SPEED_DOWN);
            return true;
        }
        return false;
    }

    void CS_DETECT_GEARBOX(byte reason)
    {
        // Reports only once; ResetTimeManagerParam clears the flag so a later mismatch can be sent
        // again.
        if (!m_isSendError)
        {
            m_isSendError = true;
            SocketMessage.SendBegin("login", (int)PROTOCOL.CS_DETECT_GEARBOX);
            SocketMessage.SendByte(reason);
            SocketMessage.SendEnd();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            SendRequestServerTime();
            m_bApplicationBack = true;
            ResetTimeManagerParam();
        }
    }

    public void ResetTimeManagerParam()
    {
        m_isBased = false;
        m_isSendError = false;
        SendTimeSync();
    }

    public uint LocalTime2ServerTime()
    {
        // Adds the local seconds since the base midpoint, as rounded milliseconds, to the base
        // server time; 3.5 s after a midpoint of 100.2 adds 3500.
        float deltaT = Time.realtimeSinceStartup - m_LastfServerTime;
        int ms = Mathf.RoundToInt(deltaT * 1000);
        uint to = m_LastnServerTime + (uint)ms;
        return to;
    }

    void Update()
    {
        if (m_Syncflag)
        {
            m_ShortTimeCycle += Time.smoothDeltaTime;
            if (m_ShortTimeCycle > m_SyncTime)
            {
                m_ShortTimeCycle = 0f;

                SendTimeSync();
                SendMasterCoord();
            }
        }

        m_TwoMinsTimeCycle += Time.smoothDeltaTime;
        // 2*TIME_REBASE_CYCLE is 120 s of smoothed frame time; the request only goes out once
        // UpdateServerTime has set mBeginUpdateServerTime.
        if (m_TwoMinsTimeCycle > 2*TIME_REBASE_CYCLE)
        {
            m_TwoMinsTimeCycle = 0f;
            if (mBeginUpdateServerTime)
            {
                SendRequestServerTime();
            }
        }
    }

    public void StopSync()
    {
        m_Syncflag = false;
    }

    public void StartSync()
    {
        m_Syncflag = true;
        // Restores the 10 s round-trip threshold so a reply after sync resumes can rebase even if
        // an earlier short round trip is on record.
        m_minDelta = 10f;
    }

    void SendMasterCoord()
    {
        Master tmpMaster = CharacterManager.Instance().GetMaster();
        if (tmpMaster != null)
        {
            MasterGameController tmpController = tmpMaster.gameObject.GetComponent<MasterGameController>();
            if (tmpController != null)
            {
                tmpController.SendCoordSync();
            }
        }
    }

	private uint mServerTimeSecond;
	private float fClientStartTime;

	public uint GetServerTime()
	{
		// Uses Time.time, which follows Time.timeScale, and truncates the elapsed seconds before
		// adding them to the last server second value.
		return mServerTimeSecond + (uint)(Time.time - fClientStartTime);
	}

    private bool mBeginUpdateServerTime = false;
	public void SendRequestServerTime()
	{
		Master mMaster = CharacterManager.Instance ().GetMaster ();
		if(mMaster == null)	
			return;
		
		SocketMessage.SendBegin("login",(int)PROTOCOL.CS_REQUEST_TIME);
		SocketMessage.SendUint(mMaster.GetAccountID());
		SocketMessage.SendEnd();

	}

	public void UpdateServerTime(uint nScTime)
	{
		mServerTimeSecond = nScTime;
		fClientStartTime = Time.time;
        mBeginUpdateServerTime = true;
	}

    // Use this for initialization
    void Start() 
    {
        // Start overwrites these, so a true m_IsDEFENSE_GEARBOX_On set before the first frame is
        // turned off again.
        m_IsDEFENSE_GEARBOX_On = false;
        m_isBased = false;
        m_isSendError = false;
    }
}
