/*
 * Modal dialog that shows a warning and three radio options, checks the option named by
 * option_selected when it loads, and on OK writes back the checked option as a number from 1 to 3.
 * Cancel closes without changing option_selected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RevitToDWG
{
    /// <summary>
    /// Asked when the layer standard of a configuration changes: option_selected 1 = keep the
    /// layer assignments, 2 = delete them, 3 = keep the old layer standard.
    /// </summary>
    public class LayerStandadChangeWarning : Form
    {
        /// <summary>
        /// These texts are copied to the controls only in the Load handler, so set them before
        /// showing the dialog.
        /// </summary>
        public string warning;
        public string text1;
        public string text2;
        public string text3;
        public int option_selected = 1;
        private Label labelWarning;
        private RadioButton[] radioOptions;
        private Button butOK;
        private Button butCancel;

        public LayerStandadChangeWarning()
        {
            InitializeComponent();
        }

        private void LayerStandadChangeWarning_Load(object sender, EventArgs e)
        {
            labelWarning.Text = warning;
            radioOptions[0].Text = text1;
            radioOptions[1].Text = text2;
            radioOptions[2].Text = text3;
            // option_selected must lie in 1..3 here, or the array index fails.
            radioOptions[option_selected - 1].Checked = true;
        }

        private void butOK_Click(object sender, EventArgs e)
        {
            // FindIndex is 0-based, so checking the second option yields 1 + 1 = 2.
            option_selected = Array.FindIndex(radioOptions, r => r.Checked) + 1;
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            labelWarning = new Label { Location = new Point(12, 12), Size = new Size(460, 70) };
            Controls.Add(labelWarning);
            radioOptions = new RadioButton[3];
            for (int i = 0; i < 3; i++)
            {
                radioOptions[i] = new RadioButton { Location = new Point(12, 90 + 45 * i), Size = new Size(460, 40) };
                Controls.Add(radioOptions[i]);
            }
            butOK = new Button { Text = "OK", Location = new Point(316, 230), Size = new Size(75, 23) };
            butCancel = new Button { Text = "Cancel", Location = new Point(397, 230), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            butOK.Click += butOK_Click;
            Controls.AddRange(new Control[] { butOK, butCancel });
            Text = ReviToDWG_App.rm.GetString("WARNING", ReviToDWG_App.GetCulture());
            ClientSize = new Size(484, 265);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = butOK;
            CancelButton = butCancel;
            Load += LayerStandadChangeWarning_Load;
        }
    }
}
