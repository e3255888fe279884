/*
 * Pulls a coin toward the master character while that character's m_bXiJin flag is set. Each
 * frame, Update checks whether the coin is within m_range of the master on both z and y. Once it
 * is, m_bIsFly stays true even if m_bXiJin is cleared, and flyCoin moves the coin with growing
 * speed until it is within 1 unit. At that point the coin deactivates itself and reports its
 * position through OnXiCoin. reset runs on disable, so a reused coin starts again from rest.
 */
using UnityEngine;

public class CoinFly : MonoBehaviour
{
    /// <summary>
    /// Acceleration in units per second, added to m_Speed every frame the coin flies.
    /// </summary>
    private float m_AddSpeed = 15f;
    private MasterGameController m_MasterGc = null;
    private float m_Speed = 0f;
    private bool m_bIsFly = false;
    private float m_range = 5f;


    private void Awake()
    {
        SetMasterControl();
    }

    private void OnDisable()
    {
        reset();
    }

    private void SetMasterControl()
    {
        // The master may not exist yet during Awake; CheckIsFly repeats this lookup every frame
        // until it succeeds.
        Master master = CharacterManager.Instance().GetMaster();
        if (null != master)
        {
            m_MasterGc = master.gameObject.GetComponent(typeof(MasterGameController)) as MasterGameController;
        }

    }

    // 检测吸金币状态
    private void CheckIsFly()
    {
        if (null == m_MasterGc)
        {
            SetMasterControl();
            return;
        }

        if (!m_MasterGc.m_bXiJin || m_bIsFly)
        {
            return;
        }
        // x is not compared, so a coin in another lane is still pulled once its z and y are each
        // within 5 of the master.
        if ( (Mathf.Abs(transform.position.z - m_MasterGc.transform.position.z) < m_range) && (Mathf.Abs(transform.position.y - m_MasterGc.transform.position.y) < m_range) )
        {
			m_bIsFly = true;
        }
    }
    
    private void flyCoin()
    {
		if (m_MasterGc == null) {
			return ;
		}
		
        if ((transform.position - m_MasterGc.transform.position).magnitude < 1f)
        {
            // Deactivating triggers OnDisable, which also calls reset.
            gameObject.SetActive(false);
            m_MasterGc.OnXiCoin(gameObject.transform.position);
            reset();
        }
        else
        {
            // m_Speed rises by 15 per second. After 0.5 s at 60 fps it is 7.5, so the Lerp factor
            // is 7.5/60 = 0.125 and the coin covers 12.5% of the remaining gap that frame. Lerp
            // clamps the factor at 1, so a large factor snaps the coin onto the master.
            m_Speed += m_AddSpeed * Time.smoothDeltaTime;
            transform.position = Vector3.Lerp(transform.position, m_MasterGc.transform.position, m_Speed * Time.smoothDeltaTime);
        }
    }
    
    private void Update()
    {
        CheckIsFly();
        
        if (m_bIsFly)
        {
            flyCoin();
        }
    }

    void reset()
    {
        m_Speed = 0f;
        m_bIsFly = false;
    }
}
