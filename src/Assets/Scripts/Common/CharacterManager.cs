/*
 * Tracks the game's characters: one local master and other players keyed by account ID, each
 * spawned from a sex-specific prefab and kept alive across scene loads. CreateCharacter builds the
 * object, attaches a Master, Robot or Player component, runs its Create and only then registers
 * it. The destroy methods tear objects down and drop their entries, and GetCharacter checks the
 * player dictionary before the master. The mode checks read the master's game mode, and
 * disconnected players are first flagged by SetPlayerDisConnect and later removed in bulk by
 * ClearDisconnectPlayers.
 */
using System.Collections.Generic;
using UnityEngine;

// 角色管理
public class CharacterManager : MonoBehaviour
{
    /// <summary>
    /// Filled on the first Instance() call and reused after that.
    /// </summary>
    private static CharacterManager s_Instance = null;
    
    public delegate void WatchedPlayerChangeEvent();
    public event WatchedPlayerChangeEvent OnWatchedPlayerChange;

    /// <summary>
    /// Holds every character except the master, which is kept only in m_Master and is never added
    /// here.
    /// </summary>
    private Dictionary<uint, Player> m_PlayerList = new Dictionary<uint, Player>();
    private Master m_Master = null;
    public string m_FemaleCharPrefab = "Avatar/Prefabs/Character-Female";
    public string m_MaleCharPrefab = "Avatar/Prefabs/Character-Male";
    // 单例类
    public static CharacterManager Instance()
    {
        if (null == s_Instance)
        {
            // The manager is created as a component through KernelManager, so it needs no scene
            // placement of its own.
            s_Instance = KernelManager.Instance().AddKernel<CharacterManager>();
        }

        return s_Instance;
    }

    // 创建角色
    public Character CreateCharacter(bool bIsMaster, CharacterData info)
    {
        // 主角
        if (bIsMaster)
        {
            // Only one master may exist, so a second request returns null and leaves the existing
            // master untouched.
            if (m_Master != null)
            {
                Debug.LogError("Master is exist, Cant't create repeatly!");
                return null;
            }
            
            GameObject objMaster = Utility.CreateGameObjectFromPrefab(info.eSex == SEX.MALE ? m_MaleCharPrefab : m_FemaleCharPrefab);
            if (objMaster == null)
            {
                Debug.LogError("Prefab[" + (info.eSex == SEX.MALE ? m_MaleCharPrefab : m_FemaleCharPrefab) + "] is not exist!");
                return null;
            }

            objMaster.name = info.strName;
            // Because the object survives scene loads, it stays until DestroyCharacter or
            // DestroyAllCharacters removes it.
            DontDestroyOnLoad(objMaster);

            m_Master = objMaster.AddComponent<Master>();
            if (m_Master == null)
            {
                Debug.LogError("Master script is not attached!");
                DestroyImmediate(objMaster);
                return null;
            }

            // 创建失败
            if (!m_Master.Create(info))
            {
                Debug.LogError("Create master failed!");
                DestroyImmediate(objMaster);
                return null;
            }
            
            return m_Master;    // 返回主角对象
        }
        //机器人
        if (m_PlayerList.ContainsKey(info.nAccountID))
        {
            Debug.LogError("Player[account: " + info.nAccountID + "] is exist, can't create repeatly!");
            return null;
        }

        // 创建玩家
        GameObject objPlayer = Utility.CreateGameObjectFromPrefab(info.eSex == SEX.MALE ? m_MaleCharPrefab : m_FemaleCharPrefab);
        if (objPlayer == null)
        {
            Debug.LogError("Prefab[" + (info.eSex == SEX.MALE ? m_MaleCharPrefab : m_FemaleCharPrefab) + "] is not exist!");
            return null;
        }

        objPlayer.name = info.strName;
        DontDestroyOnLoad(objPlayer);

        Player player;
        // Account IDs below 1000000 become robots: 999999 gets a Robot, 1000000 gets a Player, and
        // both are stored as Player.
        if (info.nAccountID < 1000000)
        {
            player = objPlayer.AddComponent<Robot>();
        }
        else {
            player = objPlayer.AddComponent<Player>();
        }
        if (player == null)
        {
            Debug.LogError("Player script is not attached!");
            DestroyImmediate(objPlayer);
            return null;
        }

        // 创建失败
        if (!player.Create(info))
        {
            Debug.LogError("Create player failed!");
            DestroyImmediate(objPlayer);
            return null;
        }

        // 放入列表
        m_PlayerList.Add(info.nAccountID, player);

        return player;
    }

    // 销毁角色
    public void DestroyCharacter(uint nAccountID)
    {
        // The player list is checked before the master, and DestroyImmediate removes the object
        // within the call.
        if (m_PlayerList.ContainsKey(nAccountID))
        {
            Player player = m_PlayerList[nAccountID];
            if (player != null)
            {
                DestroyImmediate(player.gameObject);
            }

            // 移除
            m_PlayerList.Remove(nAccountID);
        }
        else if (m_Master != null && m_Master.GetAccountID() == nAccountID)
        {
            DestroyImmediate(m_Master.gameObject);

            m_Master = null;
        }
    }

    /// <summary>
    /// Unlike DestroyCharacter, this never touches the master and uses Destroy, so the object
    /// lingers until the end of the frame although its entry is removed now.
    /// </summary>
    public void DestroyOtherPlayer(uint nAccountID)
    {
        if (m_PlayerList.ContainsKey(nAccountID))
        {
            Player player = m_PlayerList[nAccountID];
            if (player != null)
            {
                Destroy(player.gameObject);
            }

            // 移除
            m_PlayerList.Remove(nAccountID);
        }
    }
    
    // 销毁所有角色
    public void DestroyAllCharacters(bool bIsDestroyMaster)
    {
        // The loop only destroys objects and does not change the dictionary, so enumerating it is
        // allowed; the entries are cleared afterwards.
        foreach (uint nAccID in m_PlayerList.Keys)
        {
            Player player = m_PlayerList[nAccID];
            if (player != null)
            {
                DestroyImmediate(player.gameObject);
            }
        }
        m_PlayerList.Clear();

        // 是否摧毁主角
        if (bIsDestroyMaster && m_Master != null)
        {
            DestroyImmediate(m_Master.gameObject);
        }
    }

    // 获取角色
    public Character GetCharacter(uint nAccountID)
    {
        if (m_PlayerList.ContainsKey(nAccountID))
        {
            Player player = m_PlayerList[nAccountID];
            // A null entry falls through to the master check instead of being returned.
            if (player != null)
            {
                return player;
            }
        }

        if (m_Master != null && m_Master.GetAccountID() == nAccountID)
        {
            return m_Master;
        }

        return null;
    }

    // 获取角色列表
    public Dictionary<uint, Player> GetPlayers()
    {
        // Returns the manager's own dictionary, so changes made by a caller change the manager's
        // list.
        return m_PlayerList;
    }

    // 获取主角
    public Master GetMaster()
    {
        return m_Master;
    }

    // 判断是否为单机模式
    public bool IsSingleMode()
    {
        // Unity's bool conversion is false both for null and for a destroyed master.
        if (m_Master)
        {
            return m_Master.nGameMode == (int)GameMode.GAME_MODE_SPEED_ONE;
        }

        Debug.LogError("Get Master null");
        return false;
    }

    // 判断是否为单机模式
    public bool IsSinglePVEMode()
    {
        if (m_Master)
        {
            return m_Master.nGameMode == (int)GameMode.GAME_MODE_PVE_ONE;
        }

        Debug.LogError("Get Master null");
        return false;
    }

    // 判断是否为分数竞速模式
    public bool IsMultiRaceMode()
    {
        if (m_Master)
        {
            return m_Master.nGameMode == (int)GameMode.GAME_MODE_SPEED_MULTI;
        }

        Debug.LogError("Get Master null");
        return false;
    }
    // 设置观战玩家
    public void SetWatchPlayer()
    {
        // Only notifies subscribers; it takes no player, so handlers must find the watched player
        // themselves.
        if (OnWatchedPlayerChange != null)
        {
            OnWatchedPlayerChange();
        }
    }

    public void SetPlayerDisConnect(uint nAcc)
    {
        // An unknown account is logged, while a known account with a null entry is ignored.
        if (m_PlayerList.ContainsKey(nAcc) )
        {
            Player player = m_PlayerList[nAcc];
            if (player != null)
            {
                player.isDisConnect = true;
            }
        }
        else
        {
            Debug.LogError(string.Format("----------Acc[{0}] not exist",nAcc));
        }
    }

    public void ClearDisconnectPlayers() {
        // Keys are gathered first because DestroyOtherPlayer removes entries, which is not allowed
        // while the dictionary is being enumerated.
        List<uint> lstAcc = new List<uint>();
        foreach (KeyValuePair<uint,Player> dir1 in m_PlayerList)
        {
            if (dir1.Value.isDisConnect)
            {
                lstAcc.Add(dir1.Key);
            }
        }
        for (int i =0;i < lstAcc.Count ;i++)
        {
            DestroyOtherPlayer(lstAcc[i]);
        }
    }



}
