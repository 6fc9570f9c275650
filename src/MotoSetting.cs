/*
 * Keeps six game options as static flags: music, sound effects, vibration, camera view, control
 * type and quality. Each flag is saved through PlayerPrefsX as a one-element bool array under its
 * own GlobalVariables key. On Start, SettingInit reads every saved key, updates its label and
 * applies side effects such as NGUI sound volume and quality level. Each Set method flips one
 * flag, updates its label, passes it to MotoGameManager where needed and saves it. The static
 * getters read storage directly and return true when nothing was saved, so they work without an
 * instance.
 */
using UnityEngine;

public class MotoSetting : MonoBehaviour
{
    [SerializeField]
    UILabel BGMString;

    [SerializeField]
    UILabel SoundEfString;

    [SerializeField]
    UILabel Shavestring;

    [SerializeField]
    UILabel ViewString;

    [SerializeField]
    UILabel ControlString;

    [SerializeField]
    UILabel QualityString;

    /// <summary>
    /// Static, so every instance and scene sees the same values; the default true matches what the
    /// getters return when no key exists.
    /// </summary>
    public static bool BGM = true;

    public static bool SoundEffect = true;

    public static bool Shave = true;

    /// <summary>
    /// true为后
    /// </summary>
    public static bool GameView = true;

    /// <summary>
    /// true 画质高
    /// </summary>
    public static bool GameQuality = true;

    /// <summary>
    /// 重力
    /// </summary>
    public static bool GameControl = true;

    void Start()
    {
        SettingInit();
    }

    #region //游戏设置初始化

    /// <summary>
    /// Only saved keys are read; for a missing key the flag keeps its current value and the label
    /// keeps whatever the scene set.
    /// </summary>
    void SettingInit()
    {
        if (PlayerPrefs.HasKey(GlobalVariables.SoundEffectKey))
        {
            // Element 0 is the only one, since every setter saves a one-element array.
            SoundEffect = PlayerPrefsX.GetBoolArray(GlobalVariables.SoundEffectKey)[0];

            SoundEfString.text = SoundEffect ? "开" : "关";

            // Volume is either full or muted; there is no level in between.
            NGUITools.soundVolume = SoundEffect ? 1 : 0;
        }

        if (PlayerPrefs.HasKey(GlobalVariables.BGMKey))
        {
            BGM = PlayerPrefsX.GetBoolArray(GlobalVariables.BGMKey)[0];

            BGMString.text = BGM ? "开" : "关";
        }

        if (PlayerPrefs.HasKey(GlobalVariables.ShavesKey))
        {
            Shave = PlayerPrefsX.GetBoolArray(GlobalVariables.ShavesKey)[0];

            Shavestring.text = Shave ? "开" : "关";
        }

        if (PlayerPrefs.HasKey(GlobalVariables.ViewKey))
        {
            GameView = PlayerPrefsX.GetBoolArray(GlobalVariables.ViewKey)[0];

            ViewString.text = GameView ? "后" : "前";
        }

        if (PlayerPrefs.HasKey(GlobalVariables.ControlKey))
        {
            GameControl = PlayerPrefsX.GetBoolArray(GlobalVariables.ControlKey)[0];

            // The two characters are split by a line break so the label reads vertically.
            ControlString.text = GameControl ? "重\r\n力" : "触\r\n摸";
        }

        if (PlayerPrefs.HasKey(GlobalVariables.QualitySetKey))
        {
            GameQuality = PlayerPrefsX.GetBoolArray(GlobalVariables.QualitySetKey)[0];

            QualityString.text = GameQuality ? "高" : "低";

            // High quality maps to quality level 3 and low to level 0 in the project's quality
            // list.
            if (GameQuality)
            {
                QualitySettings.SetQualityLevel(3);

            }
            else
            {
                QualitySettings.SetQualityLevel(0);
            }

            Debug.Log(GameQuality + string.Empty + QualitySettings.GetQualityLevel());
        }
    }
    #endregion

    #region //设置音效
    void SetSoundEffect()
    {
        // Flipping both changes the label and mutes or unmutes NGUI sound at once, unlike music,
        // which is only stored here.
        SoundEffect = !SoundEffect;

        SoundEfString.text = SoundEffect ? "开" : "关";

        NGUITools.soundVolume = SoundEffect ? 1 : 0;

        // Saving here means SettingInit and GetIfSoundEffectOn see the new value later.
        PlayerPrefsX.SetBoolArray(GlobalVariables.SoundEffectKey, new bool[] { SoundEffect });
    }
    #endregion

    #region //设置背景音乐
    void SetBGMMusic()
    {
        // Only the flag, label and saved value change here; GetIfBgmOn reads the saved value.
        BGM = !BGM;

        BGMString.text = BGM ? "开" : "关";

        PlayerPrefsX.SetBoolArray(GlobalVariables.BGMKey, new bool[] { BGM });
    }
    #endregion

    #region  设置震动
    void SetShave()
    {
        Shave = !Shave;

        Shavestring.text = Shave ? "开" : "关";

        // The manager gets the new value directly, so it applies without reloading the settings.
        MotoGameManager.Instance.IsVibrate = Shave;

        PlayerPrefsX.SetBoolArray(GlobalVariables.ShavesKey, new bool[] { Shave });
    }
    #endregion

    #region //设置镜头跟随
    void SetGameView()
    {
        GameView = !GameView;

        ViewString.text = GameView ? "后" : "前";

        // True means the camera follows from behind, matching the "后" label.
        MotoGameManager.Instance.IsCamaraBehind = GameView;

        PlayerPrefsX.SetBoolArray(GlobalVariables.ViewKey, new bool[] { GameView });
    }
    #endregion

    #region //设置操控方式
    void SetGameControl()
    {
        GameControl = !GameControl;

        ControlString.text = GameControl ? "重\r\n力" : "触\r\n摸";
        // True selects gravity control, matching the "重力" label.
        MotoGameManager.Instance.IsGravityType = GameControl;

        PlayerPrefsX.SetBoolArray(GlobalVariables.ControlKey, new bool[] { GameControl });
    }
    #endregion

    #region  //设置游戏质量
    void SetGameQuality()
    {
        GameQuality = !GameQuality;

        QualityString.text = GameQuality ? "高" : "低";

        // The choice is saved before the quality level changes, so it persists even while the
        // switch is in progress.
        PlayerPrefsX.SetBoolArray(GlobalVariables.QualitySetKey, new bool[] { GameQuality });

        if (GameQuality)
        {
            QualitySettings.SetQualityLevel(3);
        }
        else
        {
            QualitySettings.SetQualityLevel(0);

        }

        // Shows a tip that the picture quality is being switched.
        MotoGameManager.Instance.mMotoJavaManager.ShowTips("画面质量转换中...");

        Debug.Log(GameQuality + string.Empty + QualitySettings.GetQualityLevel());
    }
    #endregion

    #region //静态方法返回所有的状态

    /// <summary>
    /// Reads storage instead of the static BGM flag, so the result does not depend on SettingInit
    /// having run.
    /// </summary>
    public static bool GetIfBgmOn()
    {
        bool ifon = true;

        if (PlayerPrefs.HasKey(GlobalVariables.BGMKey))
        {
            ifon = PlayerPrefsX.GetBoolArray(GlobalVariables.BGMKey)[0];
        }

        return ifon;
    }

    public static bool GetIfSoundEffectOn()
    {
        bool ifon = true;

        if (PlayerPrefs.HasKey(GlobalVariables.SoundEffectKey))
        {
            ifon = PlayerPrefsX.GetBoolArray(GlobalVariables.SoundEffectKey)[0];
        }

        return ifon;
    }

    public static bool GetIfShaveOn()
    {
        bool ifon = true;

        if (PlayerPrefs.HasKey(GlobalVariables.ShavesKey))
        {
            ifon = PlayerPrefsX.GetBoolArray(GlobalVariables.ShavesKey)[0];
        }

        return ifon;
    }

    public static bool GetIfGameViewBack()
    {
        bool ifGameViewBack = true;

        if (PlayerPrefs.HasKey(GlobalVariables.ViewKey))
        {
            ifGameViewBack = PlayerPrefsX.GetBoolArray(GlobalVariables.ViewKey)[0];
        }

        return ifGameViewBack;
    }

    /// <summary>
    /// True means gravity control, the same default as GameControl.
    /// </summary>
    public static bool GetGameControl()
    {
        bool control = true;

        if (PlayerPrefs.HasKey(GlobalVariables.ControlKey))
        {
            control = PlayerPrefsX.GetBoolArray(GlobalVariables.ControlKey)[0];
        }

        return control;
    }
    #endregion
}
