/*
 * Shows a fixed-size update dialog. InitializeComponent builds the label and OK button and hooks
 * Load. The Load handler then writes the localized message with curVer and newVer, so both fields
 * must be set before the form is shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RevitToDWG
{
    /// <summary>
    /// Update notice: the installed and the offered version (newVer may be null).
    /// </summary>
    public class UpdateAvailableForm : Form
    {
        public string curVer;
        public string newVer;
        private Label labelMsg;
        private Button butOK;

        public UpdateAvailableForm()
        {
            InitializeComponent();
        }

        private void UpdateAvailableForm_Load(object sender, EventArgs e)
        {
            System.Resources.ResourceManager rm = ReviToDWG_App.rm;
            System.Globalization.CultureInfo culture = ReviToDWG_App.GetCulture();
            // A null newVer concatenates as empty text, so the last line ends at "New version: ".
            labelMsg.Text = rm.GetString("UPDATE_MESSAGE", culture) + Environment.NewLine + Environment.NewLine
                + "Current version: " + curVer + Environment.NewLine + "New version: " + newVer;
        }

        private void InitializeComponent()
        {
            labelMsg = new Label { Location = new Point(12, 12), Size = new Size(360, 90) };
            butOK = new Button { Text = "OK", Location = new Point(297, 110), Size = new Size(75, 23), DialogResult = DialogResult.OK };
            Controls.AddRange(new Control[] { labelMsg, butOK });
            Text = ReviToDWG_App.rm.GetString("UPDATE_AVAILABLE_MSG", ReviToDWG_App.GetCulture());
            ClientSize = new Size(384, 145);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = butOK;
            Load += UpdateAvailableForm_Load;
        }
    }
}
