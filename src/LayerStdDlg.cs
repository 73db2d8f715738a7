/*
 * Edits a layer standard in a modal form, where each grid row is one component of the layer name
 * with its length, delimiter, flags, context, value kind and category settings. Load builds the
 * grid columns in dlgcols order and fills one row per component of the LayerStandard. The row
 * buttons open sub-dialogs that write straight into the standard's category-info dictionaries and
 * value tables. Inserting and deleting rows keep dict_RowToName and dict_ComponentNameToDatabaseId
 * in step with the grid, using negative keys for components not yet in the database. Save checks
 * every row, builds a DataTable, hands it to the standard and calls its save, while Cancel only
 * puts back the original name.
 */
namespace RevitToDWG
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Linq;
	using System.Data;
	using System.Reflection;
	using System.Resources;
	using System.Globalization;
	using System.ComponentModel;
	using System.Drawing;

	public class LayerStdDlg : Form
	{
		/// <summary>
		/// Grid column identifiers; LayerStdDlg_Load adds the columns in this declaration order, so
		/// each member's integer value is its column index. Code that indexes cells by plain
		/// numbers relies on this: 7 is Values, 8 is ValuesBtn and 10 is AllCategories. Reordering
		/// members therefore moves columns and breaks those indexes.
		/// </summary>
		public enum dlgcols
		{
			Component,
			Length,
			FixedSize,
			Delimiter,
			Optional,
			Omittable,
			Context,
			Values,
			ValuesBtn,
			MappingBtn,
			AllCategories,
			CategoriesBtn,
			ParameterBtn
		}

		public string fileName;
		public string curLayerDir;
		/// <summary>
		/// True when the dialog produces a new standard (a copy) rather than editing one in place;
		/// it decides whether the name is editable and whether Save asks about an unchanged copy
		/// name.
		/// </summary>
		bool create;
		LayerStandard layerStandard;
		/// <summary>
		/// Static, so the last import path chosen in a list-values dialog is shared by every
		/// instance of this form in the process and preset in the next list-values dialog.
		/// </summary>
		private static string DwgPathForImport = null;
		private ResourceManager rm = ReviToDWG_App.rm;
		private CultureInfo curCulture = ReviToDWG_App.GetCulture();
		public string curConfDir;
		/// <summary>
		/// Name the standard had on entry; Cancel writes it back because the constructor renames
		/// the standard in create mode.
		/// </summary>
		public string originalStandardName;
		/// <summary>
		/// The suggested copy name, the original name plus the localized copy suffix; Save asks for
		/// confirmation if the user keeps it unchanged.
		/// </summary>
		public string copyDefaultName;
		/// <summary>
		/// Localized context texts; a text's position in this list is cast straight to
		/// LayerStandard.context, so list order must match the enum order.
		/// </summary>
		List<string> contextList;
		/// <summary>
		/// Localized value-kind texts, cast by position to LayerStandard.values in the same way as
		/// contextList.
		/// </summary>
		List<string> valuesList;
		/// <summary>
		/// The component flagged as structural while loading; buildComboStructural preselects its
		/// name.
		/// </summary>
		LayerStandardComponent structuralComponent;
		/// <summary>
		/// Set while code fills or shifts grid cells so dgv_CellValueChanged ignores those
		/// programmatic changes and does not treat them as renames.
		/// </summary>
		bool bInInit;
		/// <summary>
		/// Number used to build the name of the next inserted row; AddRow raises it until the name
		/// is unused.
		/// </summary>
		int newRowsCount;
		/// <summary>
		/// Snapshot of each saved component's category settings taken at load, keyed by database
		/// id, so a later change of the all-categories checkbox can be compared with the starting
		/// state.
		/// </summary>
		Dictionary<int, CategoryInfo_Components> dict_InitialSettingComponents;

		/// <summary>
		/// Form width at design time; LayerStdDlg_Load divides the current width by it to scale
		/// column widths and header height.
		/// </summary>
		int designWidth;

		private Button butSave;
		private Button butCancel;
		private DataGridView dgv;
		private TextBox textBoxLayerStd;
		private Label label2;
		private ComboBox comboBoxStructural;
		private TextBox textBoxStructural;
		private TextBox textBoxNonStructural;
		private ComboBox comboBoxStructuralValue;
		private ComboBox comboBoxNonStructuralValue;
		private Button butInsAbove;
		private Button butInsBelow;
		private Button butDelRow;
		private Button butAppend;
		private Label label3;
		private IContainer components = null;

		/// <summary>
		/// lst is the standard to edit; a new LayerStandard is made only when lst is null and
		/// create is set. Passing a null lst also forces create mode.
		/// </summary>
		public LayerStdDlg(LayerStandard lst, bool create)
		{
			InitializeComponent();
			designWidth = Width;

			layerStandard = lst == null & create ? new LayerStandard() : lst;
			this.create = (create || (lst == null));

			contextList = LayerStandard.getContextList();
			valuesList = LayerStandard.getValuesList();

			originalStandardName = layerStandard.getName();
			textBoxLayerStd.Text = originalStandardName;
			if (!this.create)
			{
				textBoxLayerStd.ReadOnly = true;
			}
			else
			{
				textBoxLayerStd.ReadOnly = false;
				// Keeps the name as it was before the copy suffix, so the copy is given that name
				// as its category-info path.
				string originPathCatInfoFile = textBoxLayerStd.Text;
				// An empty name gets no suffix, which leaves Save disabled at the end of the
				// constructor.
				if (textBoxLayerStd.Text.Length > 0) textBoxLayerStd.Text += " (" + rm.GetString("COPY", curCulture) + ")";
				if (layerStandard != null)
				{
					layerStandard.setName(textBoxLayerStd.Text, false);
					layerStandard.setPathCategoryInfoFile(originPathCatInfoFile);
				}
				copyDefaultName = textBoxLayerStd.Text;

				// The name check only runs in create mode, because in edit mode the box is
				// read-only.
				textBoxLayerStd.TextChanged += new System.EventHandler(this.textBoxLayerStd_TextChanged);
			}

			butSave.Enabled = true;

			dgv.CellContentClick += new DataGridViewCellEventHandler(this.dgv_CellContentClick);
			dgv.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.dgv_EditingControlShowing);
			dgv.SelectionChanged += new EventHandler(Dgv_SelectionChanged);
			dgv.CellEndEdit += new DataGridViewCellEventHandler(this.dgv_CellEndEdit);
			KeyPress += new KeyPressEventHandler(this.dlg_KeyPress);
			dgv.DataError += new DataGridViewDataErrorEventHandler(this.dgv_DataError);
			dgv.CellValueChanged += new DataGridViewCellEventHandler(this.dgv_CellValueChanged);

			// Overrides the earlier enable: Save starts disabled when the name box is empty.
			butSave.Enabled = (textBoxLayerStd.Text.Length > 0);

			structuralComponent = null;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			// BeginInvoke defers the resize until the shown message has been handled and layout
			// has settled; the client area only grows, never shrinks, to hold the outermost
			// control plus an 8-pixel margin.
			BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
			{
				var baseRectangle = FormSizer.GetOuterBounds(this, false);
				var margin = 8;
				this.ClientSize = new Size(
					Math.Max(this.ClientSize.Width, baseRectangle.Right + margin),
					Math.Max(this.ClientSize.Height, baseRectangle.Bottom + margin));
			}));
		}

		/// <summary>
		/// Row buttons need exactly one selected row; delete also needs at least two rows, so the
		/// grid can never be emptied through it.
		/// </summary>
		void Dgv_SelectionChanged(object sender, EventArgs e)
		{
			bool bEnabled = dgv.SelectedRows.Count == 1;
			butDelRow.Enabled = bEnabled && dgv.Rows.Count > 1;
			butInsAbove.Enabled = bEnabled;
			butInsBelow.Enabled = bEnabled;
		}

		/// <summary>
		/// Inserts a new component row above or below the single selected row. It appends an empty
		/// row and then shifts cell values down to open a gap, rather than inserting a grid row at
		/// the position. The new component also gets a category-info entry with a fresh negative
		/// key, row-to-name is rebuilt, and every row's button states are refreshed.
		/// </summary>
		void AddRow(bool bAbove)
		{
			DataGridViewSelectedRowCollection lrowCollection = dgv.SelectedRows;
			if (lrowCollection == null) return;
			if (lrowCollection.Count != 1) return;
			DataGridViewRow lrow = lrowCollection[0];
			string sname = "";
			int newRowTo = lrow.Index;
			int oldRowFrom = 0;

			// add one empty row at the end
			int countOldRows = dgv.Rows.Count;
			dgv.Rows.Add(1);
			// Candidate number starts one past the old row count; e.g. with 3 rows the first
			// candidate name is component-4.
			newRowsCount = countOldRows + 1;

			bool bTryAgain = true;
			// Restarts the scan after each clash, so with rows already named component-4 and
			// component-5 the candidate goes 4, 5, 6. The bound of 100 stops the search even if
			// every name clashes.
			while (bTryAgain && newRowsCount < 100)
			{
				bTryAgain = false;
				for (int index = 0; index < countOldRows; index++)
				{
					string name = dgv.Rows[index].Cells[(int)LayerStdDlg.dlgcols.Component].Value.ToString();
					sname = "component-" + newRowsCount.ToString();
					if (name.CompareTo(sname) == 0)
					{
						bTryAgain = true;
						newRowsCount++;
						break;
					}
				}
			}

			// From here cell values are set in code; the flag keeps dgv_CellValueChanged from
			// treating the shifted names as renames.
			bInInit = true;

			sname = "component-" + newRowsCount.ToString();

			// After the append, Rows.Count - 2 is the last old row; inserting below it uses the
			// appended row directly with no shifting.
			if (newRowTo == dgv.Rows.Count - 2 && !bAbove)
			{
				// insert after last row
				oldRowFrom = newRowTo + 1;
			}
			else
			{
				// Copies each row's values one row down, from the end back to the insert position.
				// E.g. with 4 old rows and row 1 selected, insert above gives oldRowFrom 1: rows
				// 3, 2 and 1 move to 4, 3 and 2, and row 1 receives the new name.
				oldRowFrom = bAbove ? newRowTo : newRowTo + 1;
				// move rows to make room for new row
				for (int oldTo = countOldRows; oldTo > oldRowFrom; oldTo--)
				{
					DataGridViewRow row = dgv.Rows[oldTo - 1];
					for (int colIdx = 0; colIdx < dgv.ColumnCount - 0; colIdx++)
						dgv.Rows[oldTo].Cells[colIdx].Value = dgv.Rows[oldTo - 1].Cells[colIdx].Value;
				}
			}

			DataGridViewRow rnew = dgv.Rows[oldRowFrom];

			rnew.Cells[0].Value = sname;
			// Column 10 is AllCategories, so a new component starts out valid for all categories.
			dgv.Rows[oldRowFrom].Cells[10].Value = true;

			// add new row also to category Info
			CategoryInfo_Components ecomp = new CategoryInfo_Components();
			ecomp.Component = sname;
			ecomp.AllCategories = true;
			ecomp.DefineByCategoryType = false;
			ecomp.DefineByCatUsed = true;
			// Unsaved components get keys -1, -2, …; other code treats only positive keys as
			// database ids.
			layerStandard.iCountNew_CategoryInfo_Components++;
			int newKey = -layerStandard.iCountNew_CategoryInfo_Components;
			layerStandard.dict_CategoryInfo_Components.Add(newKey, ecomp);
			layerStandard.dict_ComponentNameToDatabaseId.Add(sname, newKey);

			// Rebuilt from the grid because shifting changed which row holds which name. A row
			// with an empty name reuses the previous row's name, which the ContainsValue check
			// then skips, so such a row gets no entry.
			layerStandard.dict_RowToName.Clear();
			for (int newTo = 0; newTo < dgv.Rows.Count; newTo++)
			{
				lrow = dgv.Rows[newTo];
				if (lrow.Cells[0].Value != null) sname = lrow.Cells[0].Value.ToString();
				if (sname.Length > 0 && !layerStandard.dict_RowToName.ContainsValue(sname)) layerStandard.dict_RowToName.Add(newTo, sname);

				var q = Enum.GetValues(typeof(dlgcols)).Cast<dlgcols>();
				var e = q.GetEnumerator();

				LayerStandard.context con = LayerStandard.context.Constant;
				LayerStandard.values val = LayerStandard.values.Any;

				// Columns are visited in enum order, so Context is read before MappingBtn and
				// ParameterBtn use con, and Values is read before ValuesBtn uses val.
				while (e.MoveNext())
				{
					dlgcols col = e.Current;
					string cname = Enum.GetName(typeof(dlgcols), col);
					DataGridViewCell cell = dgv.Rows[newTo].Cells[(int)col];
					switch (col)
					{
						case LayerStdDlg.dlgcols.Component:
							break;
						case LayerStdDlg.dlgcols.Length:
							break;
						case LayerStdDlg.dlgcols.FixedSize:
							break;
						case LayerStdDlg.dlgcols.Delimiter:
							break;
						case LayerStdDlg.dlgcols.Optional:
							break;
						case LayerStdDlg.dlgcols.Omittable:
							break;
						case LayerStdDlg.dlgcols.Context:
							{
								// An empty context cell counts as index 0 of the context list.
								int i = cell == null || cell.Value == null ? 0 : contextList.IndexOf(cell.Value.ToString());
								con = (LayerStandard.context)i;
							}
							break;
						case LayerStdDlg.dlgcols.MappingBtn:
							{
								bool bEnab = false;
								switch (con)
								{
									case LayerStandard.context.UserAndHeaderText:
									case LayerStandard.context.UserDefined:
									case LayerStandard.context.UserDefinedPerCategoryAndRepresentation:
										bEnab = true;
										break;
									case LayerStandard.context.Material:
									case LayerStandard.context.Parameter:
										bEnab = true;
										break;
									default:
										break;
								}

								DataGridViewDisableButtonCell c = (DataGridViewDisableButtonCell)cell;
								c.Value = "...";
								c.Enabled = bEnab;
							}
							break;
						case LayerStdDlg.dlgcols.Values:
							{
								// An empty values cell yields -1 here, unlike the 0 used for an
								// empty context.
								int i = cell == null || cell.Value == null ? -1 : valuesList.IndexOf(cell.Value.ToString());
								val = (LayerStandard.values)i;
							}
							break;
						case LayerStdDlg.dlgcols.ValuesBtn:
							{
								bool bEnab = false;
								switch (val)
								{
									case LayerStandard.values.Any:
										break;
									case LayerStandard.values.Constant:
									case LayerStandard.values.FixedList:
									case LayerStandard.values.ContextList:
										bEnab = true;
										break;
									default:
										break;
								}

								DataGridViewDisableButtonCell c = (DataGridViewDisableButtonCell)cell;
								c.Value = "...";
								c.Enabled = bEnab;
							}
							break;
						case LayerStdDlg.dlgcols.CategoriesBtn:
							{
								// Read from the row being refreshed, whose AllCategories value may
								// have been shifted in from the row above.
								bool bAll = (bool)lrow.Cells[(int)dlgcols.AllCategories].Value;
								DataGridViewDisableButtonCell c = (DataGridViewDisableButtonCell)cell;
								c.Value = "...";
								c.Enabled = !bAll;
							}
							break;
						case LayerStdDlg.dlgcols.ParameterBtn:
							{
								DataGridViewDisableButtonCell c = (DataGridViewDisableButtonCell)cell;
								c.Value = "...";
								c.Enabled = (con == LayerStandard.context.Parameter);
							}
							break;
					}
				}
			}

			// Selects the new row's name cell so the user can type the name at once.
			dgv.Rows[oldRowFrom].Cells[0].Selected = true;
			bInInit = false;
		}

		/// <summary>
		/// Handles user edits after init. A rename is refused when the new name is already mapped
		/// to a component and the old name is put back; otherwise the standard renames the
		/// component in its tables. Ticking AllCategories disables the categories button and
		/// clearing it enables the button.
		/// </summary>
		private void dgv_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (bInInit) return;
			int col = e.ColumnIndex;
			int row = e.RowIndex;
			if (col < 0 || row < 0) return;
			// Rows without an entry in dict_RowToName, such as a freshly added row before it has
			// been registered, are ignored.
			if (row >= (layerStandard.dict_RowToName.Count)) return;
			switch (col)
			{
				case (int)dlgcols.Component:
					string sOldName = layerStandard.dict_RowToName[row];
					string sNewName = dgv.Rows[row].Cells[col].Value.ToString();
					if (layerStandard.dict_ComponentNameToDatabaseId.ContainsKey(sNewName))
					{
						// name already exists and cannot be given twice
						Utils.MsgFormatString("COMP_NAME_DUPLICATE", sNewName);
						dgv.Rows[row].Cells[col].Value = sOldName;
					}
					else
					{
						layerStandard.updateComponentName(sOldName, sNewName);
					}
					break;
				case (int)dlgcols.AllCategories:
					bool b = (bool)dgv.Rows[row].Cells[col].Value;
					DataGridViewDisableButtonCell c = (DataGridViewDisableButtonCell)dgv.Rows[row].Cells[(int)dlgcols.CategoriesBtn];
					c.Enabled = !b;
					break;
			}
		}

		/// <summary>
		/// Having a handler attached keeps DataGridView from showing its default error dialog when
		/// a cell value cannot be formatted or parsed.
		/// </summary>
		private void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			int row = e.RowIndex;
			int col = e.ColumnIndex;
		}

		private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			buildComboStructural();
		}


		/// <summary>
		/// Rebuilds the structural combo as a localized none entry followed by every non-empty
		/// component name in grid order. The structural component's name is selected when present,
		/// otherwise none; if two rows share that name, the later one wins.
		/// </summary>
		void buildComboStructural()
		{
			comboBoxStructural.Items.Clear();
			int i = 0;
			int iNone = comboBoxStructural.Items.Add(rm.GetString("LST_NONE", curCulture));
			int selIdx = iNone;
			foreach (DataGridViewRow row in dgv.Rows)
			{
				if (row != null && row.Cells != null && row.Cells.Count > 0)
				{
					DataGridViewCell cell = row.Cells[0];
					if (cell != null && cell.Value != null)
					{
						string sVal = cell.Value.ToString();
						i = comboBoxStructural.Items.Add(sVal);
						if (structuralComponent != null &&
							sVal.Equals(structuralComponent.getComponentName())
							)
						{
							selIdx = i;
						}
					}
				}
			}
			comboBoxStructural.SelectedIndex = selIdx;

		}
		public bool isCreate()
		{
			return create;
		}

		/// <summary>
		/// Builds the grid on form load. Columns are created in dlgcols order, scaled to the
		/// current form width and given localized headers; then one row is filled per component of
		/// a loaded standard. An empty grid gets a single default row, so the grid never starts
		/// empty.
		/// </summary>
		private void LayerStdDlg_Load(object sender, System.EventArgs e)
		{
			dict_InitialSettingComponents = new Dictionary<int, CategoryInfo_Components>();

			bInInit = true;

			var s = Enum.GetValues(typeof(dlgcols)).Cast<dlgcols>();
			var q = s.GetEnumerator();

			while (q.MoveNext())
			{
				var colId = q.Current;
				string n = Enum.GetName(typeof(dlgcols), colId);

				switch (colId)
				{
					case LayerStdDlg.dlgcols.Component:
						dgv.Columns.Add(new DataGridViewTextBoxColumn());
						break;
					case LayerStdDlg.dlgcols.Length:
						dgv.Columns.Add(new DataGridViewTextBoxColumn());
						break;
					case LayerStdDlg.dlgcols.FixedSize:
						dgv.Columns.Add(new DataGridViewCheckBoxColumn());
						break;
					case LayerStdDlg.dlgcols.Delimiter:
						dgv.Columns.Add(new DataGridViewTextBoxColumn());
						break;
					case LayerStdDlg.dlgcols.Optional:
						dgv.Columns.Add(new DataGridViewCheckBoxColumn());
						break;
					case LayerStdDlg.dlgcols.Omittable:
						dgv.Columns.Add(new DataGridViewCheckBoxColumn());
						break;
					case LayerStdDlg.dlgcols.Context:
						DataGridViewComboBoxColumn cboCtx = new DataGridViewComboBoxColumn();
						foreach (string s1 in contextList) cboCtx.Items.Add(s1);
						dgv.Columns.Add(cboCtx);
						break;
					case LayerStdDlg.dlgcols.Values:
						DataGridViewComboBoxColumn cboVal = new DataGridViewComboBoxColumn();
						foreach (string s1 in valuesList) cboVal.Items.Add(s1);
						dgv.Columns.Add(cboVal);
						break;
					case LayerStdDlg.dlgcols.ValuesBtn:
						dgv.Columns.Add(new DataGridViewDisableButtonColumn());
						break;
					case LayerStdDlg.dlgcols.MappingBtn:
						dgv.Columns.Add(new DataGridViewDisableButtonColumn());
						break;
					case LayerStdDlg.dlgcols.AllCategories:
						dgv.Columns.Add(new DataGridViewCheckBoxColumn());
						break;
					case LayerStdDlg.dlgcols.CategoriesBtn:
						dgv.Columns.Add(new DataGridViewDisableButtonColumn());
						break;
					case LayerStdDlg.dlgcols.ParameterBtn:
						dgv.Columns.Add(new DataGridViewDisableButtonColumn());
						break;
				}
			}

			int width = this.Width;
			// Scale factor for design widths; e.g. a form 1.5 times its design width gives the
			// Component column 380 × 1.5 = 570 pixels. Check-box and button columns have a floor
			// of 20 or 23 pixels so they stay usable when the form is narrow.
			double wr = (double)width / (double)designWidth;

			dgv.Columns[(int)LayerStdDlg.dlgcols.Component].Width = (int)((double)380 * wr);
			dgv.Columns[(int)LayerStdDlg.dlgcols.Length].Width = (int)((double)45 * wr);
			dgv.Columns[(int)LayerStdDlg.dlgcols.FixedSize].Width = Math.Max((int)((double)36 * wr), 20);
			dgv.Columns[(int)LayerStdDlg.dlgcols.Delimiter].Width = (int)((double)30 * wr);
			dgv.Columns[(int)LayerStdDlg.dlgcols.Optional].Width = Math.Max((int)((double)36 * wr), 20);
			dgv.Columns[(int)LayerStdDlg.dlgcols.Omittable].Width = Math.Max((int)((double)36 * wr), 20);
			dgv.Columns[(int)LayerStdDlg.dlgcols.Context].Width = (int)((double)524 * wr);
			dgv.Columns[(int)LayerStdDlg.dlgcols.Values].Width = (int)((double)236 * wr);
			dgv.Columns[(int)LayerStdDlg.dlgcols.ValuesBtn].Width = Math.Max((int)((double)48 * wr), 23);
			dgv.Columns[(int)LayerStdDlg.dlgcols.MappingBtn].Width = (int)((double)48 * wr);
			dgv.Columns[(int)LayerStdDlg.dlgcols.AllCategories].Width = Math.Max((int)((double)36 * wr), 20);
			dgv.Columns[(int)LayerStdDlg.dlgcols.CategoriesBtn].Width = Math.Max((int)((double)48 * wr), 23);
			dgv.Columns[(int)LayerStdDlg.dlgcols.ParameterBtn].Width = Math.Max((int)((double)48 * wr), 23);

			dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
			dgv.ColumnHeadersHeight = (int)((double)50 * wr);
			// Header cells too narrow for their text are drawn rotated by dgv_CellPainting.
			dgv.CellPainting += new DataGridViewCellPaintingEventHandler(this.dgv_CellPainting);

			q = s.GetEnumerator();
			while (q.MoveNext())
			{
				var colId = q.Current;
				string n = Enum.GetName(typeof(dlgcols), colId);
				string c = "L_STD_COL_" + n;

				// Header text comes from resource key L_STD_COL_ followed by the enum member name,
				// e.g. L_STD_COL_Delimiter.
				dgv.Columns[(int)colId].HeaderText = rm.GetString(c, curCulture);
				dgv.Columns[(int)colId].SortMode = DataGridViewColumnSortMode.NotSortable;
			}

			structuralComponent = null;
			// Rows are filled only for a standard that has been loaded; a new one falls through to
			// the default-row branch below.
			if (layerStandard.isLoaded())
			{
				// read it new in case of coming back to edit after nothing has been saved
				layerStandard.readCategoryInfo();

				int iRow = -1;
				foreach (LayerStandardComponent comp in layerStandard)
				{
					iRow++;
					DataGridViewRow row = new DataGridViewRow();
					dgv.Rows.Add(row);
					var q1 = Enum.GetValues(typeof(dlgcols)).Cast<dlgcols>();
					var en = q1.GetEnumerator();

					// Columns missing from an older standard's table fall back to defaults: value
					// kind Any, not automatic, not structural.
					LayerStandard.values val = (layerStandard.hasColumn(LayerStandard.cols.Values)) ? comp.getValues() : LayerStandard.values.Any;

					bool bAutoEnable = layerStandard.hasColumn(LayerStandard.cols.Automatic) ? comp.isAutomatic() : false;
					// If more than one component is flagged structural, the last one wins.
					if ((layerStandard.hasColumn(LayerStandard.cols.Structural)) && comp.isStructural())
					{
						structuralComponent = comp;
					}

					while (en.MoveNext())
					{
						dlgcols col = en.Current;
						string cname = Enum.GetName(typeof(dlgcols), col);
						DataGridViewCell cell = dgv.Rows[iRow].Cells[(int)col];
						string sName, sVal;
						switch (col)
						{
							case dlgcols.Component:
								cell.Value = comp.getComponentName();
								break;
							case dlgcols.Length:
								cell.Value = comp.getLength();
								break;
							case dlgcols.FixedSize:
								cell.Value = comp.isFixedSize();
								break;
							case dlgcols.Delimiter:
								cell.Value = comp.getDelimiter();
								break;
							case dlgcols.Optional:
								cell.Value = comp.isOptional();
								break;
							case dlgcols.Omittable:
								cell.Value = comp.isOmittable();
								break;
							case dlgcols.Context:
								// The grid shows localized text, while the row's Tag keeps the
								// enum value itself.
								LayerStandard.context c = comp.getContext();
								sName = "L_CONTEXT_OPT_" + c.ToString();
								sVal = rm.GetString(sName, curCulture);
								cell.Value = sVal;
								dgv.Rows[iRow].Tag = c;    // the real value
								// Replaces the Automatic-based value read above: the mapping
								// button is enabled by context alone, for the five listed
								// contexts.
								bAutoEnable = false;
								switch (c)
								{
									case LayerStandard.context.UserAndHeaderText:
									case LayerStandard.context.UserDefined:
									case LayerStandard.context.UserDefinedPerCategoryAndRepresentation:
									case LayerStandard.context.Material:
									case LayerStandard.context.Parameter:
										bAutoEnable = true;
										break;
									default:
										break;
								}
								break;
							case dlgcols.Values:
								sName = "L_STD_VALUE_" + val.ToString();
								sVal = rm.GetString(sName, curCulture);
								cell.Value = sVal;
								break;
							case dlgcols.ValuesBtn:
								{
									DataGridViewDisableButtonCell c2 = (DataGridViewDisableButtonCell)cell;
									c2.Value = "...";
									switch (val)
									{
										case LayerStandard.values.Constant:
										case LayerStandard.values.FixedList:
										case LayerStandard.values.ContextList:
											c2.Enabled = true;
											break;
										default:
											c2.Enabled = false;
											break;
									}
									break;
								}
							case dlgcols.MappingBtn:
								{
									DataGridViewDisableButtonCell c2 = (DataGridViewDisableButtonCell)cell;
									c2.Value = "...";
									c2.Enabled = bAutoEnable;
									break;
								}
							case dlgcols.AllCategories:
								{
									// load here
									string sComp2 = comp.getComponentName();
									// Loaded from the category info read at the start of the load
									// rather than from the component row.
									bool b = layerStandard.isForAllCategories(sComp2);
									cell.Value = b;
									// store initial value in dictionary to later see if settings have changed

									if (layerStandard.dict_ComponentNameToDatabaseId.ContainsKey(sComp2))
									{
										int dbid = layerStandard.dict_ComponentNameToDatabaseId[sComp2];
										CategoryInfo_Components settings = new CategoryInfo_Components();
										settings.setFrom(layerStandard.dict_CategoryInfo_Components[dbid]);
										dict_InitialSettingComponents.Add(dbid, settings);
									}

								}
								break;
							case dlgcols.CategoriesBtn:
								{
									DataGridViewDisableButtonCell c2 = (DataGridViewDisableButtonCell)cell;
									c2.Value = "...";
									c2.Enabled = !layerStandard.isForAllCategories(comp.getComponentName());
								}
								break;
							case dlgcols.ParameterBtn:
								{
									DataGridViewDisableButtonCell c2 = (DataGridViewDisableButtonCell)cell;
									c2.Value = "...";
									c2.Enabled = (comp.getContext() == LayerStandard.context.Parameter);
								}
								break;
						}
					}
				}
			}
			buildComboStructural();

			butDelRow.Enabled = false;
			butInsAbove.Enabled = false;
			butInsBelow.Enabled = false;

			// Reset so AddRow's search for an unused name starts from the row count.
			newRowsCount = 0;

			if (dgv.Rows.Count == 0)
			{
				// Seeds an empty standard with one component that applies to all categories
				// (column 10), so the grid and its row buttons always have a row to work on.
				dgv.Rows.Add(1);
				newRowsCount++;
				string sname = "component" + newRowsCount.ToString();
				dgv.Rows[0].Cells[0].Value = sname;
				dgv.Rows[0].Cells[0].Selected = true;
				dgv.Rows[0].Cells[10].Value = true;
				// add new row also to category Info
				layerStandard.initCategoryInfo();
				layerStandard.dict_ComponentNameToDatabaseId.Add(sname, -1);
			}

			bInInit = false;
		}

		/// <summary>
		/// Header cells whose text fits the column are left to default painting. Otherwise the
		/// header height is raised to at least the text width and the text is drawn turned 90
		/// degrees anticlockwise; e.g. 80-pixel text in a 36-pixel column makes the header at least
		/// 80 pixels tall.
		/// </summary>
		private void dgv_CellPainting(object sender, System.Windows.Forms.DataGridViewCellPaintingEventArgs e)
		{
			if (e.RowIndex == -1 && e.ColumnIndex >= 0)
			{
				e.PaintBackground(e.ClipBounds, true);
				Rectangle rect = dgv.GetColumnDisplayRectangle(e.ColumnIndex, true);
				Size txsz = TextRenderer.MeasureText(e.Value.ToString(), e.CellStyle.Font);
				if (dgv.Columns[e.ColumnIndex].Width > txsz.Width)
				{
					e.Handled = false;
				}
				else
				{
					if (dgv.ColumnHeadersHeight < txsz.Width)
					{
						dgv.ColumnHeadersHeight = txsz.Width;
					}
					// consider first TranslateTransform than RotateTransform - anti-clock
					e.Graphics.TranslateTransform(0f, (float)txsz.Width);
					e.Graphics.RotateTransform(-90);
					e.Graphics.DrawString(e.Value.ToString(), this.Font, Brushes.Black,
						new PointF(rect.Y - (dgv.ColumnHeadersHeight - txsz.Width), rect.X));
					// Transforms are undone in reverse order so the Graphics is back in its normal
					// state for the cells painted after this one.
					e.Graphics.RotateTransform(90);
					e.Graphics.TranslateTransform(0f, (float)-(txsz.Width));
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Runs three stages and stops at the first failure without saving, leaving the dialog
		/// open: unique component names, confirmation of an unchanged copy name, then per-row
		/// checks while each row is copied into a DataTable. Only when every row passes does the
		/// standard receive the name and table and save them.
		/// </summary>
		void butSave_Click(object sender, System.EventArgs e)
		{
			List<string> lcomponentNames = new List<string>();
			bool bErr = false;
			for (int row = 0; row < dgv.Rows.Count; row++)
			{
				if (dgv.Rows[row].Cells[0] == null) continue;
				if (dgv.Rows[row].Cells[0].Value == null) continue;
				string sName = dgv.Rows[row].Cells[0].Value.ToString();
				if (lcomponentNames.Contains(sName))
				{
					Utils.MsgFormatString("COMP_NAME_DUPLICAT", sName);
					bErr = true;
					break;
				}
				else
				{
					lcomponentNames.Add(sName);
				}
			}
			if (bErr) return;

			string slst = textBoxLayerStd.Text;
			// In create mode, keeping the suggested copy name requires an explicit Yes.
			if (create && (slst.CompareTo(copyDefaultName) == 0))
			{
				DialogResult dlgr = Utils.MsgYesNoForm1("LAYER_STD_DEFAULT_COPY", slst, false);
				if (dlgr != DialogResult.Yes) return;
			}

			string sNone = rm.GetString("LST_NONE", curCulture);

			DataTable dataTable = new DataTable();
			LayerStandard.createColumns(ref dataTable);

			for (int row = 0; row < dgv.Rows.Count; row++)
			{
				// Filled only for components that already have a positive database id, so the
				// category and parameter checks below apply only to those.
				CategoryInfo_Components componentSettings = null;
				int nCategoriesAdded = 0;

				DataRow r = dataTable.NewRow();
				// Rows with no component name are left out of the table without any message.
				if (dgv.Rows[row].Cells[0] == null) continue;
				if (dgv.Rows[row].Cells[0].Value != null)
				{
					// The table records these two columns as "False" for every row.
					r[LayerStandard.cols.Structural.ToString()] = "False";
					r[LayerStandard.cols.Automatic.ToString()] = "False";

					var q = Enum.GetValues(typeof(dlgcols)).Cast<dlgcols>();
					var en = q.GetEnumerator();
					string sName = "";
					string sDelim = "";
					bool bOmittable = false;
					bool bOmitted = false;
					bool bHasDelim = false;
					bool bHasName = true;
					bool bHasScript = false;
					bool bHasValue = false;
					bool bZeroLength = false;
					bool bHasContext = false;
					bool bAutomatic = false;
					bool bParameter = false;
					bool bContextList = false;
					bool bAllCategories = false;
					string strStringsContainingDollar = "";

					while (en.MoveNext())
					{
						dlgcols col = en.Current;
						string cname = Enum.GetName(typeof(dlgcols), col);
						DataGridViewCell cell = dgv.Rows[row].Cells[(int)col];
						int index;
						switch (col)
						{
							case LayerStdDlg.dlgcols.Component:
								r[cname] = (cell == null || cell.Value == null) ? "" : cell.Value;
								sName = r[cname].ToString();
								// bHasName is true when the name is empty; it triggers
								// COMP_NAME_EMPTY below. bHasDelim, bHasValue and bHasContext
								// below likewise mean empty.
								bHasName = (sName.Length == 0);
								if (layerStandard.dict_ComponentNameToDatabaseId.ContainsKey(sName))
								{
									int cid = layerStandard.dict_ComponentNameToDatabaseId[sName];
									if (cid > 0)
									{
										if (layerStandard.dict_CategoryInfo_Components.ContainsKey(cid))
										{
											componentSettings = layerStandard.dict_CategoryInfo_Components[cid];

											// count categories, if settings for this component formerly had been changes for this Component
											foreach (KeyValuePair<int, CategoryInfo_Categories> pair in layerStandard.dict_CategoryInfo_Categories)
											{
												// Only category rows not marked for deletion count
												// as assigned to the component.
												if (pair.Value.Component_ID == cid && !pair.Value.bToBeDeleted)
												{
													nCategoriesAdded++;
												}
											}
										}
									}
								}
								break;
							case dlgcols.Delimiter:
								r[cname] = (cell == null || cell.Value == null) ? "" : cell.Value;
								sDelim = r[cname].ToString();
								bHasDelim = (sDelim.Length == 0);
								// Any delimiter containing '$' makes the row fail the check below.
								if (sDelim.Contains('$'))
								{
									bHasScript = true;
									strStringsContainingDollar += sName;
								}
								break;
							case dlgcols.Length:
								// An empty length is stored as 0 and then fails the zero-length
								// check.
								int ni1 = Convert.ToInt32((cell == null || cell.Value == null) ? 0 : cell.Value);
								r[cname] = ni1;
								bZeroLength = (ni1 == 0);
								break;
							case dlgcols.Values:
								bHasValue = (cell.Value == null);
								index = (cell == null || cell.Value == null) ? 0 : valuesList.IndexOf(cell.Value.ToString());
								LayerStandard.values vals = (LayerStandard.values)index;
								r[cname] = Enum.GetName(typeof(LayerStandard.values), vals);
								if (vals == LayerStandard.values.ContextList && row == 0) bContextList = true;
								break;
							case dlgcols.FixedSize:
								int ni2 = Convert.ToInt32((cell == null || cell.Value == null) ? false : cell.Value);
								// A ticked FixedSize sets bOmitted, which picks the fixed-length
								// form of the missing-delimiter message below.
								bOmitted = (ni2 == 1);
								r[cname] = ni2;
								break;
							case dlgcols.Optional:
								r[cname] = Convert.ToInt32((cell == null || cell.Value == null) ? false : cell.Value);
								break;
							case dlgcols.Omittable:
								r[cname] = Convert.ToInt32((cell == null || cell.Value == null) ? false : cell.Value);
								bOmittable = (bool)r[cname];
								break;
							case dlgcols.Context:
								bHasContext = (cell.Value == null);
								index = (cell == null || cell.Value == null) ? 0 : contextList.IndexOf(cell.Value.ToString());
								LayerStandard.context con = (LayerStandard.context)index;
								r[cname] = Enum.GetName(typeof(LayerStandard.context), con);
								// Every context other than Constant and
								// UserDefinedPerCategoryAndRepresentation counts as automatic, and
								// an automatic component may not be omittable.
								bAutomatic = (
									con != LayerStandard.context.Constant &&
									con != LayerStandard.context.UserDefinedPerCategoryAndRepresentation);
								bParameter = (con == LayerStandard.context.Parameter);

								break;
							case LayerStdDlg.dlgcols.AllCategories:
								if (cell.Value == null)
								{
									bAllCategories = false;
								}
								else
								{
									bAllCategories = (bool)cell.Value;
								}
								break;
						}
					}

					if (bHasScript)
					{
						// scripting is not supported anymore
						Utils.MsgFormatString("DOLLAR_INVALID_DEL", strStringsContainingDollar);
						return;
					}

					if (bHasName)
					{
						Utils.MsgFormatString("COMP_NAME_EMPTY", row.ToString());
						return;
					}

					if (bAutomatic && bOmittable)
					{
						Utils.MsgFormatString("OMITTABLE_AND_AUTOMATIC", sName);
						return;
					}

					if (bZeroLength)
					{
						Utils.MsgFormatString("LENGTH_ZERO", sName);
						return;
					}

					// The last row may lack a delimiter; every earlier row needs one. The message
					// differs for fixed-size rows.
					if (!bOmitted && bHasDelim && row < dgv.Rows.Count - 1)
					{
						// delimiter can be missing for last component
						Utils.MsgFormatString("DELIMITER_MISSING", sName);
						return;
					}

					if (bOmitted && bHasDelim && row < dgv.Rows.Count - 1)
					{
						// delimiter can be missing for last component
						Utils.MsgFormatString("DELIMITER_MISSING_FIXED_LENGTH", sName);
						return;
					}

					if (bHasContext)
					{
						Utils.MsgFormatString("NO_CONTEXT_OPTION", sName);
						return;
					}

					if (bHasValue)
					{
						Utils.MsgFormatString("NO_VALUE_OPTION", sName);
						return;
					}

					if (bOmittable)
					{
						if (!bOmitted && bAutomatic && bHasDelim)
						{
							// invalid combination
							Utils.MsgFormatString("OMITTABLE_INVALID", sName);
							return;
						}
					}

					if (bParameter && bAllCategories)
					{
						Utils.MsgFormatString("PAR_CONTEXT_ALL_CATEGORIES", sName);
						return;
					}

					// A Parameter context needs the component's categories defined by use or by
					// category type.
					if (componentSettings != null && (bParameter && !(componentSettings.DefineByCatUsed || componentSettings.DefineByCategoryType)))
					{
						Utils.MsgFormatString("PAR_CONTEXT_NOT_INCLUDED", sName);
						return;
					}

					// A component limited to chosen categories must have at least one category
					// assigned, unless its categories are defined by category type.
					if (componentSettings != null && !componentSettings.AllCategories)
					{
						if (!componentSettings.DefineByCategoryType && nCategoriesAdded == 0)
						{
							// see if any category was added - so settings are in database and do exist
							Utils.MsgFormatString("NO_CATEGORIES_DEFINED", sName);
							return;
						}
					}

					if (componentSettings != null && (bParameter) && componentSettings.ParameterName.Length == 0)
					{
						Utils.MsgFormatString("NO_PARAMETER_DEFINED", sName);
						return;
					}

					if (componentSettings != null && (bParameter) && componentSettings.DefineByCategoryType)
					{
						Utils.MsgFormatString("PAR_CONTEXT_BY_CATEGORIY_TYPE", sName);
						return;
					}

					// The first component may not take its values from a context list, since a
					// context list draws on the component before it.
					if (bContextList && row == 0)
					{
						// if this component is to get the names of the other components is cannot itself be 
						// of the type "take value from list of context" to avoid an endless loop
						Utils.MsgFormatString("CONTEXT_LIST_FOR_FIRST_COMPONENT", sName);
						return;
					}

					dataTable.Rows.Add(r);
				}
			}

			// The name is set with the second argument true only here, when saving; the
			// constructor and Cancel pass false.
			layerStandard.setName(textBoxLayerStd.Text, true);
			layerStandard.setDataTable(dataTable);
			layerStandard.save();

			DialogResult = DialogResult.OK;
			this.Close();
		}

		void butCancel_Click(object sender, System.EventArgs e)
		{
			// Undoes the copy rename the constructor applied to the standard; other changes the
			// sub-dialogs made to the standard are not reverted here.
			if (layerStandard.getName().CompareTo(originalStandardName) != 0) layerStandard.setName(originalStandardName, false);
			DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void textBoxLayerStd_TextChanged(object sender, System.EventArgs e)
		{
			if (create)
			{
				// A new standard can be saved only under a non-empty name not already used by
				// another layer standard.
				butSave.Enabled = (textBoxLayerStd.Text.Length > 0)
					&& (!(ReviToDWG_App.configManager.getLayerStandards(false).Contains(textBoxLayerStd.Text)));
			}
		}

		/// <summary>
		/// The grid reuses its editing ComboBox, so the handler is removed before it is added to
		/// keep it attached once. The Tag records the cell's row and column for
		/// cmbox_DropDownClosed.
		/// </summary>
		void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			if (dgv.CurrentCell.ColumnIndex == (int)dlgcols.Context || dgv.CurrentCell.ColumnIndex == (int)dlgcols.Values)
			{
				if (dgv.CurrentCell.RowIndex >= 0 && dgv.CurrentCell.RowIndex <= dgv.Rows.Count - 1)
				{
					ComboBox comboBox = e.Control as ComboBox;
					comboBox.Tag = new KeyValuePair<int, int>(dgv.CurrentCell.RowIndex, dgv.CurrentCell.ColumnIndex);
					comboBox.DropDownClosed -= new EventHandler(this.cmbox_DropDownClosed);
					comboBox.DropDownClosed += new EventHandler(this.cmbox_DropDownClosed);
				}
			}
		}

		/// <summary>
		/// Updates the row's buttons as soon as a Context or Values choice is made, reading the
		/// combo's text because the cell value is not committed yet. Choices that are not allowed
		/// show a message and reset the combo.
		/// </summary>
		void cmbox_DropDownClosed(object sender, EventArgs e)
		{
			ComboBox comboBox = (ComboBox)sender;
			var p = (KeyValuePair<int, int>)comboBox.Tag;
			int rowIndex = p.Key;
			int colIndex = p.Value;

			if (rowIndex >= 0 && rowIndex < dgv.Rows.Count)
			{
				DataGridViewRow row = dgv.Rows[rowIndex];
				if (row != null)    // should be, as changing row in grid is disabled
				{
					DataGridViewCell cell = row.Cells[colIndex];

					if (colIndex == (int)dlgcols.Values)
					{
						int idx = valuesList.IndexOf(comboBox.Text);
						LayerStandard.values val = (LayerStandard.values)idx;
						// Cell 8 is the ValuesBtn column.
						DataGridViewDisableButtonCell button = (DataGridViewDisableButtonCell)row.Cells[8];
						switch (val)
						{
							case LayerStandard.values.Constant:
								button.Enabled = true;
								if (button.Value == null) button.Value = "...";
								break;
							case LayerStandard.values.FixedList:
								button.Enabled = true;
								if (button.Value == null) button.Value = "...";
								break;
							case LayerStandard.values.ContextList:
								// The first component cannot use a context list; the choice is
								// replaced by the localized text for Any.
								if (rowIndex == 0)
								{
									// first component is not allowed to have this status
									// then it will not be written in output database or to a schedule
									string s1 = ReviToDWG_App.rm.GetString("CONTEXT_NOT_ALLOW", ReviToDWG_App.curCulture);
									System.Windows.Forms.MessageBox.Show(s1);
									string s = "L_STD_VALUE_" + LayerStandard.values.Any.ToString();
									comboBox.Text = ReviToDWG_App.rm.GetString(s, ReviToDWG_App.curCulture);
								}
								else
								{
									button.Enabled = true;
									if (button.Value == null) button.Value = "...";
								}
								break;
							default:
								button.Enabled = false;
								break;
						}
					}
					else if (colIndex == (int)dlgcols.Context)
					{
						DataGridViewDisableButtonCell button = (DataGridViewDisableButtonCell)row.Cells[(int)dlgcols.MappingBtn];
						DataGridViewDisableButtonCell btnParam = (DataGridViewDisableButtonCell)row.Cells[(int)dlgcols.ParameterBtn];

						int idx = contextList.IndexOf(comboBox.Text);
						LayerStandard.context con = (LayerStandard.context)idx;
						row.Tag = con;
						bool bValueEnable;

						switch (con)
						{
							case LayerStandard.context.UserAndHeaderText:
							case LayerStandard.context.UserDefined:
							case LayerStandard.context.UserDefinedPerCategoryAndRepresentation:
							case LayerStandard.context.Material:
								button.Enabled = true;
								break;
							// Parameter is accepted only when AllCategories is unticked and the
							// component's settings, if any exist, define categories by use and not
							// by category type. If no settings entry matches the name, the buttons
							// are enabled.
							case LayerStandard.context.Parameter:

								bValueEnable = false;
								DataGridViewCheckBoxCell cbxAllCat = (DataGridViewCheckBoxCell)row.Cells[(int)dlgcols.AllCategories];
								string sCompName = dgv.Rows[rowIndex].Cells[0].Value.ToString();
								if (cbxAllCat != null)
								{
									bValueEnable = !Convert.ToBoolean(cbxAllCat.Value ?? cbxAllCat.FalseValue);
									if (bValueEnable)
									{
										CategoryInfo_Components ecomp, ecompActive = null;
										foreach (KeyValuePair<int, CategoryInfo_Components> pair in layerStandard.dict_CategoryInfo_Components)
										{
											ecomp = pair.Value;
											if (ecomp.Component.CompareTo(sCompName) == 0)
											{
												ecompActive = ecomp;
												break;
											}
										}
										if (ecompActive != null)
										{
											bValueEnable = ecompActive.DefineByCatUsed && !ecompActive.DefineByCategoryType;

											if (!bValueEnable)
											{
												Utils.MsgFormatString("PAR_CONTEXT_NOT_INCLUDED", sCompName);
												// Falls back to the first context entry after
												// refusing Parameter.
												comboBox.SelectedIndex = 0;
											}
										}
									}
									else
									{
										Utils.MsgFormatString("PAR_CONTEXT_ALL_CATEGORIES", sCompName);
										comboBox.SelectedIndex = 0;
									}
								}

								btnParam.Enabled = bValueEnable;
								button.Enabled = bValueEnable;
								break;
							default:
								btnParam.Enabled = false;
								break;
						}
					}
					dgv.Invalidate();
				}
			}
		}

		private void dgv_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			HandleCellEvents(sender, e);
		}

		private void dgv_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			HandleCellEvents(sender, e);
		}

		/// <summary>
		/// Handles clicks on enabled button cells by opening the dialog for that column, keeps the
		/// categories button and category info in step when AllCategories is clicked, and enables
		/// the parameter button when a row's Context already reads Parameter.
		/// </summary>
		private void HandleCellEvents(object sender, DataGridViewCellEventArgs e)
		{
			int row = e.RowIndex;
			if (dgv.CurrentCell != null)
			{
				DataGridView dgvThis = (DataGridView)sender;

				if (dgv.CurrentCell is DataGridViewDisableButtonCell)
				{
					var curCell = (DataGridViewDisableButtonCell)dgv.CurrentCell;
					if (curCell.Enabled)
					{
						switch ((dlgcols)e.ColumnIndex)
						{
							case LayerStdDlg.dlgcols.ValuesBtn:
								showValidValuesDlg(dgvThis);
								break;
							case LayerStdDlg.dlgcols.MappingBtn:
								// The mapping button opens the parameter-mapping dialog for a
								// Parameter context and the general mapping dialog for any other.
								int i1 = contextList.IndexOf(dgv.Rows[row].Cells[(int)LayerStdDlg.dlgcols.Context].Value.ToString());
								if (i1 == (int)LayerStandard.context.Parameter)
								{ // contxt == Parameter
									showParameterMappingDlg(dgvThis);
								}
								else
								{
									showMappingsDlg(dgvThis);
								}
								break;
							case dlgcols.CategoriesBtn:
								showCategoriesDlg(e.RowIndex);
								break;
							case dlgcols.ParameterBtn:
								showParameterDlg(e.RowIndex);
								break;
						}
					}
				}
				else if (dgv.CurrentCell is DataGridViewCheckBoxCell)
				{
					DataGridViewCheckBoxCell cbxCell = (DataGridViewCheckBoxCell)dgv.CurrentCell;

					int colIndex = e.ColumnIndex;
					bool bSetting;
					DataGridViewDisableButtonCell lbtn;

					switch ((dlgcols)e.ColumnIndex)
					{
						case dlgcols.AllCategories:
							// During a content click the cell's Value still holds the state before
							// this click, so bSetting is the old state and the new state is its
							// negation; an empty cell counts as unticked. E.g. going from ticked
							// to unticked gives bSetting true, which enables the categories
							// button.
							if (dgv.Rows[row].Cells[colIndex].Value == null)
							{
								bSetting = false;
								dgv.Rows[row].Cells[colIndex].Value = true;
							}
							else
							{
								bSetting = (bool)dgv.Rows[row].Cells[colIndex].Value;
							}

							lbtn = (DataGridViewDisableButtonCell)dgv.Rows[row].Cells[(int)dlgcols.CategoriesBtn];
							lbtn.Enabled = bSetting;
							// Commits the pending check-box edit so Value matches what the user
							// sees.
							dgv.EndEdit();
							dgv.Invalidate();

							string sComp = dgv.Rows[row].Cells[(int)dlgcols.Component].Value.ToString();
							if (layerStandard.dict_ComponentNameToDatabaseId.ContainsKey(sComp))
							{
								int databaseId = layerStandard.dict_ComponentNameToDatabaseId[sComp];
								// Only saved components are updated here; new ones keep the
								// settings created by AddRow.
								if (databaseId > 0)
								{
									CategoryInfo_Components csPresent = layerStandard.dict_CategoryInfo_Components[databaseId];
									csPresent.AllCategories = !bSetting;

									CategoryInfo_Components csOriginal = dict_InitialSettingComponents[databaseId];
									// A component is flagged modified only when its all-categories
									// setting now differs from the load-time snapshot.
									if (csOriginal.AllCategories != csPresent.AllCategories) csPresent.bModified = true;
								}
							}
							break;
					}
				}
				else if (dgv.CurrentCell is DataGridViewComboBoxCell)
				{
					switch ((dlgcols)e.ColumnIndex)
					{
						case LayerStdDlg.dlgcols.Context:
							int i = contextList.IndexOf(dgv.Rows[row].Cells[(int)LayerStdDlg.dlgcols.Context].Value?.ToString());
							if (i == (int)LayerStandard.context.Parameter)
							{ // contxt == Parameter
								DataGridViewDisableButtonCell parbtn = (DataGridViewDisableButtonCell)dgv.Rows[row].Cells[(int)dlgcols.ParameterBtn];
								parbtn.Enabled = true;
							}
							break;
					}
				}
			}
		}


		/// <summary>
		/// Opens category selection for the component in the given row. Its settings are found by a
		/// linear search on name; if none exist, default settings with a new negative key are
		/// created first. On OK the dialog's result is copied into the settings if anything was
		/// changed.
		/// </summary>
		void showCategoriesDlg(int componentIndex)
		{
			string sComponent = dgv.Rows[componentIndex].Cells[0].Value.ToString();
			CategorySelectionForm dlgCategories = new CategorySelectionForm();
			dlgCategories.compName = sComponent;
			dlgCategories.lstd = this.layerStandard;
			CategoryInfo_Components instance = null;
			foreach (KeyValuePair<int, CategoryInfo_Components> pair in layerStandard.dict_CategoryInfo_Components)
			{
				CategoryInfo_Components comp = pair.Value;
				if (comp.Component.CompareTo(sComponent) == 0)
				{
					instance = comp;
					break;
				}
			}

			if (instance == null)
			{
				instance = new CategoryInfo_Components();
				instance.Component = sComponent;
				instance.AllCategories = false;
				instance.DefineByCatUsed = true;
				instance.DefineByCategoryType = false;
				instance.Model = true;
				instance.Annotation = true;
				instance.Analytical = true;
				instance.IgnoreIfNotUsed = false;
				instance.ValueIfNotUsed = "";

				layerStandard.iCountNew_CategoryInfo_Components++;
				layerStandard.dict_CategoryInfo_Components.Add(-layerStandard.iCountNew_CategoryInfo_Components, instance);
				if (!layerStandard.dict_ComponentNameToDatabaseId.ContainsKey(sComponent))
					layerStandard.dict_ComponentNameToDatabaseId.Add(sComponent, -layerStandard.iCountNew_CategoryInfo_Components);
			}

			dlgCategories.componentInitialValue = instance;

			DialogResult dlgr = dlgCategories.ShowDialog();
			if (dlgr == DialogResult.OK)
			{
				instance.bModified = instance.bModified || dlgCategories.bComponentSettingsChanged;
				if (instance.bModified)
				{
					instance.setFrom(dlgCategories.componentValue);
				}
			}
		}

		/// <summary>
		/// Opens the parameter dialog for the component in the given row, first creating default
		/// settings with a negative key if none exist. The dialog opens only when the component's
		/// categories are not defined by category type and at least one category row refers to its
		/// key; otherwise a message explains why.
		/// </summary>
		void showParameterDlg(int componentIndex)
		{
			string sComponent = dgv.Rows[componentIndex].Cells[0].Value.ToString();
			CategoryInfo_Components instance = null;
			int index = 0;
			foreach (KeyValuePair<int, CategoryInfo_Components> pair in layerStandard.dict_CategoryInfo_Components)
			{
				CategoryInfo_Components comp = pair.Value;
				if (comp.Component.CompareTo(sComponent) == 0)
				{
					instance = comp;
					index = pair.Key;
					break;
				}
			}

			if (instance == null) // not configure in step3 settigns
			{
				instance = new CategoryInfo_Components();
				instance.Component = sComponent;
				instance.AllCategories = false;
				instance.DefineByCatUsed = true;
				instance.DefineByCategoryType = false;
				instance.Model = true;
				instance.Annotation = true;
				instance.Analytical = true;
				instance.IgnoreIfNotUsed = false;
				instance.ValueIfNotUsed = "";

				layerStandard.iCountNew_CategoryInfo_Components++;
				index = -layerStandard.iCountNew_CategoryInfo_Components;
				layerStandard.dict_CategoryInfo_Components.Add(index, instance);
				// Uses the indexer rather than Add, so an existing name mapping is overwritten
				// with the new key.
				layerStandard.dict_ComponentNameToDatabaseId[sComponent] = index;
			}

			int i = 0;
			if (instance.DefineByCategoryType)
			{
				Utils.MsgFormatString("PAR_CONTEXT_BY_CATEGORIY_TYPE", sComponent);
			}
			else
			{
				foreach (KeyValuePair<int, CategoryInfo_Categories> pair in layerStandard.dict_CategoryInfo_Categories)
				{
					// Counts every category row with this component's key, including rows marked
					// for deletion.
					if (pair.Value.Component_ID == index) i++;
				}
				if (i == 0)
				{
					Utils.MsgFormatString("NO_CATEGORIES_DEFINED", sComponent);
				}
				else
				{
					ParameterDlg dlg = new ParameterDlg();
					dlg.componentInitialValue = instance;
					dlg.categoriesList = PPUtils.getCategoriesList(layerStandard, instance, index);
					dlg.compName = sComponent;
					DialogResult dlgr = dlg.ShowDialog();
					if (dlgr == DialogResult.OK)
					{
						instance.bModified = instance.bModified || dlg.bComponentSettingsChanged;
						if (dlg.bComponentSettingsChanged)
						{
							instance.setFrom(dlg.component);
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds RevitMappings dialog using the components name. It receives
		/// the DataGridView to get the components name.
		/// </summary>
		/// <param name="v"></param>
		void showMappingsDlg(DataGridView v)
		{
			// The row is found through the grid passed in, which the click handlers pass as the
			// sender grid.
			var row = dgv.Rows[v.CurrentRow.Index];
			if (row != null && row.Cells[(int)dlgcols.Component] != null && row.Cells[(int)dlgcols.Component].Value != null &&
					row.Cells[(int)dlgcols.Context] != null && row.Cells[(int)dlgcols.Context].Value != null &&
					row.Cells[(int)dlgcols.Length] != null && row.Cells[(int)dlgcols.Length].Value != null
			   )
			{
				string c = row.Cells[(int)dlgcols.Component].Value.ToString();
				int cont = contextList.IndexOf(row.Cells[(int)dlgcols.Context].Value.ToString());
				LayerStandard.context con = (LayerStandard.context)cont;
				int len = int.Parse(row.Cells[(int)dlgcols.Length].Value.ToString());
				DataTable t = layerStandard.getComponentValuesTable(c);
				// Material contexts only show a message here; no mapping dialog is opened.
				if (con == LayerStandard.context.Material)
				{
					Utils.MsgForm("MAT_IN_CONFIG");
				}
				else
				{
					RevitMappingsDlg dlgrmd = new RevitMappingsDlg(c, t, con, layerStandard);
					dlgrmd.FormClosed += new FormClosedEventHandler(this.revitMappingsDlg_FormClosed);
					dlgrmd.ShowDialog();
				}
			}

		}

		/// <summary>
		/// Builds ParameterMappingsDlg using the components name. It receives
		/// the DataGridView to get the components name.
		/// </summary>
		/// <param name="v"></param>
		void showParameterMappingDlg(DataGridView v)
		{
			var row = dgv.Rows[v.CurrentRow.Index];
			if (row != null && row.Cells[(int)dlgcols.Component] != null && row.Cells[(int)dlgcols.Component].Value != null &&
					row.Cells[(int)dlgcols.Context] != null && row.Cells[(int)dlgcols.Context].Value != null &&
					row.Cells[(int)dlgcols.Length] != null && row.Cells[(int)dlgcols.Length].Value != null
			   )
			{
				ParameterMappingDlg dlgrmd = new ParameterMappingDlg();
				dlgrmd.compName = row.Cells[(int)dlgcols.Component].Value.ToString();
				dlgrmd.lstd = layerStandard;
				dlgrmd.ShowDialog();
			}

		}

		/// <summary>
		/// Closing with OK changes nothing here; the mapping dialog receives the standard itself in
		/// its constructor.
		/// </summary>
		void revitMappingsDlg_FormClosed(object sender, FormClosedEventArgs e)
		{
			var frm = (RevitMappingsDlg)sender;
			if (frm.DialogResult == DialogResult.OK)
			{
			}
		}

		/// <summary>
		/// Builds ValidValuesDlg using the components name. It receives
		/// the DataGridView to get the components name.
		/// </summary>
		/// <param name="v"></param>
		void showValidValuesDlg(DataGridView v)
		{
			var row = dgv.Rows[v.CurrentRow.Index];
			if (row != null && row.Cells[(int)dlgcols.Component] != null)
			{
				if (row.Cells[(int)dlgcols.Length] == null) return;
				string c = row.Cells[(int)dlgcols.Component].Value.ToString();
				if (row.Cells[(int)dlgcols.Length].Value == null)
				{
					Utils.MsgForm("COMP_LEN_UNDEFINED");
					return;
				}
				int len = int.Parse(row.Cells[(int)dlgcols.Length].Value.ToString());
				DataTable t = layerStandard.getComponentValuesTable(c);
				// Cell 7 is the Values column.
				DataGridViewCell cell = v.CurrentRow.Cells[7];
				if (cell.Value == null)
				{
					Utils.MsgForm("NO_CONTENT_DEFINED_YET");
					return;
				}
				int i = valuesList.IndexOf(cell.Value.ToString());
				LayerStandard.values val = (LayerStandard.values)i;
				switch (val)
				{
					case LayerStandard.values.Constant:
						LayerStdConstantValueDlg dlgcons = new LayerStdConstantValueDlg(
							c, t, len);
						dlgcons.FormClosed += new FormClosedEventHandler(this.layerStdConstantValueDlg_FormClosed);
						dlgcons.ShowDialog();
						break;
					case LayerStandard.values.Any:
						break;
					case LayerStandard.values.FixedList:
						LayerStdListValuesDlg dlgfix = new LayerStdListValuesDlg(textBoxLayerStd.Text, c, t, len);
						dlgfix.DwgPathForImport = DwgPathForImport;
						dlgfix.FormClosed += new FormClosedEventHandler(this.layerStdListValuesDlg_FormClosed);
						dlgfix.ShowDialog();
						break;
					case LayerStandard.values.ContextList:
						// a component being set to a context list keeps each value's context
						if (!t.Columns.Contains("Context")) t.Columns.Add("Context", typeof(string)).SetOrdinal(0);
						ContextListValuesDlg dlgcon = new ContextListValuesDlg(c, t, len);
						// Context lists are edited only from the second row on; they draw their
						// choices from the Value column of the previous component's values table.
						if (v.CurrentRow.Index > 0)
						{ // first row in style table not allowed (settings context)
							DataGridViewRow prerow = dgv.Rows[v.CurrentRow.Index - 1];
							string prerowName = prerow.Cells[0].Value.ToString();
							DataTable pret = layerStandard.getComponentValuesTable(prerowName);

							dlgcon.FormClosed += new FormClosedEventHandler(this.ContextListValuesDlg_FormClosed);
							dlgcon.ContextValues = new List<string>();
							foreach (DataRow pr in pret.Rows)
							{
								dlgcon.ContextValues.Add(pr["Value"].ToString());
							}

							dlgcon.ShowDialog();
						}
						break;
				}
			}
		}


		// Dialog append rows etc

		private void butInsAbove_Click(object sender, EventArgs e)
		{
			AddRow(true);
		}

		private void butInsBelow_Click(object sender, EventArgs e)
		{
			AddRow(false);
		}

		/// <summary>
		/// Deletes the selected component, first removing the category entries that refer to its
		/// key and its name mapping, then the grid row. Row-to-name and the structural combo are
		/// then rebuilt from the remaining rows.
		/// </summary>
		private void butDelRow_Click(object sender, EventArgs e)
		{
			DataGridViewSelectedRowCollection lrowCollection = dgv.SelectedRows;
			if (lrowCollection == null) return;
			if (lrowCollection.Count != 1) return;
			DataGridViewRow lrow = lrowCollection[0];
			int oldRowTo = lrow.Index;
			string sName = lrow.Cells[(int)LayerStdDlg.dlgcols.Component].Value.ToString();
			int categoryID = layerStandard.dict_ComponentNameToDatabaseId[sName];

			layerStandard.RemoveEntriesReferringToComponent(categoryID);
			layerStandard.dict_ComponentNameToDatabaseId.Remove(sName);

			dgv.Rows.Remove(lrow);

			layerStandard.dict_RowToName.Clear();
			for (int newTo = 0; newTo < dgv.Rows.Count; newTo++)
			{
				lrow = dgv.Rows[newTo];

				if (lrow.Cells[0].Value != null) sName = lrow.Cells[0].Value.ToString();
				// sName carries over from the deleted row or the previous row when a name cell is
				// empty, and ContainsValue then keeps that name from being added twice.
				if (sName.Length > 0 && !layerStandard.dict_RowToName.ContainsValue(sName)) layerStandard.dict_RowToName.Add(newTo, sName);

			}
			buildComboStructural();

			return;
		}

		/// <summary>
		/// Appends the last row on bottom
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void butAppend_Click(object sender, EventArgs e)
		{
			// Selecting the last row makes AddRow take its insert-after-last path, so the new
			// component is placed at the end.
			dgv.ClearSelection();
			dgv.Rows[dgv.Rows.Count - 1].Selected = true;
			AddRow(false);
		}

		// Dialogs for select

		/// <summary>
		/// This will handle the LayerStdListValuesDlg closing event and
		/// update the content of the component values.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void layerStdListValuesDlg_FormClosed(object sender, FormClosedEventArgs e)
		{
			var frm = (LayerStdListValuesDlg)sender;
			if (frm.DialogResult == DialogResult.OK)
			{
				layerStandard.setComponentValuesTable(frm.getComponent(),
					frm.getDataTable());
				if (frm.DwgPathForImport != null)
				{
					// Remembers the import path from an accepted list dialog in the static field,
					// so the next list dialog in any instance starts there.
					if (DwgPathForImport == null) DwgPathForImport = frm.DwgPathForImport;
					else if (frm.DwgPathForImport.CompareTo(DwgPathForImport) != 0) DwgPathForImport = frm.DwgPathForImport;
				}
			}
		}

		void ContextListValuesDlg_FormClosed(object sender, FormClosedEventArgs e)
		{
			var frm = (ContextListValuesDlg)sender;
			if (frm.DialogResult == DialogResult.OK)
			{
				layerStandard.setComponentValuesTable(frm.getComponent(), frm.getDataTable());
			}
		}

		/// <summary>
		/// This will handle the LayerStdConstantValueDlg closing event and
		/// update the content of the component values.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void layerStdConstantValueDlg_FormClosed(object sender, FormClosedEventArgs e)
		{
			var frm = (LayerStdConstantValueDlg)sender;
			if (frm.DialogResult == DialogResult.OK)
			{
				layerStandard.setComponentValuesTable(frm.getComponent(),
					frm.getDataTable());
			}
		}

		void dlg_KeyPress(object sender, KeyPressEventArgs e)
		{
			// KeyPreview routes key presses here first. Those in the grid are filtered by the
			// current cell's column.
			if (!dgv.ContainsFocus) return;
			// Other columns, including check boxes and combos, are not filtered.
			LayerStdDlg.dlgcols col = (LayerStdDlg.dlgcols)dgv.CurrentCell.ColumnIndex;
			switch (col)
			{
				case LayerStdDlg.dlgcols.Delimiter:
					ReviToDWG_App.validator.acceptLayerNameKeyPress(sender, e);
					break;
				case LayerStdDlg.dlgcols.Length:
					ReviToDWG_App.validator.acceptNumbersKeyPress(sender, e);
					break;
				case LayerStdDlg.dlgcols.Component:
					ReviToDWG_App.validator.acceptValidFileNameKeyPress(sender, e);
					break;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer-built layout. The grid forbids user row adding, deleting and resizing, so rows
		/// change only through the insert, append and delete buttons. MultiSelect off keeps
		/// SelectedRows to at most one row. KeyPreview routes keys to dlg_KeyPress, and Load is
		/// hooked to LayerStdDlg_Load, which builds the grid columns.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(LayerStdDlg));
			this.butSave = new Button();
			this.butCancel = new Button();
			this.dgv = new DataGridView();
			this.textBoxLayerStd = new TextBox();
			this.label2 = new Label();
			this.comboBoxStructural = new ComboBox();
			this.textBoxStructural = new TextBox();
			this.textBoxNonStructural = new TextBox();
			this.comboBoxStructuralValue = new ComboBox();
			this.comboBoxNonStructuralValue = new ComboBox();
			this.butInsAbove = new Button();
			this.butInsBelow = new Button();
			this.butDelRow = new Button();
			this.butAppend = new Button();
			this.label3 = new Label();
			((ISupportInitialize)(this.dgv)).BeginInit();
			this.SuspendLayout();
			// 
			// butSave
			// 
			resources.ApplyResources(this.butSave, "butSave");
			this.butSave.Name = "butSave";
			this.butSave.UseVisualStyleBackColor = true;
			this.butSave.Click += new EventHandler(this.butSave_Click);
			// 
			// butCancel
			// 
			resources.ApplyResources(this.butCancel, "butCancel");
			this.butCancel.Name = "butCancel";
			this.butCancel.UseVisualStyleBackColor = true;
			this.butCancel.Click += new EventHandler(this.butCancel_Click);
			// 
			// dgv
			// 
			resources.ApplyResources(this.dgv, "dgv");
			this.dgv.AllowUserToAddRows = false;
			this.dgv.AllowUserToDeleteRows = false;
			this.dgv.AllowUserToResizeRows = false;
			this.dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			this.dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgv.MultiSelect = false;
			this.dgv.Name = "dgv";
			// 
			// textBoxLayerStd
			// 
			resources.ApplyResources(this.textBoxLayerStd, "textBoxLayerStd");
			this.textBoxLayerStd.Name = "textBoxLayerStd";
			this.textBoxLayerStd.ReadOnly = true;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// comboBoxStructural
			// 
			resources.ApplyResources(this.comboBoxStructural, "comboBoxStructural");
			this.comboBoxStructural.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxStructural.FormattingEnabled = true;
			this.comboBoxStructural.Name = "comboBoxStructural";
			// 
			// textBoxStructural
			// 
			resources.ApplyResources(this.textBoxStructural, "textBoxStructural");
			this.textBoxStructural.Name = "textBoxStructural";
			// 
			// textBoxNonStructural
			// 
			resources.ApplyResources(this.textBoxNonStructural, "textBoxNonStructural");
			this.textBoxNonStructural.Name = "textBoxNonStructural";
			// 
			// comboBoxStructuralValue
			// 
			resources.ApplyResources(this.comboBoxStructuralValue, "comboBoxStructuralValue");
			this.comboBoxStructuralValue.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxStructuralValue.FormattingEnabled = true;
			this.comboBoxStructuralValue.Name = "comboBoxStructuralValue";
			// 
			// comboBoxNonStructuralValue
			// 
			resources.ApplyResources(this.comboBoxNonStructuralValue, "comboBoxNonStructuralValue");
			this.comboBoxNonStructuralValue.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxNonStructuralValue.FormattingEnabled = true;
			this.comboBoxNonStructuralValue.Name = "comboBoxNonStructuralValue";
			// 
			// butInsAbove
			// 
			resources.ApplyResources(this.butInsAbove, "butInsAbove");
			this.butInsAbove.Name = "butInsAbove";
			this.butInsAbove.UseVisualStyleBackColor = true;
			this.butInsAbove.Click += new EventHandler(this.butInsAbove_Click);
			// 
			// butInsBelow
			// 
			resources.ApplyResources(this.butInsBelow, "butInsBelow");
			this.butInsBelow.Name = "butInsBelow";
			this.butInsBelow.UseVisualStyleBackColor = true;
			this.butInsBelow.Click += new EventHandler(this.butInsBelow_Click);
			// 
			// butDelRow
			// 
			resources.ApplyResources(this.butDelRow, "butDelRow");
			this.butDelRow.Name = "butDelRow";
			this.butDelRow.UseVisualStyleBackColor = true;
			this.butDelRow.Click += new EventHandler(this.butDelRow_Click);
			// 
			// butAppend
			// 
			resources.ApplyResources(this.butAppend, "butAppend");
			this.butAppend.Name = "butAppend";
			this.butAppend.UseVisualStyleBackColor = true;
			this.butAppend.Click += new EventHandler(this.butAppend_Click);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// LayerStdDlg
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.Controls.Add(this.label3);
			this.Controls.Add(this.butAppend);
			this.Controls.Add(this.butDelRow);
			this.Controls.Add(this.butInsBelow);
			this.Controls.Add(this.butInsAbove);
			this.Controls.Add(this.comboBoxNonStructuralValue);
			this.Controls.Add(this.comboBoxStructuralValue);
			this.Controls.Add(this.textBoxNonStructural);
			this.Controls.Add(this.textBoxStructural);
			this.Controls.Add(this.comboBoxStructural);
			this.Controls.Add(this.textBoxLayerStd);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.butSave);
			this.Controls.Add(this.butCancel);
			this.Controls.Add(this.dgv);
			this.KeyPreview = true;
			this.Name = "LayerStdDlg";
			this.Load += new EventHandler(this.LayerStdDlg_Load);
			((ISupportInitialize)(this.dgv)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
