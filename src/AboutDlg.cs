/*
 * Shows a fixed About dialog whose label, filled on Load, gives the add-in name and version.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RevitToDWG
{
    /// <summary>
    /// About box: shows the add-in's version (set by StartupToolsConnector.ShowAboutDialog).
    /// </summary>
    public class AboutDlg : Form
    {
        public string version;
        private Label labelVersion;
        private Button butOK;

        public AboutDlg()
        {
            InitializeComponent();
        }

        private void AboutDlg_Load(object sender, EventArgs e)
        {
            // version is read only here, so it must be set before the form is shown.
            labelVersion.Text = "RevitToDWG" + Environment.NewLine + "Version " + version;
        }

        private void InitializeComponent()
        {
            labelVersion = new Label { Location = new Point(12, 12), Size = new Size(300, 40) };
            butOK = new Button { Text = "OK", Location = new Point(237, 60), Size = new Size(75, 23), DialogResult = DialogResult.OK };
            Controls.AddRange(new Control[] { labelVersion, butOK });
            Text = ReviToDWG_App.rm.GetString("BUT_ABOUT", ReviToDWG_App.GetCulture());
            ClientSize = new Size(324, 95);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = butOK;
            Load += AboutDlg_Load;
        }
    }
}
