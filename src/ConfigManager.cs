using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using RevitCompat;

namespace RevitToDWG
{
    /// <summary>
    /// The configurations under the base folder: Configurations\ConfigSettings.csv (one row per
    /// configuration), Configurations\&lt;name&gt;\ (its files), LayerStandards\&lt;name&gt;.csv with
    /// the folder LayerStandards\&lt;name&gt;\, and Block_DWGS\. Holds the name of the current
    /// configuration.
    /// </summary>
    public class ConfigManager
    {
        string curConfigName = "";
        DataTable configTable;
        List<ConfigSettings> settings = new List<ConfigSettings>();

        public ConfigManager()
        {
        }

        /// <summary>
        /// Folder of all configurations with a trailing separator; "" while no base folder is set.
        /// </summary>
        public string getConfigDir()
        {
            string baseDir = ReviToDWG_App.getBaseDir();
            if (string.IsNullOrEmpty(baseDir)) return "";
            return baseDir + "\\Configurations\\";
        }

        public string getCurConfigDir()
        {
            return getConfigDir() + curConfigName + "\\";
        }

        public string getCurrentConfigName()
        {
            return curConfigName;
        }

        public void setCurrentConfigName(string name)
        {
            curConfigName = name ?? "";
        }

        /// <summary>
        /// Creates the base folder with its three sub-folders. On a first start (no
        /// ConfigSettings.csv yet) the default data shipped beside the add-in (folder Defaults) is
        /// copied into it.
        /// </summary>
        public bool checkOrCreateConfigDir()
        {
            string baseDir = ReviToDWG_App.getBaseDir();
            if (string.IsNullOrEmpty(baseDir)) return false;
            try
            {
                bool first = !File.Exists(getConfigDir() + "ConfigSettings.csv");
                foreach (string sub in new string[] { "Block_DWGS", "Configurations", "LayerStandards" })
                    Directory.CreateDirectory(baseDir + "\\" + sub);
                if (first) CopyDirectoriesAndFiles(Path.Combine(addinDir(), "Defaults"), baseDir);
                return true;
            }
            catch
            {
                return false;
            }
        }

        static string addinDir()
        {
            return Path.GetDirectoryName(typeof(ConfigManager).Assembly.Location);
        }

        /// <summary>
        /// (Re)reads ConfigSettings.csv; older tables get the missing columns.
        /// </summary>
        public bool readConfigSettings()
        {
            settings.Clear();
            if (!Utils.CreateTableFromCSV(getConfigDir() + "ConfigSettings.csv", out configTable)) return false;
            Utils.checkAndUpdateConfigTable(ref configTable);
            for (int i = 0; i < configTable.Rows.Count; i++) settings.Add(new ConfigSettings(ref configTable, i));
            return true;
        }

        /// <summary>
        /// The settings of the current configuration, null when there is no row of that name.
        /// </summary>
        public ConfigSettings GetCurSetting()
        {
            if (configTable == null) readConfigSettings();
            return settings.FirstOrDefault(s => s.getName() == curConfigName);
        }

        public bool UpdateSettingsToFile()
        {
            if (configTable == null) return false;
            return Utils.CreateCSV_FromTable(configTable, getConfigDir() + "ConfigSettings.csv");
        }

        public bool checkConfigDir(string configName)
        {
            return Directory.Exists(getConfigDir() + configName);
        }

        /// <summary>
        /// True when the current configuration has settings and a folder.
        /// </summary>
        public bool checkCurrentConfig()
        {
            return GetCurSetting() != null && checkConfigDir(curConfigName);
        }

        /// <summary>
        /// Fills the combo with the configuration names and, with select, selects the current one.
        /// Returns the number of names.
        /// </summary>
        public int fillComboBox(ComboBox combo, bool select)
        {
            if (configTable == null) readConfigSettings();
            combo.Items.Clear();
            foreach (ConfigSettings s in settings) combo.Items.Add(s.getName());
            if (select && combo.Items.Contains(curConfigName)) combo.SelectedItem = curConfigName;
            return combo.Items.Count;
        }

        /// <summary>
        /// Adds a configuration: a copy of fromConfigName, or a new one with the current layer
        /// standard that uses the host's DWG export setup fromRevitExportSetting, its layer table
        /// as layer assignment (or no setup and an empty assignment).
        /// </summary>
        public void createNewConfig(string newName, string fromRevitExportSetting, string fromConfigName)
        {
            if (configTable == null && !readConfigSettings()) return;
            // an empty or existing name is refused: nothing is created or changed
            if (newName.Length == 0) { Utils.MsgForm("NO_NEW_CONF_NAME"); return; }
            if (configTable.Rows.Cast<DataRow>().Any(r => r["Name"].ToString() == newName)) { Utils.MsgForm("NEW_CONF_NAME_DUPLICATE"); return; }
            string dir = getConfigDir() + newName;
            Directory.CreateDirectory(dir);
            DataRow row = configTable.NewRow();
            DataRow from = configTable.Rows.Cast<DataRow>().FirstOrDefault(r => r["Name"].ToString() == (fromConfigName ?? curConfigName));
            if (fromConfigName != null)
            {
                CopyDirectoriesAndFiles(getConfigDir() + fromConfigName, dir);
                if (from != null) row.ItemArray = from.ItemArray;
            }
            else
            {
                foreach (DataColumn c in configTable.Columns)
                    row[c] = c.DataType == typeof(string) ? (object)"" : c.DataType == typeof(bool) ? (object)false : 0;
                row["LayerStandard"] = from != null ? from["LayerStandard"] : "";
                row["ExpSettingName"] = fromRevitExportSetting ?? "";
                row["iMultiFlag"] = 22; // AutoCAD 2013
                foreach (string[] f in emptyConfigFiles) File.WriteAllText(dir + "\\" + f[0], f[1] + Environment.NewLine);
                if (fromRevitExportSetting != null) writeLayerAssignmentFromExportSetting(dir + "\\LayerAssignments.csv", fromRevitExportSetting);
            }
            row["Name"] = newName;
            configTable.Rows.Add(row);
            settings.Add(new ConfigSettings(ref configTable, configTable.Rows.Count - 1));
            UpdateSettingsToFile();
        }

        /// <summary>
        /// The layer assignment of a configuration made from the host's DWG export setup: one row
        /// per entry of its layer table whose category (and subcategory) the document has.
        /// </summary>
        static void writeLayerAssignmentFromExportSetting(string path, string settingName)
        {
            Document doc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document;
            ExportDWGSettings setting = new FilteredElementCollector(doc).OfClass(typeof(ExportDWGSettings))
                .Cast<ExportDWGSettings>().FirstOrDefault(s => s.Name == settingName);
            if (setting == null) return;
            DataTable t = new DataTable("LayerAssignments");
            foreach (string head in LayerAssignment.csvHeader.Split(';'))
                t.Columns.Add(head.Split(':')[0], head.EndsWith(":int") ? typeof(int) : typeof(string));
            ExportLayerTableIterator it = setting.GetDWGExportOptions().GetExportLayerTable().GetLayerTableIterator();
            while (it.MoveNext())
            {
                ExportLayerKey key = it.Current.Key;
                ExportLayerInfo info = it.Current.Value;
                // the category types of the layer assignment: 0 model, 1 annotation, 2 analytical
                int type = info.CategoryType == LayerCategoryType.Model ? 0 : info.CategoryType == LayerCategoryType.Annotation ? 1 :
                    info.CategoryType == LayerCategoryType.AnalyticalModel ? 2 : -1;
                Category cat;
                try
                {
                    cat = doc.Settings.Categories[key.CategoryName];
                    if (cat != null && key.SubCategoryName.Length > 0) cat = cat.SubCategories[key.SubCategoryName];
                }
                catch
                {
                    continue;
                }
                if (type < 0 || cat == null) continue;
                t.Rows.Add(cat.Id.GetInt(), (int)key.SpecialType, type, info.LayerName, info.CutLayerName, info.ColorNumber, info.CutColorNumber);
            }
            Utils.CreateCSV_FromTable(t, path);
        }

        /// <summary>
        /// The files of a configuration that its dialog tabs and the post-processing read, with
        /// their headers: a new empty configuration gets them without rows.
        /// </summary>
        static readonly string[][] emptyConfigFiles =
        {
            new[] { "LayerAssignments.csv", LayerAssignment.csvHeader },
            new[] { "Annotation_Assignments.csv", "Process:bool;Auto:bool;Category:int;Block:string;AnnoSettingsFlag:int" },
            new[] { "SymbolLayerAssignments.csv", "catId:int;catIdNew:int;familyName:string;typeName:string;Layer:string;col:int" },
            new[] { "BlockSubst.csv", "catId:int;familyName:string;typeName:string;BlockName:string;bModifyBlock:bool;bAutomaticName:bool;bUseFromTemplate:bool;bTransformBlock:bool;offsX:double;offsY:double;offsZ:double;scaleX:double;scaleY:double;scaleZ:double;rotAngle:double;bAttsForTags:bool;bAttsForPars:bool;bUseAttsThisBlock:bool;BlockNameForAtts:string;AttStyle:string;AttSize:double;AttOffs:double;BlockNameFormat:string;bAttsFromTagsAutomatic:bool;iMultiFlag:int" },
            new[] { "Door_Win_Settings.csv", "Type:string;bForDoor:bool;Value:string" },
            new[] { "Door_Pars.csv", "Parameter:string;Del:string;Parameter2:string;Attribute:string" },
            new[] { "Win_Pars.csv", "Parameter:string;Del:string;Parameter2:string;Attribute:string" },
        };

        public LayerStandard getCurrentLayerStandard()
        {
            ConfigSettings cs = GetCurSetting();
            return cs == null ? null : getLayerStandard(cs.getLayerStandardName());
        }

        /// <summary>
        /// The layer standard read fresh from LayerStandards\&lt;name&gt;.csv; null if there is none.
        /// </summary>
        public LayerStandard getLayerStandard(string name)
        {
            LayerStandard lstd = new LayerStandard();
            return lstd.load(name) ? lstd : null;
        }

        /// <summary>
        /// Names of the layer standards (the .csv files in LayerStandards), sorted. The folder is
        /// read on every call, so bReload changes nothing.
        /// </summary>
        public List<string> getLayerStandards(bool bReload)
        {
            string dir = ReviToDWG_App.getBaseDir() + "\\LayerStandards";
            if (!Directory.Exists(dir)) return new List<string>();
            return Directory.GetFiles(dir, "*.csv").Select(f => Path.GetFileNameWithoutExtension(f)).OrderBy(n => n).ToList();
        }

        /// <summary>
        /// Texts that depend on the host language, from LanguageStrings.csv beside the add-in
        /// (columns Language, Key, Value).
        /// </summary>
        public bool getLanguageStrings(string revitLanguage, out Dictionary<string, string> strings)
        {
            strings = new Dictionary<string, string>();
            DataTable t;
            if (!Utils.CreateTableFromCSV(Path.Combine(addinDir(), "LanguageStrings.csv"), out t)) return false;
            foreach (DataRow r in t.Rows)
                if (r["Language"].ToString() == revitLanguage) strings[r["Key"].ToString()] = r["Value"].ToString();
            return strings.Count > 0;
        }

        public bool UpdateConfigsAfterLayerStandardRename(string oldName, string newName)
        {
            if (configTable == null && !readConfigSettings()) return false;
            foreach (ConfigSettings s in settings)
                if (s.getLayerStandardName() == oldName) s.setLayerStandardName(newName);
            return UpdateSettingsToFile();
        }

        /// <summary>
        /// Copies the files and sub-folders of sourceDir into targetDir (created when missing),
        /// overwriting files of the same name.
        /// </summary>
        public static bool CopyDirectoriesAndFiles(string sourceDir, string targetDir)
        {
            try
            {
                Directory.CreateDirectory(targetDir);
                foreach (string file in Directory.GetFiles(sourceDir))
                    File.Copy(file, Path.Combine(targetDir, Path.GetFileName(file)), true);
                foreach (string dir in Directory.GetDirectories(sourceDir))
                    if (!CopyDirectoriesAndFiles(dir, Path.Combine(targetDir, Path.GetFileName(dir)))) return false;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
