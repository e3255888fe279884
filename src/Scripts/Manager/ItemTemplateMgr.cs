/*
 * Loads item templates and several game configuration tables from XML at startup, then answers
 * lookups against them. One instance is created on the first Instance() call through
 * KernelManager, and its Start runs InitItemTemplateData as a coroutine. That coroutine fills the
 * template dictionary, then the score config, the combo speed-up and price values, and finally the
 * kill-count reward table, setting m_bIsPrepared at the end. Lookups before loading finishes get
 * null or a fallback value, so callers should check GetIsInitialized first. The icon methods turn
 * a template's type, sex and image ID into icon names and texture paths.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.Collections;
using System.IO;


public class ItemTemplateMgr : MonoBehaviour
{
    /// <summary>
    /// Keyed by template ID from cfg_TemplateID. It is filled only by InitItemTemplateData and
    /// emptied by OnDestroy.
    /// </summary>
    Dictionary<uint, ItemTemplate> m_ItemTemplateArray = new Dictionary<uint, ItemTemplate>();	// 物品模板

    /// <summary>
    /// Filled from cfg_scoreconfig.xml, except mReliveCost, which is read from cfg_config.xml.
    /// </summary>
    private ScoreConfig m_ScoreConfig = default(ScoreConfig);
    /// <summary>
    /// Filled from cfg_config.xml.
    /// </summary>
    private ComboSpeedupData m_ComboSpeedupCfg = default(ComboSpeedupData);

   
    
    /// <summary>
    /// Maps an exact kill count to a score reward, read from cfg_scorereward.xml.
    /// </summary>
    private Dictionary<int, int> mKillMonsterScoreRewardDictionary = new Dictionary<int, int>();    /// 连接杀怪数，得到的积分奖励

    /// <summary>
    /// Fragments joined with the image ID to form icon names. For example, Male + -Cloth- + 12
    /// gives Male-Cloth-12, and Wing- + 12 gives Wing-12.
    /// </summary>
    string s_strMale = "Male";
    string s_strFemale = "Female";
    string s_strCloth = "-Cloth-";
    string s_strTrousers = "-Trousers-";
    string s_strHair = "-Hair-";
    string s_strFace = "-Face-";
    string s_strSuit = "-Suit-";
    string s_strWing = "Wing-";
    string s_strTail = "Tail-";
    string s_strWeapon = "Weapon-Sword-";
    string s_strSprite = "Sprite-";
    /// <summary>
    /// Put in front of the item ID, not the image ID, for consumable item icons; item 3 gives
    /// item_3.
    /// </summary>
    string s_strItem = "item_";
    /// <summary>
    /// Folder prefix that GetIconNameAndTexturesRes puts in front of the icon name.
    /// </summary>
    string s_strTexture = "UI/Textures/Icon128/";

    // 获取独占型道具的ID
    uint[] ItemIDList = new uint[] { 1, 2, 3, 4, 66, 67 };
    // 获取多人型道具的ID
    uint[] DuoRenItemIDList = new uint[] { 1, 2, 3, 4, 66 };
    // 获取王者道具的目标提示类型
    Dictionary<uint, int> ItemTargetTypeDic = new Dictionary<uint,int>()
    {
        {1, 218},
        {2, 220},
        {3, 220},
        {4, 220},
        {66, 218},
        {67, 219},
    };

    public uint[] GetDaoJuItemIDs()
    {
        // Returns the array itself, so a caller that changes an element changes it for every later
        // caller.
        return ItemIDList;
    }

    public uint[] GetDuoRenDaoJuItemIDs()
    {
        // Holds the same IDs as ItemIDList except 67. Like GetDaoJuItemIDs, it returns the array
        // itself.
        return DuoRenItemIDList;
    }

    /// <summary>
    /// 根据对应的道具ID获取道具的目标显示类型 
    /// </summary>
    public int GetItemTargetTypeStringID(uint item)
    {
        // Returns 0 for any ID missing from ItemTargetTypeDic, such as 5.
        if (ItemTargetTypeDic.ContainsKey(item))
        {
            return ItemTargetTypeDic[item];
        }
        return 0;
    }

    /// <summary>
    /// 根据ID获取背包中的图标眼睛名字
    /// </summary>
    public string GetIconImageName(uint nItemID)
    {
        // An unknown ID makes GetItemData log an error, and this method then returns an empty
        // name.
        ItemTemplate itemData = GetItemData(nItemID);
        if (itemData == null)
        {
          return string.Empty;
        }

        int nImageID = itemData.GetImageID();
        EItemType eItemType = itemData.GetItemType();
        byte nSex = itemData.GetSex();

        string strIconName = string.Empty;
        // The gendered types (cloth, trousers, hair, face, whole dress) need sex 1 or 2 and give
        // an empty string for any other sex. Wing, tail, weapon and sprite ignore sex. Every other
        // type, including the consumable items, gives an empty string. Example: IT_HAIR with sex 2
        // and image 7 gives Female-Hair-7.
        switch (eItemType)
        {
            case EItemType.IT_CLOTH:
                if (nSex == 1)
                {
                    strIconName = s_strMale + s_strCloth + nImageID.ToString();
                }
                else if (nSex == 2)
                {
                    strIconName = s_strFemale + s_strCloth + nImageID.ToString();
                }
                break;
            case EItemType.IT_TROUSERS:
                if (nSex == 1)
                {
                    strIconName = s_strMale + s_strTrousers + nImageID.ToString();
                }
                else if (nSex == 2)
                {
                    strIconName = s_strFemale + s_strTrousers + nImageID.ToString();
                }
                break;
            case EItemType.IT_HAIR:
                if (nSex == 1)
                {
                    strIconName = s_strMale + s_strHair + nImageID.ToString();
                }
                else if (nSex == 2)
                {
                    strIconName = s_strFemale + s_strHair + nImageID.ToString();
                }
                break;
            case EItemType.IT_FACE:
                if (nSex == 1)
                {
                    strIconName = s_strMale + s_strFace + nImageID.ToString();
                }
                else if (nSex == 2)
                {
                    strIconName = s_strFemale + s_strFace + nImageID.ToString();
                }
                break;
            case EItemType.IT_WING:
                 strIconName =  s_strWing + nImageID.ToString();
                break;
            case EItemType.IT_TAIL:
                strIconName = s_strTail + nImageID.ToString();
                break;
            case EItemType.IT_WEAPON:
                strIconName = s_strWeapon + nImageID.ToString();
                break;
            case EItemType.IT_SPRITE:
                strIconName = s_strSprite + nImageID.ToString();
                break;
            case EItemType.IT_WHOLEDRESS:
                if (nSex == 1)
                {
                    strIconName = s_strMale + s_strSuit + nImageID.ToString();
                }
                else if (nSex == 2)
                {
                    strIconName = s_strFemale + s_strSuit + nImageID.ToString();
                }
                break;
            default:
                break;
        }
        return strIconName;
    }

    /// <summary>
    /// 根据ID获得图标名字和贴图路径
    /// </summary>
    public void GetIconNameAndTexturesRes(uint nItemID, ref string strImageName, ref string strRes)
    {
        // When the template is missing, both ref strings are left exactly as the caller passed
        // them.
        ItemTemplate itemData = GetItemData(nItemID);
        if (itemData == null)
        {
            Debug.LogError(string.Format("----- GetIconNameAndTexturesRes Item[{0}] fail", nItemID));
            return;
        }

        int nImageID = itemData.GetImageID();
        EItemType eItemType = itemData.GetItemType();
        byte nSex = itemData.GetSex();

        // Unlike GetIconImageName, this also names the consumable item types. For
        // IT_CARD_GOLD_EXP, for other types, or for a gendered type whose sex is not 1 or 2,
        // strImageName keeps the value the caller passed in.
        switch (eItemType)
        {
            case EItemType.IT_CLOTH:
                if (nSex == 1)
                {
                    strImageName = s_strMale + s_strCloth + nImageID.ToString();
                }
                else if (nSex == 2)
                {
                    strImageName = s_strFemale + s_strCloth + nImageID.ToString();
                }
                break;
            case EItemType.IT_TROUSERS:
                if (nSex == 1)
                {
                    strImageName = s_strMale + s_strTrousers + nImageID.ToString();
                }
                else if (nSex == 2)
                {
                    strImageName = s_strFemale + s_strTrousers + nImageID.ToString();
                }
                break;
            case EItemType.IT_HAIR:
                if (nSex == 1)
                {
                    strImageName = s_strMale + s_strHair + nImageID.ToString();
                }
                else if (nSex == 2)
                {
                    strImageName = s_strFemale + s_strHair + nImageID.ToString();
                }
                break;
            case EItemType.IT_FACE:
                if (nSex == 1)
                {
                    strImageName = s_strMale + s_strFace + nImageID.ToString();
                }
                else if (nSex == 2)
                {
                    strImageName = s_strFemale + s_strFace + nImageID.ToString();
                }
                break;
            case EItemType.IT_WING:
                strImageName = s_strWing + nImageID.ToString();
                break;
            case EItemType.IT_TAIL:
                strImageName = s_strTail + nImageID.ToString();
                break;
            case EItemType.IT_WEAPON:
                strImageName = s_strWeapon + nImageID.ToString();
                break;
            case EItemType.IT_SPRITE:
                strImageName = s_strSprite + nImageID.ToString();
                break;
            case EItemType.IT_WHOLEDRESS:
                if (nSex == 1)
                {
                    strImageName = s_strMale + s_strSuit + nImageID.ToString();
                }
                else if (nSex == 2)
                {
                    strImageName = s_strFemale + s_strSuit + nImageID.ToString();
                }
				break;
			// These consumable types use the item ID rather than the image ID, so item 3 of one of
			// these types gives item_3.
			case EItemType.IT_ITEM_ROLLBACK:
			case EItemType.IT_ITEM_CRASH:
			case EItemType.IT_ITEM_SLOW:
			case EItemType.IT_ITEM_FROZEN:
			case EItemType.IT_ITEM_ZHEZHAO:
			case EItemType.IT_ITEM_MAGNET:
			case EItemType.IT_ITEM_MOTO:
			case EItemType.IT_ITEM_PVEGUN:
			case EItemType.IT_ITEM_RACE_SUPPER_SPEED:
				strImageName = s_strItem + nItemID.ToString();
				break;
			case EItemType.IT_CARD_GOLD_EXP:
				break;
			default:
				break;
        }

        // Runs for every found template, even when no case set a name, so strRes is then the
        // folder prefix plus whatever strImageName held on entry. For Male-Cloth-12 it becomes
        // UI/Textures/Icon128/Male-Cloth-12.
        strRes = s_strTexture + strImageName;
    }

    /// <summary>
    /// 神秘石花费的金币
    /// </summary>
    public int cfg_MysticStoneMoney
    {
        // Set only while reading cfg_config.xml, like the four properties below it. All five are 0
        // until then, and the last record in that file wins.
        get;
        private set;
    }
    /// <summary>
    /// 神秘石直接花费RMB
    /// </summary>
    public int cfg_OpenMysticStone2
    {
        get;
        private set;
    }

    /// <summary>
    /// 神秘石每日打开限制次数
    /// </summary>
    public int cfg_MysticStoneBuyCount
    {
        get;
        private set;
    }

    /// <summary>
    /// 神秘石打开上限次数，寻找带有映射效果的
    /// </summary>
    public int cfg_MysticStoneUpLimit
    {
        get;
        private set;
    }

    /// <summary>
    /// 体力现价
    /// </summary>
    public int cfg_EnergyPrice
    {
        get;
        private set;
    }
	/// <summary>
	/// Cached instance. Instance() creates it through KernelManager on first use and returns the
	/// same object afterwards.
	/// </summary>
	private static ItemTemplateMgr s_Instance;
	public static ItemTemplateMgr Instance()
	{
		if (s_Instance == null)
		{
			s_Instance = KernelManager.Instance().AddKernel<ItemTemplateMgr>();
		}
		return s_Instance;
	}

	/// <summary>
	/// Set true once loading finishes, including when the template file has no records. If parsing
	/// throws, the coroutine stops and this stays false.
	/// </summary>
	bool m_bIsPrepared = false;
	public bool GetIsInitialized()
	{
		return m_bIsPrepared;
	}
    public ScoreConfig GetScoreConfig()
    {
        return m_ScoreConfig;
    }
    public ComboSpeedupData GetComboSpeedupData()
    {
        return m_ComboSpeedupCfg;
    }

    /// <summary>
    /// Logs an error and returns null for an unknown ID, so every caller must handle null.
    /// </summary>
    public ItemTemplate GetItemData(uint nID)
    {
        if (!m_ItemTemplateArray.ContainsKey(nID))
        {
           Debug.LogError(string.Format("-----Not has ID[{0}]", nID));
            return null;
        }

        return m_ItemTemplateArray[nID];
    }


    public bool UpdataKillMonsterScoreAward(int nKillMst, ref int nScore)
    {
        // Only an exact key matches. With rewards for 5 and 10 kills, 7 kills gives false and
        // nScore -1.
        if (mKillMonsterScoreRewardDictionary.ContainsKey(nKillMst))
        {
            nScore = mKillMonsterScoreRewardDictionary[nKillMst];
            return true;
        }
        else
        {
            nScore = -1;
            return false;
        }

    }

    /// <summary>
    /// 根据道具ID得到道具对象
    /// </summary>
    public Item ItemWithFile(uint nItemplateID)
    {
        // Every template becomes an EquipMent, whatever its type. The template's OnlyID is passed,
        // which equals nItemplateID because the key and the field both come from cfg_TemplateID.
        ItemTemplate nItemData = GetItemData(nItemplateID);
        if (nItemData == null)
            return null;

        Item nItem = new EquipMent();
        nItem.CreateWithTemplate(nItemData.GetOnlyID());

        return nItem;
    }
    public void OnDestroy()
	{

        // Clears only the template table. The score, config and reward values and m_bIsPrepared
        // are left as they were, so template lookups afterwards return null or their fallbacks.
        m_ItemTemplateArray.Clear();
	}

    /// <summary>
    /// 根据id获取装备类型
    /// </summary>
    #region 其他
    public byte GetItemSmallType(uint nTemplateID)
    {
        // Returns 0 with no log for an unknown ID. That is the same value a template with small
        // type 0 gives, so the two cases cannot be told apart. EquipMent.GetDetailModelID goes
        // through this method.
        byte nResult = 0;

        //加载前的特殊处理
        if (!m_ItemTemplateArray.ContainsKey(nTemplateID))
        {
            return nResult;
        }

        ItemTemplate itemdata = m_ItemTemplateArray[nTemplateID];
        nResult = itemdata.GetSmallType();

        return nResult;
    }

    /// <summary>
    /// 根据道具OnlyID获取道具MODEID
    /// </summary>
   public uint GetItemModelID(uint nTemplateID)
   {
       // Returns 0 with no log for an unknown ID. The int model ID is cast to uint, so in the
       // default unchecked context -1 in the XML becomes 4294967295.
       uint nResult = 0;

       //加载前的特殊处理
       if (!m_ItemTemplateArray.ContainsKey(nTemplateID))
       {
           return nResult;
       }

       ItemTemplate itemdata = m_ItemTemplateArray[nTemplateID];
       nResult = (uint)itemdata.GetModelID();

       return nResult;
   }

   /// <summary>
   /// 根据道具OnlyID获取道具MODEID
   /// </summary>
 public uint   GetModelIDbyTemplateID(uint nTemplateID)
   {
       // Gives the same result as GetItemModelID but logs an error when the ID is unknown.
       uint nResult = 0;
       if (!m_ItemTemplateArray.ContainsKey(nTemplateID))
       {
           UnityEngine.Debug.LogError("the data is not exit nTemplateID:" + nTemplateID);

           return nResult;
       }


       ItemTemplate itemdata = m_ItemTemplateArray[nTemplateID];
       nResult =(uint) itemdata.GetModelID();
     
       return nResult;
   }

    /// <summary>
    /// 根据模板ID获取武器类型
    /// </summary>
   public uint GetWeaponTypeByTemplateID(uint nTemplateID)
   {
       // Returns the template's small type widened to uint, or 0 with an error log when the ID is
       // unknown.
       uint nResult = 0;
       if (!m_ItemTemplateArray.ContainsKey(nTemplateID))
       {
           UnityEngine.Debug.LogError("the data is not exit nTemplateID:" + nTemplateID);

           return nResult;
       }


       ItemTemplate itemdata = m_ItemTemplateArray[nTemplateID];
       nResult = itemdata.GetSmallType();

       return nResult;
   }

    /// <summary>
    /// 根据ID获取类型
    /// </summary>
   public EItemType GetEquipTypeByOnlyID(uint nTemplateID)
   {
       // IT_MAX marks an unknown ID. A found template returns its stored type unchanged.
       EItemType nResult = EItemType.IT_MAX;

       if (!m_ItemTemplateArray.ContainsKey(nTemplateID))
       {
           UnityEngine.Debug.LogError("ItemTemplateMgr GetItemFashionType failed iD = " + nTemplateID);

           return nResult;
       }

       ItemTemplate itemdata = m_ItemTemplateArray[nTemplateID];
       nResult = itemdata.GetItemType();

       return nResult;
   }
    /// <summary>
    /// 根据OnlyID获取获取时装类型
    /// </summary>
   public CharacterElement GetItemFashionType(uint nTemplateID)
   {
       // MAX means either an unknown ID or a type with no body part, such as a consumable item.
       CharacterElement nResult = CharacterElement.MAX;
       if (!m_ItemTemplateArray.ContainsKey(nTemplateID))
       {
           UnityEngine.Debug.LogError("ItemTemplateMgr GetItemFashionType failed iD = " + nTemplateID);
           return nResult;
       }


       ItemTemplate itemdata = m_ItemTemplateArray[nTemplateID];
       EItemType nItemType = itemdata.GetItemType();

       // Maps the nine equipment types one to one onto body parts; IT_WHOLEDRESS maps to SUIT.
       switch (nItemType)
       {
           case EItemType.IT_CLOTH:
               {
                   nResult = CharacterElement.CLOTH;
               }
               break;
           case EItemType.IT_TROUSERS:
               {
                   nResult = CharacterElement.TROUSERS;
               }
               break;
           case EItemType.IT_HAIR:
               {
                   nResult = CharacterElement.HAIR;
               }
               break;
           case EItemType.IT_FACE:
               {
                   nResult = CharacterElement.FACE;
               }
               break;
           case EItemType.IT_WING:
               {
                   nResult = CharacterElement.WING;
               }
               break;
           case EItemType.IT_TAIL:
               {
                   nResult = CharacterElement.TAIL;
               }
               break;
           case EItemType.IT_WEAPON:
               {
                   nResult = CharacterElement.WEAPON;
               }
               break;
           case EItemType.IT_SPRITE:
               {
                   nResult = CharacterElement.SPRITE;
               }
               break;
           case EItemType.IT_WHOLEDRESS:
               {
                   nResult = CharacterElement.SUIT;
               }
               break;

           default:break;	
       }
       return nResult;
   }

    /// <summary>
    /// 根据道具ID获取BUFF类型,后续再加增益性类型
    /// </summary>
   public BufferType GetBufferTypeFromTemplate(uint nTemplateID)
   {
       // BuFCount is returned for unknown IDs and for any type outside the five handled below, for
       // example IT_ITEM_MAGNET and IT_ITEM_MOTO.
       BufferType nResult = BufferType.BuFCount;
       if (!m_ItemTemplateArray.ContainsKey(nTemplateID))
       {
           UnityEngine.Debug.LogError("ItemTemplateMgr GetBufferTypeFromTemplate failed iD = " + nTemplateID);
           return nResult;
       }
       ItemTemplate itemdata = m_ItemTemplateArray[nTemplateID];
       EItemType nItemType = itemdata.GetItemType();

       switch (nItemType)
       {
           case EItemType.IT_ITEM_ROLLBACK:
               {
                   nResult = BufferType.BUF_ROLLBACK;
               }
               break;
           case EItemType.IT_ITEM_CRASH:
               {
                   nResult = BufferType.BUF_QUMO;
               }
               break;
           case EItemType.IT_ITEM_SLOW:
               {
                   nResult = BufferType.BUF_CHARM;
               }
               break;
           case EItemType.IT_ITEM_FROZEN:
               {
                   nResult = BufferType.BUF_TIMESTOP;
               }
               break;
           case EItemType.IT_ITEM_ZHEZHAO:
               {
                   nResult = BufferType.BUF_ZHEZHAO;
               }
               break;

       }
       return nResult;
   }

    /// <summary>
    ///  获取道具影响范围
    /// </summary>
    public ItemScopeType GetItemScopeType(uint nItemID)
    {
        // ITEM_ALL is both the fallback for unknown IDs and a value a template can store, so a
        // result of ITEM_ALL does not prove the ID exists.
        ItemScopeType nResult = ItemScopeType.ITEM_ALL;
        if (!m_ItemTemplateArray.ContainsKey(nItemID))
        {
            UnityEngine.Debug.LogError("ItemTemplateMgr GetItemScopeType failed iD = " + nItemID);
            return nResult;
        }

        nResult = m_ItemTemplateArray[nItemID].GetItemScopeType();
        return nResult;
    }

    #endregion

    
    void Start()
	{
        // Loading starts from Unity's Start and spans frames, so templates are not available in
        // the frame the component is added.
        StartCoroutine(InitItemTemplateData());
	}
    
	// 读取xml数据进行解析
	public IEnumerator InitItemTemplateData()
	{
         
         // Waits one frame before any file is read.
         yield return 0;
		
		 // 初始化物品模板信息

         //==================================================
         string filePath = Utility.GetFilePath("cfg_itemtemplate.xml");
         string strTextAll = string.Empty;
         // Paths containing a scheme separator are fetched with WWW, and the coroutine waits for
         // the download to finish. Plain paths are read at once with File.ReadAllText. The same
         // pattern is repeated for each of the four files.
         if (filePath.Contains("://"))
         {
             WWW www = new WWW(filePath);
             yield return www;
             strTextAll = www.text;
         }
         else
         {
             strTextAll = File.ReadAllText(filePath);
         }

         XmlDocument xmlDoc = new XmlDocument();
         xmlDoc.LoadXml(strTextAll);
         // Each child of RECORDS is one record. A missing RECORDS node or a missing field element
         // throws, which ends the coroutine.
         XmlNodeList nodel = xmlDoc.SelectSingleNode("RECORDS").ChildNodes;

         // Clearing first lets a second run reload without duplicate-key errors from Add.
         m_ItemTemplateArray.Clear();

         // One ItemXmlData is reused for every record. This works because InitData copies its
         // values into a new ItemTemplate each time.
         ItemXmlData XMLdata = new ItemXmlData();
         // 遍历数据
         foreach (XmlElement xl1 in nodel)
         {

             XMLdata.m_OnlyID = Convert.ToUInt32(xl1.SelectSingleNode("cfg_TemplateID").InnerText);
             XMLdata.m_ItemName = xl1.SelectSingleNode("cfg_Name").InnerText;
             // The number is cast to EItemType without checking that it names a defined member, so
             // unlisted values are stored and fall to the default branches of the switch methods.
             XMLdata.m_enumType = (EItemType)Convert.ToInt32(xl1.SelectSingleNode("cfg_Type").InnerText);
             // Convert.ToByte throws for text outside 0 to 255, which applies to sex, level,
             // quality and small type.
             XMLdata.m_sex = Convert.ToByte(xl1.SelectSingleNode("cfg_NeedSex").InnerText);
             XMLdata.m_needLevel = Convert.ToByte(xl1.SelectSingleNode("cfg_UseLevel").InnerText);
             XMLdata.m_quality = Convert.ToByte(xl1.SelectSingleNode("cfg_Quality").InnerText);
             XMLdata.m_AddGold = Convert.ToInt32(xl1.SelectSingleNode("cfg_GoldRatio").InnerText);
             XMLdata.m_AddExp = Convert.ToInt32(xl1.SelectSingleNode("cfg_ExpRatio").InnerText);
             XMLdata.m_AddSpeed = Convert.ToInt32(xl1.SelectSingleNode("cfg_SpeedRatio").InnerText);
             XMLdata.m_AddCombo = Convert.ToInt32(xl1.SelectSingleNode("cfg_ComboRatio").InnerText);
             XMLdata.m_AddSoul = Convert.ToInt32(xl1.SelectSingleNode("cfg_SoulRatio").InnerText);
             XMLdata.m_TimeSeconds = Convert.ToInt32(xl1.SelectSingleNode("cfg_Duration").InnerText);
             XMLdata.m_UseTime = Convert.ToInt32(xl1.SelectSingleNode("cfg_LimitNumber").InnerText);
             XMLdata.m_buyGold = Convert.ToInt32(xl1.SelectSingleNode("cfg_NeedGold").InnerText);
             XMLdata.m_buyDiamond = Convert.ToInt32(xl1.SelectSingleNode("cfg_NeedRMB").InnerText);
             XMLdata.m_imageID = Convert.ToInt32(xl1.SelectSingleNode("cfg_DressIconResID").InnerText);
             XMLdata.m_modelID = Convert.ToInt32(xl1.SelectSingleNode("cfg_DressModeResID").InnerText);
             XMLdata.m_smallType = Convert.ToByte(xl1.SelectSingleNode("cfg_SmallType").InnerText);
             XMLdata.m_UserCP = Convert.ToInt32(xl1.SelectSingleNode("cfg_UserCP").InnerText);
             XMLdata.m_ItemScopeType = (ItemScopeType)Convert.ToInt32(xl1.SelectSingleNode("cfg_ItemScope").InnerText);
             XMLdata.m_ItemModelName = xl1.SelectSingleNode("cfg_ItemModelName").InnerText;
             XMLdata.m_UseItemEffectID = Convert.ToInt32(xl1.SelectSingleNode("cfg_UseEffectID").InnerText);
            XMLdata.m_AttackEffectType = Convert.ToInt32(xl1.SelectSingleNode("cfg_AttrEffect").InnerText);

            ItemTemplate ItemData = new ItemTemplate();
            ItemData.InitData(XMLdata);

             // Add throws if two records share a cfg_TemplateID, which stops loading with
             // m_bIsPrepared still false.
             m_ItemTemplateArray.Add(XMLdata.m_OnlyID, ItemData);
         }
		 // 判断是否有读取到数据
		 if(m_ItemTemplateArray.Count == 0)
		 {
			 // With no templates the flag is still set, but the score, config and reward files are
			 // skipped, so those values stay at their defaults.
			 m_bIsPrepared = true;
             yield break;
		 }

         //==================================================
         string filePath1 = Utility.GetFilePath("cfg_scoreconfig.xml");
         string strTextAll1 = string.Empty;
         if (filePath1.Contains("://"))
         {
             WWW www = new WWW(filePath1);
             yield return www;
             strTextAll1 = www.text;
         }
         else
         {
             strTextAll1 = File.ReadAllText(filePath1);
         }

         XmlDocument xmlDoc1 = new XmlDocument();
         xmlDoc1.LoadXml(strTextAll1);
         XmlNodeList nodel1 = xmlDoc1.SelectSingleNode("RECORDS").ChildNodes;

         // Every record overwrites the same fields, so with several records only the last record's
         // values remain.
         foreach (XmlElement xl1 in nodel1)
         {
             m_ScoreConfig.cfg_StandMonster = Convert.ToInt32(xl1.SelectSingleNode("cfg_StandMonster").InnerText);
             m_ScoreConfig.cfg_UpMonster = Convert.ToInt32(xl1.SelectSingleNode("cfg_UpMonster").InnerText);
             m_ScoreConfig.cfg_DownMonster = Convert.ToInt32(xl1.SelectSingleNode("cfg_DownMonster").InnerText);
             m_ScoreConfig.cfg_Combo = Convert.ToDouble(xl1.SelectSingleNode("cfg_Combo").InnerText);
             m_ScoreConfig.cfg_GoldMod = Convert.ToInt32(xl1.SelectSingleNode("cfg_GoldMod").InnerText);
             m_ScoreConfig.cfg_ExpMod = Convert.ToInt32(xl1.SelectSingleNode("cfg_ExpMod").InnerText);
             m_ScoreConfig.cfg_No1 = Convert.ToDouble(xl1.SelectSingleNode("cfg_No1").InnerText);
             m_ScoreConfig.cfg_No2 = Convert.ToDouble(xl1.SelectSingleNode("cfg_No2").InnerText);
             m_ScoreConfig.cfg_No3 = Convert.ToDouble(xl1.SelectSingleNode("cfg_No3").InnerText);
             m_ScoreConfig.cfg_No4 = Convert.ToDouble(xl1.SelectSingleNode("cfg_No4").InnerText);
             m_ScoreConfig.cfg_ComboScoreUpLimit = Convert.ToInt32(xl1.SelectSingleNode("cfg_ComboScoreUpLimit").InnerText);
             m_ScoreConfig.cfg_MoveMonster = Convert.ToInt32(xl1.SelectSingleNode("cfg_MoveMonster").InnerText);
            m_ScoreConfig.cfg_WudiMonster = Convert.ToInt32(xl1.SelectSingleNode("cfg_WudiMonster").InnerText);
             m_ScoreConfig.cfg_GoldScore = Convert.ToInt32(xl1.SelectSingleNode("cfg_GoldScore").InnerText);
         }


         //==================================================
         string filePath2 = Utility.GetFilePath("cfg_config.xml");

         string strTextAll2 = string.Empty;
         if (filePath2.Contains("://"))
         {
             WWW www = new WWW(filePath2);
             yield return www;
             strTextAll2 = www.text;
         }
         else
         {
             strTextAll2 = File.ReadAllText(filePath2);
         }

         XmlDocument xmlDoc2 = new XmlDocument();
         xmlDoc2.LoadXml(strTextAll2);
         XmlNodeList nodel2 = xmlDoc2.SelectSingleNode("RECORDS").ChildNodes;

         foreach (XmlElement xl1 in nodel2)
         {
             m_ComboSpeedupCfg.cfg_OnceCombo = Convert.ToInt32(xl1.SelectSingleNode("cfg_OnceCombo").InnerText);
             m_ComboSpeedupCfg.cfg_AddSpeed = Convert.ToByte(xl1.SelectSingleNode("cfg_AddSpeed").InnerText);
             m_ComboSpeedupCfg.cfg_SpeedTime = Convert.ToInt32(xl1.SelectSingleNode("cfg_SpeedTime").InnerText);
             m_ComboSpeedupCfg.cfg_SpeedMax = Convert.ToByte(xl1.SelectSingleNode("cfg_SpeedMax").InnerText);
             cfg_MysticStoneMoney = Convert.ToInt32(xl1.SelectSingleNode("cfg_MysticStoneMoney").InnerText);
             cfg_OpenMysticStone2 = Convert.ToInt32(xl1.SelectSingleNode("cfg_OpenMysticStone2").InnerText);
             cfg_MysticStoneBuyCount = Convert.ToInt32(xl1.SelectSingleNode("cfg_MysticStoneBuyCount").InnerText);
             cfg_MysticStoneUpLimit = Convert.ToInt32(xl1.SelectSingleNode("cfg_MysticStoneUpLimit").InnerText);
             cfg_EnergyPrice = Convert.ToInt32(xl1.SelectSingleNode("cfg_EnergyPrice").InnerText);
             // mReliveCost is read from this file even though it lives in the score config, so it
             // is set only after cfg_scoreconfig.xml has been read.
             m_ScoreConfig.mReliveCost = Convert.ToInt32(xl1.SelectSingleNode("cfg_RelivePrice").InnerText);
         }

         //==================================================
          mKillMonsterScoreRewardDictionary.Clear();
         // The reward table was cleared just above, so a reload starts with an empty table.
         string filePath4 = Utility.GetFilePath("cfg_scorereward.xml");

         string strTextAll4 = string.Empty;
         if (filePath4.Contains("://"))
         {
             WWW www = new WWW(filePath4);
             yield return www;
             strTextAll4 = www.text;
         }
         else
         {
             strTextAll4 = File.ReadAllText(filePath4);
         }

         XmlDocument xmlDoc4 = new XmlDocument();
         xmlDoc4.LoadXml(strTextAll4);
         XmlNodeList nodel4 = xmlDoc4.SelectSingleNode("RECORDS").ChildNodes;

         foreach (XmlElement xl1 in nodel4)
         {

             int nKillTime = Convert.ToInt32(xl1.SelectSingleNode("cfg_KillMonsterTime").InnerText);
             int nScoreReward = Convert.ToInt32(xl1.SelectSingleNode("cfg_ScoreReward").InnerText);
             // Add throws on a repeated cfg_KillMonsterTime, ending the load before m_bIsPrepared
             // is set.
             mKillMonsterScoreRewardDictionary.Add(nKillTime, nScoreReward);
         }



		 // Reached only when all four files were read and parsed without an exception.
		 m_bIsPrepared = true;
	}
}
