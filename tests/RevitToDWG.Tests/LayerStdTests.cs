/*
 * Tests the layer standard editor by driving its dialogs through the UI, then reading the saved
 * standard back through ReviToDWG_App.configManager and the files under TestHost.BaseDir. Most
 * tests open LayerStdDlg on a new or loaded LayerStandard, fill grid cells and drop-downs, and
 * press buttons through small helpers. The helpers call private handlers by name with
 * TestHost.Call where a real click or drop-down close cannot be raised. Nested modal dialogs and
 * message boxes are handled by callbacks given to TestHost.WithDialogs, which also returns the
 * forms it saw so tests can count them. Every test calls TestHost.Start first, many build a stored
 * standard with MakeStandard, and a few drive ExpConfig to rename, copy or delete standards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RevitToDWG;
using Xunit;

namespace RevitToDWG.Tests
{
    /// <summary>
    /// The static helpers keep no state between calls; each test creates, saves and closes or
    /// disposes its own forms before it checks the stored result.
    /// </summary>
    public class LayerStdTests
    {
        /// <summary>
        /// Both properties are expression-bodied, so LayerStandard is asked again on every access;
        /// the tests index them by casting a LayerStandard.context or LayerStandard.values member
        /// to int, which relies on the list order following the enum order.
        /// </summary>
        static List<string> contexts => LayerStandard.getContextList();
        static List<string> values => LayerStandard.getValuesList();

        // ExpConfig's butNewLayerStd/butEditLayerStd: new LayerStdDlg(lstd, create), shown.
        static LayerStdDlg Open(LayerStandard lstd, bool create)
        {
            // The tests pass (null, true) to start a new standard and a loaded standard with false
            // to edit an existing one.
            LayerStdDlg dlg = new LayerStdDlg(lstd, create);
            // Show instead of ShowDialog returns at once, so the test keeps control of the thread;
            // DoEvents then runs the pending window messages before any control is read.
            dlg.Show();
            Application.DoEvents();
            return dlg;
        }

        /// <summary>
        /// The editor's main grid is looked up by its control name, so every cell access below goes
        /// through the same DataGridView instance.
        /// </summary>
        static DataGridView Grid(Form dlg) => TestHost.Get<DataGridView>(dlg, "dgv");

        /// <summary>
        /// Writing Value raises none of the click or drop-down events a user would cause, which is
        /// why Choose and Click exist beside this helper for cells whose handlers matter.
        /// </summary>
        static void Set(LayerStdDlg dlg, int row, LayerStdDlg.dlgcols col, object value) =>
            Grid(dlg).Rows[row].Cells[(int)col].Value = value;

        // The user picks an entry of the Context or Values drop-down of a row.
        static void Choose(LayerStdDlg dlg, int row, LayerStdDlg.dlgcols col, string text)
        {
            // The cell gets the text first, so when the handler runs, the grid already holds the
            // same choice as the sender.
            Set(dlg, row, col, text);
            // A separate ComboBox stands in as the sender, with the row and column packed into its
            // Tag as a KeyValuePair<int, int>.
            ComboBox box = new ComboBox { Tag = new KeyValuePair<int, int>(row, (int)col) };
            // Only the Context column gets the context list; any other column gets the values
            // list, so Choose is meant for the Context and Values columns only.
            box.Items.AddRange((col == LayerStdDlg.dlgcols.Context ? contexts : values).ToArray());
            box.SelectedItem = text;
            // The private drop-down handler is called by name with the built box, as the grid's
            // own drop-down would on closing.
            TestHost.Call(dlg, "cmbox_DropDownClosed", box, EventArgs.Empty);
        }

        // A click on a button or check box cell; onForm gets the sub-dialog (and message boxes).
        static List<string> Click(LayerStdDlg dlg, int row, LayerStdDlg.dlgcols col, Action<Form> onForm = null)
        {
            // Only the row and column arguments are used to find the cell, so row must already
            // exist in the grid.
            DataGridView dgv = Grid(dlg);
            // CurrentCell is moved to the clicked cell before the handler runs, as a real mouse
            // click would do.
            dgv.CurrentCell = dgv.Rows[row].Cells[(int)col];
            List<string> errors = new List<string>();
            // An exception in the callback is caught, recorded and the form closed, so a modal
            // loop left waiting can end and the click returns. With no callback, null goes to
            // WithDialogs unchanged.
            Action<Form> handle = onForm == null ? null : (Action<Form>)(f => { try { onForm(f); } catch (Exception e) { errors.Add(e.ToString()); f.Close(); } });
            // The private CellContentClick handler is called with the column and row the way the
            // grid would pass them; the returned list holds the forms seen during the click, which
            // some tests count.
            List<string> seen = TestHost.WithDialogs(() => TestHost.Call(dlg, "dgv_CellContentClick", dgv, new DataGridViewCellEventArgs((int)col, row)), handle, dlg);
            // Failures are checked only after the click returns, so the full text of every
            // recorded exception appears in the assertion message.
            Assert.True(errors.Count == 0, string.Join("\n", errors));
            return seen;
        }

        /// <summary>
        /// Besides OK, the tests use this to press other named buttons such as butAdd, butCancel,
        /// butDel or butSave; PerformClick raises the button's Click event directly.
        /// </summary>
        static void Ok(Form f, string button = "butOK") => TestHost.Get<Button>(f, button).PerformClick();

        // Row values: Component, Length, Delimiter.
        static void Define(LayerStdDlg dlg, int row, string name, int length, string delimiter)
        {
            // Length is set as an int and Delimiter as a string, possibly empty, matching what the
            // saved standard later reports for these columns.
            Set(dlg, row, LayerStdDlg.dlgcols.Component, name);
            Set(dlg, row, LayerStdDlg.dlgcols.Length, length);
            Set(dlg, row, LayerStdDlg.dlgcols.Delimiter, delimiter);
        }

        // A fixed-list component "Major" (per category) with the values WALL and DOOR.
        static void DefineMajor(LayerStdDlg dlg, int row)
        {
            // Major gets length 4 and the "-" delimiter; the same values are used when
            // MakeStandard builds its Major row.
            Define(dlg, row, "Major", 4, "-");
            // The context is chosen before the values kind here and in every other test that sets
            // both.
            Choose(dlg, row, LayerStdDlg.dlgcols.Context, contexts[(int)LayerStandard.context.UserDefinedPerCategory]);
            Choose(dlg, row, LayerStdDlg.dlgcols.Values, values[(int)LayerStandard.values.FixedList]);
            // The values button opens the fixed-list editor, whose own grid is also named dgv.
            Click(dlg, row, LayerStdDlg.dlgcols.ValuesBtn, f =>
            {
                DataGridView g = TestHost.Get<DataGridView>(f, "dgv");
                // The first cell is left empty; the value and description follow, and the value is
                // what later checks read back from the Value column.
                g.Rows.Add("", "WALL", "Walls");
                g.Rows.Add("", "DOOR", "Doors");
                Ok(f);
            });
        }

        /// <summary>
        /// A new standard starts with one row, so row 0 is defined without appending; each later
        /// row index needs one Append first.
        /// </summary>
        static void Append(LayerStdDlg dlg) => TestHost.Get<Button>(dlg, "butAppend").PerformClick();

        // A new standard with a constant, a fixed-list and a parameter component is saved to
        // LayerStandards\<name>.csv and its folder, and shows the same when opened again.
        [Fact]
        public void NewStandardWithConstantListAndParameterIsSavedAndReopened()
        {
            // TestHost.Start runs before anything touches configManager or the standards folder.
            TestHost.Start();
            LayerStdDlg dlg = Open(null, true);
            // This text becomes the file name checked after saving, Office.csv.
            TestHost.Get<TextBox>(dlg, "textBoxLayerStd").Text = "Office";

            // Agent has length 1, which fits the single-letter constant "A" entered below.
            Define(dlg, 0, "Agent", 1, "-");
            Choose(dlg, 0, LayerStdDlg.dlgcols.Context, contexts[(int)LayerStandard.context.Constant]);
            Choose(dlg, 0, LayerStdDlg.dlgcols.Values, values[(int)LayerStandard.values.Constant]);
            // The constant value typed here is what getDefaultLayerName returns for Agent after
            // reloading.
            Click(dlg, 0, LayerStdDlg.dlgcols.ValuesBtn, f => { TestHost.Get<TextBox>(f, "textValue").Text = "A"; Ok(f); });

            Append(dlg);
            DefineMajor(dlg, 1);

            Append(dlg);
            // Fire has an empty delimiter as the last component of the layer name.
            Define(dlg, 2, "Fire", 4, "");
            // All categories is cleared first so that Fire is limited to the categories checked
            // next; the reopened grid must still show false in this cell.
            Set(dlg, 2, LayerStdDlg.dlgcols.AllCategories, false);
            Click(dlg, 2, LayerStdDlg.dlgcols.CategoriesBtn, f =>
            {
                CheckedListBox list = TestHost.Get<CheckedListBox>(f, "listCategories");
                // Only Doors is checked, so the reloaded category list for Fire must hold exactly
                // one id.
                list.SetItemChecked(list.Items.IndexOf("Doors"), true);
                Ok(f);
            });
            Choose(dlg, 2, LayerStdDlg.dlgcols.Context, contexts[(int)LayerStandard.context.Parameter]);
            Choose(dlg, 2, LayerStdDlg.dlgcols.Values, values[(int)LayerStandard.values.Any]);
            // The parameter button can show other forms before ParameterDlg; those are closed, and
            // only the parameter dialog is filled in.
            List<string> seen = Click(dlg, 2, LayerStdDlg.dlgcols.ParameterBtn, f =>
            {
                if (!(f is ParameterDlg)) { f.Close(); return; }
                // butReadPar fills dgvPars; the row whose first cell reads Fire Rating is then
                // selected, which is the name stored as ParameterName.
                Ok(f, "butReadPar");
                DataGridView pars = TestHost.Get<DataGridView>(f, "dgvPars");
                pars.Rows.Cast<DataGridViewRow>().First(r => r.Cells[0].Value.ToString() == "Fire Rating").Selected = true;
                Ok(f);
            });

            // Any messages raised while saving are collected so that a failed save shows them,
            // together with the forms seen earlier, in the assertion text.
            List<string> msgs = TestHost.WithDialogs(() => TestHost.Get<Button>(dlg, "butSave").PerformClick(), null, dlg);
            // DialogResult becomes OK only when saving succeeds; otherwise the joined messages
            // explain why.
            Assert.True(dlg.DialogResult == DialogResult.OK, string.Join(" | ", seen.Concat(msgs)));
            Assert.True(File.Exists(Path.Combine(TestHost.BaseDir, "LayerStandards", "Office.csv")));
            // The editor is disposed before the saved standard is loaded and shown in a fresh one.
            dlg.Dispose();

            // The standard is loaded by name, so everything checked below comes from what was
            // saved, not from the dialog in memory.
            LayerStandard lstd = ReviToDWG_App.configManager.getLayerStandard("Office");
            dlg = Open(lstd, false);
            DataGridView dgv = Grid(dlg);
            // The first cell of each row holds the component name; the order of the three rows
            // must survive the round trip.
            Assert.Equal(new[] { "Agent", "Major", "Fire" }, dgv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value.ToString()));
            Assert.Equal(values[(int)LayerStandard.values.FixedList], dgv.Rows[1].Cells[(int)LayerStdDlg.dlgcols.Values].Value);
            Assert.Equal(contexts[(int)LayerStandard.context.Parameter], dgv.Rows[2].Cells[(int)LayerStdDlg.dlgcols.Context].Value);
            // The cleared All categories cell must come back as false, not as the default.
            Assert.Equal(false, dgv.Rows[2].Cells[(int)LayerStdDlg.dlgcols.AllCategories].Value);
            Assert.Equal("A", lstd.getComponent("Agent").getDefaultLayerName());
            // The Value column of Major's table keeps the order in which the two rows were
            // entered.
            Assert.Equal(new[] { "WALL", "DOOR" }, lstd.getComponentValuesTable("Major").Rows.Cast<DataRow>().Select(r => r["Value"].ToString()));
            Assert.Equal("Fire Rating", lstd.getCategoryInfo_Component("Fire").ParameterName);
            Assert.Equal(new[] { -2000023 }, lstd.getCategoriesList("Fire"));
            dlg.Close();
        }

        // A context list after a fixed list: its values are saved with their contexts and are
        // read back, with them, when the standard is loaded and its list opened again.
        [Fact]
        public void ContextListKeepsItsContextsAndReopens()
        {
            TestHost.Start();
            LayerStdDlg dlg = Open(null, true);
            TestHost.Get<TextBox>(dlg, "textBoxLayerStd").Text = "Context";
            // The context list below refers to WALL and DOOR, which are the values given to Major
            // in this row.
            DefineMajor(dlg, 0);
            Append(dlg);
            // Minor has an empty delimiter as the last component.
            Define(dlg, 1, "Minor", 4, "");
            Choose(dlg, 1, LayerStdDlg.dlgcols.Context, contexts[(int)LayerStandard.context.UserDefinedPerCategory]);
            Choose(dlg, 1, LayerStdDlg.dlgcols.Values, values[(int)LayerStandard.values.ContextList]);
            // Each entry is context, value and description joined by '/'; the same strings are
            // split into cells for entry and rebuilt for both checks.
            string[] rows = { "WALL/EXT/Exterior", "WALL/INT/Interior", "DOOR/ENT/Entrance" };
            Click(dlg, 1, LayerStdDlg.dlgcols.ValuesBtn, f =>
            {
                DataGridView g = TestHost.Get<DataGridView>(f, "dgv");
                // Split gives three strings, which fill the three cells of a new row in order.
                foreach (string r in rows) g.Rows.Add(r.Split('/'));
                f.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();   // a private field of the base dialog
            });
            // The messages are shown in the assertion text if saving does not end with OK.
            List<string> msgs = TestHost.WithDialogs(() => TestHost.Get<Button>(dlg, "butSave").PerformClick(), null, dlg);
            Assert.True(dlg.DialogResult == DialogResult.OK, string.Join(" | ", msgs));
            dlg.Dispose();

            LayerStandard lstd = ReviToDWG_App.configManager.getLayerStandard("Context");
            // The stored table has Context, Value and Desc columns; joining them with '/' rebuilds
            // the entered strings, so order and content are compared at once.
            Assert.Equal(rows, lstd.getComponentValuesTable("Minor").Rows.Cast<DataRow>().Select(r => r["Context"] + "/" + r["Value"] + "/" + r["Desc"]));
            // The reloaded standard is opened for editing and its Minor list is opened again.
            dlg = Open(lstd, false);
            List<string> shown = new List<string>();
            Click(dlg, 1, LayerStdDlg.dlgcols.ValuesBtn, f =>
            {
                // IsNewRow skips the empty entry row at the end of an editable grid; each
                // remaining row's cells are joined in column order, so they must read context,
                // value and description.
                shown.AddRange(TestHost.Get<DataGridView>(f, "dgv").Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
                    .Select(r => string.Join("/", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))));
                // The dialog is closed without OK, so nothing is changed before the comparison.
                f.Close();
            });
            Assert.Equal(rows, shown);
            dlg.Close();

            // the layer assignment offers the values of the context chosen before
            ReviToDWG_App.configManager.GetCurSetting().setLayerStandardName("Context");
            ExpConfig cfg = new ExpConfig(new[] { true, false, false, false, false, false });
            // Any question raised while the form shows is answered Yes.
            TestHost.WithDialogs(() => { cfg.Show(); Application.DoEvents(); }, TestHost.Yes, cfg);
            List<string> offered = new List<string>();
            TestHost.WithDialogs(() =>
            {
                TreeView tree = TestHost.Get<TreeView>(cfg, "treeLayer");
                // Top-level nodes and their direct children are searched, each parent before its
                // children, and the first node with the text Walls becomes the selection.
                tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>().Prepend(n)).First(n => n.Text == "Walls");
                TableLayoutPanel table = TestHost.Get<TableLayoutPanel>(cfg, "tableLayersProjection");
                // The control at column 1, row 1 is Major's drop-down and the one at row 2 is
                // Minor's; the first Major item whose text starts with DOOR is picked.
                ComboBox major = (ComboBox)table.GetControlFromPosition(1, 1);
                major.SelectedIndex = major.Items.Cast<object>().Select(i => i.ToString()).ToList().FindIndex(t => t.StartsWith("DOOR"));
                // Minor's items are read after the DOOR pick, so they reflect that choice.
                offered.AddRange(((ComboBox)table.GetControlFromPosition(1, 2)).Items.Cast<object>().Select(i => i.ToString()));
                cfg.Close();
            }, null, cfg);
            // Only the DOOR entry of the context list remains; both WALL entries are left out, and
            // each item reads value|description.
            Assert.Equal(new[] { "ENT|Entrance" }, offered);
        }

        // A stored standard (not the current one) with a fixed-list component "Major" for all
        // categories and a parameter component "Occ" (Occupants, an integer) of the rooms,
        // whose values 1 to 4 are mapped to "S".
        static void MakeStandard(string name, string parameter = "Occupants", int storageType = 1, int category = -2000160)
        {
            // The standard is built in memory and saved, with no dialog involved.
            DataTable t = new DataTable();
            // createColumns fills the table by reference with the component columns that the rows
            // below follow positionally.
            LayerStandard.createColumns(ref t);
            // The values follow that column order: name, length, delimiter in fourth place, then
            // the context and values kinds given by name.
            t.Rows.Add("Major", 4, false, "-", false, false, "UserDefinedPerCategoryAndRepresentation", "FixedList", false, false);
            t.Rows.Add("Occ", 2, false, "", false, false, "Parameter", "Any", false, false);
            LayerStandard l = new LayerStandard();
            // The name given here is the one tests then load with configManager.getLayerStandard.
            l.setName(name, true);
            l.setDataTable(t);
            // Major's values table is fetched, filled and written back with
            // setComponentValuesTable before saving.
            DataTable v = l.getComponentValuesTable("Major");
            v.Rows.Add("WALL", "Walls");
            v.Rows.Add("DOOR", "Doors");
            l.setComponentValuesTable("Major", v);
            // The negative keys serve as ids: the entries below carry Component_ID -2, which links
            // them to Occ's entry under key -2.
            l.dict_CategoryInfo_Components[-1] = new CategoryInfo_Components { Component = "Major" };
            // parameter and storageType also go into the mapping entry below, so a test can switch
            // Occ to another parameter and storage type in one call.
            l.dict_CategoryInfo_Components[-2] = new CategoryInfo_Components { Component = "Occ", AllCategories = false, DefineByCatUsed = true, ParameterName = parameter, ParStorageType = storageType };
            // Only one category is given to Occ, the one passed as category.
            l.dict_CategoryInfo_Categories[-1] = new CategoryInfo_Categories { Component_ID = -2, Category_ID = category };
            // Integer values 1 through 4 map to S; the later tests try 3 to 6, which overlaps at 3
            // and 4, and 5, which lies outside.
            l.dict_CategoryInfo_MappingTable[-1] = new CategoryInfo_MappingTableEntry { Component_ID = -2, iStorageType = storageType, Value_Int_Lower = 1, Value_Int_Upper = 4, LayerValue = "S" };
            // save writes the standard to disk, so the dialogs opened afterwards read it back from
            // there.
            l.save();
        }

        // Editing a stored standard: the fixed list gets a value, and the component, no longer
        // for all categories, gets two categories; both are saved and read back.
        [Fact]
        public void FixedListValuesAndCategorySelectionAreSavedAndReadBack()
        {
            TestHost.Start();
            MakeStandard("Other");
            LayerStdDlg dlg = Open(ReviToDWG_App.configManager.getLayerStandard("Other"), false);
            // Row 0 is Major; the new entry WIND follows WALL and DOOR in the saved list.
            Click(dlg, 0, LayerStdDlg.dlgcols.ValuesBtn, f =>
            {
                TestHost.Get<DataGridView>(f, "dgv").Rows.Add("", "WIND", "Windows");
                Ok(f);
            });
            // The click runs the check box handler as a user would, and the value is then forced
            // to false since Set raises no click.
            Click(dlg, 0, LayerStdDlg.dlgcols.AllCategories);
            Set(dlg, 0, LayerStdDlg.dlgcols.AllCategories, false);
            Click(dlg, 0, LayerStdDlg.dlgcols.CategoriesBtn, f =>
            {
                CheckedListBox list = TestHost.Get<CheckedListBox>(f, "listCategories");
                // Walls and Windows are checked, so the reloaded list must hold two ids.
                list.SetItemChecked(list.Items.IndexOf("Walls"), true);
                list.SetItemChecked(list.Items.IndexOf("Windows"), true);
                Ok(f);
            });
            List<string> msgs = TestHost.WithDialogs(() => TestHost.Get<Button>(dlg, "butSave").PerformClick(), null, dlg);
            Assert.True(dlg.DialogResult == DialogResult.OK, string.Join(" | ", msgs));
            dlg.Dispose();

            LayerStandard lstd = ReviToDWG_App.configManager.getLayerStandard("Other");
            Assert.Equal(new[] { "WALL", "DOOR", "WIND" }, lstd.getComponentValuesTable("Major").Rows.Cast<DataRow>().Select(r => r["Value"].ToString()));
            Assert.False(lstd.isForAllCategories("Major"));
            // The ids are sorted in descending order, so the check does not depend on the stored
            // order.
            Assert.Equal(new[] { -2000011, -2000014 }, lstd.getCategoriesList("Major").OrderByDescending(c => c));
        }

        // A host-type mapping (category Walls to a value) made from LayerStdDlg is saved with the
        // standard open there, not the configuration's current one; moving the type to another
        // value moves the mark (grey) to that value's row.
        [Fact]
        public void HostTypeMappingIsSavedForTheStandardBeingEdited()
        {
            TestHost.Start();
            MakeStandard("Other");
            LayerStdDlg dlg = Open(ReviToDWG_App.configManager.getLayerStandard("Other"), false);
            List<System.Drawing.Color> colours = null;
            // The mapping button of Major opens a dialog with the standard's values on one side
            // and the model's element types on the other.
            Click(dlg, 0, LayerStdDlg.dlgcols.MappingBtn, f =>
            {
                DataGridView std = TestHost.Get<DataGridView>(f, "dgvLayerStd");
                DataGridView revit = TestHost.Get<DataGridView>(f, "dgvRevitElements");
                // The second cell holds the type name and the first is the check box that assigns
                // the type to the current value.
                DataGridViewRow walls = revit.Rows.Cast<DataGridViewRow>().First(r => r.Cells[1].Value.ToString() == "Walls");
                revit.CurrentCell = walls.Cells[0];
                // Walls is first assigned to value 0, WALL, then moved to value 1, DOOR.
                foreach (int value in new[] { 0, 1 })
                {
                    // (a selected type row would select its value again)
                    revit.ClearSelection();
                    // The current cell selects the value the type is assigned to on the next
                    // check.
                    std.CurrentCell = std.Rows[value].Cells[0];
                    // The check box is set and the handler is then called directly, since setting
                    // Value alone raises no content click.
                    walls.Cells[0].Value = true;
                    TestHost.Call(f, "dgvRevitElements_CellContentClick", revit, new DataGridViewCellEventArgs(0, walls.Index));
                }
                // The colours are read before saving: only the row of the value Walls now belongs
                // to should be grey.
                colours = std.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Style.BackColor).ToList();
                // butSave of the mapping dialog writes the mapping; the editor is then only
                // closed, not saved.
                Ok(f, "butSave");
            });
            dlg.Close();

            Assert.Equal(new[] { System.Drawing.Color.White, System.Drawing.Color.LightGray }, colours);
            // The mapping file sits in the standard's own folder, named after the component.
            string[] lines = File.ReadAllLines(Path.Combine(TestHost.BaseDir, "LayerStandards", "Other", "Mapping_Major.csv"));
            // The line after the first holds Walls and the value it ended on, DOOR, separated by
            // ';'.
            Assert.Equal(new[] { "Walls", "DOOR" }, lines[1].Split(';'));
        }

        // An integer range that overlaps the one already mapped is refused; the standard keeps
        // the first.
        [Fact]
        public void ParameterMappingWithOverlappingRangeIsRefused()
        {
            TestHost.Start();
            MakeStandard("Other");
            LayerStdDlg dlg = Open(ReviToDWG_App.configManager.getLayerStandard("Other"), false);
            int entries = 0;
            List<string> seen = Click(dlg, 1, LayerStdDlg.dlgcols.MappingBtn, f =>
            {
                // A question shown before the mapping dialog is answered Yes; only the mapping
                // dialog itself is filled in.
                if (!(f is ParameterMappingDlg)) { TestHost.Yes(f); return; }
                // (after the watchdog's tick, so that it closes the message box)
                f.BeginInvoke((Action)(() =>
                {
                // 3 to 6 overlaps the stored 1 to 4 at 3 and 4.
                TestHost.Get<TextBox>(f, "textLower").Text = "3";
                TestHost.Get<TextBox>(f, "textUpper").Text = "6";
                TestHost.Get<TextBox>(f, "textValue").Text = "L";
                // This Add is refused with a message box.
                Ok(f, "butAdd");
                // The count is read right after the refused add, from the standard the dialog
                // works on, so it shows whether an entry slipped in.
                entries = ((ParameterMappingDlg)f).lstd.dict_CategoryInfo_MappingTable.Count;
                // Cancel leaves without keeping anything, and the saved check below must find the
                // original entry alone.
                Ok(f, "butCancel");
                }));
            });
            // Only the entry from MakeStandard is present after the refused add.
            Assert.Equal(1, entries);
            Assert.Equal(2, seen.Count);    // the dialog and the refusal
            // The editor is saved anyway, so the reload reads a standard written after the
            // refusal.
            TestHost.WithDialogs(() => TestHost.Get<Button>(dlg, "butSave").PerformClick(), null, dlg);
            dlg.Dispose();

            LayerStandard lstd = ReviToDWG_App.configManager.getLayerStandard("Other");
            // Single fails if the refused range was stored as a second entry.
            CategoryInfo_MappingTableEntry entry = lstd.dict_CategoryInfo_MappingTable.Values.Single();
            Assert.Equal(new object[] { 1, 4, "S" }, new object[] { entry.Value_Int_Lower, entry.Value_Int_Upper, entry.LayerValue });
        }

        // A mapping added and confirmed with OK stays when the dialog is opened again and
        // cancelled.
        [Fact]
        public void CancelledParameterMappingKeepsAnEntryConfirmedBefore()
        {
            TestHost.Start();
            MakeStandard("Other");
            LayerStdDlg dlg = Open(ReviToDWG_App.configManager.getLayerStandard("Other"), false);
            // The first pass adds and confirms an entry; the second opens the dialog again and
            // cancels.
            foreach (bool add in new[] { true, false })
                Click(dlg, 1, LayerStdDlg.dlgcols.MappingBtn, f =>
                {
                    if (!(f is ParameterMappingDlg)) { TestHost.Yes(f); return; }
                    f.BeginInvoke((Action)(() =>
                    {
                        // On the second pass nothing is changed before Cancel, so the only
                        // question is whether the earlier entry survives.
                        if (!add) { Ok(f, "butCancel"); return; }
                        // Only the lower bound is typed; 5 lies outside the stored 1 to 4, so the
                        // add is accepted.
                        TestHost.Get<TextBox>(f, "textLower").Text = "5";
                        TestHost.Get<TextBox>(f, "textValue").Text = "L";
                        Ok(f, "butAdd");
                        Ok(f);
                    }));
                });
            TestHost.WithDialogs(() => TestHost.Get<Button>(dlg, "butSave").PerformClick(), null, dlg);
            dlg.Dispose();

            // Both layer values are present after sorting, so the entry confirmed on the first
            // pass was kept through the cancel.
            Assert.Equal(new[] { "L", "S" }, ReviToDWG_App.configManager.getLayerStandard("Other").dict_CategoryInfo_MappingTable.Values.Select(e => e.LayerValue).OrderBy(v => v));
        }

        // Once a mapping is deleted, the fields take a new entry: Add comes on, not Update.
        [Fact]
        public void ParameterMappingIsAddedAfterADeletion()
        {
            TestHost.Start();
            MakeStandard("Other");
            LayerStdDlg dlg = Open(ReviToDWG_App.configManager.getLayerStandard("Other"), false);
            Click(dlg, 1, LayerStdDlg.dlgcols.MappingBtn, f =>
            {
                if (!(f is ParameterMappingDlg)) { TestHost.Yes(f); return; }
                f.BeginInvoke((Action)(() =>
                {
                    // The only row, the S entry from MakeStandard, is selected and deleted.
                    TestHost.Get<DataGridView>(f, "dgvMappings").Rows[0].Selected = true;
                    Ok(f, "butDel");
                    // 5 to 6 is typed into the fields the deleted entry left behind.
                    TestHost.Get<TextBox>(f, "textLower").Text = "5";
                    TestHost.Get<TextBox>(f, "textUpper").Text = "6";
                    TestHost.Get<TextBox>(f, "textValue").Text = "L";
                    Ok(f, "butAdd");
                    Ok(f);
                }));
            });
            TestHost.WithDialogs(() => TestHost.Get<Button>(dlg, "butSave").PerformClick(), null, dlg);
            dlg.Dispose();

            // Single shows that S is gone and that the new values form one entry, not an update of
            // the removed one.
            CategoryInfo_MappingTableEntry entry = ReviToDWG_App.configManager.getLayerStandard("Other").dict_CategoryInfo_MappingTable.Values.Single();
            Assert.Equal(new object[] { 5, 6, "L" }, new object[] { entry.Value_Int_Lower, entry.Value_Int_Upper, entry.LayerValue });
        }

        // A length parameter (the levels' Elevation, one below zero): its values are read with
        // their sign, a range taken from them gets the default tolerance of one tenth, and a
        // value mapped already (0, by the standard) is refused.
        [Fact]
        public void ParameterMappingOfALengthKeepsSignAndDefaultTolerance()
        {
            // A unique temporary file per run keeps the altered model apart from the shared
            // sample.
            string model = Path.Combine(Path.GetTempPath(), "rtd-model-" + Guid.NewGuid().ToString("N") + ".xml");
            // One element is inserted before the element with id 600, with a negative Elevation of
            // the length kind; its category id is the one passed to MakeStandard below, so its
            // value is among those read.
            File.WriteAllText(model, File.ReadAllText(TestHost.FindUp(Path.Combine("stubs", "RevitHost", "SampleModel.xml"))).Replace("<Element id=\"600\"",
                "<Element id=\"202\" name=\"Basement\" category=\"-2000240\"><p name=\"Elevation\" storage=\"Double\" spec=\"autodesk.spec.aec:length-2.0.0\" value=\"-3000\"/></Element><Element id=\"600\""));
            // The host starts on the altered model instead of the sample.
            TestHost.Start(model: model);
            // Storage type 2 goes with the Value_Double fields checked at the end, and Elevation
            // replaces Occupants as the parameter.
            MakeStandard("Other", "Elevation", 2, -2000240);
            LayerStdDlg dlg = Open(ReviToDWG_App.configManager.getLayerStandard("Other"), false);
            List<string> read = null;
            string error = null;
            Click(dlg, 1, LayerStdDlg.dlgcols.MappingBtn, f =>
            {
                if (!(f is ParameterMappingDlg)) { TestHost.Yes(f); return; }
                f.BeginInvoke((Action)(() =>
                {
                    // The work runs inside BeginInvoke, after Click's own wrapper has returned, so
                    // exceptions are caught here and checked after the dialog closes.
                    try
                    {
                        // butReadParValues fills listValues with the parameter's values as text.
                        Ok(f, "butReadParValues");
                        ListBox list = TestHost.Get<ListBox>(f, "listValues");
                        read = list.Items.Cast<string>().ToList();
                        // Items 0 and 1 are copied in turn and added as B0 and B1; B1 is expected
                        // to be missing from the result.
                        for (int i = 0; i < 2; i++)
                        {
                            list.SelectedIndex = i;
                            Ok(f, "butCopyVal");
                            TestHost.Get<TextBox>(f, "textValue").Text = "B" + i;
                            Ok(f, "butAdd");
                        }
                        Ok(f);
                    }
                    catch (Exception e) { error = e.ToString(); f.Close(); }
                }));
            });
            TestHost.WithDialogs(() => TestHost.Get<Button>(dlg, "butSave").PerformClick(), null, dlg);
            dlg.Dispose();

            Assert.Null(error);
            // The values keep their sign and come in ascending order.
            Assert.Equal(new[] { "-3000", "0", "3000" }, read);
            // Sorting by the lower bound puts B0 at -3000 before S.
            List<CategoryInfo_MappingTableEntry> entries = ReviToDWG_App.configManager.getLayerStandard("Other").dict_CategoryInfo_MappingTable.Values.OrderBy(e => e.Value_Double_Lower).ToList();
            Assert.Equal(new[] { "B0", "S" }, entries.Select(e => e.LayerValue));
            // A copied single value gives equal bounds, -3000 to -3000, and the tolerance defaults
            // to 0.1.
            Assert.Equal(new[] { -3000, -3000, 0.1 }, new[] { entries[0].Value_Double_Lower, entries[0].Value_Double_Upper, entries[0].Double_Eps });
        }

        // ExpConfig's general tab renames the configuration's standard: its file and folder
        // take the new name, and so does every configuration that uses it.
        [Fact]
        public void RenamingAStandardUpdatesTheConfigurationsUsingIt()
        {
            TestHost.Start();
            string dir = Path.Combine(TestHost.BaseDir, "LayerStandards");
            // Without arguments ExpConfig opens on the current configuration.
            ExpConfig dlg = new ExpConfig();
            TestHost.WithDialogs(() => { dlg.Show(); Application.DoEvents(); }, null, dlg);
            // The current configuration starts on the AIA standard.
            Assert.Equal("AIA", TestHost.Get<ComboBox>(dlg, "comboLayerStandards").Text);
            // the name of another standard is refused, and nothing is renamed
            TestHost.Get<TextBox>(dlg, "textLayerStandardName").Text = "ON_6240_4";
            List<string> refused = new List<string>();
            // Each message shown is read and closed, so the refusal text can be compared.
            TestHost.WithDialogs(() => TestHost.Get<Button>(dlg, "butLstdRename").PerformClick(), f => { refused.Add(TestHost.MsgText(f)); f.Close(); }, dlg);
            // The refusal text is the resource LAYER_CONF_ALREADY_EXISTS filled with the rejected
            // name, compared after trailing whitespace is trimmed.
            Assert.Equal(new[] { string.Format(ReviToDWG_App.rm.GetString("LAYER_CONF_ALREADY_EXISTS"), "ON_6240_4") }, refused.Select(m => m.TrimEnd()));
            // After the refusal both standard files are still in place.
            Assert.True(File.Exists(Path.Combine(dir, "AIA.csv")) && File.Exists(Path.Combine(dir, "ON_6240_4.csv")));
            // The new name contains a space, and it must become the file and folder name as it
            // stands.
            TestHost.Get<TextBox>(dlg, "textLayerStandardName").Text = "AIA new";
            List<string> msgs = TestHost.WithDialogs(() => TestHost.Get<Button>(dlg, "butLstdRename").PerformClick(), null, dlg);
            // An accepted rename must raise no message at all.
            Assert.True(msgs.Count == 0, string.Join(" | ", msgs));
            Assert.Equal("AIA new", TestHost.Get<ComboBox>(dlg, "comboLayerStandards").Text);
            dlg.Close();

            Assert.True(File.Exists(Path.Combine(dir, "AIA new.csv")) && Directory.Exists(Path.Combine(dir, "AIA new")));
            Assert.False(File.Exists(Path.Combine(dir, "AIA.csv")) || Directory.Exists(Path.Combine(dir, "AIA")));
            // ConfigSettings.csv is read as lines of ';'-separated fields.
            string[] rows = File.ReadAllLines(Path.Combine(TestHost.BaseDir, "Configurations", "ConfigSettings.csv"));
            // The configuration named AIA keeps its name in the first field, while the standard
            // field after it takes the new name.
            Assert.StartsWith("AIA;AIA new;", rows.Single(r => r.StartsWith("AIA;")));
            // The settings are read again from disk, so the last check goes through the saved file
            // rather than memory.
            ReviToDWG_App.configManager.readConfigSettings();
            Assert.Equal("AIA new", ReviToDWG_App.configManager.getCurrentLayerStandard().getName());
        }

        // The fixed list of the default standard's Status takes values from a DWG's layers:
        // the Status part of each layer name, when new and not longer than the component.
        [Fact]
        public void FixedListImportsValuesFromTheLayersOfADwg()
        {
            TestHost.Start();
            // The drawing is written into the test's base folder so the file dialog can be given
            // its full path.
            string dwg = Path.Combine(TestHost.BaseDir, "layers.dwg");
            // The database is built as a new default drawing without a document, so it can be
            // filled and saved from the test.
            using (Autodesk.AutoCAD.DatabaseServices.Database db = new Autodesk.AutoCAD.DatabaseServices.Database(true, true))
            {
                using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // The layer table is opened for write so the new layers can be added.
                    Autodesk.AutoCAD.DatabaseServices.LayerTable lt = (Autodesk.AutoCAD.DatabaseServices.LayerTable)tr.GetObject(db.LayerTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                    // The fourth '-' part of each name is the Status value: X is new, N already
                    // exists, and XY is expected to be refused for its length.
                    foreach (string name in new[] { "A-WALL-FULL-X", "A-DOOR-FULL-N", "A-WALL-FULL-XY" })
                    {
                        Autodesk.AutoCAD.DatabaseServices.LayerTableRecord l = new Autodesk.AutoCAD.DatabaseServices.LayerTableRecord { Name = name, Description = "from DWG" };
                        lt.Add(l);
                        // Each new record is registered with the transaction so it is kept on
                        // commit.
                        tr.AddNewlyCreatedDBObject(l, true);
                    }
                    // The transaction is committed before SaveAs, so the layers are in the saved
                    // file.
                    tr.Commit();
                }
                db.SaveAs(dwg, Autodesk.AutoCAD.DatabaseServices.DwgVersion.AC1032);
            }
            // Row 3 of AIA is the component whose values are checked as Status below.
            LayerStdDlg dlg = Open(ReviToDWG_App.configManager.getLayerStandard("AIA"), false);
            Click(dlg, 3, LayerStdDlg.dlgcols.ValuesBtn, f =>
            {
                // The list editor imports and confirms once its own message loop runs; any other
                // form is taken to be the file dialog.
                if (f is LayerStdListValuesDlg)
                    f.BeginInvoke((Action)(() => { Ok(f, "butImport"); Ok(f); }));
                else
                {
                    // The editable combo box of the file dialog takes the drawing's path, and its
                    // Open button is found by text with the '&' mnemonic marker removed.
                    TestHost.AllControls(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = dwg;
                    TestHost.AllControls(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
                }
            });
            TestHost.WithDialogs(() => TestHost.Get<Button>(dlg, "butSave").PerformClick(), null, dlg);
            dlg.Dispose();

            DataTable values = ReviToDWG_App.configManager.getLayerStandard("AIA").getComponentValuesTable("Status");
            // The existing values keep their order and X is appended last; N and XY add nothing.
            Assert.Equal(new[] { "N", "E", "D", "F", "T", "M", "X" }, values.Rows.Cast<DataRow>().Select(r => r["Value"].ToString()));
            // The new value's description is taken from the layer's description.
            Assert.Equal("from DWG", values.Rows[6]["Desc"]);
        }

        // From ExpConfig's general tab: a copy of the configuration's standard is saved under
        // a new name with the source's values and category settings; chosen (keeping the layer
        // assignments) and deleted, its file and folder are gone.
        [Fact]
        public void CopyOfAStandardIsSavedAndDeletedFromTheConfiguration()
        {
            TestHost.Start();
            string dir = Path.Combine(TestHost.BaseDir, "LayerStandards");
            ExpConfig cfg = new ExpConfig();
            TestHost.WithDialogs(() => { cfg.Show(); Application.DoEvents(); }, null, cfg);
            // The create button opens LayerStdDlg modally; other forms are closed, and the editor
            // is named and saved once its loop runs.
            TestHost.WithDialogs(() => TestHost.Get<Button>(cfg, "butCreateLayerStd").PerformClick(), f =>
            {
                if (!(f is LayerStdDlg)) { f.Close(); return; }
                f.BeginInvoke((Action)(() =>
                {
                    TestHost.Get<TextBox>(f, "textBoxLayerStd").Text = "AIA copy";
                    TestHost.Get<Button>(f, "butSave").PerformClick();
                }));
            }, cfg);
            ComboBox combo = TestHost.Get<ComboBox>(cfg, "comboLayerStandards");
            // After saving, the new standard is offered in the configuration's list.
            Assert.Contains("AIA copy", combo.Items.Cast<string>());
            LayerStandard copy = ReviToDWG_App.configManager.getLayerStandard("AIA copy");
            LayerStandard source = ReviToDWG_App.configManager.getLayerStandard("AIA");
            // The copy's Status list must have as many rows as the source's.
            Assert.Equal(source.getComponentValuesTable("Status").Rows.Count, copy.getComponentValuesTable("Status").Rows.Count);
            // Components and their all-categories flags are compared as joined strings in the same
            // order.
            Assert.Equal(source.dict_CategoryInfo_Components.Values.Select(c => c.Component + c.AllCategories),
                copy.dict_CategoryInfo_Components.Values.Select(c => c.Component + c.AllCategories));

            // Selecting the copy raises a change warning, confirmed with OK; any other form is
            // closed.
            List<string> seen = TestHost.WithDialogs(() => combo.SelectedItem = "AIA copy",
                f => { if (f is LayerStandadChangeWarning) f.BeginInvoke((Action)(() => Ok(f))); else f.Close(); }, cfg);
            // Only the warning appeared while switching.
            Assert.Single(seen);
            // The delete question is answered Yes.
            TestHost.WithDialogs(() => TestHost.Get<Button>(cfg, "butDeleteLayerStd").PerformClick(), TestHost.Yes, cfg);
            cfg.Close();
            Assert.False(File.Exists(Path.Combine(dir, "AIA copy.csv")) || Directory.Exists(Path.Combine(dir, "AIA copy")));
            // The source standard's file is left in place.
            Assert.True(File.Exists(Path.Combine(dir, "AIA.csv")));
        }

        // A mapping deleted in ParameterMappingDlg and then cancelled stays in the standard.
        [Fact]
        public void CancelledParameterMappingKeepsADeletedEntry()
        {
            TestHost.Start();
            MakeStandard("Other");
            LayerStdDlg dlg = Open(ReviToDWG_App.configManager.getLayerStandard("Other"), false);
            List<string> seen = Click(dlg, 1, LayerStdDlg.dlgcols.MappingBtn, f =>
            {
                if (!(f is ParameterMappingDlg)) { TestHost.Yes(f); return; }
                f.BeginInvoke((Action)(() =>
                {
                    // The only mapping row, S, is selected and deleted before Cancel.
                    TestHost.Get<DataGridView>(f, "dgvMappings").Rows[0].Selected = true;
                    Ok(f, "butDel");
                    Ok(f, "butCancel");
                }));
            });
            Assert.Equal(2, seen.Count);    // the dialog and the question to discard the changes
            // The editor is saved, so the reload reads a standard written after the cancelled
            // deletion.
            TestHost.WithDialogs(() => TestHost.Get<Button>(dlg, "butSave").PerformClick(), null, dlg);
            dlg.Dispose();

            // Single and the S value show that the deletion was undone, not stored.
            CategoryInfo_MappingTableEntry entry = ReviToDWG_App.configManager.getLayerStandard("Other").dict_CategoryInfo_MappingTable.Values.Single();
            Assert.Equal("S", entry.LayerValue);
        }

        // The Parameter context is refused for a component used for all categories; its
        // parameter and mapping buttons then stay off.
        [Fact]
        public void RefusedParameterContextLeavesItsButtonsOff()
        {
            TestHost.Start();
            LayerStdDlg dlg = Open(null, true);
            // The refusal is a message box, so the choice is made inside WithDialogs; exactly one
            // form must appear.
            List<string> seen = TestHost.WithDialogs(() => Choose(dlg, 0, LayerStdDlg.dlgcols.Context, contexts[(int)LayerStandard.context.Parameter]), null, dlg);
            Assert.Single(seen);
            DataGridViewRow row = Grid(dlg).Rows[0];
            // Both buttons are DataGridViewDisableButtonCell cells, whose Enabled flag must stay
            // false after the refusal.
            Assert.False(((DataGridViewDisableButtonCell)row.Cells[(int)LayerStdDlg.dlgcols.ParameterBtn]).Enabled);
            Assert.False(((DataGridViewDisableButtonCell)row.Cells[(int)LayerStdDlg.dlgcols.MappingBtn]).Enabled);
            dlg.Close();
        }

        // Categories by type: a stored fixed-list component so set is saved; a parameter
        // component so set is refused for that reason.
        [Fact]
        public void CategoriesByTypeAreRefusedOnlyForAParameterComponent()
        {
            TestHost.Start();
            MakeStandard("Other");
            LayerStdDlg dlg = Open(ReviToDWG_App.configManager.getLayerStandard("Other"), false);
            // Major is taken off all categories first, as in the category test above.
            Click(dlg, 0, LayerStdDlg.dlgcols.AllCategories);
            Set(dlg, 0, LayerStdDlg.dlgcols.AllCategories, false);
            // Row 0, the fixed-list Major, and row 1, the parameter component Occ, are both set to
            // categories by type.
            foreach (int row in new[] { 0, 1 })
                Click(dlg, row, LayerStdDlg.dlgcols.CategoriesBtn, f =>
                {
                    TestHost.Get<RadioButton>(f, "radioByCatType").Checked = true;
                    Ok(f);
                });
            List<string> msgs = new List<string>();
            // Each message is read and closed, so saving ends and the texts can be compared.
            TestHost.WithDialogs(() => TestHost.Get<Button>(dlg, "butSave").PerformClick(), f => { msgs.Add(TestHost.MsgText(f)); f.Close(); }, dlg);
            dlg.Close();
            // Only one message appears, naming Occ, so Major's setting passes the save.
            Assert.Equal(new[] { string.Format(ReviToDWG_App.rm.GetString("PAR_CONTEXT_BY_CATEGORIY_TYPE"), "Occ") }, msgs.Select(m => m.TrimEnd()));
        }

        // A click on the context drop-down of a new row, whose context is not chosen yet.
        [Fact]
        public void ContextComboOfANewRowTakesAClick()
        {
            TestHost.Start();
            LayerStdDlg dlg = Open(null, true);
            // Row 1 exists only after Append, with no context chosen yet.
            Append(dlg);
            // Without a callback no errors are recorded, so the test passes as long as the click
            // handler does not throw.
            Click(dlg, 1, LayerStdDlg.dlgcols.Context);
            dlg.Close();
        }

        // The form-wide key filter follows the grid's current column only for keys typed in
        // the grid: the name box takes a letter while the grid stands on Length.
        [Fact]
        public void KeyFilterOfTheGridLeavesTheNameBoxAlone()
        {
            TestHost.Start();
            LayerStdDlg dlg = Open(null, true);
            DataGridView dgv = Grid(dlg);
            // Length is the current column, which is why a letter typed in the grid is blocked.
            dgv.CurrentCell = dgv.Rows[0].Cells[(int)LayerStdDlg.dlgcols.Length];
            TextBox name = TestHost.Get<TextBox>(dlg, "textBoxLayerStd");
            // One entry per control, in the order of the loop below.
            bool[] handled = new bool[2];
            int i = 0;
            foreach (Control c in new Control[] { name, dgv })
            {
                // Focus is set and DoEvents lets the focus change take effect before the key is
                // sent.
                c.Focus();
                Application.DoEvents();
                KeyPressEventArgs e = new KeyPressEventArgs('a');
                // The form-wide handler is called with each control as the sender, and Handled
                // records whether the key was blocked.
                TestHost.Call(dlg, "dlg_KeyPress", c, e);
                handled[i++] = e.Handled;
            }
            dlg.Close();
            // The name box keeps the letter; the grid, on Length, blocks it.
            Assert.Equal(new[] { false, true }, handled);
        }
    }
}
