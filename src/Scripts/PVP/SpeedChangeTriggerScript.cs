/*
 * Speed-change trigger: when the master enters, it sends the account, room and item ID to the
 * server, and for the master or a robot it reads the item template and changes that character's
 * speed for the item's duration. Each account ID triggers it once until the component is disabled,
 * which clears the list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 变速触发器
/// </summary>
public class SpeedChangeTriggerScript : MonoBehaviour
{
    public int   m_ItemID = 135;
    private Master     m_Master;
    private uint       nAccountID;
    private uint       nRoomID;

    /// <summary>
    /// 进入触发器的对象的AccountID
    /// </summary>
    private List<uint> m_triggerList;

    void Awake()
    {
        // Account and room IDs are captured once here; if no master exists yet they stay zero, and
        // every later master entry fails the send check.
        m_Master = CharacterManager.Instance().GetMaster();
        if( m_Master )
        {
            nAccountID = m_Master.GetAccountID();
            nRoomID    = m_Master.GetMasterCurRoomID();
        }

        m_triggerList = new List<uint>();
    }

    void OnDisable()
    {
        //清空触发列表
        m_triggerList.Clear();
    }

    void OnTriggerEnter(Collider collisionInfo)
    {
        Character characterScript = collisionInfo.transform.GetComponent<Character>();
        if (characterScript == null)
            return;

        //遍历所有的触发者acoount_id
        if (m_triggerList.Exists(a => a == characterScript.GetAccountID()))
            return;

        // Any character is recorded before the type checks, so a master whose send check failed is
        // not retried on a later entry.
        m_triggerList.Add(characterScript.GetAccountID());

        if (characterScript.GetCharaterType() == CharacterType.MASTER)
        {
            // A failed check returns before the speed change, so the master gets no local effect
            // either.
            if (nAccountID > 0 && nRoomID > 0 && m_ItemID > 0 )
            {
                SocketMessage.SendBegin("login", 20262);
                SocketMessage.SendUint(nAccountID);                    //帐号ID
                SocketMessage.SendUint(nRoomID);    	                //房间ID
                SocketMessage.SendUint((uint)m_ItemID);          //道具ID
                SocketMessage.SendEnd();
            }
            else
            {
                Debug.LogError("SpeedChangeTriggerScript nAccountID or nRoomID or m_ItemID  <=0");
                return;
            }
        }

        if (characterScript.GetCharaterType() == CharacterType.MASTER ||
            characterScript.GetCharaterType() == CharacterType.ROBOT)
        {
            ItemTemplate item = ItemTemplateMgr.Instance().GetItemData((uint)m_ItemID);
            if (item == null)
            {
                Debug.LogError("buffer null ID[" + m_ItemID + "]");
                return;
            }

            EItemType _itemType = item.GetItemType();
            bool bAdd;
            // Only item 135 speeds up and 136 slows down; any other ID logs an error after the
            // template has already been found.
            if (m_ItemID == 135)
                bAdd = true;
            else if (m_ItemID == 136)
                bAdd = false;
            else
            {
                Debug.LogError("SpeedChangeTriggerScript m_ItemID not equal 135 or 136");
                return;
            }

            // The template's speed amount and duration in seconds go to TriggerChangeSpeed, with
            // the direction chosen above.
            CharGameController _character = characterScript.gameObject.GetComponent<CharGameController>();
            if (_character != null)
                _character.TriggerChangeSpeed(item.GetAddSpeed(), item.GetTimeSeconds(), bAdd);
            else
                Debug.LogError("SpeedChangeTriggerScript m_MasterGameController null");
        }
    }
}
