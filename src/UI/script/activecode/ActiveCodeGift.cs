/*
 * Fills up to three gift slots from a list of ActivationReward entries, and destroys its own
 * GameObject when the OK button is clicked or when setup fails. InitData must run first: it wires
 * the button, collects the slots in order and hands each reward to the matching slot's
 * CodeGiftItem.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActiveCodeGift : MonoBehaviour 
{
    public GameObject   mBtnOK;    
    public GameObject   mGift1;
    public GameObject   mGift2;
    public GameObject   mGift3;
    //////////////////
    List<GameObject> mGiftList = new List<GameObject>();

    /////////////////
    //Public
    public void InitData(List<ActivationReward> data)
    {
        List<ActivationReward> list = data;
        // A null list or any unassigned slot or button destroys the popup at once and frees
        // memory, instead of showing a partial dialog.
        if (data == null || mBtnOK == null || mGift1 == null || mGift2 == null || mGift3 == null)
        {
            Debug.LogError(string.Format("ActiveCodeGift InitData fail"));
            DestroyImmediate(gameObject, true);
            Utility.ClearMemory();
            return;
        }

        UIEventListener.Get(mBtnOK).onClick += OnBtnOKClick;

        mGiftList.Add(mGift1);
        mGiftList.Add(mGift2);
        mGiftList.Add(mGift3);

        // Fills min(rewards, 3) slots: two rewards fill mGift1 and mGift2 and leave mGift3 as it
        // is, and a fourth reward is ignored. Slots without a CodeGiftItem are skipped.
        for (int i = 0; i < list.Count && i < mGiftList.Count; i++ )
        {
            CodeGiftItem item = mGiftList[i].GetComponent<CodeGiftItem>();
            if (item != null)
            {
                item.InitData(list[i]);
            }
        }
    }

    /////////////////
    //Private
    void OnBtnOKClick(GameObject obj)
    {
        DestroyImmediate(gameObject, true);
        Utility.ClearMemory();
    }
}
