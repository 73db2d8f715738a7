/*
 * Runs the export dialog that turns the active Revit view, or every view of a chosen sheet set,
 * into DWG files. Loading reads the saved name rule, output folder and export mode through the
 * registry helper, checks the permission counters, lists the sheet sets and the view's text
 * parameters, and builds a table of layer-standard components the user can set per export. The
 * name rule string is parsed into the public option fields, composed back from them and expanded
 * into a file name per view. On OK the chosen DWG export settings get their layer table rewritten
 * from the layer assignment and the component values, units and merge options are set, and each
 * view is exported and post-processed before the settings are saved back.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Linq; //22-06-2022 says it is not used, but is used
using RevitCompat;
using System.Xml.Serialization;
using View = Autodesk.Revit.DB.View;
using TextBox = System.Windows.Forms.TextBox;
using ComboBox = System.Windows.Forms.ComboBox;

namespace RevitToDWG
{
/// <summary>
/// Zusamenfassung für ExportDlg
/// </summary>
public class ExportDlg : System.Windows.Forms.Form
{
    /// <summary>
    /// Active UI document, taken in ExportDlg_Load; the sheet-set export switches its ActiveView
    /// per view and restores the original one afterwards.
    /// </summary>
    UIDocument doc = null;
    /// <summary>
    /// Set from doc.Document in ExportDlg_Load before any name is built; every collector, element
    /// lookup and the Export call go through it.
    /// </summary>
    Document dbDoc;  //the DB-Document is used in creating DWG names. It is desired not to changing anything in the model in a dialog.
    /// <summary>
    /// Output folder shown in richTextDwgDir; butOK_Click reads it back from that box, so a folder
    /// typed there wins over this value.
    /// </summary>
    public string curDwgDir;
    /// <summary>
    /// Holds the last composed file name; createDwgName overwrites it on every call and butOK_Click
    /// replaces it for each exported view.
    /// </summary>
    public string curDwgName;
    /// <summary>
    /// Model name inserted for the R letter of the name rule; set in ExportDlg_Load from the
    /// document title.
    /// </summary>
    public string revitModelName;
    private DWGExportOptions dwgOptions = null;
    private System.Windows.Forms.ComboBox comboConfigs;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.RichTextBox richTextDwgDir;
    private System.Windows.Forms.Button butSelDir;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label labelForCurrent;
    private System.Windows.Forms.RichTextBox richTextDwgName;
    private System.Windows.Forms.RadioButton radioCurrent;
    private System.Windows.Forms.RadioButton radioViews;
    private System.Windows.Forms.ComboBox comboViewLists;
    private System.Windows.Forms.Button butCancel;
    private System.Windows.Forms.Button butOK;
    /// <summary>
    /// Fixed-width font for value cells and fixed-list combos, so padded component values line up
    /// character by character.
    /// </summary>
    private System.Drawing.Font layerFont = new System.Drawing.Font("Courier New", 8.25f, System.Drawing.FontStyle.Regular);
    /// <summary>
    /// Layer standard of the current configuration; fillExportLayersTable and butOK_Click reload
    /// it, and addComponentToTable and checkIfAutoAndGetValueForContext read it, so it must be
    /// loaded before either of them runs.
    /// </summary>
    private LayerStandard lstd;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Button butCreateConfig;
    private System.Windows.Forms.GroupBox groupBoxConfig;
    private System.Windows.Forms.TableLayoutPanel tablePanelLayersExport;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Button button1;
    /// <summary>
    /// While true, the name-option change handlers return at once, so filling the options from the
    /// stored rule does not compose and save a rule half way through.
    /// </summary>
    public bool bInInit = true;
    private System.Windows.Forms.Button butEditConfig;
    private System.Windows.Forms.Button btnName;
    private System.Windows.Forms.ToolTip toolTip1;
    //*_New_Buttons
    private System.Windows.Forms.Button button3;
    private System.Windows.Forms.PictureBox pictureBox1;
    /// <summary>
    /// Maps a category's CategoryType, as int, to the export layer table's category type; when the
    /// table is built from assignment rows, a category whose type is not one of these three keys is
    /// skipped.
    /// </summary>
    private Dictionary<int, LayerCategoryType> category_CategoryTypeToLayerTable_CategoryType = new Dictionary<int, LayerCategoryType>() {
        {(int)CategoryType.Model, LayerCategoryType.Model},
        {(int)CategoryType.Annotation, LayerCategoryType.Annotation},
        {(int)CategoryType.AnalyticalModel, LayerCategoryType.AnalyticalModel}
    };
    /// <summary>
    /// Set when the document has no sheet sets; the stored export mode is then ignored and only the
    /// current view can be exported.
    /// </summary>
    private bool bViewsListEmpty = false;
    /// <summary>
    /// Index 0 means no parameter; any higher index adds the P letter in composeDwgNameRule.
    /// </summary>
    public int comboParameters_SelectedIndex = 0;
    /// <summary>
    /// Item 0 is the localized 'not used' text, followed by the active view's text parameter names,
    /// sorted and without duplicates.
    /// </summary>
    public List<string> comboParameters_Items = new List<string>();
    /// <summary>
    /// Sheet set name to element id; the combo text is the lookup key, so two sets with the same
    /// name would make Dictionary.Add throw while loading.
    /// </summary>
    private Dictionary<string, ElementId> sheetSetDict = new Dictionary<string, ElementId>();
    /// <summary>
    /// File name per view of the selected set, built by updateDwgNamesList, edited through
    /// DwgListEditDlg and read per view by butOK_Click.
    /// </summary>
    private Dictionary<ElementId, string> dwgNamesDictForList = new Dictionary<ElementId, string>();
    /// <summary>
    /// View name per view of the selected set, handed to DwgListEditDlg and counted for the total
    /// shown in textViewsTotal.
    /// </summary>
    private Dictionary<ElementId, string> viewNamesDictForList = new Dictionary<ElementId, string>();
    private System.Windows.Forms.Button butForList;
    private System.Windows.Forms.GroupBox groupForList;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.TextBox textCurView;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.TextBox textViewsTotal;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.TextBox textViewNr;
    private System.Windows.Forms.Label label5;
    /// <summary>
    /// Permission flags derived from the counters in ExportDlg_Load; export permission enables OK,
    /// full permission also shows and enables the two configuration buttons.
    /// </summary>
    private bool bPermissionExport = false;
    private bool bPermissionFull = false;
    /// <summary>
    /// View types refused in current-view mode; butOK_Click shows a message and closes the dialog
    /// when the active view has one of them. Views taken from a sheet set are not checked against
    /// this list.
    /// </summary>
    private List<ViewType> viewTypesNotToExport = new List<ViewType>() {
        ViewType.Undefined, ViewType.Schedule, ViewType.ProjectBrowser, ViewType.Report,
        ViewType.SystemBrowser, ViewType.CostReport, ViewType.LoadsReport, ViewType.ColumnSchedule, ViewType.PanelSchedule,
        ViewType.Internal};

    //for details check SaveDwgNameRule()
    private const bool READONLY = true;
    /// <summary>
    /// READONLY and WRITABLE are passed as the readOnly argument of addTextBox.
    /// </summary>
    private const bool WRITABLE = false;
    /// <summary>
    /// Rule text: '~', the letter count, the letters, then the separators placed between them. With
    /// the letters R, N, V, createDwgName takes the separators at positions 5 and 6, so a sheet
    /// 'A101' named 'Plan' in model 'Tower' gives 'Tower-A101-Plan.dwg'.
    /// </summary>
    private const string defaultDwgNameRule = "~3RNV---";
    /// <summary>
    /// Current name rule; it starts with '~' once ExportDlg_Load has run, since older forms are
    /// converted by UpdateDwgNameRule.
    /// </summary>
    public string DwgNameRule;

    /// <summary>
    /// View the file name is composed for. updateDwgNamesList points it at each view of the set in
    /// turn, so afterwards it holds the set's last view until exportModeChanged resets it to the
    /// active view.
    /// </summary>
    public View curView;
    /// <summary>
    /// The public option fields here mirror the name-rule settings: setDwgNameRuleSettings fills
    /// them from DwgNameRule and composeDwgNameRule turns them back into a rule string.
    /// </summary>
    public bool checkRevitModel_Checked;
    public bool checkSheetNr_Checked;
    public bool checkViewName_Checked;
    /// <summary>
    /// textDel1, textDel2 and textDel3 hold the separators placed in front of N, V and P; a value
    /// that is not exactly one character is replaced by '-' when the rule is composed.
    /// </summary>
    public string textDel1_Text;
    public string textDel2_Text;
    public string textDel3_Text;
    public string comboParameters_Text;
    /// <summary>
    /// Both permission counters count as granted only when they are non-zero multiples of this
    /// factor.
    /// </summary>
    private const int permissionFactorFull = 17;
    private const int permissionFactorExport = 17;
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Sets the UI and formatting culture of the calling thread before InitializeComponent, so the
    /// resources applied there resolve in the add-in's chosen culture.
    /// </summary>
    public ExportDlg ()
    {
        System.Threading.Thread.CurrentThread.CurrentUICulture = ReviToDWG_App.curCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = ReviToDWG_App.curCulture;

        //
        // Erforderlich für die Designerunterstützung
        //
        InitializeComponent();

        HelpRequested += new System.Windows.Forms.HelpEventHandler(ExportDlg_HelpRequested);
        // Sorted keeps configuration names alphabetical no matter in which order fillComboBox adds
        // them.
        comboConfigs.Sorted = true; 
    }

    /// <summary>
    /// F1 opens the help file at ReviToDWG_App.helpPath.
    /// </summary>
    private void ExportDlg_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
    {
        Help.ShowHelp(this, ReviToDWG_App.helpPath);
    }

    /// <summary> 
    /// Return the name of the selected configuration
    /// </summary>
    public string getSelectedConfigName()
    {
        // Returns the displayed text, which is empty when nothing is selected.
        return comboConfigs.Text;
    }

    /// <summary> 
    /// Add one config-file to the comboBox for selection
    /// </summary>
    public void addConfig(string configName, bool select)
    {
        if (ReviToDWG_App.configManager.fillComboBox(comboConfigs, select) <= 0){
                butOK.Enabled = false;
                butSelDir.Enabled = false;
        }
    }

    /// <summary>
    /// Prepares the dialog in a fixed order: configurations, name rule, permissions, sheet sets,
    /// stored folder, parameter list, name options, first file name, export mode, layer table,
    /// title and button states, minimum size. The name options must be set before createDwgName
    /// runs, and the export mode is restored after it because switching the radios recomposes
    /// names.
    /// </summary>
    private void ExportDlg_Load(object sender, EventArgs e)
    {
        // All three buttons start disabled and are enabled near the end only when a configuration
        // exists and the permissions allow it.
        this.butOK.Enabled = false;   //initially, until a valid configuration is found
        this.butEditConfig.Enabled = false;
        this.butCreateConfig.Enabled = false; 

        // With no configuration to list, choosing an output folder is blocked as well.
        if (ReviToDWG_App.configManager.fillComboBox(comboConfigs, true) <= 0){
            butSelDir.Enabled = false;
        }
        // Stores the form width divided by 1882 for other code to scale with; a 941-pixel-wide
        // form gives 0.5.
        ReviToDWG_App.sreeenFactor = this.Width / 1882.0;
        doc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument;

        // An empty stored rule is replaced by the default and saved; a rule without the leading
        // '~' is converted to the current format in memory only, and the registry keeps the old
        // text until the user changes an option.
        DwgNameRule = ReviToDWG_App.registry.getDwgNameRule();
        if (DwgNameRule.Length == 0){
            DwgNameRule = defaultDwgNameRule;
            ReviToDWG_App.registry.SaveDwgNameRule(DwgNameRule);
        }
        else if (DwgNameRule[0] != '~'){
            DwgNameRule = UpdateDwgNameRule();
        }
        
        //The variables iComServerResultFull and iComServerResultExport already contain information about the permissions.
        //These two variables can only be zero (no permission) or a multiple of 17.
        //Therefore, the Boolean variable membership can be determined using modulo 17
        bPermissionFull = ((ReviToDWG_App.iComServerResultFull / permissionFactorFull) * permissionFactorFull == ReviToDWG_App.iComServerResultFull) && ReviToDWG_App.iComServerResultFull!=0;
        // Worked example: 34 / 17 = 2 and 2 * 17 = 34, so 34 counts; 35 / 17 = 2 gives 34, not 35,
        // so 35 does not; 0 passes the multiple test and is excluded by the extra check.
        bPermissionExport = ((ReviToDWG_App.iComServerResultExport / permissionFactorExport) * permissionFactorExport == ReviToDWG_App.iComServerResultExport) && ReviToDWG_App.iComServerResultExport!=0;
        // When neither permission holds, the counters are recomputed once and both tests are
        // repeated on the new values.
        if (!bPermissionFull && !bPermissionExport)
        {
            ReviToDWG_App.calculateComServerResults(true);
            bPermissionFull = ((ReviToDWG_App.iComServerResultFull / permissionFactorFull) * permissionFactorFull == ReviToDWG_App.iComServerResultFull) && ReviToDWG_App.iComServerResultFull!=0;
            bPermissionExport = ((ReviToDWG_App.iComServerResultExport / permissionFactorExport) * permissionFactorExport == ReviToDWG_App.iComServerResultExport) && ReviToDWG_App.iComServerResultExport!=0;
        }

        // Shows the folder the caller left in curDwgDir; a folder stored in the registry replaces
        // it a few steps later.
        richTextDwgDir.Text = curDwgDir;
        
        dbDoc = doc.Document;

        //Fill up the combo-box for selecting the sheet sets. First is the empty name.
        FilteredElementCollector collect = new FilteredElementCollector(dbDoc);
        collect.OfClass(typeof(ViewSheetSet));

        // Each sheet set name goes both into the combo and into sheetSetDict, so the combo text
        // can later be turned back into the set's element id.
        if (collect.Count() > 0)
        {
            FilteredElementIterator it = collect.GetElementIterator();
            while (it.MoveNext())
            {
                ViewSheetSet vss = it.Current as ViewSheetSet;
                comboViewLists.Items.Add(vss.Name);
                sheetSetDict.Add(vss.Name, vss.Id);
            }                
        } // If the list of sets is empty, the export must be set to the "current view" mode and the view sets list hidden
        else
        {
            // Without sheet sets the set controls are disabled and hidden and the single-name box
            // is shown, fixing the dialog in current-view mode.
            bViewsListEmpty = true;
            radioCurrent.Checked = true;
            radioViews.Checked = false;

            radioViews.Enabled = false;
            comboViewLists.Enabled = false;
            richTextDwgName.Visible = true;
            groupForList.Visible = false;
            labelForCurrent.Visible = true;

        }

        //24-06-2022
        if (ReviToDWG_App.registry.getDwgDir(ref curDwgDir)) 
            richTextDwgDir.Text = curDwgDir;

        // Only a trailing '.rvt' is cut, ignoring case, e.g. 'Tower.RVT' gives 'Tower'; other
        // titles are used as they are.
        revitModelName = dbDoc.Title;       //The DB document is set with the constructor, so it is not empty.  
        if (revitModelName.EndsWith(".rvt", StringComparison.OrdinalIgnoreCase))
            revitModelName = revitModelName.Substring(0, revitModelName.Length-4);  //remove the .rvt from the name

        // Name composition starts from the active view; the parameter list below is also taken
        // from this view only.
        curView = dbDoc.ActiveView;    //the DB-Document has been set already above - it is used in creating DWG names


        //create the list of available parameter of the current view - for assigning with view name
        string noParameterText = ReviToDWG_App.rm.GetString("PAR_NOT_USED_STRING", ReviToDWG_App.curCulture);

        // Item 0 is reserved for 'no parameter', so comboParameters_SelectedIndex greater than 0
        // always refers to a real parameter name.
        comboParameters_Items.Add(noParameterText);
        ParameterSet paramsSet = curView.Parameters;
        List<string> paramsNamesList = new List<string>();
        foreach(Autodesk.Revit.DB.Parameter par in paramsSet){
            // Only text parameters are offered, because createDwgName inserts the value returned
            // by AsString.
            if (par.StorageType != Autodesk.Revit.DB.StorageType.String) continue;
            string paramName = par.Definition.Name;
            // Parameters sharing a definition name appear once.
            if (!paramsNamesList.Contains(paramName)) paramsNamesList.Add(paramName);
        }
        paramsNamesList.Sort();
        foreach(string nam in paramsNamesList)comboParameters_Items.Add(nam);


        bInInit = true;   //in the function setSettings below some events are raising recalling updateDwgName. This is prevented using bInInit=true;
        // If the stored rule cannot be parsed, the default rule is saved and applied instead; the
        // result of that second parse is not checked.
        if(!setDwgNameRuleSettings()) {
            DwgNameRule = defaultDwgNameRule; 
            ReviToDWG_App.registry.SaveDwgNameRule(DwgNameRule);
            setDwgNameRuleSettings();
        }
        bInInit = false;

        // Composes the name for the active view into richTextDwgName while the current-view
        // controls are the ones shown.
        createDwgName();

        //Determine whether the dialog to export the current date or a drop down selection in the view sheet list. 
        //If the set list is empty, the current date mode needs to be set automatically and the list hidden.
            bool bForCurrent = true;
            string sheetSetName = "";
            // The saved mode is read only when sheet sets exist; otherwise the current-view
            // default stays.
            if (!bViewsListEmpty)
                ReviToDWG_App.registry.GetExportMode(ref bForCurrent, ref sheetSetName);

            
            // Setting a radio raises CheckedChanged and runs exportModeChanged. In set mode the
            // name list is first built with no set selected, which disables OK, and again when the
            // saved set name is assigned to the combo text, because that selects the item.
            if (bForCurrent)
                radioCurrent.Checked = true;
            else{
                radioViews.Checked = true;
                // A saved set that no longer exists leaves the combo unselected, so OK stays
                // disabled until the user picks a set.
                if(comboViewLists.Items.Contains(sheetSetName)){
                    comboViewLists.Text = sheetSetName;
                }
            }                
            this.labelForCurrent.Text = ReviToDWG_App.rm.GetString("TEXT_RADIO_VIEW_CURRENT", ReviToDWG_App.curCulture);

            string curConfigName = ReviToDWG_App.configManager.getCurrentConfigName();
            ConfigSettings ccs = ReviToDWG_App.configManager.GetCurSetting();
            // Without a valid current configuration all action buttons stay off and the layer
            // table stays empty; otherwise the table is built for the current layer standard.
            if (ccs == null)
            {
                butOK.Enabled = false;
                butEditConfig.Enabled = false;
                butCreateConfig.Enabled = false;
                butSelDir.Enabled = false;
                Utils.MsgFormatString("KONF_NOT_FOUND", curConfigName);
            }
            else
            {
                fillExportLayersTable();
            }

        //Display the license status of the dialog in the title
            string msg = "DLG_EXPORT_NO_PERM";
            // The title shows the permission level: full, export only, or none.
            if(bPermissionFull) msg = "DLG_EXPORT"; 
            else if(bPermissionExport) msg = "DLG_EXPORT_ONLY";
            Text = ReviToDWG_App.rm.GetString(msg, ReviToDWG_App.curCulture);

            // These final states override the earlier ones: OK needs a configuration and either
            // permission, and the configuration buttons need full permission and are hidden
            // without it.
            butOK.Enabled = ccs != null && (bPermissionExport || bPermissionFull);    //if no permissions at all, the dialog is already denied before and not shown at all
            butEditConfig.Enabled = bPermissionFull;
            butEditConfig.Visible = bPermissionFull;
            butCreateConfig.Enabled = bPermissionFull;
            butCreateConfig.Visible = bPermissionFull;


        //Calculate and set the minimum size. The overhead comes from the out-border thickness and the title height (at two sides).
            System.Drawing.Point cancelCoord = butCancel.Location;
            // The minimum size keeps the Cancel button inside the form with a third of its height
            // as margin. Example: Cancel at X 500, width 90, height 30 and a border width of 16
            // give 500 + 90 + 16 + 10 = 616 as minimum width.
            int buttonTopDistance = butCancel.Height / 3;
            int borderWidth = this.Width - this.ClientSize.Width;
            int borderHeight = this.Height - this.ClientSize.Height;
            int dialogMinWidth = cancelCoord.X + butCancel.Width + borderWidth + buttonTopDistance;     //set some space between buttons and dialog borders
            int dialogMinHeight = cancelCoord.Y + butCancel.Height + borderHeight + buttonTopDistance;
            if (this.Width < dialogMinWidth) this.Width = dialogMinWidth;
            if (this.Height < dialogMinHeight) this.Height = dialogMinHeight;

        ReviToDWG_App._hWndRevit = null;
    }


    //Convert the DwgNameRule to the new format introduced by V2.5.
    //There is no need to change the rules in the registry memory.
    private string UpdateDwgNameRule()
    {
        // Old rules start with a count digit, then that many R/N letters, then the separators. The
        // result appends V, so the count grows by one. Example: '2RN-_' gives letters R, N and
        // separators '-', '_' and becomes '~3RNV-_'; '0' becomes '~1V'. A rule that fails any
        // check returns the default rule.
        string retRule = defaultDwgNameRule;
        int count=0;
        int cRule = DwgNameRule.Length;
        string strCount;
        char cCount;
        char[] chRN = new char[4];
        char[] charDel = new char[3];

        strCount = DwgNameRule.Substring(0, 1);

        cCount = DwgNameRule[0];
        // Only the counts 0, 1 and 2 are accepted; any other first character yields the default
        // rule.
        if( !("012".Contains(cCount)) ) return retRule;
        count = System.Convert.ToInt32(strCount);

        //check for bad format - check whether the string is longer than 2R1-  - also for 2RA1-, in this cases some arry memebers will be out of bounds
        if (cRule < (count*2 + 1) ) 
            return retRule;

        for (int k1=0; k1<count; k1++)
        {
            chRN[k1] = DwgNameRule[k1+1]; //chRN contain the R or N
            // Only R and N are accepted as old letters; any other letter yields the default rule.
            if (!("RN".Contains(chRN[k1]))) return retRule;
        }
        for (int k2=0; k2<count; k2++)
        {
            charDel[k2] = DwgNameRule[count+k2+1];
        }

        // The new count is the old one plus one for the appended V letter.
        retRule =  "~" + (count+1).ToString();
        for (int j1=0; j1<count; j1++) retRule+= chRN[j1];
        retRule+="V";
        for (int j2=0; j2<count-1; j2++) retRule+= charDel[j2];
        // With '2RN-_' this appends the character at index 4, '_', so the second old separator
        // follows the first one after the V.
        if (count>0) retRule+=DwgNameRule[2*count];    //for 2R1-  - the filter at the begin of the function will not secure the out of bounds exception

        return retRule;
    }


    /// <summary>
    /// Fill the export layers table with components from the current layer standard.
    /// </summary>
    private void fillExportLayersTable()
    {
        // Clearing controls, styles and RowCount resets the panel, so addTableRow numbers rows
        // from 0 again.
        tablePanelLayersExport.Controls.Clear();
        tablePanelLayersExport.RowStyles.Clear();
        tablePanelLayersExport.ColumnStyles.Clear();
        tablePanelLayersExport.RowCount = 0;

        string componentText = "";
        string useText = "";
        string valueText = "";

        componentText = ReviToDWG_App.rm.GetString("L_STD_COL_Component", ReviToDWG_App.curCulture);
        useText = ReviToDWG_App.rm.GetString("L_STD_USE", ReviToDWG_App.curCulture);
        valueText = ReviToDWG_App.rm.GetString("L_STD_VALUES", ReviToDWG_App.curCulture);

        // Three columns: component name 30 %, use checkbox 15 %, value 55 %.
        ColumnStyle col1 = new ColumnStyle(SizeType.Percent);
        col1.Width = 30;
        tablePanelLayersExport.ColumnStyles.Add(col1);
        col1 = new ColumnStyle(SizeType.Percent);
        col1.Width = 15;
        tablePanelLayersExport.ColumnStyles.Add(col1);
        col1 = new ColumnStyle(SizeType.Percent);
        col1.Width = 55;
        tablePanelLayersExport.ColumnStyles.Add(col1);

        RowStyle row1 = new RowStyle(SizeType.AutoSize);
        tablePanelLayersExport.RowStyles.Add(row1);

        lstd = ReviToDWG_App.configManager.getCurrentLayerStandard();

        // Header row with the localized column titles.
        int row = addTableRow(ref tablePanelLayersExport);
        Label lab = addLabel(componentText, 0, row, ref tablePanelLayersExport);
        lab = addLabel(useText, 1, row, ref tablePanelLayersExport);
        lab = addLabel(valueText, 2, row, ref tablePanelLayersExport);

        // With no layer standard only the header remains; butOK_Click then stops with its own
        // message.
        if(lstd!=null)
        {
            foreach (LayerStandardComponent comp in lstd)
            {
                string compName = comp.getComponentName();
                bool isOptional = comp.isOptional();
                LayerStandard.context context = comp.getContext();
                LayerStandard.values values = comp.getValues();

                // Mandatory components with an automatic context get no row; their values come
                // from checkIfAutoAndGetValueForContext at export time.
                if (isOptional || (context == LayerStandard.context.UserDefinedPerExport))
                {
                    row = addTableRow(ref tablePanelLayersExport);

                    addComponentToTable(comp, row, values, ref tablePanelLayersExport);
                }
            }
        }
    }

    /// <summary>
    /// Returns the current row count as the new row's index and then raises the count, so an empty
    /// panel gives 0 for the header and 1 for the first component; each row gets an auto-size
    /// style.
    /// </summary>
    private int addTableRow(ref TableLayoutPanel layoutPanel)
    {
        int rowIndex = layoutPanel.RowCount++;

        RowStyle row1 = new RowStyle(SizeType.AutoSize);
        layoutPanel.RowStyles.Add(row1);

        return rowIndex;
    }

    /// <summary>
    /// Fills one component row: column 0 the read-only component name, column 1 the 'Use' checkbox,
    /// column 2 a value control chosen from the component's context and value kind. butOK_Click
    /// reads columns 1 and 2 back by position, so the columns must stay where they are.
    /// </summary>
    private void addComponentToTable(LayerStandardComponent comp, int rowIndex, LayerStandard.values value, ref TableLayoutPanel tablePanel)
    {
        string stdString = "";   // standard val
        string compName = comp.getComponentName();
        // Value table of the component; it supplies the constant value and the fixed-list entries.
        DataTable dt = lstd.getComponentValuesTable(compName);
        TextBox tb = addTextBox(compName, 0, rowIndex, READONLY, ref tablePanel);

        bool isOptional = comp.isOptional();
        LayerStandard.context context = comp.getContext();
        //the 'Use' checkbox can only be changed for optional components
        CheckBox chb = addCheckBox(true, 1, rowIndex, isOptional, ref tablePanel);

        // Components whose value is not set per export show a read-only 'automatic' text in the
        // value column.
        if(context != LayerStandard.context.UserDefinedPerExport)
        {
            tb = addTextBox(ReviToDWG_App.rm.GetString("L_STD_VALUES_AUTOMATIC", ReviToDWG_App.curCulture), 2, rowIndex, READONLY, ref tablePanel);
        }
        else
        {
            switch (value)
            {
            //In Layer standards with user defined values and export decision the values are defined in a list
            case LayerStandard.values.Constant:
            {
                //if a constant value is defined it should be selected and not changeable. Specified needs nevertheless be working
                if ((dt.Rows != null) && (dt.Rows.Count > 0) && (dt.Rows[0] != null) && (dt.Columns.Count > 0))
                {
                    // A constant uses the first cell of the first row; an empty table leaves an
                    // empty read-only value.
                    stdString = dt.Rows[0][0].ToString();
                    tb.ReadOnly = true;
                }
                tb = addTextBox(stdString, 2, rowIndex, READONLY, ref tablePanel);
                tb.Font = layerFont;
                break;

            }
            case LayerStandard.values.Any:
            {
                //If a constant value is not defined, the layer standard administrator can predefine an empty field to be filled 
                //by the receiver of the converted drawing in the respective project.
                int length = comp.getLength();
                // Free text limited to the component length, filtered key by key by the validator
                // and prefilled with the component's default layer name.
                tb = addTextBox("", 2, rowIndex, WRITABLE, ref tablePanel);
                tb.Font = layerFont;
                tb.MaxLength = length;
                tb.KeyPress += new KeyPressEventHandler(ReviToDWG_App.validator.acceptLayerNameKeyPress);
                tb.Text = comp.getDefaultLayerName();
                break;
            }
            case LayerStandard.values.FixedList:
            {
                //Offer a dropdown box with the fixed list for selection
                ComboBox comb = addComboBox(ref dt, 2, rowIndex, typeof(LayerStdListValuesDlg.cols), LayerStdListValuesDlg.cols.Value, LayerStdListValuesDlg.cols.Desc, ref tablePanel);
                // The first list entry is preselected, so a fixed list needs at least one row;
                // butOK_Click pads the value only when nothing is selected.
                comb.SelectedIndex = 0;
                break;
            }
            }
        }
    }

    private Label addLabel(string text, int colIndex, int rowIndex, ref TableLayoutPanel tablePanel)
    {
        Label lab = new System.Windows.Forms.Label();
        lab.Text = text;
        lab.AutoSize = true;

        tablePanel.Controls.Add(lab, colIndex, rowIndex);
        return lab;
    }

    private TextBox addTextBox(string text, int colIndex, int rowIndex, bool readOnly, ref TableLayoutPanel tablePanel)
    {
        TextBox tb = new TextBox();
        tb.Text = text;
        tb.ReadOnly = readOnly;
        tb.Dock = System.Windows.Forms.DockStyle.Fill;

        tablePanel.Controls.Add(tb, colIndex, rowIndex);
        return tb;
    }


    /// <summary>
    /// Adds a checked or unchecked box to the given cell; the readOnly argument is written to
    /// Enabled, so addComponentToTable's isOptional leaves optional components changeable and fixes
    /// the others as checked.
    /// </summary>
    private CheckBox addCheckBox(bool bVal, int colIndex, int rowIndex, bool readOnly, ref TableLayoutPanel tablePanel)
    {
        CheckBox chb = new System.Windows.Forms.CheckBox();
        chb.Checked = bVal;
        chb.Enabled = readOnly;

        tablePanel.Controls.Add(chb, colIndex, rowIndex);
        return chb;
    }
    private Button addButton(string btnText, int colIndex, int rowIndex, ref TableLayoutPanel tablePanel)
    {
        Button btn = new System.Windows.Forms.Button();
        btn.Text = btnText;
        tablePanel.Controls.Add(btn, colIndex, rowIndex);
        return btn;
    }

    /// <summary>
    /// Builds a drop-down-only combo from the value table, reading each row's value and description
    /// by the names of the enum members passed in; butOK_Click later keeps only the text before the
    /// first '|' of the shown entry.
    /// </summary>
    private ComboBox addComboBox(ref DataTable validValues, int colIndex, int rowIndex, Type enumType, object value, object desc, ref TableLayoutPanel tablePanel)
    {
        ComboBox comb = new ComboBox();
        comb.Dock = System.Windows.Forms.DockStyle.Fill;
        //All values in the fixed lists must be fixed width since they are inserted into the layer names.
        comb.Font = layerFont;
        comb.DropDownStyle = ComboBoxStyle.DropDownList;

        foreach(DataRow row in validValues.Rows)
        {
            string val = row[Enum.GetName(enumType, value)].ToString();
            string des = row[Enum.GetName(enumType, desc)].ToString();
            comb.Items.Add(new ComboBoxItem(val, des));
        }

        tablePanel.Controls.Add(comb, colIndex, rowIndex);
        return comb;
    }

    /// <summary>
    /// Opens ExpConfig; a changed configuration path rereads all configurations, refills the combo
    /// and rebuilds or clears the component table, while an unchanged path rebuilds the table only
    /// when the dialog ended with OK.
    /// </summary>
    private void butEditConfig_Click_Direct(object sender, EventArgs e)
    {
        ExpConfig dlg = new ExpConfig();
        DialogResult dlgResult = dlg.ShowDialog();
        //Note: here only the click on "close dialog" is considered. If editing has only been done without closing the dialog, nothing will be changed!

        if(dlg.bConfigPathChanged){
           //there were some changes, typically an added subdirectory or an changed on the assigned Layer Standard assignment.
           //thus, the layer standard, layer assignment and the available configuration have to be re-evaluated
           // - if there are no new/changed configurations available the config-button is disabled.
            ReviToDWG_App.configManager.readConfigSettings();
            // A fillComboBox result of zero or less means no configuration is left to pick.
            if (ReviToDWG_App.configManager.fillComboBox(comboConfigs, true) <= 0){
                butOK.Enabled = false;


                
                butSelDir.Enabled = false;
            }

            ConfigSettings cs = ReviToDWG_App.configManager.GetCurSetting();
            // No current configuration: the table is emptied and all action buttons are disabled
            // before the message is shown.
            if (cs == null)
            {
                this.tablePanelLayersExport.Controls.Clear();
                this.tablePanelLayersExport.RowStyles.Clear();
                this.tablePanelLayersExport.ColumnStyles.Clear();
                this.tablePanelLayersExport.RowCount = 0;
                string curConfigName = ReviToDWG_App.configManager.getCurrentConfigName();
                butOK.Enabled = false;
                butEditConfig.Enabled = false;
                butCreateConfig.Enabled = false;
                butSelDir.Enabled = false;
                Utils.MsgFormatString("KONF_NOT_FOUND", curConfigName);
            }
            else
            {
                fillExportLayersTable();
            }

        } 
        else
        {
            //The current config needs to be updated, since the layer standard can be changed, though it was only "Cancel"led.
            if(dlgResult == DialogResult.OK)
                fillExportLayersTable();
        }
    }

    /// <summary>
    /// Opens ExpConfigCreate with this form passed in; this form's lists and table are not
    /// refreshed afterwards.
    /// </summary>
    private void butCreateConfig_Click(object sender, System.EventArgs e)
    {
        ExpConfigCreate dlgExpConfigCreate = new ExpConfigCreate(this);
        DialogResult dlgResult = dlgExpConfigCreate.ShowDialog();
    }

    /// <summary>
    /// Runs the export. It checks folder, configuration, template layouts and language strings,
    /// picks the DWG export settings, gathers one value per layer-standard component, rewrites the
    /// export layer table, sets units and merge options, then exports each selected view and calls
    /// PostProcess after each one. A failed check shows a message and returns with the dialog still
    /// open; only a completed run saves the settings to the registry.
    /// </summary>
    private void butOK_Click(object sender, System.EventArgs e)
    {
        //value of the modifier type that is replaced by the structural component
        const int modifierTypeStructural = 11;
        // Special type written for keys built here without an assignment row: the space polygon
        // key and the keys of non-configurable categories; it is also what stored special type 0
        // maps to.
        const int specialTypeDefault = -1;
        //index = special type stored in the layer assignment, value = special type of the export layer table
        int[] specialTypeMapping = new int[] { specialTypeDefault, 2, 3, 1, 4 };

        if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Start Export aktiviert");

        bool converted = false;
        // Name and folder are taken from the text boxes, so edits typed there are what gets
        // exported.
        curDwgName = this.richTextDwgName.Text;
        curDwgDir = this.richTextDwgDir.Text;

        IList<ElementId> views = new List<ElementId>();
        IList<string> dwgOptionsNames = ExportDWGSettings.ListNames(dbDoc);
        ExportDWGSettings dwgSettings = null;
        FilteredElementCollector dwgSettingsCollect;
        FilteredElementIterator dwgSettingsItor;

        // Only layer table entries whose CategoryType name is in this list are reassigned. Others
        // pass through into dictLayerKeys unchanged. The space polygon entry has the type Invalid.
        List<string> prefLayerNames = new List<string>(){"Model", "Unsorted", "Annotation", "Modifier", "AnalyticalModel", "Invalid"};
        int intCatType = 0; 
        int specialType = 0;
        DataRow assignmentRow;
        Dictionary<string, string> langStrings;
        bool bDoStructuralAssignment = false;
        Categories categories = dbDoc.Settings.Categories;
        // This local hides the field curView; the assignments in the view loop below change only
        // the local, and the progress delegate captures it.
        View curView = dbDoc.ActiveView;
        ViewType vType = curView.ViewType;
        if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine(vType.ToString());

        // An empty folder, a folder that does not exist and a folder without write access each
        // stop the export with their own message.
        if (curDwgDir.Length == 0)
        {
            Utils.MsgForm("DWG_DIR_EMPTY");;
            return;
        }
        if (!Directory.Exists(curDwgDir))
        {
            Utils.MsgFormatString("DWG_DIR_ERROR", curDwgDir);;
            return;
        }

        bool bPermission = true;  //here bPermission has a different meaning, it corresponds to the general permission to write on path
        bPermission = Utils.CheckWritePermission(curDwgDir);
        if (!bPermission) 
        {
            Utils.MsgFormatString("DIR_NO_WRITE_ACCESS", curDwgDir);;
            return;
        }

        if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Path write permission= "+((bPermission==true)? "true" : "false"));

        ConfigSettings cs = ReviToDWG_App.configManager.GetCurSetting();
        // For a sheet with shared coordinates, both Xrefs and the template DWG must be enabled in
        // the configuration, otherwise the export is refused.
        if (vType == ViewType.DrawingSheet){
            /* whatever the configuration is set the export to more than 1 DWG file is not possible, 
                   so raise an information about the impossibility to export to more than 1 file because of wrong configuration settings*/
            if(cs.getSharedCoordinates()){
                if (!cs.getbDoCreateXrefs() || !cs.getbDoTemplateDWG())
                {
                    Utils.MsgForm("SHARED_NOT_POSSIBLE");
                    return;
                }
            }
        }
        if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Setting: " + cs.getName());

        if (vType == ViewType.DrawingSheet && cs.getbDoTemplateDWG() == true){
            List<string> lys;
            // A template holding a layout named LAYOUT1, compared in upper case, stops a sheet
            // export.
            AcadUtils.getLayoutsListFromTemplate(out lys);
            int counts = -1;
            for (int i = 0; i < lys.Count(); i++){
                string name = lys[i];
                if (name.ToUpper().CompareTo("LAYOUT1")==0) {
                    counts = i;
                    break;
                }
            }
            if (counts != -1)
            {
                Utils.MsgForm("MSG_LAYOUT1");        
                return;
            }
        }

        //The language of the Revit application determines the language strings
        string dwgLang = ReviToDWG_App.gCommandData.Application.Application.Language.ToString();
        // Language strings follow Revit's UI language; they must exist and hold a non-empty
        // CatSpacePoly entry, the translated category name that marks the space polygon entry in
        // the layer table.
        if(!ReviToDWG_App.configManager.getLanguageStrings(dwgLang, out langStrings)){
            Utils.MsgFormatString("ERR_LANG_STRINGS", dwgLang);
            return;
        }
        if(!langStrings.ContainsKey("CatSpacePoly")){
            Utils.MsgFormat2String("LANG_KEY_MISSING", dwgLang, "CatSpacePoly");
            return;
        }
        if(langStrings["CatSpacePoly"].Length == 0){
            Utils.MsgFormatString("ERR_LANG_STRINGS", dwgLang);
            return;
        }

        //Read the name of a translated category from the language-resource file (this is done for allowing the use in mapping in the layerAssignments)
        string CatSpacePoly = langStrings["CatSpacePoly"];
        if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Language: " + dwgLang + ", CatSpacePoly: " + CatSpacePoly);

        //Find the DWG export settings named in the configuration
        string expSettingName = cs.getExpSettingName().ToUpper();
        // Settings are matched by name ignoring case; without a match a new DWGExportOptions is
        // used.
        dwgSettingsCollect = new FilteredElementCollector(dbDoc);
        dwgSettingsCollect.OfClass(typeof(ExportDWGSettings));
        dwgSettingsItor = dwgSettingsCollect.GetElementIterator();
        while (dwgSettingsItor.MoveNext())
        {
            ExportDWGSettings settings = dwgSettingsItor.Current as ExportDWGSettings;
            if (settings.Name.ToUpper().CompareTo(expSettingName) == 0)
            {
                dwgSettings = settings;
                break;
            }
        }
        if (dwgSettings == null)
            dwgOptions = new DWGExportOptions();
        else
            dwgOptions = dwgSettings.GetDWGExportOptions();
        if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("DwgOptions found");
        ReviToDWG_App.bMessageConcerningProblemWithUniqueDisplayed = false;

        View activeView = dbDoc.ActiveView;
        // The view scale is the denominator, e.g. 100 for 1:100; checkIfAutoAndGetValueForContext
        // maps it to a scale component value.
        double  dScaleVal = activeView.Scale;
        ViewType activeViewType = activeView.ViewType;
        int iTableRow = 1;
        LayerStandardComponent structuralComp = null;
        int structuralIndex = 0;

        lstd = ReviToDWG_App.configManager.getCurrentLayerStandard();
        if (lstd == null)
        {
            Utils.MsgForm("LSTD_NOT_AVAILABLE");
            return;
        }

        //Find the index of the structural component
        foreach (LayerStandardComponent comp in lstd)
        {
            // structuralIndex counts the components before the first structural one, e.g. 2 when
            // the third component is structural; without a structural component the flag stays
            // false and the walls step below is skipped.
            if (!bDoStructuralAssignment)
            {
                if (comp.isStructural())
                {
                    bDoStructuralAssignment = true;
                    structuralComp = comp;
                    break;
                }
                structuralIndex++;
            }
        }

        // Collects the categories used by parameter components that are defined per category and
        // registers each category name with an empty layer; the view loop later fills in their
        // layer names from the export table.
        if (lstd.bHasCategoryDependantComponents())
        {
            List<int> paramCatIds = new List<int>();
            foreach (LayerStandardComponent comp in lstd)
            {
                if (comp.getContext() != LayerStandard.context.Parameter) continue;
                string paramCompName = comp.getComponentName();
                if (lstd.getDefineByCatUsed(paramCompName))
                {
                    List<int> compCatIds = lstd.getCategoriesList(paramCompName);
                    foreach (int catId in compCatIds)
                    {
                        if (!paramCatIds.Contains(catId)) paramCatIds.Add(catId);
                    }
                }
            }
            foreach (int catId in paramCatIds)
            {
                Category paramCat = categories[(BuiltInCategory)catId];
                if (!ReviToDWG_App.layersForParameterizedCategories.ContainsKey(paramCat.Name))
                    ReviToDWG_App.layersForParameterizedCategories.Add(paramCat.Name, "");
            }
        }

        //Collect the values for the layer standard components from the dialog and from the view
        List<int> componentIndexes = new List<int>();
        List<string> componentValues = new List<string>();
        int compIndex = -1;
        iTableRow = 1;
        // Reset to -1 and set to the index of a Material component when one is used.
        ReviToDWG_App.iIndexForMaterialComponent = -1;
        // One pass over all components: mandatory automatic ones get their value from the view,
        // the others are read from the table. iTableRow starts at 1 because row 0 is the header
        // and advances only for components that have a row, matching fillExportLayersTable.
        foreach (LayerStandardComponent comp in lstd)
        {
            compIndex++;
            string compValue = "";
            bool isOptional = comp.isOptional();
            LayerStandard.context context = comp.getContext();
            // The negation of fillExportLayersTable's row test, so exactly the components without
            // a row take this branch.
            if (!isOptional && context != LayerStandard.context.UserDefinedPerExport)
            {
                // Only handled contexts add a value; a context checkIfAutoAndGetValueForContext
                // does not handle is left out of both lists.
                if (checkIfAutoAndGetValueForContext(comp, activeViewType, dScaleVal, ref compValue))
                {
                    componentValues.Add(compValue);
                    componentIndexes.Add(compIndex);
                }
                if (context == LayerStandard.context.Material) ReviToDWG_App.iIndexForMaterialComponent = compIndex;
            }
            else
            {
                // Column 1 of the component's row; if no checkbox is found there the row is
                // skipped and the component gets no value.
                CheckBox useCheck = tablePanelLayersExport.GetControlFromPosition(1, iTableRow) as CheckBox;
                if (useCheck == null)
                {
                    iTableRow++;
                }
                else
                {
                    if (useCheck.Checked)
                    {
                        // A checked optional component with an automatic context is resolved the
                        // same way as a mandatory one.
                        if (context == LayerStandard.context.Material || context == LayerStandard.context.Projection ||
                            context == LayerStandard.context.Scale || context == LayerStandard.context.Status)
                        {
                            if (checkIfAutoAndGetValueForContext(comp, activeViewType, dScaleVal, ref compValue))
                            {
                                componentValues.Add(compValue);
                                componentIndexes.Add(compIndex);
                            }
                            if (context == LayerStandard.context.Material) ReviToDWG_App.iIndexForMaterialComponent = compIndex;
                        }
                        else if (context == LayerStandard.context.UserDefinedPerExport)
                        {
                            System.Windows.Forms.Control valueControl = tablePanelLayersExport.GetControlFromPosition(2, iTableRow);
                            compValue = "";
                            if (valueControl is ComboBox)
                            {
                                ComboBox comb = valueControl as ComboBox;
                                // No selection in a fixed-size component is filled with the
                                // delimiter repeated to its length, e.g. length 3 and '_' give
                                // '___'; a variable-size one stays empty.
                                if (comb.SelectedIndex == -1)
                                {
                                    if (comp.isFixedSize())
                                    {
                                        compValue = "";
                                        for (int k = 0; k < comp.getLength(); k++) compValue += comp.getDelimiter();
                                    }
                                }
                                else
                                {
                                    compValue = comb.Text;
                                    // Only the text before the first '|' is kept, e.g. 'AB|Walls'
                                    // gives 'AB'.
                                    int iSep = compValue.IndexOf('|');
                                    if (iSep != -1) compValue = compValue.Substring(0, iSep);
                                }
                            }
                            else
                            {
                                TextBox tb = valueControl as TextBox;
                                if (tb != null)
                                {
                                    compValue = tb.Text;
                                    // Short input of a fixed-size component is padded with the
                                    // delimiter, e.g. 'A' with length 3 and '-' gives 'A--';
                                    // longer input is kept as typed.
                                    if (comp.isFixedSize() && compValue.Length < comp.getLength())
                                    {
                                        for (int k = compValue.Length; k < comp.getLength(); k++) compValue += comp.getDelimiter();
                                    }
                                }
                            }
                            componentValues.Add(compValue);
                            componentIndexes.Add(compIndex);
                        }
                    }
                    else
                    {
                        // An unchecked component contributes its default layer name.
                        compValue = comp.getDefaultLayerName();
                        componentValues.Add(compValue);
                        componentIndexes.Add(compIndex);
                    }
                    iTableRow++;
                }
            }
        }
        if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Finding Component started");
        // Total component count, since compIndex ends on the last index.
        ReviToDWG_App.iComponentsUsed = compIndex + 1;
        // The two lists stay parallel: componentValues[i] is the value of component
        // componentIndexes[i]; they are stored globally for post-processing and passed to
        // buildFinalLayerName below.
        ReviToDWG_App.iComponentIndexForLayerSunstitution = componentIndexes;
        ReviToDWG_App.layerSubstituteionValue = componentValues;

        // Layer table of the chosen options; it is rebuilt here and written back with
        // SetExportLayerTable.
        ExportLayerTable layerTable = dwgOptions.GetExportLayerTable();
        ExportLayerTableIterator layerTableItor = layerTable.GetLayerTableIterator();
        ConfigSettings curSetting = ReviToDWG_App.configManager.GetCurSetting();
        // The assignment file is read now, so the table built below reflects the file's current
        // contents.
        curSetting.readLayerAssignmentFile();
        string finalLayerName = "";
        Dictionary<ExportLayerKey, ExportLayerInfo> dictLayerKeys = new Dictionary<ExportLayerKey, ExportLayerInfo>();
        ExportLayerKey layerKey;
        ExportLayerInfo layerInfo;
        IList<LayerModifier> modifiers;
        LayerModifier modifier1 = null;
        LayerModifier modifier2 = null;
        Category wallsCat = categories[BuiltInCategory.OST_Walls];
        Category cat = null;
        string wallsCatName = wallsCat.Name;
        DataTable assignmentTable = curSetting.getLayerAssignment().getDataTable();
        if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Iterating over LayerTable, done= " + (layerTableItor.IsDone() ? "true" : "false"));
        // assignmentIndex is reset only inside the category branch, while bCategoryFound is reset
        // per entry, so the constant-layer fallback runs only for entries whose category was
        // resolved in this pass.
        int assignmentIndex = -1;
        bool bCategoryFound = false;

        //Apply the layer assignment to the layer table of the export settings
        while (layerTableItor.MoveNext())
        {
            bCategoryFound = false;
            layerKey = layerTableItor.Current.Key;
            layerInfo = layerTableItor.Current.Value;
            // Entries whose category type is not in prefLayerNames go into dictLayerKeys
            // unchanged.
            if (prefLayerNames.Contains(layerInfo.CategoryType.ToString()))
            {
                // Entries with an invalid key or info are skipped and so are left out of the
                // rebuilt table.
                if (!layerKey.IsValidObject) continue;
                if (!layerInfo.IsValidObject) continue;

                bool bSpaceHandled = false;
                // The space polygon entry, recognised by the translated name, gets the configured
                // space layer and color, built against the Rooms category; an empty result falls
                // back to the raw space layer text.
                if (layerKey.CategoryName.CompareTo(CatSpacePoly) == 0)
                {
                    cat = categories[BuiltInCategory.OST_Rooms];
                    if (cat != null)
                    {
                        finalLayerName = PPUtils.buildFinalLayerName(lstd, cs.getLayerSpace(), componentIndexes, componentValues, cat);
                        if (finalLayerName.Length == 0) finalLayerName = cs.getLayerSpace();
                        layerInfo.LayerName = finalLayerName;
                        layerInfo.CutLayerName = finalLayerName;
                        layerInfo.ColorNumber = cs.getColLayerSpace();
                        layerInfo.CutColorNumber = cs.getColLayerSpace();
                        bSpaceHandled = true;
                    }
                }

                if (!bSpaceHandled &&
                    (layerInfo.CategoryType == LayerCategoryType.Annotation || layerInfo.CategoryType == LayerCategoryType.Model ||
                     layerInfo.CategoryType == LayerCategoryType.AnalyticalModel))
                {
                    try
                    {
                        // Indexing Categories by name throws for unknown names; such entries are
                        // skipped and, like every continue in this loop, never reach
                        // dictLayerKeys.
                        cat = categories[layerKey.CategoryName];
                    }
                    catch
                    {
                        if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Catch for main-category occured");
                        continue;
                    }
                    if (cat == null) continue;
                    bCategoryFound = true;

                    // A key without sub-category is matched by its category id; otherwise the
                    // sub-category with the key's name is searched and its id is used.
                    if (layerKey.SubCategoryName.Length == 0)
                    {
                        intCatType = cat.Id.GetInt();
                    }
                    else
                    {
                        try
                        {
                            cat = categories[layerKey.CategoryName];
                        }
                        catch
                        {
                            if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Catch for sub-category occured");
                            continue;
                        }
                        if (cat == null) continue;
                        CategoryNameMap subCats = cat.SubCategories;
                        CategoryNameMapIterator subCatsItor = subCats.ForwardIterator();
                        bool bSubCatFound = false;
                        while (subCatsItor.MoveNext())
                        {
                            Category subCat = subCatsItor.Current as Category;
                            if (subCat.Name.CompareTo(layerKey.SubCategoryName) == 0)
                            {
                                bSubCatFound = true;
                                intCatType = subCat.Id.GetInt();
                                break;
                            }
                        }
                        // A sub-category name not found under the category skips the entry.
                        if (!bSubCatFound) continue;
                    }

                    // Assignment rows are matched on column 0 (category id) and column 1 (special
                    // type); the first matching row wins.
                    specialType = (int)layerKey.SpecialType;
                    assignmentIndex = -1;
                    for (int iRow = 0; iRow < assignmentTable.Rows.Count; iRow++)
                    {
                        assignmentRow = assignmentTable.Rows[iRow];
                        if ((int)assignmentRow[0] == intCatType && (int)assignmentRow[1] == specialType)
                        {
                            assignmentIndex = iRow;
                            if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Layer Assignment Found, index= " + iRow.ToString());
                            break;
                        }
                    }
                    if (assignmentIndex != -1)
                    {
                        assignmentRow = assignmentTable.Rows[assignmentIndex];
                        // Colors and both layer names come from the row; the names pass through
                        // buildFinalLayerName with the component values, and an empty resulting
                        // name sets the matching color to -1.
                        if (layerInfo.ColorNumber != (int)assignmentRow["Color"]) layerInfo.ColorNumber = (int)assignmentRow["Color"];
                        if (layerInfo.CutColorNumber != (int)assignmentRow["ColorSec"]) layerInfo.CutColorNumber = (int)assignmentRow["ColorSec"];
                        finalLayerName = assignmentRow["Layer"].ToString();
                        finalLayerName = PPUtils.buildFinalLayerName(lstd, finalLayerName, componentIndexes, componentValues, cat);
                        if (layerInfo.LayerName.CompareTo(finalLayerName) != 0) layerInfo.LayerName = finalLayerName;
                        finalLayerName = assignmentRow["LayerSec"].ToString();
                        finalLayerName = PPUtils.buildFinalLayerName(lstd, finalLayerName, componentIndexes, componentValues, cat);
                        if (layerInfo.CutLayerName.CompareTo(finalLayerName) != 0) layerInfo.CutLayerName = finalLayerName;
                        if (layerInfo.LayerName.Length == 0) layerInfo.ColorNumber = -1;
                        if (layerInfo.CutLayerName.Length == 0) layerInfo.CutColorNumber = -1;
                    }
                }
            }

            //Categories without an assignment get the constant layer value of the layer standard
            if (assignmentIndex == -1 & bCategoryFound)
            {
                // Categories the layer standard does not make configurable and that have no
                // assignment row get the standard's constant layer, if that resolves to a
                // non-empty name.
                if (!lstd.checkIfIsConfigurableForCategory(cat))
                {
                    string constLayerName = lstd.getConstantLayerValue(cat);
                    constLayerName = PPUtils.buildFinalLayerName(lstd, constLayerName, componentIndexes, componentValues, cat);
                    if (constLayerName.Length > 0)
                    {
                        layerInfo.LayerName = constLayerName;
                        layerInfo.CutLayerName = constLayerName;
                    }
                }
            }
            if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("\tKey, Category: " + layerKey.CategoryName + " Info: " + layerInfo.LayerName);
            // Every kept entry, changed or not, is collected so the table can be cleared and
            // filled again below.
            dictLayerKeys.Add(layerKey, layerInfo);
        }
        if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Creating Layer Keys, dictLayerKeys.Count: " + dictLayerKeys.Count.ToString());
        if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("bDoStructuralAssignment= " + (bDoStructuralAssignment ? "true" : "false"));

        // The table is emptied here; if no entry was collected it is built from the assignment
        // rows instead.
        layerTable.Clear();
        if (dictLayerKeys.Count > 0)
        {
            // All adds and modifier changes run inside one transaction that is committed after the
            // loop.
            Transaction trans = new Transaction(dbDoc, "Create Modifies");
            trans.Start();
            foreach (KeyValuePair<ExportLayerKey, ExportLayerInfo> pair in dictLayerKeys)
            {
                layerKey = pair.Key;
                layerInfo = pair.Value;
                // Only wall sub-category entries of model type get the structural split, and only
                // when the layer standard has a structural component.
                if (bDoStructuralAssignment && layerInfo.CategoryType == LayerCategoryType.Model &&
                    layerKey.CategoryName.CompareTo(wallsCatName) == 0 && layerKey.SubCategoryName.Length > 0)
                {
                    string modLayerName;
                    modifiers = layerInfo.GetCutLayerModifiers();
                    if (modifiers.Count >= 2)
                    {
                        modifier1 = modifiers[0];
                        modifier2 = modifiers[1];
                        // When the second modifier has the structural type, the name is split
                        // around the structural component: the part before it becomes the layer
                        // name, the first modifier gets no separator and the second carries the
                        // rest. Example: 'AB-XX-CD' with start 3 and end 5 gives 'AB-' and
                        // separator '-CD'.
                        if ((int)modifier2.ModifierType == modifierTypeStructural)
                        {
                            int iStart = 0;
                            int iEnd = 0;
                            layerInfo.ClearCutLayerModifiers();
                            modLayerName = layerInfo.CutLayerName;
                            modLayerName = Utils.checkLayerName(lstd, modLayerName);
                            if (Utils.findStartEndPosForLayerComponent(lstd, modLayerName, structuralIndex, ref iStart, ref iEnd))
                            {
                                modifier1.Separator = "";
                                modifier2.Separator = modLayerName.Substring(iEnd);
                                layerInfo.CutLayerName = modLayerName.Substring(0, iStart);
                                layerInfo.AddCutLayerModifier(modifier1);
                                layerInfo.AddCutLayerModifier(modifier2);
                            }
                        }
                    }
                    // The same split for the projection layer name and its modifiers.
                    modifiers = layerInfo.GetLayerModifiers();
                    if (modifiers.Count >= 2)
                    {
                        modifier1 = modifiers[0];
                        modifier2 = modifiers[1];
                        if ((int)modifier2.ModifierType == modifierTypeStructural)
                        {
                            int iStart = 0;
                            int iEnd = 0;
                            layerInfo.ClearLayerModifiers();
                            modLayerName = layerInfo.LayerName;
                            modLayerName = Utils.checkLayerName(lstd, modLayerName);
                            if (Utils.findStartEndPosForLayerComponent(lstd, modLayerName, structuralIndex, ref iStart, ref iEnd))
                            {
                                modifier1.Separator = "";
                                modifier2.Separator = modLayerName.Substring(iEnd);
                                layerInfo.LayerName = modLayerName.Substring(0, iStart);
                                layerInfo.AddLayerModifier(modifier1);
                                layerInfo.AddLayerModifier(modifier2);
                            }
                        }
                    }
                }
                try
                {
                    // An entry the table rejects is logged and left out; the loop continues with
                    // the next one.
                    layerTable.Add(layerKey, layerInfo);
                }
                catch (Autodesk.Revit.Exceptions.ApplicationException ax)
                {
                    ExportLayerInfo failedInfo = pair.Value;
                    if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Catch in layerTable.Add, infoStru.LayerName: " + failedInfo.LayerName + " Message: " + ax.Message);
                }
            }
            trans.Commit();
        }
        else
        {
            if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Creating Layer-Table from layerAssignmentsTable, Rows.Count= " + assignmentTable.Rows.Count.ToString());

            //Create the layer table from the rows of the layer assignment
            foreach (DataRow row in assignmentTable.Rows)
            {
                // Each assignment row becomes a key and info. A CatId that does not convert stays
                // -1 and still goes to the lookup; a lookup that throws or returns null skips the
                // row.
                int catId = -1;
                try
                {
                    catId = System.Convert.ToInt32(row["CatId"]);
                }
                catch (Exception cx)
                {
                    if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Catch in Convert CatId:  Message: " + cx.Message);
                }
                cat = null;
                try
                {
                    cat = categories[(BuiltInCategory)catId];
                }
                catch
                {
                    continue;
                }
                if (cat == null) continue;

                string catName;
                string subCatName;
                // A sub-category is keyed by its parent's name plus its own name; a top-level
                // category by its own name with no sub-category.
                if (cat.Parent != null)
                {
                    catName = cat.Parent.Name;
                    subCatName = cat.Name;
                }
                else
                {
                    catName = cat.Name;
                    subCatName = "";
                }

                int iCategoryType = 0;
                int iSpecialType = 0;
                int iColor = 0;
                int iColorSec = 0;
                string rowLayer = "";
                string rowLayerSec = "";
                SpecialType rowSpecialType;
                try
                {
                    // Any failed conversion skips the whole row.
                    iCategoryType = System.Convert.ToInt32(row["CategoryType"]);
                    iSpecialType = System.Convert.ToInt32(row["SpecialType"]);
                    iColor = System.Convert.ToInt32(row["Color"]);
                    iColorSec = System.Convert.ToInt32(row["ColorSec"]);
                    rowLayer = row["Layer"].ToString();
                    rowLayer = PPUtils.buildFinalLayerName(lstd, rowLayer, componentIndexes, componentValues, cat);
                    rowLayerSec = row["LayerSec"].ToString();
                    rowLayerSec = PPUtils.buildFinalLayerName(lstd, rowLayerSec, componentIndexes, componentValues, cat);
                    rowSpecialType = (SpecialType)iSpecialType;
                    layerKey = new ExportLayerKey();
                    layerKey.CategoryName = catName;
                    if (subCatName.Length > 0) layerKey.SubCategoryName = subCatName;
                    // Stored special types 0 to 4 are translated through specialTypeMapping, e.g.
                    // 3 becomes 1 and 0 becomes -1; other values are cast unchanged.
                    if (iSpecialType >= 0 && iSpecialType < specialTypeMapping.Length)
                        rowSpecialType = (SpecialType)specialTypeMapping[iSpecialType];
                }
                catch (SystemException sx)
                {
                    if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Catch in Conversions for type and color, Message: " + sx.Message);
                    continue;
                }

                // Only Model, Annotation and AnalyticalModel categories are added.
                int catType = (int)cat.CategoryType;
                if (!category_CategoryTypeToLayerTable_CategoryType.ContainsKey(catType)) continue;
                LayerCategoryType layerCatType = category_CategoryTypeToLayerTable_CategoryType[catType];
                layerKey.SpecialType = rowSpecialType;
                layerInfo = new ExportLayerInfo();
                layerInfo.CategoryType = layerCatType;
                layerInfo.ColorNumber = iColor;
                layerInfo.CutColorNumber = iColorSec;
                layerInfo.LayerName = rowLayer;
                layerInfo.CutLayerName = rowLayerSec;
                // The first row for a key wins; later rows with the same key are ignored.
                if (!layerTable.ContainsKey(layerKey))
                    layerTable.Add(layerKey, layerInfo);
            }

            //Layer for the space polygons
            layerKey = new ExportLayerKey();
            // Space polygon key with category type Invalid; it is added only when the Rooms
            // category exists.
            layerKey.CategoryName = CatSpacePoly;
            layerKey.SubCategoryName = "";
            layerKey.SpecialType = (SpecialType)specialTypeDefault;
            layerInfo = new ExportLayerInfo();
            layerInfo.CategoryType = LayerCategoryType.Invalid;
            layerInfo.ColorNumber = cs.getColLayerSpace();
            layerInfo.CutColorNumber = layerInfo.ColorNumber;
            cat = categories[BuiltInCategory.OST_Rooms];
            if (cat != null)
            {
                finalLayerName = PPUtils.buildFinalLayerName(lstd, cs.getLayerSpace(), componentIndexes, componentValues, cat);
                if (finalLayerName.Length == 0) finalLayerName = cs.getLayerSpace();
                layerInfo.LayerName = finalLayerName;
                layerInfo.CutLayerName = finalLayerName;
                layerInfo.ColorNumber = cs.getColLayerSpace();
                layerInfo.CutColorNumber = cs.getColLayerSpace();
                layerTable.Add(layerKey, layerInfo);
            }

            //Categories which are not configurable get the constant layer value of the layer standard
            foreach (Category category in categories)
            {
                // Non-configurable categories get the constant layer, or '0' when the standard has
                // none, with color 7; each of their sub-categories gets its own key with the same
                // layer and color.
                if (lstd.checkIfIsConfigurableForCategory(category)) continue;
                CategoryType categoryType = category.CategoryType;
                if (categoryType == CategoryType.Invalid || categoryType == CategoryType.Internal) continue;

                string constLayerName = lstd.getConstantLayerValue(category);
                if (constLayerName.Length == 0) constLayerName = "0";
                constLayerName = PPUtils.buildFinalLayerName(lstd, constLayerName, componentIndexes, componentValues, category);
                LayerCategoryType layerCatType = LayerCategoryType.Invalid;
                switch (categoryType)
                {
                    case CategoryType.Model:
                        layerCatType = LayerCategoryType.Model;
                        break;
                    case CategoryType.Annotation:
                        layerCatType = LayerCategoryType.Annotation;
                        break;
                    case CategoryType.AnalyticalModel:
                        layerCatType = LayerCategoryType.AnalyticalModel;
                        break;
                }
                layerKey = new ExportLayerKey();
                layerKey.CategoryName = category.Name;
                layerKey.SubCategoryName = "";
                layerKey.SpecialType = (SpecialType)specialTypeDefault;
                layerInfo = new ExportLayerInfo();
                layerInfo.ColorNumber = 7;
                layerInfo.CutColorNumber = 7;
                layerInfo.LayerName = constLayerName;
                layerInfo.CutLayerName = constLayerName;
                layerInfo.CategoryType = layerCatType;
                if (!layerTable.ContainsKey(layerKey)) layerTable.Add(layerKey, layerInfo);

                foreach (Category subCat in category.SubCategories)
                {
                    layerKey = new ExportLayerKey();
                    layerKey.CategoryName = category.Name;
                    layerKey.SubCategoryName = subCat.Name;
                    layerKey.SpecialType = (SpecialType)specialTypeDefault;
                    layerInfo = new ExportLayerInfo();
                    layerInfo.ColorNumber = 7;
                    layerInfo.CutColorNumber = 7;
                    layerInfo.LayerName = constLayerName;
                    layerInfo.CutLayerName = constLayerName;
                    layerInfo.CategoryType = layerCatType;
                    if (!layerTable.ContainsKey(layerKey)) layerTable.Add(layerKey, layerInfo);
                }
            }
        }

        if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Dealing with UnitType");
        // The rebuilt table is written back to the options and area export is switched on.
        dwgOptions.SetExportLayerTable(layerTable);
        dwgOptions.ExportingAreas = true;
        // Unit setting: 0 takes the project's length unit, 1 leaves the options' unit as it is, 2
        // to 5 force feet, millimeters, centimeters or meters.
        int unitSetting = cs.getiUnitSetting();
        switch (unitSetting)
        {
            case 0:
            {
                //take the length unit of the project
                Units units = dbDoc.GetUnits();
                ForgeTypeId lengthSpec = new ForgeTypeId("autodesk.spec.aec:length");
                FormatOptions formatOptions = units.GetFormatOptions(lengthSpec);
                ForgeTypeId unitTypeId = formatOptions.GetUnitTypeId();
                string unitName = "meters";
                // The unit name is cut between the first ':' and the first '-' of the type id,
                // e.g. 'autodesk.unit.unit:millimeters-1.0.1' gives 'millimeters'; without both
                // characters it stays 'meters'. Names not listed map to ExportUnit.Default.
                string typeId = unitTypeId.TypeId;
                int iColon = typeId.IndexOf(':');
                int iDash = typeId.IndexOf('-');
                if (iColon != -1 && iDash != -1) unitName = typeId.Substring(iColon + 1, iDash - iColon - 1);
                switch (unitName)
                {
                    case "meters":
                    case "metersCentimeters":
                        dwgOptions.TargetUnit = ExportUnit.Meter;
                        break;
                    case "centimeters":
                        dwgOptions.TargetUnit = ExportUnit.Centimeter;
                        break;
                    case "millimeters":
                        dwgOptions.TargetUnit = ExportUnit.Millimeter;
                        break;
                    case "feet":
                        dwgOptions.TargetUnit = ExportUnit.Foot;
                        break;
                    case "inches":
                        dwgOptions.TargetUnit = ExportUnit.Inch;
                        break;
                    default:
                        dwgOptions.TargetUnit = ExportUnit.Default;
                        break;
                }
                break;
            }
            case 1:
                break;
            case 2:
                dwgOptions.TargetUnit = ExportUnit.Foot;
                break;
            case 3:
                dwgOptions.TargetUnit = ExportUnit.Millimeter;
                break;
            case 4:
                dwgOptions.TargetUnit = ExportUnit.Centimeter;
                break;
            case 5:
                dwgOptions.TargetUnit = ExportUnit.Meter;
                break;
        }
        // Without Xrefs all views are merged into one file.
        dwgOptions.MergedViews = !cs.getbDoCreateXrefs();
        dwgOptions.SharedCoords = cs.getSharedCoordinates();
        cat = categories[BuiltInCategory.OST_Rooms];
        if (cat != null)
        {
            // Subtraction layer name for post-processing, resolved against Rooms with the
            // component values.
            ReviToDWG_App.layerSpaceSub = PPUtils.buildFinalLayerName(lstd, cs.getLayerSubtraction(), componentIndexes, componentValues, cat);
        }

        // Current mode exports the active view; set mode exports every view of the selected set;
        // with no set selected the list stays empty and no file is written.
        if (radioCurrent.Checked) views.Add(dbDoc.ActiveView.Id);
        else
            if (comboViewLists.SelectedIndex != -1)
            {
                ViewSheetSet vss = dbDoc.GetElement(sheetSetDict[comboViewLists.Text]) as ViewSheetSet;
                foreach (View v in vss.Views)
                {
                    views.Add(v.Id);
                }
            }
        // Remembered so a set export can switch active views and restore this one afterwards.
        View origView = dbDoc.ActiveView;   //remember the original view
        //go through each view selected for export

        if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Add view");
        ReviToDWG_App.bSheetInViewsSet = false;
        for (int iCurView = 0; iCurView < views.Count; iCurView++)
        {
            ElementId eid = views[iCurView];
            IList<ElementId> elemIdSet = new List<ElementId>();
            curView = dbDoc.GetElement(eid) as View;
            vType = curView.ViewType;
            if (radioCurrent.Checked)
            {
                // An unsupported type closes the dialog without exporting and without saving
                // settings; DialogResult is left unchanged.
                if(viewTypesNotToExport.Contains(vType))
                {
                    string ss = vType.ToString();
                    string translatedMsg = ReviToDWG_App.rm.GetString("VIEWTYPE_" + ss, ReviToDWG_App.curCulture);
                    if (translatedMsg == null) translatedMsg = ss;
                    Utils.MsgFormatString("CANT_EXPORT_VIEW_TYPE", translatedMsg);
                    Close();
                    return;
                }
            }
            // Once any exported view is a sheet, the flag stays true for the rest of the run.
            if (!ReviToDWG_App.bSheetInViewsSet)   //17-01-2024 - no further checks for bSheetInViewsSet 
                ReviToDWG_App.bSheetInViewsSet = (vType == ViewType.DrawingSheet);
            elemIdSet.Add(eid);

            //Here a final file name is created; for the export the name might be changed directly into the wording required by the export procedure
            if (radioCurrent.Checked)
            {
                // The name is forced to a DWG extension: 'Plan.dwg' in any case stays, 'Plan.txt'
                // becomes 'Plan.DWG', 'Plan.v2' becomes 'Plan.v2.dwg' and 'Plan' becomes
                // 'Plan.dwg'.
                int iPoint = curDwgName.LastIndexOf('.');
                if (iPoint != -1)
                {
                    if (curDwgName.Substring(iPoint).ToUpper().CompareTo(".DWG") != 0)
                    {
                        if (iPoint == curDwgName.Length - 4)
                        {
                            curDwgName = curDwgName.Substring(0, iPoint) + ".DWG";
                        }
                        else
                        {
                            curDwgName += ".dwg";
                        }
                    }
                }
                else
                {
                    curDwgName += ".dwg";
                }
            }
            else
            {
                // Set mode uses the stored list name, including edits made in DwgListEditDlg.
                curDwgName = dwgNamesDictForList[eid];
                // The progress fields are updated through Invoke and the form is repainted, so the
                // count shows while each export runs; the delegate captures the loop index.
                System.Windows.Forms.MethodInvoker mi2 = (   )=>
                {
                    textCurView.Text = curView.Name;
                    textViewNr.Text = (iCurView+1).ToString();
                    this.Refresh();
                };
                this.Invoke(mi2);
            }

            //bLastViewProcessed is used to switch the default or not default AutoCAD-Title
            ReviToDWG_App.bLastViewProcessed = iCurView == (views.Count -1);
            // The view being exported is published for PostProcess and cleared after the loop.
            ReviToDWG_App.viewProcessed = eid;

            ReviToDWG_App.AcadFileVersion = curSetting.getAutoCADVersion();
            // The AutoCAD version from the configuration is cast to ACADVersion for this export.
            dwgOptions.FileVersion = (ACADVersion)ReviToDWG_App.AcadFileVersion;


            if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("CurDwgName: " + curDwgName + ", Start Export");

            // Records, for each parameterized category, the layer name of its top-level entry in
            // the export table; entries with a sub-category or an empty name are ignored.
            if (lstd.bHasCategoryDependantComponents())
            {
                foreach (KeyValuePair<ExportLayerKey, ExportLayerInfo> pair in dwgOptions.GetExportLayerTable())
                {
                    ExportLayerKey elk = pair.Key;
                    string keyCatName = elk.CategoryName;
                    if (ReviToDWG_App.layersForParameterizedCategories.ContainsKey(keyCatName))
                    {
                        if (elk.SubCategoryName.Length == 0 && pair.Value.LayerName.Length>0)
                            ReviToDWG_App.layersForParameterizedCategories[keyCatName] = pair.Value.LayerName;
                    }
                }
            }


            if (!radioCurrent.Checked)
            {
                // In set mode each view is made active before it is exported.
                doc.ActiveView = curView;
                doc.RefreshActiveView();
            }
            try
            {
                // A Revit exception is shown and the loop moves on; PostProcess still runs for
                // that view.
                converted = dbDoc.Export(curDwgDir, curDwgName, elemIdSet, dwgOptions);
            }
            catch (Autodesk.Revit.Exceptions.ApplicationException rx)
            {
                Utils.MsgFormatString("EXPORT_EXCEPTION", rx.Message);
            }
            if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Export Returned");
            ReviToDWG_App.PostProcess(doc);
        }
        // Later DWG exports of the host are not this dialog's.
        ReviToDWG_App.viewProcessed = null;
        if (!radioCurrent.Checked)
        {
            doc.ActiveView = origView;
            doc.RefreshActiveView();
        }
        // OK is set before Close so the caller sees a completed export.
        this.DialogResult = DialogResult.OK;

        //17-10-2018 - Now the PostProcess is called each time within the loop above - and therefore doPostProcessing can be removed
        ReviToDWG_App.bDoPostProcess = true;
        // Configuration, folder and export mode are saved only after a completed run.
        ReviToDWG_App.registry.SaveCurConfig();
        ReviToDWG_App.registry.SaveDwgDir(this.richTextDwgDir.Text);
        ReviToDWG_App.registry.SaveExportMode(this.radioCurrent.Checked, comboViewLists.Text);

        if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("After Export");

        Close();
    }

    private void butCancel_Click(object sender, System.EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
        if(ReviToDWG_App.log!=null) ReviToDWG_App.log.WriteLine("Cancel Button in Export-Dialog clicked");
        Close();
    }

    /// <summary>
    /// The chosen folder only replaces the text; a cancelled browser leaves it as it was.
    /// </summary>
    private void butSelDir_Click(object sender, System.EventArgs e)
    {
        FolderBrowserDialog folderDlg = new FolderBrowserDialog();
        if(folderDlg.ShowDialog() == DialogResult.OK)
            richTextDwgDir.Text = folderDlg.SelectedPath;
    }
    /// <summary>
    /// Switches the current configuration. If its folder does not exist the user may create it;
    /// refusing or failing puts the previous configuration back in the combo, or clears the
    /// selection if there was none. Then the component table is rebuilt, the configuration checked,
    /// buttons enabled by permission and the complex definition data reset.
    /// </summary>
    private void comboConfigs_SelectedIndexChanged(object sender, EventArgs e)
    {
        int ii = comboConfigs.SelectedIndex;
        if(ii == -1 ) return;

        //In case the config file was removed before new config call the check for the existence and possibility to add a new config
        if(!ReviToDWG_App.configManager.checkConfigDir(comboConfigs.Text))
        {
            string curConfigName = ReviToDWG_App.configManager.getCurrentConfigName();
            if(Utils.MsgYesNoForm1("CFG_DIR_MISSING", comboConfigs.Text, true) == DialogResult.Yes)
            {
                // The folder path is the configuration folder and the configuration name joined
                // directly.
                string newDir = ReviToDWG_App.configManager.getConfigDir() + comboConfigs.Text;
                try
                {
                    DirectoryInfo dirInfo = Directory.CreateDirectory(newDir);
                }
                catch
                {
                    Utils.MsgFormatString("CREATE_DIR_FAILED", newDir);
                    comboConfigs.Text = curConfigName;
                }
            }
            else{
                if(curConfigName.Length == 0) comboConfigs.SelectedIndex = -1;
                else comboConfigs.Text = curConfigName;
            }
        }
        // The combo text, possibly put back above, becomes the current configuration.
        ReviToDWG_App.configManager.setCurrentConfigName(comboConfigs.Text);

        fillExportLayersTable();

        ReviToDWG_App.configManager.checkCurrentConfig();

        butOK.Enabled = (bPermissionExport || bPermissionFull);  
        butEditConfig.Enabled = bPermissionFull;; 
        butEditConfig.Visible = bPermissionFull;; 
        butCreateConfig.Enabled = bPermissionFull; 
        butCreateConfig.Visible = bPermissionFull; 
        // The folder button is re-enabled even if fillComboBox had disabled it.
        butSelDir.Enabled = true;   //Do not require to re-type the Dwg Dir after selecting the config
        butSelDir.Enabled = true;
        ComplexDefsUtils.resetComplexDefsData();
    }

    private void radioButton1_CheckedChanged(object sender, EventArgs e)
    {
        exportModeChanged();
    }

    private void radioButton2_CheckedChanged(object sender, EventArgs e)
    {
        exportModeChanged();
    }

    /// <summary>
    /// Both radio handlers call this, and switching mode raises CheckedChanged on both radios, so
    /// it can run twice for a single switch.
    /// </summary>
    private void exportModeChanged ()
    {
        if (radioCurrent.Checked)
        {
            butOK.Enabled = (bPermissionExport || bPermissionFull); 
            butEditConfig.Enabled = bPermissionFull;; 
            butEditConfig.Visible = bPermissionFull;; 
            butCreateConfig.Enabled = bPermissionFull; 
            butCreateConfig.Visible = bPermissionFull; 
            this.richTextDwgName.Visible = true;
            this.comboViewLists.Enabled = false;
            // The current view is reset because updateDwgNamesList leaves curView on the last view
            // of the set.
            this.curView = doc.ActiveView;
            createDwgName();
            this.groupForList.Visible = false;
            this.labelForCurrent.Visible = true;
        }
        else
        {
            // Set mode hides the single-name box; OK additionally needs a selected set.
            this.richTextDwgName.Visible = false;
            this.comboViewLists.Enabled = true;
            this.butOK.Enabled = (comboViewLists.SelectedIndex != -1 && (bPermissionExport || bPermissionFull));
            butEditConfig.Enabled = bPermissionFull;;
            butEditConfig.Visible = bPermissionFull;;
            butCreateConfig.Enabled = bPermissionFull;
            butCreateConfig.Visible = bPermissionFull;
            this.groupForList.Visible = true;
            this.labelForCurrent.Visible = false;
            updateDwgNamesList();
        }
    }

    private void comboViewLists_SelectedIndexChanged(object sender, EventArgs e)
    {
        updateDwgNamesList();
    }

    /// <summary>
    /// Check whether the list of DWG names for the selected view set contains duplicates.
    /// </summary>
    private bool checkDwgNameDuplicates()
    {
        bool retVal = false;
        string errName = "";
        //duplicates will happen only if the revit project containes some views with exact same names
        List<string> names = new List<string>();
        foreach (KeyValuePair<ElementId, string> pair in dwgNamesDictForList)
        {
            if (names.Contains(pair.Value)){
                errName = pair.Value;
                retVal = true;
                break;
            }
            names.Add(pair.Value);
        }
        if(retVal){
            Utils.MsgFormatString("DWGNAME_DUPLICATE", errName);
        }
        return retVal;
    }

    /// <summary>
    /// create a new list based on the dict containing the view-ids and the formatted view-names. 
    /// The format of the names is created according with the export setup (dwgNameRule)
    /// </summary>
    private void updateDwgNamesList()
    {
        if (comboViewLists.SelectedIndex == -1)
        {
            this.butOK.Enabled = false;
            return;
        }
        string thisSetName = comboViewLists.Text;
        // The combo text is the key; the combo is drop-down-only and filled with sheetSetDict's
        // names, so the lookup finds it.
        ElementId thisSetId = sheetSetDict[thisSetName];
        ViewSheetSet vss = dbDoc.GetElement(thisSetId) as ViewSheetSet;
        dwgNamesDictForList.Clear();
        viewNamesDictForList.Clear();
        foreach (View v in vss.Views)
        {
            curView = v;
            createDwgName();
            string name = this.richTextDwgName.Text;
            dwgNamesDictForList.Add(v.Id, name);
            viewNamesDictForList.Add(v.Id, v.Name);
        }
        butOK.Enabled = !checkDwgNameDuplicates() && (bPermissionExport || bPermissionFull);
        butCreateConfig.Enabled = bPermissionFull;
        butCreateConfig.Visible = bPermissionFull;
        butEditConfig.Enabled = bPermissionFull;
        butEditConfig.Visible = bPermissionFull;

        this.textViewsTotal.Text = viewNamesDictForList.Count.ToString();
        // The progress counter restarts at 0.
        this.textViewNr.Text = "0";
    }

    /// <summary>
    /// Gives the automatic value of a component and returns whether its context is handled here.
    /// Material and Status use the default layer name; Projection and Scale translate the view type
    /// or scale through RevitMappings and the component's mapping table and fall back to the
    /// default; Parameter gives '$' placeholders. Every other context returns false with an empty
    /// value.
    /// </summary>
    private bool checkIfAutoAndGetValueForContext(LayerStandardComponent comp, ViewType viewType, double scale, ref string val)
    {
        bool bHandled = true;
        RevitMappings rm = null;
        LayerStandard.context context = comp.getContext();
        Dictionary<object, string> mappings;
        string compName;
        string colName_Revit = Enum.GetName(typeof(LayerStandard.mappintablecolumns), LayerStandard.mappintablecolumns.Revit);
        string colName_LayerStandard = Enum.GetName(typeof(LayerStandard.mappintablecolumns), LayerStandard.mappintablecolumns.Layerstandard);
        string colName_Value = Enum.GetName(typeof(LayerStdListValuesDlg.cols), LayerStdListValuesDlg.cols.Value);
        string colName_Desc = Enum.GetName(typeof(LayerStdListValuesDlg.cols), LayerStdListValuesDlg.cols.Desc);
        val = "";
        switch (context)
        {
            //material und status werden unverändert übernommen
            case LayerStandard.context.Material:
                val = comp.getDefaultLayerName();
                break;
            case LayerStandard.context.Status:
                val = comp.getDefaultLayerName();
                break;
            case LayerStandard.context.Projection:
                if (rm == null) { 
                    rm = new RevitMappings(); }
                mappings = rm.getStringsFor(context);
                // The view type's Revit text is looked up in the mapping table; the first row
                // whose Revit column equals it supplies the layer-standard value.
                if (mappings.ContainsKey(viewType))
                {
                    string revitconst = mappings[viewType];
                    compName = comp.getComponentName();
                    System.Data.DataTable mappingTable = lstd.getMappingTable(compName);
                    System.Data.DataTable valuesTable = lstd.getComponentValuesTable(compName);
                    if (mappingTable != null)
                    {
                        foreach (DataRow row in mappingTable.Rows)
                        {
                            string revitName = row[colName_Revit].ToString();
                            if (revitconst.Equals(revitName)) { 
                                string layersName = row[colName_LayerStandard].ToString();
                                val = layersName;
                                break;
                            }
                        }
                    }
                }
                if (val.Length == 0) val = comp.getDefaultLayerName();
                break;
            case LayerStandard.context.Scale:
                if (rm == null) { 
                    rm = new RevitMappings(); }
                mappings = rm.getStringsFor(context);
                mappings = rm.getStringsFor(context);
                // The scale is matched as integer text, e.g. 100 gives '100'.
                string scaleString = ((int)scale).ToString();
                if (mappings.ContainsKey(scaleString))
                {
                    string scaleRevit = mappings[scaleString];
                    compName = comp.getComponentName();
                    System.Data.DataTable mappingTable = lstd.getMappingTable(compName);
                    System.Data.DataTable valuesTable = lstd.getComponentValuesTable(compName);
                    if (mappingTable != null)
                    {
                        foreach (DataRow row in mappingTable.Rows)
                        {
                            string revitName = row[colName_Revit].ToString();
                            if (scaleRevit.Equals(revitName))
                            {
                                string layersName = row[colName_LayerStandard].ToString();
                                val = layersName;
                                break;
                            }
                        }
                    }
                }
                if (val.Length == 0) val = comp.getDefaultLayerName();
                break;
            //Parameter - alle Buchstaben sind zu setzen, die Länge ist eventuell variabel oder notwändiger weise als Unterecke zu setzen
            // Assigning the dollar (defined somewhere as delimitter) in the variable string will cause the parameter-value to be inserted into the layer name.
            case LayerStandard.context.Parameter:
                // Fixed size gives one '$' per character, e.g. length 3 gives '$$$'; variable size
                // gives '$' followed by the delimiter.
                if (comp.isFixedSize())
                {
                    val = "";
                    for (int i = 0; i < comp.getLength(); i++) val += "$";
                }
                else
                {
                    val = "$" + comp.getDelimiter();
                }
                break;
            default: bHandled = false; break;
        }
        return bHandled;
    }

    /// <summary>
    /// Opens ConfigExpImp for the shown configuration; when it reports added configurations they
    /// are reread and the combo is refilled.
    /// </summary>
    private void butImpExp_Click(object sender, EventArgs e)
    {
        ConfigExpImp dlgImpExp = new ConfigExpImp();
        dlgImpExp.curentConfig = comboConfigs.Text;
        DialogResult dlgResult = dlgImpExp.ShowDialog();
        if (dlgImpExp.bNewConfigsAdded){
            ReviToDWG_App.configManager.readConfigSettings();
            if (ReviToDWG_App.configManager.fillComboBox(comboConfigs, true) <= 0){
                butOK.Enabled = false;
                butSelDir.Enabled = false;
            }
        }
    }

    /// <summary>
    /// The name-option handlers all ignore events during initialisation and otherwise recompose the
    /// rule and the name.
    /// </summary>
    private void chRevitModel_CheckedChanged(object sender, System.EventArgs e)
    {
        if (bInInit) return;
        updateDwgName();
    }

    private void textBox1_TextChanged(object sender, EventArgs e)
    {
        if (bInInit) return;
        updateDwgName();
    }

    private void checkBox1_CheckedChanged(object sender, EventArgs e)
    {
        if (bInInit) return;
        updateDwgName();
    }

    private void textBox2_TextChanged(object sender, EventArgs e)
    {
        if (bInInit) return;
        updateDwgName();
    }

    /// <summary>
    /// Rebuilds the rule from the option fields, saves it only when it differs from the current
    /// one, then recomposes the file name.
    /// </summary>
    public void updateDwgName()
    {
        string newDwgNameRule = composeDwgNameRule();
        if (newDwgNameRule.CompareTo(DwgNameRule) != 0) {
            ReviToDWG_App.registry.SaveDwgNameRule(newDwgNameRule);  
            DwgNameRule = newDwgNameRule;
        }
        createDwgName();
    }

    /// <summary>
    /// Example: R, N and V on, no parameter, textDel1 '_' and textDel2 '.': letters 'RNV' and count
    /// 3; the loop visits V, then N, building '_.', which gives '~3RNV_.'. createDwgName then
    /// yields 'Tower_A101.Plan' for sheet A101 named Plan, before checkFileName and the extension.
    /// </summary>
    private string composeDwgNameRule()
    {
        //the purpose of this subroutine is to form a new DwgNameRule from the setting in the export dialog
        //The format of the stored information is (is added to '~') N(umber of Levels), List of Levels, Separator 

        string newDwgNameRule = "~";
        string chList = "";    //chList contains the characters representing the view characteristics used in the titles 
        string chSeps = "";    //all delimiters located between all chosen view characteristics - chSeps is a one char string initially
        int iCount = 0;
        //set flags for the characteristics (the flags are for every view characteristics related)
        if (checkRevitModel_Checked) 
        { 
            iCount ++;
            chList += "R";
        }
        if (checkSheetNr_Checked) 
        {
            iCount ++;
            chList += "N";
        }
        if (checkViewName_Checked) 
        {
            iCount ++;
            chList += "V";
        }
        if (comboParameters_SelectedIndex>0)
        {
            iCount ++;
            chList += "P";
        }
        char ch;
        // The letters are walked backwards so that each separator is prepended. Each letter but
        // the first gets the separator in front of it.
        for (int i = iCount; i>=2; i--)     //i must be an int - otherwise loop will never terminates
        {
            // R is always first when it is set, so only P, V and N take a separator.
            ch = chList[i-1];    //chList is zero based
            switch(ch)
            {
                case 'P':
                    {
                        if (textDel3_Text.Length == 1) chSeps = textDel3_Text + chSeps;
                        else chSeps = "-" + chSeps;
                        break;
                    }
                case 'V':
                    {
                        if (textDel2_Text.Length == 1) chSeps = textDel2_Text + chSeps;
                        else chSeps = "-" + chSeps;
                        break;
                    }
                case 'N':
                    {
                        if (textDel1_Text.Length == 1) chSeps = textDel1_Text + chSeps;
                        else chSeps = "-" + chSeps;
                        break;
                    }
            }
        }
        //update the global variable DwgNameRule
        newDwgNameRule = newDwgNameRule+ iCount.ToString() + chList;
        // A single letter needs no separator, and no letters give just '~0'.
        if(iCount > 1) newDwgNameRule+= chSeps;
        // The parameter name follows the separators, where setDwgNameRuleSettings reads it from
        // position 1 + 2 * count; e.g. '~2VP-' plus 'Title' has 'Title' at position 5.
        if (comboParameters_SelectedIndex>0) newDwgNameRule += comboParameters_Text;

        return newDwgNameRule;
    }

    /// <summary>
    /// Writes the document's top-level categories, sorted by id and without Invalid or Internal
    /// ones, as UTF-8 lines 'id;type;name' to a CSV named after the Revit language, overwriting an
    /// existing file.
    /// </summary>
    private void button1_Click(object sender, EventArgs e)
    {
        //temporäre Funktion zum Ausgeben der Kategorien
        string fileReviCats = "C:\\Projekte\\Revit_PP\\Revit_Cat_" + ReviToDWG_App.RevitLanguage + ".csv";
        StreamWriter sw = new StreamWriter(fileReviCats, false, System.Text.Encoding.UTF8);
        Categories cats = doc.Document.Settings.Categories;
        SortedDictionary<int, Category> sortedCats = new SortedDictionary<int, Category>();
        foreach (Category cat in cats)
        {
            if (cat.Parent != null) continue;
            sortedCats.Add(cat.Id.GetInt(), cat);
        }
        foreach (KeyValuePair<int, Category> pair in sortedCats)
        {
            Category cat = pair.Value;
            string catNameMapName = Enum.GetName(typeof(BuiltInCategory), cat.Id.GetInt());
            CategoryType catType = cat.CategoryType;
            if (catType == CategoryType.Invalid || catType == CategoryType.Internal) continue;
            string st = pair.Key.ToString() + ";" + catType.ToString() + ";" + cat.Name;
            sw.WriteLine(st);
        }
        sw.Close();
    }

    private void checkViewName_CheckedChanged(object sender, EventArgs e)
    {
        if (bInInit) return;
        updateDwgName();
    }

    private void comboParameters_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (bInInit) return;
        updateDwgName();
    }

    private void textDel3_TextChanged(object sender, EventArgs e)
    {
        if (bInInit) return;
        updateDwgName();
    }

    /// <summary>
    /// Copies both name dictionaries into DwgListEditDlg; on OK the edited names replace the stored
    /// ones and OK is enabled only if they are still unique.
    /// </summary>
    private void butForList_Click(object sender, EventArgs e)
    {
        DwgListEditDlg dwgListEditDlg = new DwgListEditDlg();

        foreach (KeyValuePair<ElementId, string> pair in viewNamesDictForList )
            dwgListEditDlg.viewNamesDictForList.Add(pair.Key, pair.Value);
        foreach (KeyValuePair<ElementId, string> pair in dwgNamesDictForList)
            dwgListEditDlg.dwgNamesDictForList.Add(pair.Key, pair.Value);

        DialogResult dlgRes = dwgListEditDlg.ShowDialog();
        if (dlgRes == DialogResult.OK)
        {
            foreach (KeyValuePair<ElementId, string> pair in dwgListEditDlg.dwgNamesDictForList)
            {
                dwgNamesDictForList[pair.Key] = pair.Value;
            }
            butOK.Enabled = !checkDwgNameDuplicates() && (bPermissionExport || bPermissionFull);
        }
    }

    private void textCurView_TextChanged(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// return false if not ok
    /// </summary>
    private bool setDwgNameRuleSettings()
    {
        bool retVal = false;    
        if (DwgNameRule.Length < 2) return retVal;
        checkRevitModel_Checked = false;
        checkSheetNr_Checked = false;
        checkViewName_Checked = false;
        textDel1_Text = "-"; 
        textDel2_Text = "-";
        textDel3_Text = "-";

        int count, lChar;
        char ch;
        try
        {
            // The count is the digit at index 1; the first character is not checked. A non-digit
            // fails the conversion, and counts above 4 are refused.
            count = System.Convert.ToInt32(DwgNameRule.Substring(1,1));
            if (count > 4) return false;
        }
        catch
        {
            return false;
        }
        // The rule must hold count letters and count - 1 separators after the two leading
        // characters, i.e. at least 2 * count + 1 characters.
        if (DwgNameRule.Length < (2*count +1)) return retVal;
        if (count==0) return true;  //if no dwg-file name option is selected no filter for characteristics is considered

        string settingsNames = DwgNameRule.Substring(2, count);   ////chRVNPOQ
        // For '~3RNV---' this gives letters 'RNV' and separators '--'; any text after them is read
        // only as a parameter name.
        string settingsSeparators =  DwgNameRule.Substring(2+count, count-1); //chSeparators


        for(int i=0; i<count; i++)
        {
            // Only R, N, V and P are accepted, each at most once, so e.g. 'RR' is refused.
            if (!("RNVP".Contains(settingsNames[i]))) return retVal;
        }
        foreach(char testChar in settingsNames)
        {
            int occurs = settingsNames.Count(x => x == testChar);
            if(occurs>1) return retVal;
        }

        string paramName = "";
        if(settingsNames.Contains("P")){
            paramName = DwgNameRule.Substring(1 + 2*count);
        }
        comboParameters_SelectedIndex = 0;
        for (int i = 0; i<count; i++)
        {
            ch = DwgNameRule[i+2];
            switch(ch)
            {
                case 'R':
                    {
                        checkRevitModel_Checked = true;
                        break;
                    }
                case 'N':
                    {
                        checkSheetNr_Checked = true;
                        break;
                    }
                case 'V':
                    {
                        checkViewName_Checked = true;
                        break;
                    }
                case 'P':
                    {
                        // The parameter name is taken only if the active view offers a text
                        // parameter of that name.
                        if(comboParameters_Items.Contains(paramName))   
                            comboParameters_Text = paramName;
                        break;
                    }
                case 'O':
                    {
                        //26-07-20122 no support for model-code
                        break;
                    }
                case 'Q':
                    {
                        //26-07-2022 no Support for viewtype
                        break;
                    }
            }
        }
        // Each separator is mapped back onto the box of the letter it stands in front of.
        for (int i = 1; i < count; i++)    //the separator in front of each later letter: N->textDel1, V->textDel2, P->textDel3 (as composeDwgNameRule)
        {
            // Example: letters 'RNV' with separators '_.' set textDel1 to '_' (in front of N) and
            // textDel2 to '.' (in front of V).
            string sep = settingsSeparators.Substring(i - 1, 1);
            if (settingsNames[i] == 'N') textDel1_Text = sep;
            else if (settingsNames[i] == 'V') textDel2_Text = sep;
            else if (settingsNames[i] == 'P') textDel3_Text = sep;
        }
        retVal = true;
        return retVal;
    }

    /// <summary>
    /// compose variable 'curDwgName' from the export dialog controls
    /// </summary>
    private void createDwgName()
    {
        string sheetNumber = "";
        string revitModelName = "";
        string viewName = "";
        string paramValue="";

        // An empty rule is treated as '~0', which adds no components.
        if(DwgNameRule.Length == 0) DwgNameRule = "~0";
       
        Autodesk.Revit.DB.Parameter cPar;

        // Get the name of the selected Parameter
        string ddlSelectText = comboParameters_Text;
        // The sheet number is read only for sheets; a failing lookup leaves it empty.
        if (curView.ViewType == ViewType.DrawingSheet){
            try{
                cPar = curView.get_Parameter(BuiltInParameter.SHEET_NUMBER);
            }
            catch{
                cPar = null;
            }
            if (cPar!=null) {
                sheetNumber = cPar.AsString();
            }
        }

        //At this point the DwgName is composed out of the components revit model name, sheet number, view name
        //according the selections before in the dialog

        char ch;
        // The letter count is the digit at index 1; letters follow from index 2 and separators
        // from index 2 + count.
        int iCount = System.Convert.ToInt32(DwgNameRule.Substring(1, 1));
        revitModelName = this.revitModelName;
        viewName =  curView.Name;
        curDwgName = "";
        for(int i = 0; i<iCount; i++)
        {
            ch = DwgNameRule[2+i];
            bool bSheetRelated = true;
            switch(ch)
            {
                case 'R':
                    {
                        curDwgName += revitModelName;
                        break;
                    }
                case 'N':
                    {
                        // Trace with '~3RNV--' for a floor plan 'Plan' in 'Tower': R adds
                        // 'Tower-', N adds nothing and also drops its following separator, V adds
                        // 'Plan', giving 'Tower-Plan'.
                        if (curView.ViewType == ViewType.DrawingSheet)
                            curDwgName += sheetNumber;
                        else
                            bSheetRelated = false;
                        break;
                    }
                case 'V':
                    {
                        curDwgName += viewName;
                        break;
                    }
                case 'P':
                    {
                        ParameterSet paramsSet = curView.Parameters;
                        cPar = null;
                        // The parameter is looked up by name among the view's text parameters; the
                        // first match supplies the value, and no match adds nothing.
                        foreach(Autodesk.Revit.DB.Parameter par in paramsSet){
                            if (par.StorageType != Autodesk.Revit.DB.StorageType.String) continue;
                            if(par.Definition.Name.CompareTo(ddlSelectText) == 0){
                                cPar = par;
                                break;
                            }
                        }
                        if (cPar!=null) {
                            paramValue = cPar.AsString();
                        }
                        curDwgName += paramValue;
                        break; 
                    }
                case 'O':
                    {
                        //26-07-2022 - no support for model code at the moment
                        break;
                    }
                case 'Q':
                    {
                        //26-07-20122 - no support for viewType at the moment
                        break;
                    }
            }
            // No separator follows the last letter.
            if (i < (iCount-1))
            {
                if(bSheetRelated) curDwgName += DwgNameRule[2+iCount+i];
            }
        }
        curDwgName = Utils.checkFileName(curDwgName, false);
        curDwgName += ".dwg";
        this.richTextDwgName.Text = curDwgName;
    }

    private void label5_Click(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Opens ConfigPreDlg with the UI document. A changed configuration path reloads the
    /// configurations and rebuilds or clears the table; otherwise the table is rebuilt when the
    /// dialog ended with OK or reported changed settings.
    /// </summary>
    private void butEditConfig_Click(object sender, EventArgs e)
    {
        ConfigPreDlg dlg = new ConfigPreDlg();
        dlg.uiDoc = doc;
        DialogResult dlgResult = dlg.ShowDialog();
        //Note: here only the click on "close dialog" is considered. If editing has only been done without closing the dialog, nothing will be changed!

        if(dlg.bConfigPathChanged){
           //there were some changes, typically an added subdirectory or an changed on the assigned Layer Standard assignment.
           //thus, the layer standard, layer assignment and the available configuration have to be re-evaluated
           // - if there are no new/changed configurations available the config-button is disabled.
            ReviToDWG_App.configManager.readConfigSettings();
            if (ReviToDWG_App.configManager.fillComboBox(comboConfigs, true) <= 0){
                butOK.Enabled = false;
                butSelDir.Enabled = false;
            }

            ConfigSettings cs = ReviToDWG_App.configManager.GetCurSetting();
            if (cs == null)
            {
                this.tablePanelLayersExport.Controls.Clear();
                this.tablePanelLayersExport.RowStyles.Clear();
                this.tablePanelLayersExport.ColumnStyles.Clear();
                this.tablePanelLayersExport.RowCount = 0;
                string curConfigName = ReviToDWG_App.configManager.getCurrentConfigName();
                butOK.Enabled = false;
                butEditConfig.Enabled = false;
                butCreateConfig.Enabled = false;
                butSelDir.Enabled = false;
                Utils.MsgFormatString("KONF_NOT_FOUND", curConfigName);
            }
            else
            {
                fillExportLayersTable();
            }

        } 
        else
        {
            //The current config needs to be updated, since the layer standard can be changed, though it was only "Cancel"led.
            if(dlgResult == DialogResult.OK || dlg.bSettingsChanged)
                fillExportLayersTable();
        }
    }

    /// <summary>
    /// Opens AutomaticName with this form passed in; on OK the current-view name is taken from the
    /// dialog, while in set mode the list is recomposed from the rule, which replaces earlier list
    /// edits.
    /// </summary>
    private void btnName_Click(object sender, EventArgs e)
    {
        AutomaticName dlg = new AutomaticName(this);
        DialogResult dlgResult = dlg.ShowDialog();
        // A cancelled naming dialog leaves the name as it was.
        if (dlgResult != DialogResult.OK) return;
        if (radioCurrent.Checked)
            richTextDwgName.Text = dlg.newname;
        else
            updateDwgNamesList();

    }

    /// <summary>
    /// Same steps as butImpExp_Click: ConfigExpImp for the shown configuration, with a reload and
    /// combo refill when configurations were added.
    /// </summary>
    private void button3_Click(object sender, EventArgs e)
    {
        ConfigExpImp dlgImpExp = new ConfigExpImp();
        dlgImpExp.curentConfig = comboConfigs.Text;
        DialogResult dlgResult = dlgImpExp.ShowDialog();
        if (dlgImpExp.bNewConfigsAdded){
            ReviToDWG_App.configManager.readConfigSettings();
            if (ReviToDWG_App.configManager.fillComboBox(comboConfigs, true) <= 0){
                butOK.Enabled = false;
                butSelDir.Enabled = false;
            }
        }

    }

    /// <summary>
    /// Same steps as button3_Click.
    /// </summary>
    private void button4_Click(object sender, EventArgs e)
    {
        ConfigExpImp dlgImpExp = new ConfigExpImp();
        dlgImpExp.curentConfig = comboConfigs.Text;
        DialogResult dlgResult = dlgImpExp.ShowDialog();
        if (dlgImpExp.bNewConfigsAdded){
            ReviToDWG_App.configManager.readConfigSettings();
            if (ReviToDWG_App.configManager.fillComboBox(comboConfigs, true) <= 0){
                butOK.Enabled = false;
                butSelDir.Enabled = false;
            }
        }
    
    }

    /// <summary>
    /// Disposes the designer container, which holds the tooltip component, before the base form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Designer layout: creates the controls, applies size, position and text from the form's
    /// resources in the current UI culture, groups them, and wires the handlers for the
    /// configuration combo, the radios, the set combo, the buttons and Load.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportDlg));
        this.comboConfigs = new System.Windows.Forms.ComboBox();
        this.label1 = new System.Windows.Forms.Label();
        this.richTextDwgDir = new System.Windows.Forms.RichTextBox();
        this.butSelDir = new System.Windows.Forms.Button();
        this.label2 = new System.Windows.Forms.Label();
        this.labelForCurrent = new System.Windows.Forms.Label();
        this.richTextDwgName = new System.Windows.Forms.RichTextBox();
        this.radioCurrent = new System.Windows.Forms.RadioButton();
        this.radioViews = new System.Windows.Forms.RadioButton();
        this.comboViewLists = new System.Windows.Forms.ComboBox();
        this.butCancel = new System.Windows.Forms.Button();
        this.butOK = new System.Windows.Forms.Button();
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this.groupForList = new System.Windows.Forms.GroupBox();
        this.textViewsTotal = new System.Windows.Forms.TextBox();
        this.label6 = new System.Windows.Forms.Label();
        this.textViewNr = new System.Windows.Forms.TextBox();
        this.label5 = new System.Windows.Forms.Label();
        this.label3 = new System.Windows.Forms.Label();
        this.label4 = new System.Windows.Forms.Label();
        this.textCurView = new System.Windows.Forms.TextBox();
        this.butForList = new System.Windows.Forms.Button();
        this.btnName = new System.Windows.Forms.Button();
        this.button1 = new System.Windows.Forms.Button();
        this.butCreateConfig = new System.Windows.Forms.Button();
        this.groupBoxConfig = new System.Windows.Forms.GroupBox();
        this.button3 = new System.Windows.Forms.Button();
        this.butEditConfig = new System.Windows.Forms.Button();
        this.tablePanelLayersExport = new System.Windows.Forms.TableLayoutPanel();
        this.pictureBox1 = new System.Windows.Forms.PictureBox();
        this.label7 = new System.Windows.Forms.Label();
        this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
        this.groupBox1.SuspendLayout();
        this.groupForList.SuspendLayout();
        this.groupBoxConfig.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
        this.SuspendLayout();
        // 
        // comboConfigs
        // 
        resources.ApplyResources(this.comboConfigs, "comboConfigs");
        this.comboConfigs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboConfigs.FormattingEnabled = true;
        this.comboConfigs.Name = "comboConfigs";
        this.toolTip1.SetToolTip(this.comboConfigs, resources.GetString("comboConfigs.ToolTip"));
        this.comboConfigs.SelectedIndexChanged += new System.EventHandler(this.comboConfigs_SelectedIndexChanged);
        // 
        // label1
        // 
        resources.ApplyResources(this.label1, "label1");
        this.label1.Name = "label1";
        this.toolTip1.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
        // 
        // richTextDwgDir
        // 
        resources.ApplyResources(this.richTextDwgDir, "richTextDwgDir");
        this.richTextDwgDir.Name = "richTextDwgDir";
        this.toolTip1.SetToolTip(this.richTextDwgDir, resources.GetString("richTextDwgDir.ToolTip"));
        // 
        // butSelDir
        // 
        resources.ApplyResources(this.butSelDir, "butSelDir");
        this.butSelDir.Name = "butSelDir";
        this.toolTip1.SetToolTip(this.butSelDir, resources.GetString("butSelDir.ToolTip"));
        this.butSelDir.UseVisualStyleBackColor = true;
        this.butSelDir.Click += new System.EventHandler(this.butSelDir_Click);
        // 
        // label2
        // 
        resources.ApplyResources(this.label2, "label2");
        this.label2.Name = "label2";
        this.toolTip1.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
        // 
        // labelForCurrent
        // 
        resources.ApplyResources(this.labelForCurrent, "labelForCurrent");
        this.labelForCurrent.Name = "labelForCurrent";
        this.toolTip1.SetToolTip(this.labelForCurrent, resources.GetString("labelForCurrent.ToolTip"));
        // 
        // richTextDwgName
        // 
        resources.ApplyResources(this.richTextDwgName, "richTextDwgName");
        this.richTextDwgName.Name = "richTextDwgName";
        this.toolTip1.SetToolTip(this.richTextDwgName, resources.GetString("richTextDwgName.ToolTip"));
        // 
        // radioCurrent
        // 
        resources.ApplyResources(this.radioCurrent, "radioCurrent");
        this.radioCurrent.Name = "radioCurrent";
        this.radioCurrent.TabStop = true;
        this.toolTip1.SetToolTip(this.radioCurrent, resources.GetString("radioCurrent.ToolTip"));
        this.radioCurrent.UseVisualStyleBackColor = true;
        this.radioCurrent.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
        // 
        // radioViews
        // 
        resources.ApplyResources(this.radioViews, "radioViews");
        this.radioViews.Name = "radioViews";
        this.radioViews.TabStop = true;
        this.toolTip1.SetToolTip(this.radioViews, resources.GetString("radioViews.ToolTip"));
        this.radioViews.UseVisualStyleBackColor = true;
        this.radioViews.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
        // 
        // comboViewLists
        // 
        resources.ApplyResources(this.comboViewLists, "comboViewLists");
        this.comboViewLists.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboViewLists.FormattingEnabled = true;
        this.comboViewLists.Name = "comboViewLists";
        this.toolTip1.SetToolTip(this.comboViewLists, resources.GetString("comboViewLists.ToolTip"));
        this.comboViewLists.SelectedIndexChanged += new System.EventHandler(this.comboViewLists_SelectedIndexChanged);
        // 
        // butCancel
        // 
        resources.ApplyResources(this.butCancel, "butCancel");
        this.butCancel.Name = "butCancel";
        this.toolTip1.SetToolTip(this.butCancel, resources.GetString("butCancel.ToolTip"));
        this.butCancel.UseVisualStyleBackColor = true;
        this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
        // 
        // butOK
        // 
        resources.ApplyResources(this.butOK, "butOK");
        this.butOK.Name = "butOK";
        this.toolTip1.SetToolTip(this.butOK, resources.GetString("butOK.ToolTip"));
        this.butOK.UseVisualStyleBackColor = true;
        this.butOK.Click += new System.EventHandler(this.butOK_Click);
        // 
        // groupBox1
        // 
        resources.ApplyResources(this.groupBox1, "groupBox1");
        this.groupBox1.Controls.Add(this.groupForList);
        this.groupBox1.Controls.Add(this.butSelDir);
        this.groupBox1.Controls.Add(this.richTextDwgName);
        this.groupBox1.Controls.Add(this.radioCurrent);
        this.groupBox1.Controls.Add(this.radioViews);
        this.groupBox1.Controls.Add(this.label2);
        this.groupBox1.Controls.Add(this.labelForCurrent);
        this.groupBox1.Controls.Add(this.richTextDwgDir);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.TabStop = false;
        this.toolTip1.SetToolTip(this.groupBox1, resources.GetString("groupBox1.ToolTip"));
        // 
        // groupForList
        // 
        resources.ApplyResources(this.groupForList, "groupForList");
        this.groupForList.Controls.Add(this.textViewsTotal);
        this.groupForList.Controls.Add(this.label6);
        this.groupForList.Controls.Add(this.textViewNr);
        this.groupForList.Controls.Add(this.label5);
        this.groupForList.Controls.Add(this.label3);
        this.groupForList.Controls.Add(this.label4);
        this.groupForList.Controls.Add(this.textCurView);
        this.groupForList.Controls.Add(this.comboViewLists);
        this.groupForList.Controls.Add(this.butForList);
        this.groupForList.Name = "groupForList";
        this.groupForList.TabStop = false;
        this.toolTip1.SetToolTip(this.groupForList, resources.GetString("groupForList.ToolTip"));
        // 
        // textViewsTotal
        // 
        resources.ApplyResources(this.textViewsTotal, "textViewsTotal");
        this.textViewsTotal.Name = "textViewsTotal";
        this.toolTip1.SetToolTip(this.textViewsTotal, resources.GetString("textViewsTotal.ToolTip"));
        // 
        // label6
        // 
        resources.ApplyResources(this.label6, "label6");
        this.label6.Name = "label6";
        this.toolTip1.SetToolTip(this.label6, resources.GetString("label6.ToolTip"));
        // 
        // textViewNr
        // 
        resources.ApplyResources(this.textViewNr, "textViewNr");
        this.textViewNr.Name = "textViewNr";
        this.toolTip1.SetToolTip(this.textViewNr, resources.GetString("textViewNr.ToolTip"));
        // 
        // label5
        // 
        resources.ApplyResources(this.label5, "label5");
        this.label5.Name = "label5";
        this.toolTip1.SetToolTip(this.label5, resources.GetString("label5.ToolTip"));
        // 
        // label3
        // 
        resources.ApplyResources(this.label3, "label3");
        this.label3.Name = "label3";
        this.toolTip1.SetToolTip(this.label3, resources.GetString("label3.ToolTip"));
        // 
        // label4
        // 
        resources.ApplyResources(this.label4, "label4");
        this.label4.Name = "label4";
        this.toolTip1.SetToolTip(this.label4, resources.GetString("label4.ToolTip"));
        this.label4.Click += new System.EventHandler(this.label5_Click);
        // 
        // textCurView
        // 
        resources.ApplyResources(this.textCurView, "textCurView");
        this.textCurView.Name = "textCurView";
        this.toolTip1.SetToolTip(this.textCurView, resources.GetString("textCurView.ToolTip"));
        this.textCurView.TextChanged += new System.EventHandler(this.textCurView_TextChanged);
        // 
        // butForList
        // 
        resources.ApplyResources(this.butForList, "butForList");
        this.butForList.Name = "butForList";
        this.toolTip1.SetToolTip(this.butForList, resources.GetString("butForList.ToolTip"));
        this.butForList.UseVisualStyleBackColor = true;
        this.butForList.Click += new System.EventHandler(this.butForList_Click);
        // 
        // btnName
        // 
        resources.ApplyResources(this.btnName, "btnName");
        this.btnName.Name = "btnName";
        this.toolTip1.SetToolTip(this.btnName, resources.GetString("btnName.ToolTip"));
        this.btnName.UseVisualStyleBackColor = true;
        this.btnName.Click += new System.EventHandler(this.btnName_Click);
        // 
        // button1
        // 
        resources.ApplyResources(this.button1, "button1");
        this.button1.Name = "button1";
        this.toolTip1.SetToolTip(this.button1, resources.GetString("button1.ToolTip"));
        this.button1.UseVisualStyleBackColor = true;
        this.button1.Click += new System.EventHandler(this.button1_Click);
        // 
        // butCreateConfig
        // 
        resources.ApplyResources(this.butCreateConfig, "butCreateConfig");
        this.butCreateConfig.Name = "butCreateConfig";
        this.toolTip1.SetToolTip(this.butCreateConfig, resources.GetString("butCreateConfig.ToolTip"));
        this.butCreateConfig.UseVisualStyleBackColor = true;
        this.butCreateConfig.Click += new System.EventHandler(this.butCreateConfig_Click);
        // 
        // groupBoxConfig
        // 
        resources.ApplyResources(this.groupBoxConfig, "groupBoxConfig");
        this.groupBoxConfig.Controls.Add(this.button3);
        this.groupBoxConfig.Controls.Add(this.butEditConfig);
        this.groupBoxConfig.Controls.Add(this.comboConfigs);
        this.groupBoxConfig.Controls.Add(this.label1);
        this.groupBoxConfig.Controls.Add(this.butCreateConfig);
        this.groupBoxConfig.Name = "groupBoxConfig";
        this.groupBoxConfig.TabStop = false;
        this.toolTip1.SetToolTip(this.groupBoxConfig, resources.GetString("groupBoxConfig.ToolTip"));
        // 
        // button3
        // 
        resources.ApplyResources(this.button3, "button3");
        this.button3.Name = "button3";
        this.toolTip1.SetToolTip(this.button3, resources.GetString("button3.ToolTip"));
        this.button3.UseVisualStyleBackColor = true;
        this.button3.Click += new System.EventHandler(this.button3_Click);
        // 
        // butEditConfig
        // 
        resources.ApplyResources(this.butEditConfig, "butEditConfig");
        this.butEditConfig.BackColor = System.Drawing.SystemColors.Control;
        this.butEditConfig.Name = "butEditConfig";
        this.butEditConfig.Tag = "";
        this.toolTip1.SetToolTip(this.butEditConfig, resources.GetString("butEditConfig.ToolTip"));
        this.butEditConfig.UseVisualStyleBackColor = false;
        this.butEditConfig.Click += new System.EventHandler(this.butEditConfig_Click);
        // 
        // tablePanelLayersExport
        // 
        resources.ApplyResources(this.tablePanelLayersExport, "tablePanelLayersExport");
        this.tablePanelLayersExport.Name = "tablePanelLayersExport";
        this.toolTip1.SetToolTip(this.tablePanelLayersExport, resources.GetString("tablePanelLayersExport.ToolTip"));
        // 
        // pictureBox1
        // 
        resources.ApplyResources(this.pictureBox1, "pictureBox1");
        this.pictureBox1.Name = "pictureBox1";
        this.pictureBox1.TabStop = false;
        this.toolTip1.SetToolTip(this.pictureBox1, resources.GetString("pictureBox1.ToolTip"));
        // 
        // label7
        // 
        resources.ApplyResources(this.label7, "label7");
        this.label7.Name = "label7";
        this.toolTip1.SetToolTip(this.label7, resources.GetString("label7.ToolTip"));
        // 
        // ExportDlg
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.button1);
        this.Controls.Add(this.btnName);
        this.Controls.Add(this.pictureBox1);
        this.Controls.Add(this.label7);
        this.Controls.Add(this.tablePanelLayersExport);
        this.Controls.Add(this.groupBoxConfig);
        this.Controls.Add(this.butOK);
        this.Controls.Add(this.butCancel);
        this.Controls.Add(this.groupBox1);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Name = "ExportDlg";
        this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
        this.Load += new System.EventHandler(this.ExportDlg_Load);
        this.groupBox1.ResumeLayout(false);
        this.groupBox1.PerformLayout();
        this.groupForList.ResumeLayout(false);
        this.groupForList.PerformLayout();
        this.groupBoxConfig.ResumeLayout(false);
        this.groupBoxConfig.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion
}
}
