/*
 * Drives the annotation-families part of an export configuration form for a Revit document. On tab
 * entry it gathers the annotation categories of tags, schedule graphics and cameras in the
 * document and merges them with rows saved in Annotation_Assignments.csv. The result is bound to a
 * grid whose Block column offers only blocks from the AutoCAD template. Selecting a single
 * processed, non-Auto row decodes its settings flag into menu switches and a combo, and fills a
 * second grid with parameter-to-attribute assignments. In that second grid, entries starting with
 * '@' are complex definitions, tracked in currentComplexDefs by row index. The bInInit flag is
 * raised around programmatic grid updates so that change handlers don't count them as user edits,
 * and bDtAnnoAssignmentsMod tells SaveAnnotationAssignment whether to write the CSV back.
 * ExpConfig_Load must run first, since it sets doc, dbDoc, categories, curSetting and
 * blockListFromTemplate, which the other handlers read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using System.Resources;
using System.Data.Common;

using System.Windows.Forms.VisualStyles;
using static Autodesk.Revit.DB.SpecTypeId;
using static RevitToDWG.ReviToDWG_App;
using RevitCompat;

namespace RevitToDWG
{
    public partial class ExpConfig : System.Windows.Forms.Form
    {
        /// <summary>
        /// Copies the layer text shown in the symbols panel into the symbolInfoStruct held in the
        /// selected tree node's Tag. Any exception inside the try, for example when no control sits
        /// at the read position, is swallowed and the layer stays as it was.
        /// </summary>
        private void projectionLayerNameChangedForSymbols(object sender, EventArgs e)
        {
            if (treeSymbols.SelectedNode != null)
            {
                symbolInfoStruct familyInfo = (symbolInfoStruct)treeSymbols.SelectedNode.Tag;
                if (familyInfo != null)
                {
                    try
                    {
                        // The layer text is always read from column 1 of the panel's last row, so
                        // a change to the panel layout must keep the layer control at that cell.
                        Control ctrl = tableLayoutPanelSymbols.GetControlFromPosition(1, tableLayoutPanelSymbols.RowCount - 1);
                        // Only a real change is written back, so setting the same text again
                        // neither enables Apply nor marks the symbol as modified.
                        if (!familyInfo.Layer.Equals(ctrl.Text))
                        {
                            familyInfo.Layer = ctrl.Text;
                            if (bRespondToChange)
                            {
                                // A value that matches symbolInfoOriginalValue does not set Apply
                                // or bModified, but it does not clear them either if they were
                                // already set by an earlier edit.
                                if (!familyInfo.IsEqualTo(symbolInfoOriginalValue))
                                {
                                    butApply.Enabled = true;
                                    familyInfo.bModified = true;
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void projectionTextChangedForSymbols(object sender, EventArgs e)
        {
            // Any text change in the panel rebuilds the layer name from the panel's controls,
            // passing 1 and the panel by reference.
            constructLayerName(1, ref tableLayoutPanelSymbols);
        }

        /// <summary>
        /// Changes raised while bInInit is set, which happens while the grid is being built or
        /// filled, are ignored. Only user edits enable Apply and mark dtAnnoAssignments for
        /// SaveAnnotationAssignment.
        /// </summary>
        private void dgSymbols_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (bInInit) return;
            butApply.Enabled = true;
            bDtAnnoAssignmentsMod = true;
        }

        /// <summary>
        /// Updates the right-hand side for the selection in dgAnnotationFamilies. Zero or several
        /// rows only show a status text. A single row first offers to save pending parameter
        /// assignments. If that row is processed and not Auto, the method loads its settings and
        /// parameter grid. An Auto row hides the grid, and a row that is not processed shows a
        /// not-active status.
        /// </summary>
        private void dgSymbols_SelectionChanged(object sender, EventArgs e)
        {
            bool bProcess = false;
            bool bAuto = false;

            // Disabled up front; it is enabled again only at the end of the processed, non-Auto
            // path, after the parameter grid has been loaded.
            groupBoxAnnoSettings.Enabled = false;
            int iFlag = -1;
            int iUnassignedAtts = 0;
            string s;

            DataGridViewSelectedRowCollection rc = dgAnnotationFamilies.SelectedRows;
            if (rc.Count > 1)
            {
                textStatus.Visible = true;
                dgParAssignments.Visible = false;
                textStatus.Text = rm.GetString("EXP_COMF_SYMB_STATUS_MULTIPLE", curCulture);
            }
            else if (rc.Count == 0)
            {
                textStatus.Visible = true;
                dgParAssignments.Visible = false;
                textStatus.Text = rm.GetString("EXP_COMF_SYMB_STATUS_NONE", curCulture);
            }
            else
            {
                DataGridViewRow dr = rc[0];

                // Check if there are unsaved parameters assignments
                if (bDtParAssignmentsMod)
                {
                    // Answering No moves on to the new row without saving, and
                    // bDtParAssignmentsMod is not cleared here.
                    if (Utils.MsgYesNoForm1("ANNO_ASSIGNMENT_MOD", curAnnoDefinition, true) == DialogResult.Yes)
                    {
                        update_tabAnnotationFamilies();
                    }
                }

                // A missing or unconvertible cell value leaves bProcess false. The exception
                // message is kept in s only to be overwritten later.
                try
                {
                    bProcess = Convert.ToBoolean(dr.Cells["Process"].Value);
                }
                catch (Exception ex)
                {
                    s = ex.Message;
                }
                try
                {
                    bAuto = Convert.ToBoolean(dr.Cells["Auto"].Value);
                }
                catch (Exception ex)
                {
                    s = ex.Message;
                }

                if (bProcess)
                {
                    if (!bAuto)
                    {

                        // Set before the early returns below, which clear it again, so grid
                        // change events are suppressed only while this row is being shown.
                        bInInit = true;

                        // Cell 3 is the Block column, because the combo column is inserted at
                        // index 3 on tab entry. An empty block ends the method with the settings
                        // box still disabled and without the complex-definition refresh.
                        s = dr.Cells[3].Value.ToString();
                        if (s.Length == 0) { bInInit = false; return; }

                        try
                        {
                            iFlag = Convert.ToInt32(dr.Cells["AnnoSettingsFlag"].Value);
                        }
                        catch (Exception ex)
                        {
                            s = ex.Message;
                        }
                        // iFlag is still -1 only when the AnnoSettingsFlag cell could not be
                        // converted, for example when it holds DBNull. Rows built on tab entry
                        // carry 0 for unsaved categories, and 0 is decoded as it is.
                        if (iFlag == -1)
                        {
                            iFlag = curSetting.getDefaultSettingsForAnnotations();
                        }
                        iAnnoSettingsFlagPrev = iFlag;
                        // Unpacks the integer flag into the five switches and the
                        // unassigned-attributes option, all through ref arguments.
                        Utils.GetFlagForAnnotation(iFlag, ref bIgnoreRevitGraphics, ref bUseAutoCadPos, ref iUnassignedAtts, ref bModifyAttStyle, ref bNotModifyAttLayer, ref bNotAddAllAtts);

                        // The list order must match the first five items of
                        // toolStripDropDownButton1. The two "Not" flags are negated, so a checked
                        // item means the attribute layer is modified and all attributes are added.
                        List<bool> lSwitches = new List<bool> { bIgnoreRevitGraphics, bUseAutoCadPos, bModifyAttStyle, !bNotModifyAttLayer, !bNotAddAllAtts };
                        // Update menu
                        for (int i = 0; i < lSwitches.Count; i++)
                        {
                            ToolStripMenuItem mItem = toolStripDropDownButton1.DropDownItems[i] as ToolStripMenuItem;
                            mItem.Checked = lSwitches[i];
                        }

                        // Only 0 to 3 are valid here, matching the four options loaded on tab
                        // entry; any other decoded value shows option 0.
                        if (iUnassignedAtts >= 0 && iUnassignedAtts < 4)
                            comboUnassignedAtts.SelectedIndex = iUnassignedAtts;
                        else
                            comboUnassignedAtts.SelectedIndex = 0;

                        // Update parameters assignments if only one is selected
                        DataGridViewSelectedRowCollection selRow = dgAnnotationFamilies.SelectedRows;
                        // Stops early if the grid no longer has exactly one selected row.
                        if (selRow.Count != 1) { bInInit = false; return; }

                        DataGridViewRow dgr = rc[0];
                        string curCategory = dgr.Cells["Category"].Value.ToString();
                        Category category = null;
                        try
                        {
                            // The category is looked up by its display name. Whether the lookup
                            // throws or returns null, the method leaves without showing
                            // assignments and clears bInInit first.
                            category = categories[curCategory];
                        }
                        catch
                        {
                            bInInit = false;
                            return;
                        }
                        if (category == null) { bInInit = false; return; }

                        // Kept for Cmb_DropDownClosed, which creates new complex-definition tags
                        // for this category.
                        currentCategoryInteger = category.Id.GetInt();

                        // Load groups data only when they are used
                        if (!complexDefDataOk) complexDefDataOk = ComplexDefsUtils.initComplexDefsData(ReviToDWG_App.configManager.getCurConfigDir(), rm, curCulture);

                        // Clear current groups list and reset list view
                        currentComplexDefs.Clear();

                        s = dgr.Cells[3].Value.ToString();
                        curAnnoDefinition = curCategory;

                        // Fills dgParAssignments for this category and block and collects
                        // assignments whose parameter has no match into
                        // unusedParameterAttAssignments. A false result hides the grid instead.
                        if (PPUtils.ShowParameterAttributeAssignments(curCategory, category, s, false, false, "", ref dgParAssignments, categoryMapping, ref unusedParameterAttAssignments, dbDoc, rm, curCulture, ref fnParAssignment, "ANNO", "NO_PAR_ASSO_ASSIGNMENT", 1))
                        {
                            // Check if there are unsaved attributes assignments
                            if (unusedParameterAttAssignments.Count > 0)
                            {
                                string ss = "";
                                foreach (var pat in unusedParameterAttAssignments)
                                {
                                    // Each entry is a semicolon list of four fields. The first
                                    // three are joined and the fourth follows "->", one per line,
                                    // so "A;B;C;D" becomes "ABC->D". Entries with any other field
                                    // count are left out of the message.
                                    string[] patv = pat.Split(';');
                                    if (patv.Length != 4) continue;
                                    ss += patv[0] + patv[1] + patv[2];
                                    ss += "->";
                                    ss += patv[3];
                                    ss += '\n';
                                }
                                DialogResult decision = Utils.MsgYesNoForm1("UNASSIGNED_ATTRIBUTES", ss, true);
                                if (decision == DialogResult.Yes)
                                {
                                    List<string> filterHeaderName = new List<string>(){"Parameter", "Del", "Parameter2", "Attribute"};
                                    // On Yes, the grid is written back to fnParAssignment using
                                    // these four header names.
                                    Utils.saveAssignments(filterHeaderName, ref dgParAssignments, fnParAssignment, ref unusedParameterAttAssignments, true);
                                }
                            }

                            Object oUnits = dbDoc.GetUnits();
                            textStatus.Visible = false;
                            Units u = (Units)oUnits;
                            ForgeTypeId areaFormatOptionTypeId = Autodesk.Revit.DB.SpecTypeId.Area; // Revit API 2022
                            FormatOptions areaFormatOption = u.GetFormatOptions(areaFormatOptionTypeId);
                            ForgeTypeId symbol = areaFormatOption.GetSymbolTypeId();

                            string areaSymbol = "";
                            if (symbol.TypeId.Length > 0) areaSymbol = LabelUtils.GetLabelForSymbol(symbol);

                            dgParAssignments.Visible = true;

                            // Loop over the list to update the data
                            addComplexDefinitionsToCurrentComplexDefs(ref dgParAssignments);
                        }
                        else
                        {
                            // Free the memory
                            dgParAssignments.DataSource = null;
                            dgParAssignments.Visible = false;
                        }

                        // bInInit is cleared only after the grid is fully loaded, so loading never
                        // counts as a user edit.
                        groupBoxAnnoSettings.Enabled = true;
                        bInInit = false;
                    }
                    else
                    {
                        // For an Auto row the grid is hidden and the status box shown again, but
                        // its text keeps whatever message it last had.
                        if (dgParAssignments.Visible)
                        {
                            dgParAssignments.Visible = false;
                            textStatus.Visible = true;
                        }
                    }
                }
                else
                {
                    textStatus.Visible = true;
                    dgParAssignments.Visible = false;
                    textStatus.Text = rm.GetString("EXP_COMF_SYMB_STATUS_NOT_ACTIVE", curCulture);
                }
                // Reached for single-row selections that did not return early. It reapplies the
                // button and read-only state of the complex-definition rows held in
                // currentComplexDefs.
                handeleVisibilityForComplexDef(ref dgParAssignments);
            }

        }

        private void addComplexDefinitionsToCurrentComplexDefs(ref DataGridView dgv)
        {
            int tr = dgv.RowCount - 1;
            string s;
            foreach (DataGridViewRow dgr in dgv.Rows)
            {
                // The last grid row is never examined, and on an empty grid the loop has nothing
                // to visit.
                if (dgr.Index >= tr) break;
                s = dgr.Cells[0].Value.ToString();
                if (s != null && s.Length > 1)
                {
                    if (s[0] == '@')
                    {
                        s = dgr.Cells[2].Value.ToString();
                        int iTest = 0;
                        if (s != null && s.Length > 0)
                        {
                            try
                            {
                                // Text that can't be parsed becomes -1 and, like 0, is not
                                // recorded.
                                iTest = Convert.ToInt32(s);
                            }
                            catch
                            {
                                iTest = -1;
                            }
                            if (iTest > 0)
                            {
                                currentComplexDefs.Add(dgr.Index, iTest);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets column 4 of every row to an empty read-only cell, then turns it into a "..."
        /// editor button for each row in currentComplexDefs. bInInit is forced on during the writes
        /// so they aren't taken as edits, and is restored afterwards so a caller that was already
        /// initialising stays in that state.
        /// </summary>
        private void handeleVisibilityForComplexDef(ref DataGridView dgv)
        {
            bool bBackup = bInInit;
            bInInit = true;

            // Reset
            for (int i = 0; i < dgv.Rows.Count; i++)
            {
                dgv.Rows[i].Cells[4].ReadOnly = true;
                dgv.Rows[i].Cells[4].Value = "";

            }

            // Add groups
            if (currentComplexDefs.Count > 0)
            {
                foreach (var pair in currentComplexDefs)
                {
                    // Keys are row indexes from when the map was built, so they are valid only
                    // while the rows keep their positions.
                    int iRow = pair.Key;
                    dgv.Rows[iRow].Cells[4].ReadOnly = false;
                    dgv.Rows[iRow].Cells[4].Value = "...";

                    // Complex definitions are defined in external file
                    // The column is there only to open the editor
                    dgv.Rows[iRow].Cells[1].ReadOnly = true;
                    dgv.Rows[iRow].Cells[2].ReadOnly = true;
                }
            }

            bInInit = bBackup;
        }

        /// <summary>
        /// Gate for entering an optional tab. An enabled option returns true. A disabled one asks
        /// the user: Yes turns the option on, saves the settings and returns true; any other answer
        /// disables the tab page and returns false.
        /// </summary>
        private bool tabEnterCheck(Func<bool> getSettingsMegthod, Action<bool> setSettinsMethod, ref TabPage curTab)
        {
            bool bRet = false;
            if (!getSettingsMegthod())
            {
                DialogResult dr = Utils.MsgYesNoForm1("OPTION_DISABLED", curTab.Text, true);
                if (dr != DialogResult.Yes)
                {
                    curTab.Enabled = false;
                    bRet = false;
                    return false;
                }
                else
                {
                    setSettinsMethod(true);
                    // The enabled option is written to the settings file right away rather than
                    // waiting for Apply.
                    ReviToDWG_App.configManager.UpdateSettingsToFile();
                    bRet = true;
                }
            }
            else
            {
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Rebuilds the annotation tab each time it is entered from a different tab: it fills the
        /// options combo, checks that annotations are enabled, reads the saved CSV, collects the
        /// categories in use, builds and binds dtAnnoAssignments, and warns about saved blocks the
        /// template lacks.
        /// </summary>
        private void tabAnnotationFamilies_Enter(object sender, EventArgs e)
        {
            iCurTab = (tabs)getPropIndex();
            // Entering the tab that is already the last active one skips the rebuild, which keeps
            // unsaved grid edits.
            if (iCurTab == iLastActiveTab) return;

            comboUnassignedAtts.Items.Clear();
            string s;
            // Exactly four options, read from resources ATTS_UNASSIGNED_OPT_0 to _3; their indexes
            // are the values the selection handler accepts.
            for (int i = 0; i < 4; i++)
            {
                s = "ATTS_UNASSIGNED_OPT_" + i.ToString();
                string unassOpt = rm.GetString(s, curCulture);
                comboUnassignedAtts.Items.Add(unassOpt);
            }

            string curConfigPath = ReviToDWG_App.configManager.getCurConfigDir();
            groupBoxAnnoSettings.Enabled = false;
            CheckChanges();
            if (!tabEnterCheck(ReviToDWG_App.configManager.GetCurSetting().getbDoAnnotations,
                                ReviToDWG_App.configManager.GetCurSetting().setbDoAnnotations,
                                ref tabAnnotationFamilies)) return;

            // The directory string is joined without a separator, so it must already end with one.
            fnAnnoAssignment = curConfigPath + "Annotation_Assignments.csv";

            // Make sure csv file exists with right columns
            // Read CSV file
            if (!Utils.CreateTableFromCSV(fnAnnoAssignment, out dtCurAssignments))
            {
                // If the CSV can't be read or created, the tab is disabled and nothing else is
                // built.
                tabAnnotationFamilies.Enabled = false;
                return;
            }
            else
            {
                tabAnnotationFamilies.Enabled = true;

                // create a combobox for all blocks in the Acad template    
                DataGridViewComboBoxColumn cbCol = new DataGridViewComboBoxColumn();
                // Binding the combo to the template's block list means a manual assignment can
                // only name a block that exists in the template.
                cbCol.DataSource = blockListFromTemplate;
                cbCol.HeaderText = "Block";
                cbCol.DataPropertyName = "Block";

                FilteredElementCollector collect = new FilteredElementCollector(dbDoc);

                // mark blocks not created in template and remove them
                // save all families projected into symbols
                symbolFamiliesFound = new List<string>();
                List<string> missingBlocks = new List<string>();
                bBlocksMissingInTemplate = false;
                // Raised for the whole rebuild so that binding and row additions don't fire
                // modification logic; cleared again near the end.
                bInInit = true;
                // All three modification flags start false, because the grid now reflects the file
                // again.
                bAnnoFlagsChanged = bDtAnnoAssignmentsMod = bDtParAssignmentsMod = false;

                // Reverse category mapping in case some categories have been projected into others
                // for consistency only
                categoryMappingReverse = new Dictionary<BuiltInCategory, BuiltInCategory>();
                // Builds the inverse of categoryMapping, target to source. Dictionary.Add throws
                // if two source categories map to the same target.
                foreach (var kvp in categoryMapping)
                {
                    categoryMappingReverse.Add(kvp.Value, kvp.Key);
                }

                // Find processable view specific categories
                List<ElementId> viewSpecificCats = new List<ElementId>();
                Categories cats = doc.Document.Settings.Categories;
                foreach (Category cat in cats)
                if (cat.CategoryType == CategoryType.Annotation)
                    {
                        viewSpecificCats.Add(cat.Id);
                    }

                // Collect elements in view
                List<ElementFilter> elemFilters = new List<ElementFilter>();
                // Only independent tags, spatial element tags, schedule graphics and cameras
                // decide which categories get a row; other annotation elements in the document
                // don't.
                elemFilters.Add(new ElementClassFilter(typeof(Autodesk.Revit.DB.IndependentTag)));
                elemFilters.Add(new ElementClassFilter(typeof(Autodesk.Revit.DB.SpatialElementTag)));
                elemFilters.Add(new ElementCategoryFilter(BuiltInCategory.OST_ScheduleGraphics));
                elemFilters.Add(new ElementCategoryFilter(BuiltInCategory.OST_Cameras));

                LogicalOrFilter categoryFilter = new LogicalOrFilter(elemFilters);

                collect
                    .WherePasses(categoryFilter)
                    .WhereElementIsNotElementType();
                FilteredElementIterator fec = collect.GetElementIterator();
                while (fec.MoveNext())
                {
                    // Category names, not ids, are collected without duplicates, and the name is
                    // what links a found category to a saved row below.
                    if (!symbolFamiliesFound.Contains(fec.Current.Category.Name))
                        symbolFamiliesFound.Add(fec.Current.Category.Name);
                }

                // Create and fill dataTable
                // Column: Process; Category; Block;
                dtAnnoAssignments = new DataTable("Anno_Assignments");
                // This column order fixes the grid indexes used elsewhere: 0 Process, 1 Auto, 2
                // Category, 3 Block, 4 AnnoSettingsFlag.
                dtAnnoAssignments.Columns.Add("Process", typeof(bool));
                dtAnnoAssignments.Columns.Add("Auto", typeof(bool));
                dtAnnoAssignments.Columns.Add("Category", typeof(string));
                dtAnnoAssignments.Columns.Add("Block", typeof(string));
                dtAnnoAssignments.Columns.Add("AnnoSettingsFlag", typeof(int));

                dgAnnotationFamilies.Columns.Clear();
                // Because the combo column already has DataPropertyName "Block", the binding below
                // doesn't generate a second text column for that field.
                dgAnnotationFamilies.Columns.Add(cbCol);

                // Set columns width
                int iCol = dgAnnotationFamilies.Columns.Count;

                // Block column is alway visible, so I don't care about it
                // Mono binds again when the grid's handle is created (a tab entered after another), putting the combo first: create it before.
                _ = dgAnnotationFamilies.Handle;
                dgAnnotationFamilies.DataSource = dtAnnoAssignments;
                // Mono appends the generated columns after the combo; put it at its field's place (3) as .NET does.
                if (cbCol.Index != 3) { dgAnnotationFamilies.Columns.Remove(cbCol); dgAnnotationFamilies.Columns.Insert(3, cbCol); }
                int iColAfter = dgAnnotationFamilies.Columns.Count;

                // Set widths for other columns
                for (int i = 0; i < 4; i++)
                {
                    // The usable width leaves out the vertical scrollbar, the row headers and 2
                    // pixels, and colWidthAnno supplies a factor per column. For example, 800 - 17
                    // - 41 - 2 = 740, and a factor of 0.25 gives a column 185 wide.
                    int dgvW = dgAnnotationFamilies.Width - System.Windows.Forms.SystemInformation.VerticalScrollBarWidth - dgAnnotationFamilies.RowHeadersWidth - 2;

                    // Display order is reset to the data order so the moved combo column shows in
                    // Block's place.
                    dgAnnotationFamilies.Columns[i].DisplayIndex = i;
                    string colX = "DG_ANNO_COL" + (i + 1).ToString();
                    dgAnnotationFamilies.Columns[i].HeaderText = rm.GetString(colX, curCulture);
                    dgAnnotationFamilies.Columns[i].Width = (int)(colWidthAnno[i] * dgvW);
                }

                // Column 4 keeps the flag value for the selection handler but is never shown.
                dgAnnotationFamilies.Columns[4].Visible = false; // Hide AnnoSettingsFlag

                // Category is the only column given automatic sorting; the grid is sorted on it
                // once filling is done.
                dgAnnotationFamilies.Columns[2].SortMode = DataGridViewColumnSortMode.Automatic;

                // Check and modify old csv
                Utils.Check_Annotation_Assignments_Definition(fnAnnoAssignment, ref dtCurAssignments);
                // Erase invalid categories
                List<int> lInd = new List<int>();
                // Saved rows hold the category as a BuiltInCategory integer. Rows whose integer
                // doesn't resolve to a category of this document are collected for removal.
                for (int i = 0; i < dtCurAssignments.Rows.Count; i++)
                {
                    DataRow curRow = dtCurAssignments.Rows[i];
                    Int32 iC = Convert.ToInt32(curRow["Category"]);
                    Category category;

                    try
                    {
                        category = categories[(BuiltInCategory)iC];
                    }
                    catch
                    {
                        lInd.Add(i);
                        continue;
                    }
                    if (category == null)
                    {
                        lInd.Add(i);
                        continue;
                    }
                }
                // Rows are deleted after the scan so indexes stay valid during it, and later loops
                // skip rows in Deleted state.
                foreach (var ind in lInd) dtCurAssignments.Rows[ind].Delete();

                // For each found category name, the first saved row whose category, after reverse
                // mapping, has that name supplies Block, Process, Auto and the flag.
                foreach (string curClass in symbolFamiliesFound)
                {
                    Category category;
                    s = "";
                    bool bProcess = false;
                    bool bAuto = false;
                    bool bModify = false;
                    bool bUnselected = true;
                    int iFlag = 0;
                    foreach (DataRow dr in dtCurAssignments.Rows)
                    {
                        if (dr.RowState == DataRowState.Deleted) continue;
                        Int32 curCatInt = (Int32)dr["Category"];
                        try
                        {
                            category = categories[(BuiltInCategory)curCatInt];
                        }
                        catch
                        {
                            continue;
                        }
                        if (category == null) continue;
                        // Redirect to projected category to not have two equal categories
                        BuiltInCategory curBic = (BuiltInCategory)curCatInt;
                        // Saved rows hold the mapped target category, as written by
                        // SaveAnnotationAssignment. Mapping back to the source gives the name the
                        // document's elements report.
                        if (categoryMappingReverse.ContainsKey(curBic))
                        {
                            curBic = categoryMappingReverse[curBic];
                            try
                            {
                                category = categories[curBic];
                            }
                            catch
                            {
                                continue;
                            }
                            if (category == null) continue;

                        }

                        if (curClass == category.Name)
                        {
                            bUnselected = false;
                            s = dr["Block"].ToString();
                            bProcess = (bool)dr["Process"];
                            bAuto = (bool)dr["Auto"];
                            iFlag = (int)dr["AnnoSettingsFlag"];
                            bModify = true;
                            break;
                        }
                    }
                    // Exactly one of the two flags is set for every name, so each found category
                    // name gets one row. Without a saved match the row has an empty block, both
                    // switches off and flag 0.
                    if (bModify | bUnselected)
                    {
                        if (!bModify)
                        {
                            s = "";
                            bProcess = false;
                            bAuto = false;
                        }

                        DataRow newRow = dtAnnoAssignments.NewRow();
                        // A processed manual row whose saved block is missing from the template is
                        // shown as not processed with an empty block, and the name is kept for the
                        // warning. For example, a saved block "X" absent from the template yields
                        // Process false and Block "".
                        if (bProcess && !bAuto)
                        {
                            if (!blockListFromTemplate.Contains(s))
                            {
                                // reset to process = false
                                bBlocksMissingInTemplate = true;
                                missingBlocks.Add(s);
                                bProcess = false;
                                s = "";
                            }
                        }

                        newRow["Process"] = bProcess;
                        newRow["Auto"] = bAuto;
                        newRow["Category"] = curClass;
                        newRow["Block"] = s;
                        newRow["AnnoSettingsFlag"] = iFlag;

                        dtAnnoAssignments.Rows.Add(newRow);
                    }
                }

                // Category can't be edited because rows are matched to saved data by this name.
                dgAnnotationFamilies.Columns["Category"].ReadOnly = true;

                dgAnnotationFamilies.Sort(dgAnnotationFamilies.Columns["Category"], ListSortDirection.Ascending);

                checkAllAuto.Text = rm.GetString("CHECK_AUTO_ANNO_TEXT", curCulture);

                checkAllAuto.Checked = curSetting.getbDoAutoAll();

                bInInit = false;

                // The warning lists the missing names joined by ", ", and the Substring drops the
                // trailing separator, so ["A","B"] gives "A, B". The list is never empty when the
                // flag is set, so the cut is always at least two characters long. Apply is enabled
                // so the reset rows can be written back.
                if (bBlocksMissingInTemplate)
                {
                    s = "";
                    foreach (string ms in missingBlocks)
                        s += ms + ", ";
                    s = s.Substring(0, s.Length - 2);

                    Utils.MsgFormatString("BLOCKS_MISSING_IN_TEMPLATE", s);
                    bChangesMade = true;
                    butApply.Enabled = true;
                }
                else
                {
                    butApply.Enabled = false;
                }
                butEndEdit.Enabled = false;

            }

        }

        /// <summary>
        /// Writes grid edits back into dtCurAssignments and then overwrites the CSV, but only when
        /// the grid was changed. Each grid row is resolved by name and redirected through
        /// categoryMapping to the target category whose integer is stored. The first saved row with
        /// that integer is updated; if none exists, a new row is appended when it carries any
        /// setting.
        /// </summary>
        private void SaveAnnotationAssignment()
        {
            if (bDtAnnoAssignmentsMod)
            {
                bool bFound;
                Category category;

                foreach (DataRow dr in dtAnnoAssignments.Rows)
                {
                    bFound = false;
                    try
                    {
                        category = categories[dr["Category"].ToString()];
                    }
                    catch
                    {
                        continue;
                    }
                    if (category == null) continue;

                    // Redirect to projected category to not have two equal categories
                    BuiltInCategory curBic = (BuiltInCategory)category.Id.GetInt();
                    if (categoryMapping.ContainsKey(curBic))
                    {
                        curBic = categoryMapping[curBic];
                        try
                        {
                            category = categories[curBic];
                        }
                        catch
                        {
                            continue;
                        }
                        if (category == null) continue;
                    }

                    int iCategory = category.Id.GetInt();

                    // Auto rows never keep a block name, neither in the grid nor in the file.
                    if ((bool)dr["Auto"])
                    {
                        if (dr["Block"].ToString().Length != 0)
                            dr["Block"] = "";
                    }

                    foreach (DataRow drc in dtCurAssignments.Rows)
                    {
                        if (drc.RowState == DataRowState.Deleted) continue;
                        if ((int)drc["Category"] == iCategory)
                        {
                            drc["Process"] = dr["Process"];
                            drc["Auto"] = dr["Auto"];
                            drc["Block"] = dr["Block"];
                            // A row that is not processed loses its block. The settings flag is
                            // copied only for processed rows, so turning Process off keeps the
                            // earlier flag in the file.
                            if (!(bool)drc["Process"])
                            {
                                drc["Block"] = "";
                            }
                            else
                            {
                                drc["AnnoSettingsFlag"] = dr["AnnoSettingsFlag"];
                            }
                            bFound = true;
                            break;

                        }
                    }
                    if (!bFound)
                    {
                        // A new row is added when Process or Auto is on, or when a block is named.
                        // An all-default row, with both switches off and an empty block, is not
                        // written.
                        if (!(!(bool)dr["Process"] && !(bool)dr["Auto"]) || dr["Block"].ToString().Length > 0)
                        {
                            DataRow newRow = dtCurAssignments.NewRow();
                            newRow["Process"] = dr["Process"];
                            newRow["Auto"] = dr["Auto"];
                            newRow["Category"] = iCategory;
                            newRow["Block"] = dr["Block"];
                            newRow["AnnoSettingsFlag"] = dr["AnnoSettingsFlag"];

                            dtCurAssignments.Rows.Add(newRow);
                        }
                    }
                }

                string curConfigPath = ReviToDWG_App.configManager.getCurConfigDir();
                // Same file name that tab entry reads, so the next tab entry sees what is saved
                // here.
                string fsa = curConfigPath + "Annotation_Assignments.csv";

                // Overwrite or create if not exist
                Utils.CreateCSV_FromTable(dtCurAssignments, fsa);
            }


        }

        private void updateAllTabs()
        {
            // Not in use. It seems tht the update of all tabs after change in one is better if the function is empty.
        }

        /// <summary>
        /// Prepares state the other handlers depend on: the active document, the categories, the
        /// current setting, the configuration location controls, the template block list, the
        /// parameter prefixes, empty family dictionaries and the combo editing hooks for two grids.
        /// </summary>
        private void ExpConfig_Load(object sender, EventArgs e)
        {
            bInInit = true;
            // Widens the form to 1989 times the screen factor when the scaled width is under 1983.
            // With factor 1.5, a width of 1300 scales to 1950 and becomes 2983.
            int f = Width;                      // Save tab page size
            // These dimensions are 2K related but it is recalculated in every form 
            // Update - return to standard size in every form otherwise mixed versions of forms could be an issue

            if ((int)(f * sreeenFactor) < 1983) Width = (int)(1989 * sreeenFactor);

            iLastConfigIndex = iCurConfig;
            doc = gCommandData.Application.ActiveUIDocument;
            dbDoc = doc.Document;

            DataTable dtAppAssignments;  // Assignments of all categories of current unit of Application (json)

            // Create and fill dataTable
            // Column: Catetgory
            //         SubCatetgory
            //         Layer
            //         Color
            //         LayerSection
            dtAppAssignments = new DataTable("LayerAssignments");
            dtAppAssignments.Columns.Add("Catetgory", typeof(string));
            dtAppAssignments.Columns.Add("SubCatetgory", typeof(string));
            dtAppAssignments.Columns.Add("Layer", typeof(string));
            dtAppAssignments.Columns.Add("Color", typeof(int));
            dtAppAssignments.Columns.Add("LayerSection", typeof(string));

            // Every name and BuiltInCategory lookup in this form goes through this collection of
            // the active document.
            categories = dbDoc.Settings.Categories;

            butApply.Enabled = false;
            curSetting = ReviToDWG_App.configManager.GetCurSetting();

            stdAppdataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            stdAppdataPath += "\\Autodesk\\Revit\\RevitToDWG";
            curAppdataPath = getBaseDir();
            // Only an exactly equal path string counts as the standard location, so a path that
            // differs only by a trailing separator selects the specific-location option.
            bUsesStandardConfigLocation = stdAppdataPath.CompareTo(curAppdataPath) == 0 ? true : false;

            if (bUsesStandardConfigLocation)
            {
                radioStdConfigLocation.Checked = true;
                // The config selection button is disabled only for the standard location.
                butSelectConfig.Enabled = false;
            }
            else
            {
                radioSpecificConfigLocation.Checked = true;
            }
            textConfigDataLocation.Text = curAppdataPath;

            textCurrConfig.Text = curSetting.getName();

            butApply.Enabled = false;
            butEndEdit.Enabled = false;

            // Get block list from the acad template file; to prevent the system from attempting using a block that is not found in the template
            AcadUtils.getBlockListFromTemplate(out blockListFromTemplate);

            // Get the prefixes from Utils to prevent possible logic error caused by non-matching between here and Utils methods
            typeParameterPrefix = rm.GetString("PREFIX_TYPE", curCulture);
            // The prefixes come from the same resources that other code reads, so both sides use
            // the same strings.
            instanceParameterPrefix = rm.GetString("PREFIX_INSTANCE", curCulture);
            annotationParameterPrefix = rm.GetString("PREFIX_ANNOTATION", curCulture);


            bConfigPathChanged = false;

            // All four family lookup tables start empty on every load, and the current category
            // name is cleared with them.
            userDefinedFamilyInstances = new SortedDictionary<string, SortedDictionary<string, List<string>>>();
            systemFamilyInstances = new SortedDictionary<string, SortedDictionary<string, List<string>>>();
            categoryNameToIntDictUserDef = new Dictionary<string, int>();
            categoryNameToIntDictSystem = new Dictionary<string, int>();
            curNodeCat = ""; // Empty current category name

            // Add event handlers for editing controls in datagridviews
            dgParAssignments.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(DgParAssignments_EditingControlShowing);
            // Both grids route their combo editing controls through owner drawing and the shared
            // drop-down close handler.
            dgDoorWin.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(DgDoorWin_EditingControlShowing);

            bInInit = false;
        }

        /// <summary>
        /// The grid reuses one editing control, so each handler is removed before it is added
        /// again, which keeps them from piling up over repeated edits. It also records whether the
        /// value in place before the user picks one was a complex definition.
        /// </summary>
        private void DgParAssignments_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (e.Control is ComboBox)
            {
                ComboBox cmb = e.Control as ComboBox;
                cmb.DrawMode = DrawMode.OwnerDrawFixed;

                cmb.DrawItem -= new DrawItemEventHandler(cmb_DrawItem);
                cmb.DrawItem += new DrawItemEventHandler(cmb_DrawItem);

                cmb.DropDownClosed -= new EventHandler(Cmb_DropDownClosed);
                cmb.DropDownClosed += new EventHandler(Cmb_DropDownClosed);
                handleComplexDefLineSelectedTest(cmb);
            }
        }

        /// <summary>
        /// An item counts as a complex definition only if its text is longer than one character and
        /// starts with '@'. "@" alone, an empty item or no item gives false.
        /// </summary>
        private void handleComplexDefLineSelectedTest(ComboBox cmb)
        {
            object item = cmb.SelectedItem;
            selectedRowWasComplexDef = false;

            if (item != null)
            {
                string tmp = item.ToString();
                if (tmp.Length > 1)
                    selectedRowWasComplexDef = tmp[0] == '@';
            }
        }

        /// <summary>
        /// Same hooks as for dgParAssignments. Both grids share selectedRowWasComplexDef and
        /// Cmb_DropDownClosed, so only the grid currently being edited matters.
        /// </summary>
        private void DgDoorWin_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (e.Control is ComboBox)
            {
                ComboBox cmb = e.Control as ComboBox;
                cmb.DrawMode = DrawMode.OwnerDrawFixed;

                cmb.DrawItem -= new DrawItemEventHandler(cmb_DrawItem);
                cmb.DrawItem += new DrawItemEventHandler(cmb_DrawItem);

                cmb.DropDownClosed -= new EventHandler(Cmb_DropDownClosed);
                cmb.DropDownClosed += new EventHandler(Cmb_DropDownClosed);
                handleComplexDefLineSelectedTest(cmb);
            }
        }

        /// <summary>
        /// Compares the column 0 value after the list closes with the state recorded when editing
        /// began. Leaving a '@' entry removes the row's complex definition; picking a '@' entry
        /// where there was none creates a new tag, shows its id in column 2 and enables the "..."
        /// button. Closes in other columns return at once.
        /// </summary>
        private void Cmb_DropDownClosed(object sender, EventArgs e)
        {
            DataGridViewComboBoxEditingControl t = sender as DataGridViewComboBoxEditingControl;
            DataGridView dgv = t.EditingControlDataGridView;
            int curCol = dgv.CurrentCell.ColumnIndex;
            int curEditRow = dgv.CurrentCell.RowIndex;

            bool isComplexDef = false;

            // Only first column will do this
            if (curCol == 0)
            {
                if (t != null)
                {
                    object item = ((ComboBox)t).SelectedItem;
                    if (item != null)
                    {
                        string tmp = item.ToString();
                        if (tmp != null && tmp.Length > 1)
                            isComplexDef = tmp[0] == '@';
                    }
                }
            }
            else
            {
                return;
            }

            // remove Complex def
            if ((!isComplexDef) && selectedRowWasComplexDef)
            {
                // The row index is taken from the current cell while editing, which is the row
                // whose value just changed.
                removeComplexDef(dgv, curEditRow);
            }

            // Add Group
            if (isComplexDef && (!selectedRowWasComplexDef))
            {
                string sCellV;

                // Column 2 must be a combo cell and column 4 a button cell. Without the combo
                // cell, or with complex-definition data not loaded, no tag is created and
                // selectedRowWasComplexDef stays as it was.
                DataGridViewComboBoxCell cmbComp = (dgv.Rows[dgv.CurrentCell.RowIndex].Cells[2] as DataGridViewComboBoxCell);
                DataGridViewButtonCell btnCell = (dgv.Rows[dgv.CurrentCell.RowIndex].Cells[4] as DataGridViewButtonCell);
                if (cmbComp == null || !complexDefDataOk) return;

                if (cmbComp.Value != null) sCellV = cmbComp.Value.ToString();
                else sCellV = ""; // Not yet defined

                // A tag is created only when column 2 is empty or its second character is ':' with
                // more than two characters, as in "C:abc". An existing id such as "12" is kept as
                // it is.
                if (sCellV.Length == 0 || (sCellV.Length > 2 && sCellV[1] == ':'))
                {
                    object o = dgv.Rows[dgv.CurrentCell.RowIndex].Cells[3].Value; // category

                    string categoryName = "";
                    if (o != null) categoryName = o.ToString();

                    // The tag is tied to currentCategoryInteger, set by the last single-row
                    // selection in dgAnnotationFamilies, not to the category in column 3.
                    ComplexTags_Tag addedTag = ComplexDefsUtils.AddTag(currentCategoryInteger);

                    if (addedTag != null)
                    {
                        // The id is added to the cell's items before it is set as the value, so
                        // the value is one of the cell's choices.
                        cmbComp.Items.Add(addedTag.id.ToString());
                        cmbComp.Value = addedTag.id.ToString(); // For the next three lines cmbComp.Value is required
                        cmbComp.ReadOnly = true;

                        btnCell.ReadOnly = false;
                        btnCell.Value = "...";
                        // Recording the row lets handeleVisibilityForComplexDef keep the "..."
                        // button on it when the grid is refreshed.
                        currentComplexDefs.Add(curEditRow, addedTag.id);
                    }
                }
                // Marking the row as already complex means that closing the list again on a '@'
                // entry doesn't create a second tag.
                selectedRowWasComplexDef = true;
            }

            // The sender is the grid's combo editing control, and the shared tooltip is hidden for
            // it once the list closes.
            ComboBox comboBox = sender as ComboBox;
            tip.Hide(comboBox);
        }


    }
}
