/*
 * Runs the login scene. It finds the account-login, registration and character-creation panels by
 * child name, checks what the player typed, and sends account, guest and registration requests
 * through a LoginHttp component, whose reply comes back to onHttpResponse. A successful reply
 * stores a UID, and a login message goes out over the "login" socket, either straight away or from
 * OnSocketConnectSuccesssful once the socket connects. The server's answer reaches
 * OnLoginReturnInfo, which can open character creation with two placeholder characters and a
 * random name. SDK logins follow the same path: OnEnable subscribes the PayModel callback for the
 * configured platform id, and that callback stores a credential and forwards it before the login
 * message is sent. Buttons stay disabled while a request is pending; EnableButton or
 * SetBeginGameBtnEnable turns them back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Needs a LoginHttp component on the same GameObject. Awake finds it with GetComponent and only
/// logs an error when it is absent.
/// </summary>
public class LoginModel : MonoBehaviour
{
	/// <summary>
	/// Awake, OnInitAvatarUI and the click handlers use UILogin, UIRegister, UIAvatar1 and
	/// Panelback without checking them for null, so all four must be assigned in the inspector.
	/// </summary>
	public GameObject UILogin;
	public GameObject UIRegister;
	/// <summary>
	/// openCreatRole reparents UIAvatar1 under this object before showing the character-creation
	/// panel.
	/// </summary>
	public GameObject LoginUICamera;
	/// <summary>
	/// Holds the ButtonStart child. openCreatRole hides it and OnAvatarReturn shows it again.
	/// </summary>
	public GameObject Panelback;
	public GameObject UIAvatar1;
	/// <summary>
	/// Set by the public InitMapObject. openCreatRole and CharacterBorn rely on it and on the born
	/// transforms it fills.
	/// </summary>
	private GameObject m_MapObject;
	/// <summary>
	/// Created from s_strLoginBackgroundPreafab by openCreatRole and destroyed by OnAvatarReturn.
	/// </summary>
	private GameObject m_LoginBackGround;
	private string s_strLoginBackgroundPreafab = "UI/Prefabs/LoginBackGround";
	/// <summary>
	/// Names of the two child joints under the map where the placeholder characters stand.
	/// CharacterBorn lights the character at index 0 and greys out the one at index 1. The array
	/// length also sizes m_BornTransforms.
	/// </summary>
	private static string[] s_strBornJoints = new string[]{"Start Location 01", "Start Location 04"};
	private string[] s_strStartRunJoints = new string[]{"Start1", "Start2", "Start3", "Start4"};
	private GameObject mBtnBeginGame;
	private UIButton mUIBtnBeginGame;
	private string strServer;
	private LoginHttp loginHttp;
	private GameObject ButtonGuest;
	private GameObject ButtonLogin;
	private GameObject ButtonRegist1;
	private UIInput InputAccount;
	private UIInput InputPassWord;
	private GameObject AccountErr;
	private GameObject PasswordErr;
	private UIToggle CheckboxPW;
	/// <summary>
	/// Awake fills these from PlayerPrefs. LoginValidator overwrites them with the input text, and
	/// OnLoginClick sends and saves them.
	/// </summary>
	private string strAccountName;
	private string strPasswordName;
	/// <summary>
	/// Mirrors CheckboxPW through OnActivate. OnLoginClick reads it to decide whether the password
	/// is saved.
	/// </summary>
	private bool bISRemember;
	private GameObject BtnReturn;
	private GameObject BtnRegist;
	private UIInput InputAcc;
	private UIInput InputPW1;
	private UIInput InputPW2;
	private GameObject SpriteAccTag;
	private GameObject SpriteAccError;
	private GameObject SpriteAccError2;
	private GameObject SpritePW1Tag;
	private GameObject SpritePW1Error;
	private GameObject SpritePW2Tag;
	private GameObject SpritePW2Error;
	/// <summary>
	/// RegistValidator fills these. OnRegistClick sends strAccount and strPassword1.
	/// </summary>
	private string strAccount;
	private string strPassword1;
	private string strPassword2;
	private GameObject BtnAvatarReturn;
	private GameObject BtnRandName;
	private GameObject BoyButton;
	private GameObject GirlButton;
	private GameObject BtnJoin;
	private UIInput InputRandName;
	private GameObject NameTag1;
	private GameObject NameTag2;
	private GameObject NameErr1;
	private GameObject NameErr2;
	private string strRoleName;
	/// <summary>
	/// Placeholder characters built by CreateMaster with ids 10000 and 20000 and tagged "Master"
	/// and "Player". OnTap tells them apart by those tags, and OnAvatarReturn destroys them by
	/// those ids.
	/// </summary>
	private Player m_ManPlayer;
	private Player m_WemPlayer;
	/// <summary>
	/// Resolves every widget of the login and registration panels by child name, wires the click
	/// handlers, restores saved credentials and looks up LoginHttp. It then builds the avatar panel
	/// and caches the UIButton components that later get enabled and disabled. The null checks only
	/// log an error; the wiring after them runs either way.
	/// </summary>
	private void Awake()
	{
		Transform child = this.UILogin.transform.FindChild("ButtonGuest");
		if (child != null)
		{
			this.ButtonGuest = child.gameObject;
		}
		child = this.UILogin.transform.FindChild("ButtonLogin");
		if (child != null)
		{
			this.ButtonLogin = child.gameObject;
		}
		child = this.UILogin.transform.FindChild("ButtonRegist1");
		if (child != null)
		{
			this.ButtonRegist1 = child.gameObject;
		}
		child = this.UILogin.transform.FindChild("InputAccount");
		if (child != null)
		{
			this.InputAccount = child.GetComponent<UIInput>();
		}
		child = this.UILogin.transform.FindChild("InputPassWord");
		if (child != null)
		{
			this.InputPassWord = child.GetComponent<UIInput>();
		}
		child = this.UILogin.transform.FindChild("AccountErr");
		if (child != null)
		{
			this.AccountErr = child.gameObject;
		}
		child = this.UILogin.transform.FindChild("PasswordErr");
		if (child != null)
		{
			this.PasswordErr = child.gameObject;
		}
		child = this.UILogin.transform.FindChild("CheckboxPW");
		if (child != null)
		{
			this.CheckboxPW = child.GetComponent<UIToggle>();
		}
		if (null == this.ButtonGuest || null == this.ButtonLogin || null == this.ButtonRegist1 || null == this.InputAccount || null == this.InputPassWord || null == this.AccountErr || null == this.PasswordErr || null == this.CheckboxPW)
		{
			Debug.LogError("LoginUI element null");
		}
		UIEventListener.Get(this.ButtonGuest).onClick += new UIEventListener.VoidDelegate(this.OnGuestClick);
		UIEventListener.Get(this.ButtonLogin).onClick += new UIEventListener.VoidDelegate(this.OnLoginClick);
		UIEventListener.Get(this.ButtonRegist1).onClick += new UIEventListener.VoidDelegate(this.OnRegistUIBtnClick);
		EventDelegate.Add(this.CheckboxPW.onChange, new EventDelegate.Callback(this.OnActivate));
		// With no "Remember" key the inputs keep their scene values. A stored 0 restores only the
		// account name. Any other value restores the account and password and ticks the checkbox.
		if (PlayerPrefs.HasKey("Remember"))
		{
			int @int = PlayerPrefs.GetInt("Remember", 0);
			if (PlayerPrefs.HasKey("Account"))
			{
				this.strAccountName = PlayerPrefs.GetString("Account", string.Empty);
			}
            if (PlayerPrefs.HasKey("Password"))
            {
                this.strPasswordName = PlayerPrefs.GetString("Password", string.Empty);
            }
			if (@int == 0)
			{
				this.InputAccount.value = this.strAccountName;
				this.InputPassWord.value = string.Empty;
				this.CheckboxPW.value = false;
				this.bISRemember = false;
			}
			else
			{
				this.InputAccount.value = this.strAccountName;
				this.InputPassWord.value = this.strPasswordName;
				this.CheckboxPW.value = true;
				this.bISRemember = true;
			}
		}
		child = this.UIRegister.transform.FindChild("BtnReturn");
		if (child != null)
		{
			this.BtnReturn = child.gameObject;
		}
		child = this.UIRegister.transform.FindChild("BtnRegist");
		if (child != null)
		{
			this.BtnRegist = child.gameObject;
		}
		child = this.UIRegister.transform.FindChild("InputAcc");
		if (child != null)
		{
			this.InputAcc = child.GetComponent<UIInput>();
		}
		child = this.UIRegister.transform.FindChild("InputPW1");
		if (child != null)
		{
			this.InputPW1 = child.GetComponent<UIInput>();
		}
		child = this.UIRegister.transform.FindChild("InputPW2");
		if (child != null)
		{
			this.InputPW2 = child.GetComponent<UIInput>();
		}
		child = this.UIRegister.transform.FindChild("SpriteAccTag");
		if (child != null)
		{
			this.SpriteAccTag = child.gameObject;
		}
		child = this.UIRegister.transform.FindChild("SpriteAccError");
		if (child != null)
		{
			this.SpriteAccError = child.gameObject;
		}
		child = this.UIRegister.transform.FindChild("SpriteAccError2");
		if (child != null)
		{
			this.SpriteAccError2 = child.gameObject;
		}
		child = this.UIRegister.transform.FindChild("SpritePW1Tag");
		if (child != null)
		{
			this.SpritePW1Tag = child.gameObject;
		}
		child = this.UIRegister.transform.FindChild("SpritePW1Error");
		if (child != null)
		{
			this.SpritePW1Error = child.gameObject;
		}
		child = this.UIRegister.transform.FindChild("SpritePW2Tag");
		if (child != null)
		{
			this.SpritePW2Tag = child.gameObject;
		}
		child = this.UIRegister.transform.FindChild("SpritePW2Error");
		if (child != null)
		{
			this.SpritePW2Error = child.gameObject;
		}
		if (null == this.BtnReturn || null == this.BtnRegist || null == this.InputAcc || null == this.InputPW1 || null == this.InputPW2 || null == this.SpriteAccTag || null == this.SpriteAccError || null == this.SpriteAccError2 || null == this.SpritePW1Tag || null == this.SpritePW1Error || null == this.SpritePW2Tag || null == this.SpritePW2Error)
		{
			Debug.LogError("RegistUI element null");
		}
		UIEventListener.Get(this.BtnReturn).onClick += new UIEventListener.VoidDelegate(this.OnRegistReturn);
		UIEventListener.Get(this.BtnRegist).onClick += new UIEventListener.VoidDelegate(this.OnRegistClick);
		// The response delegate is assigned with "=", not "+=", so this component replaces any
		// handler set on LoginHttp before it.
		if (base.GetComponent<LoginHttp>())
		{
			this.loginHttp = base.GetComponent<LoginHttp>();
			this.loginHttp.httpResponseDelegate = new LoginHttp.HttpResponse(this.onHttpResponse);
		}
		if (null == this.loginHttp)
		{
			Debug.LogError("loginHttp is null");
		}
		// Must run before the m_BtnJoin lookup below, because OnInitAvatarUI is what sets BtnJoin.
		this.OnInitAvatarUI();
		// Cached here because OnEnable and OnDisable subscribe by these values. Unity calls Awake
		// before the first OnEnable, so they are already set for the first subscription.
		this.mPaymodel = PayMgr.Instance().mPayModel;
		this.mPlatfromId = BaseCfgMgr.Instance().mPlatfromId;
		if (this.BtnRegist != null)
		{
			this.m_BtnRegist = this.BtnRegist.GetComponent<UIButton>();
		}
		if (this.ButtonGuest != null)
		{
			this.m_ButtonGuest = this.ButtonGuest.GetComponent<UIButton>();
		}
		if (this.ButtonLogin != null)
		{
			this.m_ButtonLogin = this.ButtonLogin.GetComponent<UIButton>();
		}
		if (this.BtnJoin != null)
		{
			this.m_BtnJoin = this.BtnJoin.GetComponent<UIButton>();
		}
		// ButtonStart is the entry point; OnBtnBeginGame decides which login route it opens.
		child = this.Panelback.transform.FindChild("ButtonStart");
		if (child != null)
		{
			this.mBtnBeginGame = child.gameObject;
			this.mUIBtnBeginGame = this.mBtnBeginGame.GetComponent<UIButton>();
		}
		if (null == this.m_BtnJoin || null == this.m_BtnRegist || null == this.m_ButtonGuest || null == this.m_ButtonLogin || null == this.mBtnBeginGame || this.mUIBtnBeginGame == null)
		{
			Debug.LogError("LoginModel UIButton element null");
		}
		UIEventListener.Get(this.mBtnBeginGame).onClick += new UIEventListener.VoidDelegate(this.OnBtnBeginGame);
	}
	/// <summary>
	/// Reads the platform id fresh from BaseCfgMgr on each click. For "108", "116", "110" and "111"
	/// the start button is disabled until the matching SDK callback or server reply re-enables it.
	/// For "102" and "168" it stays enabled here, and their login callbacks disable it instead. Any
	/// other id just shows the account login panel.
	/// </summary>
	private void OnBtnBeginGame(GameObject obj)
	{
        if (BaseCfgMgr.Instance().mPlatfromId == "102")
        {
            Debug.Log(string.Format("-----Show ShowPPLoginView-----",""));
            PayMgr.Instance().mPayModel.ShowPPLoginView();
        }
        else if (BaseCfgMgr.Instance().mPlatfromId == "108")
        {
            SetBeginGameBtnEnable(false);
            PayMgr.Instance().mPayModel.Show553LoginView();
        }
        else if (BaseCfgMgr.Instance().mPlatfromId == "116")
        {
            SetBeginGameBtnEnable(false);
            PayMgr.Instance().mPayModel.ShowXiaoMiLogin();
        }
        else if (BaseCfgMgr.Instance().mPlatfromId == "110")
        {
            SetBeginGameBtnEnable(false);
            Debug.Log("LoginPanelShow ShowUCAndroidLogin");
            PayMgr.Instance().mPayModel.ShowUCAndroidLogin();
        }
        else if (BaseCfgMgr.Instance().mPlatfromId == "111")
        {
            Debug.Log("LoginPanelShow Show360AndroidLogin");
            SetBeginGameBtnEnable(false);
            PayMgr.Instance().mPayModel.Show360AndroidLogin();
        }
        else if (BaseCfgMgr.Instance().mPlatfromId == "168")
        {
            PayMgr.Instance().mPayModel.ShowTBLogin();
        }
        else
        {
            UILogin.SetActive(true);
        }
	}
	/// <summary>
	/// A null-safe toggle. The SDK flows use it to show that a login is in progress.
	/// </summary>
	private void SetBeginGameBtnEnable(bool bEnable)
	{
		if (this.mUIBtnBeginGame != null)
		{
			this.mUIBtnBeginGame.isEnabled = bEnable;
		}
	}
	/// <summary>
	/// Subscribes exactly one PayModel event, chosen by the cached platform id. Ids not listed
	/// subscribe nothing.
	/// </summary>
	private void OnEnable()
	{
		if (this.mPaymodel != null)
		{
			if (this.mPlatfromId == "102")
			{
				this.mPaymodel.OnPPStoreLoginSuccessEveent += new PayModel.PPStoreLoginSuccessEvent(this.OnPPStoreLoginSuccessEveent);
			}
			else if (this.mPlatfromId == "108")
			{
				this.mPaymodel.OnLogin553CallEvent += new PayModel.Login553CallBack(this.OnLogin553AndriodEveent);
			}
			else if (this.mPlatfromId == "116")
			{
				this.mPaymodel.OnXiamMiLoginSuccessEvent += new PayModel.XiaomiLoginSuccess(this.OnXiamMiLoginSuccessEvent);
			}
			else if (this.mPlatfromId == "110")
			{
				this.mPaymodel.OnUCAndroidLoginSuccessEvent += new PayModel.UCAndroidLoginSuccess(this.OnUCAndroidLoginSuccessEvent);
			}
			else if (this.mPlatfromId == "168")
			{
				this.mPaymodel.TBLoginSuccessEvent += new PayModel.TBLoginSuccess(this.OnTBLoginSuccessEvent);
			}
			else if (this.mPlatfromId == "111")
			{
				this.mPaymodel.On_360LoginResultEvent += new PayModel._360LoginResult(this.On360LoginResultEvent);
			}
		}
	}
	/// <summary>
	/// Removes the same handler OnEnable added, so disabling and re-enabling the object does not
	/// stack subscriptions.
	/// </summary>
	private void OnDisable()
	{
		if (this.mPaymodel != null)
		{
			if (this.mPlatfromId == "102")
			{
				this.mPaymodel.OnPPStoreLoginSuccessEveent -= new PayModel.PPStoreLoginSuccessEvent(this.OnPPStoreLoginSuccessEveent);
			}
			else if (this.mPlatfromId == "108")
			{
				this.mPaymodel.OnLogin553CallEvent -= new PayModel.Login553CallBack(this.OnLogin553AndriodEveent);
			}
			else if (this.mPlatfromId == "116")
			{
				this.mPaymodel.OnXiamMiLoginSuccessEvent -= new PayModel.XiaomiLoginSuccess(this.OnXiamMiLoginSuccessEvent);
			}
			else if (this.mPlatfromId == "110")
			{
				this.mPaymodel.OnUCAndroidLoginSuccessEvent -= new PayModel.UCAndroidLoginSuccess(this.OnUCAndroidLoginSuccessEvent);
			}
			else if (this.mPlatfromId == "168")
			{
				this.mPaymodel.TBLoginSuccessEvent -= new PayModel.TBLoginSuccess(this.OnTBLoginSuccessEvent);
			}
			else if (this.mPlatfromId == "111")
			{
				this.mPaymodel.On_360LoginResultEvent -= new PayModel._360LoginResult(this.On360LoginResultEvent);
			}
		}
	}
	/// <summary>
	/// InitData must finish before anything connects, so that Domain, Port and PlatfromId hold the
	/// configured values. The name file must load before openCreatRole checks its group count.
	/// </summary>
	private IEnumerator Start()
	{
		yield return base.StartCoroutine(this.InitData());
		yield return base.StartCoroutine(this.LoadRandNameFile());
		// If a "login" socket already exists, the handler is removed and then added again, so it
		// is attached only once.
		SocketClient sc = CommunicationMgr.Instance().GetSocketClient("login");
		if (sc != null)
		{
			sc.ConnectSuccessfulEvent -= new EventHandler(this.OnSocketConnectSuccesssful);
			sc.ConnectSuccessfulEvent += new EventHandler(this.OnSocketConnectSuccesssful);
		}
		// Registers this component for each server reply protocol listed here, one call per
		// protocol.
		CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_RETURN_INFO, this);
		CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_PP_TOKEN_KEY, this);
		CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_553_ANDROID_KEY, this);
		CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_XIAOMI_SESSION, this);
		CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_UC_ANDROID_SESSION, this);
		CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_360_ANDROID_RESPONS_TOKEN_LOGIN, this);
        CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_TONGBU_SESSION, this);
		yield break;
	}
	/// <summary>
	/// Returns to the login panel and clears the three registration fields, so the next visit
	/// starts empty.
	/// </summary>
	private void OnRegistReturn(GameObject go)
	{
		if (this.UILogin && this.UIRegister)
		{
			this.UILogin.SetActive(true);
			this.UIRegister.SetActive(false);
			this.InputAcc.value = string.Empty;
			this.InputPW1.value = string.Empty;
			this.InputPW2.value = string.Empty;
		}
	}
	/// <summary>
	/// Repeats the registration-panel lookups from Awake, using string-based GetComponent. Each
	/// call adds another pair of click handlers to the same buttons without removing earlier ones.
	/// </summary>
	private void OnInitRegist()
	{
		if (this.UIRegister.transform.FindChild("BtnReturn"))
		{
			this.BtnReturn = this.UIRegister.transform.FindChild("BtnReturn").gameObject;
		}
		if (this.UIRegister.transform.FindChild("BtnRegist"))
		{
			this.BtnRegist = this.UIRegister.transform.FindChild("BtnRegist").gameObject;
		}
		if (this.UIRegister.transform.FindChild("InputAcc"))
		{
			this.InputAcc = (this.UIRegister.transform.FindChild("InputAcc").GetComponent("UIInput") as UIInput);
		}
		if (this.UIRegister.transform.FindChild("InputPW1"))
		{
			this.InputPW1 = (this.UIRegister.transform.FindChild("InputPW1").GetComponent("UIInput") as UIInput);
		}
		if (this.UIRegister.transform.FindChild("InputPW2"))
		{
			this.InputPW2 = (this.UIRegister.transform.FindChild("InputPW2").GetComponent("UIInput") as UIInput);
		}
		if (this.UIRegister.transform.FindChild("SpriteAccTag"))
		{
			this.SpriteAccTag = this.UIRegister.transform.FindChild("SpriteAccTag").gameObject;
		}
		if (this.UIRegister.transform.FindChild("SpriteAccError"))
		{
			this.SpriteAccError = this.UIRegister.transform.FindChild("SpriteAccError").gameObject;
		}
		if (this.UIRegister.transform.FindChild("SpriteAccError2"))
		{
			this.SpriteAccError2 = this.UIRegister.transform.FindChild("SpriteAccError2").gameObject;
		}
		if (this.UIRegister.transform.FindChild("SpritePW1Tag"))
		{
			this.SpritePW1Tag = this.UIRegister.transform.FindChild("SpritePW1Tag").gameObject;
		}
		if (this.UIRegister.transform.FindChild("SpritePW1Error"))
		{
			this.SpritePW1Error = this.UIRegister.transform.FindChild("SpritePW1Error").gameObject;
		}
		if (this.UIRegister.transform.FindChild("SpritePW2Tag"))
		{
			this.SpritePW2Tag = this.UIRegister.transform.FindChild("SpritePW2Tag").gameObject;
		}
		if (this.UIRegister.transform.FindChild("SpritePW2Error"))
		{
			this.SpritePW2Error = this.UIRegister.transform.FindChild("SpritePW2Error").gameObject;
		}
		if (null == this.BtnReturn || null == this.BtnRegist || null == this.InputAcc || null == this.InputPW1 || null == this.InputPW2 || null == this.SpriteAccTag || null == this.SpriteAccError || null == this.SpriteAccError2 || null == this.SpritePW1Tag || null == this.SpritePW1Error || null == this.SpritePW2Tag || null == this.SpritePW2Error)
		{
			Debug.LogError("RegistUI element null");
		}
		UIEventListener.Get(this.BtnReturn).onClick += new UIEventListener.VoidDelegate(this.OnRegistReturn);
		UIEventListener.Get(this.BtnRegist).onClick += new UIEventListener.VoidDelegate(this.OnRegistClick);
	}
	/// <summary>
	/// Switches from the login panel to the registration panel. It does nothing unless both panel
	/// references are set.
	/// </summary>
	private void OnRegistUIBtnClick(GameObject go)
	{
		if (this.UILogin && this.UIRegister)
		{
			this.UILogin.SetActive(false);
			this.UIRegister.SetActive(true);
		}
	}
	/// <summary>
	/// The checkbox onChange handler. It only updates bISRemember; PlayerPrefs are written later,
	/// in OnLoginClick.
	/// </summary>
	private void OnActivate()
	{
		if (this.CheckboxPW.value)
		{
			this.bISRemember = true;
		}
		else
		{
			this.bISRemember = false;
		}
	}
	/// <summary>
	/// The register button is disabled only when validation passes and the request goes out.
	/// onHttpResponse re-enables it through EnableButton for reply results 1 to 6.
	/// </summary>
	private void OnRegistClick(GameObject go)
	{
		if (this.RegistValidator())
		{
			this.loginHttp.Regist(this.strAccount, this.strPassword1);
			if (this.m_BtnRegist)
			{
				this.m_BtnRegist.isEnabled = false;
			}
		}
	}
	/// <summary>
	/// On valid input it sends the login request and disables both the login and guest buttons
	/// until the reply comes back.
	/// </summary>
	private void OnLoginClick(GameObject go)
	{
		if (this.LoginValidator())
		{
			this.loginHttp.Login(this.strAccountName, this.strPasswordName);
			if (this.m_ButtonLogin)
			{
				this.m_ButtonLogin.isEnabled = false;
			}
			if (this.m_ButtonGuest)
			{
				this.m_ButtonGuest.isEnabled = false;
			}
		}
		// The preferences below are written on every click, whether or not validation passed.
		// Remember=1 stores the account and password. Remember=0 stores the account and an empty
		// password, so Awake's next restore fills in only the account.
		if (this.bISRemember)
		{
			PlayerPrefs.SetInt("Remember", 1);
			PlayerPrefs.SetString("Account", this.strAccountName);
			PlayerPrefs.SetString("Password", this.strPasswordName);
		}
		else
		{
			PlayerPrefs.SetInt("Remember", 0);
			PlayerPrefs.SetString("Account", this.strAccountName);
			PlayerPrefs.SetString("Password", string.Empty);
		}
	}
	/// <summary>
	/// Uses the device's unique identifier as the guest key, with no validation. It disables the
	/// same two buttons as a normal login.
	/// </summary>
	private void OnGuestClick(GameObject go)
	{
		string deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
		this.loginHttp.Guest(deviceUniqueIdentifier);
		if (this.m_ButtonGuest)
		{
			this.m_ButtonGuest.isEnabled = false;
		}
		if (this.m_ButtonLogin)
		{
			this.m_ButtonLogin.isEnabled = false;
		}
	}
	/// <summary>
	/// An empty or null reply re-enables the buttons and shows localized string 141. Anything else
	/// must be a JSON object with an integer "res".
	/// </summary>
	private void onHttpResponse(string response)
	{
		if (string.IsNullOrEmpty(response))
		{
			base.StartCoroutine(this.EnableButton());
			GameObject messageBoxObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
			if (messageBoxObj != null)
			{
				MessageBoxUI messageBoxUI = messageBoxObj.GetComponent<MessageBoxUI>();
				if (messageBoxUI != null)
				{
					string strMessage = StringManager.Instance().Get(141);
					messageBoxUI.SetMessageBox(strMessage);
				}
			}
			return;
		}
		// MiniJSON returns JSON integers as long, so "res" is unboxed as long. The switch runs on
		// res+1: for example, res=3 gives 4 and calls AccountError, and res=-1 gives 0, which only
		// logs. The cases for res -1 and 0 do not start EnableButton, and values outside -1 to 6
		// match no case, so the buttons stay disabled.
		IDictionary dictionary = (IDictionary)Json.Deserialize(response);
		long nResult = (long)dictionary["res"];
		switch (nResult + 1L)
		{
		case 0:
			Debug.LogError("no http");
			break;
		case 1:
		{
			// The UID is kept because OnSocketConnectSuccesssful and OnBtnJoin send it later. If
			// the socket is not connected yet, the login message goes out from the connect handler
			// instead of here.
			string strUID = (string)dictionary["UID"];
			this.m_LoginUID = strUID;
			if (this.IsSocketConneted())
			{
				this.CS_LOGIN(strUID, string.Empty, 0);
			}
			else
			{
				this.ConnetSocket();
			}
			break;
		}
		// AccountExitSend shows the registration account error and clears all three registration
		// inputs.
		case 2:
			this.AccountExitSend();
			base.StartCoroutine(this.EnableButton());
			break;
		case 3:
			base.StartCoroutine(this.EnableButton());
			break;
		case 4:
			this.AccountError();
			base.StartCoroutine(this.EnableButton());
			break;
		case 5:
			this.PassWordError();
			base.StartCoroutine(this.EnableButton());
			break;
		case 6:
			Debug.LogError("when Bind, account already exist character");
			base.StartCoroutine(this.EnableButton());
			break;
		case 7:
			Debug.LogError("when Bind, guest already binded");
			base.StartCoroutine(this.EnableButton());
			break;
		}
		return;
	}
	/// <summary>
	/// Waits 0.4 s, then re-enables the register, guest, login and join buttons, skipping any that
	/// were not found.
	/// </summary>
	private IEnumerator EnableButton()
	{
		yield return new WaitForSeconds(0.4f);
		if (this.m_BtnRegist != null)
		{
			this.m_BtnRegist.isEnabled = true;
		}
		if (this.m_ButtonGuest != null)
		{
			this.m_ButtonGuest.isEnabled = true;
		}
		if (this.m_ButtonLogin != null)
		{
			this.m_ButtonLogin.isEnabled = true;
		}
		if (this.m_BtnJoin != null)
		{
			this.m_BtnJoin.isEnabled = true;
		}
		yield break;
	}
	/// <summary>
	/// Copies the inputs into the fields that OnLoginClick sends. The account must be 4 to 20
	/// characters and the password 6 to 16, both inclusive. Only the first failing check shows an
	/// error: a 3-character account fails before the password is looked at.
	/// </summary>
	private bool LoginValidator()
	{
		if (this.InputAccount == null || this.InputPassWord == null)
		{
			return false;
		}
		this.strAccountName = this.InputAccount.value;
		this.strPasswordName = this.InputPassWord.value;
		// A null input value would throw here; UIInput normally returns an empty string, which
		// fails the length check.
		if (this.strAccountName.Length < 4 || this.strAccountName.Length > 20)
		{
			this.AccountError();
			return false;
		}
		if (this.strPasswordName.Length < 6 || this.strPasswordName.Length > 16)
		{
			this.PassWordError();
			return false;
		}
		return true;
	}
	/// <summary>
	/// Shows the account error sprite for 3 s through DelayShow.
	/// </summary>
	private void AccountError()
	{
		if (this.AccountErr)
		{
			base.StartCoroutine(this.DelayShow(this.AccountErr, 3, true));
		}
	}
	private void PassWordError()
	{
		if (this.PasswordErr)
		{
			base.StartCoroutine(this.DelayShow(this.PasswordErr, 3, true));
		}
	}
	/// <summary>
	/// The account must be 4 to 20 characters, the first password 6 to 12, and the confirmation
	/// must match it exactly. Every failure clears both password boxes but keeps the account text.
	/// </summary>
	private bool RegistValidator()
	{
		if (this.InputAcc == null || this.InputPW1 == null || this.InputPW2 == null)
		{
			Debug.LogError("LoginModel RegistValidator failed===1");
			return false;
		}
		this.strAccount = this.InputAcc.value;
		this.strPassword1 = this.InputPW1.value;
		this.strPassword2 = this.InputPW2.value;
		if (this.strAccount.Length < 4 || this.strAccount.Length > 20)
		{
			if (this.SpriteAccError2)
			{
				base.StartCoroutine(this.DelayShow(this.SpriteAccError2, 3, true));
			}
			if (this.SpriteAccTag)
			{
				base.StartCoroutine(this.DelayShow(this.SpriteAccTag, 3, false));
			}
			this.InputPW1.value = string.Empty;
			this.InputPW2.value = string.Empty;
			return false;
		}
		// A 13-character password fails here even though LoginValidator accepts up to 16.
		if (this.strPassword1.Length < 6 || this.strPassword1.Length > 12)
		{
			if (this.SpritePW1Error)
			{
				base.StartCoroutine(this.DelayShow(this.SpritePW1Error, 3, true));
			}
			if (this.SpritePW1Tag)
			{
				base.StartCoroutine(this.DelayShow(this.SpritePW1Tag, 3, false));
			}
			this.InputPW1.value = string.Empty;
			this.InputPW2.value = string.Empty;
			return false;
		}
		if (this.strPassword2 != this.strPassword1)
		{
			if (this.SpritePW2Error)
			{
				base.StartCoroutine(this.DelayShow(this.SpritePW2Error, 3, true));
			}
			if (this.SpritePW2Tag)
			{
				base.StartCoroutine(this.DelayShow(this.SpritePW2Tag, 3, false));
			}
			this.InputPW1.value = string.Empty;
			this.InputPW2.value = string.Empty;
			return false;
		}
		return true;
	}
	/// <summary>
	/// Runs for the onHttpResponse case where res is 1. Besides the error sprite it also clears the
	/// account field, unlike RegistValidator.
	/// </summary>
	private void AccountExitSend()
	{
		if (this.SpriteAccError)
		{
			base.StartCoroutine(this.DelayShow(this.SpriteAccError, 3, true));
		}
		this.InputAcc.value = string.Empty;
		this.InputPW1.value = string.Empty;
		this.InputPW2.value = string.Empty;
	}
	/// <summary>
	/// Sets the target to bShow, waits delayTime seconds, then sets it to the opposite. With
	/// bShow=false this hides a hint and brings it back afterwards. Two overlapping calls on the
	/// same target each flip it when their own delay ends.
	/// </summary>
	private IEnumerator DelayShow(GameObject target, int delayTime, bool bShow)
	{
		target.SetActive(bShow);
		yield return new WaitForSeconds((float)delayTime);
		target.SetActive(!bShow);
		yield break;
	}
	/// <summary>
	/// Shows localized string 155. Pressing OK reloads the "Login" scene.
	/// </summary>
	private void OnAccountFreeze()
	{
		GameObject messageBoxObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
		if (messageBoxObj != null)
		{
			MessageBoxUI messageBoxUI = messageBoxObj.GetComponent<MessageBoxUI>();
			if (messageBoxUI != null)
			{
				messageBoxUI.SetMessageBox(StringManager.Instance().Get(155));
				messageBoxUI.OnOkPressed += new MessageBoxUI.ButtonEvent(this.OnAccountFreezeClick);
			}
		}
	}
	private void OnAccountFreezeClick()
	{
		SceneManager.Instance().SwitchScene("Login");
	}
	/// <summary>
	/// Shows localized string 140. Pressing OK reloads the "Login" scene.
	/// </summary>
	private void OnAccountReplaced()
	{
		GameObject messageBoxObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
		if (messageBoxObj != null)
		{
			MessageBoxUI messageBoxUI = messageBoxObj.GetComponent<MessageBoxUI>();
			if (messageBoxUI != null)
			{
				messageBoxUI.SetMessageBox(StringManager.Instance().Get(140));
				messageBoxUI.OnOkPressed += new MessageBoxUI.ButtonEvent(this.OnAccountReplacedClick);
			}
		}
	}
	private void OnAccountReplacedClick()
	{
		SceneManager.Instance().SwitchScene("Login");
	}
	/// <summary>
	/// Shows localized string 242. OnResetGame reloads the "Login" scene.
	/// </summary>
	private void OnReturnForbidLogin()
	{
		GameObject messageBoxObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
		if (messageBoxObj != null)
		{
			MessageBoxUI messageBoxUI = messageBoxObj.GetComponent<MessageBoxUI>();
			if (messageBoxUI != null)
			{
				messageBoxUI.SetMessageBox(StringManager.Instance().Get(242));
				messageBoxUI.OnOkPressed += new MessageBoxUI.ButtonEvent(this.OnResetGame);
			}
		}
	}
	private void OnResetGame()
	{
		SceneManager.Instance().SwitchScene("Login");
	}
	/// <summary>
	/// Shows localized string 156 with no OK handler, so the scene stays as it is.
	/// </summary>
	private void OnCreateRoleFail()
	{
		GameObject messageBoxObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
		if (messageBoxObj != null)
		{
			MessageBoxUI messageBoxUI = messageBoxObj.transform.GetComponent<MessageBoxUI>();
			if (messageBoxUI != null)
			{
				messageBoxUI.SetMessageBox(StringManager.Instance().Get(156));
			}
		}
	}
	private void OnServerWaring()
	{
		GameObject messageBoxObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
		if (messageBoxObj != null)
		{
			MessageBoxUI messageBoxUI = messageBoxObj.transform.GetComponent<MessageBoxUI>();
			if (messageBoxUI != null)
			{
				messageBoxUI.SetMessageBox(StringManager.Instance().Get(157));
			}
		}
	}
	/// <summary>
	/// Finds the character-creation widgets. The return button sits under "TopRight", and the boy
	/// and girl buttons are looked up as "BoyBtn" and "BtnGirl". It then wires their click
	/// handlers.
	/// </summary>
	private void OnInitAvatarUI()
	{
		Transform child = this.UIAvatar1.transform.FindChild("TopRight/BtnAvatarReturn");
		if (child != null)
		{
			this.BtnAvatarReturn = child.gameObject;
		}
		child = this.UIAvatar1.transform.FindChild("BtnRandName");
		if (child != null)
		{
			this.BtnRandName = child.gameObject;
		}
		child = this.UIAvatar1.transform.FindChild("BtnJoin");
		if (child != null)
		{
			this.BtnJoin = child.gameObject;
		}
		child = this.UIAvatar1.transform.FindChild("InputRandName");
		if (child != null)
		{
			this.InputRandName = child.GetComponent<UIInput>();
		}
		child = this.UIAvatar1.transform.FindChild("NameTag1");
		if (child != null)
		{
			this.NameTag1 = child.gameObject;
		}
		child = this.UIAvatar1.transform.FindChild("NameTag2");
		if (child != null)
		{
			this.NameTag2 = child.gameObject;
		}
		child = this.UIAvatar1.transform.FindChild("NameErr1");
		if (child != null)
		{
			this.NameErr1 = child.gameObject;
		}
		child = this.UIAvatar1.transform.FindChild("NameErr2");
		if (child != null)
		{
			this.NameErr2 = child.gameObject;
		}
		child = this.UIAvatar1.transform.FindChild("BoyBtn");
		if (child != null)
		{
			this.BoyButton = child.gameObject;
		}
		child = this.UIAvatar1.transform.FindChild("BtnGirl");
		if (child != null)
		{
			this.GirlButton = child.gameObject;
		}
		if (null == this.BtnAvatarReturn || null == this.BtnRandName || null == this.BtnJoin || null == this.InputRandName || null == this.NameTag1 || null == this.NameTag2 || null == this.NameErr1 || null == this.NameErr2 || null == this.BoyButton || null == this.GirlButton)
		{
			Debug.LogError("NewRole element null");
		}
		// Starts with the same tag state that OnGirlButtonClick sets, matching the msex=2 default
		// that CreateMaster uses.
		this.SetShowTag(this.BoyButton, true);
		this.SetShowTag(this.GirlButton, false);
		UIEventListener.Get(this.BtnAvatarReturn).onClick += new UIEventListener.VoidDelegate(this.OnAvatarReturn);
		UIEventListener.Get(this.BtnRandName).onClick += new UIEventListener.VoidDelegate(this.OnBtnRandName);
		UIEventListener.Get(this.BtnJoin).onClick += new UIEventListener.VoidDelegate(this.OnBtnJoin);
		UIEventListener.Get(this.BoyButton).onClick += new UIEventListener.VoidDelegate(this.OnBoyClick);
		UIEventListener.Get(this.GirlButton).onClick += new UIEventListener.VoidDelegate(this.OnGirlButtonClick);
	}
	/// <summary>
	/// Fills m_BornTransforms with the named joints found under the map. A null map leaves the
	/// array untouched.
	/// </summary>
	public void InitMapObject(GameObject mapObj)
	{
		this.m_MapObject = mapObj;
		if (null != this.m_MapObject)
		{
			for (int i = 0; i < LoginModel.s_strBornJoints.Length; i++)
			{
				this.m_BornTransforms[i] = this.m_MapObject.transform.FindChild(LoginModel.s_strBornJoints[i]);
				if (this.m_BornTransforms[i] == null)
				{
					// For a missing joint it creates an empty GameObject at the world origin and
					// parents it to the map. The character then stands at the origin instead of
					// getting a null transform.
					this.m_BornTransforms[i] = new GameObject(LoginModel.s_strBornJoints[i]).transform;
					this.m_BornTransforms[i].parent = this.m_MapObject.transform;
					Debug.LogError("Can't find born object[" + i + "] in login map!");
				}
			}
		}
	}
	/// <summary>
	/// Domain, Port and PlatfromId are public, but InitData overwrites them from BaseCfgMgr during
	/// Start, so inspector values last only until then.
	/// </summary>
	public string m_StrSocketName = "login";
	public string Domain = "192.168.1.15";
	public int Port = 6000;
	public string PlatfromId = "101";
	/// <summary>
	/// Empty until an HTTP login or an SDK callback stores an account id. OnBtnJoin refuses to send
	/// while it is empty.
	/// </summary>
	private string m_LoginUID = string.Empty;
	/// <summary>
	/// 1 marks the boy as selected and 2 the girl. RandName picks name groups by it, and OnBtnJoin
	/// sends it.
	/// </summary>
	private byte msex = 2;
	/// <summary>
	/// Has one slot per born joint, so two. InitMapObject fills it.
	/// </summary>
	private Transform[] m_BornTransforms = new Transform[LoginModel.s_strBornJoints.Length];
	/// <summary>
	/// Maps each record id from randname.xml to its comma-split parts. RandName reads keys 0 to 7,
	/// and openCreatRole requires exactly 8 entries.
	/// </summary>
	private Dictionary<int, string[]> m_RandNameDictionary = new Dictionary<int, string[]>();
	/// <summary>
	/// Expects a root RECORDS element whose children each have id, type and content nodes. A
	/// missing node throws, and so does a repeated id, because Dictionary.Add rejects duplicates.
	/// </summary>
	public IEnumerator LoadRandNameFile()
	{
		string filePath = Utility.GetFilePath("randname.xml");
		string result = string.Empty;
		if (filePath.Contains("://"))
		{
			WWW www = new WWW(filePath);
			yield return www;
			result = www.text;
		}
		else
		{
			result = File.ReadAllText(filePath);
		}
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(result);
		XmlNodeList nodel3 = xmlDoc.SelectSingleNode("RECORDS").ChildNodes;
		// Cleared first so that reloading the file does not collide with ids already added.
		this.m_RandNameDictionary.Clear();
		foreach (XmlElement data3 in nodel3)
		{
			int nID = Convert.ToInt32(data3.SelectSingleNode("id").InnerText);
			string strType = Convert.ToString(data3.SelectSingleNode("type").InnerText);
			string strContent = Convert.ToString(data3.SelectSingleNode("content").InnerText);
			// Content "a,b,c" becomes the three parts "a", "b" and "c"; empty entries between
			// commas are kept.
			string[] randName = strContent.Split(new char[]
			{
				','
			});
			this.m_RandNameDictionary.Add(nID, randName);
		}
		yield break;
	}
	/// <summary>
	/// Builds the name in the join input's label from one part of each of four groups: groups 4 to
	/// 7 when msex is 2, otherwise 0 to 3, concatenated in group order. OnBtnJoin reads the same
	/// label text back.
	/// </summary>
	private void RandName()
	{
		if (this.msex == 2)
		{
			int nIndex1 = UnityEngine.Random.Range(0, this.m_RandNameDictionary[4].Length - 1);
			int nIndex2 = UnityEngine.Random.Range(0, this.m_RandNameDictionary[5].Length - 1);
			int nIndex3 = UnityEngine.Random.Range(0, this.m_RandNameDictionary[6].Length - 1);
			int nIndex4 = UnityEngine.Random.Range(0, this.m_RandNameDictionary[7].Length - 1);
			string strPart1 = this.m_RandNameDictionary[4][nIndex1];
			string strPart2 = this.m_RandNameDictionary[5][nIndex2];
			string strPart3 = this.m_RandNameDictionary[6][nIndex3];
			string strPart4 = this.m_RandNameDictionary[7][nIndex4];
			this.InputRandName.label.text = string.Empty;
			UILabel label = this.InputRandName.label;
			label.text += strPart1;
			label.text += strPart2;
			label.text += strPart3;
			label.text += strPart4;
		}
		else
		{
			int nIndex1 = UnityEngine.Random.Range(0, this.m_RandNameDictionary[0].Length - 1);
			int nIndex2 = UnityEngine.Random.Range(0, this.m_RandNameDictionary[1].Length - 1);
			int nIndex3 = UnityEngine.Random.Range(0, this.m_RandNameDictionary[2].Length - 1);
			int nIndex4 = UnityEngine.Random.Range(0, this.m_RandNameDictionary[3].Length - 1);
			string strPart1 = this.m_RandNameDictionary[0][nIndex1];
			string strPart2 = this.m_RandNameDictionary[1][nIndex2];
			string strPart3 = this.m_RandNameDictionary[2][nIndex3];
			string strPart4 = this.m_RandNameDictionary[3][nIndex4];
			this.InputRandName.label.text = string.Empty;
			UILabel label = this.InputRandName.label;
			label.text += strPart1;
			label.text += strPart2;
			label.text += strPart3;
			label.text += strPart4;
		}
	}
	/// <summary>
	/// Opens character creation after the server's first login reply. It instantiates the
	/// background, hides the map and the start panel, and builds the placeholders only when all 8
	/// name groups loaded.
	/// </summary>
	private void openCreatRole()
	{
		this.m_LoginBackGround = Utility.CreateGameObjectFromPrefab(this.s_strLoginBackgroundPreafab);
		if (null != this.UIAvatar1 && null != this.m_LoginBackGround)
		{
			this.UIAvatar1.SetActive(true);
			this.m_MapObject.SetActive(false);
			this.Panelback.SetActive(false);
			// CreateMaster runs before RandName and sets msex to 2, so the first random name comes
			// from groups 4 to 7.
			if (this.m_RandNameDictionary.Count == 8)
			{
				this.UIAvatar1.transform.parent = this.LoginUICamera.transform;
				this.CreateMaster();
				this.UIAvatar1.transform.localPosition = new Vector3(0f, 0f, -1f);
				this.UIAvatar1.transform.localScale = new Vector3(1f, 1f, 1f);
				this.UIAvatar1.SetActive(true);
				this.RandName();
				this.UILogin.SetActive(false);
				this.UIRegister.SetActive(false);
			}
			else
			{
				// Without all 8 groups the avatar panel is destroyed immediately instead of being
				// shown.
				UnityEngine.Object.DestroyImmediate(this.UIAvatar1);
			}
		}
	}
	private void NewRoleNameErrorExit()
	{
		if (this.NameErr1)
		{
			base.StartCoroutine(this.DelayShow(this.NameErr1, 3, true));
		}
	}
	private void NewRoleNameError2()
	{
		if (this.NameErr2)
		{
			base.StartCoroutine(this.DelayShow(this.NameErr2, 3, true));
		}
	}
	/// <summary>
	/// Needs the login panel, the avatar panel, the background and the map all present. For
	/// platform ids "102" and "108" it reopens the SDK login view instead of the account panel.
	/// </summary>
	private void OnAvatarReturn(GameObject obj)
	{
		if (null != this.UILogin && null != this.UIAvatar1 && null != this.m_LoginBackGround && null != this.m_MapObject)
        {
            if (BaseCfgMgr.Instance().mPlatfromId == "102")
            {
                this.UILogin.SetActive(false);
                PayMgr.Instance().mPayModel.ShowPPLoginView();
            }
            else if (BaseCfgMgr.Instance().mPlatfromId == "108")
            {
                this.UILogin.SetActive(false);
                PayMgr.Instance().mPayModel.Show553LoginView();
            }
            else
            {
                this.UILogin.SetActive(true);
            }
			this.UIAvatar1.SetActive(false);
			// Uses the same ids CreateMaster gave the placeholders, 10000 and 20000.
			CharacterManager.Instance().DestroyCharacter(10000u);
			CharacterManager.Instance().DestroyCharacter(20000u);
			UnityEngine.Object.DestroyImmediate(this.m_LoginBackGround);
			this.m_MapObject.SetActive(false);
			this.Panelback.SetActive(true);
		}
	}
	private void OnBtnRandName(GameObject obj)
	{
		if (this.InputRandName)
		{
			this.RandName();
		}
	}
	/// <summary>
	/// Moves the boy to position 0 (lit and animated) and the girl to position 1 (dimmed), then
	/// flips the button tags.
	/// </summary>
	private void OnBoyClick(GameObject obj)
	{
		this.msex = 1;
		this.CharacterBorn(this.m_ManPlayer, 0, 1);
		this.CharacterBorn(this.m_WemPlayer, 1, 2);
		this.SetShowTag(this.BoyButton, false);
		this.SetShowTag(this.GirlButton, true);
	}
	private void OnGirlButtonClick(GameObject obj)
	{
		this.msex = 2;
		this.CharacterBorn(this.m_ManPlayer, 1, 1);
		this.CharacterBorn(this.m_WemPlayer, 0, 2);
		this.SetShowTag(this.BoyButton, true);
		this.SetShowTag(this.GirlButton, false);
	}
	/// <summary>
	/// Casts a ray from the main camera through the tap and checks every hit. A character is
	/// brought forward only when GetPos shows it currently at position 1, so tapping the one
	/// already in front changes nothing.
	/// </summary>
	private void OnTap(TapGesture tap)
	{
		Vector3 vector = Vector3.zero;
		vector.x = tap.Position.x;
		vector.y = tap.Position.y;
		vector.z = 0f;
		Ray ray = Camera.main.ScreenPointToRay(vector);
		RaycastHit[] array = Physics.RaycastAll(ray);
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].collider.tag == "Master")
			{
				// "Master" is the boy placeholder's tag; CreateMaster sets it.
				byte pos = this.GetPos(1);
				if (pos == 1)
				{
					this.CharacterBorn(this.m_ManPlayer, 0, 1);
					this.CharacterBorn(this.m_WemPlayer, 1, 2);
					this.msex = 1;
					this.SetShowTag(this.BoyButton, false);
					this.SetShowTag(this.GirlButton, true);
				}
			}
			if (array[i].collider.tag == "Player")
			{
				byte pos2 = this.GetPos(2);
				if (pos2 == 1)
				{
					this.CharacterBorn(this.m_ManPlayer, 1, 1);
					this.CharacterBorn(this.m_WemPlayer, 0, 2);
					this.msex = 2;
					this.SetShowTag(this.BoyButton, true);
					this.SetShowTag(this.GirlButton, false);
				}
			}
		}
	}
	/// <summary>
	/// Shows the "ShowTag" child and hides "Background", or the reverse. Either child may be
	/// missing.
	/// </summary>
	private void SetShowTag(GameObject obj, bool bShow)
	{
		if (obj == null)
		{
			return;
		}
		if (obj.transform.FindChild("ShowTag"))
		{
			obj.transform.FindChild("ShowTag").gameObject.SetActive(bShow);
		}
		if (obj.transform.FindChild("Background"))
		{
			obj.transform.FindChild("Background").gameObject.SetActive(!bShow);
		}
	}
	/// <summary>
	/// The name must be 1 to 6 characters. A 7-character name hides NameTag1 and shows NameTag2 for
	/// 3 s.
	/// </summary>
	private void OnBtnJoin(GameObject obj)
	{
		string strName = this.InputRandName.label.text;
		if (strName.Length < 1 || strName.Length > 6)
		{
			if (this.NameTag1)
			{
				base.StartCoroutine(this.DelayShow(this.NameTag1, 3, false));
			}
			if (this.NameTag2)
			{
				base.StartCoroutine(this.DelayShow(this.NameTag2, 3, true));
			}
		}
		else
		{
			// Spaces and forbidden words both show NameErr2 and stop before anything is sent.
			if (strName.Contains(" "))
			{
				this.NewRoleNameError2();
				return;
			}
			if (ChatManager.Instance().HasForbiddenWord(strName))
			{
				this.NewRoleNameError2();
				return;
			}
			// Sends the login message again, this time with the chosen name and sex. The join
			// button stays disabled until OnLoginReturnInfo starts EnableButton.
			if (!string.IsNullOrEmpty(this.m_LoginUID))
			{
				this.CS_LOGIN(this.m_LoginUID, strName, this.msex);
				if (this.m_BtnJoin)
				{
					this.m_BtnJoin.isEnabled = false;
				}
			}
			else
			{
				Debug.LogError("openCreatRole, no UID");
			}
		}
	}
	/// <summary>
	/// Builds both placeholders through FakeMaster: ids 10000 and 20000, sexes 1 and 2, level 1,
	/// all equipment ids 0. Both start at the same local point before CharacterBorn moves them to
	/// the born joints.
	/// </summary>
	private void CreateMaster()
	{
		this.m_ManPlayer = this.FakeMaster(10000u, "fakeMaster", 1, 1, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u);
		this.m_ManPlayer.gameObject.transform.localPosition = new Vector3(1.57f, 0f, -1f);
		this.m_ManPlayer.tag = "Master";
		this.m_WemPlayer = this.FakeMaster(20000u, "fakeMaster", 2, 1, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u);
		this.m_WemPlayer.gameObject.transform.localPosition = new Vector3(1.57f, 0f, -1f);
		this.m_WemPlayer.tag = "Player";
		// The girl starts at position 0, in front, which matches msex=2.
		this.CharacterBorn(this.m_ManPlayer, 1, 1);
		this.CharacterBorn(this.m_WemPlayer, 0, 2);
		this.msex = 2;
	}
	private byte m_GirlPos;
	private byte m_BoyPos;
	/// <summary>
	/// Returns the last position CharacterBorn recorded for that sex: 2 means the girl, anything
	/// else the boy.
	/// </summary>
	private byte GetPos(byte manorwem)
	{
		if (manorwem == 2)
		{
			return this.m_GirlPos;
		}
		return this.m_BoyPos;
	}
	/// <summary>
	/// Records the position before any checks, so a null player or an out-of-range nPos still
	/// updates what GetPos returns.
	/// </summary>
	public void CharacterBorn(Character player, byte nPos, byte manorwem)
	{
		if (manorwem == 2)
		{
			this.m_GirlPos = nPos;
		}
		else
		{
			this.m_BoyPos = nPos;
		}
		// Copies the joint's world position, local scale and rotation. It relies on InitMapObject
		// having filled m_BornTransforms.
		if (player != null && nPos < this.m_BornTransforms.Length)
		{
			Transform playerTransform = player.gameObject.transform;
			playerTransform.position = this.m_BornTransforms[nPos].transform.position;
			playerTransform.localScale = this.m_BornTransforms[nPos].localScale;
			playerTransform.rotation = this.m_BornTransforms[nPos].rotation;
			// Position 0 gets full white and the choose-sex animation; every other position is
			// tinted half grey.
			if (nPos == 0)
			{
				Color color = new Color(1f, 1f, 1f, 1f);
				player.SetMatrialColor(color);
				player.OpenCharacterChooseSexAnim();
			}
			else
			{
				Color color2 = new Color(0.5f, 0.5f, 0.5f, 1f);
				player.SetMatrialColor(color2);
			}
		}
	}
	/// <summary>
	/// Wraps the given appearance ids in a MasterData and lets CharacterManager create the
	/// character. The "as" cast yields null if the created character is not a Player.
	/// </summary>
	private Player FakeMaster(uint nAccountID, string strRoleName, byte nSex, byte nLevel, uint nCloth, uint nTrousers, uint nHair, uint nFace, uint nWing, uint nTail, uint nWeapon, uint nSprite, uint nWholeDress)
	{
		MasterData masterData = new MasterData();
		masterData.nAccountID = nAccountID;
		masterData.eSex = (SEX)nSex;
		masterData.nClothID = nCloth;
		masterData.nFaceID = nFace;
		masterData.nHairID = nHair;
		masterData.nTrousersID = nTrousers;
		masterData.nTailID = nTail;
		masterData.nWeaponID = nWeapon;
		masterData.nWingID = nWing;
		masterData.strName = strRoleName;
		masterData.nSpriteID = nSprite;
		masterData.nLevel = nLevel;
		masterData.nSuitID = nWholeDress;
		// The first argument passed to CreateCharacter is false.
		Player result = CharacterManager.Instance().CreateCharacter(false, masterData) as Player;
		return result;
	}
	/// <summary>
	/// A bad Domain or Port is only logged; the connection is attempted anyway. The result arrives
	/// through OnSocketConnectSuccesssful.
	/// </summary>
	private void ConnetSocket()
	{
		if (string.IsNullOrEmpty(this.Domain) || this.Port == 0)
		{
			Debug.LogError("============= xml Ip Config error! " + this.Domain);
		}
		// The socket is registered on first use. In both branches the handler is removed before it
		// is added, keeping a single subscription.
		SocketClient socketClient = CommunicationMgr.Instance().GetSocketClient("login");
		if (socketClient == null)
		{
			socketClient = CommunicationMgr.Instance().RegisterSocket("login", this.Domain, this.Port);
			Debug.Log(string.Format("---4--IP[{0}] Port[{1}]", this.Domain, this.Port));
			socketClient.ConnectSuccessfulEvent -= new EventHandler(this.OnSocketConnectSuccesssful);
			socketClient.ConnectSuccessfulEvent += new EventHandler(this.OnSocketConnectSuccesssful);
			CommunicationMgr.Instance().SocketConnect("login");
		}
		else
		{
			socketClient.ConnectSuccessfulEvent -= new EventHandler(this.OnSocketConnectSuccesssful);
			socketClient.ConnectSuccessfulEvent += new EventHandler(this.OnSocketConnectSuccesssful);
			CommunicationMgr.Instance().SocketConnect("login");
		}
	}
	/// <summary>
	/// Resumes whatever step was waiting for the socket. SDK platform ids send the credential their
	/// callback stored, and any other id sends the login message only if an HTTP login already
	/// stored a UID.
	/// </summary>
	private void OnSocketConnectSuccesssful(object sender, EventArgs e)
	{
        Debug.Log("OnSocketConnectSuccesssful is run 111111111111111");
        if (BaseCfgMgr.Instance().mPlatfromId == "102")
        {
            OnCS_PPStoreTokenkey();
        }
        else if (BaseCfgMgr.Instance().mPlatfromId == "108")
        {
            On_CS_553_ANDROID_KEY();
        }
        else if (BaseCfgMgr.Instance().mPlatfromId == "116")
        {
            CS_XIAOMI_SESSION();
        }
        else if (BaseCfgMgr.Instance().mPlatfromId == "110")
        {
            Debug.Log("OnSocketConnectSuccesssful CS_UC_ANDROID_SESSION");
            CS_UC_ANDROID_SESSION();
        }
        else if (BaseCfgMgr.Instance().mPlatfromId == "111")
        {
            Debug.Log("OnSocketConnectSuccesssful RequestAccessToken");
            RequestAccessToken(_360Session);
        }
        else if (BaseCfgMgr.Instance().mPlatfromId == "168")
        {
            CS_TONGBU_SESSION(_TB_IOS_Session);
        }
        else if (!string.IsNullOrEmpty(this.m_LoginUID))
        {
            this.CS_LOGIN(this.m_LoginUID, string.Empty, 0);
            base.StartCoroutine(this.EnableButton());
        }
	}
	/// <summary>
	/// Reports false when the "login" socket has not been registered yet.
	/// </summary>
	public bool IsSocketConneted()
	{
		SocketClient socketClient = CommunicationMgr.Instance().GetSocketClient("login");
		return socketClient != null && socketClient.IsConnected();
	}
	/// <summary>
	/// Writes message 10000 with the account, PlatfromId, role name and a sex byte, in that order.
	/// A plain login sends an empty name and 0; OnBtnJoin sends the chosen name and msex.
	/// </summary>
	public void CS_LOGIN(string account, string rolename, byte sex)
	{
		SocketMessage.SendBegin("login", 10000u);
		SocketMessage.SendString(account);
		SocketMessage.SendString(this.PlatfromId);
		SocketMessage.SendString(rolename);
		SocketMessage.SendByte(sex);
		SocketMessage.SendEnd();
        Debug.Log(string.Format("-----CS_LOGIN[{0}] PlatID[{1}]", account, this.PlatfromId));
	}
	/// <summary>
	/// Type 1 hides the waiting UI and opens character creation. Types 2 to 7 and 10 each show
	/// their own message, while 8, 9 and unknown values do nothing besides the re-enable below.
	/// </summary>
	public void OnLoginReturnInfo(byte nInfoType)
	{
		switch (nInfoType)
		{
		case 1:
			SceneManager.Instance().ShowWaitingUI(false);
			this.openCreatRole();
			break;
		case 2:
			this.OnCreateRoleFail();
			break;
		case 3:
			this.OnServerWaring();
			break;
		case 4:
			this.NewRoleNameErrorExit();
			break;
		case 5:
			this.NewRoleNameError2();
			break;
		case 6:
			this.OnAccountFreeze();
			break;
		case 7:
			this.OnAccountReplaced();
			break;
		case 8:
			break;
		case 9:
			break;
		case 10:
			this.OnReturnForbidLogin();
			break;
		default:
			break;
		}
		// Every reply type ends up re-enabling the buttons after the 0.4 s delay.
		base.StartCoroutine(this.EnableButton());
	}
	/// <summary>
	/// Yields one frame before copying the socket address, port and platform id from BaseCfgMgr.
	/// </summary>
	private IEnumerator InitData()
	{
		yield return 0;
		this.Domain = BaseCfgMgr.Instance().mSocketServerIP;
		this.Port = BaseCfgMgr.Instance().mSocketServerPort;
        this.PlatfromId = BaseCfgMgr.Instance().mPlatfromId;
		yield break;
	}
	/// <summary>
	/// The login callback for platform id "102". It disables the start button, keeps the token for
	/// OnCS_PPStoreTokenkey, and sends it now or after the socket connects.
	/// </summary>
	private void OnPPStoreLoginSuccessEveent(string paramNoti)
	{
		this.SetBeginGameBtnEnable(false);
		this.PPStoreToken_Key = paramNoti;
		Debug.Log("---1--PPStoreToken_Key received");
		if (this.IsSocketConneted())
		{
			this.OnCS_PPStoreTokenkey();
		}
		else
		{
			this.ConnetSocket();
		}
	}
	/// <summary>
	/// Sends the stored token as the only string of message 10005.
	/// </summary>
	private void OnCS_PPStoreTokenkey()
	{
		SocketMessage.SendBegin("login", 10005u);
		SocketMessage.SendString(this.PPStoreToken_Key);
		SocketMessage.SendEnd();
		Debug.Log("-----send CS_PP_TOKEN_KEY");
	}
	/// <summary>
	/// Re-enables the start button first, then acts only when the platform id is "102". Result 0
	/// shows localized string 84, and pressing OK reopens the SDK login view.
	/// </summary>
	public void OnPPTokenKey(byte result, uint nStatus)
	{
		this.SetBeginGameBtnEnable(true);
		Debug.Log(string.Format("-----PP login Game Server result[{0}] Status[{1}]", result, nStatus));
		if (BaseCfgMgr.Instance().mPlatfromId == "102")
		{
			if (result == 0)
			{
				Debug.Log(string.Format("------result[{0}]----", result));
				GameObject messageBoxObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
				if (messageBoxObj != null)
				{
					MessageBoxUI messageBoxUI = messageBoxObj.GetComponent<MessageBoxUI>();
					if (messageBoxUI != null)
					{
						string strMessage = StringManager.Instance().Get(84);
						messageBoxUI.SetMessageBox(strMessage);
						messageBoxUI.OnOkPressed += new MessageBoxUI.ButtonEvent(this.OnMessageOk);
					}
				}
			}
			else
			{
				// Result 1 with status 0 is the only combination that continues to login. Any
				// other pair shows the message only when the status is in the list below; other
				// statuses show nothing.
				if (result != 1 || nStatus != 0u)
				{
					bool flag = false;
					switch (nStatus)
					{
					case 3758096383u:
					case 3758096384u:
					case 3758096385u:
					case 3758096387u:
					case 536870916u:
					case 3758096573u:
					case 3758096600u:
					case 3758096601u:
					case 3758096602u:
					case 3758096603u:
					case 3758096604u:
					case 3758096605u:
					case 3758096606u:
					case 3758096607u:
					case 3758096609u:
					case 3758096610u:
					case 3758096611u:
					case 3758096612u:
					case 3758096613u:
					case 3758096614u:
					case 3758096615u:
					case 3758096617u:
					case 3758096618u:
					case 3758096619u:
					case 3758096620u:
					case 3758096621u:
					case 3758096622u:
					case 3758096623u:
					case 3758096624u:
					case 3758096626u:
					case 3758096627u:
					case 3758096628u:
					case 3758096629u:
					case 3758096630u:
					case 3758096631u:
					case 3758096632u:
					case 3758096633u:
					case 3758096635u:
					case 3758096636u:
					case 3758096637u:
					case 3758096638u:
					case 3758096639u:
					case 3758096640u:
					case 3758096641u:
					case 3758096642u:
					case 3758096643u:
					case 3758096645u:
					case 3758096646u:
					case 3758096647u:
					case 3758096648u:
					case 3758096649u:
					case 3758096650u:
					case 3758096651u:
					case 3758096652u:
					case 3758096653u:
					case 3758096654u:
					case 3758096655u:
					case 3758096656u:
					case 3758096657u:
					case 3758096658u:
					case 3758096659u:
					case 3758096660u:
					case 3758096661u:
					case 3758096662u:
					case 3758096663u:
					case 3758096664u:
					case 3758096665u:
					case 3758096666u:
					case 3758096667u:
					case 3758096668u:
					case 3758096669u:
					case 3758096670u:
					case 3758096671u:
					case 3758096672u:
					case 3758096673u:
					case 536870906u:
					case 536870907u:
					case 536870908u:
					case 536870909u:
					case 536870910u:
						flag = true;
						break;
					}
					if (flag)
					{
						Debug.Log(string.Format("-----PP login Game Server result[{0}] status[{1}]", result, nStatus));
						GameObject gameObject2 = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
						if (gameObject2 != null)
						{
							MessageBoxUI messageBoxUI2 = gameObject2.GetComponent<MessageBoxUI>();
							if (messageBoxUI2 != null)
							{
								string text2 = StringManager.Instance().Get(84);
								messageBoxUI2.SetMessageBox(text2);
								messageBoxUI2.OnOkPressed += new MessageBoxUI.ButtonEvent(this.OnMessageOk);
							}
						}
					}
				}
				else
				{
					// The UID comes from PayModel rather than from the reply itself.
					this.m_LoginUID = PayMgr.Instance().mPayModel.GetPPCurrentUserID();
					this.CS_LOGIN(this.m_LoginUID, string.Empty, 0);
				}
			}
		}
	}
	private void OnMessageOk()
	{
		PayMgr.Instance().mPayModel.ShowPPLoginView();
	}
	/// <summary>
	/// The login callback for platform id "108". It reads the key "stata"; a missing key comes back
	/// null through the non-generic IDictionary indexer, so nothing happens. "0" stores userName as
	/// the UID and keeps the serverData JSON for On_CS_553_ANDROID_KEY, and "789" quits the
	/// application.
	/// </summary>
	private void OnLogin553AndriodEveent(string paramNoti)
	{
		IDictionary dictionary = (IDictionary)Json.Deserialize(paramNoti);
		string state = (string)dictionary["stata"];
		if (state != null)
		{
			if (!(state == "0"))
			{
				if (!(state == "27"))
				{
					if (state == "789")
					{
						Application.Quit();
					}
				}
			}
			else
			{
				string text = (string)dictionary["userName"];
				this.m_LoginUID = text;
				PayMgr.Instance().mPayModel.mUser553CurrentID = text;
				this.UID553Android = (string)dictionary["serverData"];
				if (this.IsSocketConneted())
				{
					this.On_CS_553_ANDROID_KEY();
				}
				else
				{
					this.ConnetSocket();
				}
			}
		}
	}
	private void On_CS_553_ANDROID_KEY()
	{
		// Parses the stored serverData JSON, which must hold username, a numeric time and
		// serversign. The time is sent as its decimal string in message 10007.
		IDictionary dictionary = (IDictionary)Json.Deserialize(this.UID553Android);
		string text = (string)dictionary["username"];
		string text2 = ((long)dictionary["time"]).ToString();
		string text3 = (string)dictionary["serversign"];
		SocketMessage.SendBegin("login", 10007u);
		SocketMessage.SendString(text);
		SocketMessage.SendString(text2);
		SocketMessage.SendString(text3);
		SocketMessage.SendEnd();
	}
	/// <summary>
	/// Result 0 shows localized string 84, with OK reopening the SDK login, and re-enables the
	/// start button. Result 1 sends the login message; any other value does nothing.
	/// </summary>
	public void On553AndroidTokenKey(byte result)
	{
		if (BaseCfgMgr.Instance().mPlatfromId == "108")
		{
			if (result == 0)
			{
				GameObject messageBoxObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
				if (messageBoxObj != null)
				{
					MessageBoxUI messageBoxUI = messageBoxObj.GetComponent<MessageBoxUI>();
					if (messageBoxUI != null)
					{
						string text = StringManager.Instance().Get(84);
						Debug.Log(string.Format("*****Show Message[{0}]", text));
						messageBoxUI.SetMessageBox(text);
						messageBoxUI.OnOkPressed += new MessageBoxUI.ButtonEvent(this.On553AndroidMessageOk);
					}
				}
				this.SetBeginGameBtnEnable(true);
			}
			else if (result == 1)
			{
				this.CS_LOGIN(this.m_LoginUID, string.Empty, 0);
			}
		}
	}
	private void On553AndroidMessageOk()
	{
		if (BaseCfgMgr.Instance().mPlatfromId == "108")
		{
			PayMgr.Instance().mPayModel.Show553LoginView();
		}
	}
	/// <summary>
	/// Status "0" stores the uid and session and sends them. "1", "2" and unknown values re-enable
	/// the start button; "3" leaves it disabled.
	/// </summary>
	private void OnXiamMiLoginSuccessEvent(string paramNoti)
	{
		IDictionary dictionary = (IDictionary)Json.Deserialize(paramNoti);
		string text = (string)dictionary["status"];
		Debug.Log(string.Format("==OnXiamMiLoginSuccessEvent[{0}]", text));
		switch (text)
		{
		case "0":
			this.UIDXiaoMiAndroid = (string)dictionary["uid"];
			this.m_LoginUID = this.UIDXiaoMiAndroid;
			this.XiaoMiSession = (string)dictionary["session"];
			Debug.Log(string.Format("XiaoMi UID[{0}]", this.UIDXiaoMiAndroid));
			if (this.IsSocketConneted())
			{
				this.CS_XIAOMI_SESSION();
			}
			else
			{
				this.ConnetSocket();
			}
			// Shown even when the send waits for the connection. OnLoginReturnInfo hides it on
			// reply type 1.
			SceneManager.Instance().ShowWaitingUI(true);
			break;
		case "1":
			this.SetBeginGameBtnEnable(true);
			break;
		case "2":
			this.SetBeginGameBtnEnable(true);
			break;
		case "3":
			break;
		default:
			this.SetBeginGameBtnEnable(true);
			break;
		}
	}
	private void CS_XIAOMI_SESSION()
	{
		SocketMessage.SendBegin("login", 10009u);
		SocketMessage.SendString(this.UIDXiaoMiAndroid);
		SocketMessage.SendString(this.XiaoMiSession);
		SocketMessage.SendEnd();
	}
	/// <summary>
	/// Waits 3 s, then reopens the SDK login view.
	/// </summary>
	private IEnumerator DelayShowXiaoMiLogin()
	{
		yield return new WaitForSeconds(3f);
		PayMgr.Instance().mPayModel.ShowXiaoMiLogin();
		yield break;
	}
	/// <summary>
	/// Same pattern as the "108" reply, for platform id "116", but its OK handler reopens this
	/// SDK's login.
	/// </summary>
	public void OnXiaoMiSession(byte result)
	{
		if (BaseCfgMgr.Instance().mPlatfromId == "116")
		{
			if (result == 0)
			{
				GameObject messageBoxObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
				if (messageBoxObj != null)
				{
					MessageBoxUI messageBoxUI = messageBoxObj.GetComponent<MessageBoxUI>();
					if (messageBoxUI != null)
					{
						string strMessage = StringManager.Instance().Get(84);
						messageBoxUI.SetMessageBox(strMessage);
						messageBoxUI.OnOkPressed += new MessageBoxUI.ButtonEvent(this.OnXiaoMiMessageOk);
					}
				}
				this.SetBeginGameBtnEnable(true);
			}
			else if (result == 1)
			{
				this.CS_LOGIN(this.m_LoginUID, string.Empty, 0);
			}
		}
	}
	private void OnXiaoMiMessageOk()
	{
		if (BaseCfgMgr.Instance().mPlatfromId == "116")
		{
			PayMgr.Instance().mPayModel.ShowXiaoMiLogin();
		}
	}
    /// <summary>
    /// Disables the start button first. A missing sid re-enables it and returns before the code is
    /// checked, even when the code is 0.
    /// </summary>
    public void OnUCAndroidLoginSuccessEvent(int code, string msg, string sid)
    {
        SetBeginGameBtnEnable(false);
        Debug.Log("OnUCAndroidLoginSuccessEvent " + code + " msg " + msg);
        if (string.IsNullOrEmpty(sid))
        {
			Debug.Log("OnUCAndroidLoginSuccessEvent sid null");
			this.SetBeginGameBtnEnable(true);
			return;
        }
        switch (code)
        {
            case 0:
                UCAndroidSession = sid;
                Debug.Log("UC sid received");
                if (this.IsSocketConneted())
                {
                    this.CS_UC_ANDROID_SESSION();
                }
                else
                {
                    this.ConnetSocket();
                }
                break;
            // For code -600 the button comes back only when msg equals localized string 201;
            // otherwise it stays disabled.
            case -600:
                if (msg == StringManager.Instance().Get(201))
                {
                    this.SetBeginGameBtnEnable(true);
                }
                break;
            default:
                this.SetBeginGameBtnEnable(true);
                break;
        }
    }
    /// <summary>
    /// Sends the stored session id as message 10013.
    /// </summary>
    private void CS_UC_ANDROID_SESSION()
    {
        SocketMessage.SendBegin("login", 10013u);
        SocketMessage.SendString(UCAndroidSession);
        SocketMessage.SendEnd();
    }
    private IEnumerator DelayShowUCAndroidLogin()
    {
		yield return new WaitForSeconds(3f);
		Debug.Log("LoginModel DelayShowUCAndroidLogin");
		PayMgr.Instance().mPayModel.ShowUCAndroidLogin();
		yield break;
    }
    /// <summary>
    /// State 1 with a non-zero id makes that id's decimal string the UID and logs in. State 11
    /// re-enables the start button. Any other state shows localized string 84 with OK reopening the
    /// SDK login, and the button stays disabled.
    /// </summary>
    public void OnUCAndroidSession(ushort state, uint ucID)
    {
        if (BaseCfgMgr.Instance().mPlatfromId == "110")
        {
            if (state == 1 && ucID > 0)
            {
                this.m_LoginUID = ucID.ToString();
                this.CS_LOGIN(this.m_LoginUID, string.Empty, 0);
            }
            else if (state == 11)
            {
                this.SetBeginGameBtnEnable(true);
            }
            else
            {
                GameObject messageBoxObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
                if (messageBoxObj != null)
                {
                    MessageBoxUI messageBoxUI = messageBoxObj.GetComponent<MessageBoxUI>();
                    if (messageBoxUI != null)
                    {
                        string strMessage = StringManager.Instance().Get(84);
                        messageBoxUI.SetMessageBox(strMessage);
                        messageBoxUI.OnOkPressed += new MessageBoxUI.ButtonEvent(this.OnUCAndroidMessageOk);
                    }
                }
                return;
            }
        }
    }
    private void OnUCAndroidMessageOk()
    {
        if (BaseCfgMgr.Instance().mPlatfromId == "110")
        {
            PayMgr.Instance().mPayModel.ShowUCAndroidLogin();
        }
    }
    /// <summary>
    /// The literal "loginFailure" re-enables the start button. Any other value is treated as an
    /// authorization code and sent now or after the socket connects.
    /// </summary>
    public void On360LoginResultEvent(string authorizationCode)
    {
		Debug.Log("On360LoginResultEvent");
		if(authorizationCode == "loginFailure")
		{
			SetBeginGameBtnEnable(true);
		}else
		{
			_360Session = authorizationCode;
			if (IsSocketConneted())
			{
				this.RequestAccessToken(_360Session);
			}
			else
			{
				this.ConnetSocket();
			}
		}
    }
    private IEnumerator DelayShow360Login()
    {
		yield return new WaitForSeconds(3f);
		PayMgr.Instance().mPayModel.Show360AndroidLogin();
		yield break;
    }
    /// <summary>
    /// Sends the authorization code as message 10015.
    /// </summary>
    public void RequestAccessToken(string authorizationCode)
    {
		Debug.Log("RequestAccessToken is run 1");
		SocketMessage.SendBegin("login", 10015u);
		SocketMessage.SendString(authorizationCode);
		SocketMessage.SendEnd();
    }
	
    /// <summary>
    /// An empty id360 re-enables the start button and stops. Otherwise jsondata must be a JSON
    /// object without the keys lsid, gsid, os, id360 or url, because IDictionary.Add throws on a
    /// duplicate key.
    /// </summary>
    public void ResponsAccessToken(string jsondata,string id360,string url)
    {
		Debug.Log("ResponsAccessToken is run ");
		if (id360 == string.Empty)
		{
			SetBeginGameBtnEnable(true);
			return;
		}
		IDictionary dictionary = (IDictionary)Json.Deserialize(jsondata);
		// The extended object goes to the SDK before the login message, which uses id360 as the
		// UID.
		dictionary.Add("lsid", BaseCfgMgr.Instance().mLSID);
		dictionary.Add("gsid", BaseCfgMgr.Instance().mGSID);
		dictionary.Add("os", "android");
		dictionary.Add("id360",id360);
		dictionary.Add("url",url);
		string jsonStr = Json.Serialize(dictionary);
		PayMgr.Instance().mPayModel.OnAddInfoToSDK(jsonStr);
		m_LoginUID = id360;
		CS_LOGIN(m_LoginUID, string.Empty, 0);
    }
    public void AntiAddiction()
    {
		PayMgr.Instance().mPayModel.CallAntiAddiction();
    }
    /// <summary>
    /// Stores the session and UID before checking the result. Any value other than 1 reopens the
    /// SDK login with the start button still disabled.
    /// </summary>
    private void OnTBLoginSuccessEvent(string result, string session, string userid)
    {
		Debug.Log(string.Format("--1---OnTBLoginSuccessEvent [{0}] user[{1}]", result, userid));
        this.SetBeginGameBtnEnable(false);
		// Convert.ToByte throws on text that is not a number from 0 to 255.
		byte b = Convert.ToByte(result);
		this._TB_IOS_Session = session;
		this.m_LoginUID = userid;
		if (b == 1)
		{
			if (this.IsSocketConneted())
			{
				this.CS_TONGBU_SESSION(this._TB_IOS_Session);
			}
			else
			{
				this.ConnetSocket();
			}
		}
		else
		{
			this.mPaymodel.ShowTBLogin();
		}
    }
    private void CS_TONGBU_SESSION(string strTBSession)
    {
		SocketMessage.SendBegin("login", 10011u);
		SocketMessage.SendString(strTBSession);
		SocketMessage.SendEnd();
		Debug.Log("--2---CS_TONGBU_SESSION");
    }
    /// <summary>
    /// Re-enables the start button first. 1 sends the login message; any other value shows
    /// localized string 84, with OK reopening the SDK login.
    /// </summary>
    public void SC_TONGBU_SESSION_Result(short bResult)
    {
		Debug.Log(string.Format("--3---Server Result[{0}]", bResult));
        this.SetBeginGameBtnEnable(true);
		if (bResult == 1)
		{
			this.CS_LOGIN(this.m_LoginUID, string.Empty, 0);
		}
		else
		{
			GameObject messageBoxObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
			if (messageBoxObj != null)
			{
				MessageBoxUI messageBoxUI = messageBoxObj.GetComponent<MessageBoxUI>();
				if (messageBoxUI != null)
				{
					string strMessage = StringManager.Instance().Get(84);
					messageBoxUI.SetMessageBox(strMessage);
					messageBoxUI.OnOkPressed += new MessageBoxUI.ButtonEvent(this.OnTongbuMessageOK);
				}
			}
		}
    }
    private void OnTongbuMessageOK()
    {
		if(mPaymodel != null)
		{
			Debug.Log("----SC_TONGBU_SESSION_Result");
			mPaymodel.ShowTBLogin();
		}
    }
	/// <summary>
	/// Cached in Awake for OnEnable, OnDisable and OnTongbuMessageOK. Other methods read the
	/// platform id from BaseCfgMgr each time.
	/// </summary>
	private PayModel mPaymodel;
	private string mPlatfromId;
	/// <summary>
	/// EnableButton re-enables these four, and the click handlers disable them while a request is
	/// pending.
	/// </summary>
	private UIButton m_BtnRegist;
	private UIButton m_ButtonGuest;
	private UIButton m_ButtonLogin;
	private UIButton m_BtnJoin;
	/// <summary>
	/// Each credential is held between its SDK callback and the moment the socket is connected,
	/// when OnSocketConnectSuccesssful or the callback itself sends it.
	/// </summary>
	private string PPStoreToken_Key;
    private string UID553Android;
    private string UIDXiaoMiAndroid;
    private string XiaoMiSession;
    private string UCAndroidSession;
    private string _360Session;
    private string _TB_IOS_Session;
}
