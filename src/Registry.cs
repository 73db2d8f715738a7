/*
 * Keeps the add-in's per-user settings as string values under one key in HKEY_CURRENT_USER. Every
 * public getter and setter goes through get or set, which open the key lazily via open() and cache
 * the handle in regKey. Most of them call close() right after, but the export-mode and last-check
 * methods leave the handle open until the next close(). get writes the default back when a value
 * is missing, so later reads find it. open() rewrites a set of defaults when the key is missing,
 * has no BaseDir, or has a BaseDir under the common application data folder.
 */
using Microsoft.Win32;
using System;
using System.Security.Principal;

#nullable disable
namespace RevitToDWG
{
  public class Registry
  {
    private const string RegBaseKey = "Software\\CAD Anwendungen Calvemex\\RevitToDWG";
    private const string CURRENT_CONFIGURATION_NAME = "CurrConfiguration";
    private const string BASE_DIRECTORY = "BaseDir";
    private const string DWG_DIRECTORY = "CurExportDir";
    private const string DWG_NAME_RULE = "DwgNameRule";
    private const string EXPORT_MODE = "ExportMode";
    private const string CUR_LIST = "CurList";
    private const string LAST_CHECK = "LastCheck";
    private const string CONF_TABS = "ConfigTabs";
    /// <summary>
    /// Cached key handle; null means closed. open() fills it and close() clears it.
    /// </summary>
    private RegistryKey regKey;

    public Registry() => this.regKey = (RegistryKey) null;

    /// <summary>
    /// Returns false only when the key cannot be created; otherwise regKey is left open and
    /// writable.
    /// </summary>
    private bool open()
    {
      if (this.regKey == null)
      {
        this.regKey = global::Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\CAD Anwendungen Calvemex\\RevitToDWG");
        bool flag1 = this.regKey == null;
        if (!flag1)
        {
          string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
          // A key without BaseDir is treated like a missing key too.
          string lower = this.regKey.GetValue("BaseDir")?.ToString();
          // Case-insensitive prefix test: with the common folder at C:\ProgramData, a stored
          // BaseDir of C:\ProgramData\Tools also triggers the reset to defaults below.
          if (lower == null || lower.Length >= folderPath.Length && string.Compare(lower.Substring(0, folderPath.Length).ToUpper(), folderPath.ToUpper()) == 0)
            flag1 = true;
        }
        if (flag1)
        {
          string name = WindowsIdentity.GetCurrent().Name;
          string str1 = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Autodesk\\Revit\\RevitToDWG";
          this.regKey?.Close();
          // OpenSubKey with only a name opens the key read-only, so it is reopened with
          // CreateSubKey, which returns a writable handle that the SetValue calls need.
          this.regKey = global::Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\CAD Anwendungen Calvemex\\RevitToDWG");
          if (this.regKey == null)
          {
            Utils.MsgForm("CANT_CREATE_HKCU");
            return false;
          }
          this.regKey.SetValue("BaseDir", (object) str1);
          string str2 = ReviToDWG_App.RevitLanguage;
          // The default configuration depends on the Revit language: any language string
          // containing "German" gets "ON_6240_4", every other one gets "AIA".
          string str3 = str2.IndexOf("German") == -1 ? "AIA" : "ON_6240_4";
          string str4 = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
          this.regKey.SetValue("BaseDir", (object) str1);
          this.regKey.SetValue("CurrConfiguration", (object) str3);
          // The default export folder is the Temp folder under the local application data folder.
          // Export mode defaults to "C" with an empty view list.
          string str5 = str4 + "\\Temp";
          this.regKey.SetValue("CurExportDir", (object) str5);
          this.regKey.SetValue("ExportMode", (object) "C");
          this.regKey.SetValue("CurList", (object) "");
        }
        else
        {
          this.regKey.Close();
          // Reopens the existing key writable for the same reason as above, so later set calls can
          // write.
          this.regKey = global::Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\CAD Anwendungen Calvemex\\RevitToDWG");
        }
      }
      return true;
    }

    public void close()
    {
      if (this.regKey == null)
        return;
      this.regKey.Close();
      this.regKey = (RegistryKey) null;
    }

    private string get(string key, string defaultValue)
    {
      // If the key can't be opened, the caller gets "" and no default is stored.
      if (!this.open())
        return "";
      object obj = this.regKey.GetValue(key);
      if (obj != null)
        return obj.ToString();
      this.regKey.SetValue(key, (object) defaultValue);
      return defaultValue;
    }

    private void set(string key, string value)
    {
      // The result of open() is ignored; regKey being null is what stops the write.
      this.open();
      if (this.regKey == null)
        return;
      this.regKey.SetValue(key, (object) value);
    }

    public bool getConfiguration()
    {
      ReviToDWG_App.setBaseDir(this.get("BaseDir", ""));
      ConfigManager configManager = ReviToDWG_App.configManager;
      configManager.setCurrentConfigName(this.get("CurrConfiguration", ""));
      this.close();
      // Settings count as loaded only when the config manager reports a config folder; an empty
      // folder shows a message and returns false.
      if (!(configManager.getConfigDir() == ""))
        return true;
      Utils.MsgForm("MSG_NO_CONF_DIR");
      return false;
    }

    public void SaveBaseDir()
    {
      this.set("BaseDir", ReviToDWG_App.getBaseDir());
      this.close();
    }

    public void SaveCurConfig()
    {
      this.set("CurrConfiguration", ReviToDWG_App.configManager.getCurrentConfigName());
      this.close();
    }

    public bool getDwgDir(ref string DwgDir)
    {
      DwgDir = this.get("CurExportDir", "");
      this.close();
      return DwgDir.Length > 0;
    }

    public void SaveDwgDir(string dir)
    {
      this.set("CurExportDir", dir);
      this.close();
    }

    public string getDwgNameRule()
    {
      string dwgNameRule = this.get("DwgNameRule", "");
      this.close();
      return dwgNameRule;
    }

    public void SaveDwgNameRule(string rule)
    {
      this.set("DwgNameRule", rule);
      this.close();
    }

    public uint getConigTabsSetting()
    {
      string s = this.get("ConfigTabs", "");
      uint result = 0;
      try
      {
        // Convert.ToUInt32 throws on the default "" or on non-numeric text, so a missing or bad
        // value reads as 0.
        result = Convert.ToUInt32(s);
      }
      catch
      {
        this.close();
        return 0;
      }
      this.close();
      return result;
    }

    public void SaveConigTabsSetting(uint configTabSetting)
    {
      this.set("ConfigTabs", configTabSetting.ToString());
      this.close();
    }

    public void SaveExportMode(bool bCurrent, string curViewList)
    {
      // Writes "C" for the current-view mode and "L" for the list mode.
      this.set("ExportMode", bCurrent ? "C" : "L");
      this.set("CurList", curViewList);
    }

    public void GetExportMode(ref bool bCurrent, ref string curViewList)
    {
      string str = this.get("ExportMode", "C");
      curViewList = this.get("CurList", "");
      // Only the exact text "C" means current-view mode; "L" or any other stored text gives false.
      int num = str.CompareTo("C");
      bCurrent = num == 0;
    }

    public string GetLastCheck() => this.get("LastCheck", "");

    public void SetLastCheck(string dateStr) => this.set("LastCheck", dateStr);
  }
}
