/*
 * Links the layer-naming table of the settings dialog to the category tree. A TableLayoutPanel
 * holds one row per layer-standard component from row 1 down, with the colour in the
 * second-to-last row and the composed layer name in the last row. Column 1 is edited directly, and
 * column 3 receives copies of it through the column-2 buttons and the change handler.
 * reconstructColumnFromLayerInfo splits a stored name into a column's controls, and
 * constructLayerName reads those controls back into a name, so both must walk lstd in the same
 * order and skip the same category-irrelevant rows. createCategoryTree turns the layer assignment
 * table into treeLayer nodes tagged with layerInfoStruct, and update_tabLayerGeneral walks those
 * nodes back into the table, writes it and toggles butApply.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Text;
using Microsoft.Win32;
using System.Resources;
namespace RevitToDWG
{
    public partial class ExpConfig : Form
    {
        /// <summary>
        /// Fills column columnIndex from a stored layer name and colour. The layer standard
        /// decomposes the name, then each component's control gets its decomposed piece, a constant
        /// or a wildcard, depending on the component's context. Controls for components that
        /// curCategory does not use are hidden. Values that no combo item accepts are gathered and
        /// reported in one message box listing every processed component. Any exception in the loop
        /// is caught and dropped, so a failure leaves the column partly filled. The method does
        /// nothing when lstd is null.
        /// </summary>
        private void reconstructColumnFromLayerInfo(int columnIndex, string layerName, int colorIndex, ref TableLayoutPanel tablePanel)
        {
            if (lstd != null)
            {
                // Every branch increments curRowIndex before reading a control, so the first
                // component lands on row 1. This matches the curRowIndex + 1 that
                // constructLayerName reads from.
                int curRowIndex = 0;
                // Get number of components
                int numComponents = 0;
                foreach (LayerStandardComponent curComp in lstd) numComponents++;

                bool bHasOmittableComponents = Utils.bLayerStandardHasOmittableComponents(lstd);

                //1st: determine which components are used if layerName is completley constructed
                List<bool> vecUsedComponentsFullName = Utils.compsUsed(layerName, lstd);

                //2nd: decompose layer name in its components
                List<string> compStack;
                List<int> lenStack;
                // compStack and lenStack are read by curCompIndex in lstd iteration order. A
                // lenStack entry above zero marks that component as present in layerName.
                int calculatedNumComponents = lstd.decomposeLayer(layerName, curCategory, out compStack, out lenStack);
                // curCompIndex must advance on every path through the loop below, including the
                // hide and continue paths. Otherwise later components would read another
                // component's piece of the name.
                int curCompIndex = 0;

                //3rd: handle empty layer, leave all controls for components used by layerName visible
                bool isEmptyLayer = layerName.Length == 0;

                // control for user defined content might have none legal value
                Dictionary<string, string> noneLegalMap = new Dictionary<string, string>();
                // foundItemsMap records the decomposed text of each processed component in
                // visiting order and drives the per-component listing of the error message.
                // noneLegalMap holds only the components whose value no combo item accepted.
                Dictionary<string, string> foundItemsMap = new Dictionary<string, string>();

                try
                {
                    //4th: fill in columns depending on contexts
                    foreach (LayerStandardComponent curComp in lstd)
                    {
                        string curCompName = curComp.getComponentName();
                        bool compIsAutomatic = curComp.isAutomatic();
                        var catInfo = lstd.getCategoryInfo_Component(curCompName);
                        if (catInfo == null) catInfo = new CategoryInfo_Components();

                        // Hiding happens only when there is a current category, the component is
                        // not flagged for all categories, and the category does not use it. With
                        // curCategory null, every component is processed normally.
                        if (curCategory != null && catInfo.AllCategories == false && !curComp.bIsUsedByCategory(curCategory))
                        {
                            // Keep this in sync with this method in configure  Utils.addLayerStandardToTablePanel
                            curRowIndex++;
                            curCompIndex++;
                            // Only visibility changes; the hidden control keeps whatever text it
                            // already had.
                            Control c = tablePanel.GetControlFromPosition(columnIndex, curRowIndex);
                            c.Visible = false;
                            // hide the copy button as well
                            if (columnIndex == 3)
                            {
                                // In column 3 the button in column 2 of the same row copies into
                                // this control, so it is hidden together with it.
                                c = tablePanel.GetControlFromPosition(2, curRowIndex);
                                if (c != null && c is Button) c.Visible = false;
                            }
                            continue;
                        }


                        int curCompLen = curComp.getLength();
                        bool compIsOptional = curComp.isOptional();
                        bool compIsFixedSize = curComp.isFixedSize();
                        bool compIsOmittable = curComp.isOmittable();
                        string compDelimiter = curComp.getDelimiter();
                        if (compDelimiter == null) compDelimiter = "";
                        LayerStandard.context curContext = curComp.getContext();
                        LayerStandard.values curValType = curComp.getValues();
                        string labelContent = compStack[curCompIndex];
                        // Dictionary.Add throws on a repeated component name. The catch at the end
                        // then stops the whole restore, skipping the colour row and the error
                        // report.
                        foundItemsMap.Add(curCompName, labelContent);
                        int len = lenStack[curCompIndex];
                        // bCompIsUsed decides whether an omittable component shows the missing
                        // marker instead of a value.
                        bool bCompIsUsed = len > 0;
                        string fixedComponentValue = "";
                        switch (curContext)
                        {
                            // The text shown comes from the first cell of the first row of the
                            // component's values table, passed through getCorrectLayerName. With
                            // no table, or an empty one, getCorrectLayerName receives the empty
                            // string. The decomposed piece of layerName is ignored for constants.
                            case LayerStandard.context.Constant:
                                {
                                    curRowIndex++;
                                    Control c = tablePanel.GetControlFromPosition(columnIndex, curRowIndex);
                                    if (c != null)
                                    {

                                        // Get the constant value as stored in the component values table.
                                        DataTable dt = lstd.getComponentValuesTable(curCompName);
                                        if (dt != null)
                                        {
                                            if (dt.Rows.Count > 0 && dt.Columns.Count > 0)
                                            {
                                                DataRow row = dt.Rows[0];
                                                if (row != null && row[0] != null)
                                                {
                                                    fixedComponentValue = row[0].ToString();
                                                }
                                            }
                                        }

                                        c.Enabled = true;
                                        c.Text = curComp.getCorrectLayerName(fixedComponentValue);
                                    }
                                }
                                break;
                            case LayerStandard.context.UserDefinedPerCategory:
                                {
                                    curRowIndex++;
                                    // Automatic components and constant-valued ones get no filling
                                    // here. The row still advances, but curCompIndex must be
                                    // bumped by hand because continue skips the increment at the
                                    // end of the loop.
                                    if (compIsAutomatic || curValType == LayerStandard.values.Constant)
                                    {
                                        curCompIndex++;
                                        continue;
                                    }
                                    if (columnIndex == 3)
                                    {
                                    }
                                    else
                                    {
                                        Control c = tablePanel.GetControlFromPosition(columnIndex, curRowIndex);
                                        // A control hidden earlier for another category becomes
                                        // visible again once this category uses the component.
                                        if (c != null && !c.Visible)
                                        {
                                            c.Visible = true; if (columnIndex == 3)
                                            {
                                                c = tablePanel.GetControlFromPosition(2, curRowIndex);
                                                if (c != null && c is Button) c.Visible = true;
                                            }
                                        }

                                        if (c is ComboBox)
                                        {
                                            ComboBox cbBox = (ComboBox)c;
                                            cbBox.Enabled = true;
                                            // An omittable component absent from layerName shows
                                            // the textMissing marker rather than a blank choice.
                                            if (compIsOmittable && !bCompIsUsed) cbBox.Text = textMissing;
                                            else
                                            {
                                                // selectComboBoxItem clears the selection when no
                                                // item value matches, so the combo is never left on
                                                // a stale item.
                                                bool ret = selectComboBoxItem(cbBox, labelContent);
                                                // keep non legal values, but not if they are emtpy or missing in an omittable comp
                                                if (ret == false && isEmptyLayer == false)
                                                {
                                                    noneLegalMap.Add(curCompName, labelContent.Length == 0 ? rm.GetString("EMPTY_STRING", curCulture) : labelContent);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Text controls accept any text, so no legality check
                                            // is made and nothing is recorded in noneLegalMap.
                                            c.Enabled = true;
                                            c.Text = labelContent;
                                            if (c != null && !c.Visible) c.Visible = true;
                                        }
                                    }
                                }
                                break;
                            case LayerStandard.context.UserDefinedPerCategoryAndRepresentation:
                                {
                                    curRowIndex++;
                                    // Same skip as the per-category case: curCompIndex is advanced
                                    // by hand before continue.
                                    if (compIsAutomatic || curValType == LayerStandard.values.Constant)
                                    {
                                        curCompIndex++;
                                        continue;
                                    }

                                    Control c = tablePanel.GetControlFromPosition(columnIndex, curRowIndex);

                                    // Unlike the per-category case, a value matching no item is
                                    // not recorded. It never reaches the error message, and the
                                    // combo simply ends up with no selection.
                                    if (c is ComboBox)
                                    {
                                        ComboBox cbBox = (ComboBox)c;
                                        cbBox.Enabled = true;
                                        if (compIsOmittable && !bCompIsUsed) cbBox.Text = textMissing;
                                        else
                                            selectComboBoxItem(cbBox, labelContent);
                                    }
                                    else
                                    {
                                        c.Enabled = true;
                                        c.Text = labelContent;
                                    }
                                    // Visibility is restored after filling. For column 3 the copy
                                    // button in column 2 is shown again as well.
                                    if (c != null && !c.Visible)
                                    {
                                        c.Visible = true; if (columnIndex == 3)
                                        {
                                            c = tablePanel.GetControlFromPosition(2, curRowIndex);
                                            if (c != null && c is Button) c.Visible = true;
                                        }

                                    }

                                }
                                break;
                            default:
                                {
                                    curRowIndex++;
                                    Control c = tablePanel.GetControlFromPosition(columnIndex, curRowIndex);
                                    // Any other context shows the component's wildcard form, not
                                    // the decomposed piece of layerName.
                                    string wildCard = curComp.getWildcardLayerName();
                                    c.Enabled = true;
                                    c.Text = wildCard;
                                }
                                break;
                        }
                        // Shared advance for every case that leaves the switch through break.
                        curCompIndex++;
                    }

                    // The colour is written as decimal text into the second-to-last row, while the
                    // last row holds the name composed by constructLayerName. For example, with
                    // RowCount 8 the colour goes to row 6, the name to row 7, and components use
                    // rows 1 to 5.
                    Control cLayerCol = tablePanel.GetControlFromPosition(columnIndex, (tablePanel.RowCount - 2));
                    cLayerCol.Text = colorIndex.ToString();

                    // Category-irrelevant components are absent from the report because they are
                    // skipped before foundItemsMap.Add. Automatic and constant components do
                    // appear, with status OK.
                    if (noneLegalMap.Count > 0)
                    {
                        // layerName is passed as format argument 0 of the localized
                        // LAYER_RESTORE_ERR text. Fixed explanation texts follow the per-component
                        // lines.
                        string error = String.Format(rm.GetString("LAYER_RESTORE_ERR", curCulture), layerName);
                        error = $"{error}\n\n";
                        foreach (KeyValuePair<string, string> kvError in foundItemsMap)
                        {
                            error += kvError.Key + ": ";
                            if (noneLegalMap.ContainsKey(kvError.Key))
                            {
                                error += noneLegalMap[kvError.Key] + ", " + rm.GetString("TEXT_STATUS_ERROR", curCulture);
                            }
                            else
                            {
                                error += kvError.Value + ", " + rm.GetString("TEXT_STATUS_OK", curCulture);
                            }
                            error += "\n";
                        }
                        error += "\n";
                        error += rm.GetString("LAYER_RESTORE_ERR_EXPLANATION", curCulture);
                        error += "\n\n";
                        error += rm.GetString("LAYER_RESTORE_ERR_EXPLANATION_1", curCulture);
                        error += "\n";
                        error += rm.GetString("LAYER_RESTORE_ERR_EXPLANATION_2", curCulture);
                        error += "\n";
                        error += rm.GetString("LAYER_RESTORE_ERR_EXPLANATION_3", curCulture);
                        MessageBox.Show(error);
                    }
                }
                catch (System.Exception e)
                {
                    // The exception is swallowed: its message only goes into a local, and nothing
                    // is shown to the user.
                    string msg = e.Message;
                }
            }
        }

        /// <summary>
        /// Reads the column's controls into two parallel lists, one entry per lstd component, and
        /// lets the layer standard compose the name. The result is written into the TextBox in the
        /// table's last row. Each lenStack entry is a code rather than a character count: 0 for an
        /// empty or unused component, 1 for a value, and 2 for a text value made only of '?'
        /// characters. The method returns at once while doConstructLayerName is false.
        /// </summary>
        private void constructLayerName(int columnIndex, ref TableLayoutPanel tablePanel)
        {
            string layerCol = "";
            string labelContent = "";
            // missing is the localized OMITTABLE_COMP text. A control showing it counts as an
            // empty component.
            string missing = rm.GetString("OMITTABLE_COMP", curCulture);
            bool omitable;
            int numRows = lstd.getComponentsCount();
            List<string> compStack = new List<string>();
            List<int> lenStack = new List<int>();

            if (doConstructLayerName == false) return;
            if (lstd != null)
            {
                int curRowIndex = 0;
                foreach (LayerStandardComponent curComp in lstd)
                {
                    var catInfo = lstd.getCategoryInfo_Component(curComp.getComponentName());
                    if (catInfo == null) catInfo = new CategoryInfo_Components();

                    // Same category filter as reconstructColumnFromLayerInfo. Skipped components
                    // still push an empty entry with code 0, so list positions stay aligned with
                    // lstd order, and the row counter still advances.
                    if (curCategory != null && catInfo.AllCategories == false && !curComp.bIsUsedByCategory(curCategory))
                    {
                        compStack.Add("");
                        lenStack.Add(0);
                        curRowIndex++;
                        continue;
                    }

                    // Component rows start at 1, so the k-th component, counting from 0, is read
                    // from row k + 1.
                    Control c = tablePanel.GetControlFromPosition(columnIndex, curRowIndex + 1);
                    if (c is ComboBox)
                    {
                        ComboBox cbBox = (ComboBox)c;
                        if (cbBox != null) labelContent = cbBox.Text;
                        else labelContent = "";

                        // Remove the "custom" entry, if present.
                        // Keep this in sync with the same code in Utils.addComboBoxToTablePanel our version here
                        // needs to work with multiple comboboxes due to the delimiter
                        int splitIndex = labelContent.IndexOf('|');
                        // Only the part before the first '|' is kept. For example, "WALL|custom"
                        // becomes "WALL", while text without '|' is kept whole.
                        if (splitIndex != -1)
                        {
                            labelContent = labelContent.Substring(0, splitIndex);

                        }


                        if (curComp.isOmittable())
                        {
                            // For omittable components only SelectedIndex above 0 counts as a
                            // chosen value. Examples: index 3 with "WALL" gives "WALL" with code
                            // 1; index 0 showing the missing text gives "" with code 0; index 0
                            // with other text keeps that text but still gets code 0.
                            omitable = (cbBox.SelectedIndex > 0);
                            if (omitable)
                            {
                                compStack.Add(labelContent);
                            }
                            else
                            {
                                if (labelContent.CompareTo(missing) == 0) labelContent = string.Empty;
                                compStack.Add(labelContent);
                            }
                            if (omitable && labelContent.Length > 0) lenStack.Add(1); else lenStack.Add(0);
                        }
                        else
                        {
                            // For other components any selection counts. With no selection (-1)
                            // the entry is empty with code 0, even if the box shows some text.
                            omitable = (cbBox.SelectedIndex == -1 ? false : true);
                            compStack.Add(omitable ? labelContent : string.Empty);
                            if (omitable && labelContent.Length > 0 )
                            { 
                                lenStack.Add(1);
                            }
                            else
                            {
                                lenStack.Add(0);
                            }

                        }
                    }
                    else
                    {
                        // The cell must hold a ComboBox or a TextBox, because any other control
                        // type makes this cast throw.
                        TextBox txtBox = (TextBox)c;
                        if (txtBox != null) labelContent = txtBox.Text;
                        else labelContent = "";

                        if (curComp.isOmittable() && labelContent.CompareTo(missing) == 0) labelContent = String.Empty;
                        if (labelContent.Length > 0)
                        {
                            // A value made only of '?' gets code 2, and any other non-empty value
                            // gets code 1. For example, "???" gives 2 and "A?" gives 1.
                            bool hasOnlyQuestionMarks = true;
                            foreach (char chr in labelContent)
                            {
                                if (chr != '?')
                                {
                                    hasOnlyQuestionMarks = false;
                                    break;
                                }
                            }
                            if (hasOnlyQuestionMarks) lenStack.Add(2); else lenStack.Add(1);
                            compStack.Add(labelContent);
                        }
                        else
                        {
                            lenStack.Add(0);
                            compStack.Add(string.Empty);
                        }
                    }


                    curRowIndex++;
                }
                // The composed name replaces the text of the last row, which must be a TextBox for
                // the cast below.
                layerCol = lstd.composeLayerName(compStack, lenStack,curCategory);
                int rowIndex = tablePanel.RowCount - 1;
                TextBox label = (TextBox)tablePanel.GetControlFromPosition(columnIndex, rowIndex);
                label.Text = layerCol;
            }
        }

        /// <summary>
        /// Copies each row of column 1 into column 3 of tableLayersProjection, from row 1 through
        /// the colour row. The RowCount - 1 bound leaves out the composed-name row. Combo values
        /// are transferred by item value rather than displayed text, so the target selects the item
        /// with the same value even if its description differs.
        /// </summary>
        private void btn_copyAllLayerSettings(object sender, EventArgs e)
        {
            ComboBox tb;
            for (int i = 1; i < tableLayersProjection.RowCount - 1; i++)
            {
                Control c = tableLayersProjection.GetControlFromPosition(1, i);
                Control d = tableLayersProjection.GetControlFromPosition(3, i);
                if (c is ComboBox)
                {
                    if (d is ComboBox)
                    {
                        string val = c.Text;
                        // When the source has a ComboBoxItem selected, its value replaces the
                        // displayed text. Otherwise the display text is used as the value to
                        // match.
                        var cbItem = ((ComboBox)c).SelectedItem;
                        if (cbItem != null && cbItem is ComboBoxItem)
                        {
                            val = ((ComboBoxItem)cbItem).getVal();
                        }
                        // The missing marker is not an item value, so it is set as text instead of
                        // being selected. Any other value goes through selectComboBoxItem, which
                        // clears the target when nothing matches.
                        if (val.CompareTo(textMissing) == 0)
                        {
                            tb = (ComboBox)d;
                            if (tb != null) tb.Text = textMissing;
                        }
                        else selectComboBoxItem((ComboBox)d, val);
                    }
                    else d.Text = (c != null && c.Text != null) ? c.Text : "";
                }
                else
                {
                    // Non-combo sources, such as text boxes and the colour row, are copied as
                    // plain text. Empty cells in column 3 are skipped.
                    if (d != null) d.Text = (c != null && c.Text != null) ? c.Text : "";
                }
            }
        }

        /// <summary>
        /// Per-row copy button handler: the button's own row picks which column-1 control is copied
        /// to column 3, using the same value-based rules as btn_copyAllLayerSettings. Column 1 of
        /// that row must be a ComboBox or empty, because it is cast directly.
        /// </summary>
        private void btn_copyLayerSettingComboBox(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            var buttonRow = tableLayersProjection.GetRow(btn);

            var sourceCombo = (ComboBox)tableLayersProjection.GetControlFromPosition(1, buttonRow);
            var c = tableLayersProjection.GetControlFromPosition(3, buttonRow);
            if (c != null)
            {
                if (c is ComboBox)
                {
                    if (sourceCombo !=null)
                    {
                        string val = sourceCombo.Text;
                        var obj = sourceCombo.SelectedItem;
                        if (obj!=null && obj is ComboBoxItem) {
                            val = ((ComboBoxItem)obj).getVal();
                        }
                        if (val.CompareTo(textMissing) == 0)
                        {
                            var tb = (ComboBox)c;
                            if (tb != null) tb.Text = textMissing;
                        }
                        else
                        {
                            selectComboBoxItem((ComboBox)c, val);
                        }
                    }
                }
                else
                {
                    // A target that is not a combo gets the source combo's display text, or ""
                    // when there is no source.
                    c.Text = (sourceCombo != null && sourceCombo.Text != null) ? sourceCombo.Text : "";
                }
            }
        }

        /// <summary>
        /// Sets the combobox corresponding to the specified text if
        /// that text is represented among the combobox's items.
        /// </summary>
        /// <param name="cb">the combobox</param>
        /// <param name="text">the selected item of the combobox</param>
        /// <returns>True if the combobox could be set to the specified text, false otherwise</returns>
        private bool selectComboBoxItem(ComboBox cb, string text)
        {
            // Select first matching combobox item
            bool bFoundItem = false;
            foreach (object cbItem in cb.Items)
            {
                if (cbItem != null && cbItem is ComboBoxItem)
                {
                    ComboBoxItem cbHelper = (ComboBoxItem)cbItem;
                    // Matching is exact and case-sensitive against the item value, not its
                    // description, and the first match wins. Items that are not ComboBoxItem are
                    // ignored.
                    if (cbHelper.getVal().Equals(text))
                    {
                        cb.SelectedItem = cbHelper;
                        bFoundItem = true;
                        break;
                    }
                }
            }

            if (!bFoundItem)
            {
                // Clearing on failure stops an earlier selection from surviving a failed lookup,
                // which callers rely on when they report non-legal values.
                cb.SelectedItem = null;
            }

            return bFoundItem;
        }

        /// <summary>
        /// Text-change handler for a column-1 control. It recomposes the layer name from column 1
        /// first, refreshes dependent lists when this component drives one, and then mirrors the
        /// text into column 3. componentIndex is row - 1, so a control in row 4 is component 3.
        /// bHasDependantContextDict must contain that key, or the indexer throws.
        /// </summary>
        private void projectionFixedTextChanged(object sender, System.EventArgs e)
        {
            constructLayerName(1, ref tableLayersProjection);
            int rowIndex = tableLayersProjection.GetRow((Control)sender);

            Control sourceCombo = tableLayersProjection.GetControlFromPosition(1, rowIndex);
            Control destinationCombo = tableLayersProjection.GetControlFromPosition(3, rowIndex);

            int componentIndex = rowIndex - 1;
            bool bHasDependantContext = bHasDependantContextDict[componentIndex];
            if (bHasDependantContext)
            {

                // The dependent lists are rebuilt from the new text of this component in column 1.
                updateContextDependantList(sourceCombo.Text, componentIndex, 1);
            }
            if (destinationCombo != null) destinationCombo.Text = (sourceCombo != null && sourceCombo.Text != null) ? sourceCombo.Text : "";
        }

        /// <summary>
        /// Per-row copy of a column-1 TextBox into column 3. Both cells must hold a TextBox or be
        /// empty, because both are cast directly.
        /// </summary>
        private void btn_copyLayerSettingTextBox(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            var buttonRow = tableLayersProjection.GetRow(btn);
            var sourceCombo = (TextBox)tableLayersProjection.GetControlFromPosition(1, buttonRow);
            var destinationCombo = (TextBox)tableLayersProjection.GetControlFromPosition(3, buttonRow);
            if (destinationCombo != null) destinationCombo.Text = (sourceCombo != null && sourceCombo.Text != null) ? sourceCombo.Text : "";
        }

        /// <summary>
        /// AutoSize lets the label take the width of its text instead of a fixed size in the cell.
        /// </summary>
        private Label addLabel(string text, int colIndex, int rowIndex, ref TableLayoutPanel tablePanel)
        {
            var newLabel = new Label();
            newLabel.Text = text;
            newLabel.AutoSize = true;

            tablePanel.Controls.Add(newLabel, colIndex, rowIndex);
            return newLabel;
        }

        /// <summary>
        /// Dock Fill stretches the box across its table cell, and readOnly blocks typing while
        /// still allowing code to set Text.
        /// </summary>
        private TextBox addTextBox(string text, int colIndex, int rowIndex, bool readOnly, ref TableLayoutPanel tablePanel)
        {
            var newTextBox = new TextBox();
            newTextBox.Text = text;
            newTextBox.ReadOnly = readOnly;
            newTextBox.Dock = DockStyle.Fill;

            tablePanel.Controls.Add(newTextBox, colIndex, rowIndex);
            return newTextBox;
        }

        private Button addButton(string btnText, int colIndex, int rowIndex, ref TableLayoutPanel tablePanel)
        {
            var newButton = new Button();
            newButton.Text = btnText;

            tablePanel.Controls.Add(newButton, colIndex, rowIndex);
            return newButton;
        }

        // adds a drop down combobox to the given table panel, populated with ComboBoxItems built from the value and description columns of the provided data table
        private ComboBox addComboBox(ref DataTable validValues, int colIndex, int rowIndex, Type enumType, Object value, Object desc, ref TableLayoutPanel tablePanel)
        {
            var newComboBox = new ComboBox();
            newComboBox.Dock = DockStyle.Fill;
            newComboBox.Font = layerFont;
            // DropDownList forbids typed text, so the user can only pick one of the listed items.
            newComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

            foreach (System.Data.DataRow row in validValues.Rows)
            {
                // value and desc are members of enumType whose names are used as column names. For
                // example, enumType LayerAssignment.cols with LayerAssignment.cols.Layer reads the
                // column "Layer", and a name missing from the table throws. valId becomes the item
                // value that selectComboBoxItem later matches.
                string valId = row[Enum.GetName(enumType, value)].ToString();
                string valDesc = row[Enum.GetName(enumType, desc)].ToString();
                newComboBox.Items.Add(new ComboBoxItem(valId, valDesc));
            }

            tablePanel.Controls.Add(newComboBox, colIndex, rowIndex);

            return newComboBox;
        }

        /// <summary>
        /// Rebuilds treeLayer from the layer assignment table and the document's categories, under
        /// three root nodes indexed by categoryType 0, 1 and 2. Table rows become assigned nodes,
        /// placed at top level or under their parent's node. Revit sub-categories of listed
        /// top-level categories, and categories absent from the table, become unassigned nodes.
        /// treeNodeToDataRow links each node made from a row back to that row, and the whole tree
        /// is sorted at the end.
        /// </summary>
        private void createCategoryTree(ref DataTable layerAssignmentTable)
        {
            // The dictionary is replaced rather than cleared, so links to the old nodes are
            // dropped along with them.
            treeNodeToDataRow = new Dictionary<TreeNode, DataRow>();


            string nameCategory = "";
            string nameCategoryParent = "";

            treeLayer.Nodes.Clear();
            treeLayer.ShowLines = true;

            bool isTopLevelCategory;
            TreeNode[] catTypeNodes = new TreeNode[]{   new TreeNode(rm.GetString("CAT_TYPE_MODEL", curCulture)),
                                                    new TreeNode(rm.GetString("CAT_TYPE_ANNOTATION", curCulture)),
                                                    new TreeNode(rm.GetString("CAT_TYPE_ANAYTICAL", curCulture))};

            foreach (TreeNode cur in catTypeNodes) treeLayer.Nodes.Add(cur);

            // map finds a top-level node by display name so sub-category rows can attach to it.
            // The first node with a given name wins.
            Dictionary<string, TreeNode> map = new Dictionary<string, TreeNode>();

            layerInfoStruct curParent = null;

            // Avoid inserting a top level category multiple times (e.g. when it is also encoded as a sub-category)
            List<int> catIDsEncoded = new List<int>();

            // If a category is inserted as a top and sub level category at the same time, we will display the sub-category at the top level icon
            Dictionary<int, int> catIDToLayerAssignmentRow = new Dictionary<int, int>();
            // First pass: catIDToLayerAssignmentRow keeps the first row of each catID. Below it is
            // used only as a membership test, to leave out Revit sub-categories that have a row of
            // their own.
            for (int i = 0; i < layerAssignmentTable.Rows.Count; i++)
            {
                DataRow curRow = layerAssignmentTable.Rows[i];
                int catID = (int)(curRow[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.CatID)]);
                if (catIDToLayerAssignmentRow.ContainsKey(catID))
                {
                    // Do not overwrite main categories with duplicated categories further down the tree as sub-category
                    continue;
                }
                catIDToLayerAssignmentRow.Add(catID, i);
            }

            // do top level categories (these are decisive because sub categories follow their color settings
            foreach (DataRow curRow in layerAssignmentTable.Rows)
            {
                int catID = (int)(curRow[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.CatID)]);
                int specialType = (int)(curRow[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.SpecialType)]);
                int categoryType = (int)(curRow[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.CategoryType)]);
                int col = (int)(curRow[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.Color)]);
                int colSec = (int)(curRow[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.ColorSec)]);
                string curLayer = curRow[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.Layer)].ToString();
                string curLayerSec = curRow[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.LayerSec)].ToString();
                // Guard agains incomplete rows in the spreadsheet, this could happen when a user deletes all content of a row using delete key
                if (categoryType < 0)
                {
                }
                else if (categoryType >= catTypeNodes.Length)
                {

                }
                else
                {

                    // Some categories type don't make sense anymore, categories that don't exists due to revit go update. Removed them so we don't write them out anymore
                    // in the spreadsheet and show them in the user settings dialog
                    if (categoriesToSkip.Contains(catID)) continue;

                    Autodesk.Revit.DB.Category curCategory;
                    try
                    {
                        // The indexer throws for a category the document does not list; the catch
                        // skips that row.
                        curCategory = categories[(Autodesk.Revit.DB.BuiltInCategory)catID];
                    }
                    catch // category might not be listed i.e for elevation viewport
                    {
                        continue;
                    }

                    if (curCategory == null) continue;

                    // The ID is recorded before placement, so Revit sub-categories with this ID
                    // are not added again as unassigned children and the final category loop skips
                    // it.
                    catIDsEncoded.Add(catID);

                    // Category ID -2000011 is always placed at the top level and named by
                    // specialType: -1 uses the Revit name, and 1 to 4 use a localized SPECIAL_TYPE
                    // text.
                    if (catID == -2000011)
                    {
                        isTopLevelCategory = true;
                        switch (specialType)
                        {
                            case -1: nameCategory = curCategory.Name; break;
                            case 1: nameCategory = rm.GetString("SPECIAL_TYPE1", curCulture); break;
                            case 2: nameCategory = rm.GetString("SPECIAL_TYPE2", curCulture); break;
                            case 3: nameCategory = rm.GetString("SPECIAL_TYPE3", curCulture); break;
                            case 4: nameCategory = rm.GetString("SPECIAL_TYPE4", curCulture); break;
                        }
                    }
                    else
                    {
                        isTopLevelCategory = (curCategory.Parent == null);
                        if (isTopLevelCategory)
                        {
                            nameCategory = curCategory.Name;
                        }
                        else
                        {
                            nameCategoryParent = curCategory.Parent.Name;
                            nameCategory = curCategory.Name;
                        }
                    }

                    layerInfoStruct curLayerInfo = new layerInfoStruct();
                    curLayerInfo.bLayerAssigned = true;
                    curLayerInfo.catId = catID;
                    curLayerInfo.col = col;
                    curLayerInfo.colSec = colSec;
                    curLayerInfo.Layer = curLayer;
                    curLayerInfo.LayerSec = curLayerSec;
                    curLayerInfo.specialType = specialType;
                    curLayerInfo.categoryType = categoryType;
                    curLayerInfo.category = curCategory;

                    // Handle reference planes categories that are assigned to the annotations category tree:
                    int curCategoryTypeRevit = (int)curCategory.CategoryType;
                    // When the Revit category type maps to a different tree type than the row's,
                    // only the stored categoryType changes, and the node still goes under the
                    // row's root. For example, a row of type 1 whose Revit type maps to 0 stays
                    // under root 1, but updateAssignmentTable writes it back with type 0.
                    if (category_CategoryTypeToLayerTable_CategoryType.ContainsKey(curCategoryTypeRevit))
                    {
                        if (category_CategoryTypeToLayerTable_CategoryType[curCategoryTypeRevit] != categoryType)
                        {
                            curLayerInfo.categoryType = category_CategoryTypeToLayerTable_CategoryType[curCategoryTypeRevit];
                        }
                    }

                    // Top level category
                    if (isTopLevelCategory)
                    {
                        TreeNode curNode = new TreeNode(nameCategory);
                        curNode.Tag = curLayerInfo;

                        treeNodeToDataRow.Add(curNode, curRow);

                        // categoryType was range-checked to 0..2 above, so the root index is
                        // valid.
                        catTypeNodes[categoryType].Nodes.Add(curNode);
                        if (map.ContainsKey(nameCategory) == false) map.Add(nameCategory, curNode);
                        curLayerInfo.parent = null;
                        // curParent becomes the layer info of the most recent top-level row. It is
                        // set as the parent of every sub-category row that follows, whichever node
                        // that row attaches under.
                        curParent = curLayerInfo;

                        CategoryNameMap cm = curCategory.SubCategories;
                        CategoryNameMapIterator iter = cm.ForwardIterator();

                        // Revit sub-categories without their own row become unassigned children
                        // with blank layers and zero colours. Those already encoded, skipped, or
                        // present anywhere in the table are left out, so the row's own node
                        // represents them instead.
                        while (iter.MoveNext())
                        {
                            Autodesk.Revit.DB.Category subcat = (Autodesk.Revit.DB.Category)iter.Current;

                            // Has this category been already inserted in this tree?
                            if (catIDsEncoded.Contains(RevitCompat.ElementIdExtensions.GetInt(subcat.Id)))
                            {
                                continue;
                            }

                            if (categoriesToSkip.Contains(RevitCompat.ElementIdExtensions.GetInt(subcat.Id))) continue;

                            // Careful with this, the parent category (aka this one) might also be in the spreadsheet already
                            // in which case we don't want to display that sub-category but the parent category instead
                            if (catIDToLayerAssignmentRow.ContainsKey(RevitCompat.ElementIdExtensions.GetInt(subcat.Id))) continue;

                            TreeNode curNodeSubCat = new TreeNode(subcat.Name);
                            layerInfoStruct curLayerInfoSub = new layerInfoStruct();
                            curLayerInfoSub.bLayerAssigned = false;
                            curLayerInfoSub.catId = RevitCompat.ElementIdExtensions.GetInt(subcat.Id);
                            curLayerInfoSub.col = 0;
                            curLayerInfoSub.colSec = 0;
                            curLayerInfoSub.Layer = "";
                            curLayerInfoSub.LayerSec = "";
                            curLayerInfoSub.specialType = -1;
                            curLayerInfoSub.categoryType = categoryType;
                            curLayerInfoSub.category = curCategory;
                            curNodeSubCat.Tag = curLayerInfoSub;
                            curNode.Nodes.Add(curNodeSubCat);
                            // Marking the ID keeps later rows and the final loop from inserting
                            // this sub-category again.
                            catIDsEncoded.Add(RevitCompat.ElementIdExtensions.GetInt(subcat.Id));
                        }
                    }
                    else // capture sub-categories
                    {
                        // Only top-level rows fill map in this loop. A sub-category row is
                        // therefore dropped unless its parent's top-level row came earlier in
                        // table order.
                        if (map.ContainsKey(nameCategoryParent) == false) continue;
                        TreeNode curNode = new TreeNode(nameCategory);
                        map[nameCategoryParent].Nodes.Add(curNode);
                        curNode.Tag = curLayerInfo;
                        // Only nodes made from a table row enter treeNodeToDataRow; generated
                        // unassigned nodes do not.
                        treeNodeToDataRow.Add(curNode, curRow);
                        curLayerInfo.parent = curParent;
                    }
                }
            }
            // category list
            foreach (Autodesk.Revit.DB.Category cat in categories)
            {
                // Third pass: top-level built-in categories with no table row are added as
                // unassigned nodes, with their sub-categories as unassigned children.
                int iCategoryId = RevitCompat.ElementIdExtensions.GetInt(cat.Id);
                if (catIDsEncoded.Contains(iCategoryId)) continue;
                if (cat.Parent != null) continue;

                // Skip categories with positive IDs, only built-in categories have negative IDs
                if (iCategoryId > 0) continue;

                if (categoriesToSkip.Contains(iCategoryId)) continue;

                CategoryNameMap cm = cat.SubCategories;
                CategoryNameMapIterator iter = cm.ForwardIterator();

                int curCategoryType = (int)cat.CategoryType;
                // Prevent inserting a new row in the UI table for an unused category. This ignores categories that
                // cannot be linked or exported such as the generic model category
                if (!category_CategoryTypeToLayerTable_CategoryType.ContainsKey(curCategoryType))
                {
                    continue;
                }

                // From here curCategoryType is the tree type from the mapping, not Revit's own
                // category type value.
                curCategoryType = category_CategoryTypeToLayerTable_CategoryType[curCategoryType];

                // top level category
                isTopLevelCategory = (cat.Parent == null);
                if (isTopLevelCategory)
                {
                    nameCategory = cat.Name;
                }
                else
                {
                    nameCategoryParent = cat.Parent.Name;
                    nameCategory = cat.Name;
                }

                TreeNode curNodeMissingCategory = new TreeNode(nameCategory);

                layerInfoStruct curLayerInfo = new layerInfoStruct();
                curLayerInfo.bLayerAssigned = false;
                curLayerInfo.catId = iCategoryId;
                curLayerInfo.col = 0;
                curLayerInfo.colSec = 0;
                curLayerInfo.Layer = "";
                curLayerInfo.LayerSec = "";
                curLayerInfo.specialType = -1;
                curLayerInfo.categoryType = curCategoryType;
                curLayerInfo.category = cat;
                curNodeMissingCategory.Tag = curLayerInfo;

                // A mapped type outside 0..2 has no root node. It is reported in a message box and
                // the node is not attached to the tree, though its sub-categories are still built
                // under the detached node.
                if (curCategoryType < 0 || curCategoryType > 2)
                {
                    MessageBox.Show("CategoryType: " + curCategoryType.ToString());
                }
                else
                {
                    catTypeNodes[curCategoryType].Nodes.Add(curNodeMissingCategory);
                }
                if (map.ContainsKey(nameCategory) == false)
                    map.Add(nameCategory, curNodeMissingCategory);
                while (iter.MoveNext())
                {
                    Autodesk.Revit.DB.Category subcat = (Autodesk.Revit.DB.Category)iter.Current;
                    if (catIDsEncoded.Contains(RevitCompat.ElementIdExtensions.GetInt(subcat.Id)))
                    {
                        continue;
                    }
                    if (categoriesToSkip.Contains(RevitCompat.ElementIdExtensions.GetInt(subcat.Id))) continue;
                    TreeNode curNode = new TreeNode(subcat.Name);
                    layerInfoStruct curLayerInfoSub = new layerInfoStruct();
                    curLayerInfoSub.bLayerAssigned = false;
                    curLayerInfoSub.catId = RevitCompat.ElementIdExtensions.GetInt(subcat.Id);
                    curLayerInfoSub.col = 0;
                    curLayerInfoSub.colSec = 0;
                    curLayerInfoSub.Layer = "";
                    curLayerInfoSub.LayerSec = "";
                    curLayerInfoSub.specialType = -1;
                    curLayerInfoSub.categoryType = curCategoryType;
                    curLayerInfoSub.category = subcat;
                    curNode.Tag = curLayerInfoSub;
                    curNodeMissingCategory.Nodes.Add(curNode);
                }
            }
            // TreeView.Sort without a custom sorter orders nodes by their text at every level, so
            // the insertion order above does not affect the display.
            treeLayer.Sort();
        }

        /// <summary>
        /// Fills three lookups from the assignment table: layer to category name, category name to
        /// layer, and category name to colour. Only rows for top-level categories, plus category ID
        /// -2000011 named by specialType, with a non-empty name count, and for every key the first
        /// row wins. The dictionaries are added to and never cleared here, so entries from an
        /// earlier call remain.
        /// </summary>
        private void createLayerCatAssignments(ref DataTable layerAssignmentTable)
        {
            string nameCategory = "";
            bool isTopLevelCategory;

            foreach (DataRow curRow in layerAssignmentTable.Rows)
            {
                int catID = (int)(curRow[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.CatID)]);
                int specialType = (int)(curRow[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.SpecialType)]);
                int col = (int)(curRow[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.Color)]);
                string curLayer = curRow[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.Layer)].ToString();
                Autodesk.Revit.DB.Category curCategory;

                try
                {
                    curCategory = categories[(Autodesk.Revit.DB.BuiltInCategory)catID];
                }
                catch // category might not be listed i.e for elevation viewport
                {
                    continue;
                }
                if (curCategory == null) continue;

                if (catID == -2000011)
                {
                    isTopLevelCategory = true;
                    switch (specialType)
                    {
                        case -1: nameCategory = curCategory.Name; break;
                        case 1: nameCategory = rm.GetString("SPECIAL_TYPE1", curCulture); break;
                        case 2: nameCategory = rm.GetString("SPECIAL_TYPE2", curCulture); break;
                        case 3: nameCategory = rm.GetString("SPECIAL_TYPE3", curCulture); break;
                        case 4: nameCategory = rm.GetString("SPECIAL_TYPE4", curCulture); break;
                    }
                }
                else
                {
                    isTopLevelCategory = (curCategory.Parent == null);
                    if (isTopLevelCategory==false) continue;

                    nameCategory = curCategory.Name;
                    if (nameCategory.Length == 0) continue;
                }
                if (dictLayerToCat.ContainsKey(curLayer) == false) dictLayerToCat.Add(curLayer, nameCategory);
                // dictCatToCol is filled under the same condition as dictCatToLayer, so within
                // this method a category takes its layer and its colour from the same row.
                if (dictCatToLayer.ContainsKey(nameCategory) == false)
                {
                    dictCatToLayer.Add(nameCategory, curLayer);
                    dictCatToCol.Add(nameCategory, col);
                }
            }
        }

        private void dgvLayers_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Changes raised while bInInit is set are ignored, so loading values does not enable
            // Apply; any later edit enables it.
            if (bInInit == true) return;
            butApply.Enabled = true;
        }
        private bool check_tabLayerGeneral()
        {
            // Always reports true; no condition is checked for this tab.
            bool isOkay = true;
            return isOkay;
        }
        /// <summary>
        /// Replaces the rows of the assignment table with one row per assigned tree node, in
        /// depth-first tree order, then writes the assignment file. Apply is disabled only when the
        /// write reports success, so after a failed write the user can press it again.
        /// </summary>
        private void update_tabLayerGeneral()
        {
            // to save performance, work on datatable
            LayerAssignment curLa = curSetting.getLayerAssignment();
            DataTable table = curLa.getDataTable();
            // Rows are cleared first, so a category that is no longer assigned in the tree loses
            // its former row.
            table.Rows.Clear();

            foreach (TreeNode aNode in treeLayer.Nodes)
            {
                updateAssignmentTable(ref table, aNode);
            }
            if (curSetting.writeLayerAssignmentFile())
            {
                butApply.Enabled = false;
            }
        }
        /// <summary>
        /// Pre-order walk: a node tagged with an assigned layerInfoStruct adds one row, then its
        /// children are visited. Root nodes carry no tag and unassigned nodes add nothing, but
        /// their children are still visited, so assigned sub-categories under an unassigned parent
        /// are kept.
        /// </summary>
        private void updateAssignmentTable(ref DataTable dt, TreeNode node)
        {
            if (node.Tag != null && node.Tag is layerInfoStruct)
            {
                layerInfoStruct info = (layerInfoStruct)node.Tag;
                if (info.bLayerAssigned)
                {
                    DataRow row2 = dt.NewRow();
                    row2[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.CategoryType)] = info.categoryType;
                    row2[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.CatID)] = info.catId;
                    row2[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.Color)] = info.col;
                    row2[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.ColorSec)] = info.colSec;
                    row2[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.Layer)] = info.Layer;
                    row2[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.LayerSec)] = info.LayerSec;
                    row2[Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.SpecialType)] = info.specialType;
                    dt.Rows.Add(row2);
                }
            }

            foreach (TreeNode child in node.Nodes)
            {
                updateAssignmentTable(ref dt, child);
            }
        }

        /// <summary>
        /// Enables Apply as soon as checkMod_treeNode reports a change under any root node,
        /// stopping at the first one. Apply is disabled when no root reports a change.
        /// </summary>
        private void checkMod_tabLayerGeneral()
        {
            foreach (TreeNode aNode in treeLayer.Nodes)
            {
                if (checkMod_treeNode(aNode))
                {
                    butApply.Enabled = true;
                    return;
                }
            }
            butApply.Enabled = false;
        }
    }
}
