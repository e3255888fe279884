/*
 * Keeps two per-account caches of 128×128 render textures, one for head photos and one for skid
 * textures, behind a lazily created singleton registered through KernelManager. The add methods
 * create a texture named after the account ID only when that ID is absent, so repeated adds keep
 * the first texture. The get methods return null for unknown IDs. The delete and clear methods
 * remove entries from the dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeadPhotoMgr : MonoBehaviour
{
    static HeadPhotoMgr s_Instance = null;
    Dictionary<uint, RenderTexture> m_PlayerHeadList = new Dictionary<uint, RenderTexture>();
    Dictionary<uint, RenderTexture> m_PlayerSkidList = new Dictionary<uint, RenderTexture>();

    public static HeadPhotoMgr Instance()
    {
        // The first call creates the component through AddKernel and caches it, and later calls
        // return the cached instance.
        if (s_Instance == null)
        {
            s_Instance =(HeadPhotoMgr)KernelManager.Instance().AddKernel<HeadPhotoMgr>();
        }
        
        return s_Instance;
    }
	
    //得到玩家头像图片
    public void AddPlayerHeadPhoto(uint nAccountID)
    {
        if (!m_PlayerHeadList.ContainsKey(nAccountID))
        {
            RenderTexture rtHead = new RenderTexture(128,128,1,RenderTextureFormat.Default,RenderTextureReadWrite.Default);
            if(rtHead != null)
            {
                // The texture is named by the account ID, so account 42 gives a texture named
                // "42".
                rtHead.name = nAccountID.ToString();
            }

            m_PlayerHeadList.Add(nAccountID,rtHead);
        }
    }

    //得到头像图片
    public RenderTexture GetPlayerTexture(uint nAccuntID)
    {
        if(m_PlayerHeadList.ContainsKey(nAccuntID))
        {
            return m_PlayerHeadList[nAccuntID];
        }
        return null;
    }

    //删除玩家头像图片
    public void DeletePlayerHeadPhoto(uint nAccuntID)
    {
        if(m_PlayerHeadList.ContainsKey(nAccuntID))
        {
            m_PlayerHeadList.Remove(nAccuntID);
        }
    }

    //得到车手贴图
    public RenderTexture GetPlayerSkidTexture(uint nAccount)
    {
        if(m_PlayerSkidList.ContainsKey(nAccount))
        {
            return m_PlayerSkidList[nAccount];
        }
        return null;
    }

    //添加玩家贴图
    public void AddPlayerSkidTexture(uint nAccount)
    {
        if (!m_PlayerSkidList.ContainsKey(nAccount))
        {
            RenderTexture rtHead = new RenderTexture(128,128,1,RenderTextureFormat.Default,RenderTextureReadWrite.Default);
            if(rtHead != null)
            {
                rtHead.name = nAccount.ToString();
            }

            m_PlayerSkidList.Add(nAccount,rtHead);
        }
    }
	
    //删除玩家贴图
    public void DelPlayerSkidTexture(uint nAccount)
    {
        if (m_PlayerSkidList.ContainsKey(nAccount))
        {
            m_PlayerSkidList.Remove(nAccount);
        }
    }

    //清除玩家头像表
    public void ClearPlayerHeadPhoto()
    {
        // This clears the skid cache as well as the head photo cache.
        m_PlayerHeadList.Clear();
        m_PlayerSkidList.Clear();
    }
}
