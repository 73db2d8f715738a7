using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitToDWG;
using Xunit;

namespace RevitToDWG.Tests
{
    public class ExpConfigTests
    {
        // The configuration dialog, opened on the sample model with the default configuration,
        // shows in its layer assignment tab the layer that LayerAssignments.csv gives a category.
        [Fact]
        public void LayerTabShowsLayerOfCategoryAsConfigurationHoldsIt()
        {
            Document doc = ModelFile.Load(FindUp(Path.Combine("stubs", "RevitHost", "SampleModel.xml")));
            UIControlledApplication uiApp = new UIControlledApplication(doc);
            new ReviToDWG_App().OnStartup(uiApp);
            ReviToDWG_App.gCommandData = uiApp.CreateCommandData();

            // Expected: the first top-level row with a layer whose category the model has.
            HashSet<int> modelCats = new HashSet<int>();
            foreach (Category c in doc.Settings.Categories)
                if (c.Parent == null) modelCats.Add(RevitCompat.ElementIdExtensions.GetInt(c.Id));
            string dir = ReviToDWG_App.configManager.getCurConfigDir();
            if (!dir.EndsWith("\\") && !dir.EndsWith("/")) dir += "\\";
            string[] lines = File.ReadAllLines(dir + "LayerAssignments.csv");
            List<string> header = lines[0].Split(';').Select(h => h.Split(':')[0]).ToList();
            string[] row = lines.Skip(1).Select(l => l.Split(';'))
                .First(r => r.Length == header.Count
                            && r[header.IndexOf("SpecialType")] == "-1"
                            && r[header.IndexOf("Layer")].Length > 0
                            && modelCats.Contains(int.Parse(r[header.IndexOf("CatID")])));
            int catId = int.Parse(row[header.IndexOf("CatID")]);
            string layer = row[header.IndexOf("Layer")];

            ExpConfig dlg = new ExpConfig();
            // A message box of the dialog would wait for a click: close it and keep its text.
            List<string> closed = new List<string>();
            System.Windows.Forms.Timer watchdog = new System.Windows.Forms.Timer { Interval = 1000 };
            watchdog.Tick += (s, e) =>
            {
                foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(x => x != dlg).ToList())
                {
                    closed.Add(f.Text);
                    f.Close();
                }
            };
            watchdog.Start();
            try
            {
                dlg.Show();
                System.Windows.Forms.Application.DoEvents();
                TabControl propSheet = Get<TabControl>(dlg, "propSheet");
                TreeView tree = Get<TreeView>(dlg, "treeLayer");
                TableLayoutPanel table = Get<TableLayoutPanel>(dlg, "tableLayersProjection");

                propSheet.SelectedTab = Get<TabPage>(dlg, "tabLayerGeneral");
                tree.Focus();
                System.Windows.Forms.Application.DoEvents();

                TreeNode node = AllNodes(tree.Nodes).FirstOrDefault(n => n.Tag != null
                    && (int)n.Tag.GetType().GetField("catId").GetValue(n.Tag) == catId
                    && (int)n.Tag.GetType().GetField("specialType").GetValue(n.Tag) == -1);
                Assert.NotNull(node);
                tree.SelectedNode = node;
                System.Windows.Forms.Application.DoEvents();

                // The composed projection layer name stands in column 1 of the table's last row.
                Control shown = table.GetControlFromPosition(1, table.RowCount - 1);
                Assert.True(layer == shown.Text, "layer shown: \"" + shown.Text + "\", expected: \"" + layer
                    + "\"; message boxes closed: " + string.Join(" | ", closed));
            }
            finally
            {
                watchdog.Stop();
                dlg.Close();
                dlg.Dispose();
            }
        }

        static T Get<T>(object o, string field) =>
            (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (TreeNode c in AllNodes(n.Nodes)) yield return c;
            }
        }

        static string FindUp(string relative)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, relative)))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return Path.Combine(dir ?? "", relative);
        }
    }
}
