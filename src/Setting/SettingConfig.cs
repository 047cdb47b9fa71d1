/*
 * Keeps user settings as a list of id/value entries in SettingConfig.json under the persistent
 * data path. Init must run first: it sets the path, writes defaults when the file is absent, then
 * loads the list. Speed entries share one SettingID and are told apart by kindSettingID.
 * ApplySetting runs the OnApplySetting handlers and then saves, while RevertSetting reloads the
 * file and then runs the OnRevertSetting handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Setting
{
  public class SettingValue
  {
    public SettingID settingID;
    public float value;
    public int kindSettingID = 0; // Sound | Lang Set : 0 || Speed Setting : > 0
    public SettingValue(SettingID _id, float _value, int _kindSettingID = 0)
    {
      settingID = _id;
      value = _value;
      kindSettingID = _kindSettingID;
    }
  }
}

public class SettingConfig : Singleton<SettingConfig> {

  public List<Setting.SettingValue> listSetting = new List<Setting.SettingValue>();
  private string path;

  public event Action OnApplySetting;
  public event Action OnRevertSetting;

  /// <summary>
  /// Every later save or reload uses the path set here, so this must be called before ApplySetting
  /// or RevertSetting.
  /// </summary>
  public void Init()
  {
    path = Path.Combine(Application.persistentDataPath, "SettingConfig.json");   
    if (!File.Exists(path))
    {
      SetDefaultConfig();
    }

    listSetting = InteractiveJson.LoadJson<List<Setting.SettingValue>>(path);
  }


  /// <summary>
  /// Returns the first match in list order. For YUMBO_SPEED only kindSettingID is compared; for
  /// other ids only settingID is compared. No match logs an error and yields 0.
  /// </summary>
  public float GetValue(Setting.SettingID _id, int _kindSetting = 0)
  {

    foreach(Setting.SettingValue value in listSetting)
    {
      if (_id == Setting.SettingID.YUMBO_SPEED)
      {
        if(value.kindSettingID == _kindSetting)
        {
          return value.value;
        }
      }
      else
      {
        if (value.settingID == _id)
        {
          return value.value;
        }
      }
    }

    Debug.LogError("Don't have settingid: "+ _id + " in list setting");
    return 0.0f;
  }

  /// <summary>
  /// Unlike GetValue, this writes every matching entry rather than the first. An id with no entry
  /// is ignored, so this method never adds a setting.
  /// </summary>
  public void SetValue(Setting.SettingID _id, float _value, int _kindSetting = 0)
  {
    foreach(Setting.SettingValue value in listSetting)
    {
      if(_id == Setting.SettingID.YUMBO_SPEED)
      {
        if (value.kindSettingID == _kindSetting)
        {
          value.value = _value;
        }
      }
      else
      {
        if (value.settingID == _id)
        {
          value.value = _value;
        }        
      }      
    }
  }
	
  /// <summary>
  /// Handlers fire before the save, so values they write through SetValue, as the sound and
  /// language controls do, end up in the file.
  /// </summary>
  public void ApplySetting()
  {
    if (OnApplySetting != null)
      OnApplySetting();
    InteractiveJson.SaveJson(listSetting, path);
  }

  /// <summary>
  /// The list is reloaded first, so handlers calling GetValue see the saved values and any
  /// unapplied SetValue changes are discarded.
  /// </summary>
  public void RevertSetting()
  {
    listSetting = InteractiveJson.LoadJson<List<Setting.SettingValue>>(path);
    if (OnRevertSetting != null)
      OnRevertSetting();
  }

  private void SetDefaultConfig()
  {
    // This local list shadows the field; its contents reach listSetting only when Init loads the
    // written file.
    List<Setting.SettingValue> listSetting = new List<Setting.SettingValue>();

    listSetting.Add(new Setting.SettingValue(Setting.SettingID.LANGGUAGE, (int)SystemLanguage.Japanese, 0));
    
    listSetting.Add(new Setting.SettingValue(Setting.SettingID.SOUND, 1));

    listSetting.Add(new Setting.SettingValue(Setting.SettingID.YUMBO_SPEED, 0, (int)YUMBO_SPEED.BIG_ROTATE));
    listSetting.Add(new Setting.SettingValue(Setting.SettingID.YUMBO_SPEED, 0, (int)YUMBO_SPEED.GRAPPLE));
    listSetting.Add(new Setting.SettingValue(Setting.SettingID.YUMBO_SPEED, 0, (int)YUMBO_SPEED.BIG_ARM_UP));
    listSetting.Add(new Setting.SettingValue(Setting.SettingID.YUMBO_SPEED, 0, (int)YUMBO_SPEED.BIG_ARM_DOWN));
    listSetting.Add(new Setting.SettingValue(Setting.SettingID.YUMBO_SPEED, 0, (int)YUMBO_SPEED.SMALL_ARM_OPEN));
    listSetting.Add(new Setting.SettingValue(Setting.SettingID.YUMBO_SPEED, 0, (int)YUMBO_SPEED.SMALL_ARM_CLOSE));
    listSetting.Add(new Setting.SettingValue(Setting.SettingID.YUMBO_SPEED, 0.5f, (int)YUMBO_SPEED.DRIVING));


    InteractiveJson.SaveJson(listSetting, path);
  }

  /// <summary>
  /// Unlike GetValue, this requires both the YUMBO_SPEED id and a matching kind, and it returns 0
  /// without logging.
  /// </summary>
  public float GetSettingValue(YUMBO_SPEED _speedKind)
  {
    foreach (Setting.SettingValue setting in listSetting)
    {
      if (setting.settingID == Setting.SettingID.YUMBO_SPEED)
      {
        if ((int)_speedKind == setting.kindSettingID)
        {
          return setting.value;
        }
      }
    }

    return 0;

  }
}
