using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Form = System.Windows.Forms.Form;
using Control = System.Windows.Forms.Control;
using ComboBox = System.Windows.Forms.ComboBox;
using Point = System.Drawing.Point;
using View = Autodesk.Revit.DB.View;

namespace RevitToDWG
{
    /// <summary>
    /// Spaces button: choose a DWG placed in the active floor plan and the kind of element to
    /// create (L_SP_CAT_1..4) from its space polylines. The command data comes from
    /// ReviToDWG_App.gCommandData (set by CreateSpaces before ShowDialog).
    /// </summary>
    public class CreateRoomsDlg : Form
    {
        private Label labelDwg;
        private ListBox listDwgs;
        private Label labelCategory;
        private ComboBox comboCategory;
        private Button butOK;
        private Button butCancel;

        public CreateRoomsDlg()
        {
            InitializeComponent();
        }

        private void CreateRoomsDlg_Load(object sender, EventArgs e)
        {
            Document dbDoc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document;
            View view = dbDoc.ActiveView;
            FilteredElementCollector collector = new FilteredElementCollector(dbDoc, view.Id);
            collector.OfClass(typeof(ImportInstance));
            foreach (Element dwg in collector) listDwgs.Items.Add(dwg.Name);
            if (listDwgs.Items.Count == 0)
            {
                Utils.MsgForm("SP_NO_DWG_ATTACHED");
                butOK.Enabled = false;
            }
            else listDwgs.SelectedIndex = 0;
        }

        private void InitializeComponent()
        {
            System.Resources.ResourceManager rm = ReviToDWG_App.rm;
            System.Globalization.CultureInfo culture = ReviToDWG_App.GetCulture();
            labelDwg = new Label { Text = "DWG", Location = new Point(12, 12), Size = new Size(300, 18) };
            listDwgs = new ListBox { Location = new Point(12, 32), Size = new Size(300, 120) };
            labelCategory = new Label { Text = "Create", Location = new Point(12, 160), Size = new Size(300, 18) };
            comboCategory = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(12, 180), Size = new Size(300, 21) };
            for (int i = 1; i <= 4; i++) comboCategory.Items.Add(rm.GetString("L_SP_CAT_" + i, culture));
            comboCategory.SelectedIndex = 0;
            butOK = new Button { Text = "OK", Location = new Point(156, 215), Size = new Size(75, 23), DialogResult = DialogResult.OK };
            butCancel = new Button { Text = "Cancel", Location = new Point(237, 215), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { labelDwg, listDwgs, labelCategory, comboCategory, butOK, butCancel });
            Text = rm.GetString("DLG_SPACES", culture);
            ClientSize = new Size(324, 250);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = butOK;
            CancelButton = butCancel;
            Load += CreateRoomsDlg_Load;
        }
    }
}
