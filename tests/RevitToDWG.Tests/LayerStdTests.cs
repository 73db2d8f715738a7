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
    public class LayerStdTests
    {
        static List<string> contexts => LayerStandard.getContextList();
        static List<string> values => LayerStandard.getValuesList();

        // ExpConfig's butNewLayerStd/butEditLayerStd: new LayerStdDlg(lstd, create), shown.
        static LayerStdDlg Open(LayerStandard lstd, bool create)
        {
            LayerStdDlg dlg = new LayerStdDlg(lstd, create);
            dlg.Show();
            Application.DoEvents();
            return dlg;
        }

        static DataGridView Grid(Form dlg) => TestHost.Get<DataGridView>(dlg, "dgv");

        static void Set(LayerStdDlg dlg, int row, LayerStdDlg.dlgcols col, object value) =>
            Grid(dlg).Rows[row].Cells[(int)col].Value = value;

        // The user picks an entry of the Context or Values drop-down of a row.
        static void Choose(LayerStdDlg dlg, int row, LayerStdDlg.dlgcols col, string text)
        {
            Set(dlg, row, col, text);
            ComboBox box = new ComboBox { Tag = new KeyValuePair<int, int>(row, (int)col) };
            box.Items.AddRange((col == LayerStdDlg.dlgcols.Context ? contexts : values).ToArray());
            box.SelectedItem = text;
            TestHost.Call(dlg, "cmbox_DropDownClosed", box, EventArgs.Empty);
        }

        // A click on a button or check box cell; onForm gets the sub-dialog (and message boxes).
        static List<string> Click(LayerStdDlg dlg, int row, LayerStdDlg.dlgcols col, Action<Form> onForm = null)
        {
            DataGridView dgv = Grid(dlg);
            dgv.CurrentCell = dgv.Rows[row].Cells[(int)col];
            return TestHost.WithDialogs(() => TestHost.Call(dlg, "dgv_CellContentClick", dgv, new DataGridViewCellEventArgs((int)col, row)), onForm, dlg);
        }

        static void Ok(Form f, string button = "butOK") => TestHost.Get<Button>(f, button).PerformClick();

        // Row values: Component, Length, Delimiter.
        static void Define(LayerStdDlg dlg, int row, string name, int length, string delimiter)
        {
            Set(dlg, row, LayerStdDlg.dlgcols.Component, name);
            Set(dlg, row, LayerStdDlg.dlgcols.Length, length);
            Set(dlg, row, LayerStdDlg.dlgcols.Delimiter, delimiter);
        }

        static void Append(LayerStdDlg dlg) => TestHost.Get<Button>(dlg, "butAppend").PerformClick();

        // A new standard with a constant, a fixed-list and a parameter component is saved to
        // LayerStandards\<name>.csv and its folder, and shows the same when opened again.
        [Fact]
        public void NewStandardWithConstantListAndParameterIsSavedAndReopened()
        {
            TestHost.Start();
            LayerStdDlg dlg = Open(null, true);
            TestHost.Get<TextBox>(dlg, "textBoxLayerStd").Text = "Office";

            Define(dlg, 0, "Agent", 1, "-");
            Choose(dlg, 0, LayerStdDlg.dlgcols.Context, contexts[(int)LayerStandard.context.Constant]);
            Choose(dlg, 0, LayerStdDlg.dlgcols.Values, values[(int)LayerStandard.values.Constant]);
            Click(dlg, 0, LayerStdDlg.dlgcols.ValuesBtn, f => { TestHost.Get<TextBox>(f, "textValue").Text = "A"; Ok(f); });

            Append(dlg);
            Define(dlg, 1, "Major", 4, "-");
            Choose(dlg, 1, LayerStdDlg.dlgcols.Context, contexts[(int)LayerStandard.context.UserDefinedPerCategory]);
            Choose(dlg, 1, LayerStdDlg.dlgcols.Values, values[(int)LayerStandard.values.FixedList]);
            Click(dlg, 1, LayerStdDlg.dlgcols.ValuesBtn, f =>
            {
                DataGridView g = TestHost.Get<DataGridView>(f, "dgv");
                g.Rows.Add("", "WALL", "Walls");
                g.Rows.Add("", "DOOR", "Doors");
                Ok(f);
            });

            Append(dlg);
            Define(dlg, 2, "Fire", 4, "");
            Set(dlg, 2, LayerStdDlg.dlgcols.AllCategories, false);
            Click(dlg, 2, LayerStdDlg.dlgcols.CategoriesBtn, f =>
            {
                CheckedListBox list = TestHost.Get<CheckedListBox>(f, "listCategories");
                list.SetItemChecked(list.Items.IndexOf("Doors"), true);
                Ok(f);
            });
            Choose(dlg, 2, LayerStdDlg.dlgcols.Context, contexts[(int)LayerStandard.context.Parameter]);
            Choose(dlg, 2, LayerStdDlg.dlgcols.Values, values[(int)LayerStandard.values.Any]);
            List<string> seen = Click(dlg, 2, LayerStdDlg.dlgcols.ParameterBtn, f =>
            {
                if (!(f is ParameterDlg)) { f.Close(); return; }
                Ok(f, "butReadPar");
                DataGridView pars = TestHost.Get<DataGridView>(f, "dgvPars");
                pars.Rows.Cast<DataGridViewRow>().First(r => r.Cells[0].Value.ToString() == "Fire Rating").Selected = true;
                Ok(f);
            });

            List<string> msgs = TestHost.WithDialogs(() => TestHost.Get<Button>(dlg, "butSave").PerformClick(), null, dlg);
            Assert.True(dlg.DialogResult == DialogResult.OK, string.Join(" | ", seen.Concat(msgs)));
            Assert.True(File.Exists(Path.Combine(TestHost.BaseDir, "LayerStandards", "Office.csv")));
            dlg.Dispose();

            LayerStandard lstd = ReviToDWG_App.configManager.getLayerStandard("Office");
            dlg = Open(lstd, false);
            DataGridView dgv = Grid(dlg);
            Assert.Equal(new[] { "Agent", "Major", "Fire" }, dgv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value.ToString()));
            Assert.Equal(values[(int)LayerStandard.values.FixedList], dgv.Rows[1].Cells[(int)LayerStdDlg.dlgcols.Values].Value);
            Assert.Equal(contexts[(int)LayerStandard.context.Parameter], dgv.Rows[2].Cells[(int)LayerStdDlg.dlgcols.Context].Value);
            Assert.Equal(false, dgv.Rows[2].Cells[(int)LayerStdDlg.dlgcols.AllCategories].Value);
            Assert.Equal("A", lstd.getComponent("Agent").getDefaultLayerName());
            Assert.Equal(new[] { "WALL", "DOOR" }, lstd.getComponentValuesTable("Major").Rows.Cast<DataRow>().Select(r => r["Value"].ToString()));
            Assert.Equal("Fire Rating", lstd.getCategoryInfo_Component("Fire").ParameterName);
            Assert.Equal(new[] { -2000023 }, lstd.getCategoriesList("Fire"));
            dlg.Close();
        }
    }
}
