/*
 * Builds a scrolling panel that lists the current stage's buffs. InitData hides the caller's other
 * UI object, wires the close button, and creates one BuffListItem prefab per entry of StageMgr's
 * stage buff list. Each item is parented under the grid and given its config, and the grid is then
 * asked to reposition. Closing the panel shows the other UI again, destroys this panel and frees
 * memory, so InitData must have run for the close button to respond.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffList : MonoBehaviour
{
    public GameObject mBrnClose;
    public Transform mGridParent;
    public UIGrid mMyGrid;

    private GameObject mOtherUI = null;

    public void InitData(GameObject otherui)
    {
        mOtherUI = otherui;
        // If any inspector reference is missing, the panel destroys itself at once, before the
        // other UI is hidden, so that UI stays visible.
        if (mBrnClose == null || mGridParent == null || mMyGrid == null)
        {
            Debug.LogError(string.Format("BuffList InitData fail,obj was null"));
            DestroyImmediate(gameObject, true);
            return;
        }

        if(mOtherUI != null)
        {
            mOtherUI.SetActive(false);
        }

        UIEventListener.Get(mBrnClose).onClick += OnBtnClose;
        List<StageBuffCfg> mStageBuffList = StageMgr.Instance().GetStageBuffList();
        for (int i = 0; i < mStageBuffList.Count; i++)
        {
            // A prefab that fails to load is skipped, but the loop index still advances, so later
            // items keep names that match their config positions.
            GameObject obj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/PVE/BuffListItem");
            if(obj == null)
            {
                continue;
            }

            // Naming each item by its index gives it a distinct name that matches its place in the
            // config list.
            obj.name = i.ToString();
            obj.transform.parent = mGridParent;
            obj.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
            obj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);

            BuffListItem mBuffItem = obj.GetComponent<BuffListItem>();
            if(mBuffItem != null)
            {
                mBuffItem.InitData(mStageBuffList[i]);
            }
            // repositionNow only flags the grid, which lays out its children later, so setting it
            // on each pass adds no extra work.
            mMyGrid.repositionNow = true;
        }
    }

    void OnBtnClose(GameObject obj)
    {
        if(mOtherUI != null)
        {
            mOtherUI.SetActive(true);
        }
        // The hidden UI is restored before this object is destroyed, because mOtherUI is read from
        // this component.
        DestroyImmediate(gameObject, true);
        Utility.ClearMemory();
    }

}
