using System;
using System.Drawing;
using System.Windows.Forms;
using UIDocument = Autodesk.Revit.UI.UIDocument;

namespace RevitToDWG
{
    /// <summary>
    /// Entry to editing the current configuration: the user picks the parts to edit (kept in the
    /// registry as a bit mask, bit 0 = general settings, bits 1-6 = the ExpConfig tabs in the
    /// order of ExpConfig(bool[]), bit 7 = the general options: ExpConfig with all its tabs) and
    /// opens GeneralSettings and/or ExpConfig with them. It stays open until it is closed, and
    /// reports what the opened dialogs changed.
    /// </summary>
    public class ConfigPreDlg : System.Windows.Forms.Form
    {
        public UIDocument uiDoc;
        public bool bConfigPathChanged = false;
        public bool bSettingsChanged = false;
        private CheckBox[] checkTabs;
        private Button butEdit;
        private Button butClose;

        public ConfigPreDlg()
        {
            InitializeComponent();
            uint mask = ReviToDWG_App.registry.getConigTabsSetting();
            for (int i = 0; i < checkTabs.Length; i++)
                checkTabs[i].Checked = (mask & (1u << i)) != 0;
        }

        private void butEdit_Click(object sender, EventArgs e)
        {
            uint mask = 0;
            bool[] selectedTabs = new bool[6];
            for (int i = 0; i < checkTabs.Length; i++)
            {
                if (checkTabs[i].Checked) mask |= 1u << i;
                if (i > 0 && i <= 6) selectedTabs[i - 1] = checkTabs[i].Checked;
            }
            ReviToDWG_App.registry.SaveConigTabsSetting(mask);

            if (checkTabs[0].Checked)
            {
                GeneralSettings dlgGeneral = new GeneralSettings();
                dlgGeneral.ShowDialog();
                bSettingsChanged = bSettingsChanged || dlgGeneral.changes;
            }
            if (checkTabs[7].Checked || Array.IndexOf(selectedTabs, true) >= 0)
            {
                ExpConfig dlgConfig = checkTabs[7].Checked ? new ExpConfig() : new ExpConfig(selectedTabs);
                dlgConfig.ShowDialog();
                bConfigPathChanged = bConfigPathChanged || dlgConfig.bConfigPathChanged;
                // Apply may have saved settings even when the dialog was cancelled.
                bSettingsChanged = true;
            }
        }

        private void InitializeComponent()
        {
            System.Resources.ResourceManager rm = ReviToDWG_App.rm;
            System.Globalization.CultureInfo culture = ReviToDWG_App.GetCulture();
            checkTabs = new CheckBox[8];
            for (int i = 0; i < checkTabs.Length; i++)
            {
                checkTabs[i] = new CheckBox { Text = rm.GetString("CFG_PART_" + i, culture), Location = new Point(12, 12 + 26 * i), Size = new Size(200, 24) };
                Controls.Add(checkTabs[i]);
            }
            butEdit = new Button { Text = rm.GetString("CFG_EDIT", culture), Location = new Point(12, 226), Size = new Size(75, 23) };
            butClose = new Button { Text = rm.GetString("CFG_CLOSE", culture), Location = new Point(137, 226), Size = new Size(75, 23), DialogResult = DialogResult.OK };
            butEdit.Click += butEdit_Click;
            Controls.AddRange(new Control[] { butEdit, butClose });
            Text = rm.GetString("CFG_EDIT_TITLE", culture);
            ClientSize = new Size(224, 261);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            CancelButton = butClose;
        }
    }
}
