/*
 * Shows a friend's intimacy value. InitData asks FriendMgr for the current grade's name, colour
 * and maximum, then fills two labels, a progress slider and a value/max text, and wires the close
 * button to destroy the window.
 */
using UnityEngine;

public class FriendQinMiUI : MonoBehaviour
{
    public GameObject mClose;
    public UILabel mQinMiText1;
    public UILabel mQinMiText2;
    public UISlider mQinMiProgress;
    public UILabel mQinMiProgressValue;

    public void InitData(uint nQinMi)
    {
        if (mClose == null ||
            mQinMiText1 == null ||
            mQinMiText2 == null ||
            mQinMiProgress == null)
        {
            Debug.LogError("-----InitData Fail, obj is null");
            return;
        }

        string strCurIntimateName = string.Empty;
        string strIntimateNameColor = string.Empty;
        uint nGradeMaxValue = 0;

        FriendMgr.Instance().GetFriendIntimateNameColourMaxValue(nQinMi, ref strCurIntimateName, ref strIntimateNameColor, ref nGradeMaxValue);

        mQinMiText1.text = string.Format("[{0}]{1}", strIntimateNameColor, strCurIntimateName);
        mQinMiText2.text = strCurIntimateName;

        // A zero maximum becomes 1 so the division stays finite. For example, intimacy 30 with a
        // maximum of 100 sets the slider to 0.3 and the text to 30/100.
        if (nGradeMaxValue == 0)
        {
            nGradeMaxValue = 1;
        }
        float fValue = (nQinMi * 1.0f) / (nGradeMaxValue * 1.0f);
        mQinMiProgress.value = fValue;
        mQinMiProgressValue.text = string.Format("{0}/{1}", nQinMi, nGradeMaxValue);

        UIEventListener.Get(mClose).onClick += OnCloseClick;
    }

    void OnCloseClick(GameObject obj)
    {
        DestroyImmediate(gameObject, true);
        Utility.ClearMemory();
    }
}
