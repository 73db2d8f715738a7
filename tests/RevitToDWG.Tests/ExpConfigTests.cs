using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static RevitToDWG.Tests.TestHost;

namespace RevitToDWG.Tests
{
    /// <summary>
    /// Editing the current configuration as ConfigPreDlg opens it: ExpConfig with the chosen tabs,
    /// GeneralSettings. Each edit is applied, the dialog reopened and the change seen again.
    /// </summary>
    public class ExpConfigTests
    {
        // ExpConfig(bool[]): layers, symbols, blocks, walls, annotation families, doors/windows
        // Opened with one tab as ConfigPreDlg does; a question (switch the tab's option on) is
        // answered Yes.
        static ExpConfig Open(int tab, out List<string> seen)
        {
            bool[] tabs = new bool[6];
            tabs[tab] = true;
            ExpConfig dlg = new ExpConfig(tabs);
            seen = WithDialogs(() => { dlg.Show(); Application.DoEvents(); }, Yes, dlg);
            return dlg;
        }

        static void Yes(Form f)
        {
            try { Dump("MSG " + Get<string>(f, "msgbox_text")); } catch { }
            Button yes = AllControls(f).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Yes");
            if (yes != null) yes.PerformClick(); else f.Close();
        }

        static void Dump(object o) => File.AppendAllText("/tmp/expconfig-dbg.txt", o + "\n");

        static string ConfigFile(string name) =>
            File.ReadAllText(ReviToDWG_App.configManager.getCurConfigDir() + name);

        static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (TreeNode c in AllNodes(n.Nodes)) yield return c;
            }
        }

        static TreeNode SelectNode(ExpConfig dlg, string tree, string text)
        {
            TreeView tv = Get<TreeView>(dlg, tree);
            TreeNode node = AllNodes(tv.Nodes).First(n => n.Text == text);
            tv.SelectedNode = node;
            Application.DoEvents();
            return node;
        }

        // Layer assignment: the layer of Walls as LayerAssignments.csv holds it is shown; a new
        // major component is applied, written and shown again on reopening.
        [Fact]
        public void LayerAssignmentIsSavedAndReadBack()
        {
            Start();
            ExpConfig dlg = Open(0, out _);
            SelectNode(dlg, "treeLayer", "Walls");
            TableLayoutPanel table = Get<TableLayoutPanel>(dlg, "tableLayersProjection");
            Assert.Equal("A-WALL-?", table.GetControlFromPosition(1, table.RowCount - 1).Text);
            table.GetControlFromPosition(1, 2).Text = "EXTW";
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();
            Assert.Contains("-2000011;-1;0;A-EXTW-?;", ConfigFile("LayerAssignments.csv"));

            dlg = Open(0, out _);
            SelectNode(dlg, "treeLayer", "Walls");
            table = Get<TableLayoutPanel>(dlg, "tableLayersProjection");
            Assert.Equal("A-EXTW-?", table.GetControlFromPosition(1, table.RowCount - 1).Text);
            dlg.Close();
        }
    
        // Symbols: a family gets an override whose category is substituted; the row is written
        // with the new category and its layer, and both are shown again on reopening.
        [Fact]
        public void SymbolOverrideWithCategorySubstitutionIsSavedAndReadBack()
        {
            Start();
            ExpConfig dlg = Open(1, out _);
            SelectNode(dlg, "treeSymbols", "Single-Flush");
            Get<Button>(dlg, "butAddSymbAssignment").PerformClick();
            Get<ComboBox>(dlg, "comboCatAssigned").SelectedItem = "Windows";
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();
            Assert.Contains("-2000023;-2000014;Single-Flush;;A-GLAZ-?;4", ConfigFile("SymbolLayerAssignments.csv"));

            dlg = Open(1, out _);
            SelectNode(dlg, "treeSymbols", "Single-Flush");
            TableLayoutPanel table = Get<TableLayoutPanel>(dlg, "tableLayoutPanelSymbols");
            Assert.Equal("Windows", Get<ComboBox>(dlg, "comboCatAssigned").Text);
            Assert.Equal("GLAZ", table.GetControlFromPosition(1, 2).Text);
            dlg.Close();
        }
    
        // Blocks: a door type is renamed to a fixed block name and redefined, with its layers
        // moved to layer 0 in AdditionalBlockOptions; BlockSubst.csv holds it, and it comes back.
        [Fact]
        public void BlockSubstitutionIsSavedAndReadBack()
        {
            Start();
            ExpConfig dlg = Open(2, out _);
            SelectNode(dlg, "treeBlockSubst", "0915 x 2134mm");
            Get<Button>(dlg, "butAddSubst").PerformClick();
            Get<RadioButton>(dlg, "radioBlockRename").Checked = true;
            Get<RadioButton>(dlg, "radioBlockNameFix").Checked = true;
            Get<TextBox>(dlg, "textBlockName").Text = "DOOR_915";
            Get<CheckBox>(dlg, "checkRedefineBlock").Checked = true;
            WithDialogs(() => Get<Button>(dlg, "butBlockExtraOptions").PerformClick(), f =>
            {
                Get<CheckBox>(f, "checkLayer0").Checked = true;
                Get<Button>(f, "butOK").PerformClick();
            }, dlg);
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();
            // iMultiFlag: bit 0 redefine, bit 2 layers to layer 0
            Assert.Matches("-2000023;Single-Flush;0915 x 2134mm;DOOR_915;True;.*;5\r?\n", ConfigFile("BlockSubst.csv"));

            dlg = Open(2, out _);
            SelectNode(dlg, "treeBlockSubst", "0915 x 2134mm");
            Assert.Equal("DOOR_915", Get<TextBox>(dlg, "textBlockName").Text);
            Assert.True(Get<CheckBox>(dlg, "checkRedefineBlock").Checked);
            bool layer0 = false;
            WithDialogs(() => Get<Button>(dlg, "butBlockExtraOptions").PerformClick(), f =>
            {
                layer0 = Get<CheckBox>(f, "checkLayer0").Checked;
                f.Close();
            }, dlg);
            Assert.True(layer0);
            dlg.Close();
        }
    
        // Walls: the wall type of the model is given another material class, and that class a
        // material code of the layer standard (a Material component is added to the standard).
        [Fact]
        public void WallMaterialClassIsSavedAndReadBack()
        {
            Start();
            string std = Path.Combine(BaseDir, "LayerStandards", "AIA");
            File.AppendAllText(std + ".csv", "Material;2;False;-;True;True;Material;FixedList;False;False\r\n");
            File.WriteAllText(Path.Combine(std, "Values_Material.csv"), "Value:string;Desc:string\r\nCO;Concrete\r\nPL;Plaster\r\n");
            ExpConfig dlg = Open(3, out _);
            Edit(dlg, "dgvWalls", 0, 1, "Plaster");
            Get<DataGridView>(dlg, "dgMat").Rows.Add("Plaster", "PL | Plaster");
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();
            Assert.Contains("Exterior - Concrete 265;Plaster", ConfigFile("Wall_Assignments.csv"));
            Assert.Contains("Plaster;PL | Plaster", ConfigFile("Material_Assignments.csv"));

            dlg = Open(3, out _);
            Assert.Equal("Plaster", Get<DataGridView>(dlg, "dgvWalls").Rows[0].Cells[1].Value);
            Assert.Equal("PL | Plaster", Get<DataGridView>(dlg, "dgMat").Rows[0].Cells[1].Value);
            dlg.Close();
        }

        // Annotation families: door tags are processed with a template block, and the tag's
        // Comments go to the block's attribute COMMENTS; both files hold it, and it comes back.
        [Fact]
        public void AnnotationAssignmentWithParameterToAttributeIsSavedAndReadBack()
        {
            Start();
            Template("TAG_DOOR", "COMMENTS");
            ExpConfig dlg = Open(4, out _);
            DataGridViewRow row = SelectDoorTags(dlg);
            row.Cells["Process"].Value = true;
            row.Cells[3].Value = "TAG_DOOR";   // the block column
            row = SelectDoorTags(dlg);
            Get<DataGridView>(dlg, "dgParAssignments").Rows.Add("I:Comments", " ", null, "COMMENTS");
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();
            Assert.Contains("True;False;-2000460;TAG_DOOR;", ConfigFile("Annotation_Assignments.csv"));
            Assert.Contains("\"I:Comments\";\" \";\"\";\"COMMENTS\"", ConfigFile("ANNO_Door Tags.csv"));

            dlg = Open(4, out _);
            row = SelectDoorTags(dlg);
            Assert.Equal(true, row.Cells["Process"].Value);
            Assert.Equal("TAG_DOOR", row.Cells[3].Value);
            DataGridViewRow par = Get<DataGridView>(dlg, "dgParAssignments").Rows[0];
            Assert.Equal("I:Comments", par.Cells[0].Value);
            Assert.Equal("COMMENTS", par.Cells[3].Value);
            dlg.Close();
        }

        // Doors and windows: the tag block above the door is a template block; Door_Win_Settings.csv
        // holds it, and it comes back.
        [Fact]
        public void DoorTagBlockIsSavedAndReadBack()
        {
            Start();
            Template("TAG_DOOR", "MARK");
            ExpConfig dlg = Open(5, out _);
            Get<ComboBox>(dlg, "comboDoorO").SelectedItem = "TAG_DOOR";
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();
            Assert.Contains("BO;True;TAG_DOOR", ConfigFile("Door_Win_Settings.csv"));

            dlg = Open(5, out _);
            Assert.Equal("TAG_DOOR", Get<ComboBox>(dlg, "comboDoorO").Text);
            dlg.Close();
        }

        static DataGridViewRow SelectDoorTags(ExpConfig dlg)
        {
            DataGridView anno = Get<DataGridView>(dlg, "dgAnnotationFamilies");
            DataGridViewRow row = anno.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Category"].Value == "Door Tags");
            anno.ClearSelection();
            WithDialogs(() => { row.Selected = true; Application.DoEvents(); }, null, dlg);
            return row;
        }

        // A template drawing in Block_DWGS with one block and its attribute tags, used by the
        // current configuration.
        static void Template(string block, params string[] tags)
        {
            string path = Path.Combine(BaseDir, "Block_DWGS", "Template.dwg");
            using (var db = new Autodesk.AutoCAD.DatabaseServices.Database(true, true))
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var bt = (Autodesk.AutoCAD.DatabaseServices.BlockTable)tr.GetObject(db.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                    var btr = new Autodesk.AutoCAD.DatabaseServices.BlockTableRecord { Name = block };
                    bt.Add(btr);
                    tr.AddNewlyCreatedDBObject(btr, true);
                    foreach (string tag in tags)
                    {
                        var att = new Autodesk.AutoCAD.DatabaseServices.AttributeDefinition { Tag = tag };
                        btr.AppendEntity(att);
                        tr.AddNewlyCreatedDBObject(att, true);
                    }
                    tr.Commit();
                }
                db.SaveAs(path, Autodesk.AutoCAD.DatabaseServices.DwgVersion.Current);
            }
            ConfigSettings cs = ReviToDWG_App.configManager.GetCurSetting();
            cs.setbDoTemplateDWG(true);
            cs.setPathTemplateDrawing(path);
            ReviToDWG_App.configManager.UpdateSettingsToFile();
        }

        // A grid cell edited as the user does: begin, new value, end (Mono's BeginEdit fails on
        // rows added without cells, so the dialog's edit handlers are called).
        static void Edit(ExpConfig dlg, string grid, int row, int col, string value)
        {
            DataGridView g = Get<DataGridView>(dlg, grid);
            g.CurrentCell = g.Rows[row].Cells[col];
            Call(dlg, grid + "_CellBeginEdit", g, new DataGridViewCellCancelEventArgs(col, row));
            g.CurrentCell.Value = value;
            Call(dlg, grid + "_CellEndEdit", g, new DataGridViewCellEventArgs(col, row));
        }
    }
}
