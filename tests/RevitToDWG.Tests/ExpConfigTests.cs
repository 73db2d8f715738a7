using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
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
        // Opened with the given tabs as ConfigPreDlg does; a question (switch the tab's option on) is
        // answered Yes.
        static ExpConfig Open(params int[] tab)
        {
            bool[] tabs = new bool[6];
            foreach (int t in tab) tabs[t] = true;
            ExpConfig dlg = new ExpConfig(tabs);
            WithDialogs(() => { dlg.Show(); Application.DoEvents(); }, Yes, dlg);
            return dlg;
        }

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
            ExpConfig dlg = Open(0);
            SelectNode(dlg, "treeLayer", "Walls");
            TableLayoutPanel table = Get<TableLayoutPanel>(dlg, "tableLayersProjection");
            Assert.Equal("A-WALL-?", table.GetControlFromPosition(1, table.RowCount - 1).Text);
            table.GetControlFromPosition(1, 2).Text = "EXTW";
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();
            Assert.Contains("-2000011;-1;0;A-EXTW-?;", ConfigFile("LayerAssignments.csv"));

            dlg = Open(0);
            SelectNode(dlg, "treeLayer", "Walls");
            table = Get<TableLayoutPanel>(dlg, "tableLayersProjection");
            Assert.Equal("A-EXTW-?", table.GetControlFromPosition(1, table.RowCount - 1).Text);
            dlg.Close();
        }

        // An edit of the layer tab left for another tab: CHANGES_MADE is asked; discarding it and
        // Cancel leave LayerAssignments.csv as it was.
        [Fact]
        public void LeftEditIsAskedForAndDiscardedByCancel()
        {
            Start();
            string before = ConfigFile("LayerAssignments.csv");
            ExpConfig dlg = Open(0, 1);
            SelectNode(dlg, "treeLayer", "Walls");
            TableLayoutPanel table = Get<TableLayoutPanel>(dlg, "tableLayersProjection");
            table.GetControlFromPosition(1, 2).Text = "EXTW";
            List<string> asked = new List<string>();
            WithDialogs(() => { Get<TabControl>(dlg, "propSheet").SelectedTab = Get<TabPage>(dlg, "tabLayerSymbols"); Application.DoEvents(); },
                f => { asked.Add(Get<string>(f, "msgbox_text")); Yes(f); }, dlg);
            Get<Button>(dlg, "butCancel").PerformClick();
            Assert.Contains(ReviToDWG_App.rm.GetString("CHANGES_MADE"), asked);
            Assert.Equal(before, ConfigFile("LayerAssignments.csv"));
        }

        // A component with a constant value (per category, or per category and representation)
        // is skipped in the table; the components after it still show their own part of the
        // layer name.
        [Theory]
        [InlineData("UserDefinedPerCategory")]
        [InlineData("UserDefinedPerCategoryAndRepresentation")]
        public void ComponentAfterAConstantOneShowsItsOwnPart(string context)
        {
            Start();
            string std = Path.Combine(BaseDir, "LayerStandards", "AIA.csv");
            File.WriteAllText(std, File.ReadAllText(std).Replace("Discipline;1;False;-;False;False;UserDefinedPerCategory;Any", "Discipline;1;False;-;False;False;" + context + ";Constant"));
            ExpConfig dlg = Open(0);
            SelectNode(dlg, "treeLayer", "Walls");
            TableLayoutPanel table = Get<TableLayoutPanel>(dlg, "tableLayersProjection");
            Assert.Equal("WALL", table.GetControlFromPosition(1, 2).Text);
            dlg.Close();
        }

        // An automatic component of fixed size without delimiter shows its mapped code, shorter
        // than its length, as it is (nothing to fill it up with).
        [Fact]
        public void AutomaticFixedSizeComponentWithoutDelimiterShowsItsMappedCode()
        {
            Start();
            string std = Path.Combine(BaseDir, "LayerStandards", "AIA");
            File.WriteAllText(std + ".csv", File.ReadAllText(std + ".csv").Replace("Major;4;False;-;False;False;UserDefinedPerCategory;Any;False;False", "Major;4;True;;False;False;UserDefinedPerCategory;Any;False;True"));
            File.WriteAllText(Path.Combine(std, "Mapping_Major.csv"), "Revit:string;Layerstandard:string\r\nWalls;WL\r\n");
            ExpConfig dlg = Open(0);
            SelectNode(dlg, "treeLayer", "Walls");
            Assert.Equal("WL", Get<TableLayoutPanel>(dlg, "tableLayersProjection").GetControlFromPosition(1, 2).Text);
            dlg.Close();
        }

        // Symbols: a family gets an override whose category is substituted; the row is written
        // with the new category and its layer, and both are shown again on reopening.
        [Fact]
        public void SymbolOverrideWithCategorySubstitutionIsSavedAndReadBack()
        {
            Start();
            ExpConfig dlg = Open(1);
            SelectNode(dlg, "treeSymbols", "Single-Flush");
            Get<Button>(dlg, "butAddSymbAssignment").PerformClick();
            Get<ComboBox>(dlg, "comboCatAssigned").SelectedItem = "Windows";
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();
            Assert.Contains("-2000023;-2000014;Single-Flush;;A-GLAZ-?;4", ConfigFile("SymbolLayerAssignments.csv"));

            dlg = Open(1);
            SelectNode(dlg, "treeSymbols", "Single-Flush");
            TableLayoutPanel table = Get<TableLayoutPanel>(dlg, "tableLayoutPanelSymbols");
            Assert.Equal("Windows", Get<ComboBox>(dlg, "comboCatAssigned").Text);
            Assert.Equal("GLAZ", table.GetControlFromPosition(1, 2).Text);
            dlg.Close();
        }

        // A family without override is offered the replacement its category was given most often
        // (two families of doors to windows, one to walls).
        [Fact]
        public void CategorySubstitutionOffersTheMostCommonReplacementFirst()
        {
            Start();
            File.WriteAllText(ReviToDWG_App.configManager.getCurConfigDir() + "SymbolLayerAssignments.csv",
                "catId:int;catIdNew:int;familyName:string;typeName:string;Layer:string;col:int\r\n"
                + "-2000023;-2000014;A;;A-GLAZ-?;4\r\n-2000023;-2000014;B;;A-GLAZ-?;4\r\n-2000023;-2000011;C;;A-WALL-?;2\r\n");
            ExpConfig dlg = Open(1);
            SelectNode(dlg, "treeSymbols", "Single-Flush");
            Assert.Equal("Windows", Get<ComboBox>(dlg, "comboCatAssigned").Text);
            dlg.Close();
        }

        // A request for an override belongs to the node it was made on: an Add left unchanged
        // adds no row for the node selected next, and an edited one is written for its own node
        // when another node is selected before applying.
        [Fact]
        public void SymbolOverrideStaysWithItsNode()
        {
            Start();
            ExpConfig dlg = Open(1);
            SelectNode(dlg, "treeSymbols", "Fixed");
            SelectNode(dlg, "treeSymbols", "1200 x 1500mm");
            Get<Button>(dlg, "butAddSymbAssignment").PerformClick();
            SelectNode(dlg, "treeSymbols", "Single-Flush");
            SelectNode(dlg, "treeSymbols", "Fixed");
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();
            Assert.DoesNotContain("Single-Flush", ConfigFile("SymbolLayerAssignments.csv"));

            Start();
            dlg = Open(1);
            SelectNode(dlg, "treeSymbols", "Single-Flush");
            Get<Button>(dlg, "butAddSymbAssignment").PerformClick();
            Get<ComboBox>(dlg, "comboCatAssigned").SelectedItem = "Windows";
            SelectNode(dlg, "treeSymbols", "Fixed");
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();
            string file = ConfigFile("SymbolLayerAssignments.csv");
            Assert.Contains("-2000023;-2000014;Single-Flush;;A-GLAZ-?;4", file);
            Assert.DoesNotContain("Fixed", file);
        }

        // A stored override deleted and applied is gone from the file, and the tree can be used
        // on.
        [Fact]
        public void DeletedSymbolOverrideIsRemovedAndTheTreeStaysUsable()
        {
            Start();
            File.AppendAllText(ReviToDWG_App.configManager.getCurConfigDir() + "SymbolLayerAssignments.csv",
                "-2000023;-2000014;Single-Flush;;A-GLAZ-?;4\r\n");
            ExpConfig dlg = Open(1);
            SelectNode(dlg, "treeSymbols", "Single-Flush");
            Get<Button>(dlg, "butDelSymbAssignment").PerformClick();
            Get<Button>(dlg, "butApply").PerformClick();
            SelectNode(dlg, "treeSymbols", "Fixed");
            SelectNode(dlg, "treeSymbols", "Single-Flush");
            Assert.True(Get<Button>(dlg, "butAddSymbAssignment").Enabled);
            dlg.Close();
            Assert.DoesNotContain("Single-Flush", ConfigFile("SymbolLayerAssignments.csv"));
        }

        // A stored override whose new category the model lacks is shown again when its node is
        // selected a second time.
        [Fact]
        public void OverrideToACategoryTheModelLacksCanBeSelectedAgain()
        {
            Start();
            File.AppendAllText(ReviToDWG_App.configManager.getCurConfigDir() + "SymbolLayerAssignments.csv",
                "-2000023;-2000999;Single-Flush;;A-GLAZ-?;4\r\n");
            ExpConfig dlg = Open(1);
            SelectNode(dlg, "treeSymbols", "Single-Flush");
            SelectNode(dlg, "treeSymbols", "Doors");
            SelectNode(dlg, "treeSymbols", "Single-Flush");
            Assert.True(Get<Button>(dlg, "butDelSymbAssignment").Enabled);
            dlg.Close();
        }

        // A component of constant context shows its value in the symbols' own table.
        [Fact]
        public void ConstantComponentIsShownInTheSymbolsTable()
        {
            Start();
            string std = Path.Combine(BaseDir, "LayerStandards", "AIA");
            File.WriteAllText(std + ".csv", File.ReadAllText(std + ".csv").Replace("Discipline;1;False;-;False;False;UserDefinedPerCategory", "Discipline;1;False;-;False;False;Constant"));
            File.WriteAllText(Path.Combine(std, "Values_Discipline.csv"), "Value:string;Desc:string\r\nA;Architecture\r\n");
            ExpConfig dlg = Open(1);
            SelectNode(dlg, "treeSymbols", "Single-Flush");
            TableLayoutPanel table = Get<TableLayoutPanel>(dlg, "tableLayoutPanelSymbols");
            Assert.Equal("A", table.GetControlFromPosition(1, 1).Text);
            dlg.Close();
        }

        // Blocks: a door type is renamed to a fixed block name and redefined, with its layers
        // moved to layer 0 in AdditionalBlockOptions; BlockSubst.csv holds it, and it comes back.
        [Fact]
        public void BlockSubstitutionIsSavedAndReadBack()
        {
            Start();
            ExpConfig dlg = Open(2);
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

            dlg = Open(2);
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

        // Blocks: a door type under a redefined family is set to "don't process"; removing its
        // override shows the type without that choice again.
        [Fact]
        public void RemovedDontProcessOverrideIsNoLongerShown()
        {
            Start();
            ExpConfig dlg = Open(2);
            SelectNode(dlg, "treeBlockSubst", "Single-Flush");
            Get<Button>(dlg, "butAddSubst").PerformClick();
            Get<CheckBox>(dlg, "checkRedefineBlock").Checked = true;
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();

            dlg = Open(2);
            SelectNode(dlg, "treeBlockSubst", "0915 x 2134mm");
            Get<Button>(dlg, "butAddSubst").PerformClick();
            Get<RadioButton>(dlg, "radioDontProcess").Checked = true;
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();
            // iMultiFlag: bit 1 don't process
            Assert.Matches("-2000023;Single-Flush;0915 x 2134mm;.*;2\r?\n", ConfigFile("BlockSubst.csv"));

            dlg = Open(2);
            SelectNode(dlg, "treeBlockSubst", "0915 x 2134mm");
            Assert.True(Get<RadioButton>(dlg, "radioDontProcess").Checked);
            Get<Button>(dlg, "butRemSubst").PerformClick();
            Assert.False(Get<RadioButton>(dlg, "radioDontProcess").Checked);
            dlg.Close();
        }

        // A new block override is written once, however often the tab is applied afterwards;
        // a stored one (row 0) removed and requested again is rewritten in its own row.
        [Fact]
        public void BlockOverrideIsWrittenOnce()
        {
            Start();
            ExpConfig dlg = Open(2);
            RenameBlock(dlg, "0915 x 2134mm", "DOOR_915");
            Get<Button>(dlg, "butApply").PerformClick();
            RenameBlock(dlg, "1200 x 1500mm", "WIN_1200");
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();
            Assert.Single(Regex.Matches(ConfigFile("BlockSubst.csv"), "DOOR_915"));

            dlg = Open(2);
            SelectNode(dlg, "treeBlockSubst", "0915 x 2134mm");
            Get<Button>(dlg, "butRemSubst").PerformClick();
            RenameBlock(dlg, "0915 x 2134mm", "DOOR_900");
            SelectNode(dlg, "treeBlockSubst", "1200 x 1500mm");
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();
            string file = ConfigFile("BlockSubst.csv");
            Assert.Single(Regex.Matches(file, "-2000023;Single-Flush;0915 x 2134mm;"));
            Assert.Contains("0915 x 2134mm;DOOR_900;", file);
        }

        // Blocks named automatically take their parameter attributes from another chosen block.
        [Fact]
        public void AutomaticallyNamedBlockKeepsItsAttributeBlock()
        {
            Start();
            Template("TAG_DOOR", "MARK");
            ExpConfig dlg = Open(2);
            SelectNode(dlg, "treeBlockSubst", "0915 x 2134mm");
            Get<Button>(dlg, "butAddSubst").PerformClick();
            Get<RadioButton>(dlg, "radioBlockRename").Checked = true;
            Get<CheckBox>(dlg, "checkParToAttributes").Checked = true;
            Get<RadioButton>(dlg, "radioAttsOtherBlock").Checked = true;
            Get<ComboBox>(dlg, "comboBlockList2").SelectedItem = "TAG_DOOR";
            Assert.Empty(WithDialogs(() => Get<Button>(dlg, "butApply").PerformClick(), null, dlg));
            dlg.Close();
            Assert.Matches("-2000023;Single-Flush;0915 x 2134mm;;True;True;.*;TAG_DOOR;", ConfigFile("BlockSubst.csv"));
        }

        // A type node given a fixed block name by Add.
        static void RenameBlock(ExpConfig dlg, string type, string name)
        {
            SelectNode(dlg, "treeBlockSubst", type);
            Get<Button>(dlg, "butAddSubst").PerformClick();
            Get<RadioButton>(dlg, "radioBlockRename").Checked = true;
            Get<RadioButton>(dlg, "radioBlockNameFix").Checked = true;
            Get<TextBox>(dlg, "textBlockName").Text = name;
        }

        // Walls: the wall type of the model is given another material class, and that class a
        // material code of the layer standard (a Material component is added to the standard).
        // Once applied, the tab is left without a question.
        [Fact]
        public void WallMaterialClassIsSavedAndReadBack()
        {
            Start();
            string std = Path.Combine(BaseDir, "LayerStandards", "AIA");
            File.AppendAllText(std + ".csv", "Material;2;False;-;True;True;Material;FixedList;False;False\r\n");
            File.WriteAllText(Path.Combine(std, "Values_Material.csv"), "Value:string;Desc:string\r\nCO;Concrete\r\nPL;Plaster\r\n");
            ExpConfig dlg = Open(0, 3);
            WithDialogs(() => { Get<TabControl>(dlg, "propSheet").SelectedTab = Get<TabPage>(dlg, "tabLayerWalls"); Application.DoEvents(); }, Yes, dlg);
            Edit(dlg, "dgvWalls", 0, 1, "Plaster");
            Get<DataGridView>(dlg, "dgMat").Rows.Add("Plaster", "PL | Plaster");
            Get<Button>(dlg, "butApply").PerformClick();
            Assert.Empty(WithDialogs(() => { Get<TabControl>(dlg, "propSheet").SelectedTab = Get<TabPage>(dlg, "tabLayerGeneral"); Application.DoEvents(); }, null, dlg));
            dlg.Close();
            Assert.Contains("Exterior - Concrete 265;Plaster", ConfigFile("Wall_Assignments.csv"));
            Assert.Contains("Plaster;PL | Plaster", ConfigFile("Material_Assignments.csv"));

            dlg = Open(3);
            Assert.Equal("Plaster", Get<DataGridView>(dlg, "dgvWalls").Rows[0].Cells[1].Value);
            Assert.Equal("PL | Plaster", Get<DataGridView>(dlg, "dgMat").Rows[0].Cells[1].Value);
            dlg.Close();
        }

        // A stored class the model's materials lack leaves its row empty; editing another row
        // and applying keeps the stored class and writes the new one.
        [Fact]
        public void WallWithAClassTheModelLacksIsKeptWhenAnotherIsSaved()
        {
            string model = Path.Combine(Path.GetTempPath(), "rtd-twowalltypes-" + Guid.NewGuid().ToString("N") + ".xml");
            XDocument x = XDocument.Load(FindUp(Path.Combine("stubs", "RevitHost", "SampleModel.xml")));
            XElement elements = x.Root.Element("elements");
            elements.Add(new XElement("WallType", new XAttribute("id", "301"), new XAttribute("name", "Interior - Plaster 100"), new XAttribute("family", "Basic Wall"), new XAttribute("category", "-2000011"),
                new XElement("layer", new XAttribute("width", "100"), new XAttribute("material", "401"))));
            elements.Add(new XElement("Wall", new XAttribute("id", "1005"), new XAttribute("type", "301"), new XAttribute("category", "-2000011"), new XAttribute("level", "200"),
                new XElement("line", new XAttribute("points", "4000,0 4000,6000"))));
            x.Save(model);
            Start(model: model);
            string std = Path.Combine(BaseDir, "LayerStandards", "AIA");
            File.AppendAllText(std + ".csv", "Material;2;False;-;True;True;Material;FixedList;False;False\r\n");
            File.WriteAllText(Path.Combine(std, "Values_Material.csv"), "Value:string;Desc:string\r\nCO;Concrete\r\nPL;Plaster\r\n");
            File.WriteAllText(ReviToDWG_App.configManager.getCurConfigDir() + "Wall_Assignments.csv",
                "Type:string;MatClass:string\r\nExterior - Concrete 265;Steel\r\n");
            ExpConfig dlg = Open(0, 3);
            WithDialogs(() => { Get<TabControl>(dlg, "propSheet").SelectedTab = Get<TabPage>(dlg, "tabLayerWalls"); Application.DoEvents(); }, Yes, dlg);
            Assert.Null(Get<DataGridView>(dlg, "dgvWalls").Rows[0].Cells[1].Value);
            Edit(dlg, "dgvWalls", 1, 1, "Concrete");
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();
            string file = ConfigFile("Wall_Assignments.csv");
            Assert.Contains("Exterior - Concrete 265;Steel", file);
            Assert.Contains("Interior - Plaster 100;Concrete", file);
        }

        // Annotation families, reached from the layer tab: door tags are processed with a
        // template block, and the tag's Comments go to the block's attribute COMMENTS; both files
        // hold it, and it comes back.
        [Fact]
        public void AnnotationAssignmentWithParameterToAttributeIsSavedAndReadBack()
        {
            Start();
            Template("TAG_DOOR", "COMMENTS");
            ExpConfig dlg = Open(0, 4);
            WithDialogs(() => { Get<TabControl>(dlg, "propSheet").SelectedTab = Get<TabPage>(dlg, "tabAnnotationFamilies"); Application.DoEvents(); }, Yes, dlg);
            DataGridViewRow row = SelectDoorTags(dlg);
            row.Cells["Process"].Value = true;
            row.Cells[3].Value = "TAG_DOOR";   // the block column
            row = SelectDoorTags(dlg);
            Get<DataGridView>(dlg, "dgParAssignments").Rows.Add("I:Comments", " ", null, "COMMENTS");
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();
            Assert.Contains("True;False;-2000460;TAG_DOOR;", ConfigFile("Annotation_Assignments.csv"));
            Assert.Contains("\"I:Comments\";\" \";\"\";\"COMMENTS\"", ConfigFile("ANNO_Door Tags.csv"));

            dlg = Open(4);
            row = SelectDoorTags(dlg);
            Assert.Equal(true, row.Cells["Process"].Value);
            Assert.Equal("TAG_DOOR", row.Cells[3].Value);
            DataGridViewRow par = Get<DataGridView>(dlg, "dgParAssignments").Rows[0];
            Assert.Equal("I:Comments", par.Cells[0].Value);
            Assert.Equal("COMMENTS", par.Cells[3].Value);
            dlg.Close();
        }

        // Doors and windows, reached from the layer tab by its header: the tag block above the
        // door is a template block, chosen as the focus moves into the page (which must not
        // reload it); Door_Win_Settings.csv holds it, and it comes back. Once applied, the tab is
        // left without a question.
        [Fact]
        public void DoorTagBlockIsSavedAndReadBack()
        {
            Start();
            Template("TAG_DOOR", "MARK");
            ExpConfig dlg = Open(0, 5);
            WithDialogs(() => { Get<TabControl>(dlg, "propSheet").SelectedTab = Get<TabPage>(dlg, "tabDoorsWindows"); Application.DoEvents(); }, Yes, dlg);
            ComboBox door = Get<ComboBox>(dlg, "comboDoorO");
            door.SelectedItem = "TAG_DOOR";
            WithDialogs(() => { door.Focus(); Application.DoEvents(); }, Yes, dlg);
            Get<Button>(dlg, "butApply").PerformClick();
            Assert.Empty(WithDialogs(() => { Get<TabControl>(dlg, "propSheet").SelectedTab = Get<TabPage>(dlg, "tabLayerGeneral"); Application.DoEvents(); }, null, dlg));
            dlg.Close();
            Assert.Contains("BO;True;TAG_DOOR", ConfigFile("Door_Win_Settings.csv"));

            dlg = Open(5);
            Assert.Equal("TAG_DOOR", Get<ComboBox>(dlg, "comboDoorO").Text);
            dlg.Close();
        }

        // Door parameters edited and kept when switching to windows (the save question answered
        // Yes) are written to the doors' file, not the windows'.
        [Fact]
        public void DoorParametersAreSavedToTheDoorsFileOnSwitchingToWindows()
        {
            Start();
            Template("TAG_DOOR", "MARK");
            string dir = ReviToDWG_App.configManager.getCurConfigDir();
            File.WriteAllLines(dir + "Door_Win_Settings.csv", File.ReadAllLines(dir + "Door_Win_Settings.csv").Select(l => l == "BO;True;" ? "BO;True;TAG_DOOR" : l));
            ExpConfig dlg = Open(0, 5);
            WithDialogs(() => { Get<TabControl>(dlg, "propSheet").SelectedTab = Get<TabPage>(dlg, "tabDoorsWindows"); Application.DoEvents(); }, Yes, dlg);
            Get<DataGridView>(dlg, "dgDoorWin").Rows.Add("I:Mark", " ", null, "MARK");
            WithDialogs(() => { Get<RadioButton>(dlg, "radioFenster").Checked = true; Application.DoEvents(); }, Yes, dlg);
            dlg.Close();
            Assert.Contains("I:Mark", File.ReadAllText(dir + "Door_Pars.csv"));
            Assert.DoesNotContain("I:Mark", File.ReadAllText(dir + "Win_Pars.csv"));
        }

        // General settings, from ConfigPreDlg's Edit with only that part ticked: another unit is
        // written to ConfigSettings.csv and shown on reopening.
        [Fact]
        public void GeneralSettingIsSavedAndReadBack()
        {
            Start();
            EditGeneral(f =>
            {
                Get<ComboBox>(f, "comboUnit").SelectedIndex = 2;
                Get<Button>(f, "butOK").PerformClick();
            });
            ReviToDWG_App.configManager.readConfigSettings();   // read back from the file
            int unit = -1;
            EditGeneral(f => { unit = Get<ComboBox>(f, "comboUnit").SelectedIndex; f.Close(); });
            Assert.Equal(2, unit);
        }

        // An invalid colour of the space polylines is refused with its message, the dialog stays
        // open and the settings file keeps its text.
        [Fact]
        public void InvalidColourIsRefusedWithItsMessage()
        {
            Start();
            string file = Path.Combine(BaseDir, "Configurations", "ConfigSettings.csv");
            string before = File.ReadAllText(file);
            List<string> messages = new List<string>();
            bool open = false;
            EditGeneral(f =>
            {
                if (!(f is GeneralSettings)) { messages.Add(Get<string>(f, "msgbox_text")); f.Close(); return; }
                Get<CheckBox>(f, "checkExportSpaces").Checked = true;
                Get<TextBox>(f, "textColSubPoly").Text = "1";
                Get<TextBox>(f, "textColSpacePoly").Text = "300";
                // clicked after this handler returns, so that its message box is seen too
                f.BeginInvoke((Action)(() =>
                {
                    Get<Button>(f, "butOK").PerformClick();
                    open = f.Visible;
                    f.Close();
                }));
            });
            Assert.Equal(new[] { ReviToDWG_App.rm.GetString("NO_COL_SPACE") + "\n" }, messages);
            Assert.True(open);
            Assert.Equal(before, File.ReadAllText(file));
        }

        // A stored export setup is kept by OK when the project has none to choose from, in the
        // general settings and on ExpConfig's general tab (where another option is changed).
        [Fact]
        public void StoredExportSetupIsKeptWhenTheProjectHasNone()
        {
            string model = Path.Combine(Path.GetTempPath(), "rtd-noexportsetup-" + Guid.NewGuid().ToString("N") + ".xml");
            XDocument x = XDocument.Load(FindUp(Path.Combine("stubs", "RevitHost", "SampleModel.xml")));
            x.Descendants("ExportDWGSettings").Remove();
            x.Save(model);
            Start(model: model);
            EditGeneral(f => Get<Button>(f, "butOK").PerformClick());
            ReviToDWG_App.configManager.readConfigSettings();
            Assert.Equal("Standard", ReviToDWG_App.configManager.GetCurSetting().getExpSettingName());
            EditGeneral(f =>
            {
                Get<ComboBox>(f, "comboUnit").SelectedIndex = 2;
                Get<Button>(f, "butOK").PerformClick();
            }, 7);
            ReviToDWG_App.configManager.readConfigSettings();
            Assert.Equal("Standard", ReviToDWG_App.configManager.GetCurSetting().getExpSettingName());
        }

        // General options, from ConfigPreDlg's Edit with only that part ticked: ExpConfig opens on
        // its general tab; another layer standard (its warning answered OK), a template drawing
        // picked in the file dialog and its layout are written and read back after a new start.
        [Fact]
        public void GeneralOptionsAreSavedAndReadBack()
        {
            Start();
            using (var db = new Autodesk.AutoCAD.DatabaseServices.Database(true, true))
            {
                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = db;
                Autodesk.AutoCAD.DatabaseServices.LayoutManager.Current.RenameLayout("Layout1", "A3 Sheet");
                db.SaveAs(Path.Combine(BaseDir, "Block_DWGS", "SHEET.dwg"), Autodesk.AutoCAD.DatabaseServices.DwgVersion.Current);
            }
            string tab = null;
            EditGeneral(f =>
            {
                Form[] open = Application.OpenForms.Cast<Form>().ToArray();
                tab = Get<TabControl>(f, "propSheet").SelectedTab.Name;
                WithDialogs(() => Get<ComboBox>(f, "comboLayerStandards").SelectedItem = "ON_6240_4", w => Get<Button>(w, "butOK").PerformClick(), open);
                Get<CheckBox>(f, "checkTemplate").Checked = true;
                WithDialogs(() => Get<Button>(f, "butSelTemplate").PerformClick(), d =>
                {
                    AllControls(d).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = "SHEET.dwg";
                    AllControls(d).OfType<Button>().First(b => b.Text == "Open").PerformClick();
                }, open);
                Get<ComboBox>(f, "comboLayouts").SelectedItem = "A3 Sheet";
                Get<Button>(f, "butOK").PerformClick();
            }, 7);
            ReviToDWG_App.log?.Close();
            new ReviToDWG_App().OnStartup(new Autodesk.Revit.UI.UIControlledApplication(Doc));
            ConfigSettings cs = ReviToDWG_App.configManager.GetCurSetting();
            Assert.Equal("tabGeneralOptions", tab);
            Assert.Equal("ON_6240_4", cs.getLayerStandardName());
            Assert.True(cs.getbDoTemplateDWG());
            Assert.EndsWith("SHEET.dwg", cs.getPathTemplateDrawing());
            Assert.Equal("A3 Sheet", cs.getLayoutName());
        }

        // ConfigPreDlg with only one part ticked (the general settings unless another is given);
        // onForm gets the dialog it opens (and any message box it opens).
        static void EditGeneral(Action<Form> onForm, int part = 0)
        {
            ConfigPreDlg pre = new ConfigPreDlg();
            CheckBox[] parts = Get<CheckBox[]>(pre, "checkTabs");
            for (int i = 0; i < parts.Length; i++) parts[i].Checked = i == part;
            pre.Show();
            WithDialogs(() => Get<Button>(pre, "butEdit").PerformClick(), onForm, pre);
            pre.Close();
        }

        // A stored category the model lacks does not hide the model's tag categories, and an
        // assignment made beside it is saved.
        [Fact]
        public void CategoryTheModelLacksLeavesTheAnnotationTabUsable()
        {
            Start();
            File.WriteAllLines(ReviToDWG_App.configManager.getCurConfigDir() + "Annotation_Assignments.csv",
                new[] { "Process:bool;Auto:bool;Category:int;Block:string;AnnoSettingsFlag:int", "False;False;-2000999;RoomTag;-1" });
            ExpConfig dlg = Open(4);
            SelectDoorTags(dlg).Cells["Process"].Value = true;
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();
            Assert.Contains("True;False;-2000460;", ConfigFile("Annotation_Assignments.csv"));
        }

        // A processed row without block, applied and selected again, still lets its block be
        // chosen and saved.
        [Fact]
        public void BlockOfAProcessedRowWithoutBlockIsSaved()
        {
            Start();
            Template("TAG_DOOR", "COMMENTS");
            ExpConfig dlg = Open(4);
            SelectDoorTags(dlg).Cells["Process"].Value = true;
            Get<Button>(dlg, "butApply").PerformClick();
            SelectDoorTags(dlg).Cells[3].Value = "TAG_DOOR";
            Get<Button>(dlg, "butApply").PerformClick();
            dlg.Close();
            Assert.Contains("True;False;-2000460;TAG_DOOR;", ConfigFile("Annotation_Assignments.csv"));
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
