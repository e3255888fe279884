/*
 * Trigger that, when the player's own character enters, asks the race state manager to apply the
 * cross-obstacle speed boost, once per account ID until the component is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 跨障
/// </summary>
public class AddSpeedScript : MonoBehaviour
{
    public int   m_ItemID = 1;
    private Master m_Master;
    private uint   nAccountID;
    private uint   nRoomID;

    /// <summary>
    /// 进入触发器的对象的AccountID
    /// </summary>
    private List<uint> m_triggerList;

    void Awake()
    {
        m_Master = CharacterManager.Instance().GetMaster();
        if( m_Master )
        {
            nAccountID = m_Master.GetAccountID();
            nRoomID    = m_Master.GetMasterCurRoomID();
        }

        m_triggerList = new List<uint>();
    }

    /// <summary>
    /// Clearing on disable lets the same account trigger again after the object is re-enabled.
    /// </summary>
    void OnDisable()
    {
        //清空触发列表
        m_triggerList.Clear();
    }

    /// <summary>
    /// 跨障道具，触发器只接受master
    /// </summary>
    /// <param name="collisionInfo"></param>
    void OnTriggerEnter(Collider collisionInfo)
    {
        Character characterScript = collisionInfo.transform.GetComponent<Character>();
        if (characterScript == null)
            return;

        // Non-master characters are rejected before the duplicate check, so they are never
        // recorded.
        if (characterScript.GetCharaterType() == CharacterType.MASTER)
        {
            //遍历所有的触发者acoount_id
            if (m_triggerList.Exists(a => a == characterScript.GetAccountID()))
                return;

            m_triggerList.Add(characterScript.GetAccountID());

            //仅有master QTE
            RaceGameStateManager rg = BaseStateManager.Instance() as RaceGameStateManager;
            // Works only while the active state manager is a RaceGameStateManager; otherwise it
            // just logs an error.
            if (rg)
                rg.OnUserCrossAddSpeed();
            else
                Debug.LogError("跨障加速触发器触发时，找不到RaceGameStateManager");
        }
    }
}
