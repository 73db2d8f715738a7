using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

// The add-in keeps its state in statics, and dialogs share one UI thread: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RevitToDWG.Tests
{
    /// <summary>
    /// Does the host's part for a test: the sample model, a fresh base folder, the add-in's start.
    /// </summary>
    static class TestHost
    {
        public static Document Doc;
        public static UIControlledApplication App;
        public static string BaseDir;

        /// <summary>
        /// Loads the sample model, points the registry's BaseDir at a new empty folder (the
        /// default data is copied there on start) and calls OnStartup. licensed sets the licence
        /// results behind the check, as the licence server would (a non-zero multiple of 17).
        /// </summary>
        public static ExternalCommandData Start(bool licensed = true, string model = "SampleModel.xml")
        {
            BaseDir = Path.Combine(Path.GetTempPath(), "rtd-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(BaseDir);
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\CAD Anwendungen Calvemex\\RevitToDWG"))
            {
                key.SetValue("BaseDir", BaseDir);
                key.SetValue("CurrConfiguration", "AIA");
                key.SetValue("CurExportDir", Path.Combine(BaseDir, "out"));
                key.SetValue("ExportMode", "C");
                key.SetValue("CurList", "");
            }
            Directory.CreateDirectory(Path.Combine(BaseDir, "out"));
            Doc = ModelFile.Load(FindUp(Path.Combine("stubs", "RevitHost", model)));
            App = new UIControlledApplication(Doc);
            ReviToDWG_App.log?.Close();
            new ReviToDWG_App().OnStartup(App);
            ReviToDWG_App.iComServerResultFull = licensed ? 17 : 0;
            ReviToDWG_App.iComServerResultExport = licensed ? 17 : 0;
            ReviToDWG_App.gCommandData = App.CreateCommandData();
            return ReviToDWG_App.gCommandData;
        }

        /// <summary>
        /// Runs action while every other form that opens (a message box, a sub-dialog) is
        /// handed to onForm, or closed when onForm is null; returns the titles of the forms seen.
        /// </summary>
        public static List<string> WithDialogs(Action action, Action<Form> onForm = null, params Form[] keep)
        {
            List<string> seen = new List<string>();
            HashSet<Form> handled = new HashSet<Form>(keep);
            var watchdog = new System.Windows.Forms.Timer { Interval = 300 };
            watchdog.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(x => !handled.Contains(x) && x.Visible).ToList())
                {
                    handled.Add(f);
                    seen.Add(f.Text + ": " + string.Join(" ", AllControls(f).OfType<Label>().Select(l => l.Text)));
                    if (onForm != null) onForm(f);
                    else f.Close();
                }
            };
            watchdog.Start();
            try
            {
                action();
            }
            finally
            {
                watchdog.Stop();
            }
            return seen;
        }

        /// <summary>Opens the export dialog as the Export button does (shown, so that its Load runs).</summary>
        public static ExportDlg OpenExportDlg()
        {
            ExportDlg dlg = new ExportDlg();
            WithDialogs(() => { dlg.Show(); Application.DoEvents(); }, null, dlg);
            return dlg;
        }

        /// <summary>Answers a question with Yes; closes any other form.</summary>
        public static void Yes(Form f)
        {
            Button yes = AllControls(f).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Yes");
            if (yes != null) yes.PerformClick(); else f.Close();
        }

        /// <summary>The text of a message box (Mono draws it, no label holds it).</summary>
        public static string MsgText(Form f) =>
            f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(f) as string ?? f.Text;

        public static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in AllControls(c)) yield return d;
            }
        }

        /// <summary>A non-public field of a form (its controls and state).</summary>
        public static T Get<T>(object o, string field) =>
            (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).GetValue(o);

        /// <summary>Calls a non-public method (an event handler) of a form.</summary>
        public static object Call(object o, string method, params object[] args) =>
            o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).Invoke(o, args);

        public static string FindUp(string relative)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, relative)))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return Path.Combine(dir ?? "", relative);
        }
    }
}
