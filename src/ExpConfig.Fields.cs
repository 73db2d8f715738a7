using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace RevitToDWG {
	// State of the configuration dialog, its controls and its construction.
	// The controls are created by InitializeComponent (ExpConfig.Designer.cs); the handlers live in the other parts.
	public partial class ExpConfig : Form {

		private System.ComponentModel.IContainer components = null;

		// ── Controls created by InitializeComponent ──────────
		private System.Windows.Forms.Button butAddSubst;
		private System.Windows.Forms.Button butAddSymbAssignment;
		private System.Windows.Forms.Button butApply;
		private System.Windows.Forms.Button butAssingSub;
		private System.Windows.Forms.Button butAttParAssignment;
		private System.Windows.Forms.Button butAttTagAssignment;
		private System.Windows.Forms.Button butBlockExtraOptions;
		private System.Windows.Forms.Button butCancel;
		private System.Windows.Forms.Button butCreateLayerStd;
		private System.Windows.Forms.Button butDelSymbAssignment;
		private System.Windows.Forms.Button butDeleteLayerStd;
		private System.Windows.Forms.Button butEditLayerStd;
		private System.Windows.Forms.Button butEndEdit;
		private System.Windows.Forms.Button butExpand;
		private System.Windows.Forms.Button butExportConfig;
		private System.Windows.Forms.Button butLstdRename;
		private System.Windows.Forms.Button butNewLayerStd;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butRemSubst;
		private System.Windows.Forms.Button butSelTemplate;
		private System.Windows.Forms.Button butSelectConfig;
		private System.Windows.Forms.CheckBox checkAllAuto;
		private System.Windows.Forms.CheckBox checkAnno;
		private System.Windows.Forms.CheckBox checkAttPosDefault;
		private System.Windows.Forms.CheckBox checkBlocks;
		private System.Windows.Forms.CheckBox checkCategoryName;
		private System.Windows.Forms.CheckBox checkDoorWin;
		private System.Windows.Forms.CheckBox checkExplode;
		private System.Windows.Forms.CheckBox checkExportSpaces;
		private System.Windows.Forms.CheckBox checkFamName;
		private System.Windows.Forms.CheckBox checkParToAttributes;
		private System.Windows.Forms.CheckBox checkPoly;
		private System.Windows.Forms.CheckBox checkRedefineBlock;
		private System.Windows.Forms.CheckBox checkRevitGraphicsDafeult;
		private System.Windows.Forms.CheckBox checkSubst;
		private System.Windows.Forms.CheckBox checkTagsToAttributes;
		private System.Windows.Forms.CheckBox checkTemplate;
		private System.Windows.Forms.CheckBox checkTypeName;
		private System.Windows.Forms.CheckBox checkWalls;
		private System.Windows.Forms.CheckBox checkXrefs;
		private System.Windows.Forms.ComboBox comboAnnoFam;
		private System.Windows.Forms.ComboBox comboBlockList2;
		private System.Windows.Forms.ComboBox comboBlocksList;
		private System.Windows.Forms.ComboBox comboCatAssigned;
		private System.Windows.Forms.ComboBox comboDoorL;
		private System.Windows.Forms.ComboBox comboDoorO;
		private System.Windows.Forms.ComboBox comboDoorR;
		private System.Windows.Forms.ComboBox comboDoorU;
		private System.Windows.Forms.ComboBox comboExportSettings;
		private System.Windows.Forms.ComboBox comboLayerStandards;
		private System.Windows.Forms.ComboBox comboLayouts;
		private System.Windows.Forms.ComboBox comboPrecision;
		private System.Windows.Forms.ComboBox comboStyle;
		private System.Windows.Forms.ComboBox comboUnassignedAtts;
		private System.Windows.Forms.ComboBox comboUnassignedAttsDefault;
		private System.Windows.Forms.ComboBox comboUnit;
		private System.Windows.Forms.ComboBox comboWinL;
		private System.Windows.Forms.ComboBox comboWinO;
		private System.Windows.Forms.ComboBox comboWinR;
		private System.Windows.Forms.ComboBox comboWinU;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.DataGridView dgAnnotationFamilies;
		private System.Windows.Forms.DataGridView dgDoorWin;
		private System.Windows.Forms.DataGridView dgMat;
		private System.Windows.Forms.DataGridView dgParAssignments;
		private System.Windows.Forms.DataGridView dgvWalls;
		private System.Windows.Forms.GroupBox groupAttribOptions;
		private System.Windows.Forms.GroupBox groupBlockGeneral;
		private System.Windows.Forms.GroupBox groupBlockRename;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox10;
		private System.Windows.Forms.GroupBox groupBox11;
		private System.Windows.Forms.GroupBox groupBox12;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.GroupBox groupBox8;
		private System.Windows.Forms.GroupBox groupBox9;
		private System.Windows.Forms.GroupBox groupBoxAnnoSettings;
		private System.Windows.Forms.GroupBox groupBoxAttsFromPars;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.Label label33;
		private System.Windows.Forms.Label label35;
		private System.Windows.Forms.Label label36;
		private System.Windows.Forms.Label label37;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label labelBlocksList;
		private System.Windows.Forms.Label labelColIndexPoly;
		private System.Windows.Forms.Label labelColIndexSubPoly;
		private System.Windows.Forms.Label labelExportSettings;
		private System.Windows.Forms.Label labelF1;
		private System.Windows.Forms.Label labelLayout;
		private System.Windows.Forms.Label labelSpacePoly;
		private System.Windows.Forms.Label labelSubPoly;
		private System.Windows.Forms.Label labelT1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.RadioButton radioAnno;
		private System.Windows.Forms.RadioButton radioAttsAuto;
		private System.Windows.Forms.RadioButton radioAttsOtherBlock;
		private System.Windows.Forms.RadioButton radioAttsThisBlock;
		private System.Windows.Forms.RadioButton radioBlockAutoName;
		private System.Windows.Forms.RadioButton radioBlockDontRename;
		private System.Windows.Forms.RadioButton radioBlockNameFix;
		private System.Windows.Forms.RadioButton radioBlockRename;
		private System.Windows.Forms.RadioButton radioBlockUseTemplate;
		private System.Windows.Forms.RadioButton radioCatSystem;
		private System.Windows.Forms.RadioButton radioCatUser;
		private System.Windows.Forms.RadioButton radioDontProcess;
		private System.Windows.Forms.RadioButton radioDoor;
		private System.Windows.Forms.RadioButton radioFam;
		private System.Windows.Forms.RadioButton radioFenster;
		private System.Windows.Forms.RadioButton radioNone;
		private System.Windows.Forms.RadioButton radioNumber;
		private System.Windows.Forms.RadioButton radioObjectId;
		private System.Windows.Forms.RadioButton radioSpecificConfigLocation;
		private System.Windows.Forms.RadioButton radioStdConfigLocation;
		private System.Windows.Forms.RadioButton radioUnit_CM;
		private System.Windows.Forms.RadioButton radioUnit_M;
		private System.Windows.Forms.RadioButton radioWallLayers;
		private System.Windows.Forms.RadioButton radioWallMat;
		private System.Windows.Forms.RichTextBox richTextExportConfigName;
		private System.Windows.Forms.RichTextBox richTextTemplateDwg;
		private System.Windows.Forms.RichTextBox textConfigDataLocation;
		private System.Windows.Forms.RichTextBox textStatus;
		private System.Windows.Forms.TabControl propSheet;
		private System.Windows.Forms.TabPage tabAnnotationFamilies;
		private System.Windows.Forms.TabPage tabBlocks;
		private System.Windows.Forms.TabPage tabDoorsWindows;
		private System.Windows.Forms.TabPage tabGeneralOptions;
		private System.Windows.Forms.TabPage tabLayerGeneral;
		private System.Windows.Forms.TabPage tabLayerSymbols;
		private System.Windows.Forms.TabPage tabLayerWalls;
		private System.Windows.Forms.TableLayoutPanel tableLayersProjection;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelSymbols;
		private System.Windows.Forms.TextBox textAttDist;
		private System.Windows.Forms.TextBox textAttSize;
		private System.Windows.Forms.TextBox textBlockName;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.TextBox textColSpacePoly;
		private System.Windows.Forms.TextBox textColSubPoly;
		private System.Windows.Forms.TextBox textCurrConfig;
		private System.Windows.Forms.TextBox textDel1;
		private System.Windows.Forms.TextBox textDel2;
		private System.Windows.Forms.TextBox textDel3;
		private System.Windows.Forms.TextBox textLayer;
		private System.Windows.Forms.TextBox textLayerSpacePoly;
		private System.Windows.Forms.TextBox textLayerStandardName;
		private System.Windows.Forms.TextBox textLayerSub;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
		private System.Windows.Forms.TreeView treeBlockSubst;
		private System.Windows.Forms.TreeView treeLayer;
		private System.Windows.Forms.TreeView treeSymbols;

		// tool tip for long entries in the grids' combo editors (hidden in Cmb_DropDownClosed)
		private ToolTip tip = new ToolTip();

		// ── General state ────────────────────────────────────
		private System.Resources.ResourceManager rm = ReviToDWG_App.rm;
		private System.Globalization.CultureInfo curCulture = ReviToDWG_App.curCulture;
		private ConfigSettings curSetting;
		private Autodesk.Revit.UI.UIDocument doc;
		private Autodesk.Revit.DB.Document dbDoc;
		private Autodesk.Revit.DB.Categories categories;

		// tabs shown: layers, symbols, blocks, walls, annotation families, doors/windows
		private bool[] selectedTabs = new bool[] { true, true, true, true, true, true };
		private bool showGeneral = true;
		private tabs iCurTab = tabs.UNDEFINED;
		private tabs iLastActiveTab = tabs.UNDEFINED;
		private int iCurConfig;
		private int iLastConfigIndex;

		private bool bInInit = true;
		private bool bChangesMade;
		private string errMsgSheet = "";

		// read by ExportDlg after the dialog closed
		public bool bConfigPathChanged;
		private string stdAppdataPath;
		private string curAppdataPath;
		private bool bUsesStandardConfigLocation;

		private System.Drawing.Font layerFont = new System.Drawing.Font("Courier New", 8.25f, System.Drawing.FontStyle.Regular);
		private string typeParameterPrefix;
		private string instanceParameterPrefix;
		private string annotationParameterPrefix;
		private List<string> blockListFromTemplate;

		// ── General tab ──────────────────────────────────────
		private bool bDoInitialize = true;
		private List<string> exportConfigNames;
		private bool bExportConfigEmpty;
		private bool bExportConfigNotFound;
		private bool bMessageLayout1Displayed;
		private string prevLayerStandard;
		private IEnumerable<string> layerStdList;
		private int iCurUnit;

		// ── Layer assignment tab ─────────────────────────────
		private LayerStandard lstd;
		private string textMissing;
		private bool doConstructLayerName;
		private Dictionary<int, bool> bHasDependantContextDict = new Dictionary<int, bool>();
		private int indexLayerText;
		private int numRowsLayerTable;
		private Autodesk.Revit.DB.Category curCategory;
		private bool treeLayerExpanded;
		private Dictionary<TreeNode, DataRow> treeNodeToDataRow;
		private List<int> categoriesToSkip = new List<int>();
		// host category type -> root of the category tree (0 model, 1 annotation, 2 analytical)
		private Dictionary<int, int> category_CategoryTypeToLayerTable_CategoryType = new Dictionary<int, int>() {
			{(int)Autodesk.Revit.DB.CategoryType.Model, 0},
			{(int)Autodesk.Revit.DB.CategoryType.Annotation, 1},
			{(int)Autodesk.Revit.DB.CategoryType.AnalyticalModel, 2}
		};
		private Dictionary<string, string> dictLayerToCat = new Dictionary<string, string>();
		private Dictionary<string, string> dictCatToLayer = new Dictionary<string, string>();
		private Dictionary<string, int> dictCatToCol = new Dictionary<string, int>();

		// ── Symbols tab ──────────────────────────────────────
		private SortedDictionary<string, SortedDictionary<string, List<string>>> userDefinedFamilyInstances;
		private SortedDictionary<string, SortedDictionary<string, List<string>>> systemFamilyInstances;
		private Dictionary<string, int> categoryNameToIntDictUserDef;
		private Dictionary<string, int> categoryNameToIntDictSystem;
		private List<string> categoriesList = new List<string>();
		private DataTable dtSymbolLayers;
		private string fnSymbolAssignment;
		private Dictionary<string, List<CatetoryReplacement>> dictCategoryReplacements = new Dictionary<string, List<CatetoryReplacement>>();
		private symbolInfoStruct curSymbolInfo;
		private symbolInfoStruct symbolInfoOriginalValue;
		private bool bCurNodeHadOverride_Symbols;
		private bool bOverrideRequestedForCurNode_Symbols;
		private bool bRespondToChange;
		private bool bDtSymbolLayersMod;
		private bool bDtSymbolOptionsMod;
		private List<int> rowIndicesSymbolAssignmentsToDelete = new List<int>();
		private string prevLayer;
		private string curNodeCat = "";

		// ── Blocks tab ───────────────────────────────────────
		private DataTable dtBlockSubstitution;
		private string fnBlocksAssignment;
		private Dictionary<string, blockInfoStruct> dictEntriesAtLoadTime = new Dictionary<string, blockInfoStruct>();
		private Dictionary<string, blockInfoStruct> blockInfoDict = new Dictionary<string, blockInfoStruct>();
		private blockInfoStruct curBlockInfo;
		private blockInfoStruct blockInfoOriginalValue;
		private List<int> rowIndicesBlockAssignmentsToDelete = new List<int>();
		private List<int> rowIndicesBlockSubstitutuinsToDelete = new List<int>();
		private bool bUserFamiliesActive;
		private bool bSystemFamiliesActive;
		private bool bAssembliesActive;
		private bool bOverrideRequestedForCurNode_Blocks;
		private bool bCurNodeHadOverride_Blocks;
		private bool bDtBlockOptionsMod;
		private bool bNodeHasOverideInParent;
		private bool bCancelNodeSelection;
		private bool bSkipNodeTest;
		private bool bRedefineBlock;
		private bool bSettingBlockTransform;
		private bool bRadioBlockAutoName;
		private bool bRadioBlockNameFix;
		private bool bRadioBlockUseTemplate;
		private bool bRadioBlockRename;
		private bool bRadioBlockDontRename;
		private bool bRadioBlockDontProcess;
		private BlockMode blockMode;
		private TreeNode privouslySelectedNode;
		private string typeCheckedBefore = "";
		// block transformation edited in AdditionalBlockOptions
		private string textTrans_X_Text = "0.00";
		private string textTrans_Y_Text = "0.00";
		private string textTrans_Z_Text = "0.00";
		private string textScale_X_Text = "1.00";
		private string textScale_Y_Text = "1.00";
		private string textScale_Z_Text = "1.00";
		private string textRotate_Text = "0.00";
		// automatic block name: category|sep|family|sep|type|sep|numbering
		private string blockNameFormatDefault = "1|_|1|_|1|_|1";
		// characters the DWG format does not allow in block names
		private string invalidCharactersACAD = "<>/\\\":;?*|,=`";

		// ── Annotation families tab ──────────────────────────
		private DataTable dtAnnoAssignments;
		private DataTable dtCurAssignments;
		private string fnAnnoAssignment;
		private string fnParAssignment;
		// categories projected into others (none by default)
		private Dictionary<Autodesk.Revit.DB.BuiltInCategory, Autodesk.Revit.DB.BuiltInCategory> categoryMapping = new Dictionary<Autodesk.Revit.DB.BuiltInCategory, Autodesk.Revit.DB.BuiltInCategory>();
		private Dictionary<Autodesk.Revit.DB.BuiltInCategory, Autodesk.Revit.DB.BuiltInCategory> categoryMappingReverse;
		private List<string> symbolFamiliesFound;
		// width fractions of the columns Block, Process, Auto, Category
		private double[] colWidthAnno = new double[] { 0.35, 0.1, 0.1, 0.45 };
		private bool bBlocksMissingInTemplate;
		private bool bAnnoFlagsChanged;
		private bool bDtAnnoAssignmentsMod;
		private bool bDtParAssignmentsMod;
		private bool bAutoModeChanged;
		private bool bOKModInAnno;
		private bool bCancelModInAnno;
		private bool bIgnoreRevitGraphics;
		private bool bUseAutoCadPos;
		private bool bModifyAttStyle;
		private bool bNotModifyAttLayer;
		private bool bNotAddAllAtts;
		private bool complexDefDataOk;
		private bool selectedRowWasComplexDef;
		private int iAnnoSettingsFlagPrev;
		private int currentCategoryInteger;
		private string curAnnoDefinition = "";
		// row index -> complex definition (tag id) of the parameter grid shown
		private Dictionary<int, int> currentComplexDefs = new Dictionary<int, int>();
		private object cellValueSymbolsdgvPrev;
		private List<string> unusedParameterAttAssignments = new List<string>();

		// ── Doors / windows tab ──────────────────────────────
		private bool bCurUnitDoorIsCM;
		private bool bCurUnitWinIsCM;
		private bool bSettingIsFamily_Door;
		private bool bSettingIsFamily_Win;
		private bool bCurSettingPolyDoor;
		private bool bCurSettingPolyWin;
		private bool bExplodeDoor;
		private bool bExplodeWin;
		private bool bParDoorWinAssignmentsMod;
		private bool bChangesDoorWin;
		private bool bCurParDisplayDoorWinIsDoor;
		private string LayerPolyDoor;
		private string LayerPolyWin;
		private string AnnoFamilyDoor;
		private string AnnoFamilyWin;
		private string fnDoorWinSettings;
		private string fnDoorPars;
		private string fnWinPars;
		private int iPrecisionDoor;
		private int iPrecisionWin;
		private DataTable dtDoorPars;
		private DataTable dtWinPars;
		private DataTable dtDoorWinSettings;
		// blocks door O,U,R,L then window O,U,R,L
		private string[] blocksArrayDoorWin = new string[8];

		// ── Walls tab ────────────────────────────────────────
		private Dictionary<string, string> Type_Mat_Assignment;
		private Dictionary<string, string> materialAssignments;
		private DataTable dtWallAssignments;
		private DataTable dtMatAssignments;
		private bool bOverridesChanged;
		private bool bMatAssignmentsChanged;
		private bool bMatSettingsChanged;
		private object cellValueDgvWalls;
		private object cellValueDgWallMat;

		/// <summary>
		/// The full dialog with the general tab; ExpConfig(bool[]) chains here and removes tabs.
		/// </summary>
		public ExpConfig() {
			InitializeComponent();
			SubscribeButtonEvents();
			SubscribeOtherEvents();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			// Mono clears the grid's selection while disposing it: the handler must not run on disposed controls.
			dgAnnotationFamilies.SelectionChanged -= dgSymbols_SelectionChanged;
			base.Dispose(disposing);
		}
	}
}
