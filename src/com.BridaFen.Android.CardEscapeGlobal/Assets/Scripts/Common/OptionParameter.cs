/*
 * Keeps the option settings in a static Prefs cache and persists them as JSON under the
 * PlayerPrefs key "Option". Reads load them lazily once, and if nothing is stored, defaults are
 * created and saved. ApplyPrefsParameterAudioVolume divides each stored volume by 100 for the BGM,
 * SE and VOICE groups.
 */
using UnityEngine;

public static class OptionParameter 
{

    /// <summary>
    /// OptionをPlayerPreferencesに保持し、
    /// 使用頻度が高いため、staticなメモリに常駐化。
    /// </summary>
    public static void SetPrefsParameter(Prefs prefs)
    {
        // The cache is set before saving, so later reads see the new values without a reload.
        OptionParameter._Prefs = prefs;
        
        var json = JsonUtil.ToJson(prefs);
        PlayerPrefsManager.SetString("Option", json);
        PlayerPrefsManager.Save();
        _IsPrefsLoaded = true;
    }
    
    
    
    public static Prefs GetPrefsParameter()
    {
        if(!_IsPrefsLoaded)
        {
            _LoadPrefsParameter();
            _IsPrefsLoaded = true;
        }
        return _Prefs;
    }
    
    
    
    public static void ApplyPrefsParameterAudioVolume()
    {
        if(!_IsPrefsLoaded)
        {
            _LoadPrefsParameter();
            _IsPrefsLoaded = true;
        }
        // For example, VolumeBgm 80 becomes a volume of 0.8.
        AudioToolkitRequest.SetVolume("BGM", _Prefs.VolumeBgm/100.0f);
        AudioToolkitRequest.SetVolume("SE", _Prefs.VolumeSe/100.0f);
        AudioToolkitRequest.SetVolume("VOICE", _Prefs.VolumeVoice/100.0f);
    }
    
    
    
    private static void _LoadPrefsParameter()
    {
        var json = PlayerPrefsManager.GetString("Option", string.Empty);
        if(json.Length > 0)
        {
            _Prefs = JsonUtil.ToObject<Prefs>(json);
        }
        else
        {
            _Prefs = new Prefs();
            // Stores the defaults at once; SetPrefsParameter also sets the loaded flag.
            SetPrefsParameter(_Prefs);
        }
    }

    private static Prefs                                _Prefs;
    private static bool                                 _IsPrefsLoaded;
    public class Prefs
    {
        /// <summary>
        /// ゲーム中の音量設定
        /// </summary>
        public int VolumeBgm;
        public int VolumeSe;
        public int VolumeVoice;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Prefs()
        {
            // Each volume defaults to 100, which the audio call turns into 1.0.
            VolumeBgm = 100;
            VolumeSe = 100;
            VolumeVoice = 100;
        }
    }
}
