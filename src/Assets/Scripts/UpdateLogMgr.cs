/*
 * Holds the update log entries that ActiveUIModel lists. It is a lazily created singleton whose
 * list is replaced whole by SetUpdateLogInfo and read by GetUpdateLogInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpdateLogInfoNode
{
    public string title;
    public string description;
}

/// <summary>
/// 版本更新日志管理器
/// </summary>
public class UpdateLogMgr : MonoBehaviour
{
    #region 变量
    private List<UpdateLogInfoNode> mUpdateLogInfoList;
    #endregion

    #region 单实例
    private static UpdateLogMgr s_Instance = null;
    #endregion

    #region 接口函数
    public static UpdateLogMgr Instance()
    {
        if (s_Instance == null)
        {
            // The instance is created through KernelManager on first use and given an empty list.
            // Readers therefore get an empty list, not null, until another list is set.
            s_Instance = KernelManager.Instance().AddKernel<UpdateLogMgr>();
            s_Instance.SetUpdateLogInfo(new List<UpdateLogInfoNode>());
        }
        return s_Instance;
    }
    #endregion

    public void SetUpdateLogInfo(List<UpdateLogInfoNode> list)
    {
        // The caller's list is kept by reference, so later changes to it show through
        // GetUpdateLogInfo. A null list is accepted as well.
        mUpdateLogInfoList = list;
    }

    /// <summary>
    /// Get update log Info.
    /// </summary>
    /// <returns>List<UpdateLogInfoNode></returns>
    public List<UpdateLogInfoNode> GetUpdateLogInfo()
    {
        return mUpdateLogInfoList;
    }
}
