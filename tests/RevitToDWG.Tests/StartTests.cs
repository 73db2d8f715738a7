using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace RevitToDWG.Tests
{
    public class StartTests
    {
        // The start puts the five buttons on the ribbon, each naming a command class of the
        // add-in, and reads the default configuration; the end of the session closes the log
        // (under Mono ReleaseComObject then refuses the managed licence stand-in).
        [Fact]
        public void StartPutsFiveCommandsOnRibbonAndShutdownClosesLog()
        {
            TestHost.Start();
            RibbonPanel panel = Assert.Single(TestHost.App.Panels);
            Assert.Equal(new[] { "RevitToDWG.MangageConfigs", "RevitToDWG.CreateSpaces", "RevitToDWG.DoHelp", "RevitToDWG.DoAbout", "RevitToDWG.DoPermDlg" },
                panel.Buttons.Select(b => b.ClassName));
            foreach (PushButtonData b in panel.Buttons)
                Assert.True(typeof(IExternalCommand).IsAssignableFrom(System.Reflection.Assembly.LoadFrom(b.AssemblyName).GetType(b.ClassName, true)));
            Assert.Equal("AIA", ReviToDWG_App.configManager.GetCurSetting().getName());

            Exception ex = Record.Exception(() => new ReviToDWG_App().OnShutdown(TestHost.App));
            Assert.True(ex == null || ex is ArgumentException, ex?.ToString());
            Assert.Null(ReviToDWG_App.log.BaseStream);
        }

        // Export without a licence: the licence server's answer, then the export dialog with its
        // no-permission title and OK off.
        [Fact]
        public void ExportCommandOpensDialogWithoutPermission()
        {
            TestHost.Start(licensed: false);
            ReviToDWG_App.gCommandData = null;
            string title = null;
            bool ok = true;
            string message = "";
            List<string> seen = TestHost.WithDialogs(
                () => new MangageConfigs().Execute(TestHost.App.CreateCommandData(), ref message, new ElementSet()),
                f =>
                {
                    // The dialog is seen while its Load waits for the licence box: read it once shown.
                    if (f is ExportDlg) f.Shown += (s, e) => { title = f.Text; ok = TestHost.Get<Button>(f, "butOK").Enabled; f.BeginInvoke(new Action(f.Close)); };
                    else f.Close();
                });
            Assert.Equal(ReviToDWG_App.rm.GetString("DLG_EXPORT_NO_PERM", ReviToDWG_App.GetCulture()), title);
            Assert.False(ok);
            Assert.Contains(seen, s => s.StartsWith("Licence:"));
        }

        // About without an update report: the about box with the version, no update notice.
        [Fact]
        public void AboutShowsVersionAndNoUpdateNotice()
        {
            TestHost.Start();
            string message = "";
            Result result = Result.Failed;
            List<string> seen = TestHost.WithDialogs(() => result = new DoAbout().Execute(TestHost.App.CreateCommandData(), ref message, new ElementSet()));
            Assert.Equal(Result.Succeeded, result);
            string about = Assert.Single(seen);
            Assert.Contains("Version 12.11", about);
        }

        // An update report shows the update notice with the installed and the new version.
        [Fact]
        public void UpdateReportShowsBothVersions()
        {
            TestHost.Start();
            var ct = new StartupTools.StartupToolsConnector(ReviToDWG_App.getSoftwareDefinitionObject())
            {
                UpdatedVersionAvailable = true,
                newReleaseNumber = "12.12"
            };
            List<string> seen = TestHost.WithDialogs(() => ct.ShowUpdateDialog());
            string notice = Assert.Single(seen);
            Assert.StartsWith(ReviToDWG_App.rm.GetString("UPDATE_AVAILABLE_MSG", ReviToDWG_App.GetCulture()), notice);
            Assert.Contains("12.11", notice);
            Assert.Contains("12.12", notice);
        }

        // Help hands the help address of the model's language to the browser launcher.
        [Fact]
        public void HelpHandsLanguagesAddressToLauncher()
        {
            TestHost.Start();
            string opened = Path.Combine(TestHost.BaseDir, "opened.txt");
            Environment.SetEnvironmentVariable("RTD_OPENED", opened);
            Environment.SetEnvironmentVariable("PATH", Path.GetDirectoryName(TestHost.FindUp(Path.Combine("stubs", "launcher", "xdg-open"))) + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            string message = "";
            Assert.Equal(Result.Succeeded, new DoHelp().Execute(TestHost.App.CreateCommandData(), ref message, new ElementSet()));
            for (int i = 0; i < 50 && !File.Exists(opened); i++) Thread.Sleep(100);
            Assert.Equal(new[] { "https://docs.vendor.example/ENU" }, File.ReadAllLines(opened));
        }

        // The licence button shows the licence server's dialog and reads the results again: the
        // stand-in refuses, so both stay 0.
        [Fact]
        public void LicenceDialogLeavesResultsRefused()
        {
            TestHost.Start(licensed: true);
            string message = "";
            List<string> seen = TestHost.WithDialogs(() => new DoPermDlg().Execute(TestHost.App.CreateCommandData(), ref message, new ElementSet()));
            Assert.Contains(seen, s => s.StartsWith("Licence:"));
            Assert.Equal(0, ReviToDWG_App.iComServerResultFull);
            Assert.Equal(0, ReviToDWG_App.iComServerResultExport);
        }
    }
}
