/*
 * Fills a stats popup with the master's outfit bonuses for speed, soul, gold and experience. Each
 * bonus is read as hundredths and shown through a format string from StringManager, and speed also
 * adds a skill value. Close destroys the popup and clears memory.
 */
using UnityEngine;

public class ShowAttributeUI : MonoBehaviour {

	public GameObject mBtnClose;
	public UILabel mSpeedText;
	public UILabel mSpeedDesc;
	public UILabel mSoulText;
	public UILabel mSoulDesc;
	public UILabel mGoldText;
	public UILabel mGOldDesc;

	public UILabel mExpText;
	public UILabel mExpDesc;

	void Start()
	{
		string strTemp1 = StringManager.Instance().Get(103);
		string strTemp2 = StringManager.Instance().Get(104);
		string strTemp3 = StringManager.Instance().Get(105);
		string strTemp4 = StringManager.Instance().Get(106);
		
		string mStrDesc1 = StringManager.Instance().Get(108);
		string mStrDesc3 = StringManager.Instance().Get(109);

		Master myselfMaster = CharacterManager.Instance().GetMaster();
		if (myselfMaster == null) {
			Debug.Log (string.Format("Get Master fail"));
			return;
		}

		// Stored values are in hundredths: 250 becomes 2.5.
		float mDressSpeedAdd = (float)myselfMaster.GetDressAddSpeed() / 100.0f;
		float mDressSoulAdd = (float)myselfMaster.GetDressAddSoul() / 100.0f;
		float mDressGoldAdd = (float)myselfMaster.GetDressAddGold() / 100.0f;
		float mDressExpAdd = (float)myselfMaster.GetDressAddExp() / 100.0f;

		int nTecSpeed = SkillManager.Instance().GetCurrentSkillValue(100);
		// Speed shown is outfit plus skill, e.g. 250 and 150 give 2.5 + 1.5 = 4.
		strTemp1 = string.Format(strTemp1, mDressSpeedAdd + (float)nTecSpeed/100.0f);
		strTemp2 = string.Format(strTemp2, mDressSoulAdd);
		strTemp3 = string.Format(strTemp3, mDressGoldAdd);
		strTemp4 = string.Format(strTemp4, mDressExpAdd);
		
		mSpeedText.text = strTemp1;
		// The speed description puts the two sources on separate lines, outfit first and skill
		// second.
		mSpeedDesc.text = string.Format (mStrDesc1, mDressSpeedAdd)
			+ "\n"
			+ string.Format (mStrDesc3, (float)nTecSpeed/100.0f);
		
		mSoulText.text = strTemp2;
		mSoulDesc.text = string.Format (mStrDesc1, mDressSoulAdd);
		
		mGoldText.text = strTemp3;
		mGOldDesc.text = string.Format (mStrDesc1, mDressGoldAdd);

		mExpText.text = strTemp4;
		mExpDesc.text = string.Format (mStrDesc1, mDressExpAdd);

		UIEventListener.Get(mBtnClose).onClick += OnBtnClose;
	}

	void OnBtnClose(GameObject obj)
	{
		Destroy(gameObject);
		Utility.ClearMemory ();
	}
}
