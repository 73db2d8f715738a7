/*
 * Holds the data records and dialog used to configure an export from Revit to DWG. blockInfoStruct
 * keeps one entry's block, transform and attribute options, with copy, equality and relevance
 * checks, and packs three switches into a bit word. CatetoryReplacement orders name and count
 * pairs, layerInfoStruct holds layer and colour data, and ComboBoxItem gives combo boxes a value
 * plus an optional description. ExpConfigCreate builds a new configuration through
 * ReviToDWG_App.configManager from a document export setting, from an existing configuration, or
 * empty. It can make the new configuration current and then reports its name to the owning
 * ExportDlg.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.UI;
using Autodesk.Revit;
using Autodesk.Revit.DB;



using System.Windows.Forms.Design;
using Autodesk.Revit.DB.Structure;

namespace RevitToDWG
{
    /// <summary>
    /// Options for one family/type or category entry. The fields in the first region are settings
    /// that are copied and compared. rowIndex and bModified are working state that setFrom and
    /// IsEqualTo do not carry over or compare.
    /// </summary>
    class blockInfoStruct
    {
        #region Block and tags data
        public string blockName;

        public string familyName;
        public string typeName;
        public bool bIsFamily;

        public int catId;
        public string catName;

        public bool bModifyBlock;
        public bool bAutomaticName;

        public bool bUseFromTemplate;
        public string blockForAtts;
        public string blockNameFormat;
        public string nameTextStye;


        public bool bTransform;
        public bool bAttribgsForTags;
        public bool bAttribsForPars;
        public bool bAttsfromBlock;
        public bool bAttsFromTagsAutomatic;

        public double posX, posY, posZ;
        public double scaleX, scaleY, scaleZ;
        public double rotation;

        public double txtHeight;
        public double txtOffset;

        public bool bRedefineBlock;
        public bool bDontProcess;

        public bool bModifyBlockLayersToLayer_0;

        /// <summary>
        /// Bit word read and written by the accessor pairs below: bit 0 redefine block, bit 1 don't
        /// process, bit 2 move block layers to layer 0. Each setter updates both the bit and its
        /// matching bool field. IsEqualTo compares this word, while bIsRelevant reads the bool
        /// fields.
        /// </summary>
        public uint iMultiFlag;

        #endregion

        #region Temporal data
        /// <summary>
        /// Stays -1 until a caller assigns a row.
        /// </summary>
        public int rowIndex;
        public bool bModified;
        #endregion
        /// <summary>
        /// Starts with every option off and the name strings empty rather than null, so the
        /// CompareTo calls in IsEqualTo have a string to work on. bModifyBlockLayersToLayer_0 is
        /// not set here and keeps the field default, false.
        /// </summary>
        public blockInfoStruct(bool bIsFamily_p, int catId_p, string catName_p, 
            string familyName_p, string typeName_p)
        {
            bModified = false;
            bUseFromTemplate = false;

            bIsFamily = bIsFamily_p;
            catId = catId_p;
            catName = catName_p;
            familyName = familyName_p;
            typeName = typeName_p;

            bModifyBlock = false;
            bAutomaticName = false;
            blockName = "";
            blockForAtts = "";
            blockNameFormat = "";
            nameTextStye = "";
            rowIndex = -1;

            bAttsFromTagsAutomatic = bAttsfromBlock = bAttribsForPars = bAttribgsForTags = bTransform = false;
            
            posX = posY = posZ = scaleX = scaleY = scaleZ = rotation = txtHeight = txtOffset = 0;

            iMultiFlag = 0;

            bRedefineBlock = false;
            bDontProcess = false;
        }
        /// <summary>
        /// Copies every setting, including iMultiFlag and its three bool mirrors. bModified is
        /// reset to false so the target counts as unchanged after the copy, and rowIndex is left
        /// alone so the target keeps its own row.
        /// </summary>
        public void setFrom(blockInfoStruct info_p)
        {
            bIsFamily = info_p.bIsFamily;
            catId = info_p.catId;
            catName = info_p.catName;
            familyName = info_p.familyName;
            typeName = info_p.typeName;
            bModifyBlock = info_p.bModifyBlock;
            bAutomaticName = info_p.bAutomaticName;
            bUseFromTemplate = info_p.bUseFromTemplate;

            blockName = info_p.blockName;
            blockForAtts = info_p.blockForAtts;
            blockNameFormat = info_p.blockNameFormat;
            nameTextStye = info_p.nameTextStye;

            bTransform = info_p.bTransform;
            bAttribgsForTags = info_p.bAttribgsForTags;
            bAttribsForPars = info_p.bAttribsForPars;
            bAttsfromBlock = info_p.bAttsfromBlock;
            bAttsFromTagsAutomatic = info_p.bAttsFromTagsAutomatic;

            posX = info_p.posX;
            posY = info_p.posY;
            posZ = info_p.posZ;
            scaleX = info_p.scaleX;
            scaleY = info_p.scaleY;
            scaleZ = info_p.scaleZ;
            rotation = info_p.rotation;
            txtHeight = info_p.txtHeight;
            txtOffset = info_p.txtOffset;

            bRedefineBlock = info_p.bRedefineBlock; 
            bDontProcess = info_p.bDontProcess;
            bModifyBlockLayersToLayer_0 = info_p.bModifyBlockLayersToLayer_0;
            
            iMultiFlag = info_p.iMultiFlag;

            bModified = false;
        }
        /// <summary>
        /// Compares settings in layers. The identity fields, the top-level switches and iMultiFlag
        /// must always match, and detail fields are compared only when the switch that enables them
        /// is on. For example, two entries with bModifyBlock false but different blockName values
        /// are equal. Doubles are compared through Utils.dblEq rather than ==. The nested checks
        /// read this entry's flags, which is valid because the matching flags were already found
        /// equal.
        /// </summary>
        public bool IsEqualTo(blockInfoStruct info_p)
        {
            if (!(bIsFamily.CompareTo(info_p.bIsFamily) == 0 && catId == info_p.catId && catName.CompareTo(info_p.catName) == 0 && familyName.CompareTo(info_p.familyName) == 0 && typeName.CompareTo(info_p.typeName) == 0 && (bModifyBlock == info_p.bModifyBlock) && (bAttribgsForTags == info_p.bAttribgsForTags) 
                && (bAttribsForPars == info_p.bAttribsForPars) && (bUseFromTemplate == info_p.bUseFromTemplate))
                || !(iMultiFlag == info_p.iMultiFlag)
            ) return false;

            if (bModifyBlock)
            {
                if (!(bAutomaticName == info_p.bAutomaticName)) return false;
                if (blockNameFormat.CompareTo(info_p.blockNameFormat) != 0) return false;
                if (!(bUseFromTemplate == info_p.bUseFromTemplate)) return false;
                // An explicit name counts only when it comes from a template or is typed by hand.
                // With automatic naming and no template, the name is built from blockNameFormat,
                // which was compared above.
                if (bUseFromTemplate)
                {
                    if (blockName.CompareTo(info_p.blockName) != 0) return false;
                }
                if (!bAutomaticName && !bUseFromTemplate)
                {
                    if (blockName.CompareTo(info_p.blockName) != 0) return false;
                }
            }
            // Position, scale and rotation matter only when a transform is applied. When both
            // entries have bTransform false, differing coordinates are ignored.
            if (!(bTransform == info_p.bTransform)) 
                return false;
            else if (bTransform)
            {
                if (!(Utils.dblEq(posX,info_p.posX) && Utils.dblEq(posY,info_p.posY) && Utils.dblEq(posZ,info_p.posZ)
                    && Utils.dblEq(scaleX,info_p.scaleX) && Utils.dblEq(scaleY,info_p.scaleY) && Utils.dblEq(scaleZ,info_p.scaleZ)
                    && Utils.dblEq(rotation,info_p.rotation)
                     )
                )
                    return false;
            }
            // The attribute source is compared when either tags or parameters produce attributes.
            // blockForAtts matters only when attributes are neither taken from the block itself
            // nor chosen automatically.
            if (bAttribgsForTags || bAttribsForPars)
            {
                if (!(bAttsfromBlock == info_p.bAttsfromBlock)) return false;
                if (!(bAttsFromTagsAutomatic == info_p.bAttsFromTagsAutomatic)) return false;
                if (!(bAttsfromBlock) && !(bAttsFromTagsAutomatic)) 
                    if (blockForAtts.CompareTo(info_p.blockForAtts) != 0) return false;
            }
            // Text style, height and offset are compared only for parameter attributes.
            if (bAttribsForPars)
            {
                if (!(nameTextStye.CompareTo(info_p.nameTextStye) == 0 && Utils.dblEq(txtHeight,info_p.txtHeight) && Utils.dblEq(txtOffset,info_p.txtOffset)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false only when all six of the block, tag, parameter, redefine, template and
        /// don't-process bools are false. Any single one set makes the entry relevant.
        /// </summary>
        public bool bIsRelevant()
        {
            if (
                    (!bModifyBlock && !bAttribgsForTags && !bAttribsForPars  && !bRedefineBlock) 
                    && 
                    !bUseFromTemplate && !bDontProcess
                ) return false;
            
            return true;
        }

        /// <summary>
        /// Reads bit 0 with width 1, so the result is 0 or 1.
        /// </summary>
        public bool bGetRedefineBlock()
        {
            return Utils.getMultiFlagValFromBitsDefinition(iMultiFlag, 0, 1) == 1;
        }
        /// <summary>
        /// Sets bit 0 to 1 or 0 and mirrors the value into bRedefineBlock.
        /// </summary>
        public void bSetRedefineBlock(bool bVal)
        {
            Utils.setMultiFlagValFromBitsDefinition(ref iMultiFlag, 0, 1, bVal?1:0);
            bRedefineBlock = bVal;
        }

        public bool bGetDontProcess()
        {
            return Utils.getMultiFlagValFromBitsDefinition(iMultiFlag, 1, 1) == 1;
        }
        public void bSetDontProcess(bool bVal)
        {
            Utils.setMultiFlagValFromBitsDefinition(ref iMultiFlag, 1, 1, bVal ? 1 : 0);
            bDontProcess = bVal;
        }
        public bool bGetModifyBlockLayersToLayer_0()
        {
            return Utils.getMultiFlagValFromBitsDefinition(iMultiFlag, 2, 1) == 1;
        }
        public void bSetModifyBlockLayersToLayer_0(bool bVal)
        {
            Utils.setMultiFlagValFromBitsDefinition(ref iMultiFlag, 2, 1, bVal ? 1 : 0);
            bModifyBlockLayersToLayer_0 = bVal;
        }
        

    }
    /// <summary>
    /// Name and count pair that sorts by count ascending, then by name for equal counts. For
    /// example, (B,2) sorts before (A,3), and (A,3) sorts before (B,3).
    /// </summary>
    public class CatetoryReplacement : IComparable
    {
        private string name;
        private int count;

        public string Name { get => name; set => name = value; }
        public int Count { get => count; set => count = value; }
        public CatetoryReplacement(string name_p, int count_p)
        {
            name = name_p;
            count = count_p;
        }
        /// <summary>
        /// Returns 1, meaning this sorts after obj, when obj is null or is not a
        /// CatetoryReplacement.
        /// </summary>
        public int CompareTo(Object obj)
        {
            int ret = 1;
            if (obj != null && obj is CatetoryReplacement)
            {
                CatetoryReplacement cat = obj as CatetoryReplacement;
                if (count == cat.count)
                {
                    ret = name.CompareTo(cat.name);
                }
                else
                {
                    ret = count.CompareTo(cat.count);
                }
            }
            return ret;

        }
        /// <summary>
        /// Static form that matches the Comparison delegate shape, for use with List.Sort. Returns
        /// 1 if either argument is null.
        /// </summary>
        public static int Compare(CatetoryReplacement x, CatetoryReplacement y)
        {
            int ret = 1;
            if (x != null && y != null)
            {
                ret = x.CompareTo(y);
            }
            return ret;

        }


    }

    /// <summary>
    /// Primary and secondary layer names and colour values for a category. The record also has a
    /// category type, a special type, a parent record and an assigned flag.
    /// </summary>
    class layerInfoStruct
    {
        public string Layer;
        public string LayerSec;

        public int col;
        public int colSec;

        public int catId;
        public int categoryType;
        public int specialType;


        public layerInfoStruct parent;

        public bool bLayerAssigned;

        public Category category;

    }

    /// <summary>
    /// Combo box entry. The control shows the string returned by ToString, while code reads val and
    /// desc.
    /// </summary>
    class ComboBoxItem
    {
        public string val;
        public string desc;
        
        public ComboBoxItem (string val, string desc)
        {
            this.val = val;
            this.desc = desc;
        }

        /// <summary>
        /// Shows "val|desc", or just val when desc is null or empty. For example, ("A","B") shows
        /// "A|B" and ("A","") shows "A".
        /// </summary>
        public override string ToString()
        {
            return val + ((desc == null || desc.Length <= 0) ? "" : "|" + desc);
        }
        public string getVal()
        {
            return val;
        }
        public string getDesc()
        {
            return desc;
        }
        /// <summary>
        /// Selects the first ComboBoxItem whose val equals val, using case-sensitive Equals. Items
        /// of other types are skipped. If nothing matches, or an argument is null, the current
        /// selection is unchanged.
        /// </summary>
        public static void select(ComboBox comboBox, string val)
        {
            if (comboBox != null && val != null && comboBox.Items != null)
                foreach(Object item in comboBox.Items)
                {
                    if (item is ComboBoxItem)
                    {
                        if (((ComboBoxItem) item).val.Equals(val))
                        {
                            comboBox.SelectedItem = item;
                            break;
                        }
                    }
                }
        }
    }

    /// <summary>
    /// Dialog for creating a new export configuration. Its radio buttons choose the source, and
    /// each button enables only its own combo box.
    /// </summary>
    public class ExpConfigCreate : Form
    {
        ExportDlg parent;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboConfigTemplates;
        private System.Windows.Forms.RadioButton radioFrmExportSetting;
        private System.Windows.Forms.RadioButton radioFromCurrent;
        private System.Windows.Forms.TextBox textBoxNewConfig;
        private System.Windows.Forms.Button butCreateConfig;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboRevitSettings;
        private System.Windows.Forms.CheckBox checkBoxActivate;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.RadioButton radioNewEmpty;
        public bool bEmptyConfigSelected = false;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent must run first because it creates the controls. Sorted is turned on
        /// before the fills so items sort as they are added. handleRadioSelection then syncs the
        /// combo boxes with the default radio choice. The KeyPress handler filters what can be
        /// typed into the new configuration name.
        /// </summary>
        public ExpConfigCreate(ExportDlg parent)
        {
            this.parent = parent;
            InitializeComponent();
            this.comboRevitSettings.Sorted = true;
            this.comboConfigTemplates.Sorted = true;
            fillRevitSettings();
            fillTemplates();
            handleRadioSelection();
            this.textBoxNewConfig.KeyPress += new KeyPressEventHandler(ReviToDWG_App.validator.acceptValidFileAndDirectoryNameKeyPress);
        }

        /// <summary>
        /// fillComboBox returns the number of configurations added. With none, the
        /// copy-from-existing option is disabled and unchecked.
        /// </summary>
        private void fillTemplates()
        {
            if (ReviToDWG_App.configManager.fillComboBox(comboConfigTemplates, true) <= 0)
            {
                this.radioFromCurrent.Enabled = false;
                this.radioFromCurrent.Checked = false;
            }
        }
        /// <summary>
        /// Lists the names of the ExportDWGSettings elements in the active document. Because the
        /// combo box is sorted, index 0 is the alphabetically first name. With no settings, that
        /// radio button is disabled, and the Load handler then switches to an empty configuration.
        /// </summary>
        private void fillRevitSettings()
        {
            UIDocument uiDoc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument;
            Document doc = uiDoc.Document;
            Autodesk.Revit.DB.FilteredElementCollector settings = new Autodesk.Revit.DB.FilteredElementCollector(doc);
            settings.OfClass(typeof(ExportDWGSettings));
            int num = settings.Count();
            comboRevitSettings.Items.Clear();
            if (num > 0)
            {
                FilteredElementIterator itor = settings.GetElementIterator();

                while (itor.MoveNext())
                {
                    ExportDWGSettings element = itor.Current as ExportDWGSettings;
                    comboRevitSettings.Items.Add(element.Name);
                }

                this.comboRevitSettings.SelectedIndex = 0;
            }
            else
            {
                this.radioFrmExportSetting.Enabled = false;
            }
        }

        /// <summary>
        /// Passes the typed name plus at most one source: an export setting name, a configuration
        /// name, or neither for an empty configuration. The new configuration may be made current
        /// before the parent dialog is told about it.
        /// </summary>
        private void butCreateConfig_Click(object sender, EventArgs e)
        {
            string revitSettingName = "";
            string configFromName = "";
            if (this.radioFrmExportSetting.Checked)
            {
                // Without a selected export setting, a message is shown and the dialog stays open.
                if (comboRevitSettings.Items.Count == 0 || comboRevitSettings.SelectedIndex == -1)
                {
                    Utils.MsgForm("NO_EXPORT_SETTING");
                    return;
                }
                revitSettingName = this.comboRevitSettings.Text;
                ReviToDWG_App.configManager.createNewConfig(this.textBoxNewConfig.Text,revitSettingName, null);
            }
            else if (this.radioFromCurrent.Checked)
            {
                configFromName = this.comboConfigTemplates.Text;
                ReviToDWG_App.configManager.createNewConfig(this.textBoxNewConfig.Text, null , configFromName);
            }
            else
            {
                ReviToDWG_App.configManager.createNewConfig(this.textBoxNewConfig.Text, null , null);
            }
            if(this.checkBoxActivate.Checked)
                    ReviToDWG_App.configManager.setCurrentConfigName(this.textBoxNewConfig.Text);

            parent.addConfig(this.textBoxNewConfig.Text, true);

            this.Close();
        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            handleRadioSelection();
        }

        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            handleRadioSelection();
        }
        /// <summary>
        /// Enables only the combo box of the checked radio button. When radioNewEmpty is checked,
        /// both combo boxes are disabled.
        /// </summary>
        private void handleRadioSelection()
        {
            this.comboRevitSettings.Enabled = this.radioFrmExportSetting.Checked;
            this.comboConfigTemplates.Enabled = this.radioFromCurrent.Checked;
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;            
            this.Close();
        }

        private void radioNewEmpty_CheckedChanged(object sender, EventArgs e)
        {
            handleRadioSelection();
        }

        /// <summary>
        /// radioFrmExportSetting starts checked but is disabled when there are no settings.
        /// Checking radioNewEmpty clears it, because radio buttons in one container are exclusive,
        /// and its CheckedChanged handler refreshes the combo boxes.
        /// </summary>
        private void ExpConfigCreate_Load(object sender, EventArgs e)
        {
            if (this.comboRevitSettings.Items.Count == 0)
            {
                this.radioNewEmpty.Checked = true;
            }
        }

        /// <summary>
        /// Releases the designer components before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts, positions and sizes come from the form's resources. Here radioFrmExportSetting
        /// starts checked, both combo boxes accept only list choices, and the click, radio change
        /// and Load handlers are wired.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExpConfigCreate));
            this.label3 = new System.Windows.Forms.Label();
            this.comboConfigTemplates = new System.Windows.Forms.ComboBox();
            this.radioFrmExportSetting = new System.Windows.Forms.RadioButton();
            this.radioFromCurrent = new System.Windows.Forms.RadioButton();
            this.textBoxNewConfig = new System.Windows.Forms.TextBox();
            this.butCreateConfig = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.comboRevitSettings = new System.Windows.Forms.ComboBox();
            this.checkBoxActivate = new System.Windows.Forms.CheckBox();
            this.butCancel = new System.Windows.Forms.Button();
            this.radioNewEmpty = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // comboConfigTemplates
            // 
            resources.ApplyResources(this.comboConfigTemplates, "comboConfigTemplates");
            this.comboConfigTemplates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboConfigTemplates.FormattingEnabled = true;
            this.comboConfigTemplates.Name = "comboConfigTemplates";
            // 
            // radioFrmExportSetting
            // 
            resources.ApplyResources(this.radioFrmExportSetting, "radioFrmExportSetting");
            this.radioFrmExportSetting.Checked = true;
            this.radioFrmExportSetting.Name = "radioFrmExportSetting";
            this.radioFrmExportSetting.TabStop = true;
            this.radioFrmExportSetting.UseVisualStyleBackColor = true;
            this.radioFrmExportSetting.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // radioFromCurrent
            // 
            resources.ApplyResources(this.radioFromCurrent, "radioFromCurrent");
            this.radioFromCurrent.Name = "radioFromCurrent";
            this.radioFromCurrent.UseVisualStyleBackColor = true;
            this.radioFromCurrent.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            // 
            // textBoxNewConfig
            // 
            resources.ApplyResources(this.textBoxNewConfig, "textBoxNewConfig");
            this.textBoxNewConfig.Name = "textBoxNewConfig";
            // 
            // butCreateConfig
            // 
            resources.ApplyResources(this.butCreateConfig, "butCreateConfig");
            this.butCreateConfig.Name = "butCreateConfig";
            this.butCreateConfig.UseVisualStyleBackColor = true;
            this.butCreateConfig.Click += new System.EventHandler(this.butCreateConfig_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // comboRevitSettings
            // 
            resources.ApplyResources(this.comboRevitSettings, "comboRevitSettings");
            this.comboRevitSettings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboRevitSettings.FormattingEnabled = true;
            this.comboRevitSettings.Name = "comboRevitSettings";
            // 
            // checkBoxActivate
            // 
            resources.ApplyResources(this.checkBoxActivate, "checkBoxActivate");
            this.checkBoxActivate.Name = "checkBoxActivate";
            this.checkBoxActivate.UseVisualStyleBackColor = true;
            // 
            // butCancel
            // 
            resources.ApplyResources(this.butCancel, "butCancel");
            this.butCancel.Name = "butCancel";
            this.butCancel.UseVisualStyleBackColor = true;
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // radioNewEmpty
            // 
            resources.ApplyResources(this.radioNewEmpty, "radioNewEmpty");
            this.radioNewEmpty.Name = "radioNewEmpty";
            this.radioNewEmpty.UseVisualStyleBackColor = true;
            this.radioNewEmpty.CheckedChanged += new System.EventHandler(this.radioNewEmpty_CheckedChanged);
            // 
            // ExpConfigCreate
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioNewEmpty);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.checkBoxActivate);
            this.Controls.Add(this.comboRevitSettings);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.comboConfigTemplates);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.radioFrmExportSetting);
            this.Controls.Add(this.butCreateConfig);
            this.Controls.Add(this.radioFromCurrent);
            this.Controls.Add(this.textBoxNewConfig);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ExpConfigCreate";
            this.Load += new System.EventHandler(this.ExpConfigCreate_Load);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        
    }

}
