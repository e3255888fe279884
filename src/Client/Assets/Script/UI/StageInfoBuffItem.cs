/*
 * Represents one buff slot. InitData binds a StageBuffCfg, asks StageMgr whether that buff is
 * already chosen, shows the selected mark and loads the icon. Each click toggles the choice and
 * reports it to StageMgr.
 */
using UnityEngine;

public class StageInfoBuffItem : MonoBehaviour
{
	public UISprite buffIcon = null;
	
	public GameObject mSelected = null;
	public GameObject mBack = null;
	
	private StageBuffCfg mBuffData = null;
	private bool bSelected = false;

	public void InitData(StageBuffCfg buffData)
	{
		mBuffData = buffData;
		
		if (mBuffData == null ||
			buffIcon == null ||
			mSelected == null ||
			mBack == null)
		{
			Debug.LogError(string.Format("StageInfoBuffItem InitData fail, obj was null"));
			return;
		}
		
		// Removing before adding leaves one click handler even when StageInfo.UpdateData
		// re-initialises the slot.
		UIEventListener.Get(mBack).onClick -= OnItemClick; 
			UIEventListener.Get(mBack).onClick += OnItemClick;
		
		bSelected = StageMgr.Instance().GetIsHaveTheBuff(mBuffData.mStageBuffID);

		mSelected.SetActive(bSelected);
		
		string  tPath = "UI/Textures/Icon128/";
		string BuffImgPath = mBuffData.strBuffImgID;
		UIAtlas IABuffAta = Utility.CreateUIAtlasFromTextures(tPath + BuffImgPath);
		if (IABuffAta != null)
		{
			buffIcon.atlas = IABuffAta;
			buffIcon.spriteName = BuffImgPath;
		}
	}
	
	private void OnItemClick(GameObject obj)
	{
		if (bSelected)
		{
			bSelected = false;
		}
		else
		{
			bSelected = true;
		}
		
		// StageMgr is told first, then the selected mark is updated to match.
		StageMgr.Instance().AddOrDeleteOneStageBuff(mBuffData.mStageBuffID,bSelected);
		mSelected.SetActive(bSelected);
	}
}
