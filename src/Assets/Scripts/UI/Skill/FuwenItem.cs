/*
 * Shows one rune entry with its level and effect text, or a locked state, and opens an upgrade
 * dialog when it is clicked. Awake finds the labels, the button and the lock object, and loads
 * four format strings, so SetItem works only after Awake. Start picks the view from whatever
 * config was given before it runs: a nonzero skill ID leads to SetItem, and anything else leads to
 * SetItemLock. Clicks go to OnClickItem, which hands the current and next configs to a
 * SkillUIMessageBox built from a prefab.
 */
using UnityEngine;
using System.Collections;

public class FuwenItem : MonoBehaviour {

	private UILabel FunctionText;
	private UILabel LevelText;
	private UIButton		updateButton;

	private GameObject Lock;

	//数据
	private SkillConfig 	m_CurrentCfg = new SkillConfig();
	private SkillConfig 	m_CurrentCfgNext = new SkillConfig();
	private uint nAccountID = 0;

	//表里的文字对应及替换
	private string format1 = null;
	private string format2 = null;
	private string format3 = null;
	private string format4 = null;

	//护符文字信息的弹出面板
	private string s_strSkillUIMessagePrefabs 		= "UI/Prefabs/Skill/MessageBoxSkillUI";

	void Awake()
	{
		GameObject text = null;

		text = transform.FindChild( "FunctionText" ).gameObject;
		if ( text )
		{
			FunctionText = text.GetComponent<UILabel>();
		}
		
		text = transform.FindChild( "LevelText" ).gameObject;
		if ( text )
		{
			LevelText = text.GetComponent<UILabel>();
		}
		
		updateButton = gameObject.GetComponent<UIButton> ();

		Lock = transform.FindChild ("Lock").gameObject;

		if (!FunctionText || !LevelText || !updateButton || !Lock)
		{
			Debug.LogError("FuwenItem init error!");
		}
		
		UIEventListener.Get(gameObject).onClick += OnClickItem;

		//读取表里的文字信息
		format1 = StringManager.Instance ().Get (15);
		format2 = StringManager.Instance ().Get (16);
		format3 = StringManager.Instance ().Get (17);
		format4 = StringManager.Instance ().Get (18);
	}

	// Use this for initialization
	void Start () {

		Master tempMaster = CharacterManager.Instance().GetMaster();
		if (tempMaster == null)
		{
			Debug.LogError("master null");
			return;
		}
		
		nAccountID = tempMaster.GetAccountID();

		// A config set through SetItem before Start keeps its skill ID here; the default config
		// shows the item as locked.
		if (m_CurrentCfg.cfg_SkillID != 0) 
		{
			//为每个条目初始化情况
			SetItem(m_CurrentCfg, m_CurrentCfgNext);
		}else
		{
			SetItemLock();
		}

	}

	//更新每个条目的内容
	public void SetItem(SkillConfig config, SkillConfig configNext){
	
		m_CurrentCfg 		= config;
		m_CurrentCfgNext 	= configNext;
		
		if (FunctionText && LevelText )
		{
			LevelText.text = string.Format("{0}", config.cfg_Level);
			//显示信息的文字
			switch(config.cfg_Type)
			{
			//行动力
			case 100:
				// Type 100 stores hundredths, so a cfg_Value of 250 shows as 2.5.
				FunctionText.text = string.Format(format1, config.cfg_Value / 100.0f);
				break;
			//体力
			case 101:
				FunctionText.text = string.Format(format2, config.cfg_Value);
				break;
			//体力上限
			case 102:
				FunctionText.text = string.Format(format3, config.cfg_Value);
				break;
			//银币
			case 103:
				FunctionText.text = string.Format(format4, config.cfg_Value);
				break;
			}
			
			//如果没下级符文则升级按钮不能点击
			if (config.cfg_NextSkillID == 0)
			{
				updateButton.isEnabled = false;
			}
		}
	}

	//没学习的护符，不能点
	private void SetItemLock()
	{
		updateButton.isEnabled = false;
		Lock.SetActive (true);
		FunctionText.gameObject.SetActive (false);
		LevelText.gameObject.SetActive (false);
	}
	
	//升级回调
	void OnClickItem(GameObject obj)
	{
		// The dialog opens only for a learned rune that has a next level. The button is still
		// paused below.
		if (m_CurrentCfg.cfg_SkillID != 0 && m_CurrentCfg.cfg_NextSkillID != 0 ) 
		{
			OpenFuwenMessageBox(m_CurrentCfg, m_CurrentCfgNext, SkillMessageType.UpdateFuwenTip);
		}
		StartCoroutine(DisableButton(updateButton));
	}

	//按钮的CD
	IEnumerator DisableButton(UIButton btn)
	{
		btn.isEnabled = false;
		yield return new WaitForSeconds(0.1f);
		btn.isEnabled = true;
	}

	//打开升级弹出面板
	private void OpenFuwenMessageBox(SkillConfig config, SkillConfig configNext, SkillMessageType type)
	{
		GameObject skillMsgBox = Utility.CreateGameObjectFromPrefab(s_strSkillUIMessagePrefabs);
		if(skillMsgBox != null){
			SkillUIMessageBox ui = skillMsgBox.GetComponent<SkillUIMessageBox>();
			if(ui != null){
				ui.OnInitFuwenData(config,configNext, type);
			}
		}
	}
}
