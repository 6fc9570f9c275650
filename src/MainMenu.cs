/*
 * Runs the login screen. It restores checkbox states and saved credentials from player prefs, and
 * posts login, password-recovery and quick-login forms to the server's Handler.ashx. After a
 * successful login it stores the credentials, records the account in a saved "name|password" list
 * of at most six entries, and hands control to the room GUI. Start waits one frame and then,
 * unless IsChangeAcount was true, hides the login group and switches to single mode; it resets
 * IsChangeAcount at the end. IEGetPass and IEQuickLogin both finish by starting IELogin, the only
 * method in this class that sets loginSuccess.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenu : CommonManager
{
    public GameObject LoginGroupObj;
    public UIInput Input_LoginName;
    public UIInput Input_Pass;
    public UICheckbox Box_RememberPass;
    public UICheckbox Box_AutoLogin;
    public GameObject AccountSelectGUI;
    /// <summary>
    /// ShowAccountSelect addresses slots 0 to 5, so at least six labels must be assigned.
    /// AccountSelect receives a slot index that matches the entry order in AccountsSaved.
    /// </summary>
    public GameObject[] AccountLabel;
    public GameObject PwInput;

    /// <summary>
    /// The player-prefs key for the saved account array. SaveAccount keeps that array newest first
    /// and trims it to six entries.
    /// </summary>
    public string AccountSaveKey;
    public string[] AccountsSaved;

    public  readonly string Key_AutoLogin =  "key_AutoLogin" ;
    public  readonly string Key_RememberPass = "key_RememberPass";
    private readonly string key_username = "key_username";
   private readonly string key_pass = "key_pass";
   /// <summary>
   /// Player-prefs keys for the remember-password and auto-login checkbox states. Each state is
   /// stored as a one-element bool array and only element 0 is read.
   /// </summary>
   public string RemberPassKey;
  public  string QuickLoginKey;
    /// <summary>
    /// Because this field is static, a value set before this scene loads reaches Start, which reads
    /// it and then clears it.
    /// </summary>
    public static bool IsChangeAcount = false;
    void Awake()
    {
        // The login group starts off-screen at x=900 and is moved to x=0 whenever it is shown.
        LoginGroupObj.transform.localPosition =new Vector3(900, 0, -100);
    }

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        // Both boxes default to checked, and a stored state written by IELogin overrides each one
        // separately.
        Box_AutoLogin.isChecked= true;
        Box_RememberPass.isChecked= true;
        if (PlayerPrefs.HasKey(RemberPassKey))
        {
            Box_RememberPass.isChecked = PlayerPrefsX.GetBoolArray(RemberPassKey)[0];
        }
        
        if (PlayerPrefs.HasKey(QuickLoginKey))
        {
            Box_AutoLogin.isChecked = PlayerPrefsX.GetBoolArray(QuickLoginKey)[0];
        }
 
        if (!IsChangeAcount)
        {
            LoginGroupObj.SetActive(false);
        }
        // This block runs only when IsChangeAcount is true and the group is active. Switching the
        // group off and on re-runs its OnDisable and OnEnable before it is moved on-screen.
        if (LoginGroupObj.activeInHierarchy)
        {
            LoginGroupObj.SetActive(false);
            LoginGroupObj.SetActive(true);
            LoginGroupObj.transform.localPosition = new Vector3(0, 0, -100);
        }

        //强制登录使用游客模式
        if (!IsChangeAcount)
        {
            MotoGameManager.Instance.isSingleMode = true;
   
            IsChangeAcount = false;
        }
        else
        {
            // The username is always restored, but the password only when remember-password is
            // checked.
            if (Box_RememberPass.isChecked)
            {
                 Input_Pass.text= CommonManager.GetStringPlayerPrefs(key_pass);
            }
            Input_LoginName.text = CommonManager.GetStringPlayerPrefs(key_username);
        }
        IsChangeAcount = false;
        Room.ShowRoomMessage = true;
    }
    /// <summary>
    /// Shows the login panel with the saved name, and with the saved password when
    /// remember-password is checked. The loading overlay is shown and hidden within this single
    /// call.
    /// </summary>
    void OnNetPlayerPress()
    {
        RoomUIManager.Instance.ShowLoading(true, "请稍候...");
        MotoUnionIns.Instance.UpdateNetWorkState();
            LoginGroupObj.SetActive(true);
            LoginGroupObj.transform.localPosition = new Vector3(0, 0, -100);
            Input_LoginName.text = CommonManager.GetStringPlayerPrefs(key_username);
            if (Box_RememberPass.isChecked)
            {
                Input_Pass.text = CommonManager.GetStringPlayerPrefs(key_pass);
            }
        RoomUIManager.Instance.ShowLoading(false, string.Empty);  
        MotoUnionIns.Instance.GetNetWorkState();
    }
    /// <summary>
    /// When net is true, login starts automatically only if auto-login is checked, the account is
    /// not being changed, and both fields are non-empty. Otherwise the method does nothing. When
    /// net is false, it asks the Java bridge to show network-setting tips.
    /// </summary>
    public void AutoLoginAction(bool net)
    {
        if (net)
        {
            string username= Input_LoginName.text.Trim();
            string pass = Input_Pass.text;
            if (Box_AutoLogin.isChecked && !IsChangeAcount && !string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(pass))
            {
                StartCoroutine(IELogin());
            }
        }
        else
        {
            MotoGameManager.Instance.mMotoJavaManager.ShowNetSettingTips();
        }
    }

    void HideLoginGUI()
    {
        LoginGroupObj.SetActive(false);
        HideAccountSelect();
    }


    /// <summary>
    /// Password recovery is offered only for a name that appears as the name part of a
    /// "name|password" entry saved on this device.
    /// </summary>
    void OnGetPassPress()
    {
        if (string.IsNullOrEmpty(Input_LoginName.text.Trim()))
        {
            Debug.Log("用户名不能为空！");
            return;
        }

        bool isFind = false;
        string name=Input_LoginName.text.Trim();
        string[] savedAccounts = PlayerPrefsX.GetStringArray(AccountSaveKey);
        int length =savedAccounts.Length;
        for (int i = 0; i < length; i++)
        {
            // The loop keeps scanning after a match; this does not matter because the flag only
            // ever turns true.
            if (name.Equals(savedAccounts[i].Split(new char[]{'|'})[0]))
                isFind = true;
      
        }
        if (isFind)
            StartCoroutine(IEGetPass());
        else
            MotoGameManager.Instance.mMotoJavaManager.ShowTips("很抱歉，您没有在此手机上使用过该账户，不能使用忘记密码功能！");
        
    }

    /// <summary>
    /// Posts the username and treats any non-empty reply as the password. It places that reply in
    /// Input_Pass and starts a normal login; an empty reply or a network error changes nothing.
    /// </summary>
    IEnumerator IEGetPass()
    {
        RoomUIManager.Instance.ShowLoading(true, "正在获取密码,请稍候...");

        // x takes a random integer from 0 to 999, because the int overload of Random.Range
        // excludes its maximum, so repeated request URLs usually differ.
        string url ="http://" + MotoGameManager.Instance.ServerURL + "/Handler.ashx?action=getpass&x=" + Random.Range(0, 1000);
        WWWForm form = new WWWForm();
        form.AddField("username", Input_LoginName.text.Trim());
        WWW getData = new WWW(url, form);

        yield return getData;
        if (getData.error != null)
        {
            Debug.Log(getData.error);
        }
        else
        {
            Debug.Log("@@@ length:" + getData.text.Length);
            if (getData.text.Length > 0)
            {
                
                Input_Pass.text = getData.text;
                StartCoroutine(IELogin());    
            }              
        }

        RoomUIManager.Instance.ShowLoading(false, string.Empty);  
    }


    void OnLoginPress()
    {     
         
           // The name is checked after trimming but the password as typed, so a password made only
           // of spaces gets through.
           if (string.IsNullOrEmpty(Input_LoginName.text.Trim()))
           {
               Debug.Log("用户名不能为空！");
               MotoGameManager.Instance.mMotoJavaManager.ShowTips("用户名不能为空！");
               return;
           }

           if (string.IsNullOrEmpty(Input_Pass.text))
           {
               Debug.Log("密码不能为空！");
               MotoGameManager.Instance.mMotoJavaManager.ShowTips("密码不能为空！");
               return;
           }
           StartCoroutine(IELogin());     
       
    }


    /// <summary>
    /// The server replies "0" for success, "1" for an unknown user and "2" for a wrong password.
    /// Any other text is shown to the player unchanged, and network errors are only logged.
    /// </summary>
    IEnumerator IELogin()
    {
     
        RoomUIManager.Instance.ShowLoading(true, "登录中,请稍候...");

        string url ="http://" + MotoGameManager.Instance.ServerURL + "/Handler.ashx?action=login&x=" + Random.Range(0, 1000);
        WWWForm form = new WWWForm();
        form.AddField("username", Input_LoginName.text.Trim());
        form.AddField("pass", Input_Pass.text);
        WWW getData = new WWW(url, form);

        yield return getData;
        if (getData.error != null)
        {
            Debug.Log(getData.error);
        }
        else
        {
            Debug.Log("@@@ length:" + getData.text.Length);
            switch (getData.text)
            {
                case "0":
                    CommonManager.loginSuccess = true;
                    CommonManager.SaveStringPlayerPrefs(key_username, Input_LoginName.text.Trim());
                    // With remember-password unchecked, an empty password is saved both in prefs
                    // and in the account entry, which becomes "name|".
                    string savedPass = Box_RememberPass.isChecked ? Input_Pass.text : string.Empty;
                    CommonManager.SaveStringPlayerPrefs(key_pass, savedPass);
                    SaveAccount(Input_LoginName.text.Trim(), savedPass);
                    Debug.Log("登录成功！！！");


                    MotoGameManager.Instance.NetPlayerInfo.UserName = Input_LoginName.text.Trim();
                    MotoGameManager.Instance.NetPlayerInfo.UserPassWord = Input_Pass.text;

                    // Deactivating this object stops its coroutines, but this step has no yield
                    // left, so the rest of the case and the overlay hiding still run.
                    gameObject.SetActive(false);
                    MotoGameManager.Instance.GUIManager.LoginToRoom();
                    MotoGameManager.Instance.isSingleMode = false;
                    Debug.Log("Box_RememberPass.isChecked:" + Box_RememberPass.isChecked);
                    Debug.Log("Box_AutoLogin.isChecked:" + Box_AutoLogin.isChecked);
                    // These writes are what Start reads back on the next launch to restore both
                    // checkboxes.
                    PlayerPrefsX.SetBoolArray(RemberPassKey, new bool[] { Box_RememberPass.isChecked });
                    PlayerPrefsX.SetBoolArray(QuickLoginKey, new bool[] { Box_AutoLogin.isChecked });
                    break;
                case "1":
                    Debug.Log("用户名不存在");
                    MotoGameManager.Instance.mMotoJavaManager.ShowTips("您输入的用户名不存在！");
                    break;
                case "2":
                    Debug.Log("密码不正确");
                    MotoGameManager.Instance.mMotoJavaManager.ShowTips("您输入的密码不正确！");
                    break;
                default:
                    MotoGameManager.Instance.mMotoJavaManager.ShowTips(getData.text);
                    break;

            }
        }
        RoomUIManager.Instance.ShowLoading(false, string.Empty);
    }

    /// <summary>
    /// With both fields filled, it forces both boxes on and logs in directly; otherwise it asks the
    /// server to generate an account.
    /// </summary>
    void OnQuickLoginPress()
    {


        string username = Input_LoginName.text.Trim();
        string pass = Input_Pass.text;
        if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(pass))
        {  
            
            Box_RememberPass.isChecked = true;
            Box_AutoLogin.isChecked = true;
            StartCoroutine(IELogin());     
        }
        else
        {
            StartCoroutine(IEQuickLogin());
        }
    }
    IEnumerator IEQuickLogin()
    {
     
        RoomUIManager.Instance.ShowLoading(true, "登录中,请稍候...");

        string url ="http://" + MotoGameManager.Instance.ServerURL + "/Handler.ashx?action=quicklogin&x=" + Random.Range(0, 1000);
        WWWForm form = new WWWForm();
        form.AddField("test", "test");
        WWW getData = new WWW(url, form);

        yield return getData;
        if (getData.error != null)
        {
            Debug.Log(getData.error);
        }
        else
        {
            Debug.Log("@@@ length:" + getData.text.Length);
            // The reply must split into exactly two parts. For example, "a|b" yields a name and a
            // password, while a reply without '|' or with two of them is shown as a tip.
            string[] dataStr = getData.text.Split(new char[] { '|' });
            if (dataStr.Length == 2)
            {
                Box_RememberPass.isChecked = true;
                Box_AutoLogin.isChecked = true;
                Debug.Log("data is " + dataStr[0]);
                string username = dataStr[0];
                string password = dataStr[1];
                Input_LoginName.text = username;
                Input_Pass.text = password;

                MotoGameManager.Instance.NetPlayerInfo.UserName = username;
                MotoGameManager.Instance.NetPlayerInfo.UserPassWord = password;

                StartCoroutine(IELogin());       
            }
            else
            {
                Debug.Log("快速加入失败  getData.text:" + getData.text);
                MotoGameManager.Instance.mMotoJavaManager.ShowTips(getData.text);
            }
        }
        RoomUIManager.Instance.ShowLoading(false, string.Empty);  
    }
    void OnExitPress()
    {
        gameObject.SetActive(false);
    }

    void ShowAccountSelect()
    {
        
        // The account list is toggled, and the password input is visible only while the list is
        // hidden.
        AccountSelectGUI.SetActive(!AccountSelectGUI.activeInHierarchy);
        PwInput.SetActive(!AccountSelectGUI.activeInHierarchy);
        if (PlayerPrefs.HasKey(AccountSaveKey))
        {
          AccountsSaved = PlayerPrefsX.GetStringArray(AccountSaveKey);
           Debug.Log(AccountsSaved.Length);
           for(int i = 0; i < AccountsSaved.Length;i++)
           {
               Debug.Log(AccountsSaved[i].Split(new char[]{'|'})[0]);
           }
          
            int length = AccountsSaved.Length;
            for (int i = 0; i < 6;i++ )
            {
                // A slot is visible only when it has a saved entry. For example, three saved
                // accounts show slots 0 to 2 and hide slots 3 to 5.
                AccountLabel[i].SetActive(i<length);
            }
            for(int i=0;i<length;i++)
            {
               string[] rightValue= AccountsSaved[i].Split(new char[]{'|'});
               AccountLabel[i].GetComponent<UILabel>().text = rightValue[0];
            }
        }
        else
        {
            for (int i = 0; i < 6; i++)
            {
                AccountLabel[i].SetActive(false);
            }
        }
    }

    void HideAccountSelect()
    {
        AccountSelectGUI.SetActive(false);
        PwInput.SetActive(!AccountSelectGUI.activeInHierarchy);
    }

    /// <summary>
    /// Keeps the saved accounts newest first. An entry matches only when both name and password are
    /// equal, so the same name with a new password counts as a new entry.
    /// </summary>
    void SaveAccount(string account, string password)//name|password
    {
        if (PlayerPrefs.HasKey(AccountSaveKey))
        {
            string[] savedAccounts = PlayerPrefsX.GetStringArray(AccountSaveKey);
            bool isFind = false;
            int length = savedAccounts.Length;
             for (int i = 0; i < length; i++)
            {
                if ((account + "|" + password).Equals(savedAccounts[i]))
                {
                    isFind = true;
                }
            }

            if (isFind)
            {
                // For a known entry the array keeps its length: the entry moves to the front and
                // the rest keep their order. For example, [A,B,C] saving B gives [B,A,C].
                string[] newAccouns = new string[length];
                newAccouns[0] = account + "|" + password;
                List<string> oList = new List<string>();
                for (int i = 0; i < length; i++)
                {
                    oList.Add(savedAccounts[i]);
                }
                oList.Remove(account + "|" + password);
                length = oList.Count;
                if (length > 6)
                    length = 6;
                for (int i = 0; i < length; i++)
                {
                    newAccouns[i + 1] = oList[i];
                }
                PlayerPrefsX.SetStringArray(AccountSaveKey, newAccouns);
            }
            else
            {
                // For a new entry it is placed at the front and the list grows by one, up to six.
                // With six already saved, the oldest entry is dropped.
                length = savedAccounts.Length + 1;
                if (length > 6)
                    length = 6;
                string[] newAccouns = new string[length];
                newAccouns[0] = account + "|" + password;
                for (int i = 1; i < length; i++)
                {
                    newAccouns[i] = savedAccounts[i - 1];
                }

                PlayerPrefsX.SetStringArray(AccountSaveKey, newAccouns);

            }
        }
        else
        {
            PlayerPrefsX.SetStringArray(AccountSaveKey,new string[] { account + "|" + password });
        }
    }
    public void AccountSelect(int id)
    {
       // id indexes AccountsSaved as it was last loaded by ShowAccountSelect, and the entry needs
       // a '|' or _value[1] throws.
       string[] _value= AccountsSaved[id].Split(new char[]{'|'});
       Input_LoginName.text = _value[0];
       Input_Pass.text = _value[1];
       HideAccountSelect();
    }


    /// <summary>
    /// Keeps only characters that encode to a single byte under System.Text.Encoding.Default, then
    /// removes spaces. For example, with UTF-8 as the default, "a é b" becomes "ab".
    /// </summary>
    public string GetRightText(string text)
    {
        string _text = string.Empty;
        for (int i = 0; i < text.Length; i++)
        {
            byte[] arr = System.Text.Encoding.Default.GetBytes(text.Substring(i, 1));
            if (arr.Length > 1)
            {
                _text = _text + string.Empty;
            }
            else
            {
                _text = _text + text[i];
            }
        }
        _text = _text.Replace(" ", string.Empty);
        return _text;
    }
    public void AcountInputAction()
    {
        Debug.Log("AcountInputAction");
        // Rewrites the name field in place, so non-single-byte characters and spaces are removed
        // as the player types.
        Input_LoginName.text = GetRightText(Input_LoginName.text);
      
    }

    public void PwInputAction()
    {
        Debug.Log("PwInputAction");
        // Applies the same single-byte and no-space filtering to the password field.
        Input_Pass.text = GetRightText(Input_Pass.text);
    }




}
