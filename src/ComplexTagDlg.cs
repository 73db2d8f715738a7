/*
 * Edits the list of parts that make up one composite tag in a grid. Each row picks a parameter by
 * name and adds blanks, prefix and suffix text; for Double parameters it also sets unit, unit
 * symbol, accuracy and zero suppression. On load the columns are built, the stored definition for
 * tagId is read, and each entry is written into a row through getFormatOptinsForParAndFillRow.
 * That routine also records each row's shown format under a hidden guid and the document's default
 * format for each spec. Choosing another parameter in the name combo refills that row through the
 * same routine. On Ok the rows are read back and compared with the stored list and the recorded
 * formats, the list is saved only if they differ, and definitionsModified tells the caller whether
 * anything changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Autodesk.Revit.DB;

namespace RevitToDWG
{
    public partial class ComplexTagDlg : Form
    {
        /// <summary>
        /// Parameters offered in the name column, keyed by display name; read on load and used to
        /// check and type every row.
        /// </summary>
        Dictionary<string, ParameterInfo> parDict;
        /// <summary>
        /// Grid column indexes; columns 0 to 3 are name, blanks, prefix and suffix, and this order
        /// must match the column adds in ComplexTagDlg_Load.
        /// </summary>
        const int indexUnitsCol = 4;
        const int useUnitSymbolCol = 5;
        const int accuracyCol = 6;
        const int suppressZeroesCol = 7;
        /// <summary>
        /// Hidden column holding the row's key into dictOriginalParFormatInfo.
        /// </summary>
        const int guidCol = 8;

        /// <summary>
        /// Width of each column in hundredths of the grid's data area, indexed by column; the eight
        /// values add up to 100, and the hidden guid column needs no entry because changeColWidth
        /// skips invisible columns.
        /// </summary>
        int[] colWidth = new int[]{30,6,16,16,16,5,6,5};
        bool firstClosed = false;
        /// <summary>
        /// For each spec, maps a unit label shown in the units combo to its unit id; filled while
        /// rows are built and read in butSave_Click to turn the chosen label back into a stored id.
        /// </summary>
        Dictionary<ForgeTypeId, Dictionary<string, ForgeTypeId>> dictNameToId = new Dictionary<ForgeTypeId, Dictionary<string, ForgeTypeId>>();
        /// <summary>
        /// Document unit for each spec, recorded the first time a row of that spec is filled.
        /// </summary>
        Dictionary<ForgeTypeId, ForgeTypeId> curUnitForMeasureType = new Dictionary<ForgeTypeId, ForgeTypeId>();
        /// <summary>
        /// Format each row showed when it was filled, keyed by the row's guid; butSave_Click
        /// compares against it to detect edits.
        /// </summary>
        Dictionary<string, parameterFormatInfo> dictOriginalParFormatInfo = new Dictionary<string, parameterFormatInfo>();
        /// <summary>
        /// Document default format per spec TypeId, stored once per spec and used to set
        /// formatModified on save.
        /// </summary>
        Dictionary<string, parameterFormatInfo> dictUnitTypeDefaults = new Dictionary<string, parameterFormatInfo>();
        /// <summary>
        /// Set by any row add or removal, cleared at the end of loading, and set again on save when
        /// formats or the definition list changed; callers read it after the dialog closes.
        /// </summary>
        public bool definitionsModified = false;
        /// <summary>
        /// Definition list read on load; butSave_Click compares the edited list with it entry by
        /// entry.
        /// </summary>
        List<ComplexTags_TagDef> originalDefinition = null;
        public int tagId, catId;
        /// <summary>
        /// Must be set before the form loads, since its units supply the default formats.
        /// </summary>
        public Document dbDoc;
        Units unitDef;

        /// <summary>
        /// Row add and removal handlers mark the definitions as changed, and resizing recomputes
        /// the column widths.
        /// </summary>
        public ComplexTagDlg()
        {

            InitializeComponent();
            SizeChanged += ComplexTagDlg_SizeChanged; 
            dgv.EditingControlShowing += Dgv_EditingControlShowing;
            dgv.CellContentClick += Dgv_CellContentClick;
            dgv.RowsAdded += Dgv_RowsAdded;
            dgv.RowsRemoved += Dgv_RowsRemoved;
         }

        private void Dgv_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // Rows added during loading also set this; ComplexTagDlg_Load clears it afterwards.
            definitionsModified = true;
        }

        private void Dgv_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            definitionsModified = true;
        }

        private void Dgv_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            
        }

        /// <summary>
        /// DataGridView reuses one editing control across cells, so the handlers are removed before
        /// they are added; otherwise each edit of a name cell would stack another subscription and
        /// refill the row several times.
        /// </summary>
        private void Dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (e.Control is ComboBox)
            {
                int curCol = dgv.CurrentCell.ColumnIndex;
                if (curCol == 0)
                {
                    ComboBox cmb = e.Control as ComboBox;
                    cmb.DropDownClosed -= Cmb_DropDownClosed;
                    cmb.DropDownClosed += Cmb_DropDownClosed;
                    // A parameter chosen by keyboard, without opening the list, fills the row too.
                    cmb.SelectedIndexChanged -= Cmb_DropDownClosed;
                    cmb.SelectedIndexChanged += Cmb_DropDownClosed;
                }
            }
        }

        /// <summary>
        /// Runs both when the list closes and on each selection change. It acts only when the
        /// selected item differs from the value already committed in the cell, so reopening the
        /// list on the same parameter leaves the row untouched.
        /// </summary>
        private void Cmb_DropDownClosed(object sender, EventArgs e)
        {
            DataGridViewComboBoxEditingControl cmb = sender as DataGridViewComboBoxEditingControl;
            DataGridView tableView = cmb.EditingControlDataGridView;
            int curCol = tableView.CurrentCell.ColumnIndex;
            int curRow = tableView.CurrentCell.RowIndex;
            if (curCol == 0)
            {
                if (cmb != null)
                {
                    object sel = cmb.SelectedItem;
                    if (sel != null && !sel.Equals(tableView.Rows[curRow].Cells[0].Value))
                    {
                        string selected = sel.ToString();
                        // Fills the row when the user chooses another parameter, without waiting
                        // for the cell to commit; the row's own parameter keeps its settings.
                        getFormatOptinsForParAndFillRow(selected, null, curRow);
                    }
                }
            }
        }
        /// <summary>
        /// Fills row curRow for parName, from tagDef when given and otherwise from the document's
        /// unit defaults. Returns false with the row untouched when the name is not in parDict, and
        /// false after writing name and guid when a Double parameter has no spec. Each call adds a
        /// new guid entry to dictOriginalParFormatInfo, so saving compares against the latest fill.
        /// </summary>
        private bool getFormatOptinsForParAndFillRow(string parName, ComplexTags_TagDef tagDef, int curRow)
        {
            parameterFormatInfo parFormatInfo = null;
            Dictionary<string, ForgeTypeId> unitNameIdDict = null;
            bool retVal = true;
            ParameterInfo curParData = null;
            string curParUnitString = "";
            if (parDict.ContainsKey(parName))
            {
                curParData = parDict[parName];
                // Only Double storage gets format settings; for other types, column 4 onwards is
                // made read-only and emptied. That loop also reaches the hidden guid column, which
                // is written again just below.
                bool nonStringPar = curParData.storageType == StorageType.Double;
                for (int i = indexUnitsCol; i < dgv.Columns.Count; i++)
                {
                    dgv.Rows[curRow].Cells[i].ReadOnly = !nonStringPar;
                    if (!nonStringPar)
                    {
                        if (dgv.Rows[curRow].Cells[i].Value != null)
                        {
                            dgv.Rows[curRow].Cells[i].Value = null;
                        }
                    }
                }
                // Needed when called from loading or a keyboard selection, where the cell does not
                // yet hold the name.
                if (!parName.Equals(dgv.Rows[curRow].Cells[0].Value))
                {
                    DataGridViewComboBoxCell curCell = dgv.Rows[curRow].Cells[0] as DataGridViewComboBoxCell; // name
                    curCell.Value = parName;
                }
                DataGridViewTextBoxCell guidCell = dgv.Rows[curRow].Cells[guidCol] as DataGridViewTextBoxCell;
                // A fresh key for each fill links this row to the format recorded for it at the
                // end of the format region.
                String guid = Guid.NewGuid().ToString();
                guidCell.Value = guid;
                if (nonStringPar)
                {
                    #region format
                    if (curParData.parameterType == null) return false;
                    var parType = curParData.parameterType;
                    IList<ForgeTypeId> curUnits = UnitUtils.GetValidUnits(parType);
                    // The label-to-id map is shared by all rows of the same spec and grows across
                    // calls; a label seen twice keeps its first unit id.
                    if (!dictNameToId.ContainsKey(parType))
                    {
                        unitNameIdDict = new Dictionary<string, ForgeTypeId>();
                        dictNameToId.Add(parType, unitNameIdDict);
                    }
                    else
                    {
                        unitNameIdDict = dictNameToId[parType];
                    }
                    

                    DataGridViewComboBoxCell curUnitCell = dgv.Rows[curRow].Cells[indexUnitsCol] as DataGridViewComboBoxCell;
                    // The unit list belongs to the cell, because rows may hold parameters of
                    // different specs.
                    curUnitCell.Items.Clear();
                    string curname = "";
                    foreach (var curUnit in curUnits)
                    {
                        try
                        {
                            curname = LabelUtils.GetLabelForUnit(curUnit);
                        }
                        catch
                        {
                            // Fallback label for a unit without one; all such units share it, so
                            // only the first is kept in unitNameIdDict.
                            curname = ReviToDWG_App.rm.GetString("CD_UNITNAME_NOT_FOUND", ReviToDWG_App.curCulture);
                        }
                        curUnitCell.Items.Add(curname);
                        if (!unitNameIdDict.ContainsKey(curname)) unitNameIdDict.Add(curname, curUnit);
                    }
                    // The document's format for this spec supplies the defaults; when tagDef is
                    // given, the stored unit, accuracy, symbol and zero suppression replace them.
                    FormatOptions fo = unitDef.GetFormatOptions(parType);

                    ForgeTypeId curUnitForType, defaultUnitForType;
                    curUnitForType = fo.GetUnitTypeId();
                    defaultUnitForType = curUnitForType;
                    if (!curUnitForMeasureType.ContainsKey(parType)) curUnitForMeasureType.Add(parType, curUnitForType);
                    // The unit id string stored in the definition replaces the document unit for
                    // display.
                    if (tagDef != null) curUnitForType = new ForgeTypeId(tagDef.forgeIdUnitString);
                    curParUnitString = LabelUtils.GetLabelForUnit(curUnitForType);
                    curUnitCell.Value = curParUnitString;

                    double defaultDblAccuracy = 1;
                    double curDblAccuracy = 1;
                    DataGridViewTextBoxCell curAccuracyCell = dgv.Rows[curRow].Cells[accuracyCol] as DataGridViewTextBoxCell;
                    defaultDblAccuracy = fo.Accuracy;
                    if (tagDef == null)
                    {
                        curDblAccuracy = defaultDblAccuracy;
                    }
                    else
                    {
                        curDblAccuracy = tagDef.Accuracy;
                    }
                    curAccuracyCell.Value = curDblAccuracy.ToString();

                    ForgeTypeId defaultSymbolForType = fo.GetSymbolTypeId();
                    bool curUnitSymbol = false;
                    bool defaultUnitSymbol = false;
                    bool curSupZero = false;
                    bool defaultSupZero = false;
                    // The default for showing a symbol is true when the document format has a
                    // symbol with a non-empty TypeId.
                    defaultUnitSymbol = defaultSymbolForType.TypeId.Length > 0;
                    defaultSupZero = fo.SuppressLeadingZeros;
                    //route the information to the table
                    if (tagDef == null)
                    {
                        curUnitSymbol = defaultUnitSymbol;
                        curSupZero = defaultSupZero;
                    }
                    else
                    {
                        curUnitSymbol = tagDef.showUnitSymbol;
                        curSupZero = tagDef.suppressZeroes;
                    }
                    DataGridViewCheckBoxCell curUsesymbolCell = dgv.Rows[curRow].Cells[useUnitSymbolCol] as DataGridViewCheckBoxCell;
                    curUsesymbolCell.Value = curUnitSymbol;
                    DataGridViewCheckBoxCell curSuppZeroesCell = dgv.Rows[curRow].Cells[suppressZeroesCol] as DataGridViewCheckBoxCell;
                    curSuppZeroesCell.Value = curSupZero;
                    // parFormatInfo is what the row now shows and defaultParFormatInfo is the
                    // document's format; the first is stored under the row's guid, the second once
                    // per spec.
                    parFormatInfo = new parameterFormatInfo(curUnitForType.TypeId, curUnitSymbol, curSupZero, curDblAccuracy);
                    parameterFormatInfo defaultParFormatInfo = new parameterFormatInfo(defaultUnitForType.TypeId, defaultUnitSymbol, defaultSupZero, defaultDblAccuracy);
                    if (!dictUnitTypeDefaults.ContainsKey(parType.TypeId)) dictUnitTypeDefaults.Add(parType.TypeId, defaultParFormatInfo);
                    dictOriginalParFormatInfo.Add(guid, parFormatInfo);
                    #endregion
                }
                // Blanks, prefix and suffix come from the definition; a row filled by a selection
                // gets blanks set to 1 and keeps its prefix and suffix.
                if (tagDef != null)
                {
                    DataGridViewTextBoxCell curCell = dgv.Rows[curRow].Cells[1] as DataGridViewTextBoxCell;// blank
                    curCell.Value = tagDef.Blanks.ToString();
                    curCell = dgv.Rows[curRow].Cells[2] as DataGridViewTextBoxCell;// prefix
                    curCell.Value = tagDef.Prefix;
                    curCell = dgv.Rows[curRow].Cells[3] as DataGridViewTextBoxCell;// suffix
                    curCell.Value = tagDef.Suffix;

                }
                else
                {
                    DataGridViewTextBoxCell curCell = dgv.Rows[curRow].Cells[1] as DataGridViewTextBoxCell; // blank
                    curCell.Value = "1";
                }
            }
            else
            {
                retVal = false;
            }
            return retVal;
        }
        private void ComplexTagDlg_SizeChanged(object sender, EventArgs e)
        {
            changeColWidth();
        }

        private void ComplexTagDlg_Load(object sender, EventArgs e)
        {
            // The parameter list and document units are read here, so dbDoc must already be set.
            parDict = PPUtils.getLastParametersDict();
            unitDef = dbDoc.GetUnits();

            // Columns are added in the order the index constants assume: name, blanks, prefix,
            // suffix, unit, symbol, accuracy, zero suppression, hidden guid.
            dgv.Columns.Clear();
            DataGridViewComboBoxColumn nameComboCol = new DataGridViewComboBoxColumn();
            nameComboCol.SortMode = DataGridViewColumnSortMode.Automatic;
            nameComboCol.Sorted = true;
            // Names come from parDict keys; Sorted shows them alphabetically.
            foreach (var curPar in parDict) nameComboCol.Items.Add(curPar.Key);
            nameComboCol.HeaderText = ReviToDWG_App.rm.GetString("CD_COL_PAR", ReviToDWG_App.curCulture);
            dgv.Columns.Add(nameComboCol);
            DataGridViewTextBoxColumn blanksCol = new DataGridViewTextBoxColumn();
            blanksCol.HeaderText = ReviToDWG_App.rm.GetString("CD_COL_BLANKS", ReviToDWG_App.curCulture);
            DataGridViewTextBoxColumn prefixCol = new DataGridViewTextBoxColumn();
            prefixCol.HeaderText = ReviToDWG_App.rm.GetString("CD_COL_PREFIX", ReviToDWG_App.curCulture);
            DataGridViewTextBoxColumn suffixCol = new DataGridViewTextBoxColumn();
            suffixCol.HeaderText = ReviToDWG_App.rm.GetString("CD_COL_SUFFIX", ReviToDWG_App.curCulture);
            DataGridViewComboBoxColumn unitsNameCol = new DataGridViewComboBoxColumn();
            unitsNameCol.HeaderText = ReviToDWG_App.rm.GetString("CD_COL_UNIT", ReviToDWG_App.curCulture);
            DataGridViewCheckBoxColumn unitSymbolCol = new DataGridViewCheckBoxColumn();
            unitSymbolCol.HeaderText = ReviToDWG_App.rm.GetString("CD_COL_UNIT_SYMBOL", ReviToDWG_App.curCulture);
            DataGridViewTextBoxColumn accuracyCol = new DataGridViewTextBoxColumn();
            accuracyCol.HeaderText = ReviToDWG_App.rm.GetString("CD_COL_ACCURACY", ReviToDWG_App.curCulture);
            DataGridViewCheckBoxColumn supprZeroesCol = new DataGridViewCheckBoxColumn();
            supprZeroesCol.HeaderText = ReviToDWG_App.rm.GetString("CD_COL_SUPPR_ZEROES", ReviToDWG_App.curCulture);
            dgv.Columns.Add(blanksCol);
            dgv.Columns.Add(prefixCol);
            dgv.Columns.Add(suffixCol);
            dgv.Columns.Add(unitsNameCol);
            dgv.Columns.Add(unitSymbolCol);
            dgv.Columns.Add(accuracyCol);
            dgv.Columns.Add(supprZeroesCol);
            DataGridViewTextBoxColumn guidCol = new DataGridViewTextBoxColumn();
            guidCol.Visible = false;
            dgv.Columns.Add(guidCol);
            // Keeps the new-row placeholder that the loop below clones for each definition.
            dgv.AllowUserToAddRows = true;
            changeColWidth();
            originalDefinition = ComplexDefsUtils.getTagDef(tagId);
            int curRow = 0;
            bool curModel = true;
            DataGridViewRow curRevRow = null;
            // A new row is added only after the previous definition filled successfully; when a
            // fill returns false, that row is reused for the next definition, so skipped entries
            // leave no gap. Example: definitions A, B, C with B not in parDict fill rows 0 and 1,
            // and C reuses the row added for B.
            foreach (var curDef in originalDefinition)
            {
                if (curModel)
                {
                    // Cloning the new-row placeholder (AllowUserToAddRows is true) gives a row
                    // with the same column cell types, so the casts in the fill routine hold.
                    // (Mono's clone copies the cell values too, so a filled row is not cloned.)
                    curRevRow = (DataGridViewRow)dgv.Rows[dgv.NewRowIndex].Clone();
                    dgv.Rows.Add(curRevRow);
                }
                curModel = getFormatOptinsForParAndFillRow(curDef.ParName, curDef, curRow);
                if (curModel)
                {
                    curRow++;
                }
            }
            // Clears the flag set by the RowsAdded events fired while filling.
            definitionsModified = false;
        }
        /// <summary>
        /// Builds one definition for each row whose name is in parDict, in grid order; rows with an
        /// empty or unknown name, including the new-row placeholder, are skipped.
        /// </summary>
        private void butSave_Click(object sender, EventArgs e)
        {
            List<ComplexTags_TagDef> curTagsDef = new List<ComplexTags_TagDef>();
            foreach (DataGridViewRow curRow in dgv.Rows)
            {
                object tryCellVal = curRow.Cells[0].Value;
                if (tryCellVal != null)
                {
                    string curCellString = tryCellVal.ToString();
                    if (curCellString.Length > 0)
                    {
                        
                        if (parDict.ContainsKey(curCellString))
                        {
                            ComplexTags_TagDef curRes = new ComplexTags_TagDef();
                            curRes.tagId = tagId;
                            curRes.ParName = curCellString;
                            ForgeTypeId curPartype = parDict[curCellString].parameterType;
                            // curCol starts at 1 because column 0 has already given the name.
                            int curCol = 1, tryInt;
                            bool tryBool;
                            string guid = "";
                            while (curCol < curRow.Cells.Count)
                            {
                                tryCellVal = curRow.Cells[curCol].Value;
                                if (tryCellVal != null)
                                {
                                    curCellString = tryCellVal.ToString();
                                    switch (curCol)
                                    {
                                        case 1:
                                            try
                                            {
                                                // Text that does not convert leaves Blanks at its
                                                // default; a typed -1 is treated the same way.
                                                tryInt = Convert.ToInt32(tryCellVal);
                                            }
                                            catch { tryInt = -1; }
                                            if (tryInt != -1)
                                            {
                                                curRes.Blanks = tryInt;
                                            }
                                            break;
                                        case 2: curRes.Prefix = tryCellVal.ToString(); break;
                                        case 3: curRes.Suffix = tryCellVal.ToString(); break;
                                        // The shown label is mapped back to a unit id through
                                        // dictNameToId; when the spec has no map yet, an empty one
                                        // is created and no unit is stored.
                                        case 4: // units as string
                                            if (dictNameToId.ContainsKey(curPartype))
                                            {
                                                curRes.forgeIdUnitString = dictNameToId[curPartype][curCellString].TypeId;
                                            }
                                            else
                                            {
                                                Dictionary<string, ForgeTypeId> newDictname2Id = new Dictionary<string, ForgeTypeId>();
                                                dictNameToId.Add(curPartype, newDictname2Id);
                                            }
                                            break;
                                        case 6:
                                            double dblAcc;
                                            try
                                            {
                                                // An accuracy that does not parse is stored as 1.
                                                dblAcc = Convert.ToDouble(tryCellVal);
                                            }
                                            catch { dblAcc = 1; }
                                            curRes.Accuracy = dblAcc;
                                            break;
                                        case 5:
                                        case 7:
                                            try
                                            {
                                                tryBool = Convert.ToBoolean(tryCellVal);
                                            }
                                            catch { tryBool = false; }
                                            if (curCol == 5) curRes.showUnitSymbol = tryBool;
                                            else curRes.suppressZeroes = tryBool;
                                            break;
                                        // Matches the field constant 8, not the local column
                                        // variable of the same name in ComplexTagDlg_Load.
                                        case guidCol:
                                            guid = tryCellVal.ToString();
                                            break;

                                    }
                                }
                                curCol++;
                            }
                            // Both lookups rely on the row having been filled through
                            // getFormatOptinsForParAndFillRow, which stores the spec's defaults
                            // and the entry for the row's guid.
                            if (UnitUtils.IsMeasurableSpec(curPartype))
                            {
                                parameterFormatInfo curParFormatInfo = new parameterFormatInfo(curRes);
                                parameterFormatInfo defParFormatInfo = dictUnitTypeDefaults[curPartype.TypeId];
                                // Once a change is known, this comparison is skipped; otherwise a
                                // format that differs from what the row showed when filled marks
                                // the definitions modified.
                                if (!definitionsModified)
                                {
                                    parameterFormatInfo origParFormatInfo = new parameterFormatInfo(curRes);
                                    parameterFormatInfo origStoredFormatInfo = dictOriginalParFormatInfo[guid];
                                    definitionsModified = !origParFormatInfo.isEqualTo(origStoredFormatInfo);
                                }
                                // formatModified records whether the row departs from the
                                // document's format for its spec.
                                curRes.formatModified = curParFormatInfo.isFormatModified(defParFormatInfo);
                               
                            }
                            // Ids are 1-based positions in the saved list.
                            curRes.id = curTagsDef.Count + 1;
                            curTagsDef.Add(curRes);
                        }
                    }
                }
            }
            // The definition is rewritten when the count differs or any entry at the same position
            // is not equal.
            bool reCreateTagDef = curTagsDef.Count != originalDefinition.Count;
            if (!reCreateTagDef)
            {
                for (int i = 0; i < curTagsDef.Count; i++)
                {
                    if (!curTagsDef.ElementAt(i).isEqualTo(originalDefinition.ElementAt(i))) reCreateTagDef = true;
                    if (reCreateTagDef) { break; }
                }
            }
            // Writing a new list also reports a change to the caller.
            if(reCreateTagDef)//replace tagdefinition for this tag
            {
                ComplexDefsUtils.updateTagDef(tagId, curTagsDef);
                definitionsModified = true;
            }
            // Ok is returned whether or not anything was written.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
            
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void changeColWidth()
        {
            // One hundredth of the data area, truncated to whole pixels, so the columns can fall a
            // few pixels short of the width. Example: width 1641 minus row headers 82 gives 1559,
            // a unit of 15, and a name column of 30 × 15 = 450 pixels.
            double curW = (dgv.Width - dgv.RowHeadersWidth) / 100.0;
            int intW = (int)curW;
            int summ = 0;
            int tableWidth = dgv.Width - dgv.RowHeadersWidth;
            // Also runs on resizes before any columns exist, and then the loop does nothing.
            for (int i = 0; i < dgv.ColumnCount; i++)
            {
                if (dgv.Columns[i].Visible)
                {
                    dgv.Columns[i].Width = intW * colWidth[i];
                    summ += dgv.Columns[i].Width;
                }
            }
        }
    }

}
