using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace RevitToDWG {
	// Event wiring that InitializeComponent does not do, the common buttons, the saving of a tab
	// that is left, and the helpers the tab parts call.
	public partial class ExpConfig : Form {

		/// <summary>
		/// Attach the tab, tree and grid handlers (the buttons and boxes are in SubscribeButtonEvents).
		/// </summary>
		private void SubscribeOtherEvents() {
			// ── Tab pages: each loads its data when it is entered ──
			tabGeneralOptions.Enter += tabGeneralOptions_Enter;
			tabLayerGeneral.Enter += tabLayerGeneral_Enter;
			tabLayerSymbols.Enter += tabLayerSymbols_Enter;
			tabBlocks.Enter += TabBlocks_Enter;
			tabLayerWalls.Enter += tabLayerWalls_Enter;
			tabAnnotationFamilies.Enter += tabAnnotationFamilies_Enter;
			// Mono enters a page chosen by its header, and again when the focus then moves into
			// it: the doors tab reloads itself only when it is entered from another tab.
			tabDoorsWindows.Enter += (s, e) => { if (iLastActiveTab != tabs.DOORS) tabDoorsWindows_Enter(s, e); };
			// The page shown first is entered when the dialog opens.
			this.Shown += (s, e) => propSheet.SelectedTab?.SelectNextControl(null, true, true, true, false);

			// ── Trees ─────────────────────────────────────────────
			treeLayer.AfterSelect += treeLayer_AfterSelect;
			treeSymbols.AfterSelect += treeSymbols_AfterSelect;
			treeBlockSubst.BeforeSelect += TreeBlockSubst_BeforeSelect;
			treeBlockSubst.AfterSelect += TreeBlockSubst_AfterSelect;

			// ── Symbols tab ───────────────────────────────────────
			comboCatAssigned.SelectedIndexChanged += comboCatAssigned_SelectedIndexChanged;
			butAddSymbAssignment.Click += butAddSymbAssignment_Click;
			butDelSymbAssignment.Click += butDelSymbAssignment_Click;

			// ── Doors / windows polyline layer ────────────────────
			textLayer.TextChanged += TextLayer_TextChanged;

			// ── Annotation settings menu ──────────────────────────
			toolStripMenuItem1.CheckedChanged += Item_CheckedChanged;
			toolStripMenuItem2.CheckedChanged += Item_CheckedChanged;
			toolStripMenuItem3.CheckedChanged += Item_CheckedChanged;
			toolStripMenuItem4.CheckedChanged += Item_CheckedChanged;
			toolStripMenuItem5.CheckedChanged += Item_CheckedChanged;

			// ── Grids ─────────────────────────────────────────────
			dgAnnotationFamilies.SelectionChanged += dgSymbols_SelectionChanged;
			dgAnnotationFamilies.CellBeginEdit += dgSymbols_CellBeginEdit;
			dgAnnotationFamilies.CellEndEdit += dgSymbols_CellEndEdit;
			dgAnnotationFamilies.CellValueChanged += dgSymbols_CellValueChanged;
			dgAnnotationFamilies.DataError += dgAnnotationFamilies_DataError;

			dgParAssignments.CellContentClick += DgParAssignments_CellContentClick;
			dgParAssignments.UserDeletingRow += DgParAssignments_UserDeletingRow;
			dgParAssignments.RowsAdded += dgParAssignments_RowsAdded;
			dgParAssignments.CellValueChanged += dgParAssignments_CellValueChanged;
			dgParAssignments.DataError += dgParAssignments_DataError;

			dgDoorWin.UserDeletingRow += DgDoorWin_UserDeletingRow;
			dgDoorWin.RowsAdded += dgDoorWin_RowsAdded;
			dgDoorWin.CellValueChanged += dgDoorWin_CellValueChanged;
			dgDoorWin.DataError += dgDoorWin_DataError;

			dgvWalls.CellBeginEdit += dgvWalls_CellBeginEdit;
			dgvWalls.CellEndEdit += dgvWalls_CellEndEdit;
			dgvWalls.DataError += dgvWalls_DataError;

			dgMat.CellBeginEdit += dgMat_CellBeginEdit;
			dgMat.CellEndEdit += dgMat_CellEndEdit;
			dgMat.RowsAdded += dgMat_RowsAdded;
			dgMat.RowsRemoved += dgMat_RowsRemoved;
			dgMat.DataError += dgMat_DataError;
		}

		// *****************************************
		// Changes of the tab that is left
		// *****************************************

		/// <summary>
		/// Called when a tab is entered: if the tab shown before has unsaved changes, the user is
		/// asked whether to discard them (CHANGES_MADE, as in ParameterMappingDlg); No saves them.
		/// Then the entered tab becomes the active one.
		/// </summary>
		private void CheckChanges() {
			tabs newTab = (tabs)getPropIndex();
			if (iLastActiveTab != newTab && tabHasChanges(iLastActiveTab)) {
				if (Utils.MsgYesNoForm("CHANGES_MADE", true) != DialogResult.Yes)
					applyTab(iLastActiveTab);
			}
			iLastActiveTab = newTab;
		}

		/// <summary>
		/// Runs the tab's checkMod_* and tells whether it holds changes not yet saved.
		/// </summary>
		private bool tabHasChanges(tabs tab) {
			switch (tab) {
				case tabs.GENERAL:
					checkMod_tabGeneralOptions();
					return butApply.Enabled;
				case tabs.LAYER_ASSIGNMENT:
					checkMod_tabLayerGeneral();
					return butApply.Enabled;
				case tabs.SYMBOLS:
					checkMod_tabLayerSymbol();
					return bChangesMade || bDtSymbolLayersMod;
				case tabs.BLOCKS:
					checkMod_tabBlocks();
					return bChangesMade || bDtBlockOptionsMod;
				case tabs.MATERIAL:
					checkMod_tabLayerWalls();
					return bChangesMade;
				case tabs.ANNOTATIONS:
					return bDtAnnoAssignmentsMod || bDtParAssignmentsMod || bAutoModeChanged;
				case tabs.DOORS:
					return bChangesDoorWin || bParDoorWinAssignmentsMod;
			}
			return false;
		}

		/// <summary>
		/// Checks and saves the settings of a tab. False if a check failed (its message is shown).
		/// </summary>
		private bool applyTab(tabs tab) {
			switch (tab) {
				case tabs.GENERAL:
					if (!check_tabGeneralOptions()) {
						MessageBox.Show(errMsgSheet);
						return false;
					}
					update_tabGeneralOptions();
					break;
				case tabs.LAYER_ASSIGNMENT:
					if (!check_tabLayerGeneral()) return false;
					update_tabLayerGeneral();
					break;
				case tabs.SYMBOLS:
					update_tabLayerSymbol();
					break;
				case tabs.BLOCKS:
					if (!check_tabBlocks()) {
						MessageBox.Show(errMsgSheet);
						return false;
					}
					update_tabBlocks();
					break;
				case tabs.MATERIAL:
					if (!check_tabLayerWalls()) return false;
					update_tabLayerWalls();
					break;
				case tabs.ANNOTATIONS:
					update_tabAnnotationFamilies();
					break;
				case tabs.DOORS:
					update_tabDoorsWindows();
					break;
			}
			bChangesMade = false;
			butApply.Enabled = false;
			return true;
		}

		// *****************************************
		// OK / Cancel / Apply / End edit
		// *****************************************

		private void butOK_Click(object sender, EventArgs e) {
			tabs curTab = (tabs)getPropIndex();
			// A failed check keeps the dialog open.
			if (tabHasChanges(curTab) && !applyTab(curTab)) return;
			DialogResult = DialogResult.OK;
			Close();
		}

		private void butCancel_Click(object sender, EventArgs e) {
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void butApply_Click(object sender, EventArgs e) {
			applyTab((tabs)getPropIndex());
		}

		private void butEndEdit_Click(object sender, EventArgs e) {
			// Commits the cell of dgAnnotationFamilies being edited; CellEndEdit then calls
			// ClearEditModeAnno. Apply can only be set after the edit has ended.
			dgAnnotationFamilies.EndEdit();
			butApply.Enabled = bDtAnnoAssignmentsMod || bDtParAssignmentsMod || bAutoModeChanged;
		}

		// *****************************************
		// General tab: configuration location
		// *****************************************

		private void radioStdConfigLocation_CheckedChanged(object sender, EventArgs e) {
			butSelectConfig.Enabled = radioSpecificConfigLocation.Checked;
			if (bInInit || !radioStdConfigLocation.Checked) return;
			changeConfigLocation(stdAppdataPath);
		}

		private void radioSpecificConfigLocation_CheckedChanged(object sender, EventArgs e) {
			// The specific folder is taken over only when it is chosen with butSelectConfig.
			butSelectConfig.Enabled = radioSpecificConfigLocation.Checked;
		}

		private void butSelectConfig_Click(object sender, EventArgs e) {
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.SelectedPath = curAppdataPath;
			if (dlg.ShowDialog() != DialogResult.OK) return;
			changeConfigLocation(dlg.SelectedPath);
		}

		/// <summary>
		/// Stores a new base folder of the configuration data; ExportDlg reads the
		/// configurations again when the dialog is closed (bConfigPathChanged).
		/// </summary>
		private void changeConfigLocation(string path) {
			if (path.CompareTo(curAppdataPath) == 0) return;
			ReviToDWG_App.setBaseDir(path);
			curAppdataPath = path;
			textConfigDataLocation.Text = path;
			bConfigPathChanged = true;
		}

		private void butExportConfig_Click(object sender, EventArgs e) {
			ConfigExpImp dlgImpExp = new ConfigExpImp();
			dlgImpExp.curentConfig = curSetting.getName();
			dlgImpExp.ShowDialog();
			// Imported configurations are read again by ExportDlg.
			if (dlgImpExp.bNewConfigsAdded) bConfigPathChanged = true;
		}

		private void labelLayout_Click(object sender, EventArgs e) {
		}

		private void textBox1_TextChanged(object sender, EventArgs e) {
		}

		// *****************************************
		// Annotation families tab
		// *****************************************

		private void checkAllAuto_CheckedChanged(object sender, EventArgs e) {
			if (bInInit) return;
			bAutoModeChanged = checkAllAuto.Checked != curSetting.getbDoAutoAll();
			butApply.Enabled = bDtAnnoAssignmentsMod || bDtParAssignmentsMod || bAutoModeChanged;
		}

		private void comboUnassignedAtts_SelectedIndexChanged(object sender, EventArgs e) {
			if (bInInit) return;
			checkMod_tabAnnotationFamilies();
			butApply.Enabled = bChangesMade;
		}

		/// <summary>
		/// After a change of the settings menu or the unassigned-attributes option: packs them
		/// into the flag of the selected category row and recomputes bChangesMade.
		/// </summary>
		private void checkMod_tabAnnotationFamilies() {
			if (bInInit) return;
			DataGridViewSelectedRowCollection rc = dgAnnotationFamilies.SelectedRows;
			if (rc.Count == 1) {
				int iFlag = Utils.CaluclateFlagForAnnotation(bIgnoreRevitGraphics, bUseAutoCadPos, comboUnassignedAtts.SelectedIndex,
				                                              bModifyAttStyle, bNotModifyAttLayer, bNotAddAllAtts);
				bAnnoFlagsChanged = iFlag != iAnnoSettingsFlagPrev;
				if (bAnnoFlagsChanged) {
					rc[0].Cells["AnnoSettingsFlag"].Value = iFlag;
					bDtAnnoAssignmentsMod = true;
				}
			}
			bChangesMade = bDtAnnoAssignmentsMod || bDtParAssignmentsMod || bAutoModeChanged;
		}

		/// <summary>
		/// Saves the parameter assignments of the category shown and the category table.
		/// </summary>
		private void update_tabAnnotationFamilies() {
			if (bDtParAssignmentsMod) {
				// Header names must match the columns of dgParAssignments (as in dgSymbols_SelectionChanged).
				List<string> filterHeaderName = new List<string>() { "Parameter", "Del", "Parameter2", "Attribute" };
				Utils.saveAssignments(filterHeaderName, ref dgParAssignments, fnParAssignment, ref unusedParameterAttAssignments, true);
				bDtParAssignmentsMod = false;
			}
			if (ComplexDefsUtils.getModified()) ComplexDefsUtils.saveDict();

			SaveAnnotationAssignment();
			bDtAnnoAssignmentsMod = bAnnoFlagsChanged = false;

			if (bAutoModeChanged) {
				curSetting.setbDoAutoAll(checkAllAuto.Checked);
				ReviToDWG_App.configManager.UpdateSettingsToFile();
				bAutoModeChanged = false;
			}
			butApply.Enabled = false;
		}

		/// <summary>
		/// Owner drawing of the combo editors of the parameter grids; an entry wider than the
		/// list is shown whole in the tool tip while it is highlighted.
		/// </summary>
		private void cmb_DrawItem(object sender, DrawItemEventArgs e) {
			ComboBox cmb = sender as ComboBox;
			if (cmb == null || e.Index < 0) return;
			string text = cmb.GetItemText(cmb.Items[e.Index]);
			e.DrawBackground();
			TextRenderer.DrawText(e.Graphics, text, e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected && cmb.DroppedDown) {
				if (TextRenderer.MeasureText(text, e.Font).Width > e.Bounds.Width)
					tip.Show(text, cmb, e.Bounds.Right, e.Bounds.Bottom);
				else
					tip.Hide(cmb);
			}
			e.DrawFocusRectangle();
		}

		/// <summary>
		/// Drops the complex definition of a grid row: the tag is removed from the definitions
		/// and the row's cells get back their plain state (inverse of handeleVisibilityForComplexDef).
		/// </summary>
		private void removeComplexDef(DataGridView dgv, int rowIndex) {
			if (!currentComplexDefs.ContainsKey(rowIndex)) return;
			ComplexDefsUtils.RemoveTag(currentComplexDefs[rowIndex], currentCategoryInteger);
			currentComplexDefs.Remove(rowIndex);

			bool bBackup = bInInit;
			bInInit = true;
			DataGridViewRow row = dgv.Rows[rowIndex];
			row.Cells[2].Value = null;
			row.Cells[4].Value = "";
			row.Cells[4].ReadOnly = true;
			row.Cells[1].ReadOnly = false;
			row.Cells[2].ReadOnly = false;
			bInInit = bBackup;
		}

		// *****************************************
		// Symbols tab
		// *****************************************

		/// <summary>
		/// Row of dtSymbolLayers for a family (row with empty type name) or type, -1 if there is
		/// none or it is queued for deletion. Names match case-insensitively.
		/// </summary>
		private int findRowInSymbolTable(symbolInfoStruct info) {
			int foundRow = -1;
			for (int i = 0; i < dtSymbolLayers.Rows.Count; i++) {
				DataRow row = dtSymbolLayers.Rows[i];
				if ((int)row["catId"] != info.catId) continue;
				if (row["familyName"].ToString().ToUpper().CompareTo(info.familyName.ToUpper()) != 0) continue;
				string type = row["typeName"].ToString();
				if (info.bIsFamily ? type.Length == 0 : type.ToUpper().CompareTo(info.typeName.ToUpper()) == 0) {
					foundRow = i;
					break;
				}
			}
			if (foundRow > -1 && rowIndicesSymbolAssignmentsToDelete.Contains(foundRow)) return -1;
			return foundRow;
		}

		private void updateRowInSymbolTable(ref symbolInfoStruct syms) {
			DataRow row = dtSymbolLayers.Rows[syms.rowIndex];
			assignDbRecordLayerOverride(syms, ref row, false);
		}

		/// <summary>
		/// All element types of the document (system families and loaded family types).
		/// </summary>
		private Autodesk.Revit.DB.FilteredElementIterator getAllObjectTypesInDoc(Autodesk.Revit.DB.Document doc) {
			return new Autodesk.Revit.DB.FilteredElementCollector(doc).WhereElementIsElementType().GetElementIterator();
		}
	}
}
