/*
 * A yes/no popup. SetMessageDesc finds the OK, No and text children under a fixed path, sets the
 * text and wires the buttons. OK raises OnOkBtn and then destroys the popup; No only destroys it.
 */
using UnityEngine;

public class ShowMessageUI : MonoBehaviour {
	
	public delegate void ButtonEvent();
	public event ButtonEvent OnOkBtn;
	
	GameObject mBtnOK;
	GameObject mBtnNo;
	UILabel mLabel;
	string s_strRes = "Camera/Anchor/Panel/";
	void Awake()
	{
		
	}

	public void SetMessageDesc( string strDesc )
	{
		
		if (transform.FindChild (s_strRes + "okButton"))
		{
			mBtnOK = transform.FindChild(s_strRes + "okButton").gameObject;
		}
		
		if (transform.FindChild (s_strRes + "noButton"))
		{
			mBtnNo = transform.FindChild(s_strRes + "noButton").gameObject;
		}
		
		if (transform.FindChild (s_strRes + "Message1")) 
		{
			mLabel = transform.FindChild(s_strRes + "Message1").GetComponent<UILabel>();
		}
		
		// If any of the three is missing, the text stays as it was and neither button responds.
		if (null == mBtnOK || null == mBtnNo || null == mLabel)
		{
			Debug.LogError(transform.name + "find child button failed");
			return;
		}
		
		mLabel.text = strDesc;
		
		// Handlers are added on every call, so this should be called once per popup.
		UIEventListener.Get (mBtnOK).onClick += OnBtnOK;
		UIEventListener.Get (mBtnNo).onClick += OnBtnNo;
		
	}
	//点击了确认按钮
	private void OnBtnOK(GameObject obj)
	{
		if(OnOkBtn != null)
		{
			// Raised before the destroy, so listeners run while the popup still exists.
			OnOkBtn();
		}
	
		DestroyImmediate (gameObject, true);
		Utility.ClearMemory ();
	}
	
	private void OnBtnNo(GameObject obj)
	{
		DestroyImmediate (gameObject, true);
		Utility.ClearMemory ();
	}
}
