/*
 * Fills one row of the buff list from a StageBuffCfg. It sets the description text, builds an
 * atlas from the Icon128 texture named by the buff image ID, and uses that same ID as the sprite
 * name.
 */
using UnityEngine;

public class BuffListItem : MonoBehaviour
{
    public UISprite mIcon;
    public UILabel mDesc;

    private StageBuffCfg mData = null;

    public void InitData(StageBuffCfg data)
    {
        mData = data;
        // Missing data or widgets leave the row with whatever the prefab shows.
        if (mData == null || mIcon == null || mDesc == null)
        {
            Debug.Log(string.Format("BuffListItem InitData fail,obj is null"));
            return;
        }

        mDesc.text = mData.nBuffDesc;

        string res = "UI/Textures/Icon128/";
        string name = mData.strBuffImgID;
        UIAtlas TUIAtlas = Utility.CreateUIAtlasFromTextures(res + name);
        // If no atlas can be built, the icon keeps its previous atlas and sprite.
        if (TUIAtlas != null)
        {
            mIcon.atlas = TUIAtlas;
            mIcon.spriteName = name;
        }
    }
}
