/*
 * Shows one skill charm entry: its cost, level, soul cost, effect text with next-level preview,
 * icon, selected mark, and upgrade or max-level state. SetItem stores the config and fills every
 * widget, and SetSelected toggles the mark and disables the equip button for the equipped item.
 * Clicking the row or the skill button sends an equip request. The upgrade button opens a
 * SkillUIMessageBox. During guide step "16_2_ShowQuest", a type 2 item starts the guide arrow
 * coroutine and advances the step.
 */
using UnityEngine;
using System.Collections;

public class SkillItem : MonoBehaviour {

	private UILabel 	GoldText;
	private UILabel		LevelText;
	private UILabel 	RMBText;

	private UILabel 		SkillDiscribe1;//消耗护符值
	private UILabel 		SkillDiscribe2;//护符的介绍信息组合
	
	private UISprite		SkillIcon;
	
	private UILabel  		SkillNameText;
	private UISprite		SkillSelectedMark;
	
	private GameObject 		ButtonUpdate;
	private GameObject 		ButtonSkill;

	private UIImageButton 		skillButton;
	private UIImageButton 		updateButton;

	private GameObject		UpgradeGroup;
	//如果护符到最高级
	private UILabel			LevelFullText;
	
	//护符数据的相关配置
	private SkillConfig 	m_CurrentCfg  = new SkillConfig();
	private uint 			nAccountID = 0;
	private	bool 			m_IsSelected = false;

	//引导相关
	private GameObject		m_GuideTip = null;
	//物品中心点所在位置
	private Vector3			m_GuideTipJiaSu = new Vector3(-208, -78, -3);

	//护符信息的升级或者替换面板
	private string s_strSkillUIMessagePrefabs 		= "UI/Prefabs/Skill/MessageBoxSkillUI";

	void Awake()
	{
		//找属性里的值，代表组件位置
		GameObject text = null;

		UpgradeGroup = transform.FindChild ("UpgradeGroup").gameObject;

		text = transform.FindChild( "UpgradeGroup/GoldText" ).gameObject;
		if ( text )
		{
			GoldText = text.GetComponent<UILabel>();
		}
		
		text = transform.FindChild( "LevelText" ).gameObject;
		if ( text )
		{
			LevelText = text.GetComponent<UILabel>();
		}
		
		text = transform.FindChild( "UpgradeGroup/RMBText" ).gameObject;
		if ( text )
		{
			RMBText = text.GetComponent<UILabel>();
		}
		
		text = transform.FindChild( "SkillDiscribe1" ).gameObject;
		if ( text )
		{
			SkillDiscribe1 = text.GetComponent<UILabel>();
		}
		
		text = transform.FindChild( "SkillDiscribe2" ).gameObject;
		if ( text )
		{
			SkillDiscribe2 = text.GetComponent<UILabel>();
		}
		
		text = transform.FindChild( "SkillNameText" ).gameObject;
		if ( text )
		{
			SkillNameText = text.GetComponent<UILabel>();
		}
	
		text = transform.FindChild( "SkillIcon" ).gameObject;
		if ( text )
		{
			SkillIcon = text.GetComponent<UISprite>();
		}
		
		text = transform.FindChild( "SkillSelectedMark" ).gameObject;
		if ( text )
		{
			SkillSelectedMark = text.GetComponent<UISprite>();
		}
		
		ButtonUpdate = transform.FindChild ("UpgradeGroup/ButtonUpgrade").gameObject;
		if (ButtonUpdate) {
			updateButton = ButtonUpdate.GetComponent<UIImageButton> ();
		}

		text = transform.FindChild( "LevelFullText" ).gameObject;
		if ( text )
		{
			LevelFullText = text.GetComponent<UILabel>();
		}
		// The max-level label starts hidden, and SetItem shows it only for configs without a next
		// skill.
		LevelFullText.gameObject.SetActive(false);
		
		ButtonSkill = transform.FindChild ("ButtonSkill").gameObject;
		if (ButtonSkill) 
		{
			skillButton = ButtonSkill.GetComponent<UIImageButton> ();
		}


		m_GuideTip = transform.FindChild ("ButtonSkill/GuideTip").gameObject;

		//任一为空则报错
		//如果护符配置信息有问题或者m_GuideTip代表引导箭头有问题
		if (!UpgradeGroup|| !LevelFullText || !GoldText || !LevelText || !RMBText || !SkillDiscribe1 || !SkillDiscribe2 || !SkillIcon || !SkillNameText || !SkillSelectedMark || !ButtonUpdate || !ButtonSkill || !updateButton || !skillButton || !m_GuideTip)
		{
			Debug.LogError("SkillItem init error!");
		}
		

		UIEventListener.Get(gameObject).onClick += OnClickItem;
		UIEventListener.Get(ButtonUpdate).onClick += OnClickUpdate;
		UIEventListener.Get(ButtonSkill).onClick += OnClickSkill;
	}

	// Use this for initialization
	void Start () {

		Master tempMaster = CharacterManager.Instance().GetMaster();
		// nAccountID stays 0 if there is no master, and that blocks both equip click paths.
		if (tempMaster)
		{
			nAccountID = tempMaster.GetAccountID();
		}
	}

	//设置每个护符条目的内容
	public void SetItem(SkillConfig config, SkillConfig next, bool isSelected)
	{

		if (!GoldText || !LevelText || !RMBText || !SkillDiscribe1 || !SkillDiscribe2 || !SkillIcon || !SkillNameText || !SkillSelectedMark || !ButtonUpdate || !ButtonSkill || !updateButton || !skillButton || !m_GuideTip) {
			Debug.LogError ("SkillItem init error!");
			return;
		}

		m_CurrentCfg 		= config;
		m_IsSelected 		= isSelected;

		//设置每个护符介绍所需要的文字
		string format1 = StringManager.Instance().Get(1);
		string format2 = StringManager.Instance().Get(2);
		string format3 = StringManager.Instance().Get(3);
		string format4 = StringManager.Instance().Get(4);

		string V1Buff 	= StringManager.Instance().Get(31);
		string V2Buff 	= StringManager.Instance().Get(32);
		string V3Buff 	= StringManager.Instance().Get(33);

		string nextLevelText = StringManager.Instance().Get(34);
		
		GoldText.text = string.Format("{0}", config.cfg_NeedGold);
		RMBText.text = string.Format("{0}", config.cfg_NeedRMB);		
		LevelText.text = string.Format("LV.{0}", config.cfg_Level);
		//该护符当前的等级
		SkillDiscribe1.text = string.Format(format1, config.cfg_NeedSoul / 1000.0f);

		//当前该护符对应的数值加上从数据表读取的相关显示的文字信息
		switch(config.cfg_Type)
		{
			//行动时恢复时间
		case 1:
			string str;
			string valStr;
			string nextLevelStr;
			string strUpgrade = string.Format(V1Buff, next.cfg_Duration);

			nextLevelStr = string.Format(V3Buff, next.cfg_Duration / 1000.0f);
			// A next config whose cfg_Value is 0 counts as no next level, so the preview text is
			// blanked.
			if (next.cfg_Value == 0)
			{
				nextLevelStr = string.Empty;
			}
			valStr = string.Format(V1Buff, config.cfg_Value);
			// Durations are in milliseconds, so 3000 displays as 3 seconds. Replace turns a
			// literal backslash-n from the table into a real line break.
			str = string.Format(format2, config.cfg_Duration / 1000.0f, valStr, nextLevelStr);
			SkillDiscribe2.text = str.Replace("\\n", "\n");
			break;
			//还没升到最高级的行动力数值和下级数值
		case 2:
			// Values of type 2 are shown divided by 100, for example 500 shows as 5.
			strUpgrade = string.Format(V2Buff, next.cfg_Value / 100);
			
			nextLevelStr = string.Format(nextLevelText, strUpgrade);
			
			valStr = string.Format(V2Buff, config.cfg_Value / 100);
			if (next.cfg_Value == 0)
			{
				nextLevelStr = string.Empty;
			}
			str = string.Format(format3, config.cfg_Duration / 1000.0f, valStr, nextLevelStr);
			SkillDiscribe2.text = str.Replace("\\n", "\n");
			break;
			//还没升到最高级的行动力恢复时间和下级当前数值
		case 3:
			nextLevelStr = string.Format(V3Buff, next.cfg_Duration / 1000.0f);
			if (next.cfg_Value == 0)
			{
				nextLevelStr = string.Empty;
			}
			// Type 3 shows the raw value and the duration in seconds, and uses the same
			// next-duration preview as type 1.
			str = string.Format(format4, config.cfg_Duration / 1000.0f, config.cfg_Value, nextLevelStr);
			SkillDiscribe2.text = str.Replace("\\n", "\n");
			break;
		}

		//确定途标显示文字和名字
		SkillIcon.spriteName = string.Format("skill_{0}", config.cfg_Type);		
		SkillNameText.text = config.cfg_Name;

		//动态替换出来的内容是否选中状态也要改变
		SetSelected (isSelected);
		
		// Nothing in SetItem re-shows UpgradeGroup, so an item reused for a lower-level config
		// keeps the max-level view.
		if(config.cfg_NextSkillID == 0)
		{
			UpgradeGroup.SetActive(false);
			LevelFullText.gameObject.SetActive(true);
		}

		//引导流程中
		//出箭头引导
		if (config.cfg_Type == 2 && GuideManager.Instance().m_CurrentStep == "16_2_ShowQuest") 
		{
			StartCoroutine(MoveGuideTip());
			// The step changes right away, so later SetItem calls in the same refresh no longer
			// match, and only one item starts the arrow.
			GuideManager.Instance().m_CurrentStep = "16_2_SkillSelect";
		}
	}

	//点击后选中状态
	public void SetSelected(bool isSelected)
	{
		m_IsSelected = isSelected;
		SkillSelectedMark.gameObject.SetActive (isSelected);
		// The equipped item cannot be clicked to equip again, and OnClickItem checks m_IsSelected
		// for the same reason.
		skillButton.isEnabled = !isSelected;
	}

	#region 鼠标点击操作
	//点击装备护符(整个护符条目的点击回调)
	void OnClickItem(GameObject obj)
	{
		if (!m_IsSelected && m_CurrentCfg.cfg_SkillID != 0 && nAccountID > 0) 
		{
			CS_EQUIPMENT_SKILL (nAccountID, m_CurrentCfg.cfg_SkillID);
		}
	}

	//升级回调
	void OnClickUpdate(GameObject obj)
	{
		if (m_CurrentCfg.cfg_SkillID != 0) 
		{
			OpenSkillMessageBox(m_CurrentCfg, SkillMessageType.UpdateTip);
		}
		
		StartCoroutine(DisableButton(updateButton));
	}

	//控制升级按钮的禁用时间
	IEnumerator DisableButton(UIImageButton btn)
	{
		btn.isEnabled = false;
		yield return new WaitForSeconds(1.0f);
		btn.isEnabled = true;
	}

	//装备护符
	void OnClickSkill(GameObject obj)
	{
		if (!m_IsSelected && m_CurrentCfg.cfg_SkillID != 0 && nAccountID > 0) 
		{
			CS_EQUIPMENT_SKILL (nAccountID, m_CurrentCfg.cfg_SkillID);
		}
	}



	#endregion 鼠标点击操作

	#region 协议
	//装备当前护符
	private void CS_EQUIPMENT_SKILL(uint accountId, ushort skillid)
	{
		SocketMessage.SendBegin("login", 20061u);
		SocketMessage.SendUint (accountId);
		// The short cast keeps all 16 bits of the ushort skill ID for the wire.
		SocketMessage.SendShort ((short)skillid);
		SocketMessage.SendEnd ();
	}
	#endregion 协议

	#region 面板打开
	//打开护符的升级或者替换的面板
	private void OpenSkillMessageBox(SkillConfig config, SkillMessageType type)
	{
		Debug.Log ("========OpenSkillMessageBox====================");
		GameObject skillMsgBox = Utility.CreateGameObjectFromPrefab(s_strSkillUIMessagePrefabs);
		if(skillMsgBox != null)
		{
			SkillUIMessageBox ui = skillMsgBox.GetComponent<SkillUIMessageBox>();
			if(ui != null)
			{
				ui.OnInitSkillData(config, type);//真正进行操作面板的刷新
			}
		}
	}
	#endregion 面板打开

	//引导
	IEnumerator MoveGuideTip()
	{
		//保证在列表动画播完时箭头移动到位
		yield return new WaitForSeconds(2.0f);

		if (m_GuideTip != null) 
		{
			// Reparenting the arrow under the UI camera makes localPosition relative to the
			// camera.
			Camera uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
			m_GuideTip.transform.parent = uiCamera.transform;
			Vector3 screenPt = m_GuideTip.transform.localPosition;
			Vector3 temp = screenPt - m_GuideTipJiaSu;
			// The guide is shown only when the arrow sits more than 5 units from the reference
			// point. For example, (-208, -80, -3) is 2 units away and is skipped.
			if(temp.magnitude > 5.0f)
			{
				GuideManager.Instance().m_GuideTipPos = screenPt;
				GuideManager.Instance().ShowGuideUIAfter("16_2_SkillSelect", true);
				Debug.Log(screenPt);
			}
			Debug.Log(temp.magnitude);
		}
	}
	
}
