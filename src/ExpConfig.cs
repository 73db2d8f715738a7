/*
 * Wires the configuration form's control events, converts tab indices when optional tab pages are
 * removed, and tracks which parts of the dialog have been edited so the Apply, OK and Cancel
 * buttons stay in step. Modification flags such as bDtParAssignmentsMod, bDtAnnoAssignmentsMod and
 * bChangesMade are set by many handlers and then read back to decide whether Apply is enabled.
 * bInInit suppresses change tracking while grids are being filled, so only user edits count. The
 * selectedTabs array and showGeneral are set by the tab-selecting constructor and are then read by
 * getPropIndex and setPropIndex. Cell edits in the annotation grid save the button states when the
 * edit starts, and restore them when it ends.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;

namespace RevitToDWG {
	public partial class ExpConfig : Form {
		/// <summary>
		/// Attach all control event handlers.
		/// </summary>
		private void SubscribeButtonEvents() {


			// ── Form ──────────────────────────────────────────────
			this.Load -= ExpConfig_Load;
			// Each handler is removed before it is added, so calling SubscribeButtonEvents more
			// than once still leaves exactly one subscription per event. Removing a handler that
			// was never attached does nothing.
			this.Load += ExpConfig_Load;

			// ── OK / Cancel / Apply / EndEdit ─────────────────────
			butOK.Click -= butOK_Click;
			butOK.Click += butOK_Click;

			butCancel.Click -= butCancel_Click;
			butCancel.Click += butCancel_Click;

			butApply.Click -= butApply_Click;
			butApply.Click += butApply_Click;

			butEndEdit.Click -= butEndEdit_Click;
			butEndEdit.Click += butEndEdit_Click;

			// ── General tab checkboxes / combos ──────────────────
			checkAllAuto.CheckedChanged -= checkAllAuto_CheckedChanged;
			checkAllAuto.CheckedChanged += checkAllAuto_CheckedChanged;

			labelLayout.Click -= labelLayout_Click;
			labelLayout.Click += labelLayout_Click;

			comboExportSettings.SelectedIndexChanged -= comboExportSettings_SelectedIndexChanged;
			comboExportSettings.SelectedIndexChanged += comboExportSettings_SelectedIndexChanged;

			richTextTemplateDwg.TextChanged -= richTextTemplateDwg_TextChanged;
			richTextTemplateDwg.TextChanged += richTextTemplateDwg_TextChanged;

			checkTemplate.CheckedChanged -= checkTemplate_CheckedChanged;
			checkTemplate.CheckedChanged += checkTemplate_CheckedChanged;

			butSelTemplate.Click -= butSelTemplate_Click;
			butSelTemplate.Click += butSelTemplate_Click;

			checkExportSpaces.CheckedChanged -= checkExportSpaces_CheckedChanged;
			checkExportSpaces.CheckedChanged += checkExportSpaces_CheckedChanged;

			// ── Layer assignments text boxes ──────────────────────
			textLayerSub.TextChanged -= textLayerSub_TextChanged;
			textLayerSub.TextChanged += textLayerSub_TextChanged;

			textLayerSpacePoly.TextChanged -= textLayerSpacePoly_TextChanged;
			textLayerSpacePoly.TextChanged += textLayerSpacePoly_TextChanged;

			textColSubPoly.TextChanged -= textColSubPoly_TextChanged;
			textColSubPoly.TextChanged += textColSubPoly_TextChanged;

			textColSpacePoly.TextChanged -= textColSpacePoly_TextChanged;
			textColSpacePoly.TextChanged += textColSpacePoly_TextChanged;

			// ── Checkbox groups ───────────────────────────────────
			checkAnno.CheckedChanged -= checkAnno_CheckedChanged;
			checkAnno.CheckedChanged += checkAnno_CheckedChanged;

			checkSubst.CheckedChanged -= checSubst_CheckedChanged;
			checkSubst.CheckedChanged += checSubst_CheckedChanged;

			checkDoorWin.CheckedChanged -= checDoorWin_CheckedChanged;
			checkDoorWin.CheckedChanged += checDoorWin_CheckedChanged;

			checkWalls.CheckedChanged -= checkWalls_CheckedChanged;
			checkWalls.CheckedChanged += checkWalls_CheckedChanged;

			checkBlocks.CheckedChanged -= checkBlocks_CheckedChanged;
			checkBlocks.CheckedChanged += checkBlocks_CheckedChanged;

			checkXrefs.CheckedChanged -= checkXrefs_CheckedChanged;
			checkXrefs.CheckedChanged += checkXrefs_CheckedChanged;

			// ── Layer Standards ───────────────────────────────────
			comboLayerStandards.SelectedIndexChanged -= comboLayerStandards_SelectedIndexChanged;
			comboLayerStandards.SelectedIndexChanged += comboLayerStandards_SelectedIndexChanged;

			butEditLayerStd.Click -= butEditLayerStd_Click;
			butEditLayerStd.Click += butEditLayerStd_Click;

			butCreateLayerStd.Click -= butCreateLayerStd_Click;
			butCreateLayerStd.Click += butCreateLayerStd_Click;

			butNewLayerStd.Click -= butNewLayerStd_Click;
			butNewLayerStd.Click += butNewLayerStd_Click;

			butDeleteLayerStd.Click -= butDeleteLayerStd_Click;
			butDeleteLayerStd.Click += butDeleteLayerStd_Click;

			butLstdRename.Click -= butLstdRename_Click;
			butLstdRename.Click += butLstdRename_Click;

			textLayerStandardName.TextChanged -= textLayerStandardName_TextChanged;
			textLayerStandardName.TextChanged += textLayerStandardName_TextChanged;

			// ── Units / Layouts ───────────────────────────────────
			comboUnit.SelectedIndexChanged -= comboUnit_SelectedIndexChanged;
			comboUnit.SelectedIndexChanged += comboUnit_SelectedIndexChanged;

			comboLayouts.SelectedIndexChanged -= comboLayouts_SelectedIndexChanged;
			comboLayouts.SelectedIndexChanged += comboLayouts_SelectedIndexChanged;

			// ── Config location radios / buttons ─────────────────
			radioStdConfigLocation.CheckedChanged -= radioStdConfigLocation_CheckedChanged;
			radioStdConfigLocation.CheckedChanged += radioStdConfigLocation_CheckedChanged;

			radioSpecificConfigLocation.CheckedChanged -= radioSpecificConfigLocation_CheckedChanged;
			radioSpecificConfigLocation.CheckedChanged += radioSpecificConfigLocation_CheckedChanged;

			butExportConfig.Click -= butExportConfig_Click;
			butExportConfig.Click += butExportConfig_Click;

			butSelectConfig.Click -= butSelectConfig_Click;
			butSelectConfig.Click += butSelectConfig_Click;

			// ── Advanced tab ──────────────────────────────────────
			checkRevitGraphicsDafeult.CheckedChanged -= checkRevitGraphicsDefault_CheckedChanged;
			checkRevitGraphicsDafeult.CheckedChanged += checkRevitGraphicsDefault_CheckedChanged;

			checkAttPosDefault.CheckedChanged -= checkAttPosDefault_CheckedChanged;
			checkAttPosDefault.CheckedChanged += checkAttPosDefault_CheckedChanged;

			comboUnassignedAttsDefault.SelectedIndexChanged -= comboUnassignedAttsDefault_SelectedIndexChanged;
			comboUnassignedAttsDefault.SelectedIndexChanged += comboUnassignedAttsDefault_SelectedIndexChanged;

			// ── Annotation families ───────────────────────────────
			butExpand.Click -= butExpand_Click;
			butExpand.Click += butExpand_Click;

			butAssingSub.Click -= butAssingSub_Click;
			butAssingSub.Click += butAssingSub_Click;

			comboUnassignedAtts.SelectedIndexChanged -= comboUnassignedAtts_SelectedIndexChanged;
			comboUnassignedAtts.SelectedIndexChanged += comboUnassignedAtts_SelectedIndexChanged;
			toolStripDropDownButton1.Click -= toolStripDropDownButton1_Click;
			toolStripDropDownButton1.Click += toolStripDropDownButton1_Click;
			toolStripMenuItem4.Click -= toolStripMenuItem4_Click;
			toolStripMenuItem4.Click += toolStripMenuItem4_Click;
			textBox1.TextChanged -= textBox1_TextChanged;
			textBox1.TextChanged += textBox1_TextChanged;




			// ── Doors / Windows tab ───────────────────────────────
			comboDoorR.SelectedIndexChanged -= comboDoorRO_SelectedIndexChanged;
			comboDoorR.SelectedIndexChanged += comboDoorRO_SelectedIndexChanged;

			comboDoorL.SelectedIndexChanged -= comboDoorLO_SelectedIndexChanged;
			comboDoorL.SelectedIndexChanged += comboDoorLO_SelectedIndexChanged;

			comboDoorO.SelectedIndexChanged -= comboDoorRU_SelectedIndexChanged;
			comboDoorO.SelectedIndexChanged += comboDoorRU_SelectedIndexChanged;

			comboDoorU.SelectedIndexChanged -= comboDoorLU_SelectedIndexChanged;
			comboDoorU.SelectedIndexChanged += comboDoorLU_SelectedIndexChanged;

			comboWinR.SelectedIndexChanged -= comboWinRO_SelectedIndexChanged;
			comboWinR.SelectedIndexChanged += comboWinRO_SelectedIndexChanged;

			comboWinL.SelectedIndexChanged -= comboWinLO_SelectedIndexChanged;
			comboWinL.SelectedIndexChanged += comboWinLO_SelectedIndexChanged;

			comboWinO.SelectedIndexChanged -= comboWinRU_SelectedIndexChanged;
			comboWinO.SelectedIndexChanged += comboWinRU_SelectedIndexChanged;

			comboWinU.SelectedIndexChanged -= comboWinLU_SelectedIndexChanged;
			comboWinU.SelectedIndexChanged += comboWinLU_SelectedIndexChanged;

			radioDoor.CheckedChanged -= radioDoor_CheckedChanged;
			radioDoor.CheckedChanged += radioDoor_CheckedChanged;

			radioFenster.CheckedChanged -= radioFenster_CheckedChanged;
			radioFenster.CheckedChanged += radioFenster_CheckedChanged;

			// ── Annotation family radios ──────────────────────────
			radioUnit_M.CheckedChanged -= radioUnit_M_CheckedChanged;
			radioUnit_M.CheckedChanged += radioUnit_M_CheckedChanged;

			radioUnit_CM.CheckedChanged -= radioUnit_CM_CheckedChanged;
			radioUnit_CM.CheckedChanged += radioUnit_CM_CheckedChanged;

			radioFam.CheckedChanged -= radioFam_CheckedChanged;
			radioFam.CheckedChanged += radioFam_CheckedChanged;

			radioAnno.CheckedChanged -= radioAnno_CheckedChanged;
			radioAnno.CheckedChanged += radioAnno_CheckedChanged;

			checkPoly.CheckedChanged -= checkPoly_CheckedChanged;
			checkPoly.CheckedChanged += checkPoly_CheckedChanged;

			comboPrecision.SelectedIndexChanged -= comboPrecision_SelectedIndexChanged;
			comboPrecision.SelectedIndexChanged += comboPrecision_SelectedIndexChanged;

			comboAnnoFam.SelectedIndexChanged -= comboAnnoFam_SelectedIndexChanged;
			comboAnnoFam.SelectedIndexChanged += comboAnnoFam_SelectedIndexChanged;

			checkExplode.CheckedChanged -= checkExplode_CheckedChanged;
			checkExplode.CheckedChanged += checkExplode_CheckedChanged;

			butRemSubst.Click -= butRemSubst_Click;
			butRemSubst.Click += butRemSubst_Click;

			butAddSubst.Click -= butAddSubst_Click;
			butAddSubst.Click += butAddSubst_Click;

			butAttTagAssignment.Click -= butAttTagAssignment_Click;
			butAttTagAssignment.Click += butAttTagAssignment_Click;

			butAttParAssignment.Click -= butAttParAssignment_Click;
			butAttParAssignment.Click += butAttParAssignment_Click;

			butBlockExtraOptions.Click -= butAdditionalBlockOptions_Click;
			butBlockExtraOptions.Click += butAdditionalBlockOptions_Click;

			// ── Blocks / Attributes radio groups ──────────────────
			radioDontProcess.CheckedChanged -= radioDontProcess_CheckedChanged;
			radioDontProcess.CheckedChanged += radioDontProcess_CheckedChanged;

			radioBlockDontRename.CheckedChanged -= radioSymbDontRename_CheckedChanged;
			radioBlockDontRename.CheckedChanged += radioSymbDontRename_CheckedChanged;

			radioBlockRename.CheckedChanged -= radioeBlockRename;
			radioBlockRename.CheckedChanged += radioeBlockRename;
			radioBlockUseTemplate.CheckedChanged -= radioBlockUseTemplate_CheckedChanged;
			radioBlockUseTemplate.CheckedChanged += radioBlockUseTemplate_CheckedChanged;
			radioBlockAutoName.CheckedChanged -= radioBlockAutoName_CheckedChanged;
			radioBlockAutoName.CheckedChanged += radioBlockAutoName_CheckedChanged;
			radioBlockNameFix.CheckedChanged -= radioSymbNameFix_CheckedChanged;
			radioBlockNameFix.CheckedChanged += radioSymbNameFix_CheckedChanged;

			textBlockName.TextChanged -= textBlockName_TextChanged;
			textBlockName.TextChanged += textBlockName_TextChanged;

			comboBlocksList.SelectedIndexChanged -= comboBlocksList_SelectedIndexChanged;
			comboBlocksList.SelectedIndexChanged += comboBlocksList_SelectedIndexChanged;

			comboBlockList2.SelectedIndexChanged -= comboBlockList2_SelectedIndexChanged;
			comboBlockList2.SelectedIndexChanged += comboBlockList2_SelectedIndexChanged;

			checkRedefineBlock.CheckedChanged -= checkRedefineBlock_CheckedChanged;
			checkRedefineBlock.CheckedChanged += checkRedefineBlock_CheckedChanged;

			checkTagsToAttributes.CheckedChanged -= checkTagsToAttributes_CheckedChanged;
			checkTagsToAttributes.CheckedChanged += checkTagsToAttributes_CheckedChanged;

			radioAttsThisBlock.CheckedChanged -= radioAttsThisBlock_CheckedChanged;
			radioAttsThisBlock.CheckedChanged += radioAttsThisBlock_CheckedChanged;

			radioAttsOtherBlock.CheckedChanged -= radioAttsOtherBlock_CheckedChanged;
			radioAttsOtherBlock.CheckedChanged += radioAttsOtherBlock_CheckedChanged;

			radioAttsAuto.CheckedChanged -= radioAttsAuto_CheckedChanged;
			radioAttsAuto.CheckedChanged += radioAttsAuto_CheckedChanged;

			checkParToAttributes.CheckedChanged -= checkParToAttributes_CheckedChanged;
			checkParToAttributes.CheckedChanged += checkParToAttributes_CheckedChanged;

			textDel1.TextChanged -= textDel1_TextChanged;
			textDel1.TextChanged += textDel1_TextChanged;

			textDel2.TextChanged -= textDel2_TextChanged;
			textDel2.TextChanged += textDel2_TextChanged;

			textDel3.TextChanged -= textDel3_TextChanged;
			textDel3.TextChanged += textDel3_TextChanged;

			radioCatUser.CheckedChanged -= radioCatUser_CheckedChanged;
			radioCatUser.CheckedChanged += radioCatUser_CheckedChanged;

			radioCatSystem.CheckedChanged -= radioCatSystem_CheckedChanged;
			radioCatSystem.CheckedChanged += radioCatSystem_CheckedChanged;

			checkCategoryName.CheckedChanged -= checkCategoryName_CheckedChanged;
			checkCategoryName.CheckedChanged += checkCategoryName_CheckedChanged;

			checkFamName.CheckedChanged -= checkFamName_CheckedChanged;
			checkFamName.CheckedChanged += checkFamName_CheckedChanged;

			checkTypeName.CheckedChanged -= checkTypeName_CheckedChanged;
			checkTypeName.CheckedChanged += checkTypeName_CheckedChanged;

			radioObjectId.CheckedChanged -= radioObjectId_CheckedChanged;
			radioObjectId.CheckedChanged += radioObjectId_CheckedChanged;

			radioNumber.CheckedChanged -= radioNumber_CheckedChanged;
			radioNumber.CheckedChanged += radioNumber_CheckedChanged;

			radioNone.CheckedChanged -= radioNone_CheckedChanged;
			radioNone.CheckedChanged += radioNone_CheckedChanged;

			radioWallMat.CheckedChanged -= radioWallMat_CheckedChanged;
			radioWallMat.CheckedChanged += radioWallMat_CheckedChanged;
		}
		/// <summary>
		/// Handle check changes of the drop down items.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// 
		void Item_CheckedChanged(object sender, EventArgs e) {

			// The cast throws if the sender is not a ToolStripMenuItem, so attach this handler
			// only to items of that type.
			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			// The position of the item in the drop-down decides which flag it drives. An item that
			// is not in toolStripDropDownButton1 gives -1, matches no case, and changes no flag.
			int index = toolStripDropDownButton1.DropDownItems.IndexOf(item);

			switch (index) {
				case 0:
					bIgnoreRevitGraphics = item.Checked;
					break;
				case 1:
					bUseAutoCadPos = item.Checked;
					break;
				case 2:
					bModifyAttStyle = item.Checked;
					break;
				case 3:
					// For items 3 and 4 the stored flags are negations, so a checked item sets
					// bNotModifyAttLayer or bNotAddAllAtts to false.
					bNotModifyAttLayer = !item.Checked;
					break;
				case 4:
					bNotAddAllAtts = !item.Checked;
					break;

			}
			checkMod_tabAnnotationFamilies();
			// Apply is enabled from bChangesMade as it stands once checkMod_tabAnnotationFamilies
			// has run.
			butApply.Enabled = bChangesMade;
		}


		/// <summary>
		/// Handle the CellContentClick event.
		/// If the Button Cell is clicked, open the Complex Definition Form.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void DgParAssignments_CellContentClick(object sender, DataGridViewCellEventArgs e) {

			// This reads the grid's CurrentCell, not the row and column given in the event
			// arguments.
			DataGridView dgView = sender as DataGridView;
			DataGridViewCell cell = dgView.CurrentCell;

			// Check if the cell is ReadOnly, in which case no action is necessary
			if (cell.ReadOnly)
				return;

			// If the Button Column is clicked, then show the corresponding Complex Definition Form.
			if (cell.ColumnIndex == 4) {
				// In the row, column 2 holds the Revit id, column 3 holds the selected attribute,
				// and column 4 is the button that opens the dialog.
				int ri = cell.RowIndex;
				object o = dgView.Rows[ri].Cells[2].Value; // Revit ID
				if (o == null)
					return;
				string s = o.ToString();
				if (s.Length == 0)
					return;
				// s should contain the id
				int id = -1;
				// Convert.ToInt32 throws for text that is not a number, or that is outside the
				// Int32 range. The catch turns both cases into -1, so "abc" is ignored in the same
				// way as "0" or a negative id.
				try {
					id = Convert.ToInt32(s);
				}
				catch {
					id = -1;
				}

				// In case there was no ID available, do nothing
				if (id < 1)
					return;


				// Get the current element
				object Att = dgView.Rows[ri].Cells[3].Value; // Att
				if (Att == null) {
					// The message text comes from the resource manager, in the form's current
					// culture.
					MessageBox.Show(rm.GetString("CD_ATT_NOT_SELECTED", curCulture));
				}
				else {
					// open/create the complex definition for tag
					ComplexTagDlg cd = new ComplexTagDlg();
					// The dialog is given the tag id, the current category, and the database
					// document it edits.
					cd.tagId = id;
					cd.catId = currentCategoryInteger;
					cd.dbDoc = dbDoc;


					// The dialog is modal, so the code below runs only after the user closes it.
					DialogResult dr = cd.ShowDialog();

					// Only if OK was clicked, reread the definitions from the form.
					if (dr == DialogResult.OK) {
						// process the modified Definitions after OK was clicked
						if (cd.definitionsModified) {
							// mark the changed definition in the list
							bDtParAssignmentsMod = true;
							// Apply is enabled only when the user confirmed with OK and the dialog
							// reports that it changed definitions. Cancelling, or OK with no
							// change, leaves the buttons as they were.
							butApply.Enabled = true;

						}
					}

				}

			}
		}

		/// <summary>
		/// Runs the parameterless constructor first, and then removes pages from propSheet.
		/// selectedTabs must have at least six entries. Indices 0 to 5 stand for layers, symbols,
		/// blocks, walls, annotation families and doors/windows; a shorter array throws
		/// IndexOutOfRangeException.
		/// </summary>
		public ExpConfig(bool[] selectedTabs)
			: this() {
			// Remove non-selected tabs


		
			//remove general options
			propSheet.TabPages.Remove(this.tabGeneralOptions);

			//remove layers setup
			if (!selectedTabs[0]) {
				// The general options page is always removed, and showGeneral is set to false at
				// the end to match, which getPropIndex and setPropIndex depend on.
				propSheet.TabPages.Remove(this.tabLayerGeneral);
			}

			// remove symbols
			if (!selectedTabs[1]) {
				propSheet.TabPages.Remove(this.tabLayerSymbols);
			}

			// remove blocks
			if (!selectedTabs[2]) {
				propSheet.TabPages.Remove(this.tabBlocks);
			}

			// Remove layers for Walls
			if (!selectedTabs[3]) {
				propSheet.TabPages.Remove(this.tabLayerWalls);
			}

			// Remove annotation families
			if (!selectedTabs[4]) {
				propSheet.TabPages.Remove(this.tabAnnotationFamilies);
			}

			// Remove layers for Doors and Windows
			if (!selectedTabs[5]) {
				propSheet.TabPages.Remove(this.tabDoorsWindows);
			}

			butApply.Enabled = false;


			// Update the config file
			ReviToDWG_App.configManager.UpdateSettingsToFile();
			curSetting = ReviToDWG_App.configManager.GetCurSetting();

			this.selectedTabs = selectedTabs;
			showGeneral = false;
		}

		/// <summary>
		/// Convert between property sheet index and selection tab page index.
		/// Needed because non-included tabs are being removed.
		/// </summary>
		/// <returns></returns>
		private int getPropIndex() {
			// Walks selectedTabs and counts the visible page index down on each included tab, so
			// the loop stops at the tab that the selected page stands for. Example: with tabs
			// {false,true,true,false,true,false} and page 1 selected, index 1 is skipped at tab 0
			// and reaches 0 at tab 1. The loop stops at baseIndex 2, and the hidden general tab
			// adds one, giving 3.
			int index = propSheet.SelectedIndex;
			int baseIndex = 0;
			// setting tabs for 0...5
			for (; baseIndex < selectedTabs.Length; baseIndex++) {
				if (selectedTabs[baseIndex]) {
					// correct for not using this tab, go to next tab
					if (index == 0) {
						// If the page index is larger than the number of included tabs, the loop
						// ends with baseIndex equal to selectedTabs.Length, and the result goes
						// past the last tab.
						break;
					}
					else {
						index--;
					}
				}
			}
			// correct for not showing general options
			if (!showGeneral)
				baseIndex++;

			return baseIndex;
		}

		/// <summary>
		/// Convert properties tabsheet index to selection tab index, basically the reverse
		/// to getPropIndex.
		/// </summary>
		/// <param name="ind"></param>
		/// <returns></returns>
		private int setPropIndex(int ind) {
			// Counts the included tabs from 0 through ind, starting at -1, which gives the
			// position of that tab among the pages. Example: with tabs
			// {false,true,true,false,true,false} and ind 2, tabs 1 and 2 count, giving 1, and
			// showGeneral is false, so 1 is returned. If tab ind itself is excluded, this gives
			// the previous included page, or -1 when none is included. An ind at or beyond
			// selectedTabs.Length throws.
			int index = -1;
			for (int i = 0; i < ind + 1; i++) {
				if (selectedTabs[i]) {
					index++;
				}
			}
			if (showGeneral)
				index++;
			return index;
		}




		/// <summary>
		/// This DataError handler, like the four that follow it, only builds a text from the column
		/// and row indices of the failing cell.
		/// </summary>
		private void dgDoorWin_DataError(object sender, DataGridViewDataErrorEventArgs e) {
			string s = String.Format("Fehler in Spalte {0:d}, Zeile {0:d}", e.ColumnIndex, e.RowIndex);

		}

		private void dgParAssignments_DataError(object sender, DataGridViewDataErrorEventArgs e) {
			string s = String.Format("Fehler in Spalte {0:d}, Zeile {0:d}", e.ColumnIndex, e.RowIndex);

		}

		private void dgMat_DataError(object sender, DataGridViewDataErrorEventArgs e) {
			string s = String.Format("Fehler in Spalte {0:d}, Zeile {0:d}", e.ColumnIndex, e.RowIndex);
		}

		private void dgvWalls_DataError(object sender, DataGridViewDataErrorEventArgs e) {
			string s = String.Format("Fehler in Spalte {0:d}, Zeile {0:d}", e.ColumnIndex, e.RowIndex);
		}




		private void dgAnnotationFamilies_DataError(object sender, DataGridViewDataErrorEventArgs e) {
			string s = String.Format("Fehler in Spalte {0:d}, Zeile {0:d}", e.ColumnIndex, e.RowIndex);
		}





		private void dgParAssignments_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e) {
			// Rows added while the grid is being filled during initialisation are not counted as
			// user changes.
			if (bInInit)
				return;
			bDtParAssignmentsMod = true;
			butApply.Enabled = true;
		}

		/// <summary>
		/// Handle detection of row deleting in complex definitions
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void DgParAssignments_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e) {
			// Deletions during initialisation are ignored. Otherwise the work, including the
			// complex-definition cleanup, is done by dgv_UserDeletingRowWithHandlingOfComplexDefs.
			if (bInInit)
				return;
			bDtParAssignmentsMod = true;
			dgv_UserDeletingRowWithHandlingOfComplexDefs(sender, e);
		}

		/// <summary>
		/// Delete Row and delete in list.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dgv_UserDeletingRowWithHandlingOfComplexDefs(object sender, DataGridViewRowCancelEventArgs e) {
			// UserDeletingRow fires before the row is removed, so e.Row.Index is still the row's
			// index in the grid.
			int ri = e.Row.Index;

			// Mark his data is changed
			bDtParAssignmentsMod = true;

			// Check if the deleted row was a complex definition
			selectedRowWasComplexDef = currentComplexDefs.ContainsKey(ri);

			if (selectedRowWasComplexDef) {
				// Remove def
				DataGridView dgView = (DataGridView)sender;
				removeComplexDef(dgView, ri);
			}

			butApply.Enabled = true;
		}







		private void dgSymbols_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e) {
			// The value is taken from dgAnnotationFamilies.CurrentCell, not from the sender. It is
			// saved so dgSymbols_CellEndEdit can tell whether the edit changed anything.
			DataGridViewCell curCell = dgAnnotationFamilies.CurrentCell;
			cellValueSymbolsdgvPrev = curCell.Value;
			// store current settings
			bOKModInAnno = butOK.Enabled;
			bCancelModInAnno = butCancel.Enabled;
			SetEditModeAnno();
		}

		private void toolStripMenuItem4_Click(object sender, EventArgs e) {

		}

		private void toolStripDropDownButton1_Click_1(object sender, EventArgs e) {

		}

		private void dgSymbols_CellEndEdit(object sender, DataGridViewCellEventArgs e) {
			// The values are compared as strings, so an edit that leaves "5" as "5" does not set
			// bDtAnnoAssignmentsMod.
			DataGridViewCell curCell = dgAnnotationFamilies.CurrentCell;

			// set a flag only if the content has changed
			if (curCell.Value.ToString().CompareTo(cellValueSymbolsdgvPrev.ToString()) != 0)
				bDtAnnoAssignmentsMod = true;
			// need to respond after return, cannot set here Apply to enabled

			ClearEditModeAnno();
		}

		private void groupBoxAnnoSettings_Enter(object sender, EventArgs e) {

		}

		private void SetEditModeAnno() {
			// While an annotation cell is being edited, End Edit is the only one of these buttons
			// the user can press.
			butCancel.Enabled = false;
			butOK.Enabled = false;
			butApply.Enabled = false;
			butEndEdit.Enabled = true;
		}

		private void toolStripMenuItem1_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e) {
		}

		private void toolStripDropDownButton1_Click(object sender, EventArgs e) {
		}

		private void ClearEditModeAnno() {
			// OK and Cancel go back to the states saved in dgSymbols_CellBeginEdit. Apply is not
			// restored but recomputed, so it turns on if any of the three modification flags is
			// set, including flags set before this edit.
			butCancel.Enabled = bCancelModInAnno;
			butOK.Enabled = bOKModInAnno;
			butApply.Enabled = bDtAnnoAssignmentsMod || bDtParAssignmentsMod || bAutoModeChanged; // apply only if modified
			butEndEdit.Enabled = false;
		}

		/// <summary>
		/// Event Handler For Value changed in dgv of the complex defs
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void dgParAssignments_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
			// Value changes made while the grid is filled during initialisation do not enable
			// Apply.
			if (bInInit)
				return;
			butApply.Enabled = true;
			bDtParAssignmentsMod = true;
		}

		private void projectionColorChangedForSymbols(object sender, EventArgs e) {
			if (treeSymbols.SelectedNode != null) {
				// The selected tree node's Tag holds that symbol's settings object, so changes
				// made to sInfo are kept on the node.
				symbolInfoStruct sInfo = (symbolInfoStruct)treeSymbols.SelectedNode.Tag;
				if (sInfo != null) {
					// need to get data from combobox
					try {
						// The colour is read from the control in column 1 of the second-to-last
						// row of tableLayoutPanelSymbols.
						Control c = tableLayoutPanelSymbols.GetControlFromPosition(1, tableLayoutPanelSymbols.RowCount - 2);
						// int.Parse throws on text that is not a number, and the empty catch
						// swallows it, so invalid input leaves sInfo.col unchanged.
						int col = int.Parse(c.Text);
						if (col != sInfo.col) {
							// The colour is stored even when bRespondToChange is false. Only
							// marking the change and enabling Apply depend on that flag.
							sInfo.col = col;
							// Mark change
							if (bRespondToChange) {
								// Comparing with symbolInfoOriginalValue means Apply is enabled
								// only when the symbol now differs from its original settings. A
								// colour set back to its original value does not turn Apply on.
								if (!sInfo.IsEqualTo(symbolInfoOriginalValue)) {
									butApply.Enabled = true;
									sInfo.bModified = true;
								}
							}
						}
					}
					catch {
					}
				}
			}
		}


	}





}
