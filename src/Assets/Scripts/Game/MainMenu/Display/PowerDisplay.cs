/*
 * Shows the player's power as five heart toggles, a "+N" label when power is above five, and a
 * countdown label for the next recovery when power is below five. OnEnable caches the master and
 * subscribes SetPowerDisplay to power changes and pause-time resets. Unity runs OnEnable before
 * Start, so the first SetPowerDisplay call in Start already sees the master. While the countdown
 * label is active, Update calls SetTime about once a second. When the countdown runs out, SetTime
 * hides the label and asks the server for fresh power. ShowTili separately flashes one icon for a
 * second and then raises OnShowHeartFinish.
 */
using UnityEngine;
using System;
using System.Collections;

public class PowerDisplay : MonoBehaviour
{
    private UIToggle CheckboxHeart1;
    private UIToggle CheckboxHeart2;
    private UIToggle CheckboxHeart3;
    private UIToggle CheckboxHeart4;
    private UIToggle CheckboxHeart5;
    private UILabel TimeText;
    private UILabel AddText;
    private int m_lessTime = 0;
    private TimeManager m_TimeManager;

    public delegate void PowerDisplayEvent();
    public event PowerDisplayEvent OnShowHeartFinish;

    /// <summary>
    /// Slots 0 to 4 hold the icon under each heart in order, and slot 5 holds the icon under
    /// AddText, which is used for power above five.
    /// </summary>
    private GameObject[] m_Tili = new GameObject[5 + 1];
	void Awake()
	{
        CheckboxHeart1 = transform.FindChild("CheckboxHeart1").GetComponent<UIToggle>();
        CheckboxHeart2 = transform.FindChild("CheckboxHeart2").GetComponent<UIToggle>();
        CheckboxHeart3 = transform.FindChild("CheckboxHeart3").GetComponent<UIToggle>();
        CheckboxHeart4 = transform.FindChild("CheckboxHeart4").GetComponent<UIToggle>();
        CheckboxHeart5 = transform.FindChild("CheckboxHeart5").GetComponent<UIToggle>();

        TimeText = transform.FindChild("Time").GetComponent<UILabel>();
        AddText = transform.FindChild("AddText").GetComponent<UILabel>();

        // Returning here leaves every m_Tili slot null.
        if (!CheckboxHeart2 || !CheckboxHeart3 || !CheckboxHeart4 || !CheckboxHeart5 || !CheckboxHeart1 || !TimeText || !AddText)
        {
            Debug.LogError("PowerDisplay null UI object");
            return;
        }

        m_Tili[0] = CheckboxHeart1.transform.FindChild("Tili").gameObject;
        m_Tili[1] = CheckboxHeart2.transform.FindChild("Tili").gameObject;
        m_Tili[2] = CheckboxHeart3.transform.FindChild("Tili").gameObject;
        m_Tili[3] = CheckboxHeart4.transform.FindChild("Tili").gameObject;
        m_Tili[4] = CheckboxHeart5.transform.FindChild("Tili").gameObject;
        m_Tili[5] = transform.FindChild("AddText/Tili").gameObject;
        
        for (int i = 0; i < 5+1; ++i)
        {
            if (!m_Tili[i])
            {
                Debug.LogError("PowerDisplay null UI object tili");
            }
        }
	}
	void Start () 
	{
        SocketClient subSocket = CommunicationMgr.Instance().GetSocketClient("login");
        if (null != subSocket && subSocket.IsConnected())
        {
            // Registration happens only when the login socket is already connected at Start time.
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_PHYSICAL_POWER, this);
        }
        
        SetPowerDisplay();
	}
    void OnEnable() 
    {
        // Subscribing on every enable is balanced by the unsubscribes in OnDisable, so handlers do
        // not stack up across enable cycles.
        if(m_TimeManager != null)
        {
            m_TimeManager.OnApplicationPauseTimeReset += SetPowerDisplay;
        }
        else
        {
            m_TimeManager = TimeManager.Instance();
            m_TimeManager.OnApplicationPauseTimeReset += SetPowerDisplay;
        }

        // SetPowerDisplay reads the cached master, and while it is null that method logs an error
        // and returns.
        m_master = CharacterManager.Instance().GetMaster();
        if (null != m_master)
        {
            m_master.OnPowerChange += SetPowerDisplay;
        }
        else
        {
            Debug.LogError("master null");
        }
    }
    void OnDisable()
    {
        if (m_TimeManager != null)
        {
            m_TimeManager.OnApplicationPauseTimeReset -= SetPowerDisplay;
        }
        if (null != m_master)
        {
            m_master.OnPowerChange -= SetPowerDisplay;
        }
    }
    public void ShowTili(byte nPower)
    {
        StartCoroutine(ShowTiliAnim(nPower));
    }
    /// <summary>
    /// Example: nPower 3 lights m_Tili[2], the third heart, and 7 lights the extra slot 5. An
    /// nPower of 0 lights nothing but still waits one second and raises OnShowHeartFinish.
    /// </summary>
    private IEnumerator ShowTiliAnim(byte nPower)
    {
        if (nPower > 5)
        {
            m_Tili[5].SetActive(true);
        }
        else if (nPower > 0)
        {
            m_Tili[nPower - 1].SetActive(true);
        }

        yield return new WaitForSeconds(1);

        if (nPower > 5)
        {
            m_Tili[5].SetActive(false);
        }
        else if (nPower > 0)
        {
            m_Tili[nPower - 1].SetActive(false);
        }

        if (OnShowHeartFinish != null)
        {
            OnShowHeartFinish();
        }
    }

    //根据服务器返回体力值更新体力显示
    public void SetPowerDisplay()
    {
        if (!CheckboxHeart2 || !CheckboxHeart3 || !CheckboxHeart4 || !CheckboxHeart5 || !CheckboxHeart1 || !TimeText || !AddText)
        {
            Debug.LogError("PowerDisplay null UI object");
            return;
        }
        if(m_master == null)
        {
            Debug.LogError("SetPowerDisplay master null");
            return;
        }

        long npower = m_master.nPower;

        // Example: power 7 gives temp 2, which hides the timer and shows "+2" with all five hearts
        // checked. Power 5 hides both labels, and power 3 shows the timer and checks hearts one to
        // three.
        long temp = npower - 5;
        if (npower > 5)
        {
            TimeText.gameObject.SetActive(false);
            AddText.gameObject.SetActive(true);
            AddText.text = string.Format("+{0}", temp);
        }
        else if (npower == 5)
        {
            TimeText.gameObject.SetActive(false);
            AddText.gameObject.SetActive(false);
        }
        else
        {
            AddText.gameObject.SetActive(false);
            TimeText.gameObject.SetActive(true);
            // Passing true makes SetTime recompute the remaining seconds from the server clock
            // instead of continuing the local count.
            SetTime(true);          
        }

        CheckboxHeart1.value = npower >= 1;
        CheckboxHeart2.value = npower >= 2;
        CheckboxHeart3.value = npower >= 3;
        CheckboxHeart4.value = npower >= 4;
        CheckboxHeart5.value = npower >= 5;
    }
    //体力恢复时间显示
    private void SetTime(bool reset)
    {
        if (reset)
        {
            Master master = CharacterManager.Instance().GetMaster();
            if (master == null)
            {
                return;
            }
            // Seconds left until the next recovery, computed as the master's recovery timestamp
            // minus the current server time.
            m_lessTime = (int)(master.nPowerTime - TimeManager.Instance().GetServerTime());
        }

        if (m_lessTime > 0)
        {
            // Example: 125 seconds left shows "02:05", and the count then drops to 124 for the
            // next tick.
            TimeSpan ts1 = new TimeSpan(0, 0, 0, m_lessTime);
            TimeText.text = string.Format("{0:D2}:{1:D2}", ts1.Minutes, ts1.Seconds);
            m_lessTime -= 1;
        }
        else
        {
            // Hiding the label stops Update from ticking, so the request goes out once until
            // SetPowerDisplay shows the timer again.
            this.TimeText.gameObject.SetActive(false);
            SendRequestPower();
        }
    }
    //刷新显示时间
    private float m_time = 0f;
    private float m_waitTime = 1f;
    void Update()
    {
        if (TimeText.gameObject.activeSelf)
        {
            // Time accumulates until it passes one second, then resets to zero and advances the
            // countdown by one step, so each step takes a little over a second.
            if (m_time <= m_waitTime)
            {
                m_time += Time.smoothDeltaTime;
            }
            else
            {
                m_time = 0.0f;
                SetTime(false);
            }
        }
    }
    /// <summary>
    /// 发送请求体力列表
    /// </summary>
    private void SendRequestPower()
    {
        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
            // Asks the server over the login socket for the current power, keyed by the master's
            // account ID.
            SocketMessage.SendBegin("login", (ushort)PROTOCOL.CS_PHYSICAL_POWER);
            SocketMessage.SendUint(master.GetAccountID());
            SocketMessage.SendEnd();
        }
    }

    private Master m_master = null;
}
