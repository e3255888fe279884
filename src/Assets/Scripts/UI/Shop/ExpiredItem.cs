/*
 * Fills one row of the expired-items list from a ShopItem, with its name, an icon from the
 * UI/Textures/Icon128 folder, and a price shown next to the matching currency marker.
 */
using UnityEngine;

public class ExpiredItem : MonoBehaviour
{
    public GameObject mGold = null;
    public GameObject mRMB = null;
    public UISprite mEquipIcon = null;
    public UILabel mEquipName = null;
    public UILabel mEquipPrice = null;
    private uint mEquipID = 0;
    private ShopItem mShopItem = null;
    /// <summary>
    /// A null item logs an error and destroys this row; a missing template returns with the row
    /// untouched. Both currency markers are hidden first, so only the branch for the item's type
    /// shows one: whole dresses use the template's diamond price with mRMB, and the listed wearable
    /// types use its gold price with mGold. Other types get no price, no marker and an empty icon
    /// name.
    /// </summary>
    public void SetItemData(ShopItem shopData)
    {
        mShopItem = shopData;
        if (mShopItem == null)
        {
            Debug.LogError("SetItemData fail,shopData is null");
            DestroyImmediate(gameObject.transform.gameObject, true);
            return;
        }

        ItemTemplate itemData = ItemTemplateMgr.Instance().GetItemData(mShopItem.mItemID);
        if(itemData == null)
        {
            return;
        }

        mGold.gameObject.SetActive(false);
        mRMB.gameObject.SetActive(false);

        string iconPath = "UI/Textures/Icon128/";

        string iconName = string.Empty;
        int typeRebate = 10000;
        switch (mShopItem.mItemType)
        {
            case EItemType.IT_WHOLEDRESS:
                iconName = ItemTemplateMgr.Instance().GetIconImageName(mShopItem.mItemID);
                typeRebate = ShopManager.Instance().GetShopItemTypeRebate(ShopItemType.SHOP_ITEM_7);
                int decPrice = itemData.GetBuyDiamond();
                // Both branches apply the SHOP_ITEM_7 category rebate and the item's own mRebeat
                // through ShopManager.GetPrice.
                int price = ShopManager.Instance().GetPrice(decPrice, typeRebate, mShopItem.mRebeat);
                mEquipPrice.text = price.ToString();
                mRMB.SetActive(true);
                break;
            case EItemType.IT_CLOTH:
            case EItemType.IT_TROUSERS:
            case EItemType.IT_HAIR:
            case EItemType.IT_FACE:
            case EItemType.IT_WING:
            case EItemType.IT_TAIL:
            case EItemType.IT_WEAPON:
            case EItemType.IT_SPRITE:
                iconName = ItemTemplateMgr.Instance().GetIconImageName(mShopItem.mItemID);
                typeRebate = ShopManager.Instance().GetShopItemTypeRebate(ShopItemType.SHOP_ITEM_7);
                int decGlodPrice = itemData.GetBuyGold();
                int goldPrice = ShopManager.Instance().GetPrice(decGlodPrice, typeRebate, mShopItem.mRebeat);
                mEquipPrice.text = goldPrice.ToString();
                mGold.SetActive(true);
                break;
        }
        mEquipName.text = itemData.GetItemName();

        // The sprite is looked up under the same name as the texture file the atlas was built
        // from.
        UIAtlas itemAtlas = Utility.CreateUIAtlasFromTextures(iconPath + iconName);
        if (itemAtlas != null)
        {
            mEquipIcon.atlas = itemAtlas;
            mEquipIcon.spriteName = iconName;
        }
    }
}
