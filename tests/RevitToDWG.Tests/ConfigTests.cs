using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Xunit;
using Acad = Autodesk.AutoCAD.DatabaseServices;

namespace RevitToDWG.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// A first start on an empty base folder installs the default data and reads it: the
        /// registry's configuration "AIA" is found with its layer standard and layer assignment.
        /// </summary>
        [Fact]
        public void FirstStartInstallsAndReadsDefaultConfiguration()
        {
            TestHost.Start();
            Assert.True(File.Exists(Path.Combine(TestHost.BaseDir, "Configurations", "ConfigSettings.csv")));
            Assert.True(Directory.Exists(Path.Combine(TestHost.BaseDir, "Block_DWGS")));
            ConfigSettings cs = ReviToDWG_App.configManager.GetCurSetting();
            Assert.NotNull(cs);
            Assert.Equal("AIA", cs.getName());
            LayerStandard lstd = ReviToDWG_App.configManager.getCurrentLayerStandard();
            Assert.NotNull(lstd);
            Assert.Equal(4, lstd.getComponentsCount());
            Assert.True(cs.readLayerAssignmentFile());
            Assert.Contains(cs.getLayerAssignment().getDataTable().Rows.Cast<DataRow>(), r => (int)r["CatID"] == -2000011 && r["Layer"].ToString() == "A-WALL-?");
        }

        /// <summary>
        /// The general settings dialog saves the configuration (OK → UpdateSettingsToFile); a new
        /// start reads the values back, those packed into iMultiFlag and the annotation defaults
        /// included, and the dialog shows them again.
        /// </summary>
        [Fact]
        public void GeneralSettingsSavedAreReadAfterNewStart()
        {
            TestHost.Start();
            GeneralSettings dlg = new GeneralSettings();
            TestHost.Get<CheckBox>(dlg, "checkExportSpaces").Checked = true;
            TestHost.Get<TextBox>(dlg, "textLayerSpacePoly").Text = "A-AREA-PLIN-?";
            TestHost.Get<TextBox>(dlg, "textColSpacePoly").Text = "41";
            TestHost.Get<TextBox>(dlg, "textColSubPoly").Text = "2";
            TestHost.Get<CheckBox>(dlg, "checkXrefs").Checked = true;
            TestHost.Get<CheckBox>(dlg, "checkShared").Checked = true;
            TestHost.Get<CheckBox>(dlg, "checkSpacePos").Checked = true;
            TestHost.Get<CheckBox>(dlg, "checkRvtLinks").Checked = true;
            TestHost.Get<ComboBox>(dlg, "comboAcadVers").Text = "AutoCAD 2018";
            TestHost.Get<CheckBox>(dlg, "checkRevitGraphicsDafeult").Checked = true;
            TestHost.Get<ComboBox>(dlg, "comboUnassignedAttsDefault").SelectedIndex = 2;
            List<string> seen = TestHost.WithDialogs(() => TestHost.Call(dlg, "butOK_Click", null, System.EventArgs.Empty));
            Assert.Empty(seen);
            Assert.True(dlg.changes);

            ReviToDWG_App.log?.Close();
            new ReviToDWG_App().OnStartup(new Autodesk.Revit.UI.UIControlledApplication(TestHost.Doc));
            ConfigSettings cs = ReviToDWG_App.configManager.GetCurSetting();
            Assert.True(cs.getExportSpaces());
            Assert.Equal("A-AREA-PLIN-?", cs.getLayerSpace());
            Assert.Equal(41, cs.getColLayerSpace());
            Assert.True(cs.getbDoCreateXrefs());
            Assert.Equal(28, cs.getAutoCADVersion());
            Assert.True(cs.getSharedCoordinates());
            Assert.True(cs.getUpdateSpaceTagPosition());
            Assert.True(cs.getPostProcessRevitLinks());
            GeneralSettings again = new GeneralSettings();
            Assert.Equal("AutoCAD 2018", TestHost.Get<ComboBox>(again, "comboAcadVers").Text);
            Assert.True(TestHost.Get<CheckBox>(again, "checkShared").Checked);
            Assert.True(TestHost.Get<CheckBox>(again, "checkRevitGraphicsDafeult").Checked);
            Assert.False(TestHost.Get<CheckBox>(again, "checkAttPosDefault").Checked);
            Assert.Equal(2, TestHost.Get<ComboBox>(again, "comboUnassignedAttsDefault").SelectedIndex);
        }

        /// <summary>
        /// The export's layer names (PPUtils.buildFinalLayerName as ExportDlg calls it): the value
        /// of the per-export component replaces its wildcard, an unchecked one ("") is left out
        /// with its delimiter; a fixed-size component keeps its fill. The configuration dialog's
        /// decomposeLayer/composeLayerName give the stored name back.
        /// </summary>
        [Fact]
        public void LayerNameTakesExportValuesAfterTheStandard()
        {
            TestHost.Start();
            Category walls = TestHost.Doc.Settings.Categories.get_Item(BuiltInCategory.OST_Walls);
            LayerStandard aia = ReviToDWG_App.configManager.getLayerStandard("AIA");
            LayerStandard on = ReviToDWG_App.configManager.getLayerStandard("ON_6240_4");
            List<int> status = new List<int> { 3 };

            Assert.Equal("A-WALL-N", PPUtils.buildFinalLayerName(aia, "A-WALL-?", status, new List<string> { "N" }, walls));
            Assert.Equal("A-WALL-FULL-N", PPUtils.buildFinalLayerName(aia, "A-WALL-FULL-?", status, new List<string> { "N" }, walls));
            Assert.Equal("A-WALL", PPUtils.buildFinalLayerName(aia, "A-WALL-?", status, new List<string> { "" }, walls));
            Assert.Equal("A_WAND-SCHNITT-B", PPUtils.buildFinalLayerName(on, "A_WAND-SCHNITT-?", status, new List<string> { "B" }, walls));

            foreach (string name in new[] { "A-WALL-?", "A-WALL-FULL-?" })
            {
                List<string> values;
                List<int> lengths;
                aia.decomposeLayer(name, walls, out values, out lengths);
                Assert.Equal(name, aia.composeLayerName(values, lengths, walls));
            }
            List<string> v;
            List<int> l;
            on.decomposeLayer("A_WAND-?", walls, out v, out l);
            Assert.Equal(new[] { "A", "WAND", "", "?" }, v);
            Assert.Equal("A_WAND-?", on.composeLayerName(v, l, walls));
        }

        /// <summary>
        /// The post-processing's entry for an element: its type's entry before its family's
        /// before its category's.
        /// </summary>
        [Fact]
        public void OverrideEntryOfTypeBeatsFamilyBeatsCategory()
        {
            TestHost.Start();
            Element door = TestHost.Doc.GetElement(new ElementId(1101));
            Dictionary<string, postProcessingElementsInfo> elems = new Dictionary<string, postProcessingElementsInfo>();
            foreach (string[] e in new[] { new[] { "", "" }, new[] { "Single-Flush", "" }, new[] { "Single-Flush", "0915 x 2134mm" }, new[] { "Single-Flush", "0813 x 2134mm" }, new[] { "Double", "" } })
                elems.Add("-2000023_" + e[0] + "_" + e[1], new postProcessingElementsInfo(new postProcessingElements { CatIdIntVal = -2000023, FamilyName = e[0], typeName = e[1] }));
            List<postProcessingInfo> ppList = new List<postProcessingInfo>();

            Assert.Equal("-2000023_Single-Flush_0915 x 2134mm", PPUtils.checkIfPassesOverridesDef(door, elems, ppList));
            elems.Remove("-2000023_Single-Flush_0915 x 2134mm");
            Assert.Equal("-2000023_Single-Flush_", PPUtils.checkIfPassesOverridesDef(door, elems, ppList));
            elems.Remove("-2000023_Single-Flush_");
            Assert.Equal("-2000023__", PPUtils.checkIfPassesOverridesDef(door, elems, ppList));
            elems.Remove("-2000023__");
            Assert.Equal("", PPUtils.checkIfPassesOverridesDef(door, elems, ppList));
        }

        /// <summary>
        /// A configuration name without a row gives no settings (the export dialog then reports
        /// KONF_NOT_FOUND), and no layer standard.
        /// </summary>
        [Fact]
        public void UnknownConfigurationHasNoSettings()
        {
            TestHost.Start();
            ReviToDWG_App.configManager.setCurrentConfigName("NoSuchConfig");
            Assert.Null(ReviToDWG_App.configManager.GetCurSetting());
            Assert.Null(ReviToDWG_App.configManager.getCurrentLayerStandard());
            Assert.False(ReviToDWG_App.configManager.checkCurrentConfig());
        }

        /// <summary>
        /// A CSV file with a typed header keeps its column types and values through a write and a
        /// read, also under a culture with a decimal comma.
        /// </summary>
        [Fact]
        public void CsvWithTypedHeaderRoundTrip()
        {
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                string path = Path.Combine(Path.GetTempPath(), "rtd-csv-" + System.Guid.NewGuid().ToString("N") + ".csv");
                File.WriteAllText(path, "catId:int;BlockName:string;bModifyBlock:bool;scaleX:double\n-2000023;Tür 1;True;0.5\n7;\"a;b\";False;-12.25\n");
                DataTable t;
                Assert.True(Utils.CreateTableFromCSV(path, out t));
                Assert.True(Utils.CreateCSV_FromTable(t, path));
                Assert.True(Utils.CreateTableFromCSV(path, out t));
                Assert.Equal(new[] { typeof(int), typeof(string), typeof(bool), typeof(double) }, t.Columns.Cast<DataColumn>().Select(c => c.DataType));
                Assert.Equal(new object[] { -2000023, "Tür 1", true, 0.5 }, t.Rows[0].ItemArray);
                Assert.Equal(new object[] { 7, "a;b", false, -12.25 }, t.Rows[1].ItemArray);
                Assert.False(Utils.CreateTableFromCSV(path + ".missing", out t));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }
        }

        /// <summary>
        /// A parameter-to-attribute grid (as the door/window tab fills and saves it) keeps the
        /// delimiter ";" and a complex definition's tag id through its CSV file.
        /// </summary>
        [Fact]
        public void AssignmentGridKeepsSemicolonDelimiter()
        {
            string path = Path.Combine(Path.GetTempPath(), "rtd-pars-" + System.Guid.NewGuid().ToString("N") + ".csv");
            List<List<string>> choices = new List<List<string>>
            {
                new List<string> { "@:Complex Def.", "Mark", "Width" },
                new List<string> { " ", ",", ";", "/", "_", "-" },
                new List<string> { "Mark", "Width" },
                new List<string> { "TAG", "W" },
            };
            List<string> headers = new List<string> { "Parameter", "Del", "Parameter2", "Attribute" };
            List<string> unused = new List<string>();
            DataGridView grid = new DataGridView();
            Assert.True(Utils.FillComboBoxGrid(ref grid, choices, null, ref unused, true));
            string[][] rows = { new[] { "Mark", ";", "Width", "TAG" }, new[] { "@:Complex Def.", " ", "5", "W" } };
            foreach (string[] row in rows)
            {
                int i = grid.Rows.Add();
                if (row[0].StartsWith("@")) ((DataGridViewComboBoxCell)grid.Rows[i].Cells[2]).Items.Add(row[2]);
                for (int c = 0; c < 4; c++) grid.Rows[i].Cells[c].Value = row[c];
            }
            Utils.saveAssignments(headers, ref grid, path, ref unused, false);

            DataTable t;
            Assert.True(Utils.CreateTableFromCSV(path, out t));
            Assert.True(Utils.FillComboBoxGrid(ref grid, choices, t, ref unused, true));
            Assert.Empty(unused);
            for (int r = 0; r < rows.Length; r++)
                Assert.Equal(rows[r], Enumerable.Range(0, 4).Select(c => grid.Rows[r].Cells[c].Value.ToString()));
        }

        /// <summary>
        /// A configuration created from the host's DWG export setup (the export dialog's "new
        /// configuration") uses that setup and takes its layer table as layer assignment.
        /// </summary>
        [Fact]
        public void NewConfigurationFromExportSetupTakesItsLayerTable()
        {
            TestHost.Start();
            ExportDlg parent = new ExportDlg();
            ExpConfigCreate dlg = new ExpConfigCreate(parent);
            TestHost.Get<TextBox>(dlg, "textBoxNewConfig").Text = "FromSetup";
            TestHost.Get<RadioButton>(dlg, "radioFrmExportSetting").Checked = true;
            TestHost.Get<ComboBox>(dlg, "comboRevitSettings").Text = "Standard";
            TestHost.Get<CheckBox>(dlg, "checkBoxActivate").Checked = true;
            TestHost.Call(dlg, "butCreateConfig_Click", null, System.EventArgs.Empty);

            ConfigSettings cs = ReviToDWG_App.configManager.GetCurSetting();
            Assert.Equal("FromSetup", cs.getName());
            Assert.Equal("Standard", cs.getExpSettingName());
            Assert.Equal("AIA", cs.getLayerStandardName());
            Assert.True(cs.readLayerAssignmentFile());
            List<string> rows = cs.getLayerAssignment().getDataTable().Rows.Cast<DataRow>().Select(r => string.Join(";", r.ItemArray)).ToList();
            Assert.Contains("-2000011;-1;0;A-WALL;A-WALL-CUT;2;1", rows);
            Assert.Contains("1000010;-1;0;A-DOOR-SWNG;A-DOOR-SWNG;3;3", rows);
            Assert.Contains("-2000460;-1;1;A-DOOR-IDEN;A-DOOR-IDEN;7;7", rows);
            Assert.True(File.Exists(ReviToDWG_App.configManager.getCurConfigDir() + "Door_Win_Settings.csv"));
        }
        /// <summary>Answers a message box with the button of that text; returns the forms seen.</summary>
        static List<string> Answer(System.Action action, string button, Form keep) =>
            TestHost.WithDialogs(action, f => TestHost.AllControls(f).OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick(), keep);

        /// <summary>
        /// A configuration chosen in the export dialog's combo becomes the current one; saved to
        /// the registry as the export saves it, a new start reads it with its layer standard.
        /// </summary>
        [Fact]
        public void ConfigurationChosenInExportDialogIsCurrentAfterNewStart()
        {
            TestHost.Start();
            ExportDlg dlg = TestHost.OpenExportDlg();
            List<string> seen = TestHost.WithDialogs(() => TestHost.Get<ComboBox>(dlg, "comboConfigs").SelectedItem = "ON_6240_4", null, dlg);
            Assert.Empty(seen);
            Assert.Equal("ON_6240_4", ReviToDWG_App.configManager.getCurrentConfigName());
            Assert.True(ReviToDWG_App.configManager.checkCurrentConfig());
            ReviToDWG_App.registry.SaveCurConfig();
            dlg.Close();

            ReviToDWG_App.log?.Close();
            new ReviToDWG_App().OnStartup(new Autodesk.Revit.UI.UIControlledApplication(TestHost.Doc));
            Assert.Equal("ON_6240_4", ReviToDWG_App.configManager.GetCurSetting().getName());
            Assert.Equal("Fach", ReviToDWG_App.configManager.getCurrentLayerStandard().getComponent(0).getComponentName());
        }

        /// <summary>
        /// A configuration whose folder is missing, chosen in the export dialog: answered No, the
        /// current configuration stays; answered Yes, the folder is created and it becomes current.
        /// </summary>
        [Fact]
        public void MissingConfigurationFolderIsCreatedOnlyWhenConfirmed()
        {
            TestHost.Start();
            string dir = Path.Combine(TestHost.BaseDir, "Configurations", "ON_6240_4");
            Directory.Delete(dir, true);
            ExportDlg dlg = TestHost.OpenExportDlg();
            ComboBox combo = TestHost.Get<ComboBox>(dlg, "comboConfigs");
            Assert.False(ReviToDWG_App.configManager.checkConfigDir("ON_6240_4"));

            List<string> seen = Answer(() => combo.SelectedItem = "ON_6240_4", "No", dlg);
            Assert.Single(seen);
            Assert.Equal("AIA", combo.Text);
            Assert.Equal("AIA", ReviToDWG_App.configManager.getCurrentConfigName());
            Assert.False(Directory.Exists(dir));

            seen = Answer(() => combo.SelectedItem = "ON_6240_4", "Yes", dlg);
            Assert.Single(seen);
            Assert.True(Directory.Exists(dir));
            Assert.Equal("ON_6240_4", ReviToDWG_App.configManager.getCurrentConfigName());
            Assert.True(ReviToDWG_App.configManager.checkCurrentConfig());
            dlg.Close();
        }

        /// <summary>
        /// The key filters as the dialogs attach them: the layer standard dialog filters by the
        /// grid column (delimiter: layer name characters, length: digits, component: file name
        /// characters); a new configuration's name takes no path separator.
        /// </summary>
        [Fact]
        public void KeyFiltersRefuseWhatTheFieldCannotHold()
        {
            TestHost.Start();
            LayerStdDlg lsd = new LayerStdDlg(ReviToDWG_App.configManager.getCurrentLayerStandard(), false);
            lsd.Show();
            Application.DoEvents();
            DataGridView dgv = TestHost.Get<DataGridView>(lsd, "dgv");
            System.Func<LayerStdDlg.dlgcols, char, bool> refused = (col, c) =>
            {
                dgv.CurrentCell = dgv.Rows[0].Cells[(int)col];
                dgv.Focus();
                KeyPressEventArgs e = new KeyPressEventArgs(c);
                TestHost.Call(lsd, "dlg_KeyPress", lsd, e);
                return e.Handled;
            };
            Assert.Equal(new[] { false, true, true, false }, new[] { '-', ';', '?', '\b' }.Select(c => refused(LayerStdDlg.dlgcols.Delimiter, c)));
            Assert.Equal(new[] { false, true, true }, new[] { '7', 'a', '-' }.Select(c => refused(LayerStdDlg.dlgcols.Length, c)));
            Assert.Equal(new[] { false, false, true, true }, new[] { 'K', '-', '/', '*' }.Select(c => refused(LayerStdDlg.dlgcols.Component, c)));
            lsd.Close();

            ExpConfigCreate dlg = new ExpConfigCreate(new ExportDlg());
            TextBox name = TestHost.Get<TextBox>(dlg, "textBoxNewConfig");
            System.Func<char, bool> nameRefused = c =>
            {
                KeyPressEventArgs e = new KeyPressEventArgs(c);
                TestHost.Call(name, "OnKeyPress", e);
                return e.Handled;
            };
            Assert.Equal(new[] { false, false, true, true, true }, new[] { 'A', '_', '\\', '/', ':' }.Select(nameRefused));
        }

        /// <summary>
        /// The general settings refuse colours outside 0..255 or not a number, name each in one
        /// message and leave the configuration as it was; 0 and 255 pass.
        /// </summary>
        [Fact]
        public void SpaceColoursOutOfRangeAreRefused()
        {
            TestHost.Start();
            GeneralSettings dlg = new GeneralSettings();
            TestHost.Get<CheckBox>(dlg, "checkExportSpaces").Checked = true;
            TestHost.Get<TextBox>(dlg, "textColSpacePoly").Text = "256";
            TestHost.Get<TextBox>(dlg, "textColSubPoly").Text = "x";
            List<string> texts = new List<string>();
            TestHost.WithDialogs(() => TestHost.Call(dlg, "butOK_Click", null, System.EventArgs.Empty), f => { texts.Add(TestHost.MsgText(f)); f.Close(); });
            string Text(string key) => ReviToDWG_App.rm.GetString(key, ReviToDWG_App.GetCulture());
            Assert.Equal(Text("NO_COL_SUB") + "\n" + Text("NO_COL_SPACE") + "\n", Assert.Single(texts));
            Assert.False(dlg.changes);
            Assert.False(ReviToDWG_App.configManager.GetCurSetting().getExportSpaces());

            TestHost.Get<TextBox>(dlg, "textColSpacePoly").Text = "255";
            TestHost.Get<TextBox>(dlg, "textColSubPoly").Text = "0";
            Assert.Empty(TestHost.WithDialogs(() => TestHost.Call(dlg, "butOK_Click", null, System.EventArgs.Empty)));
            Assert.Equal(255, ReviToDWG_App.configManager.GetCurSetting().getColLayerSpace());
            Assert.Equal(0, ReviToDWG_App.configManager.GetCurSetting().getColLayerSub());
        }
        /// <summary>
        /// The annotation tab packs a category's settings (its menu switches, two of them shown
        /// inverted, and the option for unassigned attributes) into the row's flag; the flag is
        /// written to Annotation_Assignments.csv and unpacked into the same settings on reopening.
        /// </summary>
        [Fact]
        public void AnnotationSettingsOfCategoryArePackedAndUnpacked()
        {
            TestHost.Start();
            using (Acad.Database db = new Acad.Database(true, true))
            {
                using (Acad.Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var bt = (Acad.BlockTable)tr.GetObject(db.BlockTableId, Acad.OpenMode.ForWrite);
                    var btr = new Acad.BlockTableRecord { Name = "DOOR_TAG" };
                    bt.Add(btr);
                    tr.AddNewlyCreatedDBObject(btr, true);
                    tr.Commit();
                }
                db.SaveAs(Path.Combine(TestHost.BaseDir, "Block_DWGS", "TEMPLATE.dwg"), Acad.DwgVersion.AC1032);
            }
            ConfigSettings cs = ReviToDWG_App.configManager.GetCurSetting();
            cs.setbDoAnnotations(true);
            cs.setPathTemplateDrawing("TEMPLATE.dwg");
            ReviToDWG_App.configManager.UpdateSettingsToFile();
            string file = ReviToDWG_App.configManager.getCurConfigDir() + "Annotation_Assignments.csv";
            // flag 41: ignore host graphics (bit 0), option 2 (bits 2-3), do not modify the attribute layer (bit 5)
            File.WriteAllLines(file, new[] { "Process:bool;Auto:bool;Category:int;Block:string;AnnoSettingsFlag:int", "True;False;-2000460;DOOR_TAG;41" });

            ExpConfig dlg = OpenAnnotationTab(out ToolStripItemCollection menu, out ComboBox unassigned);
            Assert.Equal(new[] { true, false, false, false, true }, menu.Cast<ToolStripMenuItem>().Take(5).Select(i => i.Checked));
            Assert.Equal(2, unassigned.SelectedIndex);
            foreach (int i in new[] { 0, 1, 2, 4 }) ((ToolStripMenuItem)menu[i]).Checked = !((ToolStripMenuItem)menu[i]).Checked;
            unassigned.SelectedIndex = 1;
            TestHost.WithDialogs(() => TestHost.Get<Button>(dlg, "butApply").PerformClick(), null, dlg);
            dlg.Close();
            DataTable t;
            Assert.True(Utils.CreateTableFromCSV(file, out t));
            // now: host graphics kept, AutoCAD positions, option 1, attribute style, layer kept, not all attributes
            Assert.Equal(2 + 4 + 16 + 32 + 64, t.Rows.Cast<DataRow>().Single(r => (int)r["Category"] == -2000460)["AnnoSettingsFlag"]);

            dlg = OpenAnnotationTab(out menu, out unassigned);
            Assert.Equal(new[] { false, true, true, false, false }, menu.Cast<ToolStripMenuItem>().Take(5).Select(i => i.Checked));
            Assert.Equal(1, unassigned.SelectedIndex);
            dlg.Close();
        }

        /// <summary>ExpConfig with its annotation tab, as ConfigPreDlg opens it; the row of the door tags selected.</summary>
        static ExpConfig OpenAnnotationTab(out ToolStripItemCollection menu, out ComboBox unassigned)
        {
            ExpConfig dlg = new ExpConfig(new[] { false, false, false, false, true, false });
            TestHost.WithDialogs(() => { dlg.Show(); Application.DoEvents(); }, null, dlg);
            DataGridView grid = TestHost.Get<DataGridView>(dlg, "dgAnnotationFamilies");
            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["Category"].Value.ToString() == "Door Tags");
            grid.ClearSelection();
            TestHost.WithDialogs(() => { row.Selected = true; Application.DoEvents(); }, null, dlg);
            menu = TestHost.Get<ToolStripDropDownButton>(dlg, "toolStripDropDownButton1").DropDownItems;
            unassigned = TestHost.Get<ComboBox>(dlg, "comboUnassignedAtts");
            return dlg;
        }
    }
}
