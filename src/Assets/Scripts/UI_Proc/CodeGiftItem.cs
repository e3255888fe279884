/*
 * Fills one reward row. InitData looks up an icon id and a description for the reward's type,
 * count and time, then loads the icon texture as an atlas.
 */
using UnityEngine;

public class CodeGiftItem : MonoBehaviour 
{
    public UISprite mIcon;
    public UILabel mName;

    void Start()
    {
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="award">领取记录</param>
    public void InitData(ActivationReward award)
    {
        ActivationReward data = award;
        // If the data or either widget is missing, the method returns before activating the
        // object, so the row stays as it was.
        if (data == null || mIcon == null || mName == null)
        {
            Debug.LogError(string.Format("CodeGiftItem InitData fail"));
            return;
        }
        gameObject.SetActive(true);

        string iconId = RandomRewardMgr.Instance().GetItemImg((CardRewardType)data.nRewardType, data.nRewardCount);
        string pathPrix = "UI/Textures/Icon128/";

        string spriteImageFileName = iconId;
        // The texture path is "UI/Textures/Icon128/" plus the icon id, and the same id names the
        // sprite. If no atlas is made, the icon keeps its old sprite.
        UIAtlas atlas = Utility.CreateUIAtlasFromTextures(pathPrix + spriteImageFileName);

        if (atlas != null)
        {
            mIcon.atlas = atlas;
            mIcon.spriteName = spriteImageFileName;
        }
        string itemDesc = RandomRewardMgr.Instance().GetItemDesc((CardRewardType)data.nRewardType, data.nRewardCount, data.nTime);
        mName.text = itemDesc;
    }
}
