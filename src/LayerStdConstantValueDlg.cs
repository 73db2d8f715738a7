using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace RevitToDWG
{
    /// <summary>
    /// Edits the constant value of a layer standard component: first cell of the first row of
    /// its values table (where ExpConfig reads it), at most the component's length.
    /// </summary>
    public class LayerStdConstantValueDlg : Form
    {
        private string component;
        private DataTable table;
        private TextBox textValue;
        private Button butOK;
        private Button butCancel;

        public LayerStdConstantValueDlg(string component, DataTable values, int length)
        {
            this.component = component;
            table = values.Copy();
            InitializeComponent();
            Text = component;
            textValue.MaxLength = length;
            if (table.Rows.Count > 0) textValue.Text = table.Rows[0][0].ToString();
        }

        public string getComponent() { return component; }

        public DataTable getDataTable() { return table; }

        private void butOK_Click(object sender, EventArgs e)
        {
            if (table.Rows.Count == 0) table.Rows.Add(table.NewRow());
            table.Rows[0][0] = textValue.Text;
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            textValue = new TextBox { Location = new Point(12, 12), Size = new Size(260, 20) };
            butOK = new Button { Text = "OK", Location = new Point(116, 44), Size = new Size(75, 23) };
            butCancel = new Button { Text = "Cancel", Location = new Point(197, 44), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            butOK.Click += butOK_Click;
            Controls.AddRange(new Control[] { textValue, butOK, butCancel });
            ClientSize = new Size(284, 79);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = butOK;
            CancelButton = butCancel;
        }
    }
}
