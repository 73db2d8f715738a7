/*
 * Drives the dialogs that the export dialog opens by calling their event handlers or clicking
 * their buttons, then checks the files and state they leave on disk. Each test begins with
 * TestHost.Start, which gives a base folder holding the configurations AIA and ON_6240_4. Message
 * boxes and child dialogs that appear during an action are answered by callbacks passed to
 * WithDialogs. The helpers build on one another: AddConfigWithOwnLayerStandard prepares
 * configurations, OpenExchange and NewExchangeFolder set up the exchange dialog, and Export picks
 * and exports one entry. ConfigRow rereads ConfigSettings.csv on each call, so the checks see what
 * was written rather than state held in memory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Xunit;
using static RevitToDWG.Tests.TestHost;

namespace RevitToDWG.Tests
{
    /// <summary>
    /// The dialogs the export dialog reaches: new configuration, exchange of configurations,
    /// DWG name rule and list, composed tags.
    /// </summary>
    public class DialogsTests
    {
        /// <summary>
        /// An expression-bodied property, so it is recomputed from BaseDir on every read; after a
        /// second Start it points into the new base folder.
        /// </summary>
        static string Cfg => Path.Combine(BaseDir, "Configurations");

        /// <summary>
        /// Fills the single argument into a culture-specific resource string, e.g.
        /// Res("DWGNAME_DUPLICATE", "same.dwg") gives the message expected for that duplicate name.
        /// </summary>
        static string Res(string key, string arg) => string.Format(ReviToDWG_App.rm.GetString(key, ReviToDWG_App.GetCulture()), arg);

        /// <summary>Picks path in an open folder browser and presses OK.</summary>
        static void ChooseFolder(Form f, string path)
        {
            // The field is looked up on each type from the form's runtime type upward, with
            // DeclaredOnly, because a private field of a base class is not returned when the
            // search starts at a derived type; the loop stops at the first type that declares
            // "owner".
            FieldInfo owner = null;
            for (Type t = f.GetType(); owner == null && t != null; t = t.BaseType)
                owner = t.GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            var browser = (FolderBrowserDialog)owner.GetValue(f);
            // The path is set first so that it is in place when the browser's caller reads it;
            // setting DialogResult on a modally shown form then ends it with OK.
            browser.SelectedPath = path;
            f.DialogResult = DialogResult.OK;
        }

        static DataRow ConfigRow(string baseDir, string name)
        {
            // Reads the configuration table of any base folder (BaseDir or an exchange folder)
            // with the add-in's own CSV reader; the assert message names the file if reading
            // fails.
            string file = Path.Combine(baseDir, "Configurations", "ConfigSettings.csv");
            Assert.True(Utils.CreateTableFromCSV(file, out DataTable t), file);
            // Returns null when no row has that name, which the deletion tests use as proof that a
            // row is gone.
            return t.Rows.Cast<DataRow>().FirstOrDefault(r => r["Name"].ToString() == name);
        }

        /// <summary>A configuration copied from AIA that uses a layer standard of its own (a copy of AIA's).</summary>
        static void AddConfigWithOwnLayerStandard(string name, string lstdName)
        {
            // The new configuration first takes AIA's layer standard name. The steps below give it
            // a standard of its own, so that export and import have a distinct standard to carry.
            ReviToDWG_App.configManager.createNewConfig(name, null, "AIA");
            // The standard's name is read from AIA's row on disk. The standard is its CSV file
            // together with an optional folder of the same name, and both are copied under
            // lstdName.
            string lstd = ConfigRow(BaseDir, "AIA")["LayerStandard"].ToString();
            string dir = Path.Combine(BaseDir, "LayerStandards");
            File.Copy(Path.Combine(dir, lstd + ".csv"), Path.Combine(dir, lstdName + ".csv"));
            if (Directory.Exists(Path.Combine(dir, lstd)))
                ConfigManager.CopyDirectoriesAndFiles(Path.Combine(dir, lstd), Path.Combine(dir, lstdName));
            // GetCurSetting and UpdateSettingsToFile act on the current configuration, so the new
            // one is made current only while its row is changed and written; restoring the
            // previous name leaves the test's starting configuration current.
            string current = ReviToDWG_App.configManager.getCurrentConfigName();
            ReviToDWG_App.configManager.setCurrentConfigName(name);
            ReviToDWG_App.configManager.GetCurSetting().setLayerStandardName(lstdName);
            ReviToDWG_App.configManager.UpdateSettingsToFile();
            ReviToDWG_App.configManager.setCurrentConfigName(current);
        }

        static ConfigExpImp OpenExchange()
        {
            // The current configuration's name is given before Show. DoEvents lets pending window
            // messages, such as those of loading, run before a test works with the controls.
            ConfigExpImp dlg = new ConfigExpImp { curentConfig = ReviToDWG_App.configManager.getCurrentConfigName() };
            dlg.Show();
            Application.DoEvents();
            return dlg;
        }

        /// <summary>The button "new exchange folder": creates parent\RevitToDWG and returns it.</summary>
        static string NewExchangeFolder(ConfigExpImp dlg)
        {
            // A temporary folder with a GUID in its name keeps runs apart. The folder browser that
            // the button opens is answered with this parent.
            string parent = Path.Combine(Path.GetTempPath(), "rtd-exch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(parent);
            WithDialogs(() => Call(dlg, "butConfDirNew_Click", dlg, EventArgs.Empty), f => ChooseFolder(f, parent), dlg);
            // The path is not created here. The tests later find the exported files under it,
            // which relies on the button creating it.
            return Path.Combine(parent, "RevitToDWG");
        }

        static List<string> Export(ConfigExpImp dlg, string name)
        {
            // Selecting the name in the local list chooses what is exported. The returned texts of
            // the forms seen during the click let callers put any messages into an assert's
            // failure text.
            Get<ListBox>(dlg, "listBox1").SelectedItem = name;
            return WithDialogs(() => Get<Button>(dlg, "butExp").PerformClick(), null, dlg);
        }

        // New configuration (export dialog's button): a copy of AIA, made current, with AIA's
        // settings row and files; the export dialog lists it.
        [Fact]
        public void NewConfigurationFromAnotherCarriesItsSettingsAndFiles()
        {
            Start();
            ExportDlg exp = OpenExportDlg();
            // Forms other than the create dialog, such as message boxes, are closed. In the create
            // dialog the copy-from-existing option is chosen with template AIA, name Copy1 and
            // activation, and then its create button is clicked.
            WithDialogs(() => Call(exp, "butCreateConfig_Click", exp, EventArgs.Empty), f =>
            {
                if (!(f is ExpConfigCreate c)) { f.Close(); return; }
                Get<RadioButton>(c, "radioFromCurrent").Checked = true;
                Get<ComboBox>(c, "comboConfigTemplates").SelectedItem = "AIA";
                Get<TextBox>(c, "textBoxNewConfig").Text = "Copy1";
                Get<CheckBox>(c, "checkBoxActivate").Checked = true;
                Get<Button>(c, "butCreateConfig").PerformClick();
            }, exp);

            // Every column of Copy1's row except Name must equal AIA's as text. The copy's column
            // is looked up by name, so the column order is not part of the check.
            DataRow from = ConfigRow(BaseDir, "AIA"), copy = ConfigRow(BaseDir, "Copy1");
            Assert.NotNull(copy);
            foreach (DataColumn col in from.Table.Columns)
                if (col.ColumnName != "Name") Assert.Equal(from[col].ToString(), copy[col.ColumnName].ToString());
            // NotEmpty keeps the loop below from passing with nothing compared. Each file of AIA's
            // folder, subfolders included, must exist under Copy1 at the same relative path with
            // the same text, which the folder-prefix swap in the path builds.
            string[] files = Directory.GetFiles(Path.Combine(Cfg, "AIA"), "*", SearchOption.AllDirectories);
            Assert.NotEmpty(files);
            foreach (string file in files)
                Assert.Equal(File.ReadAllText(file), File.ReadAllText(file.Replace(Path.Combine(Cfg, "AIA"), Path.Combine(Cfg, "Copy1"))));
            // Checking the activation box made Copy1 the current configuration, and the export
            // dialog's combo now offers it.
            Assert.Equal("Copy1", ReviToDWG_App.configManager.getCurrentConfigName());
            Assert.Contains("Copy1", Get<ComboBox>(exp, "comboConfigs").Items.Cast<string>());
            exp.Close();
        }

        // New configuration with an empty name, and with the name of an existing one (AIA made
        // as a copy of ON_6240_4): each is refused with its message, and ConfigSettings.csv and
        // AIA's files stay as they were.
        [Fact]
        public void EmptyOrExistingConfigurationNameIsRefused()
        {
            Start();
            // Both files are kept as text before the attempts, so that any write made during a
            // refused creation shows up in the comparison at the end.
            string settings = Path.Combine(Cfg, "ConfigSettings.csv"), assignments = Path.Combine(Cfg, "AIA", "LayerAssignments.csv");
            string[] before = { File.ReadAllText(settings), File.ReadAllText(assignments) };
            ExportDlg exp = OpenExportDlg();
            List<string> msgs = new List<string>();
            foreach (string name in new[] { "", "AIA" })
                WithDialogs(() => Call(exp, "butCreateConfig_Click", exp, EventArgs.Empty), f =>
                {
                    // Any other form counts as a message box. Its text, with trailing whitespace
                    // trimmed, is collected in order, so msgs holds the empty-name message first
                    // and the duplicate-name message second.
                    if (!(f is ExpConfigCreate c)) { msgs.Add(MsgText(f).TrimEnd()); f.Close(); return; }
                    Get<RadioButton>(c, "radioFromCurrent").Checked = true;
                    Get<ComboBox>(c, "comboConfigTemplates").SelectedItem = "ON_6240_4";
                    Get<TextBox>(c, "textBoxNewConfig").Text = name;
                    // clicked after this handler returns, so that its message box is seen too
                    c.BeginInvoke((Action)(() => Get<Button>(c, "butCreateConfig").PerformClick()));
                }, exp);
            exp.Close();
            // Expected texts come from the same resource keys, in the same order as the two
            // attempts.
            Assert.Equal(new[] { "NO_NEW_CONF_NAME", "NEW_CONF_NAME_DUPLICATE" }.Select(k => ReviToDWG_App.rm.GetString(k)), msgs);
            Assert.Equal(before, new[] { File.ReadAllText(settings), File.ReadAllText(assignments) });
            // Only the two starting configuration folders remain, sorted by name, so neither
            // refused name created a folder.
            Assert.Equal(new[] { "AIA", "ON_6240_4" }, Directory.GetDirectories(Cfg).Select(Path.GetFileName).OrderBy(n => n));
        }

        // Exchange: a configuration exported to a new exchange folder and imported into a second
        // base folder brings its layer standard, with the files of its folder's subfolder;
        // exported again from there into another new folder (the earlier folder's lists must
        // not stay) it carries that standard once more.
        [Fact]
        public void ExportThenImportIntoSecondBaseFolderBringsLayerStandard()
        {
            Start();
            // Exch gets the standard ExchStd. A file in a nested subfolder of that standard's
            // folder checks that the folder is copied recursively.
            AddConfigWithOwnLayerStandard("Exch", "ExchStd");
            string subFile = Path.Combine("LayerStandards", "ExchStd", "Sub", "Values_Extra.csv");
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(BaseDir, subFile)));
            File.WriteAllText(Path.Combine(BaseDir, subFile), "Value:string\nX\n");
            ConfigExpImp dlg = OpenExchange();
            string exch = NewExchangeFolder(dlg);
            List<string> msgs = Export(dlg, "Exch");
            dlg.Close();
            // The joined messages become the failure text, so a failed export shows what the
            // dialog reported.
            Assert.True(File.Exists(Path.Combine(exch, "LayerStandards", "ExchStd.csv")), string.Join(" | ", msgs));
            Assert.True(File.Exists(Path.Combine(exch, subFile)));
            Assert.Equal("ExchStd", ConfigRow(exch, "Exch")["LayerStandard"].ToString());

            // The first base folder is kept for comparing files later. The second Start gives a
            // new base folder in which ExchStd does not exist yet, as the next line asserts.
            string firstBase = BaseDir;
            Start();
            Assert.False(File.Exists(Path.Combine(BaseDir, "LayerStandards", "ExchStd.csv")));
            dlg = OpenExchange();
            // The exchange folder returned earlier (parent\RevitToDWG) is chosen as the import
            // source through the browser.
            WithDialogs(() => Call(dlg, "butSelDir_Click", dlg, EventArgs.Empty), f => ChooseFolder(f, exch), dlg);
            // This list shows the configurations in the exchange folder, and Exch is picked there
            // for import.
            Get<ListBox>(dlg, "listBox2").SelectedItem = "Exch";
            msgs = WithDialogs(() => Get<Button>(dlg, "butImp").PerformClick(), null, dlg);

            Assert.True(dlg.bNewConfigsAdded);
            // The imported standard must match the first base folder's file exactly, and the
            // configuration's row, the nested file and its folder must all arrive in the second
            // base folder.
            Assert.Equal(File.ReadAllText(Path.Combine(firstBase, "LayerStandards", "ExchStd.csv")),
                         File.ReadAllText(Path.Combine(BaseDir, "LayerStandards", "ExchStd.csv")));
            Assert.Equal("ExchStd", ConfigRow(BaseDir, "Exch")["LayerStandard"].ToString());
            Assert.True(File.Exists(Path.Combine(BaseDir, subFile)));
            Assert.True(Directory.Exists(Path.Combine(Cfg, "Exch")));

            // Exporting again from the same dialog into a new folder checks that the standard and
            // the row land in exch2.
            string exch2 = NewExchangeFolder(dlg);
            msgs = Export(dlg, "Exch");
            dlg.Close();
            Assert.True(File.Exists(Path.Combine(exch2, "LayerStandards", "ExchStd.csv")), string.Join(" | ", msgs));
            Assert.NotNull(ConfigRow(exch2, "Exch"));
        }

        // Exchange: after deleting a configuration, exporting one listed after it takes its own
        // layer standard, not the deleted one's.
        [Fact]
        public void DeletingConfigurationLeavesOthersLayerStandardsRight()
        {
            Start();
            ReviToDWG_App.configManager.createNewConfig("D1", null, "AIA");
            AddConfigWithOwnLayerStandard("D2", "D2Std");
            // D1 keeps AIA's standard, and its name is captured now because D1's row is gone after
            // the deletion.
            string d1Std = ConfigRow(BaseDir, "D1")["LayerStandard"].ToString();
            ConfigExpImp dlg = OpenExchange();
            string exch = NewExchangeFolder(dlg);

            Get<ListBox>(dlg, "listBox1").SelectedItem = "D1";
            // Every form shown during the deletion, such as a confirmation, is answered Yes.
            WithDialogs(() => Get<Button>(dlg, "butDelCfg").PerformClick(), f => f.DialogResult = DialogResult.Yes, dlg);
            Assert.Null(ConfigRow(BaseDir, "D1"));
            Assert.False(Directory.Exists(Path.Combine(Cfg, "D1")));

            // Exporting D2 must bring D2Std and not the standard recorded for D1.
            Export(dlg, "D2");
            dlg.Close();
            Assert.True(File.Exists(Path.Combine(exch, "LayerStandards", "D2Std.csv")));
            Assert.False(File.Exists(Path.Combine(exch, "LayerStandards", d1Std + ".csv")));
        }

        // Exchange: after deleting a configuration from the exchange folder, importing one listed
        // after it there brings its own layer standard, not the deleted one's.
        [Fact]
        public void DeletingExchangeConfigurationLeavesOthersLayerStandardsRight()
        {
            Start();
            ReviToDWG_App.configManager.createNewConfig("E1", null, "AIA");
            AddConfigWithOwnLayerStandard("E2", "E2Std");
            ConfigExpImp dlg = OpenExchange();
            string exch = NewExchangeFolder(dlg);
            // Both configurations are exported into the same exchange folder, so both are listed
            // there.
            Export(dlg, "E1");
            Export(dlg, "E2");

            // Deleting with an entry of the exchange list selected removes the row from the
            // exchange folder's ConfigSettings.csv.
            Get<ListBox>(dlg, "listBox2").SelectedItem = "E1";
            WithDialogs(() => Get<Button>(dlg, "butDelCfg").PerformClick(), f => f.DialogResult = DialogResult.Yes, dlg);
            Assert.Null(ConfigRow(exch, "E1"));

            // Removing E2Std.csv from the base folder means the import is the only way for it to
            // appear again. Each form shown during the import is answered Yes.
            string std = Path.Combine(BaseDir, "LayerStandards", "E2Std.csv");
            File.Delete(std);
            Get<ListBox>(dlg, "listBox2").SelectedItem = "E2";
            WithDialogs(() => Get<Button>(dlg, "butImp").PerformClick(), f => f.DialogResult = DialogResult.Yes, dlg);
            dlg.Close();
            Assert.True(File.Exists(std));
        }

        // DWG names of the sample sheet set after the rule "sheet number, '_', view parameter
        // Title on Sheet" (the sheet has no such parameter, the section has no sheet number);
        // the rule is saved; two equal names in the list dialog are refused.
        [Fact]
        public void NameRuleGivesSheetSetNamesAndListRefusesDuplicate()
        {
            Start();
            ExportDlg exp = OpenExportDlg();
            // Views mode with the view list "Plans and Sections" gives the sheet and the section
            // that the names below are checked for.
            Get<RadioButton>(exp, "radioViews").Checked = true;
            WithDialogs(() => Get<ComboBox>(exp, "comboViewLists").SelectedItem = "Plans and Sections", null, exp);

            // In the name rule dialog only the sheet number and the view parameter "Title on
            // Sheet" are used, with "_" as delimiter; the other forms are closed.
            WithDialogs(() => Call(exp, "btnName_Click", exp, EventArgs.Empty), f =>
            {
                if (!(f is AutomaticName a)) { f.Close(); return; }
                Get<CheckBox>(a, "checkRevitModel").Checked = false;
                Get<CheckBox>(a, "checkSheetNr").Checked = true;
                Get<CheckBox>(a, "checkViewName").Checked = false;
                Get<ComboBox>(a, "comboParameters").SelectedItem = "Title on Sheet";
                Get<TextBox>(a, "textDel3").Text = "_";
                Get<Button>(a, "butOK").PerformClick();
            }, exp);

            // The export dialog's private name table is read by field name and keyed by element
            // id: 20 is the sheet, 11 the section.
            var names = Get<Dictionary<ElementId, string>>(exp, "dwgNamesDictForList");
            Assert.Equal("A101_.dwg", names[new ElementId(20)]);
            Assert.Equal("Section A-A.dwg", names[new ElementId(11)]);
            // The saved rule is checked as the exact text that the registry stores.
            Assert.Equal("~2NP_Title on Sheet", ReviToDWG_App.registry.getDwgNameRule());

            // Both rows get the same DWG name. The OK click runs from the dialog's own message
            // loop, and stayedOpen records whether the refused OK left the dialog visible before
            // it is closed explicitly.
            bool stayedOpen = false;
            List<string> msgs = new List<string>();
            WithDialogs(() => Call(exp, "butForList_Click", exp, EventArgs.Empty), f =>
            {
                if (!(f is DwgListEditDlg d)) { msgs.Add(MsgText(f)); f.Close(); return; }
                DataGridView dgv = Get<DataGridView>(d, "dgv");
                dgv.Rows[0].Cells[1].Value = "same.dwg";
                dgv.Rows[1].Cells[1].Value = "same.dwg";
                // Clicked from the dialog's own loop, so that the watcher can close the message box.
                d.BeginInvoke((Action)(() =>
                {
                    Get<Button>(d, "butOK").PerformClick();
                    stayedOpen = d.Visible;
                    d.Close();
                }));
            }, exp);
            // The collected message must be the duplicate message for "same.dwg". The sheet's name
            // in the export dialog's table is unchanged, so the refused list changes nothing.
            Assert.Contains(Res("DWGNAME_DUPLICATE", "same.dwg"), msgs);
            Assert.True(stayedOpen);
            Assert.Equal("A101_.dwg", names[new ElementId(20)]);
            exp.Close();
        }

        // A cancelled name rule dialog leaves the rule and the current view's DWG name as they were.
        [Fact]
        public void CancelledNameRuleLeavesRuleAndName()
        {
            Start();
            ExportDlg exp = OpenExportDlg();
            // The rule and the name shown before are captured for the comparison after Cancel.
            string rule = ReviToDWG_App.registry.getDwgNameRule(), name = Get<RichTextBox>(exp, "richTextDwgName").Text;
            WithDialogs(() => Call(exp, "btnName_Click", exp, EventArgs.Empty), f =>
            {
                if (!(f is AutomaticName a)) { f.Close(); return; }
                // The view-name box is flipped so that the dialog holds a change that Cancel must
                // discard.
                Get<CheckBox>(a, "checkViewName").Checked = !Get<CheckBox>(a, "checkViewName").Checked;
                Get<Button>(a, "butCancel").PerformClick();
            }, exp);
            Assert.Equal(rule, ReviToDWG_App.registry.getDwgNameRule());
            Assert.Equal(name, Get<RichTextBox>(exp, "richTextDwgName").Text);
            exp.Close();
        }

        // Composed tag: two parameters with prefix, suffix, blanks (one a length with its unit
        // format) are saved to ComplexTags.xml and shown again after a reload.
        [Fact]
        public void ComposedTagDefinitionIsSavedAndReadBack()
        {
            Start();
            Document doc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document;
            Category doors = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Doors);
            string inst = ReviToDWG_App.rm.GetString("PREFIX_INSTANCE", ReviToDWG_App.GetCulture());
            string type = ReviToDWG_App.rm.GetString("PREFIX_TYPE", ReviToDWG_App.GetCulture());
            PPUtils.getParametersList(doors, null, out List<string> pars, true, true, "", doc, inst, type, "");
            // Reset followed by init reads the composed tag data again from the current
            // configuration folder, so the test starts from what is on disk; AddTag gives a new
            // tag id for doors.
            ComplexDefsUtils.resetComplexDefsData();
            ComplexDefsUtils.initComplexDefsData(ReviToDWG_App.configManager.getCurConfigDir(), ReviToDWG_App.rm, ReviToDWG_App.GetCulture());
            int tagId = ComplexDefsUtils.AddTag((int)BuiltInCategory.OST_Doors).id;

            ComplexTagDlg dlg = new ComplexTagDlg { tagId = tagId, catId = (int)BuiltInCategory.OST_Doors, dbDoc = doc };
            DialogResult result = DialogResult.None;
            WithDialogs(() => result = dlg.ShowDialog(), f =>
            {
                if (f != dlg) { f.Close(); return; }
                DataGridView dgv = Get<DataGridView>(dlg, "dgv");
                string[] names = { inst + "Mark", type + "Width" };
                for (int i = 0; i < names.Length; i++)
                {
                    dgv.Rows.Add();
                    dgv.Rows[i].Cells[0].Value = names[i];
                    // The row is filled for its parameter first. Blanks, prefix and suffix are set
                    // after this call, so any values it writes into those cells are replaced by
                    // the test's values: row 0 gets 1, "<0", "0>" and row 1 gets 2, "<1", "1>".
                    Call(dlg, "getFormatOptinsForParAndFillRow", names[i], null, i);
                    dgv.Rows[i].Cells[1].Value = i + 1;
                    dgv.Rows[i].Cells[2].Value = "<" + i;
                    dgv.Rows[i].Cells[3].Value = i + ">";
                }
                Get<Button>(dlg, "butSave").PerformClick();
            });
            Assert.Equal(DialogResult.OK, result);
            Assert.True(dlg.definitionsModified);
            // saveDict runs only when the data is marked modified; it writes what is read back
            // below.
            if (ComplexDefsUtils.getModified()) ComplexDefsUtils.saveDict();

            // A second reset and init reload from the file, so the checks below see what was saved
            // and not what is held in memory.
            ComplexDefsUtils.resetComplexDefsData();
            ComplexDefsUtils.initComplexDefsData(ReviToDWG_App.configManager.getCurConfigDir(), ReviToDWG_App.rm, ReviToDWG_App.GetCulture());
            List<ComplexTags_TagDef> defs = ComplexDefsUtils.getTagDef(tagId);
            Assert.Equal(new[] { inst + "Mark", type + "Width" }, defs.Select(d => d.ParName));
            Assert.Equal(new[] { 1, 2 }, defs.Select(d => d.Blanks));
            Assert.Equal(new[] { "<0", "<1" }, defs.Select(d => d.Prefix));
            Assert.Equal(new[] { "0>", "1>" }, defs.Select(d => d.Suffix));
            // The length parameter Width took the millimetre unit id from the document's format
            // when its row was filled.
            Assert.Equal("autodesk.unit.unit:millimeters-1.0.1", defs[1].forgeIdUnitString);

            dlg = new ComplexTagDlg { tagId = tagId, catId = (int)BuiltInCategory.OST_Doors, dbDoc = doc };
            List<string> shown = new List<string>();
            WithDialogs(() => dlg.ShowDialog(), f =>
            {
                if (f != dlg) { f.Close(); return; }
                // The new row is skipped, and each stored row is read as
                // "parameter|prefix|suffix".
                foreach (DataGridViewRow r in Get<DataGridView>(dlg, "dgv").Rows)
                    if (!r.IsNewRow) shown.Add(r.Cells[0].Value + "|" + r.Cells[2].Value + "|" + r.Cells[3].Value);
                Get<Button>(dlg, "butCancel").PerformClick();
            });
            Assert.Equal(new[] { inst + "Mark|<0|0>", type + "Width|<1|1>" }, shown);
        }

        // Composed tag rows: opening and closing the list of a stored row on its own parameter
        // keeps the row's blanks and format; a parameter picked by keyboard in the new row
        // (End: the last, a length) fills that row with the document's format.
        [Fact]
        public void ComposedTagRowIsFilledOnlyForAnotherParameter()
        {
            Start();
            Document doc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document;
            string type = ReviToDWG_App.rm.GetString("PREFIX_TYPE", ReviToDWG_App.GetCulture());
            PPUtils.getParametersList(doc.Settings.Categories.get_Item(BuiltInCategory.OST_Doors), null, out List<string> pars, true, true, "", doc, "I:", type, "");
            ComplexDefsUtils.resetComplexDefsData();
            ComplexDefsUtils.initComplexDefsData(ReviToDWG_App.configManager.getCurConfigDir(), ReviToDWG_App.rm, ReviToDWG_App.GetCulture());
            int tagId = ComplexDefsUtils.AddTag((int)BuiltInCategory.OST_Doors).id;
            // The stored row: Width with 3 blanks, prefix "W=", centimetres, accuracy 0.5 and both
            // flags true; this dialog must leave it as it is.
            ComplexDefsUtils.updateTagDef(tagId, new List<ComplexTags_TagDef> {
                new ComplexTags_TagDef(0, tagId, type + "Width", 3, "W=", "", "autodesk.unit.unit:centimeters-1.0.1", true, true, 0.5, true) });

            ComplexTagDlg dlg = new ComplexTagDlg { tagId = tagId, catId = (int)BuiltInCategory.OST_Doors, dbDoc = doc };
            DialogResult result = DialogResult.None;
            string error = null;
            WithDialogs(() => result = dlg.ShowDialog(), f =>
            {
                if (f != dlg) { f.Close(); return; }
                DataGridView dgv = Get<DataGridView>(dlg, "dgv");
                try
                {
                    // The drop-down of the stored row is opened and closed on its own parameter,
                    // which must not refill the row.
                    dgv.CurrentCell = dgv.Rows[0].Cells[0];
                    dgv.BeginEdit(true);
                    ((ComboBox)dgv.EditingControl).DroppedDown = true;
                    ((ComboBox)dgv.EditingControl).DroppedDown = false;
                    dgv.EndEdit();
                    // In the new row, End selects the last entry of the editing combo box, the
                    // length parameter that must be filled with the document's format.
                    dgv.CurrentCell = dgv.Rows[dgv.NewRowIndex].Cells[0];
                    dgv.BeginEdit(true);
                    Call(dgv.EditingControl, "OnKeyDown", new KeyEventArgs(Keys.End));
                    dgv.EndEdit();
                    Get<Button>(dlg, "butSave").PerformClick();
                }
                catch (Exception e) { error = e.ToString(); dlg.Close(); }
            });
            Assert.Null(error);
            Assert.Equal(DialogResult.OK, result);
            // Each definition is reduced to one text; the unit id
            // "autodesk.unit.unit:centimeters-1.0.1" split at ':' and '-' gives "centimeters" at
            // index 1. The expected second row has 1 blank, an empty prefix, millimetres, accuracy
            // 1 and both flags false.
            Assert.Equal(new[] { "3 W= centimeters 0.5 True True", "1  millimeters 1 False False" },
                ComplexDefsUtils.getTagDef(tagId).Select(d => d.Blanks + " " + d.Prefix + " " + d.forgeIdUnitString.Split(':', '-')[1] + " " + d.Accuracy + " " + d.showUnitSymbol + " " + d.suppressZeroes));
        }

        // A save of the composed tags that fails (ComplexTags.xml cannot be written) leaves the
        // names as shown, so the next save keeps an instance parameter an instance parameter.
        [Fact]
        public void ComposedTagNamesSurviveAFailedSave()
        {
            Start();
            string inst = ReviToDWG_App.rm.GetString("PREFIX_INSTANCE", ReviToDWG_App.GetCulture());
            string file = ReviToDWG_App.configManager.getCurConfigDir() + "ComplexTags.xml";
            ComplexDefsUtils.resetComplexDefsData();
            ComplexDefsUtils.initComplexDefsData(ReviToDWG_App.configManager.getCurConfigDir(), ReviToDWG_App.rm, ReviToDWG_App.GetCulture());
            int tagId = ComplexDefsUtils.AddTag((int)BuiltInCategory.OST_Doors).id;
            ComplexDefsUtils.updateTagDef(tagId, new List<ComplexTags_TagDef> { new ComplexTags_TagDef(0, tagId, inst + "Mark", 1, "", "", "", false, false, 1, false) });
            // A folder put where ComplexTags.xml belongs makes the write fail. After the folder is
            // removed, the next saveDict must still write the names as they were.
            File.Delete(file);
            Directory.CreateDirectory(file);
            Assert.ThrowsAny<Exception>(() => ComplexDefsUtils.saveDict());
            Directory.Delete(file);
            ComplexDefsUtils.saveDict();

            ComplexDefsUtils.resetComplexDefsData();
            ComplexDefsUtils.initComplexDefsData(ReviToDWG_App.configManager.getCurConfigDir(), ReviToDWG_App.rm, ReviToDWG_App.GetCulture());
            // After a reload the parameter still carries the instance prefix.
            Assert.Equal(new[] { inst + "Mark" }, ComplexDefsUtils.getTagDef(tagId).Select(d => d.ParName));
        }
    }
}
