using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace RevitToDWG
{
    public partial class ExpConfig : System.Windows.Forms.Form
    {
        // check modifications in all nodes, to disable and enable apply button accordingly
        private bool checkMod_treeNode(TreeNode node)
        {
            // A node counts as modified only if its info struct differs from the row it was loaded
            // from; nodes without a layerInfoStruct tag are not judged themselves but their
            // children are still scanned.
            if (node != null && node.Tag != null && node.Tag is layerInfoStruct)
            {
                layerInfoStruct info = (layerInfoStruct)node.Tag;

                // A node with a backing row is compared field by field against it; a node without
                // one is modified exactly when a layer has been assigned to it in the dialog.
                if (treeNodeToDataRow.TryGetValue(node, out DataRow dataRow))
                {
                    // Detached or deleted rows cannot be read, so such a node is treated as
                    // unmodified and the search falls through to its children.
                    if (dataRow != null && dataRow.RowState != DataRowState.Detached && dataRow.RowState != DataRowState.Deleted)
                    {
                        if (!info.Layer.Equals(dataRow[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.Layer)].ToString())) return true;
                        if (!info.LayerSec.Equals(dataRow[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.LayerSec)].ToString())) return true;
                        // The stored colour is parsed from the cell text, so a non-numeric or
                        // empty Color cell throws here rather than counting as a change.
                        if (!info.col.Equals(int.Parse(dataRow[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.Color)].ToString()))) return true;
                        if (!info.colSec.Equals(int.Parse(dataRow[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.ColorSec)].ToString()))) return true;
                    }
                }
                else
                {
                    return info.bLayerAssigned;
                }
            }

            // A clean node still has to scan its whole subtree, because any single modified
            // descendant enables the Apply button.
            foreach (TreeNode item in node.Nodes)
            {
                if (checkMod_treeNode(item)) return true;
            }

            return false;
        }

        // expand or collapse all nodes with a single button
        private void butExpand_Click(object sender, EventArgs e)
        {
            if (!treeLayerExpanded)
            {
                treeLayer.ExpandAll();
            }
            else
            {
                treeLayer.CollapseAll();
            }
            // The flag is flipped after the call, so it always describes the state the tree was
            // just put in and the next click does the opposite.
            treeLayerExpanded = !treeLayerExpanded;
        }

        // when assigning a layer to a node in the tree, offer to assign to all sub-nodes
        private void butAssingSub_Click(object sender, EventArgs e)
        {
            if (treeLayer.SelectedNode != null)
            {
                layerInfoStruct info = (layerInfoStruct)treeLayer.SelectedNode.Tag;

                // Only an assigned layer is pushed down, so clicking on a node that has no layer
                // of its own does nothing and leaves Apply unchanged.
                if (info != null && treeLayer.SelectedNode.Nodes != null && info.bLayerAssigned)
                {
                    foreach (TreeNode node in treeLayer.SelectedNode.Nodes)
                    {
                        // The selected node keeps its own info and only its descendants receive
                        // the copy.
                        assignToSubNodes(node, info);
                    }
                    // Apply button enabled
                    butApply.Enabled = true;
                }
            }
        }

        // assign layer info to selected node and sub nodes
        private void assignToSubNodes(TreeNode node, layerInfoStruct info)
        {
            if (node != null && info != null)
            {
                layerInfoStruct oldInfo = (layerInfoStruct)node.Tag;

                if (oldInfo != null)
                {
                    // The fields are copied into the existing object rather than swapping the Tag,
                    // so anything else holding that struct sees the new values.
                    oldInfo.col = info.col;
                    oldInfo.colSec = info.colSec;
                    oldInfo.Layer = info.Layer;
                    oldInfo.LayerSec = info.LayerSec;
                    // Marking the node as assigned is what makes checkMod_treeNode report it as
                    // modified when it has no backing row.
                    oldInfo.bLayerAssigned = true;
                }

                // Children are visited even when this node has no info struct, so untagged
                // intermediate nodes do not stop the assignment.
                foreach (TreeNode child in node.Nodes)
                {
                    assignToSubNodes(child, info);
                }

            }
        }

        /// <summary>
        /// page Enter functionality in Walls tab. Walls related settings
        /// </summary>
        private void tabLayerWalls_Enter(object sender, EventArgs e)
        {
            // check changes (with respect to settings on disk) made
            // if yes, modified settings are stored in memory.
            // DWG export will run with in-memory settings
            CheckChanges();

            string matClass;
            string typeName;
            ConfigSettings curConfig = ReviToDWG_App.configManager.GetCurSetting();
            // does UI enable preference apply to the current tab
            if (!tabEnterCheck(curConfig.getbDoWallPP, curConfig.setbDoWallPP, ref tabLayerWalls)) return;

            // if not disable tab

            // else set up controls

            tabLayerWalls.Enabled = true;

            // change of values in DataGridViews, ComboBoxes and TextBoxes are to be ignored
            bInInit = true;

            // init radio buttons
            radioWallLayers.Checked = curConfig.getbDoWallLayers();
            // This reads curSetting while the line above reads curConfig; the two radio buttons
            // are only consistent when both refer to the same settings object.
            radioWallMat.Checked = !curSetting.getbDoWallLayers();

            //(1) Wall type assignments
            //Typ Name | Material Class

            
            // Dictionary that has Wall Type Names from Revit as Keys, and their Revit material class as values
            if (Type_Mat_Assignment == null) Type_Mat_Assignment = new Dictionary<string, string>();
            else Type_Mat_Assignment.Clear();
            List<string> keys1, keys2;

            Dictionary<string, string> saveDict = new Dictionary<string, string>();
            List<List<String>> keyComboList = new List<List<string>>();

            string configDir = ReviToDWG_App.configManager.getCurConfigDir();
            // get layer standard
            if (lstd == null) lstd = ReviToDWG_App.configManager.getCurrentLayerStandard();

            if (lstd == null)
            {
                Utils.MsgForm("NO_LAYER_STANDARD");
                tabLayerWalls.Enabled = false;
                return;
            }

            // Walls are scanned in document order and only the first wall of each type name sets
            // that type's material class; later walls of the same type are skipped.
            FilteredElementCollector collector = new FilteredElementCollector(dbDoc);
            ElementClassFilter f = new ElementClassFilter(typeof(Wall));
            collector = collector.WherePasses(f);
            int allCnt = collector.Count();

            FilteredElementIterator iterator = collector.GetElementIterator();
            while (iterator.MoveNext())
            {
                Wall wall = iterator.Current as Wall;
                if (wall == null)
                {
                    continue;
                }
                // query string

                string typNam = wall.Name;

                // if the typeName already known, skip
                if (Type_Mat_Assignment.ContainsKey(typNam))
                {
                    continue;
                }

                // The class is taken from the Revit model and is used only when the CSV has no
                // entry for the type (step 2c below).
                matClass = PPUtils.getWallMaterial(doc, wall);
                Type_Mat_Assignment.Add(typNam, matClass);
            }

            // MatClass | Code

            keys2 = new List<string>();

            // fill combo box to build material string
            foreach(LayerStandardComponent cp in lstd)
            {
                // Only components in the Material context contribute codes; with none of them the
                // tab is disabled a few lines below.
                if (cp.getContext() == LayerStandard.context.Material)
                {
                    LayerStandard.values val = cp.getValues();
                    DataTable dt_mat = lstd.getComponentValuesTable(cp.getComponentName());
                    // go over all rows
                    foreach (DataRow row2 in dt_mat.Rows)
                    {
                        // get values
                        string value = row2["Value"].ToString();
                        string desc = row2["Desc"].ToString();

                        // add both, with their separator
                        keys2.Add(value + " | " + desc);
                    }
                }
            }

            // if no materials found, disable.
            if (keys2.Count == 0)
            {
                Utils.MsgForm("NO_MAT_CONTEXT");
                tabLayerWalls.Enabled = false;
                return;
            }

            // Material classes come from every material in the active document, deduplicated, and
            // become the combo choices for both grids.
            materialAssignments = new Dictionary<string, string>();
            getMaterials(ref materialAssignments);

            // table in the form HType Name | matClass

            // get actual materialNames from hash
            keys1 = new List<string>();
            foreach (KeyValuePair<string, string> kp in materialAssignments)
            {
                keys1.Add(kp.Key);
            }
            string fn = configDir + "Wall_Assignments.csv";

            // if no material assignements file exists, create one empty
            if (!File.Exists(fn))
            {
                // Declining to create the file disables the tab, because the grid needs a table to
                // load from and to save to.
                if (Utils.MsgYesNoForm("NO_WALLS_ASSIGNMET", true) == DialogResult.Yes)
                {
                    StreamWriter sw = new StreamWriter(fn, false, Encoding.UTF8);
                    // add header
                    sw.WriteLine("Type:string;MatClass:string");
                    sw.Close();
                }
                else
                {
                    tabLayerWalls.Enabled = false;
                    return;
                }
            }

            if (!Utils.CreateTableFromCSV(fn, out dtWallAssignments))
            {
                Utils.MsgForm("WALLS_DISABLED");
                tabLayerWalls.Enabled = false;
                return;
            }
            dgvWalls.Rows.Clear();
            dgvWalls.Columns.Clear();

            // add column to selection box based on the library keys - GUI types and
            // with it, a dropdown datagrid column

            DataGridViewTextBoxColumn textCol = new DataGridViewTextBoxColumn();
            DataGridViewComboBoxColumn comboCol = new DataGridViewComboBoxColumn();

            // add all items to the selection combo box
            foreach (string key in keys1) comboCol.Items.Add(key);

            dgvWalls.Columns.Add(textCol);
            dgvWalls.Columns.Add(comboCol);

            // fill table, row by row

            int curIndex = 0;
            // The grid lists only wall types present in the model, sorted by name; CSV rows for
            // types not present are kept in the table but not shown.
            List<string> typeNames = Type_Mat_Assignment.Keys.ToList();
            typeNames.Sort();

            // foreach wall type, add a row to the grid
            foreach (string typNam in typeNames)
            {
                DataGridViewRow row = new DataGridViewRow();
                dgvWalls.Rows.Add(row);
                dgvWalls.Rows[curIndex].Cells[0].Value = typNam;
                // the key in csv dictionary, and the index in the dataTable
                int iCsvEntry;
                int curRow = -1;
                string key;

                // (2a) find table entry corresponding to the csv entry
                for (iCsvEntry = 0; iCsvEntry < dtWallAssignments.Rows.Count; iCsvEntry++)
                {
                    DataRow drCheck = dtWallAssignments.Rows[iCsvEntry];
                    // This is a linear scan for an ordinal name match, so the cost is rows times
                    // wall types, and if a type name repeats in the CSV the first row wins.
                    if (drCheck["Type"].ToString().CompareTo(typNam) == 0)
                    {
                        curRow = iCsvEntry;
                        break;
                    }
                }

                // (2b) found match in the csv file, put name of  the material class
				// into the combobox
                if (curRow != -1)
                {
                    key = dtWallAssignments.Rows[curRow]["MatClass"].ToString();
                    // A stored class that no longer exists among the document's materials leaves
                    // the cell empty instead of falling back to the model value.
                    if (materialAssignments.ContainsKey(key)) dgvWalls.Rows[curIndex].Cells[1].Value = key;
                }
				// (2c) No match, pick up the class from the item in the revit world
                else
                {
                    dgvWalls.Rows[curIndex].Cells[1].Value = Type_Mat_Assignment[typNam];
                }
                curIndex++;
            }


            // fix width and header
            int totalWidth = dgvWalls.Width - SystemInformation.VerticalScrollBarWidth - dgvWalls.RowHeadersWidth - 2;
            dgvWalls.Columns[0].Width = totalWidth / 2;
            dgvWalls.Columns[1].Width = totalWidth / 2;
            dgvWalls.Columns[0].HeaderText = rm.GetString("TABLE_WALLS_COL0", curCulture);
            dgvWalls.Columns[1].HeaderText = rm.GetString("TABLE_WALLS_COL1", curCulture);
            dgvWalls.Columns[0].ReadOnly = true;
            dgvWalls.AllowUserToAddRows = false;

            // material assignments

            keyComboList.Add(keys1);
            keyComboList.Add(keys2);

            // Unlike the walls file, this file is created without asking; a failed load disables
            // the tab.
            fn = configDir + "Material_Assignments.csv";

            // if no material assignements file exists, create one empty
            if (!File.Exists(fn))
            {
                StreamWriter sw = new StreamWriter(fn, false, Encoding.UTF8);
                // add header
                sw.WriteLine("MatClass:string;Code:string");
                sw.Close();
            }


            if (!Utils.CreateTableFromCSV(fn, out dtMatAssignments))
            {
                tabLayerWalls.Enabled = false;
                return;
            }

            // The unused entries are refilled by FillComboBoxGrid and later passed to
            // saveAssignments, so rows outside the offered keys can survive a save.
            unusedParameterAttAssignments.Clear();
            if (!Utils.FillComboBoxGrid(ref dgMat, keyComboList, dtMatAssignments, ref unusedParameterAttAssignments, true))
            {
                tabLayerWalls.Enabled = false;
                return;
            }

            dgMat.Columns[1].DefaultCellStyle.Font = layerFont;

            totalWidth = dgMat.Width - SystemInformation.VerticalScrollBarWidth - dgMat.RowHeadersWidth - 2;
            // The two columns split 49/51, giving the layer-code column a little more room for its
            // own font.
            dgMat.Columns[0].Width = (int)(totalWidth * .49);
            dgMat.Columns[1].Width = (int)(totalWidth * .51);
            dgMat.Columns[0].HeaderText = rm.GetString("TABLE_MAT_COL0", curCulture);
            dgMat.Columns[1].HeaderText = rm.GetString("TABLE_MAT_COL1", curCulture);

            butApply.Enabled = false;

            // initialize variables that control mods. They can be set true later depending 
            // on user input
            bMatSettingsChanged = bMatAssignmentsChanged = bOverridesChanged = false;
            // checking of mods after this point is allowed.
            bInInit = false;
        }

        /// <summary>
        /// event handler to save the content of a cell, when edition begins
        /// </summary>
        private void dgvWalls_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // The value is recorded before editing so CellEndEdit can compare it with the new
            // value.
            cellValueDgvWalls = dgvWalls.CurrentCell.Value;
        }

        /// <summary>
        /// event handler after edition of a cell has ended
        /// </summary>
        private void dgvWalls_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // if changes already detected, could skip the query.
            // Button will be disabled anyhow.

            // if no changes yet detected, check for modifications
            if (bOverridesChanged) return;
            string cell_old;
            // A null previous value is compared as an empty string, so clearing a cell that was
            // empty counts as unchanged.
            if (cellValueDgvWalls == null) cell_old = ""; else cell_old = cellValueDgvWalls.ToString();

            // set flag
            if (dgvWalls.CurrentCell.Value != null)
            {
                bOverridesChanged = dgvWalls.CurrentCell.Value.ToString().CompareTo(cell_old) != 0;
            }
            // first occupation of cell
            else
            {
                // A cell that ends up null counts as changed exactly when it had a value before.
                bOverridesChanged = cellValueDgvWalls != null;
            }

            ChangeEnableModeButApply();
        }

        /// <summary>
        /// handler called when the beginning of editions of a cell of the walls
        /// material dataGridView
        /// </summary>
        private void dgMat_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            cellValueDgWallMat = dgMat.CurrentCell.Value;
        }

        /// <summary>
        /// handler called when the edition of a cell of the walls
        /// material dataGridView has ended
        /// </summary>
        private void dgMat_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // if changes already detected, could skip the query.
            // Button will be disabled anyhow.

            // if no changes yet detected, check for modifications
            if (bMatAssignmentsChanged) return;

            string cell_old;
            if (cellValueDgWallMat == null) cell_old = ""; else cell_old = cellValueDgWallMat.ToString();

            // set flag
            if (dgMat.CurrentCell.Value != null)
            {
                bMatAssignmentsChanged = dgMat.CurrentCell.Value.ToString().CompareTo(cell_old) != 0;
            }
            // first occupation of cell
            else
            {
                bMatAssignmentsChanged = cellValueDgWallMat != null;
            }

            ChangeEnableModeButApply();
        }

        /// <summary>
        /// handling of flag that indicates single layers for wall vs. material set
        /// </summary>
        private void radioWallMat_CheckedChanged(object sender, EventArgs e)
        {
            bool bSel = radioWallLayers.Checked;
            // The change is measured against the saved setting, so toggling the radio buttons back
            // to their saved state clears this flag.
            bMatSettingsChanged = !(bSel == ReviToDWG_App.configManager.GetCurSetting().getbDoWallLayers());
            ChangeEnableModeButApply();
        }

        /// <summary>
        /// collect all materials from the material libraryu in a hash map
        /// </summary>
        private void getMaterials(ref Dictionary<string, string> result)
        {
            IEnumerable<Material> materials
              = from elem in new FilteredElementCollector(ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document).OfClass(typeof(Material))
                select elem as Material;

            // take material class for lack of better criterium
            foreach (Material m in materials)
            {
                // The class is used as both key and value, so materials sharing a class collapse
                // into one entry; the first one found wins.
                string code = m.MaterialClass;

                // is it unique?
                if (result.ContainsKey(code)) continue;

                // ok, add it
                result.Add(code, code);
            }
        }

        // to be called whenever a manual change is made to the state of the wall overrides or the 
        // wall materials assignments. If something has changed, Apply button will be enabled, else enabled
        // if the state of the radio buttons changed initially.
        private void ChangeEnableModeButApply()
        {
            // Apply is enabled exactly when at least one of the three sources of change is
            // pending.
            butApply.Enabled = bOverridesChanged || bMatAssignmentsChanged || bMatSettingsChanged;
        }

        // save the wall overrides, when something changed ( oS=b0B=0 )
        private void saveWallOverrids()
        {
        }

        // save, when something changed ( oS=b0B=0 )
        private void saveMatAssignments()
        {
        }

        // to check for mods on exit on the ControlPanel's  Walls page
        private void checkMod_tabLayerWalls()
        {
            // do not check state of flags, don't set changesMade to true at loading time
            if (bInInit) return;
            // This overwrites bChangesMade rather than combining it, so it reports only this tab's
            // state.
            bChangesMade =	bOverridesChanged || bMatAssignmentsChanged || bMatSettingsChanged;
        }

        // to designate Walls page as problematic with respect to OK or Apply Changes button ( oS=b0B=0 )
        private bool check_tabLayerWalls()
        {
            bool ret = true;
            return ret;
        }

        // write to disk the changes made with respect to the disk files. ( oS=b0B=0 )
        private void update_tabLayerWalls()
        {
            string configDir = ReviToDWG_App.configManager.getCurConfigDir();
            // save wall layers vs material radio button
            if (bMatSettingsChanged)
            {
                // The radio choice is written into the current settings object and the whole
                // settings file is rewritten.
                curSetting.setbDoWallLayers(radioWallLayers.Checked);
                ReviToDWG_App.configManager.UpdateSettingsToFile();
            }

            string fn;

            // if materials assignments have changed, rewrite "Material_Assignments" file.
            if (bMatAssignmentsChanged)
            {
                fn = configDir + "Material_Assignments.csv";
                List<string> colNam = new List<string>() { "MatClass", "Code"};
                bool bQuote = false;
                Utils.saveAssignments(colNam, ref dgMat, fn, ref unusedParameterAttAssignments, bQuote);
            }

            // if walls overrides have changed, rewrite "Wall_Assignments" file.
            if (bOverridesChanged)
            {
                int iRowTab;
                foreach (DataGridViewRow row in dgvWalls.Rows)
                {
                    iRowTab = -1;
                    // An empty material cell (its stored class is no longer among the document's
                    // materials) leaves the stored row as it is.
                    if (row.Cells[1].Value == null) continue;
                    string typNam = row.Cells[0].Value.ToString();
                    string key = row.Cells[1].Value.ToString();

                    // found entry corresponding to this row in the dataTable
                    for (int i = 0; i < dtWallAssignments.Rows.Count; i++)
                    {
                        DataRow drCheck = dtWallAssignments.Rows[i];
                        if (drCheck["Type"].ToString().CompareTo(typNam) == 0)
                        {
                            iRowTab = i;
                            break;
                        }
                    }

                    if (iRowTab != -1)
                    {
                        // Rows are updated in place or added, never removed, so CSV entries for
                        // types missing from this model are written back unchanged.
                        dtWallAssignments.Rows[iRowTab]["MatClass"] = key;
                    }

                    // new entry
                    else
                    {
                        DataRow dr = dtWallAssignments.NewRow();
                        dr["Type"] = typNam;
                        dr["MatClass"] = key;
                        dtWallAssignments.Rows.Add(dr);
                    }
                }

                // save table, txt file
                fn = configDir + "Wall_Assignments.csv";
                // The whole table is rewritten, including rows that were not shown in the grid.
                Utils.CreateCSV_FromTable(dtWallAssignments, fn);
            }
            // saved: the tab counts as unchanged
            bMatSettingsChanged = bMatAssignmentsChanged = bOverridesChanged = false;
        }

        // studies of reaction to adding or removing  a row in the material DataGridView
        private void dgMat_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // don't do it during the init process
            if (bInInit) return;

            // Adding or removing any row counts as a change, even if the content ends up the same
            // as on disk.
            bMatAssignmentsChanged = true;
            ChangeEnableModeButApply();
        }
        private void dgMat_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // don't do it during the init process
            if (bInInit) return;

            bMatAssignmentsChanged = true;
            ChangeEnableModeButApply();
        }
    }
}
