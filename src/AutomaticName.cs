/*
 * Edits the parent export dialog's DWG name rule live. Load copies the parent's fields into the
 * controls while parent.bInInit is set, so the change handlers don't write back, and then takes a
 * snapshot. Each control change runs ruleChanged, which writes every value to the parent, lets
 * updateDwgName recompose and save the rule, and shows the resulting name. Closing without OK
 * writes the snapshot and the original rule string back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RevitToDWG
{
    /// <summary>
    /// Edits the DWG name rule of the export dialog: the parts model name (R), sheet number (N),
    /// view name (V) and a view parameter (P), with one separator in front of N, V and P. Every
    /// change goes to the parent's public fields and parent.updateDwgName(), which saves the rule
    /// and builds the name of the current view.
    /// </summary>
    public class AutomaticName : Form
    {
        public string newname;
        private ExportDlg parent;
        private CheckBox checkRevitModel;
        private CheckBox checkSheetNr;
        private CheckBox checkViewName;
        private TextBox textDel1;
        private TextBox textDel2;
        private TextBox textDel3;
        private ComboBox comboParameters;
        private Label labelName;
        private TextBox textName;
        private Button butOK;
        private Button butCancel;
        private object[] original;
        private string originalRule;

        public AutomaticName(ExportDlg parent)
        {
            this.parent = parent;
            InitializeComponent();
        }

        private void AutomaticName_Load(object sender, EventArgs e)
        {
            // While bInInit is true ruleChanged returns at once, so the controls set below don't
            // push a half-loaded rule to the parent one by one.
            parent.bInInit = true;
            checkRevitModel.Checked = parent.checkRevitModel_Checked;
            checkSheetNr.Checked = parent.checkSheetNr_Checked;
            checkViewName.Checked = parent.checkViewName_Checked;
            textDel1.Text = parent.textDel1_Text;
            textDel2.Text = parent.textDel2_Text;
            textDel3.Text = parent.textDel3_Text;
            comboParameters.Items.AddRange(parent.comboParameters_Items.ToArray());
            // The parent keeps only the parameter's name from the stored rule ("~<count><letters>...");
            // its index is found here, when the rule's letters hold P.
            string rule = originalRule = parent.DwgNameRule ?? "";
            // The digit after the first character counts the part letters that follow; e.g.
            // "~3RNP" gives count 3 and letters "RNP", so withPar is true. A non-digit gives 0
            // letters, and a rule shorter than two characters gives no P.
            int count = rule.Length > 1 && char.IsDigit(rule[1]) ? rule[1] - '0' : 0;
            bool withPar = rule.Length >= 2 + count && rule.Substring(2, count).Contains("P");
            int index = withPar ? parent.comboParameters_Items.IndexOf(parent.comboParameters_Text ?? "") : 0;
            // Without P in the rule, or when the parent's parameter name isn't in the list, the
            // first parameter is selected.
            comboParameters.SelectedIndex = index < 0 ? 0 : index;
            // The snapshot is in the order FormClosed casts it back, and the index is taken after
            // the fallback above.
            original = new object[] { parent.checkRevitModel_Checked, parent.checkSheetNr_Checked, parent.checkViewName_Checked,
                parent.textDel1_Text, parent.textDel2_Text, parent.textDel3_Text, comboParameters.SelectedIndex, parent.comboParameters_Text };
            labelName.Text = "DWG name for view \"" + parent.curView.Name + "\":";
            parent.bInInit = false;
            // This one explicit call pushes the loaded values to the parent and shows the current
            // view's name.
            ruleChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Cancel puts the parent's rule back as it was on opening (and saves it again).
        /// </summary>
        private void AutomaticName_FormClosed(object sender, FormClosedEventArgs e)
        {
            // original is null only when Load never ran, so there is nothing to restore.
            if (DialogResult == DialogResult.OK || original == null) return;
            parent.checkRevitModel_Checked = (bool)original[0];
            parent.checkSheetNr_Checked = (bool)original[1];
            parent.checkViewName_Checked = (bool)original[2];
            parent.textDel1_Text = (string)original[3];
            parent.textDel2_Text = (string)original[4];
            parent.textDel3_Text = (string)original[5];
            parent.comboParameters_SelectedIndex = (int)original[6];
            parent.comboParameters_Text = (string)original[7];
            parent.updateDwgName();
            // The stored rule itself goes back too (a recomposed rule may differ in its spelling).
            parent.DwgNameRule = originalRule;
            ReviToDWG_App.registry.SaveDwgNameRule(originalRule);
        }

        private void ruleChanged(object sender, EventArgs e)
        {
            if (parent.bInInit) return;
            parent.checkRevitModel_Checked = checkRevitModel.Checked;
            parent.checkSheetNr_Checked = checkSheetNr.Checked;
            parent.checkViewName_Checked = checkViewName.Checked;
            parent.textDel1_Text = textDel1.Text;
            parent.textDel2_Text = textDel2.Text;
            parent.textDel3_Text = textDel3.Text;
            parent.comboParameters_SelectedIndex = comboParameters.SelectedIndex;
            parent.comboParameters_Text = comboParameters.Text;
            parent.updateDwgName();
            // newname keeps the last composed name for the caller after the dialog closes.
            newname = parent.curDwgName;
            textName.Text = newname;
        }

        /// <summary>
        /// Every editing control shares ruleChanged, and each separator box takes one character.
        /// </summary>
        private void InitializeComponent()
        {
            checkRevitModel = new CheckBox { Text = "Model name", Location = new Point(12, 12), Size = new Size(100, 24) };
            textDel1 = new TextBox { MaxLength = 1, Location = new Point(118, 14), Size = new Size(20, 20) };
            checkSheetNr = new CheckBox { Text = "Sheet number", Location = new Point(144, 12), Size = new Size(105, 24) };
            textDel2 = new TextBox { MaxLength = 1, Location = new Point(255, 14), Size = new Size(20, 20) };
            checkViewName = new CheckBox { Text = ReviToDWG_App.rm.GetString("USE_VIEW_NAME", ReviToDWG_App.GetCulture()), Location = new Point(281, 12), Size = new Size(100, 24) };
            textDel3 = new TextBox { MaxLength = 1, Location = new Point(387, 14), Size = new Size(20, 20) };
            comboParameters = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(413, 13), Size = new Size(160, 21) };
            labelName = new Label { Location = new Point(12, 48), Size = new Size(561, 18) };
            textName = new TextBox { ReadOnly = true, Location = new Point(12, 70), Size = new Size(561, 20) };
            butOK = new Button { Text = "OK", Location = new Point(417, 100), Size = new Size(75, 23), DialogResult = DialogResult.OK };
            butCancel = new Button { Text = "Cancel", Location = new Point(498, 100), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            checkRevitModel.CheckedChanged += ruleChanged;
            checkSheetNr.CheckedChanged += ruleChanged;
            checkViewName.CheckedChanged += ruleChanged;
            textDel1.TextChanged += ruleChanged;
            textDel2.TextChanged += ruleChanged;
            textDel3.TextChanged += ruleChanged;
            comboParameters.SelectedIndexChanged += ruleChanged;
            Controls.AddRange(new Control[] { checkRevitModel, textDel1, checkSheetNr, textDel2, checkViewName, textDel3, comboParameters, labelName, textName, butOK, butCancel });
            Text = "DWG name";
            ClientSize = new Size(585, 135);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = butOK;
            CancelButton = butCancel;
            Load += AutomaticName_Load;
            FormClosed += AutomaticName_FormClosed;
        }
    }
}
