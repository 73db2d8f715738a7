using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace RevitToDWG
{
    public partial class ExpConfig : Form
    {
        private void textLayerStandardName_TextChanged(object sender, EventArgs e)
        {
            if (bInInit) return;
            String newName = textLayerStandardName.Text;
            butLstdRename.Enabled = newName.CompareTo(comboLayerStandards.Text) != 0;
        }

        private void initializeLayerAssignmentTab()
        {
        }

        private void updateContextDependantList(String curContextName, int curComponentIndex, int iColumnIndex)
        {
            if (curContextName.Length == 0) return;
            // remove any pipe character (they are added for names already used in the current context)
            int iPipe = curContextName.IndexOf("|");
            if (iPipe != -1) curContextName = curContextName.Substring(0, iPipe);
            Control c = tableLayersProjection.GetControlFromPosition(iColumnIndex, curComponentIndex + 2);
            if (c == null) return;
            if (!(c is ComboBox))
            {
                c.Enabled = false;
                return;
            }
            ComboBox myCombo = c as ComboBox;
            if (myCombo == null)
            {
                c.Enabled = false;
                return;
            }

            myCombo.Items.Clear();

            LayerStandardComponent lstdComp = lstd.getComponent(curComponentIndex + 1);

            DataTable allRows = lstd.getComponentValuesTable(lstdComp.getComponentName());
            EnumerableRowCollection<DataRow> myEnum = allRows.AsEnumerable().Where(myRow => myRow.Field<String>("Context") == curContextName);

            if (lstdComp.isOmittable())
            {
                myCombo.Items.Insert(0, textMissing);
            }

            if (myEnum.Count() == 0)
            {
                c.Enabled = false;
                if (lstdComp.isOmittable()) myCombo.Text = textMissing;
                return;
            }

            for (int i = 0; i < myEnum.Count(); i++)
            {
                String myString = (String)myEnum.ElementAt(i)[1];
                String myCode = (String)myEnum.ElementAt(i)[2];
                ComboBoxItem myComboItem = new ComboBoxItem(myString, myCode);
                myCombo.Items.Add(myComboItem);
            }

            myCombo.Enabled = true;
            if (lstdComp.isOmittable())
            {
                myCombo.Text = textMissing;
            }
            else
            {
                myCombo.SelectedIndex = 0;
            }
        }


        private void treeLayer_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            TreeNode curNode = e.Node;
            if (curNode.Tag != null)
            {
                layerInfoStruct layerInfo = ((layerInfoStruct)curNode.Tag);
                curCategory = layerInfo.category;
                tableLayersProjection.Enabled = true;
                reconstructFromLayerInfo(layerInfo);
                butAssingSub.Enabled = curNode.GetNodeCount(true) > 0;
            }
            else
            {
                butAssingSub.Enabled = false;
            }
        }

        private void tabLayerGeneral_Enter(System.Object sender, System.EventArgs e)
        {
            // first, save current
            CheckChanges();
            treeLayerExpanded = false;

            // save again, since treeLayer_AfterSelect might have changed something
            CheckChanges();

            textMissing = rm.GetString("OMITTABLE_COMP", curCulture);

            // read layer standard file and metric file
            if (!curSetting.readLayerAssignmentFile())
            {
                tabLayerGeneral.Enabled = false;
            }

            System.Data.DataTable layAssignment = curSetting.getLayerAssignment().getDataTable();

            createCategoryTree(ref layAssignment);

            initLayersTables(ref tableLayersProjection, true, new System.EventHandler(btn_copyAllLayerSettings), new System.EventHandler(btn_copyLayerSettingTextBox), new System.EventHandler(projectionColorChanged), new System.EventHandler(sectionColorChanged), new System.EventHandler(projectionLayerNameChanged), new System.EventHandler(sectionLayerNameChanged), new System.EventHandler(projectionTextChanged), new System.EventHandler(projectionFixedTextChanged), new System.EventHandler(sectionTextChanged));

            tableLayersProjection.Enabled = false;
        }

        private int addTableRow(ref System.Windows.Forms.TableLayoutPanel layoutPanel)
        {
            int currentRow = layoutPanel.RowCount++;
            RowStyle rowStyle = new System.Windows.Forms.RowStyle();
            rowStyle.SizeType = SizeType.AutoSize;
            layoutPanel.RowStyles.Add(rowStyle);
            return currentRow;
        }

        // makes a form with layer information
        private void initLayersTables(ref System.Windows.Forms.TableLayoutPanel tablePanel, bool bHasSection, System.EventHandler handlerButCopyAllLayerSettings, System.EventHandler handlerBcopyLayerSettingTextBox, System.EventHandler handlerProjectionColorChanged, System.EventHandler handlerSectionColorChanged, System.EventHandler handlerProjectionLayerNameChanged, System.EventHandler handlerSectionLayerNameChanged, System.EventHandler handlerProjectionTextChanged, System.EventHandler handlerProjectionFixedTextChanged, System.EventHandler handlerSectionTextChanged)
        {

            // handling reentrancy
            doConstructLayerName = true;

            // initializes
            tablePanel.Controls.Clear();
            tablePanel.RowStyles.Clear();
            tablePanel.ColumnStyles.Clear();

            // sets the number of rows
            tablePanel.RowCount = 0;

            String componentLabel = "";
            String projLabel = "";
            String sectionLabel = "";

            // HEADER
            componentLabel = ReviToDWG_App.rm.GetString("L_STD_COL_Component", ReviToDWG_App.curCulture);
            if (bHasSection)
            {
                projLabel = ReviToDWG_App.rm.GetString("LAYER_ASSIGNMENT_COL_PROJECTION", ReviToDWG_App.curCulture);
                sectionLabel = ReviToDWG_App.rm.GetString("LAYER_ASSIGNMENT_COL_SECTION", ReviToDWG_App.curCulture);
            }

            // initializes columns widths
            ColumnStyle columnStyle = null;
            if (bHasSection)
            {
                columnStyle = new System.Windows.Forms.ColumnStyle(SizeType.Percent);
                columnStyle.Width = 16;
                tablePanel.ColumnStyles.Add(columnStyle);

                columnStyle = new System.Windows.Forms.ColumnStyle(SizeType.Percent);
                columnStyle.Width = 40;
                tablePanel.ColumnStyles.Add(columnStyle);

                columnStyle = new System.Windows.Forms.ColumnStyle(SizeType.Percent);
                columnStyle.Width = 4;
                tablePanel.ColumnStyles.Add(columnStyle);

                columnStyle = new System.Windows.Forms.ColumnStyle(SizeType.Percent);
                columnStyle.Width = 40;
                tablePanel.ColumnStyles.Add(columnStyle);
            }
            else
            {
                // for symbols
                columnStyle = new System.Windows.Forms.ColumnStyle(SizeType.Percent);
                columnStyle.Width = 30;
                tableLayoutPanelSymbols.ColumnStyles.Add(columnStyle);

                columnStyle = new System.Windows.Forms.ColumnStyle(SizeType.Percent);
                columnStyle.Width = 70;
                tableLayoutPanelSymbols.ColumnStyles.Add(columnStyle);
            }

            int curRow = addTableRow(ref tablePanel);
            Label myLabel = addLabel(componentLabel, 0, curRow, ref tablePanel);
            if (bHasSection)
            {
                myLabel = addLabel(projLabel, 1, curRow, ref tablePanel);
                Button butCopy = addButton(">", 2, curRow, ref tablePanel);
                butCopy.Click += handlerButCopyAllLayerSettings;
                myLabel = addLabel(sectionLabel, 3, curRow, ref tablePanel);
            }

            lstd = ReviToDWG_App.configManager.getCurrentLayerStandard();

            bHasDependantContextDict.Clear();

            if (lstd != null)
            {
                int i = -1;
                bool bIsHeader = true;

                // rows
                TextBox myText;
                foreach (LayerStandardComponent comp in lstd)
                {
                    String s = comp.getComponentName();
                    LayerStandard.values value = comp.getValues();
                    LayerStandard.context context = comp.getContext();
                    bool isAutomatic = comp.isAutomatic();
                    switch (context)
                    {
                        case LayerStandard.context.UserDefinedPerCategoryAndRepresentation:
                            // uses two columns
                            curRow = addTableRow(ref tablePanel);
                            // two cols
                            if (isAutomatic)
                            {
                                addAutomaticMappedComponent(comp, curRow, ref tablePanel, true, bHasSection, handlerProjectionFixedTextChanged, handlerSectionTextChanged);
                            }
                            else
                            {
                                addComponentToTable(comp, curRow, value, true, bHasSection, ref tablePanel, handlerProjectionTextChanged, handlerProjectionFixedTextChanged, handlerSectionTextChanged, handlerBcopyLayerSettingTextBox);
                            }
                            break;
                        case LayerStandard.context.UserDefinedPerCategory:
                            // uses two columns for sections
                            curRow = addTableRow(ref tablePanel);
                            if (isAutomatic)
                            {
                                addAutomaticMappedComponent(comp, curRow, ref tablePanel, true, bHasSection, handlerProjectionFixedTextChanged, handlerSectionTextChanged);
                            }
                            else
                            {
                                addComponentToTable(comp, curRow, value, false, bHasSection, ref tablePanel, handlerProjectionTextChanged, handlerProjectionFixedTextChanged, handlerSectionTextChanged, handlerBcopyLayerSettingTextBox);
                            }
                            break;
                        default:
                            curRow = addTableRow(ref tablePanel);
                            addAutomaticMappedComponent(comp, curRow, ref tablePanel, true, bHasSection, handlerProjectionFixedTextChanged, handlerSectionTextChanged);
                            break;
                    }
                    if (!bIsHeader)
                    {
                        bHasDependantContextDict.Add(i, value == LayerStandard.values.ContextList);
                    }
                    i++;
                    bIsHeader = false;
                }

                // add one more for the constant part of the name
                bHasDependantContextDict.Add(i, false);

                // the following render the structure
                // color field
                curRow = addTableRow(ref tablePanel);
                myText = addTextBox(ReviToDWG_App.rm.GetString("L_ASSIGN_COL_Color", ReviToDWG_App.curCulture), 0, curRow, true, ref tablePanel);
                myText = addTextBox("", 1, curRow, false, ref tablePanel);
                myText.TextChanged += handlerProjectionColorChanged;
                myText.KeyPress += new KeyPressEventHandler(ReviToDWG_App.validator.acceptNumbersKeyPress);
                if (bHasSection)
                {
                    Button butCopyColor = addButton(">", 2, curRow, ref tablePanel);
                    butCopyColor.Click += handlerBcopyLayerSettingTextBox;
                    myText = addTextBox("", 3, curRow, false, ref tablePanel);
                    myText.TextChanged += handlerSectionColorChanged;
                    myText.KeyPress += new KeyPressEventHandler(ReviToDWG_App.validator.acceptNumbersKeyPress);
                }

                // layer field
                curRow = addTableRow(ref tablePanel);
                myText = addTextBox(ReviToDWG_App.rm.GetString("L_ASSIGN_COL_Layer", ReviToDWG_App.curCulture), 0, curRow, true, ref tablePanel);
                myText = addTextBox("", 1, curRow, true, ref tablePanel);
                myText.Font = layerFont;
                myText.TextChanged += handlerProjectionLayerNameChanged;
                if (bHasSection)
                {
                    // this is the empty column for the button
                    addLabel("", 2, curRow, ref tablePanel);
                    myText = addTextBox("", 3, curRow, true, ref tablePanel);
                    myText.Font = layerFont;
                    myText.TextChanged += handlerSectionLayerNameChanged;
                }

                indexLayerText = curRow;
                numRowsLayerTable = curRow + 1;
            }
        }

        private void addAutomaticMappedComponent(LayerStandardComponent comp, int rowIndex, ref System.Windows.Forms.TableLayoutPanel tablePanel, bool twoCols, bool bHasSection, System.EventHandler handlerProjectionFixedTextChanged, System.EventHandler handlerSectionTextChanged)
        {
            // the name is taken from the layer standard
            String name = comp.getComponentName();
            int length = comp.getLength();

            // add the name text, read only
            TextBox myName = addTextBox(name, 0, rowIndex, true, ref tablePanel);

            myName.Visible = false;

            // adds the field to enter the field
            String defaultValue = comp.getWildcardLayerName();
            myName = addTextBox(defaultValue, 1, rowIndex, true, ref tablePanel);
            myName.TextChanged += handlerProjectionFixedTextChanged;
            myName.Font = layerFont;
            myName.Visible = false;

            if (bHasSection)
            {
                // adds the empty label
                Label myLabel = addLabel("", 2, rowIndex, ref tablePanel);
                myLabel.Visible = false;

                // adds the field to enter the field
                myName = addTextBox(defaultValue, 3, rowIndex, true, ref tablePanel);
                myName.Font = layerFont;
                myName.TextChanged += handlerSectionTextChanged;
                myName.Visible = false;
            }
        }


        private void projectionColorChanged(object sender, System.EventArgs e)
        {
            if (treeLayer.SelectedNode != null)
            {
                layerInfoStruct curLayerInfo = (layerInfoStruct)treeLayer.SelectedNode.Tag;
                if (curLayerInfo != null)
                {
                    try
                    {
                        Control c = tableLayersProjection.GetControlFromPosition(1, tableLayersProjection.RowCount - 2);
                        int newNumColor = int.Parse(c.Text);
                        if (newNumColor != curLayerInfo.col)
                        {
                            curLayerInfo.col = newNumColor;
                            butApply.Enabled = true;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            checkMod_tabLayerGeneral();
        }

        private void sectionColorChanged(object sender, System.EventArgs e)
        {
            if (treeLayer.SelectedNode != null)
            {
                layerInfoStruct curLayerInfo = (layerInfoStruct)treeLayer.SelectedNode.Tag;
                if (curLayerInfo != null)
                {
                    try
                    {
                        Control c = tableLayersProjection.GetControlFromPosition(3, tableLayersProjection.RowCount - 2);
                        int newNumColor = int.Parse(c.Text);
                        if (newNumColor != curLayerInfo.colSec)
                        {
                            curLayerInfo.colSec = newNumColor;
                            butApply.Enabled = true;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            checkMod_tabLayerGeneral();
        }

        private void addComponentToTable(LayerStandardComponent comp, int rowIndex, LayerStandard.values value, bool twoCols, bool bHasSection, ref System.Windows.Forms.TableLayoutPanel tablePanel, System.EventHandler handlerProjectionTextChanged, System.EventHandler handlerProjectionFixedTextChanged, System.EventHandler handlerSectionTextChanged, System.EventHandler handlerBtn_copyLayerSettingTextBox)
        {
            String defValue = "";

            String name = comp.getComponentName();
            ComboBox myCombo;
            Button myButton;
            DataTable dataTable = lstd.getComponentValuesTable(name);
            TextBox myName = addTextBox(name, 0, rowIndex, true, ref tablePanel);
            switch (value)
            {
                case LayerStandard.values.Constant:
                    defValue = comp.getDefaultLayerName();
                    myName = addTextBox(defValue, 1, rowIndex, true, ref tablePanel);
                    myName.TextChanged += handlerProjectionFixedTextChanged;
                    myName.Font = layerFont;
                    if (bHasSection)
                    {
                        // this is the empty column for the button
                        addLabel("", 2, rowIndex, ref tablePanel);
                        myName = addTextBox(defValue, 3, rowIndex, !twoCols, ref tablePanel);
                        myName.Font = layerFont;
                    }
                    break;

                case LayerStandard.values.Any:
                    int strLen = comp.getLength();
                    defValue = comp.getDefaultLayerName();
                    myName = addTextBox(defValue, 1, rowIndex, false, ref tablePanel);
                    myName.Font = layerFont;
                    myName.MaxLength = strLen;
                    myName.KeyPress += new KeyPressEventHandler(ReviToDWG_App.validator.acceptLayerNameKeyPress);
                    if (twoCols & bHasSection)
                    {
                        // the two texts have to be synchronized
                        myName.TextChanged += handlerProjectionTextChanged;
                        myButton = addButton(">", 2, rowIndex, ref tablePanel);
                        myButton.Click += handlerBtn_copyLayerSettingTextBox;
                        myName = addTextBox(defValue, 3, rowIndex, false, ref tablePanel);
                        myName.Font = layerFont;
                        myName.MaxLength = strLen;
                        myName.TextChanged += handlerSectionTextChanged;
                        myName.KeyPress += new KeyPressEventHandler(ReviToDWG_App.validator.acceptLayerNameKeyPress);
                    }
                    else
                    {
                        // the two texts have to be NOT synchronized
                        myName.TextChanged += handlerProjectionFixedTextChanged;
                        if (bHasSection)
                        {
                            // this is the empty column for the button
                            addLabel("", 2, rowIndex, ref tablePanel);
                            myName = addTextBox(defValue, 3, rowIndex, true, ref tablePanel);
                            myName.Font = layerFont;
                            myName.MaxLength = strLen;
                            myName.TextChanged += handlerSectionTextChanged;
                            myName.KeyPress += new KeyPressEventHandler(ReviToDWG_App.validator.acceptLayerNameKeyPress);
                        }
                    }
                    break;
                case LayerStandard.values.FixedList:
                case LayerStandard.values.ContextList:
                    myCombo = addComboBox(ref dataTable, 1, rowIndex, typeof(LayerStdListValuesDlg.cols), LayerStdListValuesDlg.cols.Value, LayerStdListValuesDlg.cols.Desc, ref tablePanel);
                    myCombo.Sorted = true;

                    if (comp.isOmittable())
                    {
                        myCombo.Items.Insert(0, textMissing);
                    }

                    if (twoCols & bHasSection)
                    {
                        // the two texts have to be synchronized
                        myCombo.SelectedValueChanged += handlerProjectionTextChanged;
                        myButton = addButton(">", 2, rowIndex, ref tablePanel);
                        myButton.Click += btn_copyLayerSettingComboBox;
                        myCombo = addComboBox(ref dataTable, 3, rowIndex, typeof(LayerStdListValuesDlg.cols), LayerStdListValuesDlg.cols.Value, LayerStdListValuesDlg.cols.Desc, ref tablePanel);
                        if (comp.isOmittable())
                        {
                            myCombo.Items.Insert(0, textMissing);
                        }
                        myCombo.SelectedValueChanged += handlerSectionTextChanged;
                    }
                    else
                    {
                        // the two texts have to be NOT synchronized
                        myCombo.SelectedValueChanged += handlerProjectionFixedTextChanged;
                        if (bHasSection)
                        {
                            // this is the empty column for the button
                            addLabel("", 2, rowIndex, ref tablePanel);
                            myName = addTextBox("", 3, rowIndex, true, ref tablePanel);
                            myName.Font = layerFont;
                            myName.TextChanged += handlerSectionTextChanged;
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        private void projectionLayerNameChanged(object sender, System.EventArgs e)
        {
            if (treeLayer.SelectedNode != null)
            {
                layerInfoStruct curLayerInfo = (layerInfoStruct)treeLayer.SelectedNode.Tag;
                if (curLayerInfo != null)
                {
                    try
                    {
                        Control c = tableLayersProjection.GetControlFromPosition(1, tableLayersProjection.RowCount - 1);
                        if (!curLayerInfo.Layer.Equals(c.Text))
                        {
                            butApply.Enabled = true;
                            curLayerInfo.Layer = c.Text;
                        }
                    }
                    catch
                    {
                    }
                    if (!curLayerInfo.bLayerAssigned) curLayerInfo.bLayerAssigned = curLayerInfo.Layer.Length > 0 || curLayerInfo.LayerSec.Length > 0;
                }
            }

            checkMod_tabLayerGeneral();
        }

        private void sectionLayerNameChanged(object sender, System.EventArgs e)
        {
            if (treeLayer.SelectedNode != null)
            {
                layerInfoStruct curLayerInfo = (layerInfoStruct)treeLayer.SelectedNode.Tag;
                if (curLayerInfo != null)
                {
                    try
                    {
                        Control c = tableLayersProjection.GetControlFromPosition(3, tableLayersProjection.RowCount - 1);
                        if (!curLayerInfo.LayerSec.Equals(c.Text))
                        {
                            butApply.Enabled = true;
                            curLayerInfo.LayerSec = c.Text;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            checkMod_tabLayerGeneral();
        }

        private void sectionTextChanged(object sender, System.EventArgs e)
        {
            int row = tableLayersProjection.GetRow((Control)sender);
            Control myControl = tableLayersProjection.GetControlFromPosition(3, row);
            int currentComponent = row - 1;
            if (bHasDependantContextDict[currentComponent])
            {
                updateContextDependantList(myControl.Text, currentComponent, 3);
            }

            constructLayerName(3, ref tableLayersProjection);

        }

        private void projectionTextChanged(object sender, System.EventArgs e)
        {
            int row = tableLayersProjection.GetRow((Control) sender);
            Control myControl = tableLayersProjection.GetControlFromPosition(1, row);
            int currentComponent = row - 1;
            if (bHasDependantContextDict[currentComponent])
            {
                updateContextDependantList(myControl.Text, currentComponent, 1);
            }

            constructLayerName(1, ref tableLayersProjection);

        }

        private layerInfoStruct getParentCatogoryId(layerInfoStruct info)
        {
            if (info != null)
            {
                if (info.parent == null) return info;
                else
                {
                    return getParentCatogoryId(info.parent);
                }
            }
            else return null;
        }

        private void reconstructFromLayerInfo(layerInfoStruct info)
        {
            if (info == null) return;
            doConstructLayerName = false;

            string projectionLayer = info.Layer;
            string sectionLayer = info.LayerSec;
            int projectionColor = info.col;
            int sectionColor = info.colSec;

            reconstructColumnFromLayerInfo(1, projectionLayer, projectionColor, ref tableLayersProjection);
            if (info.categoryType == 0) // this in not a symbol
            {
                setModeControlsInLayerInfo(2, ref tableLayersProjection, true);
                reconstructColumnFromLayerInfo(3, sectionLayer, sectionColor, ref tableLayersProjection);
            }
            else
            {
                setModeControlsInLayerInfo(2, ref tableLayersProjection, false);
                setModeControlsInLayerInfo(3, ref tableLayersProjection, false);
            }

            // hide or show automatic controls
            try
            {
                // find catId and check if it's in the database
                string revitColumnName = Enum.GetName(typeof(LayerStandard.mappintablecolumns), LayerStandard.mappintablecolumns.Revit);
                string lstdColumnName = Enum.GetName(typeof(LayerStandard.mappintablecolumns), LayerStandard.mappintablecolumns.Layerstandard);
                string valueColumnName = Enum.GetName(typeof(LayerStdListValuesDlg.cols), LayerStdListValuesDlg.cols.Value);
                string descColumnName = Enum.GetName(typeof(LayerStdListValuesDlg.cols), LayerStdListValuesDlg.cols.Desc);

                int i = 0;
                RevitMappings mappings = null; // use this only if necessary - could be slow
                foreach (LayerStandardComponent comp in lstd)
                {
                    bool isAutomatic = comp.isAutomatic();
                    string name = comp.getComponentName();
                    LayerStandard.context context = comp.getContext();
                    string delimiter = comp.getDelimiter();
                    int length = comp.getLength();
                    bool isOptional = comp.isOptional();
                    bool isFixedSize = comp.isFixedSize();


                    switch (context)
                    {
                        case LayerStandard.context.UserDefinedPerCategoryAndRepresentation:
                        case LayerStandard.context.UserDefinedPerCategory:
                            // only first column
                            i++;

                            if (isAutomatic)
                            {
                                Control myText = tableLayersProjection.GetControlFromPosition(1, i);
                                if (myText != null)
                                {
                                    // retrieve value in revit database

                                    string curName = "";

                                    if (mappings == null)
                                    {
                                        // this might take a while...
                                        mappings = new RevitMappings();
                                    }

                                    layerInfoStruct catProjInfo = getParentCatogoryId(info);

                                    Dictionary<object, string> curMapping = mappings.getStringsFor(context);
                                    System.Data.DataTable mappingTable;

                                    if (curMapping.ContainsKey(catProjInfo.catId))
                                    {
                                        String curCatName = curMapping[catProjInfo.catId];
                                        mappingTable = lstd.getMappingTable(name);

                                        DataTable curLayerValues = lstd.getComponentValuesTable(name);
                                        if (mappingTable != null)
                                        {
                                            foreach (DataRow myRow in mappingTable.Rows)
                                            {
                                                if (curCatName.Equals(myRow[revitColumnName].ToString()))
                                                {
                                                    string lstdCode = myRow[lstdColumnName].ToString();
                                                    curName = lstdCode;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        curName = "";
                                    }

                                    // pad with delimiter, if not according to lstd
                                    // eg. revit layer name could be "RVX_GENERATION", but lstd is "A-GENERATION" (revit contains an extra delimiter)
                                    if (isFixedSize)
                                    {
                                        while (curName.Length < length && !string.IsNullOrEmpty(delimiter))
                                        {
                                            curName += delimiter;
                                        }
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(delimiter))
                                        {
                                            curName += delimiter;
                                        }
                                    }

                                    myText.Text = curName;

                                }

                            }
                            break;

                        default:
                            i++;
                            break;
                    }

                }
            }
            catch (Exception ex)
            {
                string e = ex.Message;
            }

            doConstructLayerName = true;

            if (projectionLayer.Length > 0)
            {
                constructLayerName(1, ref tableLayersProjection);
            }
            else
            {
                // clear projection text
                TextBox t = (TextBox)tableLayersProjection.GetControlFromPosition(1, indexLayerText);
                if (t != null) t.Text = "";
            }

            if (info.categoryType == 0) // this in not a symbol, optimization
            {
                if (sectionLayer.Length > 0)
                {
                    constructLayerName(3, ref tableLayersProjection);
                }
                else
                {
                    // clear section text
                    TextBox t = (TextBox)tableLayersProjection.GetControlFromPosition(3, indexLayerText);
                    if (t != null) t.Text = "";
                }
            }
        }

        private void setModeControlsInLayerInfo(int columnIndex, ref System.Windows.Forms.TableLayoutPanel tablePanel, bool mode)
        {
            for (int i = 0; i < numRowsLayerTable; i++)
            {
                Control c = tablePanel.GetControlFromPosition(columnIndex, i);
                if (c == null) continue;
                if (c is ComboBox && !mode)
                {
                    ComboBox myCombo = (c as ComboBox);
                    myCombo.SelectedIndex = -1;
                }
                if (c is TextBox && !mode)
                {
                    TextBox myText = (c as TextBox);
                    myText.Text = "";
                }
                c.Enabled = mode;
            }
        }



    }
}
