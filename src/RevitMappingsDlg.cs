/*
 * Lets the user assign Revit element types of one context to the values of one layer standard
 * component, and writes the result back to that standard. The constructor fills the left grid with
 * the Revit strings for the context and the right grid with the component's values. It then loads
 * the stored mapping table into mappingsDict (Revit type to value) and layerStdMappingCountDict
 * (value to number of mapped types). Selecting a Revit row jumps to its value, selecting a value
 * ticks and colours the Revit rows mapped to it, and ticking a box edits both dictionaries. Only
 * Save writes anything back; Cancel drops the edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RevitToDWG
{
    public class RevitMappingsDlg : Form
    {
        /// <summary>
        /// Only used to fetch the display strings for the current context in fillInRevitElements.
        /// </summary>
        RevitMappings mappings;                 // Revit elements

        /// <summary>
        /// Key passed to getMappingTable and setMappingTable, and the text shown in the component
        /// label.
        /// </summary>
        string component = null;
        /// <summary>
        /// Source of the right grid; its rows are shown only if it has columns named after both
        /// LayerStdListValuesDlg.cols.Value and cols.Desc.
        /// </summary>
        DataTable componentValuesTable = null;
        /// <summary>
        /// Table loaded from the standard in prepareMappingsDictionary; Save empties and refills
        /// this same object before passing it back.
        /// </summary>
        DataTable mappingTable = null;
        /// <summary>
        /// Chooses which Revit strings are listed and which resource key labels the context.
        /// </summary>
        LayerStandard.context context;
        LayerStandard lstd;                     // the standard open in LayerStdDlg

        /// <summary>
        /// Keys are the Revit type texts shown in the grid, not the Tag objects, so a type maps to
        /// at most one value at a time.
        /// </summary>
        Dictionary<string, string> mappingsDict = null;            // Revit type, layer std value (LayerStandard.mappingcolumns)
        /// <summary>
        /// Used only for colouring: a value row is grey while its count is above zero, and counts
        /// may fall to zero and stay in the dictionary.
        /// </summary>
        Dictionary<string, int> layerStdMappingCountDict = null;   // layer std value, number of mapped elements

        /// <summary>
        /// Order matters: both grids must be filled before prepareMappingsDictionary colours the
        /// value rows, and the value grid's SelectionChanged handler is attached only after its
        /// rows exist.
        /// </summary>
        public RevitMappingsDlg(string component, DataTable componentValuesTable, LayerStandard.context context, LayerStandard lstd)
        {
            InitializeComponent();
            this.lstd = lstd;

            this.component = component;
            this.componentValuesTable = componentValuesTable;
            this.context = context;

            // display component and type
            labelComponentText.Text = this.component;
            // The resource key is the prefix followed by the enum member's name, so each context
            // member needs a matching resource string.
            string key = "L_CONTEXT_OPT_" + Enum.GetName(typeof(LayerStandard.context), this.context);
            labelContextText.Text = ReviToDWG_App.rm.GetString(key, ReviToDWG_App.curCulture);

            // create local dictionaries
            mappingsDict = new Dictionary<string, string>();
            layerStdMappingCountDict = new Dictionary<string, int>();
            mappings = new RevitMappings();

            // initalize Revit DataGridView
            // checkbox column
            int index = dgvRevitElements.Columns.Add(new DataGridViewCheckBoxColumn());
            // Cells are later addressed with (int)RevitMappings.doccols values, so this checkbox
            // column (index 0) and the text column added next (index 1) must stay in the order
            // those enum values expect.
            dgvRevitElements.Columns[index].HeaderText = ReviToDWG_App.rm.GetString("MAPPING_DLG_ASSIGNED", ReviToDWG_App.curCulture);
            dgvRevitElements.Columns[index].ReadOnly = false;
            index = dgvRevitElements.Columns.Add(new DataGridViewTextBoxColumn());
            dgvRevitElements.Columns[index].HeaderText = ReviToDWG_App.rm.GetString("MAPPING_DLG_REVIT_ELEMENT", ReviToDWG_App.curCulture);
            dgvRevitElements.Columns[index].ReadOnly = true;

            dgvRevitElements.CellContentClick += new DataGridViewCellEventHandler(this.dgvRevitElements_CellContentClick);
            dgvRevitElements.SelectionChanged += new EventHandler(this.dgvRevitElements_SelectionChanged);

            fillInRevitElements();
 
            // initialize Layer Standard DataGridView
            dgvLayerStd.Columns.Add(new DataGridViewTextBoxColumn());
            dgvLayerStd.Columns.Add(new DataGridViewTextBoxColumn());

            // Every member of cols is used as a column index, so cols cannot have more members
            // than the two columns added above.
            IEnumerable<LayerStdListValuesDlg.cols> col_enums = Enum.GetValues(typeof(LayerStdListValuesDlg.cols)).Cast<LayerStdListValuesDlg.cols>();
            foreach (LayerStdListValuesDlg.cols ctype in col_enums)
            {
                key = "L_STD_LIST_COL_" + Enum.GetName(typeof(LayerStdListValuesDlg.cols), ctype);
                dgvLayerStd.Columns[(int)ctype].HeaderText = ReviToDWG_App.rm.GetString(key, ReviToDWG_App.curCulture);
            }
            fillInLayerStandardElements();

            dgvLayerStd.SelectionChanged += new EventHandler(this.dgvLayerStd_SelectionChanged);

            // Runs last because it colours rows of dgvLayerStd, which must already be filled.
            prepareMappingsDictionary();
        }

        /// <summary>
        /// Builds both dictionaries from the mapping table rows, then colours each value row. A
        /// repeated Revit type keeps its first value, and later rows for it are not counted. For
        /// example, rows (A, Wall), (B, Wall), (A, Door) give mappingsDict {Wall: A, Door: A} and
        /// counts {A: 2}. With no mapping table the dictionaries stay empty and every value row is
        /// white.
        /// </summary>
        private void prepareMappingsDictionary()
        {
            mappingTable = lstd.getMappingTable(component);
            if (mappingTable != null)
            {
                string key_layerstd = Enum.GetName(typeof(LayerStandard.mappintablecolumns), LayerStandard.mappintablecolumns.Layerstandard);
                string key_revit = Enum.GetName(typeof(LayerStandard.mappintablecolumns), LayerStandard.mappintablecolumns.Revit);
                foreach (DataRow row in mappingTable.Rows)
                {
                    // str_it_1 holds the layer standard value and str_it_2 the Revit type.
                    string str_it_1 = row[key_layerstd].ToString();
                    string str_it_2 = row[key_revit].ToString();

                    string val;
                    if (!mappingsDict.TryGetValue(str_it_2, out val) || val == null)
                    {
                        // unknown, append
                        mappingsDict.Add(str_it_2, str_it_1);
                        if (mappingsDict.TryGetValue(str_it_2, out val) && val != null && val.Equals(str_it_1))
                        {
                            // update count dict
                            int num = 0;
                            // Counts are raised by removing and re-adding the entry; a value seen
                            // for the first time starts at 1.
                            if (layerStdMappingCountDict.TryGetValue(str_it_1, out num))
                            {
                                num += 1;
                                layerStdMappingCountDict.Remove(str_it_1);
                                layerStdMappingCountDict.Add(str_it_1, num);
                            }
                            else
                            {
                                layerStdMappingCountDict.Add(str_it_1, 1);
                            }
                        }
                    }
                }
            }

            // initial coloring of layer standard elements
            foreach (DataGridViewRow dgvLayerStdRow in dgvLayerStd.Rows)
            {
                // The cell text is the count dictionary's key, so it must match the mapping
                // table's layer standard entries exactly.
                string layerStd = dgvLayerStdRow.Cells[(int)LayerStdListValuesDlg.cols.Value].Value.ToString();
                setColorForLayerStdRow(dgvLayerStdRow, layerStd);
            }
        }

        /// <summary>
        /// Looks up the value mapped to the selected Revit type and scans the value grid for the
        /// row whose Value text equals it. Moving CurrentCell there changes that grid's selection,
        /// so its handler recolours the Revit rows for that value. An unmapped type leaves the
        /// value grid's selection as it is.
        /// </summary>
        private void dgvRevitElements_SelectionChanged(object sender, EventArgs e)
        {
            string revitType = dgvRevitElements.CurrentRow.Cells[(int)RevitMappings.doccols.RevitType].Value.ToString();

            string layerStd;
            if (mappingsDict.TryGetValue(revitType, out layerStd) && layerStd != null)
            {
                // select associated element in layer standard
                // for this a hunt for the correct row is needed

                foreach (DataGridViewRow dgvRow in dgvLayerStd.Rows)
                {
                    // Rows whose Value or Desc cell is empty are skipped rather than compared.
                    if (dgvRow != null && dgvRow.Cells[(int)LayerStdListValuesDlg.cols.Value] != null && dgvRow.Cells[(int)LayerStdListValuesDlg.cols.Value].Value != null && dgvRow.Cells[(int)LayerStdListValuesDlg.cols.Desc] != null && dgvRow.Cells[(int)LayerStdListValuesDlg.cols.Desc].Value != null)
                    {
                        if (dgvRow.Cells[(int)LayerStdListValuesDlg.cols.Value].Value.ToString().Equals(layerStd))
                        {
                            // The grid allows only one selected row, so the old selection is
                            // cleared before the found row is made current and selected.
                            dgvLayerStd.ClearSelection();
                            dgvLayerStd.CurrentCell = dgvRow.Cells[0];
                            dgvRow.Selected = true;
                            break;
                        }
                    }
                }
            }

            dgvLayerStd.Refresh();
        }

        private void dgvLayerStd_SelectionChanged(object sender, EventArgs e)
        {
            // Every Revit row is recoloured against the newly selected layer standard value, and
            // its tick box shows whether it maps to that value.
            // (Mono raises this while the grid is bound, before it has a current row)
            if (dgvLayerStd.CurrentRow == null) return;
            dgvRevitElements.Enabled = true;
            // Clears the Revit selection so the colours shown are those for the chosen value.
            dgvRevitElements.ClearSelection();
            string layerStd = dgvLayerStd.CurrentRow.Cells[(int)LayerStdListValuesDlg.cols.Value].Value.ToString();

            foreach (DataGridViewRow dgvRow in dgvRevitElements.Rows)
            {
                if (dgvRow != null && dgvRow.Cells[(int)RevitMappings.doccols.Assigned] != null && dgvRow.Cells[(int)RevitMappings.doccols.Assigned].Value != null && dgvRow.Cells[(int)RevitMappings.doccols.RevitType] != null && dgvRow.Cells[(int)RevitMappings.doccols.RevitType].Value != null)
                {
                    setColorsForRevitRow(dgvRow, layerStd);
                }
            }
        }

        /// <summary>
        /// Ticks and colours one Revit row for the given value: orange and ticked when mapped to
        /// it, light grey and unticked when mapped to a different value, white and unticked when
        /// unmapped. For example, with mappingsDict {Wall: A} the Wall row is orange for A and grey
        /// for B.
        /// </summary>
        private void setColorsForRevitRow(DataGridViewRow dgvRow, string layerStd)
        {
            string _revitType = dgvRow.Cells[(int)RevitMappings.doccols.RevitType].Value.ToString();

            string _layerStd = "";

            if (mappingsDict.TryGetValue(_revitType, out _layerStd) && _layerStd != null)
            {
                if (_layerStd.Equals(layerStd))
                {
                    dgvRow.Cells[(int)RevitMappings.doccols.Assigned].Value = true;
                    dgvRow.Cells[(int)RevitMappings.doccols.Assigned].Style.BackColor = Color.Orange;
                    dgvRow.Cells[(int)RevitMappings.doccols.RevitType].Style.BackColor = Color.Orange;
                }
                else
                {
                    dgvRow.Cells[(int)RevitMappings.doccols.Assigned].Value = false;
                    dgvRow.Cells[(int)RevitMappings.doccols.Assigned].Style.BackColor = Color.LightGray;
                    dgvRow.Cells[(int)RevitMappings.doccols.RevitType].Style.BackColor = Color.LightGray;
                }
            }
            else
            {
                dgvRow.Cells[(int)RevitMappings.doccols.Assigned].Value = false;
                dgvRow.Cells[(int)RevitMappings.doccols.Assigned].Style.BackColor = Color.White;
                dgvRow.Cells[(int)RevitMappings.doccols.RevitType].Style.BackColor = Color.White;
            }
        }

        /// <summary>
        /// Applies a tick or untick in the Assigned column to the dictionaries, for the value
        /// selected in the right grid. Unticking a mapped type removes it and lowers that value's
        /// count. Ticking a mapped type remaps it, moving one count from its old value to the
        /// current one. Ticking an unmapped type adds it with a count of one, and unticking one
        /// changes nothing. Clicks in other columns only recolour.
        /// </summary>
        private void dgvRevitElements_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewRow dgvRow = dgvRevitElements.CurrentRow;
            if (dgvRow == null)
                return;

            int columnIdx = dgvRevitElements.CurrentCell.ColumnIndex;
            string layerStd = dgvLayerStd.CurrentRow.Cells[(int)LayerStdListValuesDlg.cols.Value].Value.ToString();
            switch (columnIdx)
            {
                case (int)RevitMappings.doccols.Assigned:
                    {
                        // EditedFormattedValue is read because the checkbox's Value is not yet
                        // committed when this event fires; it parses as True or False.
                        bool bchk = bool.Parse(dgvRevitElements.CurrentCell.EditedFormattedValue.ToString());

                        string revitType = dgvRow.Cells[(int)RevitMappings.doccols.RevitType].Value.ToString();

                        string val;
                        if (mappingsDict.TryGetValue(revitType, out val) && val != null)
                        {
                            // revit type already known, use this code for performance anyways, it could be assigned to another layer standard
                            if (!bchk)
                            {
                                // remove
                                mappingsDict.Remove(revitType);

                                // update count dict
                                int num = 0;
                                if (layerStdMappingCountDict.TryGetValue(layerStd, out num))
                                {
                                    num -= 1;
                                    layerStdMappingCountDict.Remove(layerStd);
                                    layerStdMappingCountDict.Add(layerStd, num);
                                }
                            }
                            else
                            {
                                // update value of key (revit type)
                                mappingsDict.Remove(revitType);
                                mappingsDict.Add(revitType, layerStd);

                                // move the count from the former value to this one and recolour
                                layerStdMappingCountDict[val] -= 1;
                                // Example: Wall mapped to A (A: 1) and ticked while B is selected
                                // gives Wall: B, A: 0, B: 1. TryGetValue leaves num at 0 for a
                                // value not counted yet.
                                layerStdMappingCountDict.TryGetValue(layerStd, out int num);
                                layerStdMappingCountDict[layerStd] = num + 1;
                                // Every value row is recoloured because the old value's row may
                                // have turned white, and it is not the current row.
                                foreach (DataGridViewRow r in dgvLayerStd.Rows) setColorForLayerStdRow(r, r.Cells[(int)LayerStdListValuesDlg.cols.Value].Value.ToString());
                            }
                        }
                        else
                        {
                            // append new key
                            if (bchk)
                            {
                                mappingsDict.Add(revitType, layerStd);

                                // update count dict
                                int num = 0;
                                if (layerStdMappingCountDict.TryGetValue(layerStd, out num))
                                {
                                    num += 1;
                                    layerStdMappingCountDict.Remove(layerStd);
                                    layerStdMappingCountDict.Add(layerStd, num);
                                }
                                else
                                {
                                    layerStdMappingCountDict.Add(layerStd, 1);
                                }
                            }
                        }
                    }
                    break;
            }
                        
            // update colors of the current Revit row and the current layer standard row
            setColorsForRevitRow(dgvRow, layerStd);
            setColorForLayerStdRow(dgvLayerStd.CurrentRow, layerStd);
        }

        /// <summary>
        /// Adds one row per table row, copying the Value and Desc columns as strings; with no
        /// table, or without either column, the grid stays empty.
        /// </summary>
        private void fillInLayerStandardElements()
        {
            if (componentValuesTable != null)
            {
                string strValue = Enum.GetName(typeof(LayerStdListValuesDlg.cols), LayerStdListValuesDlg.cols.Value);
                string strDesc = Enum.GetName(typeof(LayerStdListValuesDlg.cols), LayerStdListValuesDlg.cols.Desc);
                if (componentValuesTable.Columns.Contains(strValue) && componentValuesTable.Columns.Contains(strDesc))
                {
                    foreach (DataRow row in componentValuesTable.Rows)
                    {
                        DataGridViewRow dgvRow = new DataGridViewRow();
                        int index = dgvLayerStd.Rows.Add(dgvRow);
                        
                        string tmpVal = row[strValue].ToString();
                        dgvLayerStd.Rows[index].Cells[(int)LayerStdListValuesDlg.cols.Value].Value = tmpVal;
                        dgvLayerStd.Rows[index].Cells[(int)LayerStdListValuesDlg.cols.Desc].Value = row[strDesc].ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Grey when at least one Revit type maps to the value, white when the count is zero or
        /// missing.
        /// </summary>
        private void setColorForLayerStdRow(DataGridViewRow dgvRow, string layerStd)
        {
            int num = 0;
            if (layerStdMappingCountDict.TryGetValue(layerStd, out num))
            {
                if (num > 0)
                {
                    dgvRow.Cells[(int)LayerStdListValuesDlg.cols.Value].Style.BackColor = Color.LightGray;
                    dgvRow.Cells[(int)LayerStdListValuesDlg.cols.Desc].Style.BackColor = Color.LightGray;
                    return;
                }
            }

            dgvRow.Cells[(int)LayerStdListValuesDlg.cols.Value].Style.BackColor = Color.White;
            dgvRow.Cells[(int)LayerStdListValuesDlg.cols.Desc].Style.BackColor = Color.White;
        }

        /// <summary>
        /// Lists each Revit string for the context unticked, with the string as the cell value and
        /// the dictionary key object kept in the cell's Tag. Clearing first removes any earlier
        /// rows.
        /// </summary>
        private void fillInRevitElements()
        {
            dgvRevitElements.Rows.Clear();

            Dictionary<object, string> elems = mappings.getStringsFor(context);

            // fill in all Revit components
            foreach (var elem in elems)
            {
                DataGridViewRow dgvRow = new DataGridViewRow();
                int index = dgvRevitElements.Rows.Add(dgvRow);
                dgvRevitElements.Rows[index].Cells[(int)RevitMappings.doccols.Assigned].Value = false;
                dgvRevitElements.Rows[index].Cells[(int)RevitMappings.doccols.RevitType].Value = elem.Value;
                dgvRevitElements.Rows[index].Cells[(int)RevitMappings.doccols.RevitType].Tag = elem.Key;
            }
        }

        /// <summary>
        /// Nothing was written to the standard, so closing here leaves the stored mapping table as
        /// it was.
        /// </summary>
        private void butCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Rewrites the mapping table from mappingsDict, one row per Revit type, and hands it to
        /// the standard. Types loaded from the table but not listed in the grid are still in
        /// mappingsDict and are written back too.
        /// </summary>
        private void butSave_Click(object sender, EventArgs e)
        {
            string keyLayerStd = Enum.GetName(typeof(LayerStandard.mappintablecolumns), LayerStandard.mappintablecolumns.Layerstandard);
            string keyRevit = Enum.GetName(typeof(LayerStandard.mappintablecolumns), LayerStandard.mappintablecolumns.Revit);

            // Clearing first means removed mappings disappear and kept ones are not doubled.
            mappingTable.Rows.Clear();

            foreach (string revitElement in mappingsDict.Keys)
            {
                DataRow row = mappingTable.NewRow();
                string layerStd = mappingsDict[revitElement];
                row[keyLayerStd] = layerStd;
                row[keyRevit] = revitElement;

                mappingTable.Rows.Add(row);
            }

            // save changed mapping table
            lstd.setMappingTable(component, mappingTable);
            
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.GroupBox groupBoxRevit;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.Button butSave;
        private System.Windows.Forms.GroupBox groupBoxLayerStandard;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Sizes, texts and the icon come from the form's resources through ApplyResources. Enter
        /// triggers Save and Escape triggers Cancel through AcceptButton and CancelButton, and the
        /// form stays on top.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RevitMappingsDlg));
            this.groupBoxRevit = new System.Windows.Forms.GroupBox();
            this.dgvRevitElements = new System.Windows.Forms.DataGridView();
            this.butCancel = new System.Windows.Forms.Button();
            this.butSave = new System.Windows.Forms.Button();
            this.groupBoxLayerStandard = new System.Windows.Forms.GroupBox();
            this.dgvLayerStd = new System.Windows.Forms.DataGridView();
            this.labelComponent = new System.Windows.Forms.Label();
            this.labelComponentText = new System.Windows.Forms.Label();
            this.labelContext = new System.Windows.Forms.Label();
            this.labelContextText = new System.Windows.Forms.Label();
            this.groupBoxRevit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvRevitElements)).BeginInit();
            this.groupBoxLayerStandard.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLayerStd)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxRevit
            // 
            resources.ApplyResources(this.groupBoxRevit, "groupBoxRevit");
            this.groupBoxRevit.Controls.Add(this.dgvRevitElements);
            this.groupBoxRevit.Name = "groupBoxRevit";
            this.groupBoxRevit.TabStop = false;
            // 
            // dgvRevitElements
            // 
            resources.ApplyResources(this.dgvRevitElements, "dgvRevitElements");
            this.dgvRevitElements.AllowUserToAddRows = false;
            this.dgvRevitElements.AllowUserToDeleteRows = false;
            this.dgvRevitElements.AllowUserToResizeRows = false;
            this.dgvRevitElements.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvRevitElements.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvRevitElements.MultiSelect = false;
            this.dgvRevitElements.Name = "dgvRevitElements";
            this.dgvRevitElements.RowHeadersVisible = false;
            this.dgvRevitElements.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // butCancel
            // 
            resources.ApplyResources(this.butCancel, "butCancel");
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Name = "butCancel";
            this.butCancel.UseVisualStyleBackColor = true;
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // butSave
            // 
            resources.ApplyResources(this.butSave, "butSave");
            this.butSave.Name = "butSave";
            this.butSave.UseVisualStyleBackColor = true;
            this.butSave.Click += new System.EventHandler(this.butSave_Click);
            // 
            // groupBoxLayerStandard
            // 
            resources.ApplyResources(this.groupBoxLayerStandard, "groupBoxLayerStandard");
            this.groupBoxLayerStandard.Controls.Add(this.dgvLayerStd);
            this.groupBoxLayerStandard.Name = "groupBoxLayerStandard";
            this.groupBoxLayerStandard.TabStop = false;
            // 
            // dgvLayerStd
            // 
            resources.ApplyResources(this.dgvLayerStd, "dgvLayerStd");
            this.dgvLayerStd.AllowUserToAddRows = false;
            this.dgvLayerStd.AllowUserToDeleteRows = false;
            this.dgvLayerStd.AllowUserToResizeRows = false;
            this.dgvLayerStd.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvLayerStd.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvLayerStd.MultiSelect = false;
            this.dgvLayerStd.Name = "dgvLayerStd";
            this.dgvLayerStd.ReadOnly = true;
            this.dgvLayerStd.RowHeadersVisible = false;
            this.dgvLayerStd.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // labelComponent
            // 
            resources.ApplyResources(this.labelComponent, "labelComponent");
            this.labelComponent.Name = "labelComponent";
            // 
            // labelComponentText
            // 
            resources.ApplyResources(this.labelComponentText, "labelComponentText");
            this.labelComponentText.Name = "labelComponentText";
            // 
            // labelContext
            // 
            resources.ApplyResources(this.labelContext, "labelContext");
            this.labelContext.Name = "labelContext";
            // 
            // labelContextText
            // 
            resources.ApplyResources(this.labelContextText, "labelContextText");
            this.labelContextText.Name = "labelContextText";
            // 
            // RevitMappingsDlg
            // 
            this.AcceptButton = this.butSave;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.butCancel;
            this.Controls.Add(this.labelContextText);
            this.Controls.Add(this.labelContext);
            this.Controls.Add(this.labelComponentText);
            this.Controls.Add(this.labelComponent);
            this.Controls.Add(this.groupBoxLayerStandard);
            this.Controls.Add(this.butSave);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.groupBoxRevit);
            this.MaximizeBox = false;
            this.Name = "RevitMappingsDlg";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.TopMost = true;
            this.groupBoxRevit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvRevitElements)).EndInit();
            this.groupBoxLayerStandard.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvLayerStd)).EndInit();
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DataGridView dgvRevitElements;
        private DataGridView dgvLayerStd;
        private Label labelComponent;
        private Label labelComponentText;
        private Label labelContext;
        private Label labelContextText;
        #endregion
    }
}
