/*
 * Moves configurations, each with its layer standard, between the installation's base directory
 * and an exchange folder, and deletes or renames them on either side. Each side has a DataTable
 * loaded from its Configurations\ConfigSettings.csv and two parallel lists, one of configuration
 * names and one of layer standard names. listBox1 shows the installation and listBox2 the exchange
 * folder. Export and import copy a configuration directory, append its table row to the other
 * side's CSV when the name is new there, then copy the layer standard's CSV and directory tree.
 * The two selection handlers share flags so that only one list holds a selection, and that list
 * decides which side delete, rename and the buttons act on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using System.IO;
using System.Linq;

namespace RevitToDWG
{
    public partial class ConfigExpImp : Form
    {

        /// <summary>
        /// Base directory of the installation, holding Configurations, LayerStandards and
        /// Block_DWGS; a folder dialog that returns this same path is treated like a cancel.
        /// </summary>
        String curAppdataPath = ReviToDWG_App.getBaseDir();
        /// <summary>
        /// Rows of the exchange folder's and the installation's ConfigSettings.csv. Rows are
        /// matched by their Name column when copied, renamed or deleted, and after a change each
        /// table is written back to its own side's CSV.
        /// </summary>
        DataTable extConfigs = null;
        DataTable curConfigs = null;
        /// <summary>
        /// Exchange folder chosen through butSelDir or created by butConfDirNew; it stays null
        /// until one of them succeeds.
        /// </summary>
        String expPath = null;
        /// <summary>
        /// Scratch path of the CSV last read or written; several methods overwrite it.
        /// </summary>
        String filename = null;
        /// <summary>
        /// Name of the active configuration, shown in textCurConfig at load; in the installation
        /// list it can be neither deleted nor renamed.
        /// </summary>
        public string curentConfig = null;
        /// <summary>
        /// While set, the next list selection only records its side in bLastWasExp and does not
        /// clear the other list.
        /// </summary>
        bool bFirst = true;
        /// <summary>
        /// True when the last selection was in listBox1 (the installation, export side) and false
        /// for listBox2; delete, rename and the rename check use it to pick the side.
        /// </summary>
        bool bLastWasExp = true;
        /// <summary>
        /// Set just before the code clears the other list's selection. That list's handler then
        /// resets it, empties lastSelectedConfig and returns, so the clear is not treated as a user
        /// choice.
        /// </summary>
        bool bDirectionChanged = false;
        /// <summary>
        /// Parallel lists: listCurLstds[i] is the layer standard of listCurCfgs[i], and the
        /// exchange lists pair the same way. Every add and remove keeps both lists of a side at the
        /// same index, because export and import look up the layer standard through the
        /// configuration's index.
        /// </summary>
        List<String> listCurCfgs = new List<string>();
        List<String> listExpCfgs = new List<string>();
        List<String> listCurLstds = new List<string>();
        List<String> listExpLstds = new List<string>();
        /// <summary>
        /// Set when the installation's set of configurations changes through import, delete or
        /// rename; it is public so it can be read once the dialog closes.
        /// </summary>
        public bool bNewConfigsAdded = false;
        /// <summary>
        /// Name last handled by handleRenameDelButtons. An empty value means nothing is selected,
        /// which delete rejects, and clearing it makes the next selection refresh the buttons.
        /// </summary>
        string lastSelectedConfig = "";
        /// <summary>
        /// Becomes true once an exchange folder has been loaded or created; butExp is enabled only
        /// while it is true.
        /// </summary>
        bool bCorrectExtenalConfiguratinSelected = false;

        public ConfigExpImp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens with export and import disabled because neither list has a selection. Each
        /// installation row is read and its name and layer standard are recorded at the same index.
        /// If the CSV cannot be read, the installation list stays empty.
        /// </summary>
        private void ConfigExpImp_Load(object sender, EventArgs e)
        {
            this.butExp.Enabled = false;
            this.butImp.Enabled = false;

            filename = curAppdataPath + "\\Configurations\\ConfigSettings.csv";
            if (Utils.CreateTableFromCSV(filename, out curConfigs))
            {
                int rowCnt = curConfigs.Rows.Count;
                listBox1.Items.Clear();
                for (int i = 0; i < rowCnt; i++)
                {
                    ConfigSettings set = new ConfigSettings(ref curConfigs, i);
                    // aus layerstandard die Datei lesen und die Info speichern
                    string lstd = set.getLayerStandardName();
                    listCurLstds.Add(lstd);
                    listCurCfgs.Add(set.getName());
                }
            }

            // Only the installation list is filled here; listBox2 stays disabled until butSelDir
            // loads an exchange folder.
            refreshListBoxes(true, false);
            this.listBox2.Enabled = false;
            // Delete and rename stay off until handleRenameDelButtons sees a selection.
            this.butDelCfg.Enabled = false;
            this.butRename.Enabled = false;
            this.textCurConfig.Text = this.curentConfig;
            bDirectionChanged = false;
        }

        /// <summary>
        /// Loads an exchange folder picked in a dialog that opens at the installation directory.
        /// Both lists are disabled first. They are enabled again only when the folder differs from
        /// the installation, passes Utils.checkRTD_Path and its CSV loads; after a cancel or a
        /// failure they stay disabled.
        /// </summary>
        private void butSelDir_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.SelectedPath = curAppdataPath;
            dialog.ShowNewFolderButton = false;
            DialogResult result = dialog.ShowDialog();
            bool bCorrectVersion = true;
            listBox1.Enabled = false;
            listBox2.Enabled = false;
            if ((result == DialogResult.OK) && (dialog.SelectedPath.CompareTo(curAppdataPath) != 0))
            {
                expPath = dialog.SelectedPath;
                // check here if everything is as we expect it to be, return false whether one of the directories is not there

                if (!Utils.checkRTD_Path(expPath, false, ref bCorrectVersion)) return;
                filename = expPath + "\\Configurations\\ConfigSettings.csv";

                richTextBox1.Text = expPath;
                richTextBox1.Enabled = false;
                if (Utils.CreateTableFromCSV(filename, out extConfigs))
                {
                    // Check if all required columns are here, if not update the export config table
                    Utils.checkAndUpdateConfigTable(ref extConfigs);

                    int rowCnt = extConfigs.Rows.Count;
                    listBox2.Items.Clear();
                    // The previous folder's lists are dropped so that names and layer standards
                    // stay aligned with the newly loaded table.
                    listExpCfgs.Clear();
                    listExpLstds.Clear();
                    for (int i = 0; i < rowCnt; i++)
                    {
                        ConfigSettings set = new ConfigSettings(ref extConfigs, i);
                        // aus layerstandard die Datei lesen und die Info speichern
                        listExpCfgs.Add(set.getName());
                        string lstd = set.getLayerStandardName();
                        listExpLstds.Add(lstd);
                    }
                    refreshListBoxes(false, true);
                    this.listBox1.Enabled = true;
                    this.listBox2.Enabled = true;
                    // Selection state is reset: no list is selected, the rename field is emptied,
                    // every action button is off, and lastSelectedConfig is cleared so that the
                    // next selection refreshes delete and rename.
                    this.bFirst = true;
                    listBox1.ClearSelected();
                    this.bFirst = true;
                    this.butRename.Enabled = false;
                    this.textNewConfName.Text = "";
                    this.butDelCfg.Enabled = false;
                    this.butExp.Enabled = false;
                    this.butImp.Enabled = false;
                    this.lastSelectedConfig = "";
                    bCorrectExtenalConfiguratinSelected = true;
                }
            }
        }

        /// <summary>
        /// Copies the configuration selected in listBox1 from the installation to the exchange
        /// folder. Here destPath is the installation side, the source, and memPath the exchange
        /// side. An existing copy in the exchange folder is removed after confirmation, so no old
        /// files remain. The directory is then recreated and filled by
        /// ConfigManager.CopyDirectoriesAndFiles, and any failure shows a message and stops the
        /// export.
        /// </summary>
        private void butExp_Click(object sender, EventArgs e)
        {
            String destPath = null;
            String memPath = null;
            int selectedIndex = this.listBox1.SelectedIndex;
            if (selectedIndex == -1) return;
            string name = listBox1.Items[selectedIndex].ToString();
            destPath = curAppdataPath + "\\Configurations\\" + name;
            memPath = expPath + "\\Configurations\\" + name;
            if (listExpCfgs.Contains(name))
            {
                DialogResult dResult = Utils.MsgYesNoForm1("OVERWRITE_CONF_IMP", name, false);
                if (dResult != DialogResult.Yes) return;
                if (!Utils.removeDirectory(memPath))
                {
                    Utils.MsgFormatString("REMOVE_CONF_PROBLEM", name);
                    return;
                }
            }

            try
            {
                System.IO.Directory.CreateDirectory(memPath);
            }
            catch
            {
                Utils.MsgFormatString("CREATE_DIR_FAILED", memPath);
                return;
            }
            if (!ConfigManager.CopyDirectoriesAndFiles(destPath, memPath))
            {
                Utils.MsgFormatString("COPY_FAILED", memPath);
                return;
            }

            // update the exchange configuration table, if the configuration is not located there
            if (!listExpCfgs.Contains(name))
            {
                // A configuration new to the exchange folder gets a copy of its installation row
                // appended to extConfigs, and the exchange CSV is rewritten. If no installation
                // row carries that name, the copied directory is removed again and
                // CONF_ADD_PROBLEM is shown.
                listExpCfgs.Add(name);
                refreshListBoxes(false, true);
                DataRow newRow = extConfigs.NewRow();
                DataRow foundRow = null;
                foreach (DataRow row in curConfigs.Rows)
                {
                    if (row["Name"].ToString().CompareTo(name) == 0)
                    {
                        foundRow = row;
                        break;
                    }
                }
                if (foundRow != null)
                {
                    // ItemArray copies the values by column position into the new row.
                    newRow.ItemArray = foundRow.ItemArray;
                    String newRowFilename = expPath + "\\Configurations\\ConfigSettings.csv";
                    extConfigs.Rows.Add(newRow);
                    Utils.CreateCSV_FromTable(extConfigs, newRowFilename);
                }
                else
                {
                    if (!Utils.removeDirectory(memPath))
                    {
                        Utils.MsgFormatString("REMOVE_CONF_PROBLEM", name);
                        return;
                    }
                    Utils.MsgFormatString("CONF_ADD_PROBLEM", name);
                }
            }

            // get the name of the layerstandard
            int nIndex = listCurCfgs.IndexOf(name);
            // Relies on the parallel-list rule: the layer standard sits at the configuration's own
            // index in listCurLstds.
            string lstdName = listCurLstds[nIndex];
            // A configuration new to the exchange folder gets its layer standard at the same index.
            bool bLstdThere = listExpLstds.Contains(lstdName);
            // bLstdThere was taken before this add, so an entry added here does not count as
            // already present.
            if (listExpLstds.Count < listExpCfgs.Count) listExpLstds.Add(lstdName);

            // do the corresponding layer standard, check if it exists in the memory stick
            if (bLstdThere)
            {
                // Declining stops here, after the configuration has been exported; the layer
                // standard already in the exchange folder is left as it is.
                DialogResult dResult = Utils.MsgYesNoForm1("OVERWRITE_LST_EXP", name, false);
                if (dResult != DialogResult.Yes) return;
            }

            // make sure the corresponding layer standard folder exists in the memory stick
            destPath = curAppdataPath + "\\LayerStandards\\" + lstdName;
            // A layer standard is a directory plus a CSV of the same name beside it, for example
            // LayerStandards\A and LayerStandards\A.csv; destPath is again the installation side,
            // the source.
            memPath = expPath + "\\LayerStandards\\" + lstdName;
            if (!Directory.Exists(memPath))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(memPath);
                }
                catch
                {
                    Utils.MsgFormatString("CREATE_DIR_FAILED", memPath);
                    return;
                }
            }
            // then do the corresponding layer standard csv file
            string sourceCsv = expPath + "\\LayerStandards\\" + lstdName + ".csv";
            string destCsv = curAppdataPath + "\\LayerStandards\\" + lstdName + ".csv";
            // Copies the installation's layer standard CSV into the exchange folder, replacing any
            // existing one: sourceCsv is the exchange-side target and destCsv the
            // installation-side source.
            if (System.IO.File.Exists(sourceCsv)) System.IO.File.Copy(destCsv, sourceCsv, true);
            else System.IO.File.Copy(destCsv, sourceCsv);

            //then we add all the files we have in the app directory
            foreach (string dir in System.IO.Directory.GetDirectories(destPath, "*", System.IO.SearchOption.AllDirectories))
                System.IO.Directory.CreateDirectory(dir.Replace(destPath, memPath));
            // The tree is mirrored by swapping the path prefix: every subdirectory is created
            // first, then every file is copied with overwrite, so a file under
            // <base>\LayerStandards\A\sub ends up under <exchange>\LayerStandards\A\sub.
            foreach (string dir in System.IO.Directory.GetFiles(destPath, "*.*", System.IO.SearchOption.AllDirectories))
                System.IO.File.Copy(dir, dir.Replace(destPath, memPath), true);
        }

        /// <summary>
        /// Mirror of butExp_Click for the configuration selected in listBox2: destPath is now the
        /// installation side and memPath the exchange side. Unlike export, an existing installation
        /// directory is not removed first; CopyDirectoriesAndFiles writes into it.
        /// </summary>
        private void butImp_Click(object sender, EventArgs e)
        {
            int selectedIndex = this.listBox2.SelectedIndex;
            if (selectedIndex == -1) return;
            string name = listBox2.Items[selectedIndex].ToString();

            if (listCurCfgs.Contains(name))
            {
                DialogResult dResult = Utils.MsgYesNoForm1("OVERWRITE_CONF_IMP", name, false);
                if (dResult != DialogResult.Yes) return;
            }

            String destPath = curAppdataPath + "\\Configurations\\" + name;
            String memPath = expPath + "\\Configurations\\" + name;
            try
            {
                System.IO.Directory.CreateDirectory(destPath);
            }
            catch
            {
                Utils.MsgFormatString("CREATE_DIR_FAILED", destPath);
                return;
            }
            if (!ConfigManager.CopyDirectoriesAndFiles(memPath, destPath))
            {
                Utils.MsgFormatString("COPY_FAILED", destPath);
                return;
            }
            else
            {
                // update the configuration table, if the configuration is not located there
                if (!listCurCfgs.Contains(name))
                {
                    // A configuration new to the installation gets the matching exchange row
                    // appended to curConfigs, and the installation CSV is rewritten. If no
                    // exchange row matches, the copied directory is removed and CONF_ADD_PROBLEM
                    // is shown.
                    listCurCfgs.Add(name);
                    refreshListBoxes(true, false);
                    DataRow newRow = curConfigs.NewRow();
                    DataRow foundRow = null;
                    foreach (DataRow row in extConfigs.Rows)
                    {
                        if (row["Name"].ToString().CompareTo(name) == 0)
                        {
                            foundRow = row;
                            break;
                        }
                    }
                    if (foundRow != null)
                    {
                        newRow.ItemArray = foundRow.ItemArray;
                        String newRowFilename = curAppdataPath + "\\Configurations\\ConfigSettings.csv";
                        curConfigs.Rows.Add(newRow);
                        Utils.CreateCSV_FromTable(curConfigs, newRowFilename);
                    }
                    else
                    {
                        if (!Utils.removeDirectory(destPath))
                        {
                            Utils.MsgFormatString("REMOVE_CONF_PROBLEM", name);
                            return;
                        }
                        Utils.MsgFormatString("CONF_ADD_PROBLEM", name);
                    }
                }
                // Marks the installation as changed once the configuration directory has been
                // copied.
                bNewConfigsAdded = true;
                if (!listCurCfgs.Contains(name)) listCurCfgs.Add(name);

                // get the name of the layerstandard
                int nIndex = listExpCfgs.IndexOf(name);
                // Same parallel-list lookup as in export, this time in the exchange lists.
                string lstdName = listExpLstds[nIndex];
                // A configuration new to the installation gets its layer standard at the same index.
                bool bLstdThere = listCurLstds.Contains(lstdName);
                // bLstdThere was computed before this add, so a layer standard added here is not
                // mistaken for an existing one.
                if (listCurLstds.Count < listCurCfgs.Count) listCurLstds.Add(lstdName);

                // do the corresponding layer standard, check if it exists in the current installation
                if (bLstdThere)
                {
                    DialogResult dResult = Utils.MsgYesNoForm1("OVERWRITE_LST_IMP", name, false);
                    // Declining skips both the layer standard and the block drawing copy below.
                    if (dResult != DialogResult.Yes) return;
                }
                // make sure the corresponding layer standard folder exists in the current installation
                destPath = curAppdataPath + "\\LayerStandards\\" + lstdName;
                memPath = expPath + "\\LayerStandards\\" + lstdName;

                if (!Directory.Exists(destPath))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(destPath);
                    }
                    catch
                    {
                        Utils.MsgFormatString("CREATE_DIR_FAILED", destPath);
                        return;
                    }
                }
                // then do the corresponding layer standard csv file
                string memCsv = expPath + "\\LayerStandards\\" + lstdName + ".csv";
                string destCsv = curAppdataPath + "\\LayerStandards\\" + lstdName + ".csv";
                // Copies the exchange CSV over the installation's copy.
                if (System.IO.File.Exists(destCsv)) System.IO.File.Copy(memCsv, destCsv, true);
                else System.IO.File.Copy(memCsv, destCsv);

                //then we add all the files we have in the directory
                foreach (string dir in System.IO.Directory.GetDirectories(memPath, "*", System.IO.SearchOption.AllDirectories))
                    System.IO.Directory.CreateDirectory(dir.Replace(memPath, destPath));
                // Same prefix-swapping mirror as in export, from the exchange folder into the
                // installation.
                foreach (string dir in System.IO.Directory.GetFiles(memPath, "*.*", System.IO.SearchOption.AllDirectories))
                    System.IO.File.Copy(dir, dir.Replace(memPath, destPath), true);

                // copy eventually the new table symbols
                String sFromBlockDir = expPath + "\\Block_DWGS";
                String sToBlockDir = curAppdataPath + "\\Block_DWGS";
                // Block drawings matching *.DW? are only added: a file already present in the
                // installation's Block_DWGS is left as it is.
                string[] filePaths = Directory.GetFiles(sFromBlockDir, "*.DW?");
                foreach (var p in filePaths)
                {

                    string sDestFile = p.Replace(sFromBlockDir, sToBlockDir);
                    if (!File.Exists(sDestFile))
                    {
                        File.Copy(p, sDestFile);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a selection in the installation list. It ignores the event raised by a
        /// ClearSelected the code itself made, makes listBox1 the active side and clears listBox2
        /// when the previous choice was there. Only export is enabled, and only once an exchange
        /// folder is loaded.
        /// </summary>
        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This event came from a ClearSelected made by the code, so the flag is used up and
            // the remembered selection is forgotten.
            if (bDirectionChanged) 
            { 
                bDirectionChanged = false;
                lastSelectedConfig = "";
                return;
            }

            if (bFirst)
            {
                bFirst = false;
                bLastWasExp = true;
            }
            // Switching sides: the flag is set before clearing, so listBox2's handler ignores the
            // event that follows.
            if (!bLastWasExp)
            {
                bDirectionChanged = true;
                this.listBox2.ClearSelected();
                bLastWasExp = true;
            }
            this.butImp.Enabled = false;
            this.butExp.Enabled = bCorrectExtenalConfiguratinSelected;

            handleRenameDelButtons();
        }

        /// <summary>
        /// Mirror of listBox1's handler for the exchange list: it makes listBox2 the active side
        /// and enables only import.
        /// </summary>
        private void listBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bDirectionChanged)
            {
                bDirectionChanged = false;
                lastSelectedConfig = "";
                return;
            }

            if (bFirst)
            {
                bFirst = false;
                bLastWasExp = false;
            }
            if (bLastWasExp)
            {
                bDirectionChanged = true;
                this.listBox1.ClearSelected();
                bLastWasExp = false;
            } 
            this.butImp.Enabled = true;
            this.butExp.Enabled = false;

            handleRenameDelButtons();
        }

        private void butEnd_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Rebuilds one or both list boxes from the name lists. The boxes are Sorted, so their
        /// indices differ from the lists' own, and the code maps a box item back to the lists by
        /// its text.
        /// </summary>
        void refreshListBoxes(bool bDoCur, bool bDoExp)
        {
            if (bDoCur)
            {
                listBox1.Items.Clear();
                foreach (string str in this.listCurCfgs)
                {
                    listBox1.Items.Add(str);
                }
            }
            if (bDoExp)
            {
                listBox2.Items.Clear();
                foreach (string str in this.listExpCfgs)
                {
                    listBox2.Items.Add(str);
                }
            }
        }

        /// <summary>
        /// Creates a new exchange folder: a RevitToDWG subfolder under the chosen parent, with
        /// Block_DWGS, Configurations and LayerStandards inside and a ConfigSettings.csv that holds
        /// only a header. A parent that already contains RevitToDWG is refused, so an existing
        /// exchange folder is not reused. Each directory step stops with a message if it fails.
        /// </summary>
        private void butConfDirNew_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.SelectedPath = curAppdataPath;
            dialog.ShowNewFolderButton = false;
            DialogResult result = dialog.ShowDialog();
            bool bCorrectVersion = true;
            listBox1.Enabled = false;
            listBox2.Enabled = false;
            if ((result == DialogResult.OK) && (dialog.SelectedPath.CompareTo(curAppdataPath) != 0))
            {
                expPath = dialog.SelectedPath;

                if (Directory.Exists(expPath + "\\RevitToDWG"))
                {
                    Utils.MsgFormatString("RTD_SUBDIR_PRESENT_ERR", expPath);
                    return;
                }
                // From here on expPath points at the subfolder, which is where export writes.
                expPath += "\\RevitToDWG";
                // create the directory
                try
                {
                    System.IO.Directory.CreateDirectory(expPath);
                }
                catch
                {
                    Utils.MsgFormatString("CREATE_DIR_FAILED", expPath);
                    return;
                }
                string dirPath = expPath + "\\Block_DWGS";
                try
                {
                    System.IO.Directory.CreateDirectory(dirPath);
                }
                catch
                {
                    Utils.MsgFormatString("CREATE_DIR_FAILED", dirPath);
                    return;
                }
                dirPath = expPath + "\\Configurations";
                try
                {
                    System.IO.Directory.CreateDirectory(dirPath);
                }
                catch
                {
                    Utils.MsgFormatString("CREATE_DIR_FAILED", dirPath);
                    return;
                }
                dirPath = expPath + "\\LayerStandards";
                try
                {
                    System.IO.Directory.CreateDirectory(dirPath);
                }
                catch
                {
                    Utils.MsgFormatString("CREATE_DIR_FAILED", dirPath);
                    return;
                }
                filename = expPath + "\\Configurations\\ConfigSettings.csv";
                StreamWriter csvFile = new System.IO.StreamWriter(filename, false, System.Text.Encoding.UTF8);
                // The header is the only line: each semicolon-separated field pairs a column name
                // with a type, and extConfigs is then read back from this file.
                csvFile.WriteLine("Name:string;LayerStandard:string;bDoAnnotations:bool;bDoTemplateDWG:bool;pathTemplateDrawing:string;bDoWallPP:bool;ExpSettingName:string;ExportSpaces:bool;LayerSpace:string;LayerSubtraction:string;ColLayerSpace:int;ColLayerSub:int;bDoAutoAll:bool;bDoCategorySubstition:bool;bDoDoorWinProceccing:bool;bDoParts:bool;iUnitSetting:int;bDoWallLayers:bool;bDoCreateXrefs:bool;LayoutName:string;bDoBlocks:bool;DefaultSettingsForAnnotations:int;iMultiFlag:int;ExtDlls:string");
                csvFile.Close();
                if (!Utils.CreateTableFromCSV(filename, out extConfigs)) return;

                // The folder structure is checked only after the directories and the CSV exist.
                if (!Utils.checkRTD_Path(expPath, false, ref bCorrectVersion)) return;
                richTextBox1.Text = expPath;
                // The new folder holds no configurations: the previous folder's lists go.
                listExpCfgs.Clear();
                listExpLstds.Clear();
                refreshListBoxes(false, true);
                bCorrectExtenalConfiguratinSelected = true;
                // Only listBox1 is enabled because the new folder has nothing to import yet;
                // exporting into it is the next step.
                listBox1.Enabled = true;
            }
        }

        private bool copyConfiguration(string confName, string srcPath, string NameLstd, string destPath)
        {
            // first delete the import directory of the it: components
            if (Directory.Exists(destPath))
            {
                if (!Utils.removeDirectory(destPath))
                {
                    Utils.MsgFormatString("REMOVE_CONF_PROBLEM", confName);
                }
            }
            bool bRes = false;

            return bRes;
        }

        /// <summary>
        /// Deletes lastSelectedConfig, after confirmation, from the side chosen by bLastWasExp. On
        /// success the name and its layer standard leave that side's parallel lists at the same
        /// index, the box is refilled and bFirst resets the selection state.
        /// </summary>
        private void butDelConfig_Click(object sender, EventArgs e)
        {
            bool bRes;
            if (lastSelectedConfig.Length > 0)
            {
                DialogResult dResult = Utils.MsgYesNoForm1("DEL_CONF_ASK", lastSelectedConfig, false);
                if (dResult != DialogResult.Yes) return;
            }
            else
            {
                Utils.MsgForm("EMPTY_EXPORT_SETTING");
                return;
            }
            if (bLastWasExp)
            {
                // On the installation side, bNewConfigsAdded records that the set of
                // configurations changed.
                bRes = deleteConfig(curAppdataPath, ref curConfigs);
                if (bRes)
                {
                    int index = listCurCfgs.IndexOf(lastSelectedConfig);
                    if (index != -1)
                    {
                        listCurCfgs.RemoveAt(index);
                        listCurLstds.RemoveAt(index);
                        refreshListBoxes(true, false);
                    }
                    bNewConfigsAdded = true;
                    listBox1.ClearSelected();
                    this.bFirst = true;
                }
            } else
            {
                bRes = deleteConfig(expPath, ref extConfigs);
                if (bRes)
                {
                    int index = listExpCfgs.IndexOf(lastSelectedConfig);
                    if (index != -1)
                    {
                        listExpCfgs.RemoveAt(index);
                        listExpLstds.RemoveAt(index);
                        refreshListBoxes(false, true);
                    }
                    // Set before ClearSelected so that listBox2's handler ignores the event.
                    bDirectionChanged = true;
                    this.listBox2.ClearSelected();
                    this.bFirst = true;
                }
            }
            // Any false result ends here: the directory was not removed, no row matched, or the
            // CSV was not written.
            if (!bRes) Utils.MsgFormatString("CONFIG_DEL_ERR", lastSelectedConfig);
        }

        /// <summary>
        /// Keeps butRename enabled only for a usable new name: not empty, different from the
        /// selected name and not already in the same side's list. On the installation side the
        /// selected configuration must also not be the active one. For example, with A selected in
        /// listBox1 and list {A, B}, typing B leaves rename off and typing C turns it on.
        /// </summary>
        private void textNewConfName_TextChanged(object sender, EventArgs e)
        {
            string name = this.textNewConfName.Text;
            if (name.Length == 0)
            {
                this.butRename.Enabled = false;
                return;
            }
            if (bLastWasExp)
            {
                this.butRename.Enabled = (lastSelectedConfig.CompareTo(curentConfig) != 0 && name.CompareTo(lastSelectedConfig) != 0 && !listCurCfgs.Contains(name));
            }
            else
            {
                this.butRename.Enabled = (name.CompareTo(lastSelectedConfig) != 0 && !listExpCfgs.Contains(name));
            }
        }

        /// <summary>
        /// Renames lastSelectedConfig to the text box value on the active side. The name list is
        /// changed in place at the old name's index, so the layer standard at that index stays
        /// paired with it.
        /// </summary>
        private void butRename_Click(object sender, EventArgs e)
        {
            bool bRes;
            if (bLastWasExp)
            {
                bRes = renameConfig(curAppdataPath, ref curConfigs);
                if (bRes)
                {
                    int index = listCurCfgs.IndexOf(lastSelectedConfig);
                    if (index != -1)
                    {
                        // aus listCurCfgs
                        listCurCfgs[index] = this.textNewConfName.Text;
                        // aus listbox1 (sorted: its indices differ from the list's, so it is refilled)
                        refreshListBoxes(true, false);
                        bNewConfigsAdded = true;
                    }
                }
            }
            else
            {
                // The exchange side does not set bNewConfigsAdded, because the installation is
                // unchanged.
                bRes = renameConfig(expPath, ref extConfigs);
                if (bRes)
                {
                    int index = listExpCfgs.IndexOf(lastSelectedConfig);
                    if (index != -1)
                    {
                        // aus listExpCfgs
                        listExpCfgs[index] = this.textNewConfName.Text;
                        // aus listbox2 (sorted: refilled as listbox1)
                        refreshListBoxes(false, true);
                    }
                }
            }
            // Any failed step ends here, including a refused target directory that already showed
            // its own message.
            if (!bRes) Utils.MsgFormatString("RENAME_ERR", this.textNewConfName.Text);
        }

        /// <summary>
        /// Works out which configuration is selected, preferring listBox1, and sets delete and
        /// rename to match. Nothing changes while the selection equals lastSelectedConfig, so the
        /// rename text is cleared only when the selection really changes. The active configuration
        /// in the installation list can be neither deleted nor renamed, while exchange entries can
        /// always be both.
        /// </summary>
        private void handleRenameDelButtons()
        {
            string name;
            int nIndex1 = this.listBox1.SelectedIndex;
            int nIndex2 = this.listBox2.SelectedIndex;
            bool bWithCur;
            // Neither list has a selection, so both actions are switched off.
            if (nIndex1 == -1)
            {
                if (nIndex2 == -1)
                {
                    this.butDelCfg.Enabled = false;
                    this.butRename.Enabled = false;
                    return;
                }
                name = listBox2.Items[nIndex2].ToString();
                bWithCur = false;
            }
            else
            {
                name = listBox1.Items[nIndex1].ToString();
                bWithCur = true;
            }
            if (name.CompareTo(lastSelectedConfig) != 0)
            {
                lastSelectedConfig = name;
                this.textNewConfName.Text = "";
                this.butRename.Enabled = false;
                if (bWithCur)
                    this.butDelCfg.Enabled = name.CompareTo(curentConfig) != 0;
                else
                    this.butDelCfg.Enabled = true;

                if (bWithCur && name.CompareTo(curentConfig) == 0)
                    this.textNewConfName.Enabled = false;
                else this.textNewConfName.Enabled = true;
            }
        }

        /// <summary>
        /// Renames by moving the configuration directory, then updating the first row whose Name
        /// matches, then rewriting that side's CSV. It returns true only when all three steps
        /// succeed. A target directory that already exists is refused with its own message before
        /// anything moves.
        /// </summary>
        private bool renameConfig(string path, ref DataTable dt)
        {
            bool bRes = false;
            bool bFound = false;

            // first check if the new name is already used
            string destPath = path + "\\Configurations\\" + this.textNewConfName.Text;
            if (Directory.Exists(destPath))
            {
                Utils.MsgFormatString("RENAME_ERR_DIR_EXISTS", this.textNewConfName.Text);
                return false;
            }

            // just do the directory rename 
            string srcPath = path + "\\Configurations\\" + this.lastSelectedConfig;
            try
            {
                // Any exception from the move becomes a plain false, and the caller then shows
                // RENAME_ERR.
                System.IO.Directory.Move(srcPath, destPath);
            } catch
            {
                return false;
            }

            // now update the corresponding table which keeps the name as well
            foreach (DataRow row in dt.Rows)
            {
                if (row["Name"].ToString().CompareTo(lastSelectedConfig) == 0)
                {
                    row["Name"] = this.textNewConfName.Text;
                    bFound = true;
                    break;
                }
            }
            if (!bFound) return bRes;

            // and write the csv file again
            filename = path + "\\Configurations\\ConfigSettings.csv";
            bRes = Utils.CreateCSV_FromTable(dt, filename);
            return bRes;
        }

        /// <summary>
        /// Removes the configuration directory, then deletes the first row whose Name matches and
        /// rewrites that side's CSV. It returns false if the directory cannot be removed, if no row
        /// matches or if the CSV cannot be written; when the directory removal fails, the table is
        /// left untouched.
        /// </summary>
        private bool deleteConfig(string path, ref DataTable dt)
        {
            bool bRes = false;
            bool bFound = false;
            if (lastSelectedConfig.Length == 0)
            {
                Utils.MsgForm("EMPTY_EXPORT_SETTING");
                return false;
            }

            string destPath = path + "\\Configurations\\" + this.lastSelectedConfig;
            bRes = Utils.removeDirectory(destPath);
            if (!bRes) return bRes;

                 // now update the corresponding table which keeps the name as well
                 foreach (DataRow row in dt.Rows)
            {
                if (row["Name"].ToString().CompareTo(lastSelectedConfig) == 0)
                {
                    row.Delete();
                    bFound = true;
                    break;
                }
            }
            if (!bFound) return bRes;
            // The deleted row leaves the table, so later loops over its rows (export, import) do not meet it.
            dt.AcceptChanges();

            // and write the csv file again
            filename = path + "\\Configurations\\ConfigSettings.csv";
            bRes = Utils.CreateCSV_FromTable(dt, filename);
            return bRes;
        }
    }
}
