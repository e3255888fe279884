/*
 * Keeps the gold and RMB labels in step with the player character. They are filled on Awake and
 * again on each enable, and the character's change events update them while enabled.
 */
using UnityEngine;

public class TopPanel : MonoBehaviour 
{
	public UILabel	LabelGold;
	public UILabel	LabelRMB;

	Master m_Master;


	void Awake () 
	{
		m_Master = CharacterManager.Instance().GetMaster();
		if (m_Master && LabelGold && LabelRMB)
		{
			LabelGold.text = m_Master.GetMasterGold().ToString();
			LabelRMB.text = m_Master.GetMasterRmb().ToString();
		}
	}
	
	/// <summary>
	/// Re-reads both values on each enable, because changes made while disabled were not received.
	/// </summary>
	void OnEnable () 
	{
		if (m_Master != null)
		{
			m_Master.OnGoldChange += OnGoldChange;
			m_Master.OnRmbChange += OnRmbChange;
			if (LabelGold && LabelRMB)
			{
				LabelGold.text = m_Master.GetMasterGold().ToString();
				LabelRMB.text = m_Master.GetMasterRmb().ToString();
			}
		}
	}
	
	void OnDisable()
	{
		if (m_Master != null)
		{
			m_Master.OnGoldChange -= OnGoldChange;
			m_Master.OnRmbChange -= OnRmbChange;
		}
	}
	
	void OnGoldChange(uint v)
	{
		LabelGold.text = v.ToString();
	}

	void OnRmbChange(uint v)
	{
		LabelRMB.text = v.ToString();
	}
}
