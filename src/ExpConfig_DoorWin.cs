/*
 * Drives the doors-and-windows tab of the export configuration form. On entering the tab, it fills
 * eight block combo boxes from the template's block list and reads the door/window settings and
 * the two parameter-to-attribute CSV tables from the current configuration directory. It then
 * shows the grid for whichever category, door or window, is selected. Event handlers copy control
 * values into per-category fields, set bChangesDoorWin or bParDoorWinAssignmentsMod and enable
 * Apply. The shared bInInit flag mutes those handlers while the code fills controls itself.
 * update_tabDoorsWindows writes the collected state back to the settings CSV and to the door or
 * window assignment file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitToDWG
{
    public partial class ExpConfig : System.Windows.Forms.Form
    {
        private enum BlockMode { DontRename, RenameCreate, UseFromTemplate, DontProcess };

        #region Windows and Doors

        /// <summary>
        /// UNDEFINED is pinned to -1, so GENERAL becomes 0 and each later member counts up by one;
        /// DOORS ends up as 6.
        /// </summary>
        private enum tabs
        {
            UNDEFINED = -1,
            GENERAL,
            LAYER_ASSIGNMENT,
            SYMBOLS,
            BLOCKS,
            MATERIAL,
            ANNOTATIONS,
            DOORS
        };

        /// <summary>
        /// Sets up the tab on every entry, so state from a previous visit is rebuilt rather than
        /// reused.
        /// </summary>
        private void tabDoorsWindows_Enter(object sender, EventArgs e)
        {
            CheckChanges();

            // tabEnterCheck gets the getter and setter of the door/window processing flag plus the
            // tab itself; when it returns false, nothing below runs and the tab keeps its previous
            // contents.
            if (!tabEnterCheck(ReviToDWG_App.configManager.GetCurSetting().getbDoDoorWinProceccing,
            ReviToDWG_App.configManager.GetCurSetting().setbDoDoorWinProceccing, ref tabDoorsWindows)) return;

            // Without blocks from the template no door/window block assignment is possible
            if (blockListFromTemplate.Count == 0)
            {
                // This exits before bInInit or any combo is touched, so the controls keep whatever
                // they held before.
                Utils.MsgForm("NO_TEMPLATE_OR_BLOCKS");
                tabDoorsWindows.Enabled = false;
                return;
            }
            else tabDoorsWindows.Enabled = true;

            // Both dirty flags are cleared so that the programmatic fill below does not count as a
            // user edit.
            bParDoorWinAssignmentsMod = false;
            bChangesDoorWin = false;

            // Clear unused parameter attribute assignments if present
            unusedParameterAttAssignments.Clear();

            // With bInInit set, the block combo handlers and the other guarded handlers return
            // early while the controls are filled. Only the success path at the end resets it, so
            // after a failed settings read it stays true.
            bInInit = true;
            radioDoor.Checked = true;

            // Setting the display flag to match radioDoor lets radioDoor_CheckedChanged see no
            // change, so it does not trigger an extra refresh.
            bCurParDisplayDoorWinIsDoor = true;

            comboDoorO.Items.Clear();
            comboDoorU.Items.Clear();
            comboDoorR.Items.Clear();
            comboDoorL.Items.Clear();

            comboWinO.Items.Clear();
            comboWinU.Items.Clear();
            comboWinR.Items.Clear();
            comboWinL.Items.Clear();

            // All eight combos receive the same names, in the template's order, so any template
            // block can be picked for any slot.
            foreach (string s in blockListFromTemplate)
            {
                comboDoorO.Items.Add(s);
                comboDoorU.Items.Add(s);
                comboDoorR.Items.Add(s);
                comboDoorL.Items.Add(s);

                comboWinO.Items.Add(s);
                comboWinU.Items.Add(s);
                comboWinR.Items.Add(s);
                comboWinL.Items.Add(s);
            }

            string currConfigDir = ReviToDWG_App.configManager.getCurConfigDir();
            // The file name is appended without a separator, so getCurConfigDir must return a path
            // that already ends with one; Door_Pars.csv and Win_Pars.csv below rely on the same
            // rule.
            fnDoorWinSettings = currConfigDir + "Door_Win_Settings.csv";
            string strOp;
            List<string> DoorWinAndBlockList;
            // One call fills the saved block list and every per-category field through out
            // parameters. On failure, strOp holds the message key that is shown.
            if (!Utils.ReadDoorWinSettings(
            currConfigDir,
            out DoorWinAndBlockList,
            out bCurUnitDoorIsCM,
            out bCurUnitWinIsCM,
            out bSettingIsFamily_Door,
            out bSettingIsFamily_Win,
            out bCurSettingPolyDoor,
            out bCurSettingPolyWin,
            out LayerPolyDoor,
            out LayerPolyWin,
            out bExplodeDoor,
            out bExplodeWin,
            out iPrecisionDoor,
            out iPrecisionWin,
            out AnnoFamilyDoor,
            out AnnoFamilyWin,
            out strOp))
            {
                Utils.MsgForm(strOp);
                tabDoorsWindows.Enabled = false;
            }
            else
            {
                // csv conf-files in one directory
                fnDoorPars = currConfigDir + "Door_Pars.csv";

                // A failed load only shows a message and setup continues; the null check on the
                // next line keeps the prefix rewrite off a missing table.
                if (!Utils.CreateTableFromCSV(fnDoorPars, out dtDoorPars))
                {
                    Utils.MsgForm("NO_DOOR_PARS");
                }
                if (dtDoorPars != null) Utils.changeLaguageSpecificPrefixForParameters(ref dtDoorPars, 1);

                // csv conf-files in one directory
                fnWinPars = currConfigDir + "Win_Pars.csv";

                if (!Utils.CreateTableFromCSV(fnWinPars, out dtWinPars))
                {
                    Utils.MsgForm("NO_WIN_PARS");
                }
                if (dtWinPars != null) Utils.changeLaguageSpecificPrefixForParameters(ref dtWinPars, 1);

                // Saved blocks are applied only when exactly eight names came back. Indices 0–3
                // feed the door combos O, U, R, L and 4–7 the window combos in the same order.
                // With any other count, blocksArrayDoorWin keeps its earlier contents.
                if (DoorWinAndBlockList.Count == 8)
                {
                    for (int i = 0; i < 8; i++) blocksArrayDoorWin[i] = DoorWinAndBlockList[i];

                    for (int i = 0; i < 8; i++)
                    {
                        {
                            string strb = blocksArrayDoorWin[i];

                            switch (i)
                            {
                                case 0:
                                    // A saved name that is not among the template blocks is
                                    // ignored, leaving that combo's text as it was.
                                    if (comboDoorO.Items.Contains(strb)) comboDoorO.Text = strb;
                                    break;
                                case 1:
                                    if (comboDoorU.Items.Contains(strb)) comboDoorU.Text = strb;
                                    break;
                                case 2:
                                    if (comboDoorR.Items.Contains(strb)) comboDoorR.Text = strb;
                                    break;
                                case 3:
                                    if (comboDoorL.Items.Contains(strb)) comboDoorL.Text = strb;
                                    break;

                                case 4:
                                    if (comboWinO.Items.Contains(strb)) comboWinO.Text = strb;
                                    break;
                                case 5:
                                    if (comboWinU.Items.Contains(strb)) comboWinU.Text = strb;
                                    break;
                                case 6:
                                    if (comboWinR.Items.Contains(strb)) comboWinR.Text = strb;
                                    break;
                                case 7:
                                    if (comboWinL.Items.Contains(strb)) comboWinL.Text = strb;
                                    break;
                            }
                        }
                    }

                }
                tabDoorsWindows.Enabled = true;

                // The grid is filled first; the complex definitions are then added to the filled
                // grid, and their visibility is adjusted last.
                refreshParameterDisplay(ref dgDoorWin);
                addComplexDefinitionsToCurrentComplexDefs(ref dgDoorWin);
                handeleVisibilityForComplexDef(ref dgDoorWin);

                // radioDoor was forced on above, so the door branch runs here. radioFam was set by
                // refreshParameterDisplay from the stored family flag: the tag category is chosen
                // when it is checked, the door category otherwise.
                if (radioDoor.Checked)
                    currentCategoryInteger = radioFam.Checked ? (int)BuiltInCategory.OST_DoorTags :
                    (int)BuiltInCategory.OST_Doors;
                else
                    currentCategoryInteger = radioFam.Checked ? (int)BuiltInCategory.OST_WindowTags :
                    (int)BuiltInCategory.OST_Windows
                    ;

                bInInit = false;

            }
        }

        /// <summary>
        /// All eight block combo handlers do only this; the selected names themselves are read from
        /// the combos' Text when the settings are saved.
        /// </summary>
        void comboDoorRO_SelectedIndexChanged(object sender, EventArgs e)
        {
            blockAssignmentsDoorWin();
        }

        /// <summary>
        /// Unlike textLayer_TextChanged, this handler stores the layer even during initialization.
        /// The bInInit check happens only inside blockAssignmentsDoorWin, so programmatic fills
        /// copy the text into the field without marking it dirty.
        /// </summary>
        void TextLayer_TextChanged(object sender, EventArgs e)
        {
            if (radioDoor.Checked) LayerPolyDoor = textLayer.Text;
            else LayerPolyWin = textLayer.Text;
            blockAssignmentsDoorWin();
        }

        void comboDoorLO_SelectedIndexChanged(object sender, EventArgs e)
        {
            blockAssignmentsDoorWin();
        }

        void comboWinRO_SelectedIndexChanged(object sender, EventArgs e)
        {
            blockAssignmentsDoorWin();
        }

        void comboWinLO_SelectedIndexChanged(object sender, EventArgs e)
        {
            blockAssignmentsDoorWin();
        }

        void comboDoorLU_SelectedIndexChanged(object sender, EventArgs e)
        {
            blockAssignmentsDoorWin();
        }

        void comboDoorRU_SelectedIndexChanged(object sender, EventArgs e)
        {
            blockAssignmentsDoorWin();
        }

        void comboWinLU_SelectedIndexChanged(object sender, EventArgs e)
        {
            blockAssignmentsDoorWin();
        }

        void comboWinRU_SelectedIndexChanged(object sender, EventArgs e)
        {
            blockAssignmentsDoorWin();
        }

        /// <summary>
        /// Records only that something changed, not what changed; it does nothing while bInInit is
        /// set.
        /// </summary>
        private void blockAssignmentsDoorWin()
        {
            if (bInInit) return;
            bChangesDoorWin = true;

            butApply.Enabled = true;

        }

        /// <summary>
        /// Both radio buttons raise events on a switch. The first handler to see a mismatch with
        /// bCurParDisplayDoorWinIsDoor refreshes the grid; the second then finds the flag already
        /// updated and returns.
        /// </summary>
        void radioDoor_CheckedChanged(object sender, EventArgs e)
        {
            bool bDoorOrWin = radioDoor.Checked;
            if (bDoorOrWin == bCurParDisplayDoorWinIsDoor) return;

            // The refresh runs before the flag is updated. Its save prompt and target file
            // therefore still follow the category being left, while the new grid content follows
            // radioDoor.Checked.
            refreshParameterDisplay(ref dgDoorWin);
            bCurParDisplayDoorWinIsDoor = radioDoor.Checked;

        }

        void radioFenster_CheckedChanged(object sender, EventArgs e)
        {
            bool bDoorOrWin = radioFenster.Checked;
            // Mirror of radioDoor_CheckedChanged: the window button being checked corresponds to a
            // false display flag.
            if (bDoorOrWin == (!bCurParDisplayDoorWinIsDoor)) return;
            refreshParameterDisplay(ref dgDoorWin);
            bCurParDisplayDoorWinIsDoor = radioDoor.Checked;
        }

        /// <summary>
        /// This handler only ever sets the CM flag to false. Example: the door flag is true and the
        /// user picks M, so bUnitM is true, !true is false, the values differ, and the flag becomes
        /// false and is marked dirty. No bInInit guard is needed during the fill, because the
        /// buttons are set from these very fields and the comparison returns early.
        /// </summary>
        void radioUnit_M_CheckedChanged(object sender, EventArgs e)
        {
            bool bUnitM = radioUnit_M.Checked;

            if (radioDoor.Checked)
            {
                if (bUnitM == (!bCurUnitDoorIsCM))
                    return;
                else
                {
                    bCurUnitDoorIsCM = false;
                    bChangesDoorWin = true;
                    butApply.Enabled = true;
                }
            }
            else
            {
                if (bUnitM == (!bCurUnitWinIsCM))
                    return;
                else
                {
                    bCurUnitWinIsCM = false;
                    bChangesDoorWin = true;
                    butApply.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Counterpart of radioUnit_M_CheckedChanged; this one only ever sets the current
        /// category's CM flag to true.
        /// </summary>
        void radioUnit_CM_CheckedChanged(object sender, EventArgs e)
        {
            bool bUnitM = radioUnit_CM.Checked;
            if (radioDoor.Checked)
            {
                if (bUnitM == bCurUnitDoorIsCM)
                    return;
                else
                {
                    bCurUnitDoorIsCM = true;
                    bChangesDoorWin = true;
                    butApply.Enabled = true;
                }
            }
            else
            {
                if (bUnitM == bCurUnitWinIsCM)
                    return;
                else
                {
                    bCurUnitWinIsCM = true;
                    bChangesDoorWin = true;
                    butApply.Enabled = true;
                }
            }
        }


        /// <summary>
        /// Rebuilds the grid and the option controls for the category selected by radioDoor. It
        /// restores the caller's bInInit value at the end, so it can run during tab entry as well
        /// as from user events.
        /// </summary>
        private void refreshParameterDisplay(ref DataGridView dgParameterMapping)
        {
            bool savebInInit = bInInit;

            // Unsaved grid edits are offered for saving before the grid is overwritten. The prompt
            // and the target file follow bCurParDisplayDoorWinIsDoor, the category still on
            // screen.
            if (bParDoorWinAssignmentsMod)
            {
                string str = bCurParDisplayDoorWinIsDoor ? rm.GetString("NAME_DOORS", curCulture) : rm.GetString("NAME_WINDOWS", curCulture);

                DialogResult dr = Utils.MsgYesNoForm1("PAR_DOOR_WIN_MOD", str, true);

                // These header names are the column names written to the assignment file, in grid
                // column order.
                List<string> headersAsInFileAssignTable
                = new List<string> { "Parameter", "Del", "Parameter2", "Attribute" };
                if (dr == DialogResult.Yes)
                {
                    Utils.saveAssignments(headersAsInFileAssignTable, ref dgParameterMapping,
                    bCurParDisplayDoorWinIsDoor ? fnDoorPars : fnWinPars, ref unusedParameterAttAssignments, false);
                }
            }

            // The block in slot 0 (door O) or slot 4 (window O) is the one whose attribute names
            // fill the attribute column.
            string blockPictFileAbsPath = radioDoor.Checked ? blocksArrayDoorWin[0] : blocksArrayDoorWin[4];

            bool bIsFamily = radioDoor.Checked ? bSettingIsFamily_Door : bSettingIsFamily_Win;

            // Fill parameters, attributes and 1 complex definition into combo boxes
            Category category = categories.get_Item((BuiltInCategory)(radioDoor.Checked ? (int)BuiltInCategory.OST_Doors : (int)BuiltInCategory.OST_Windows));
            // These early returns happen before bInInit is changed, so there is nothing to
            // restore.
            if (category == null) return;

            List<string> parameterList = new List<string>();

            Category categoryTag = categories.get_Item((BuiltInCategory)(radioDoor.Checked ? (int)BuiltInCategory.OST_DoorTags : (int)BuiltInCategory.OST_WindowTags));
            if (categoryTag == null) return;

            // The parameter list depends on bIsFamily, which is why switching between family and
            // annotation mode calls this method again.
            PPUtils.getParametersList(category, categoryTag, out parameterList, bIsFamily, true, "", dbDoc, instanceParameterPrefix, typeParameterPrefix, annotationParameterPrefix);

            List<string> attributeList = new List<string>();
            // With no readable attributes, or an empty attribute list, only a message is shown.
            // Everything in the else branch is skipped, including the grid fill and the unit,
            // poly, layer, mode, explode and precision controls.
            if (!AcadUtils.getAttributesList(blockPictFileAbsPath, out attributeList))
            {
                Utils.MsgFormatString("EXP_COMF_SYMB_STATUS_NO_ATTLIST", blockPictFileAbsPath);
            }
            else if (attributeList.Count == 0)
            {
                Utils.MsgFormatString("EXP_COMF_SYMB_STATUS_NO_ATTLIST", blockPictFileAbsPath);
            }
            else
            {
                // The first column offers the "@:Complex Def." entry ahead of all parameters, so a
                // row can hold either a plain parameter or a complex definition.
                List<string> complexDefList = new List<string>();
                complexDefList.Add(@"@:Complex Def.");
                foreach (string par in parameterList)
                {

                    complexDefList.Add(par);


                }

                // The list order matches the grid columns: 0 complex defs and parameters, 1
                // delimiter, 2 parameters, 3 attributes.
                List<List<string>> listsOfTableChoices = new List<List<string>>();

                listsOfTableChoices.Add(complexDefList);

                // Six delimiter choices: space, comma, semicolon, slash, underscore and hyphen.
                List<string> delim = new List<string> { " ", ",", ";", "/", "_", "-" };

                listsOfTableChoices.Add(delim);

                listsOfTableChoices.Add(parameterList);

                listsOfTableChoices.Add(attributeList);

                bInInit = true; // Stop fireing of cell change event
                                // In the initial fill no cell event should start.
                unusedParameterAttAssignments.Clear();
                // The unused-assignment list is emptied just before, so the fill collects only
                // this category's leftovers. A failed fill returns without the restore at the end,
                // leaving bInInit true.
                if (!Utils.FillComboBoxGrid(ref dgParameterMapping, listsOfTableChoices, radioDoor.Checked ? dtDoorPars : dtWinPars, ref unusedParameterAttAssignments, true))
                {
                    return;
                }

                // Rename
                int gridWidth = dgParameterMapping.Width - SystemInformation.VerticalScrollBarWidth - dgParameterMapping.RowHeadersWidth - 2;    // Remove vertical scrollbar if any
                dgParameterMapping.Columns[0].HeaderText = rm.GetString("PARAMETER", curCulture) + @"1";
                dgParameterMapping.Columns[1].HeaderText = @"Tr.";
                dgParameterMapping.Columns[2].HeaderText = rm.GetString("PARAMETER", curCulture) + @"2";
                dgParameterMapping.Columns[3].HeaderText = rm.GetString("ATTRIBUTE", curCulture);

                // Alter widths of some columns

                dgParameterMapping.Columns[0].Width = (int)((gridWidth) * 0.29);
                dgParameterMapping.Columns[1].Width = (int)((gridWidth) * 0.07);
                dgParameterMapping.Columns[2].Width = (int)((gridWidth) * 0.29);
                dgParameterMapping.Columns[3].Width = (int)((gridWidth) * 0.28);
                dgParameterMapping.Columns[4].Width = (int)((gridWidth) * 0.07);

                // complexDefDataOk caches success, so the definitions are loaded once and retried
                // only while earlier attempts have failed.
                if (!complexDefDataOk) complexDefDataOk = ComplexDefsUtils.initComplexDefsData(ReviToDWG_App.configManager.getCurConfigDir(), rm, curCulture);
                currentComplexDefs.Clear();
                comboAnnoFam.Items.Clear();
                // These controls are set while bInInit is still true, so their guarded handlers
                // return early and nothing is marked dirty.
                if (radioDoor.Checked)
                {
                    radioUnit_CM.Checked = bCurUnitDoorIsCM;
                    radioUnit_M.Checked = !bCurUnitDoorIsCM;
                    checkPoly.Checked = bCurSettingPolyDoor;
                    textLayer.Text = LayerPolyDoor;
                    radioFam.Checked = bSettingIsFamily_Door;
                    radioAnno.Checked = !bSettingIsFamily_Door;
                    checkExplode.Checked = bExplodeDoor;

                    // In family mode, the annotation combo stays disabled and empty, because its
                    // items were cleared above.
                    if (bSettingIsFamily_Door)
                    {
                        comboAnnoFam.Enabled = false;
                    }
                    else
                    {
                        comboAnnoFam.Enabled = true;
                        fillAnnotationsList(AnnoFamilyDoor);

                    }

                    comboPrecision.Text = iPrecisionDoor.ToString();

                }
                else
                {
                    radioUnit_CM.Checked = bCurUnitWinIsCM;
                    radioUnit_M.Checked = !bCurUnitWinIsCM;
                    checkPoly.Checked = bCurSettingPolyWin;
                    textLayer.Text = LayerPolyWin;
                    radioFam.Checked = bSettingIsFamily_Win;
                    radioAnno.Checked = !bSettingIsFamily_Win;
                    checkExplode.Checked = bExplodeWin;
                    comboPrecision.Text = iPrecisionWin.ToString();

                    if (bSettingIsFamily_Win)
                    {
                        comboAnnoFam.Enabled = false;
                    }
                    else
                    {
                        comboAnnoFam.Enabled = true;

                        fillAnnotationsList(AnnoFamilyWin);


                    }
                }

                bInInit = savebInInit;
            }
        }

        /// <summary>
        /// Lists the family names of all tag types for the current category in the document, each
        /// name once, and selects AnnoFamily if any name matches it ignoring case. The combo then
        /// shows AnnoFamily's own spelling: a stored "door tag" matches "Door Tag" and is displayed
        /// as "door tag". AnnoFamily must not be null.
        /// </summary>
        private void fillAnnotationsList(string AnnoFamily)
        {
            bool bDoor = radioDoor.Checked;

            bool bFamilyFound = false;
            string fname;

            FilteredElementCollector typeCollector = new FilteredElementCollector(dbDoc)
            .OfCategory((BuiltInCategory)(bDoor ? (int)BuiltInCategory.OST_DoorTags : (int)BuiltInCategory.OST_WindowTags))
            .OfClass(typeof(FamilySymbol));

            FilteredElementIterator itr = typeCollector.GetElementIterator();

            while (itr.MoveNext())
            {
                // The collector already filters on FamilySymbol; the as-cast and null check simply
                // skip anything else.
                FamilySymbol sym = itr.Current as FamilySymbol;
                if (sym == null)
                {
                    continue;
                }


                fname = sym.Family.Name;

                if (!comboAnnoFam.Items.Contains(fname)) comboAnnoFam.Items.Add(fname);
                if (fname.ToUpper().CompareTo(AnnoFamily.ToUpper()) == 0) bFamilyFound = true;


            }


            if (bFamilyFound)
                comboAnnoFam.Text = AnnoFamily;

        }


        /// <summary>
        /// Marks both the settings and the grid assignments as changed, then hands the row removal
        /// to the shared complex-definition handling.
        /// </summary>
        private void DgDoorWin_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            if (bInInit) return;

            bChangesDoorWin = true;
            bParDoorWinAssignmentsMod = true;

            dgv_UserDeletingRowWithHandlingOfComplexDefs(sender, e);
        }

        /// <summary>
        /// Rows added by the programmatic fill are ignored through bInInit; only user additions
        /// count as edits.
        /// </summary>
        private void dgDoorWin_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            if (bInInit) return;
            butApply.Enabled = true;

            bChangesDoorWin = true;
            bParDoorWinAssignmentsMod = true;
        }

        /// <summary>
        /// Any user edit of a grid cell marks the assignments for saving on the next prompt or
        /// Apply.
        /// </summary>
        private void dgDoorWin_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (bInInit) return;

            butApply.Enabled = true;
            bChangesDoorWin = true;
            bParDoorWinAssignmentsMod = true;
        }
        /// <summary>
        /// Persists the tab. The settings table is created once with Type, bForDoor and Value
        /// columns, then cleared and rebuilt in full each time. That gives 22 rows: door blocks O,
        /// U, L, R, the same four for windows, then a door row and a window row for each of seven
        /// setting types. Block values come from the combos' Text, not from blocksArrayDoorWin.
        /// </summary>
        private void update_tabDoorsWindows()
        {

            if (bChangesDoorWin)
            {
                if (dtDoorWinSettings == null)
                {
                    dtDoorWinSettings = new DataTable();
                    dtDoorWinSettings.Columns.Add("Type", typeof(string));
                    dtDoorWinSettings.Columns.Add("bForDoor", typeof(bool));
                    dtDoorWinSettings.Columns.Add("Value", typeof(string));
                }
                dtDoorWinSettings.Rows.Clear();
                DataRow drDW = null;

                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "BO";
                drDW["bForDoor"] = true;
                drDW["Value"] = comboDoorO.Text;
                dtDoorWinSettings.Rows.Add(drDW);

                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "BU";
                drDW["bForDoor"] = true;
                drDW["Value"] = comboDoorU.Text;

                dtDoorWinSettings.Rows.Add(drDW);
                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "BL";
                drDW["bForDoor"] = true;
                drDW["Value"] = comboDoorL.Text;

                dtDoorWinSettings.Rows.Add(drDW);
                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "BR";
                drDW["bForDoor"] = true;
                drDW["Value"] = comboDoorR.Text;

                dtDoorWinSettings.Rows.Add(drDW);


                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "BO";
                drDW["bForDoor"] = false;
                drDW["Value"] = comboWinO.Text;


                dtDoorWinSettings.Rows.Add(drDW);
                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "BU";
                drDW["bForDoor"] = false;
                drDW["Value"] = comboWinU.Text;


                dtDoorWinSettings.Rows.Add(drDW);

                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "BL";
                drDW["bForDoor"] = false;
                drDW["Value"] = comboWinL.Text;


                dtDoorWinSettings.Rows.Add(drDW);


                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "BR";
                drDW["bForDoor"] = false;
                drDW["Value"] = comboWinR.Text;


                dtDoorWinSettings.Rows.Add(drDW);


                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "Unit";
                drDW["bForDoor"] = true;
                // Units are stored as "CM" or "M"; the boolean settings further down are stored as
                // "T" or "F".
                drDW["Value"] = bCurUnitDoorIsCM ? "CM" : "M";


                dtDoorWinSettings.Rows.Add(drDW);


                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "Unit";
                drDW["bForDoor"] = false;
                drDW["Value"] = bCurUnitWinIsCM ? "CM" : "M";


                dtDoorWinSettings.Rows.Add(drDW);

                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "FvsA";
                drDW["bForDoor"] = true;
                drDW["Value"] = bSettingIsFamily_Door ? "T" : "F";


                dtDoorWinSettings.Rows.Add(drDW);


                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "FvsA";
                drDW["bForDoor"] = false;
                drDW["Value"] = bSettingIsFamily_Win ? "T" : "F";


                dtDoorWinSettings.Rows.Add(drDW);

                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "POLY";
                drDW["bForDoor"] = true;
                drDW["Value"] = bCurSettingPolyDoor ? "T" : "F";


                dtDoorWinSettings.Rows.Add(drDW);


                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "POLY";
                drDW["bForDoor"] = false;
                drDW["Value"] = bCurSettingPolyWin ? "T" : "F";


                dtDoorWinSettings.Rows.Add(drDW);

                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "PLAYER";
                drDW["bForDoor"] = true;
                drDW["Value"] = LayerPolyDoor;


                dtDoorWinSettings.Rows.Add(drDW);


                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "PLAYER";
                drDW["bForDoor"] = false;
                drDW["Value"] = LayerPolyWin;


                dtDoorWinSettings.Rows.Add(drDW);


                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "Explode";
                drDW["bForDoor"] = true;
                drDW["Value"] = bExplodeDoor ? "T" : "F";


                dtDoorWinSettings.Rows.Add(drDW);


                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "Explode";
                drDW["bForDoor"] = false;
                drDW["Value"] = bExplodeWin ? "T" : "F";


                dtDoorWinSettings.Rows.Add(drDW);

                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "Precision";
                drDW["bForDoor"] = true;
                drDW["Value"] = iPrecisionDoor.ToString();

                dtDoorWinSettings.Rows.Add(drDW);


                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "Precision";
                drDW["bForDoor"] = false;
                drDW["Value"] = iPrecisionWin.ToString();

                dtDoorWinSettings.Rows.Add(drDW);



                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "AnnoFamily";
                drDW["bForDoor"] = true;
                drDW["Value"] = AnnoFamilyDoor;

                dtDoorWinSettings.Rows.Add(drDW);


                drDW = dtDoorWinSettings.NewRow();
                drDW["Type"] = "AnnoFamily";
                drDW["bForDoor"] = false;
                drDW["Value"] = AnnoFamilyWin;

                dtDoorWinSettings.Rows.Add(drDW);


                // The CSV is written before the flag is cleared, so a call that throws here leaves
                // the settings marked as changed.
                Utils.CreateCSV_FromTable(dtDoorWinSettings, fnDoorWinSettings);
                if (ComplexDefsUtils.getModified()) ComplexDefsUtils.saveDict();
                bChangesDoorWin = false;
            }

            // The grid always shows the category named by bCurParDisplayDoorWinIsDoor, so the grid
            // is saved to that category's file.
            if (bParDoorWinAssignmentsMod)
            {

                List<string> headersAsInFileAssignTable
                = new List<string> { "Parameter", "Del", "Parameter2", "Attribute" };

                Utils.saveAssignments(headersAsInFileAssignTable, ref dgDoorWin, bCurParDisplayDoorWinIsDoor ? fnDoorPars : fnWinPars, ref unusedParameterAttAssignments, false);

                bParDoorWinAssignmentsMod = false;
            }
            if (ComplexDefsUtils.getModified()) ComplexDefsUtils.saveDict();
            // The door/window flags are not part of this expression; Apply stays enabled only for
            // pending changes tracked by the other flags shown here.
            butApply.Enabled = (bDtParAssignmentsMod || bDtAnnoAssignmentsMod) || bAutoModeChanged;

        }


        /// <summary>
        /// Switching mode changes the parameter list and the annotation combo, so the grid is
        /// rebuilt for the current category. radioAnno's handler fires for the same click, finds
        /// the stored flag already equal and returns.
        /// </summary>
        void radioFam_CheckedChanged(object sender, EventArgs e)
        {
            if (bInInit) return;

            bool checkedFam = radioFam.Checked;
            if (radioDoor.Checked)
            {
                if (checkedFam == bSettingIsFamily_Door) return;
                bSettingIsFamily_Door = checkedFam;
                bChangesDoorWin = true;
                butApply.Enabled = true;
                refreshParameterDisplay(ref dgDoorWin);

            }
            else
            {
                if (checkedFam == bSettingIsFamily_Win) return;
                bSettingIsFamily_Win = checkedFam;
                bChangesDoorWin = true;
                butApply.Enabled = true;
                refreshParameterDisplay(ref dgDoorWin);

            }
        }

        void radioAnno_CheckedChanged(object sender, EventArgs e)
        {
            if (bInInit) return;

            // The family flag is the inverse of the annotation button, which keeps both handlers
            // comparing against the same stored value.
            bool checkedFam = !radioAnno.Checked;
            if (radioDoor.Checked)
            {
                if (checkedFam == bSettingIsFamily_Door) return;
                bSettingIsFamily_Door = checkedFam;
                bChangesDoorWin = true;
                butApply.Enabled = true;
                refreshParameterDisplay(ref dgDoorWin);

            }
            else
            {
                if (checkedFam == bSettingIsFamily_Win) return;
                bSettingIsFamily_Win = checkedFam;
                bChangesDoorWin = true;
                butApply.Enabled = true;
                refreshParameterDisplay(ref dgDoorWin);

            }
        }


        /// <summary>
        /// Comparing with the stored layer keeps a no-change event from marking the tab dirty.
        /// </summary>
        void textLayer_TextChanged(object sender, EventArgs e)
        {
            if (bInInit) return;

            string strLayer = textLayer.Text;

            if (radioDoor.Checked)
            {
                if (strLayer == LayerPolyDoor) return;
                LayerPolyDoor = strLayer;
                bChangesDoorWin = true;
                butApply.Enabled = true;

            }
            else
            {
                if (strLayer == LayerPolyWin) return;
                LayerPolyWin = strLayer;
                bChangesDoorWin = true;
                butApply.Enabled = true;

            }

        }



        /// <summary>
        /// Stores the polyline setting of the category currently shown; the other category's value
        /// is left untouched.
        /// </summary>
        void checkPoly_CheckedChanged(object sender, EventArgs e)
        {
            if (bInInit) return;

            bool pol = checkPoly.Checked;
            if (radioDoor.Checked)
            {
                if (pol == bCurSettingPolyDoor) return;
                bCurSettingPolyDoor = pol;
                bChangesDoorWin = true;
                butApply.Enabled = true;

            }
            else
            {

                if (pol == bCurSettingPolyWin) return;
                bCurSettingPolyWin = pol;
                bChangesDoorWin = true;
                butApply.Enabled = true;

            }


        }


        /// <summary>
        /// Convert.ToInt32 throws on text that is not a number, so the combo's items must all be
        /// integers.
        /// </summary>
        void comboPrecision_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bInInit) return;

            string str = comboPrecision.Text;

            int i = Convert.ToInt32(str);
            if (radioDoor.Checked)
            {
                if (i == this.iPrecisionDoor) return;
                this.iPrecisionDoor = i;
                bChangesDoorWin = true;
                butApply.Enabled = true;

            }
            else
            {
                if (i == this.iPrecisionWin) return;
                this.iPrecisionWin = i;
                bChangesDoorWin = true;
                butApply.Enabled = true;

            }

        }

        /// <summary>
        /// CompareTo returns 0 only for equal strings. A null stored family compares as greater, so
        /// the first selection is always taken as a change.
        /// </summary>
        void comboAnnoFam_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bInInit) return;

            String str = comboAnnoFam.Text;

            if (radioDoor.Checked)
            {
                if (str.CompareTo(AnnoFamilyDoor) == 0) return;
                AnnoFamilyDoor = str;
                bChangesDoorWin = true;
                butApply.Enabled = true;

            }
            else
            {
                if (str.CompareTo(AnnoFamilyWin) == 0) return;
                AnnoFamilyWin = str;
                bChangesDoorWin = true;
                butApply.Enabled = true;

            }

        }

        /// <summary>
        /// The explode flag is tracked separately for doors and windows, following the same
        /// compare-then-mark pattern as the other handlers.
        /// </summary>
        void checkExplode_CheckedChanged(object sender, EventArgs e)
        {
            if (bInInit) return;


            bool explode = checkExplode.Checked;
            if (radioDoor.Checked)
            {
                if (explode == bExplodeDoor) return;
                this.bExplodeDoor = explode;
                bChangesDoorWin = true;
                butApply.Enabled = true;

            }
            else
            {
                if (explode == bExplodeWin) return;
                this.bExplodeWin = explode;
                bChangesDoorWin = true;
                butApply.Enabled = true;

            }
        }

        /// <summary>
        /// Static and independent of form state: collects the element types of doc, applies the
        /// class filter and returns a fresh iterator that the caller advances with MoveNext.
        /// </summary>
        internal static FilteredElementIterator GetFamilySymbolIterator(Autodesk.Revit.DB.Document doc)
        {
            ElementClassFilter elementClassFilter = new ElementClassFilter(typeof(FamilySymbol), true); // true -> Search derived classes
            FilteredElementCollector familySymbolCollector = new FilteredElementCollector(doc);
            return familySymbolCollector.WhereElementIsElementType().WherePasses(elementClassFilter).GetElementIterator();

        }
        #endregion
    }

}
