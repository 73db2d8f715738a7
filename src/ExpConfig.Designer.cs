namespace RevitToDWG
{
    partial class ExpConfig
    {
        private void InitializeComponent()
        {
            this.components = new global::System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(global::RevitToDWG.ExpConfig));
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new global::System.Windows.Forms.DataGridViewCellStyle();
            this.propSheet = new global::System.Windows.Forms.TabControl();
            this.tabGeneralOptions = new global::System.Windows.Forms.TabPage();
            this.groupBox11 = new global::System.Windows.Forms.GroupBox();
            this.labelLayout = new global::System.Windows.Forms.Label();
            this.comboLayouts = new global::System.Windows.Forms.ComboBox();
            this.comboUnit = new global::System.Windows.Forms.ComboBox();
            this.label17 = new global::System.Windows.Forms.Label();
            this.groupBox12 = new global::System.Windows.Forms.GroupBox();
            this.label21 = new global::System.Windows.Forms.Label();
            this.comboUnassignedAttsDefault = new global::System.Windows.Forms.ComboBox();
            this.checkAttPosDefault = new global::System.Windows.Forms.CheckBox();
            this.checkRevitGraphicsDafeult = new global::System.Windows.Forms.CheckBox();
            this.groupBox9 = new global::System.Windows.Forms.GroupBox();
            this.butSelectConfig = new global::System.Windows.Forms.Button();
            this.label12 = new global::System.Windows.Forms.Label();
            this.textConfigDataLocation = new global::System.Windows.Forms.RichTextBox();
            this.butExportConfig = new global::System.Windows.Forms.Button();
            this.radioSpecificConfigLocation = new global::System.Windows.Forms.RadioButton();
            this.radioStdConfigLocation = new global::System.Windows.Forms.RadioButton();
            this.groupBox4 = new global::System.Windows.Forms.GroupBox();
            this.groupBox10 = new global::System.Windows.Forms.GroupBox();
            this.textLayerStandardName = new global::System.Windows.Forms.TextBox();
            this.butLstdRename = new global::System.Windows.Forms.Button();
            this.label4 = new global::System.Windows.Forms.Label();
            this.butDeleteLayerStd = new global::System.Windows.Forms.Button();
            this.butCreateLayerStd = new global::System.Windows.Forms.Button();
            this.comboLayerStandards = new global::System.Windows.Forms.ComboBox();
            this.butNewLayerStd = new global::System.Windows.Forms.Button();
            this.butEditLayerStd = new global::System.Windows.Forms.Button();
            this.groupBox5 = new global::System.Windows.Forms.GroupBox();
            this.labelExportSettings = new global::System.Windows.Forms.Label();
            this.richTextExportConfigName = new global::System.Windows.Forms.RichTextBox();
            this.checkXrefs = new global::System.Windows.Forms.CheckBox();
            this.label20 = new global::System.Windows.Forms.Label();
            this.comboExportSettings = new global::System.Windows.Forms.ComboBox();
            this.groupBox7 = new global::System.Windows.Forms.GroupBox();
            this.checkBlocks = new global::System.Windows.Forms.CheckBox();
            this.checkDoorWin = new global::System.Windows.Forms.CheckBox();
            this.checkSubst = new global::System.Windows.Forms.CheckBox();
            this.checkWalls = new global::System.Windows.Forms.CheckBox();
            this.checkAnno = new global::System.Windows.Forms.CheckBox();
            this.groupBox3 = new global::System.Windows.Forms.GroupBox();
            this.labelColIndexSubPoly = new global::System.Windows.Forms.Label();
            this.labelColIndexPoly = new global::System.Windows.Forms.Label();
            this.textColSubPoly = new global::System.Windows.Forms.TextBox();
            this.textColSpacePoly = new global::System.Windows.Forms.TextBox();
            this.labelSubPoly = new global::System.Windows.Forms.Label();
            this.labelSpacePoly = new global::System.Windows.Forms.Label();
            this.checkExportSpaces = new global::System.Windows.Forms.CheckBox();
            this.textLayerSub = new global::System.Windows.Forms.TextBox();
            this.textLayerSpacePoly = new global::System.Windows.Forms.TextBox();
            this.groupBox2 = new global::System.Windows.Forms.GroupBox();
            this.butSelTemplate = new global::System.Windows.Forms.Button();
            this.richTextTemplateDwg = new global::System.Windows.Forms.RichTextBox();
            this.checkTemplate = new global::System.Windows.Forms.CheckBox();
            this.tabLayerGeneral = new global::System.Windows.Forms.TabPage();
            this.tableLayersProjection = new global::System.Windows.Forms.TableLayoutPanel();
            this.butExpand = new global::System.Windows.Forms.Button();
            this.butAssingSub = new global::System.Windows.Forms.Button();
            this.treeLayer = new global::System.Windows.Forms.TreeView();
            this.tabLayerSymbols = new global::System.Windows.Forms.TabPage();
            this.label6 = new global::System.Windows.Forms.Label();
            this.comboCatAssigned = new global::System.Windows.Forms.ComboBox();
            this.butDelSymbAssignment = new global::System.Windows.Forms.Button();
            this.butAddSymbAssignment = new global::System.Windows.Forms.Button();
            this.treeSymbols = new global::System.Windows.Forms.TreeView();
            this.tableLayoutPanelSymbols = new global::System.Windows.Forms.TableLayoutPanel();
            this.label10 = new global::System.Windows.Forms.Label();
            this.label11 = new global::System.Windows.Forms.Label();
            this.tabBlocks = new global::System.Windows.Forms.TabPage();
            this.radioCatSystem = new global::System.Windows.Forms.RadioButton();
            this.radioCatUser = new global::System.Windows.Forms.RadioButton();
            this.checkRedefineBlock = new global::System.Windows.Forms.CheckBox();
            this.butAttTagAssignment = new global::System.Windows.Forms.Button();
            this.checkTagsToAttributes = new global::System.Windows.Forms.CheckBox();
            this.butAttParAssignment = new global::System.Windows.Forms.Button();
            this.groupBoxAttsFromPars = new global::System.Windows.Forms.GroupBox();
            this.label37 = new global::System.Windows.Forms.Label();
            this.textAttSize = new global::System.Windows.Forms.TextBox();
            this.comboStyle = new global::System.Windows.Forms.ComboBox();
            this.textAttDist = new global::System.Windows.Forms.TextBox();
            this.label35 = new global::System.Windows.Forms.Label();
            this.label36 = new global::System.Windows.Forms.Label();
            this.checkParToAttributes = new global::System.Windows.Forms.CheckBox();
            this.butBlockExtraOptions = new global::System.Windows.Forms.Button();
            this.butRemSubst = new global::System.Windows.Forms.Button();
            this.butAddSubst = new global::System.Windows.Forms.Button();
            this.groupAttribOptions = new global::System.Windows.Forms.GroupBox();
            this.radioAttsAuto = new global::System.Windows.Forms.RadioButton();
            this.label33 = new global::System.Windows.Forms.Label();
            this.radioAttsThisBlock = new global::System.Windows.Forms.RadioButton();
            this.radioAttsOtherBlock = new global::System.Windows.Forms.RadioButton();
            this.comboBlockList2 = new global::System.Windows.Forms.ComboBox();
            this.label1 = new global::System.Windows.Forms.Label();
            this.treeBlockSubst = new global::System.Windows.Forms.TreeView();
            this.groupBlockRename = new global::System.Windows.Forms.GroupBox();
            this.panel1 = new global::System.Windows.Forms.Panel();
            this.radioNone = new global::System.Windows.Forms.RadioButton();
            this.textDel3 = new global::System.Windows.Forms.TextBox();
            this.radioObjectId = new global::System.Windows.Forms.RadioButton();
            this.radioNumber = new global::System.Windows.Forms.RadioButton();
            this.checkCategoryName = new global::System.Windows.Forms.CheckBox();
            this.textDel2 = new global::System.Windows.Forms.TextBox();
            this.textDel1 = new global::System.Windows.Forms.TextBox();
            this.checkTypeName = new global::System.Windows.Forms.CheckBox();
            this.checkFamName = new global::System.Windows.Forms.CheckBox();
            this.textBlockName = new global::System.Windows.Forms.TextBox();
            this.radioBlockAutoName = new global::System.Windows.Forms.RadioButton();
            this.radioBlockNameFix = new global::System.Windows.Forms.RadioButton();
            this.label24 = new global::System.Windows.Forms.Label();
            this.groupBlockGeneral = new global::System.Windows.Forms.GroupBox();
            this.radioDontProcess = new global::System.Windows.Forms.RadioButton();
            this.radioBlockUseTemplate = new global::System.Windows.Forms.RadioButton();
            this.radioBlockRename = new global::System.Windows.Forms.RadioButton();
            this.radioBlockDontRename = new global::System.Windows.Forms.RadioButton();
            this.comboBlocksList = new global::System.Windows.Forms.ComboBox();
            this.labelBlocksList = new global::System.Windows.Forms.Label();
            this.tabLayerWalls = new global::System.Windows.Forms.TabPage();
            this.radioWallLayers = new global::System.Windows.Forms.RadioButton();
            this.radioWallMat = new global::System.Windows.Forms.RadioButton();
            this.label14 = new global::System.Windows.Forms.Label();
            this.dgMat = new global::System.Windows.Forms.DataGridView();
            this.dgvWalls = new global::System.Windows.Forms.DataGridView();
            this.tabAnnotationFamilies = new global::System.Windows.Forms.TabPage();
            this.textBox1 = new global::System.Windows.Forms.TextBox();
            this.groupBoxAnnoSettings = new global::System.Windows.Forms.GroupBox();
            this.toolStrip1 = new global::System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButton1 = new global::System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuItem1 = new global::System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new global::System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new global::System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new global::System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new global::System.Windows.Forms.ToolStripMenuItem();
            this.label22 = new global::System.Windows.Forms.Label();
            this.comboUnassignedAtts = new global::System.Windows.Forms.ComboBox();
            this.checkAllAuto = new global::System.Windows.Forms.CheckBox();
            this.butEndEdit = new global::System.Windows.Forms.Button();
            this.textStatus = new global::System.Windows.Forms.RichTextBox();
            this.dgParAssignments = new global::System.Windows.Forms.DataGridView();
            this.label8 = new global::System.Windows.Forms.Label();
            this.dgAnnotationFamilies = new global::System.Windows.Forms.DataGridView();
            this.label7 = new global::System.Windows.Forms.Label();
            this.tabDoorsWindows = new global::System.Windows.Forms.TabPage();
            this.groupBox8 = new global::System.Windows.Forms.GroupBox();
            this.checkPoly = new global::System.Windows.Forms.CheckBox();
            this.textLayer = new global::System.Windows.Forms.TextBox();
            this.label15 = new global::System.Windows.Forms.Label();
            this.checkExplode = new global::System.Windows.Forms.CheckBox();
            this.groupBox6 = new global::System.Windows.Forms.GroupBox();
            this.radioUnit_CM = new global::System.Windows.Forms.RadioButton();
            this.radioUnit_M = new global::System.Windows.Forms.RadioButton();
            this.comboPrecision = new global::System.Windows.Forms.ComboBox();
            this.label19 = new global::System.Windows.Forms.Label();
            this.groupBox1 = new global::System.Windows.Forms.GroupBox();
            this.comboAnnoFam = new global::System.Windows.Forms.ComboBox();
            this.label16 = new global::System.Windows.Forms.Label();
            this.radioFam = new global::System.Windows.Forms.RadioButton();
            this.radioAnno = new global::System.Windows.Forms.RadioButton();
            this.label18 = new global::System.Windows.Forms.Label();
            this.label9 = new global::System.Windows.Forms.Label();
            this.label5 = new global::System.Windows.Forms.Label();
            this.labelF1 = new global::System.Windows.Forms.Label();
            this.labelT1 = new global::System.Windows.Forms.Label();
            this.comboWinR = new global::System.Windows.Forms.ComboBox();
            this.comboDoorR = new global::System.Windows.Forms.ComboBox();
            this.comboWinL = new global::System.Windows.Forms.ComboBox();
            this.comboDoorL = new global::System.Windows.Forms.ComboBox();
            this.comboWinU = new global::System.Windows.Forms.ComboBox();
            this.comboDoorU = new global::System.Windows.Forms.ComboBox();
            this.comboWinO = new global::System.Windows.Forms.ComboBox();
            this.comboDoorO = new global::System.Windows.Forms.ComboBox();
            this.panel3 = new global::System.Windows.Forms.Panel();
            this.radioFenster = new global::System.Windows.Forms.RadioButton();
            this.radioDoor = new global::System.Windows.Forms.RadioButton();
            this.dgDoorWin = new global::System.Windows.Forms.DataGridView();
            this.pictureBox1 = new global::System.Windows.Forms.PictureBox();
            this.textCurrConfig = new global::System.Windows.Forms.TextBox();
            this.label13 = new global::System.Windows.Forms.Label();
            this.butOK = new global::System.Windows.Forms.Button();
            this.butCancel = new global::System.Windows.Forms.Button();
            this.butApply = new global::System.Windows.Forms.Button();
            this.contextMenuStrip1 = new global::System.Windows.Forms.ContextMenuStrip(this.components);
            this.imageList1 = new global::System.Windows.Forms.ImageList(this.components);
            this.propSheet.SuspendLayout();
            this.tabGeneralOptions.SuspendLayout();
            this.groupBox11.SuspendLayout();
            this.groupBox12.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox10.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabLayerGeneral.SuspendLayout();
            this.tabLayerSymbols.SuspendLayout();
            this.tabBlocks.SuspendLayout();
            this.groupBoxAttsFromPars.SuspendLayout();
            this.groupAttribOptions.SuspendLayout();
            this.groupBlockRename.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBlockGeneral.SuspendLayout();
            this.tabLayerWalls.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)this.dgMat).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)this.dgvWalls).BeginInit();
            this.tabAnnotationFamilies.SuspendLayout();
            this.groupBoxAnnoSettings.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)this.dgParAssignments).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)this.dgAnnotationFamilies).BeginInit();
            this.tabDoorsWindows.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel3.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)this.dgDoorWin).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)this.pictureBox1).BeginInit();
            this.SuspendLayout();

            resources.ApplyResources(this.propSheet, "propSheet");
            this.propSheet.Controls.Add(this.tabGeneralOptions);
            this.propSheet.Controls.Add(this.tabLayerGeneral);
            this.propSheet.Controls.Add(this.tabLayerSymbols);
            this.propSheet.Controls.Add(this.tabBlocks);
            this.propSheet.Controls.Add(this.tabLayerWalls);
            this.propSheet.Controls.Add(this.tabAnnotationFamilies);
            this.propSheet.Controls.Add(this.tabDoorsWindows);
            this.propSheet.Name = "propSheet";
            this.propSheet.SelectedIndex = 0;
            // tabGeneralOptions
            resources.ApplyResources(this.tabGeneralOptions, "tabGeneralOptions");
            this.tabGeneralOptions.Controls.Add(this.groupBox11);
            this.tabGeneralOptions.Controls.Add(this.groupBox12);
            this.tabGeneralOptions.Controls.Add(this.groupBox9);
            this.tabGeneralOptions.Controls.Add(this.groupBox4);
            this.tabGeneralOptions.Controls.Add(this.groupBox5);
            this.tabGeneralOptions.Controls.Add(this.groupBox3);
            this.tabGeneralOptions.Controls.Add(this.groupBox2);
            this.tabGeneralOptions.Name = "tabGeneralOptions";
            this.tabGeneralOptions.UseVisualStyleBackColor = true;
            // groupBox11
            resources.ApplyResources(this.groupBox11, "groupBox11");
            this.groupBox11.Controls.Add(this.labelLayout);
            this.groupBox11.Controls.Add(this.comboLayouts);
            this.groupBox11.Controls.Add(this.comboUnit);
            this.groupBox11.Controls.Add(this.label17);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.TabStop = false;
            // labelLayout
            resources.ApplyResources(this.labelLayout, "labelLayout");
            this.labelLayout.Name = "labelLayout";
            // comboLayouts
            resources.ApplyResources(this.comboLayouts, "comboLayouts");
            this.comboLayouts.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLayouts.FormattingEnabled = true;
            this.comboLayouts.Name = "comboLayouts";
            // comboUnit
            resources.ApplyResources(this.comboUnit, "comboUnit");
            this.comboUnit.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboUnit.FormattingEnabled = true;
            this.comboUnit.Items.AddRange(new object[] {
            resources.GetString("comboUnit.Items"),
            resources.GetString("comboUnit.Items1"),
            resources.GetString("comboUnit.Items2"),
            resources.GetString("comboUnit.Items3"),
            resources.GetString("comboUnit.Items4"),
            resources.GetString("comboUnit.Items5")});
            this.comboUnit.Name = "comboUnit";
            // label17
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // groupBox12
            resources.ApplyResources(this.groupBox12, "groupBox12");
            this.groupBox12.Controls.Add(this.label21);
            this.groupBox12.Controls.Add(this.comboUnassignedAttsDefault);
            this.groupBox12.Controls.Add(this.checkAttPosDefault);
            this.groupBox12.Controls.Add(this.checkRevitGraphicsDafeult);
            this.groupBox12.Name = "groupBox12";
            this.groupBox12.TabStop = false;
            // label21
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // comboUnassignedAttsDefault
            resources.ApplyResources(this.comboUnassignedAttsDefault, "comboUnassignedAttsDefault");
            this.comboUnassignedAttsDefault.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboUnassignedAttsDefault.FormattingEnabled = true;
            this.comboUnassignedAttsDefault.Name = "comboUnassignedAttsDefault";
            // checkAttPosDefault
            resources.ApplyResources(this.checkAttPosDefault, "checkAttPosDefault");
            this.checkAttPosDefault.Name = "checkAttPosDefault";
            this.checkAttPosDefault.UseVisualStyleBackColor = true;
            // checkRevitGraphicsDafeult
            resources.ApplyResources(this.checkRevitGraphicsDafeult, "checkRevitGraphicsDafeult");
            this.checkRevitGraphicsDafeult.Name = "checkRevitGraphicsDafeult";
            this.checkRevitGraphicsDafeult.UseVisualStyleBackColor = true;
            // groupBox9
            resources.ApplyResources(this.groupBox9, "groupBox9");
            this.groupBox9.Controls.Add(this.butSelectConfig);
            this.groupBox9.Controls.Add(this.label12);
            this.groupBox9.Controls.Add(this.textConfigDataLocation);
            this.groupBox9.Controls.Add(this.butExportConfig);
            this.groupBox9.Controls.Add(this.radioSpecificConfigLocation);
            this.groupBox9.Controls.Add(this.radioStdConfigLocation);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.TabStop = false;
            // butSelectConfig
            resources.ApplyResources(this.butSelectConfig, "butSelectConfig");
            this.butSelectConfig.Name = "butSelectConfig";
            this.butSelectConfig.UseVisualStyleBackColor = true;
            // label12
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // textConfigDataLocation
            resources.ApplyResources(this.textConfigDataLocation, "textConfigDataLocation");
            this.textConfigDataLocation.Name = "textConfigDataLocation";
            this.textConfigDataLocation.ReadOnly = true;
            // butExportConfig
            resources.ApplyResources(this.butExportConfig, "butExportConfig");
            this.butExportConfig.Name = "butExportConfig";
            this.butExportConfig.UseVisualStyleBackColor = true;
            // radioSpecificConfigLocation
            resources.ApplyResources(this.radioSpecificConfigLocation, "radioSpecificConfigLocation");
            this.radioSpecificConfigLocation.Name = "radioSpecificConfigLocation";
            this.radioSpecificConfigLocation.TabStop = true;
            this.radioSpecificConfigLocation.UseVisualStyleBackColor = true;
            // radioStdConfigLocation
            resources.ApplyResources(this.radioStdConfigLocation, "radioStdConfigLocation");
            this.radioStdConfigLocation.Name = "radioStdConfigLocation";
            this.radioStdConfigLocation.TabStop = true;
            this.radioStdConfigLocation.UseVisualStyleBackColor = true;
            // groupBox4
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Controls.Add(this.groupBox10);
            this.groupBox4.Controls.Add(this.label4);
            this.groupBox4.Controls.Add(this.butDeleteLayerStd);
            this.groupBox4.Controls.Add(this.butCreateLayerStd);
            this.groupBox4.Controls.Add(this.comboLayerStandards);
            this.groupBox4.Controls.Add(this.butNewLayerStd);
            this.groupBox4.Controls.Add(this.butEditLayerStd);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // groupBox10
            resources.ApplyResources(this.groupBox10, "groupBox10");
            this.groupBox10.Controls.Add(this.textLayerStandardName);
            this.groupBox10.Controls.Add(this.butLstdRename);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.TabStop = false;
            // textLayerStandardName
            resources.ApplyResources(this.textLayerStandardName, "textLayerStandardName");
            this.textLayerStandardName.Name = "textLayerStandardName";
            // butLstdRename
            resources.ApplyResources(this.butLstdRename, "butLstdRename");
            this.butLstdRename.Name = "butLstdRename";
            this.butLstdRename.UseVisualStyleBackColor = true;
            // label4
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // butDeleteLayerStd
            resources.ApplyResources(this.butDeleteLayerStd, "butDeleteLayerStd");
            this.butDeleteLayerStd.Name = "butDeleteLayerStd";
            this.butDeleteLayerStd.UseVisualStyleBackColor = true;
            // butCreateLayerStd
            resources.ApplyResources(this.butCreateLayerStd, "butCreateLayerStd");
            this.butCreateLayerStd.Name = "butCreateLayerStd";
            this.butCreateLayerStd.UseVisualStyleBackColor = true;
            // comboLayerStandards
            resources.ApplyResources(this.comboLayerStandards, "comboLayerStandards");
            this.comboLayerStandards.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLayerStandards.FormattingEnabled = true;
            this.comboLayerStandards.Name = "comboLayerStandards";
            this.comboLayerStandards.Sorted = true;
            // butNewLayerStd
            resources.ApplyResources(this.butNewLayerStd, "butNewLayerStd");
            this.butNewLayerStd.Name = "butNewLayerStd";
            this.butNewLayerStd.UseVisualStyleBackColor = true;
            // butEditLayerStd
            resources.ApplyResources(this.butEditLayerStd, "butEditLayerStd");
            this.butEditLayerStd.Name = "butEditLayerStd";
            this.butEditLayerStd.UseVisualStyleBackColor = true;
            // groupBox5
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Controls.Add(this.labelExportSettings);
            this.groupBox5.Controls.Add(this.richTextExportConfigName);
            this.groupBox5.Controls.Add(this.checkXrefs);
            this.groupBox5.Controls.Add(this.label20);
            this.groupBox5.Controls.Add(this.comboExportSettings);
            this.groupBox5.Controls.Add(this.groupBox7);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // labelExportSettings
            resources.ApplyResources(this.labelExportSettings, "labelExportSettings");
            this.labelExportSettings.Name = "labelExportSettings";
            // richTextExportConfigName
            resources.ApplyResources(this.richTextExportConfigName, "richTextExportConfigName");
            this.richTextExportConfigName.Name = "richTextExportConfigName";
            this.richTextExportConfigName.ReadOnly = true;
            // checkXrefs
            resources.ApplyResources(this.checkXrefs, "checkXrefs");
            this.checkXrefs.Name = "checkXrefs";
            this.checkXrefs.UseVisualStyleBackColor = true;
            // label20
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // comboExportSettings
            resources.ApplyResources(this.comboExportSettings, "comboExportSettings");
            this.comboExportSettings.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboExportSettings.FormattingEnabled = true;
            this.comboExportSettings.Name = "comboExportSettings";
            // groupBox7
            resources.ApplyResources(this.groupBox7, "groupBox7");
            this.groupBox7.Controls.Add(this.checkBlocks);
            this.groupBox7.Controls.Add(this.checkDoorWin);
            this.groupBox7.Controls.Add(this.checkSubst);
            this.groupBox7.Controls.Add(this.checkWalls);
            this.groupBox7.Controls.Add(this.checkAnno);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.TabStop = false;
            // checkBlocks
            resources.ApplyResources(this.checkBlocks, "checkBlocks");
            this.checkBlocks.Name = "checkBlocks";
            this.checkBlocks.UseVisualStyleBackColor = true;
            // checkDoorWin
            resources.ApplyResources(this.checkDoorWin, "checkDoorWin");
            this.checkDoorWin.Name = "checkDoorWin";
            this.checkDoorWin.UseVisualStyleBackColor = true;
            // checkSubst
            resources.ApplyResources(this.checkSubst, "checkSubst");
            this.checkSubst.Name = "checkSubst";
            this.checkSubst.UseVisualStyleBackColor = true;
            // checkWalls
            resources.ApplyResources(this.checkWalls, "checkWalls");
            this.checkWalls.Name = "checkWalls";
            this.checkWalls.UseVisualStyleBackColor = true;
            // checkAnno
            resources.ApplyResources(this.checkAnno, "checkAnno");
            this.checkAnno.Name = "checkAnno";
            this.checkAnno.UseVisualStyleBackColor = true;
            // groupBox3
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.labelColIndexSubPoly);
            this.groupBox3.Controls.Add(this.labelColIndexPoly);
            this.groupBox3.Controls.Add(this.textColSubPoly);
            this.groupBox3.Controls.Add(this.textColSpacePoly);
            this.groupBox3.Controls.Add(this.labelSubPoly);
            this.groupBox3.Controls.Add(this.labelSpacePoly);
            this.groupBox3.Controls.Add(this.checkExportSpaces);
            this.groupBox3.Controls.Add(this.textLayerSub);
            this.groupBox3.Controls.Add(this.textLayerSpacePoly);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            this.groupBox3.Tag = "";
            // labelColIndexSubPoly
            resources.ApplyResources(this.labelColIndexSubPoly, "labelColIndexSubPoly");
            this.labelColIndexSubPoly.Name = "labelColIndexSubPoly";
            // labelColIndexPoly
            resources.ApplyResources(this.labelColIndexPoly, "labelColIndexPoly");
            this.labelColIndexPoly.Name = "labelColIndexPoly";
            // textColSubPoly
            resources.ApplyResources(this.textColSubPoly, "textColSubPoly");
            this.textColSubPoly.Name = "textColSubPoly";
            // textColSpacePoly
            resources.ApplyResources(this.textColSpacePoly, "textColSpacePoly");
            this.textColSpacePoly.Name = "textColSpacePoly";
            // labelSubPoly
            resources.ApplyResources(this.labelSubPoly, "labelSubPoly");
            this.labelSubPoly.Name = "labelSubPoly";
            // labelSpacePoly
            resources.ApplyResources(this.labelSpacePoly, "labelSpacePoly");
            this.labelSpacePoly.Name = "labelSpacePoly";
            // checkExportSpaces
            resources.ApplyResources(this.checkExportSpaces, "checkExportSpaces");
            this.checkExportSpaces.Name = "checkExportSpaces";
            this.checkExportSpaces.UseVisualStyleBackColor = true;
            // textLayerSub
            resources.ApplyResources(this.textLayerSub, "textLayerSub");
            this.textLayerSub.Name = "textLayerSub";
            // textLayerSpacePoly
            resources.ApplyResources(this.textLayerSpacePoly, "textLayerSpacePoly");
            this.textLayerSpacePoly.Name = "textLayerSpacePoly";
            // groupBox2
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.butSelTemplate);
            this.groupBox2.Controls.Add(this.richTextTemplateDwg);
            this.groupBox2.Controls.Add(this.checkTemplate);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // butSelTemplate
            resources.ApplyResources(this.butSelTemplate, "butSelTemplate");
            this.butSelTemplate.Name = "butSelTemplate";
            this.butSelTemplate.UseVisualStyleBackColor = true;
            // richTextTemplateDwg
            resources.ApplyResources(this.richTextTemplateDwg, "richTextTemplateDwg");
            this.richTextTemplateDwg.Name = "richTextTemplateDwg";
            this.richTextTemplateDwg.ReadOnly = true;
            // checkTemplate
            resources.ApplyResources(this.checkTemplate, "checkTemplate");
            this.checkTemplate.Name = "checkTemplate";
            this.checkTemplate.UseVisualStyleBackColor = true;
            // tabLayerGeneral
            resources.ApplyResources(this.tabLayerGeneral, "tabLayerGeneral");
            this.tabLayerGeneral.Controls.Add(this.tableLayersProjection);
            this.tabLayerGeneral.Controls.Add(this.butExpand);
            this.tabLayerGeneral.Controls.Add(this.butAssingSub);
            this.tabLayerGeneral.Controls.Add(this.treeLayer);
            this.tabLayerGeneral.Name = "tabLayerGeneral";
            this.tabLayerGeneral.UseVisualStyleBackColor = true;
            // tableLayersProjection
            resources.ApplyResources(this.tableLayersProjection, "tableLayersProjection");
            this.tableLayersProjection.Name = "tableLayersProjection";
            // butExpand
            resources.ApplyResources(this.butExpand, "butExpand");
            this.butExpand.Name = "butExpand";
            this.butExpand.UseVisualStyleBackColor = true;
            // butAssingSub
            resources.ApplyResources(this.butAssingSub, "butAssingSub");
            this.butAssingSub.Name = "butAssingSub";
            this.butAssingSub.UseVisualStyleBackColor = true;
            // treeLayer
            resources.ApplyResources(this.treeLayer, "treeLayer");
            this.treeLayer.HideSelection = false;
            this.treeLayer.Name = "treeLayer";
            // tabLayerSymbols
            resources.ApplyResources(this.tabLayerSymbols, "tabLayerSymbols");
            this.tabLayerSymbols.Controls.Add(this.label6);
            this.tabLayerSymbols.Controls.Add(this.comboCatAssigned);
            this.tabLayerSymbols.Controls.Add(this.butDelSymbAssignment);
            this.tabLayerSymbols.Controls.Add(this.butAddSymbAssignment);
            this.tabLayerSymbols.Controls.Add(this.treeSymbols);
            this.tabLayerSymbols.Controls.Add(this.tableLayoutPanelSymbols);
            this.tabLayerSymbols.Controls.Add(this.label10);
            this.tabLayerSymbols.Controls.Add(this.label11);
            this.tabLayerSymbols.Name = "tabLayerSymbols";
            this.tabLayerSymbols.UseVisualStyleBackColor = true;
            // label6
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // comboCatAssigned
            resources.ApplyResources(this.comboCatAssigned, "comboCatAssigned");
            this.comboCatAssigned.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboCatAssigned.FormattingEnabled = true;
            this.comboCatAssigned.Name = "comboCatAssigned";
            // butDelSymbAssignment
            resources.ApplyResources(this.butDelSymbAssignment, "butDelSymbAssignment");
            this.butDelSymbAssignment.Name = "butDelSymbAssignment";
            this.butDelSymbAssignment.UseVisualStyleBackColor = true;
            // butAddSymbAssignment
            resources.ApplyResources(this.butAddSymbAssignment, "butAddSymbAssignment");
            this.butAddSymbAssignment.Name = "butAddSymbAssignment";
            this.butAddSymbAssignment.UseVisualStyleBackColor = true;
            // treeSymbols
            resources.ApplyResources(this.treeSymbols, "treeSymbols");
            this.treeSymbols.HideSelection = false;
            this.treeSymbols.Name = "treeSymbols";
            // tableLayoutPanelSymbols
            resources.ApplyResources(this.tableLayoutPanelSymbols, "tableLayoutPanelSymbols");
            this.tableLayoutPanelSymbols.Name = "tableLayoutPanelSymbols";
            // label10
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // label11
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // tabBlocks
            resources.ApplyResources(this.tabBlocks, "tabBlocks");
            this.tabBlocks.Controls.Add(this.radioCatSystem);
            this.tabBlocks.Controls.Add(this.radioCatUser);
            this.tabBlocks.Controls.Add(this.checkRedefineBlock);
            this.tabBlocks.Controls.Add(this.butAttTagAssignment);
            this.tabBlocks.Controls.Add(this.checkTagsToAttributes);
            this.tabBlocks.Controls.Add(this.butAttParAssignment);
            this.tabBlocks.Controls.Add(this.groupBoxAttsFromPars);
            this.tabBlocks.Controls.Add(this.checkParToAttributes);
            this.tabBlocks.Controls.Add(this.butBlockExtraOptions);
            this.tabBlocks.Controls.Add(this.butRemSubst);
            this.tabBlocks.Controls.Add(this.butAddSubst);
            this.tabBlocks.Controls.Add(this.groupAttribOptions);
            this.tabBlocks.Controls.Add(this.label1);
            this.tabBlocks.Controls.Add(this.treeBlockSubst);
            this.tabBlocks.Controls.Add(this.groupBlockRename);
            this.tabBlocks.Controls.Add(this.label24);
            this.tabBlocks.Controls.Add(this.groupBlockGeneral);
            this.tabBlocks.Name = "tabBlocks";
            this.tabBlocks.UseVisualStyleBackColor = true;
            // radioCatSystem
            resources.ApplyResources(this.radioCatSystem, "radioCatSystem");
            this.radioCatSystem.Name = "radioCatSystem";
            this.radioCatSystem.UseVisualStyleBackColor = true;
            // radioCatUser
            resources.ApplyResources(this.radioCatUser, "radioCatUser");
            this.radioCatUser.Checked = true;
            this.radioCatUser.Name = "radioCatUser";
            this.radioCatUser.TabStop = true;
            this.radioCatUser.UseVisualStyleBackColor = true;
            // checkRedefineBlock
            resources.ApplyResources(this.checkRedefineBlock, "checkRedefineBlock");
            this.checkRedefineBlock.Name = "checkRedefineBlock";
            this.checkRedefineBlock.UseVisualStyleBackColor = true;
            // butAttTagAssignment
            resources.ApplyResources(this.butAttTagAssignment, "butAttTagAssignment");
            this.butAttTagAssignment.Name = "butAttTagAssignment";
            this.butAttTagAssignment.UseVisualStyleBackColor = true;
            // checkTagsToAttributes
            resources.ApplyResources(this.checkTagsToAttributes, "checkTagsToAttributes");
            this.checkTagsToAttributes.Name = "checkTagsToAttributes";
            this.checkTagsToAttributes.UseVisualStyleBackColor = true;
            // butAttParAssignment
            resources.ApplyResources(this.butAttParAssignment, "butAttParAssignment");
            this.butAttParAssignment.Name = "butAttParAssignment";
            this.butAttParAssignment.UseVisualStyleBackColor = true;
            // groupBoxAttsFromPars
            resources.ApplyResources(this.groupBoxAttsFromPars, "groupBoxAttsFromPars");
            this.groupBoxAttsFromPars.Controls.Add(this.label37);
            this.groupBoxAttsFromPars.Controls.Add(this.textAttSize);
            this.groupBoxAttsFromPars.Controls.Add(this.comboStyle);
            this.groupBoxAttsFromPars.Controls.Add(this.textAttDist);
            this.groupBoxAttsFromPars.Controls.Add(this.label35);
            this.groupBoxAttsFromPars.Controls.Add(this.label36);
            this.groupBoxAttsFromPars.Name = "groupBoxAttsFromPars";
            this.groupBoxAttsFromPars.TabStop = false;
            // label37
            resources.ApplyResources(this.label37, "label37");
            this.label37.Name = "label37";
            // textAttSize
            resources.ApplyResources(this.textAttSize, "textAttSize");
            this.textAttSize.Name = "textAttSize";
            // comboStyle
            resources.ApplyResources(this.comboStyle, "comboStyle");
            this.comboStyle.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboStyle.FormattingEnabled = true;
            this.comboStyle.Name = "comboStyle";
            // textAttDist
            resources.ApplyResources(this.textAttDist, "textAttDist");
            this.textAttDist.Name = "textAttDist";
            // label35
            resources.ApplyResources(this.label35, "label35");
            this.label35.Name = "label35";
            // label36
            resources.ApplyResources(this.label36, "label36");
            this.label36.Name = "label36";
            // checkParToAttributes
            resources.ApplyResources(this.checkParToAttributes, "checkParToAttributes");
            this.checkParToAttributes.Name = "checkParToAttributes";
            this.checkParToAttributes.UseVisualStyleBackColor = true;
            // butBlockExtraOptions
            resources.ApplyResources(this.butBlockExtraOptions, "butBlockExtraOptions");
            this.butBlockExtraOptions.Name = "butBlockExtraOptions";
            this.butBlockExtraOptions.UseVisualStyleBackColor = true;
            // butRemSubst
            resources.ApplyResources(this.butRemSubst, "butRemSubst");
            this.butRemSubst.Name = "butRemSubst";
            this.butRemSubst.UseVisualStyleBackColor = true;
            // butAddSubst
            resources.ApplyResources(this.butAddSubst, "butAddSubst");
            this.butAddSubst.Name = "butAddSubst";
            this.butAddSubst.UseVisualStyleBackColor = true;
            // groupAttribOptions
            resources.ApplyResources(this.groupAttribOptions, "groupAttribOptions");
            this.groupAttribOptions.Controls.Add(this.radioAttsAuto);
            this.groupAttribOptions.Controls.Add(this.label33);
            this.groupAttribOptions.Controls.Add(this.radioAttsThisBlock);
            this.groupAttribOptions.Controls.Add(this.radioAttsOtherBlock);
            this.groupAttribOptions.Controls.Add(this.comboBlockList2);
            this.groupAttribOptions.Name = "groupAttribOptions";
            this.groupAttribOptions.TabStop = false;
            // radioAttsAuto
            resources.ApplyResources(this.radioAttsAuto, "radioAttsAuto");
            this.radioAttsAuto.Name = "radioAttsAuto";
            this.radioAttsAuto.TabStop = true;
            this.radioAttsAuto.UseVisualStyleBackColor = true;
            // label33
            resources.ApplyResources(this.label33, "label33");
            this.label33.Name = "label33";
            // radioAttsThisBlock
            resources.ApplyResources(this.radioAttsThisBlock, "radioAttsThisBlock");
            this.radioAttsThisBlock.Name = "radioAttsThisBlock";
            this.radioAttsThisBlock.TabStop = true;
            this.radioAttsThisBlock.UseVisualStyleBackColor = true;
            // radioAttsOtherBlock
            resources.ApplyResources(this.radioAttsOtherBlock, "radioAttsOtherBlock");
            this.radioAttsOtherBlock.Name = "radioAttsOtherBlock";
            this.radioAttsOtherBlock.TabStop = true;
            this.radioAttsOtherBlock.UseVisualStyleBackColor = true;
            // comboBlockList2
            resources.ApplyResources(this.comboBlockList2, "comboBlockList2");
            this.comboBlockList2.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBlockList2.FormattingEnabled = true;
            this.comboBlockList2.Name = "comboBlockList2";
            // label1
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // treeBlockSubst
            resources.ApplyResources(this.treeBlockSubst, "treeBlockSubst");
            this.treeBlockSubst.HideSelection = false;
            this.treeBlockSubst.Name = "treeBlockSubst";
            // groupBlockRename
            resources.ApplyResources(this.groupBlockRename, "groupBlockRename");
            this.groupBlockRename.Controls.Add(this.panel1);
            this.groupBlockRename.Controls.Add(this.checkCategoryName);
            this.groupBlockRename.Controls.Add(this.textDel2);
            this.groupBlockRename.Controls.Add(this.textDel1);
            this.groupBlockRename.Controls.Add(this.checkTypeName);
            this.groupBlockRename.Controls.Add(this.checkFamName);
            this.groupBlockRename.Controls.Add(this.textBlockName);
            this.groupBlockRename.Controls.Add(this.radioBlockAutoName);
            this.groupBlockRename.Controls.Add(this.radioBlockNameFix);
            this.groupBlockRename.Name = "groupBlockRename";
            this.groupBlockRename.TabStop = false;
            // panel1
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.radioNone);
            this.panel1.Controls.Add(this.textDel3);
            this.panel1.Controls.Add(this.radioObjectId);
            this.panel1.Controls.Add(this.radioNumber);
            this.panel1.Name = "panel1";
            // radioNone
            resources.ApplyResources(this.radioNone, "radioNone");
            this.radioNone.Name = "radioNone";
            this.radioNone.TabStop = true;
            this.radioNone.UseVisualStyleBackColor = true;
            // textDel3
            resources.ApplyResources(this.textDel3, "textDel3");
            this.textDel3.Name = "textDel3";
            // radioObjectId
            resources.ApplyResources(this.radioObjectId, "radioObjectId");
            this.radioObjectId.Name = "radioObjectId";
            this.radioObjectId.UseVisualStyleBackColor = true;
            // radioNumber
            resources.ApplyResources(this.radioNumber, "radioNumber");
            this.radioNumber.Checked = true;
            this.radioNumber.Name = "radioNumber";
            this.radioNumber.TabStop = true;
            this.radioNumber.UseVisualStyleBackColor = true;
            // checkCategoryName
            resources.ApplyResources(this.checkCategoryName, "checkCategoryName");
            this.checkCategoryName.Name = "checkCategoryName";
            this.checkCategoryName.UseVisualStyleBackColor = true;
            // textDel2
            resources.ApplyResources(this.textDel2, "textDel2");
            this.textDel2.Name = "textDel2";
            // textDel1
            resources.ApplyResources(this.textDel1, "textDel1");
            this.textDel1.Name = "textDel1";
            // checkTypeName
            resources.ApplyResources(this.checkTypeName, "checkTypeName");
            this.checkTypeName.Name = "checkTypeName";
            this.checkTypeName.UseVisualStyleBackColor = true;
            // checkFamName
            resources.ApplyResources(this.checkFamName, "checkFamName");
            this.checkFamName.Name = "checkFamName";
            this.checkFamName.UseVisualStyleBackColor = true;
            // textBlockName
            resources.ApplyResources(this.textBlockName, "textBlockName");
            this.textBlockName.Name = "textBlockName";
            // radioBlockAutoName
            resources.ApplyResources(this.radioBlockAutoName, "radioBlockAutoName");
            this.radioBlockAutoName.Checked = true;
            this.radioBlockAutoName.Name = "radioBlockAutoName";
            this.radioBlockAutoName.TabStop = true;
            this.radioBlockAutoName.UseVisualStyleBackColor = true;
            // radioBlockNameFix
            resources.ApplyResources(this.radioBlockNameFix, "radioBlockNameFix");
            this.radioBlockNameFix.Name = "radioBlockNameFix";
            this.radioBlockNameFix.UseVisualStyleBackColor = true;
            // label24
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            // groupBlockGeneral
            resources.ApplyResources(this.groupBlockGeneral, "groupBlockGeneral");
            this.groupBlockGeneral.Controls.Add(this.radioDontProcess);
            this.groupBlockGeneral.Controls.Add(this.radioBlockUseTemplate);
            this.groupBlockGeneral.Controls.Add(this.radioBlockRename);
            this.groupBlockGeneral.Controls.Add(this.radioBlockDontRename);
            this.groupBlockGeneral.Controls.Add(this.comboBlocksList);
            this.groupBlockGeneral.Controls.Add(this.labelBlocksList);
            this.groupBlockGeneral.Name = "groupBlockGeneral";
            this.groupBlockGeneral.TabStop = false;
            // radioDontProcess
            resources.ApplyResources(this.radioDontProcess, "radioDontProcess");
            this.radioDontProcess.Name = "radioDontProcess";
            this.radioDontProcess.UseVisualStyleBackColor = true;
            // radioBlockUseTemplate
            resources.ApplyResources(this.radioBlockUseTemplate, "radioBlockUseTemplate");
            this.radioBlockUseTemplate.Name = "radioBlockUseTemplate";
            this.radioBlockUseTemplate.UseVisualStyleBackColor = true;
            // radioBlockRename
            resources.ApplyResources(this.radioBlockRename, "radioBlockRename");
            this.radioBlockRename.Name = "radioBlockRename";
            this.radioBlockRename.UseVisualStyleBackColor = true;
            // radioBlockDontRename
            resources.ApplyResources(this.radioBlockDontRename, "radioBlockDontRename");
            this.radioBlockDontRename.Checked = true;
            this.radioBlockDontRename.Name = "radioBlockDontRename";
            this.radioBlockDontRename.TabStop = true;
            this.radioBlockDontRename.UseVisualStyleBackColor = true;
            // comboBlocksList
            resources.ApplyResources(this.comboBlocksList, "comboBlocksList");
            this.comboBlocksList.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBlocksList.FormattingEnabled = true;
            this.comboBlocksList.Name = "comboBlocksList";
            // labelBlocksList
            resources.ApplyResources(this.labelBlocksList, "labelBlocksList");
            this.labelBlocksList.Name = "labelBlocksList";
            // tabLayerWalls
            resources.ApplyResources(this.tabLayerWalls, "tabLayerWalls");
            this.tabLayerWalls.Controls.Add(this.radioWallLayers);
            this.tabLayerWalls.Controls.Add(this.radioWallMat);
            this.tabLayerWalls.Controls.Add(this.label14);
            this.tabLayerWalls.Controls.Add(this.dgMat);
            this.tabLayerWalls.Controls.Add(this.dgvWalls);
            this.tabLayerWalls.Name = "tabLayerWalls";
            this.tabLayerWalls.UseVisualStyleBackColor = true;
            // radioWallLayers
            resources.ApplyResources(this.radioWallLayers, "radioWallLayers");
            this.radioWallLayers.Name = "radioWallLayers";
            this.radioWallLayers.TabStop = true;
            this.radioWallLayers.UseVisualStyleBackColor = true;
            // radioWallMat
            resources.ApplyResources(this.radioWallMat, "radioWallMat");
            this.radioWallMat.Name = "radioWallMat";
            this.radioWallMat.TabStop = true;
            this.radioWallMat.UseVisualStyleBackColor = true;
            // label14
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // dgMat
            resources.ApplyResources(this.dgMat, "dgMat");
            dataGridViewCellStyle1.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = global::System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 7.875F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = global::System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = global::System.Windows.Forms.DataGridViewTriState.True;
            this.dgMat.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgMat.ColumnHeadersHeightSizeMode = global::System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = global::System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 7.875F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = global::System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = global::System.Windows.Forms.DataGridViewTriState.False;
            this.dgMat.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgMat.Name = "dgMat";
            dataGridViewCellStyle3.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = global::System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 7.875F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = global::System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = global::System.Windows.Forms.DataGridViewTriState.True;
            this.dgMat.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            // dgvWalls
            resources.ApplyResources(this.dgvWalls, "dgvWalls");
            this.dgvWalls.AllowUserToAddRows = false;
            this.dgvWalls.AllowUserToDeleteRows = false;
            dataGridViewCellStyle4.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = global::System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 7.875F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = global::System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = global::System.Windows.Forms.DataGridViewTriState.True;
            this.dgvWalls.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dgvWalls.ColumnHeadersHeightSizeMode = global::System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle5.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = global::System.Drawing.SystemColors.Window;
            dataGridViewCellStyle5.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 7.875F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = global::System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = global::System.Windows.Forms.DataGridViewTriState.False;
            this.dgvWalls.DefaultCellStyle = dataGridViewCellStyle5;
            this.dgvWalls.Name = "dgvWalls";
            dataGridViewCellStyle6.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = global::System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 7.875F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = global::System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = global::System.Windows.Forms.DataGridViewTriState.True;
            this.dgvWalls.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
            // tabAnnotationFamilies
            resources.ApplyResources(this.tabAnnotationFamilies, "tabAnnotationFamilies");
            this.tabAnnotationFamilies.Controls.Add(this.textBox1);
            this.tabAnnotationFamilies.Controls.Add(this.groupBoxAnnoSettings);
            this.tabAnnotationFamilies.Controls.Add(this.checkAllAuto);
            this.tabAnnotationFamilies.Controls.Add(this.butEndEdit);
            this.tabAnnotationFamilies.Controls.Add(this.textStatus);
            this.tabAnnotationFamilies.Controls.Add(this.dgParAssignments);
            this.tabAnnotationFamilies.Controls.Add(this.label8);
            this.tabAnnotationFamilies.Controls.Add(this.dgAnnotationFamilies);
            this.tabAnnotationFamilies.Controls.Add(this.label7);
            this.tabAnnotationFamilies.Name = "tabAnnotationFamilies";
            this.tabAnnotationFamilies.UseVisualStyleBackColor = true;
            // textBox1
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            // groupBoxAnnoSettings
            resources.ApplyResources(this.groupBoxAnnoSettings, "groupBoxAnnoSettings");
            this.groupBoxAnnoSettings.Controls.Add(this.toolStrip1);
            this.groupBoxAnnoSettings.Controls.Add(this.label22);
            this.groupBoxAnnoSettings.Controls.Add(this.comboUnassignedAtts);
            this.groupBoxAnnoSettings.Name = "groupBoxAnnoSettings";
            this.groupBoxAnnoSettings.TabStop = false;
            // toolStrip1
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.ImageScalingSize = new global::System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButton1});
            this.toolStrip1.Name = "toolStrip1";
            // toolStripDropDownButton1
            resources.ApplyResources(this.toolStripDropDownButton1, "toolStripDropDownButton1");
            this.toolStripDropDownButton1.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton1.DropDownItems.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2,
            this.toolStripMenuItem3,
            this.toolStripMenuItem4,
            this.toolStripMenuItem5});
            this.toolStripDropDownButton1.Margin = new global::System.Windows.Forms.Padding(0, 2, 0, 20);
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            // toolStripMenuItem1
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            this.toolStripMenuItem1.CheckOnClick = true;
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            // toolStripMenuItem2
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            this.toolStripMenuItem2.CheckOnClick = true;
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            // toolStripMenuItem3
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            this.toolStripMenuItem3.CheckOnClick = true;
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            // toolStripMenuItem4
            resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
            this.toolStripMenuItem4.CheckOnClick = true;
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            // toolStripMenuItem5
            resources.ApplyResources(this.toolStripMenuItem5, "toolStripMenuItem5");
            this.toolStripMenuItem5.CheckOnClick = true;
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            // label22
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // comboUnassignedAtts
            resources.ApplyResources(this.comboUnassignedAtts, "comboUnassignedAtts");
            this.comboUnassignedAtts.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboUnassignedAtts.FormattingEnabled = true;
            this.comboUnassignedAtts.Name = "comboUnassignedAtts";
            // checkAllAuto
            resources.ApplyResources(this.checkAllAuto, "checkAllAuto");
            this.checkAllAuto.Name = "checkAllAuto";
            this.checkAllAuto.UseVisualStyleBackColor = true;
            // butEndEdit
            resources.ApplyResources(this.butEndEdit, "butEndEdit");
            this.butEndEdit.Name = "butEndEdit";
            this.butEndEdit.UseVisualStyleBackColor = true;
            // textStatus
            resources.ApplyResources(this.textStatus, "textStatus");
            this.textStatus.Name = "textStatus";
            this.textStatus.ReadOnly = true;
            // dgParAssignments
            resources.ApplyResources(this.dgParAssignments, "dgParAssignments");
            dataGridViewCellStyle7.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = global::System.Drawing.SystemColors.Control;
            dataGridViewCellStyle7.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 7.875F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle7.ForeColor = global::System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle7.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = global::System.Windows.Forms.DataGridViewTriState.True;
            this.dgParAssignments.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle7;
            this.dgParAssignments.ColumnHeadersHeightSizeMode = global::System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle8.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = global::System.Drawing.SystemColors.Window;
            dataGridViewCellStyle8.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 7.875F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle8.ForeColor = global::System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle8.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = global::System.Windows.Forms.DataGridViewTriState.False;
            this.dgParAssignments.DefaultCellStyle = dataGridViewCellStyle8;
            this.dgParAssignments.Name = "dgParAssignments";
            dataGridViewCellStyle9.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle9.BackColor = global::System.Drawing.SystemColors.Control;
            dataGridViewCellStyle9.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 7.875F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle9.ForeColor = global::System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle9.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle9.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle9.WrapMode = global::System.Windows.Forms.DataGridViewTriState.True;
            this.dgParAssignments.RowHeadersDefaultCellStyle = dataGridViewCellStyle9;
            // label8
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // dgAnnotationFamilies
            resources.ApplyResources(this.dgAnnotationFamilies, "dgAnnotationFamilies");
            this.dgAnnotationFamilies.AllowUserToAddRows = false;
            this.dgAnnotationFamilies.AllowUserToDeleteRows = false;
            dataGridViewCellStyle10.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle10.BackColor = global::System.Drawing.SystemColors.Control;
            dataGridViewCellStyle10.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 7.875F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle10.ForeColor = global::System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle10.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle10.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle10.WrapMode = global::System.Windows.Forms.DataGridViewTriState.True;
            this.dgAnnotationFamilies.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle10;
            this.dgAnnotationFamilies.ColumnHeadersHeightSizeMode = global::System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle11.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle11.BackColor = global::System.Drawing.SystemColors.Window;
            dataGridViewCellStyle11.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 7.875F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle11.ForeColor = global::System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle11.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle11.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle11.WrapMode = global::System.Windows.Forms.DataGridViewTriState.False;
            this.dgAnnotationFamilies.DefaultCellStyle = dataGridViewCellStyle11;
            this.dgAnnotationFamilies.Name = "dgAnnotationFamilies";
            dataGridViewCellStyle12.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle12.BackColor = global::System.Drawing.SystemColors.Control;
            dataGridViewCellStyle12.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 7.875F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle12.ForeColor = global::System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle12.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle12.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle12.WrapMode = global::System.Windows.Forms.DataGridViewTriState.True;
            this.dgAnnotationFamilies.RowHeadersDefaultCellStyle = dataGridViewCellStyle12;
            // label7
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // tabDoorsWindows
            resources.ApplyResources(this.tabDoorsWindows, "tabDoorsWindows");
            this.tabDoorsWindows.Controls.Add(this.groupBox8);
            this.tabDoorsWindows.Controls.Add(this.groupBox6);
            this.tabDoorsWindows.Controls.Add(this.groupBox1);
            this.tabDoorsWindows.Controls.Add(this.label18);
            this.tabDoorsWindows.Controls.Add(this.label9);
            this.tabDoorsWindows.Controls.Add(this.label5);
            this.tabDoorsWindows.Controls.Add(this.labelF1);
            this.tabDoorsWindows.Controls.Add(this.labelT1);
            this.tabDoorsWindows.Controls.Add(this.comboWinR);
            this.tabDoorsWindows.Controls.Add(this.comboDoorR);
            this.tabDoorsWindows.Controls.Add(this.comboWinL);
            this.tabDoorsWindows.Controls.Add(this.comboDoorL);
            this.tabDoorsWindows.Controls.Add(this.comboWinU);
            this.tabDoorsWindows.Controls.Add(this.comboDoorU);
            this.tabDoorsWindows.Controls.Add(this.comboWinO);
            this.tabDoorsWindows.Controls.Add(this.comboDoorO);
            this.tabDoorsWindows.Controls.Add(this.panel3);
            this.tabDoorsWindows.Controls.Add(this.dgDoorWin);
            this.tabDoorsWindows.Controls.Add(this.pictureBox1);
            this.tabDoorsWindows.Name = "tabDoorsWindows";
            this.tabDoorsWindows.UseVisualStyleBackColor = true;
            // groupBox8
            resources.ApplyResources(this.groupBox8, "groupBox8");
            this.groupBox8.Controls.Add(this.checkPoly);
            this.groupBox8.Controls.Add(this.textLayer);
            this.groupBox8.Controls.Add(this.label15);
            this.groupBox8.Controls.Add(this.checkExplode);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.TabStop = false;
            // checkPoly
            resources.ApplyResources(this.checkPoly, "checkPoly");
            this.checkPoly.Name = "checkPoly";
            this.checkPoly.UseVisualStyleBackColor = true;
            // textLayer
            resources.ApplyResources(this.textLayer, "textLayer");
            this.textLayer.Name = "textLayer";
            // label15
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // checkExplode
            resources.ApplyResources(this.checkExplode, "checkExplode");
            this.checkExplode.Name = "checkExplode";
            this.checkExplode.UseVisualStyleBackColor = true;
            // groupBox6
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.Controls.Add(this.radioUnit_CM);
            this.groupBox6.Controls.Add(this.radioUnit_M);
            this.groupBox6.Controls.Add(this.comboPrecision);
            this.groupBox6.Controls.Add(this.label19);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.TabStop = false;
            // radioUnit_CM
            resources.ApplyResources(this.radioUnit_CM, "radioUnit_CM");
            this.radioUnit_CM.Checked = true;
            this.radioUnit_CM.Name = "radioUnit_CM";
            this.radioUnit_CM.TabStop = true;
            this.radioUnit_CM.UseVisualStyleBackColor = true;
            // radioUnit_M
            resources.ApplyResources(this.radioUnit_M, "radioUnit_M");
            this.radioUnit_M.Name = "radioUnit_M";
            this.radioUnit_M.UseVisualStyleBackColor = true;
            // comboPrecision
            resources.ApplyResources(this.comboPrecision, "comboPrecision");
            this.comboPrecision.FormattingEnabled = true;
            this.comboPrecision.Items.AddRange(new object[] {
            resources.GetString("comboPrecision.Items"),
            resources.GetString("comboPrecision.Items1"),
            resources.GetString("comboPrecision.Items2"),
            resources.GetString("comboPrecision.Items3")});
            this.comboPrecision.Name = "comboPrecision";
            // label19
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // groupBox1
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.comboAnnoFam);
            this.groupBox1.Controls.Add(this.label16);
            this.groupBox1.Controls.Add(this.radioFam);
            this.groupBox1.Controls.Add(this.radioAnno);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // comboAnnoFam
            resources.ApplyResources(this.comboAnnoFam, "comboAnnoFam");
            this.comboAnnoFam.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAnnoFam.FormattingEnabled = true;
            this.comboAnnoFam.Name = "comboAnnoFam";
            // label16
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // radioFam
            resources.ApplyResources(this.radioFam, "radioFam");
            this.radioFam.Checked = true;
            this.radioFam.Name = "radioFam";
            this.radioFam.TabStop = true;
            this.radioFam.UseVisualStyleBackColor = true;
            // radioAnno
            resources.ApplyResources(this.radioAnno, "radioAnno");
            this.radioAnno.Name = "radioAnno";
            this.radioAnno.UseVisualStyleBackColor = true;
            // label18
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // label9
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // label5
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // labelF1
            resources.ApplyResources(this.labelF1, "labelF1");
            this.labelF1.Name = "labelF1";
            // labelT1
            resources.ApplyResources(this.labelT1, "labelT1");
            this.labelT1.Name = "labelT1";
            // comboWinR
            resources.ApplyResources(this.comboWinR, "comboWinR");
            this.comboWinR.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboWinR.FormattingEnabled = true;
            this.comboWinR.Name = "comboWinR";
            // comboDoorR
            resources.ApplyResources(this.comboDoorR, "comboDoorR");
            this.comboDoorR.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDoorR.FormattingEnabled = true;
            this.comboDoorR.Name = "comboDoorR";
            // comboWinL
            resources.ApplyResources(this.comboWinL, "comboWinL");
            this.comboWinL.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboWinL.FormattingEnabled = true;
            this.comboWinL.Name = "comboWinL";
            // comboDoorL
            resources.ApplyResources(this.comboDoorL, "comboDoorL");
            this.comboDoorL.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDoorL.FormattingEnabled = true;
            this.comboDoorL.Name = "comboDoorL";
            // comboWinU
            resources.ApplyResources(this.comboWinU, "comboWinU");
            this.comboWinU.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboWinU.FormattingEnabled = true;
            this.comboWinU.Name = "comboWinU";
            // comboDoorU
            resources.ApplyResources(this.comboDoorU, "comboDoorU");
            this.comboDoorU.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDoorU.FormattingEnabled = true;
            this.comboDoorU.Name = "comboDoorU";
            // comboWinO
            resources.ApplyResources(this.comboWinO, "comboWinO");
            this.comboWinO.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboWinO.FormattingEnabled = true;
            this.comboWinO.Name = "comboWinO";
            // comboDoorO
            resources.ApplyResources(this.comboDoorO, "comboDoorO");
            this.comboDoorO.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDoorO.FormattingEnabled = true;
            this.comboDoorO.Name = "comboDoorO";
            // panel3
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Controls.Add(this.radioFenster);
            this.panel3.Controls.Add(this.radioDoor);
            this.panel3.Name = "panel3";
            // radioFenster
            resources.ApplyResources(this.radioFenster, "radioFenster");
            this.radioFenster.Name = "radioFenster";
            this.radioFenster.UseVisualStyleBackColor = true;
            // radioDoor
            resources.ApplyResources(this.radioDoor, "radioDoor");
            this.radioDoor.Checked = true;
            this.radioDoor.Name = "radioDoor";
            this.radioDoor.TabStop = true;
            this.radioDoor.UseVisualStyleBackColor = true;
            // dgDoorWin
            resources.ApplyResources(this.dgDoorWin, "dgDoorWin");
            dataGridViewCellStyle13.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle13.BackColor = global::System.Drawing.SystemColors.Control;
            dataGridViewCellStyle13.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 7.875F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle13.ForeColor = global::System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle13.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle13.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle13.WrapMode = global::System.Windows.Forms.DataGridViewTriState.True;
            this.dgDoorWin.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle13;
            this.dgDoorWin.ColumnHeadersHeightSizeMode = global::System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle14.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle14.BackColor = global::System.Drawing.SystemColors.Window;
            dataGridViewCellStyle14.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 7.875F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle14.ForeColor = global::System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle14.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle14.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle14.WrapMode = global::System.Windows.Forms.DataGridViewTriState.False;
            this.dgDoorWin.DefaultCellStyle = dataGridViewCellStyle14;
            this.dgDoorWin.Name = "dgDoorWin";
            dataGridViewCellStyle15.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle15.BackColor = global::System.Drawing.SystemColors.Control;
            dataGridViewCellStyle15.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 7.875F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle15.ForeColor = global::System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle15.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle15.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle15.WrapMode = global::System.Windows.Forms.DataGridViewTriState.True;
            this.dgDoorWin.RowHeadersDefaultCellStyle = dataGridViewCellStyle15;
            // pictureBox1
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = global::RevitToDWG.Properties.Resources.Doors;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // textCurrConfig
            resources.ApplyResources(this.textCurrConfig, "textCurrConfig");
            this.textCurrConfig.Name = "textCurrConfig";
            this.textCurrConfig.ReadOnly = true;
            // label13
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // butOK
            resources.ApplyResources(this.butOK, "butOK");
            this.butOK.Name = "butOK";
            this.butOK.UseVisualStyleBackColor = true;
            // butCancel
            resources.ApplyResources(this.butCancel, "butCancel");
            this.butCancel.Name = "butCancel";
            this.butCancel.UseVisualStyleBackColor = true;
            // butApply
            resources.ApplyResources(this.butApply, "butApply");
            this.butApply.Name = "butApply";
            this.butApply.UseVisualStyleBackColor = true;
            // contextMenuStrip1
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.ImageScalingSize = new global::System.Drawing.Size(32, 32);
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            // imageList1
            this.imageList1.ColorDepth = global::System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.imageList1, "imageList1");
            this.imageList1.TransparentColor = global::System.Drawing.Color.Transparent;
            // ExpConfig
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.butApply);
            this.Controls.Add(this.butOK);
            this.Controls.Add(this.textCurrConfig);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.propSheet);
            this.Name = "ExpConfig";
            this.propSheet.ResumeLayout(false);
            this.tabGeneralOptions.ResumeLayout(false);
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            this.groupBox12.ResumeLayout(false);
            this.groupBox12.PerformLayout();
            this.groupBox9.ResumeLayout(false);
            this.groupBox9.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox10.ResumeLayout(false);
            this.groupBox10.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabLayerGeneral.ResumeLayout(false);
            this.tabLayerSymbols.ResumeLayout(false);
            this.tabLayerSymbols.PerformLayout();
            this.tabBlocks.ResumeLayout(false);
            this.tabBlocks.PerformLayout();
            this.groupBoxAttsFromPars.ResumeLayout(false);
            this.groupBoxAttsFromPars.PerformLayout();
            this.groupAttribOptions.ResumeLayout(false);
            this.groupAttribOptions.PerformLayout();
            this.groupBlockRename.ResumeLayout(false);
            this.groupBlockRename.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBlockGeneral.ResumeLayout(false);
            this.groupBlockGeneral.PerformLayout();
            this.tabLayerWalls.ResumeLayout(false);
            this.tabLayerWalls.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)this.dgMat).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)this.dgvWalls).EndInit();
            this.tabAnnotationFamilies.ResumeLayout(false);
            this.tabAnnotationFamilies.PerformLayout();
            this.groupBoxAnnoSettings.ResumeLayout(false);
            this.groupBoxAnnoSettings.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)this.dgParAssignments).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)this.dgAnnotationFamilies).EndInit();
            this.tabDoorsWindows.ResumeLayout(false);
            this.tabDoorsWindows.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)this.dgDoorWin).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)this.pictureBox1).EndInit();
            this.Icon = ((global::System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
