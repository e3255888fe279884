/*
 * Fills one gem description row from the item template of the given item ID: its name plus an
 * optional target-type suffix, a description string, and a 128px icon whose atlas is built at run
 * time from a single texture.
 */
using UnityEngine;

public class GemDescItem : MonoBehaviour {
	
	//宝石的名称
	private UILabel NameText;
	//宝石的图标
	private UISprite GemIcon;
	//符文的介绍
	private UILabel DescText;

	void Awake()
	{
		GameObject temp = null;
		temp = transform.FindChild("NameText").gameObject;
		if (temp)
		{
			NameText = temp.GetComponent<UILabel>();
		}
		temp = transform.FindChild("GemIcon").gameObject;
		if (temp)
		{
			GemIcon = temp.GetComponent<UISprite>();
		}
		temp = transform.FindChild("ItemIntroduce").gameObject;
		if (temp)
		{
			DescText = temp.GetComponent<UILabel>();
		}

		if (!NameText || !GemIcon || !DescText)
		{
			Debug.LogError("GemItem init error!");
		}
	}

	public void SetItem(uint nItemID)
	{
		if (NameText && GemIcon && DescText) 
		{
			ItemTemplate data = ItemTemplateMgr.Instance().GetItemData(nItemID);
			if (data == null) 
			{
				Debug.LogError("buffer null ID[" + nItemID + "]");
				return;
			}
			
			// A nonzero string ID adds a suffix. For example, if the name is "X" and the looked-up
			// string is "Y", the label reads "X Y".
			int desc = ItemTemplateMgr.Instance().GetItemTargetTypeStringID(nItemID);
			if (desc != 0) 
			{
				string strDesc = StringManager.Instance().Get(desc);
				NameText.text = data.GetItemName() + " " + strDesc; 
			}
			else 
			{
				NameText.text = data.GetItemName();
			}
			
			// Description strings sit 10000 above the item ID, so item 305 reads string 10305.
			DescText.text = StringManager.Instance().Get((int)nItemID + 10000);
			
			// The texture path and the sprite name share one name, so image ID 12 loads
			// "UI/Textures/Icon128/item_12" and selects sprite "item_12" from that atlas.
			string imgname = "item_" + data.GetImageID();
			string path = "UI/Textures/Icon128/";
			UIAtlas atlas = Utility.CreateUIAtlasFromTextures(path + imgname);
			if(atlas != null)
			{
				GemIcon.atlas = atlas;
				GemIcon.spriteName = imgname;
				GemIcon.MakePixelPerfect();
			}
		}
	}
	
}
